// Stand-in of the NinjaTrader 8 platform (NinjaTrader.Gui.Chart): the chart, its panel, scale and
// visible bars as plain values that a host sets, only the members that the indicator calls.
using System;
using System.Windows;

namespace NinjaTrader.Gui.Chart
{
    public enum ScaleJustification
    {
        Left
    }

    public class ChartControlProperties
    {
        public int BarMarginRight { get; set; }
    }

    public class ChartControl
    {
        public ChartControl()
        {
            Properties = new ChartControlProperties();
        }

        public ChartControlProperties Properties { get; private set; }

        public double BarWidth { get; set; }

        public PresentationSource PresentationSource { get; set; }

        /// <summary>
        /// The X of a bar's centre, with the first visible bar in the first slot of BarWidth pixels.
        /// </summary>
        public int GetXByBarIndex(ChartBars chartBars, int nBarIndex)
        {
            return (int)Math.Round((nBarIndex - chartBars.FromIndex + 0.5) * BarWidth);
        }
    }

    public class ChartBars
    {
        public int FromIndex { get; set; }

        public int ToIndex { get; set; }
    }

    public class ChartPanel
    {
        public int X { get; set; }

        public int Y { get; set; }

        public int W { get; set; }

        public int H { get; set; }
    }

    public class ChartScale
    {
        public ChartScale(ChartPanel chartPanel, double dMinValue, double dMaxValue)
        {
            ChartPanel = chartPanel;
            MinValue = dMinValue;
            MaxValue = dMaxValue;
        }

        public ChartPanel ChartPanel { get; private set; }

        public double MinValue { get; private set; }

        public double MaxValue { get; private set; }

        /// <summary>
        /// The Y of a value, MaxValue at the panel's top and MinValue at its bottom.
        /// </summary>
        public int GetYByValue(double dValue)
        {
            return ChartPanel.Y + (int)Math.Round((MaxValue - dValue) / (MaxValue - MinValue) * ChartPanel.H);
        }
    }
}
