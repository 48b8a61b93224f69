// Stand-in of the NinjaTrader 8 platform (NinjaTrader.NinjaScript.Indicators): the built-in
// indicators that the indicator calls, computed from their input as of the bar asked for.
using System;
using System.Collections.Generic;
using System.Linq;
using NinjaTrader.Data;

namespace NinjaTrader.NinjaScript.Indicators
{
    /// <summary>
    /// One computed value a bar of the owner's primary series. [barsAgo] counts back from that
    /// series' current bar. The values of earlier bars are computed once and kept; the current
    /// bar's is computed again at each call, from its input as it stands.
    /// </summary>
    public class IndicatorSeries : ISeries<double>
    {
        private readonly Indicator pOwner;
        private readonly List<double> lEarlierBars = new List<double>();

        public IndicatorSeries(Indicator owner, Func<int, double> fCompute = null)
        {
            pOwner = owner;
            Compute = fCompute;
        }

        protected Func<int, double> Compute { get; set; }

        public double this[int barsAgo]
        {
            get { return GetValueAt(pOwner.CurrentBars[0] - barsAgo); }
        }

        public double GetValueAt(int nBarIndex)
        {
            while (lEarlierBars.Count < Math.Min(nBarIndex, pOwner.CurrentBars[0]))
            {
                lEarlierBars.Add(Compute(lEarlierBars.Count));
            }
            return nBarIndex < lEarlierBars.Count ? lEarlierBars[nBarIndex] : Compute(nBarIndex);
        }

        internal Bar BarAt(int nBarIndex)
        {
            return pOwner.SeriesBars[0][nBarIndex];
        }

        /// <summary>
        /// The bar indexes of a window of nPeriod bars that ends at nBarIndex, or of those there
        /// are at the start.
        /// </summary>
        internal static IEnumerable<int> Window(int nBarIndex, int nPeriod)
        {
            return Enumerable.Range(Math.Max(0, nBarIndex - nPeriod + 1), Math.Min(nBarIndex + 1, nPeriod));
        }

        /// <summary>
        /// Wilder's smoothing: the previous average weighted by nPeriod - 1, plus the new value,
        /// over nPeriod. At the start, while there are fewer bars, it is the mean of those there are.
        /// </summary>
        internal static double Wilder(ISeries<double> average, int nBarIndex, int nPeriod, double dValue)
        {
            int nCount = Math.Min(nBarIndex + 1, nPeriod);
            return nBarIndex == 0 ? dValue : (average.GetValueAt(nBarIndex - 1) * (nCount - 1) + dValue) / nCount;
        }
    }

    /// <summary>
    /// The mean of the last nPeriod values.
    /// </summary>
    public class SMA : IndicatorSeries
    {
        public SMA(Indicator owner, ISeries<double> input, int nPeriod) : base(owner)
        {
            Compute = nBar => Window(nBar, nPeriod).Average(nIndex => input.GetValueAt(nIndex));
        }
    }

    /// <summary>
    /// Exponential average with k = 2 / (nPeriod + 1), seeded with the first value.
    /// </summary>
    public class EMA : IndicatorSeries
    {
        public EMA(Indicator owner, ISeries<double> input, int nPeriod) : base(owner)
        {
            double dK = 2.0 / (nPeriod + 1);
            Compute = nBar => nBar == 0 ? input.GetValueAt(0) : dK * input.GetValueAt(nBar) + (1 - dK) * GetValueAt(nBar - 1);
        }
    }

    /// <summary>
    /// Wilder's average of the true range: the bar's high to low, widened to the previous close.
    /// </summary>
    public class ATR : IndicatorSeries
    {
        public ATR(Indicator owner, int nPeriod) : base(owner)
        {
            Compute = nBar =>
            {
                Bar pBar = BarAt(nBar);
                double dTrueRange = nBar == 0 ? pBar.High - pBar.Low : Math.Max(pBar.High, BarAt(nBar - 1).Close) - Math.Min(pBar.Low, BarAt(nBar - 1).Close);
                return Wilder(this, nBar, nPeriod, dTrueRange);
            };
        }
    }

    /// <summary>
    /// (typical price - its SMA) / (0.015 x the mean deviation from that SMA), over nPeriod bars.
    /// Where the deviation is 0 the typical price equals its mean, and the value is 0.
    /// </summary>
    public class CCI : IndicatorSeries
    {
        public CCI(Indicator owner, int nPeriod) : base(owner)
        {
            Func<int, double> fTypical = nIndex => (BarAt(nIndex).High + BarAt(nIndex).Low + BarAt(nIndex).Close) / 3;
            Compute = nBar =>
            {
                double dMean = Window(nBar, nPeriod).Average(fTypical);
                double dMeanDeviation = Window(nBar, nPeriod).Average(nIndex => Math.Abs(fTypical(nIndex) - dMean));
                return dMeanDeviation == 0 ? 0 : (fTypical(nBar) - dMean) / (0.015 * dMeanDeviation);
            };
        }
    }

    /// <summary>
    /// The fast EMA of the input less its slow EMA. The smoothed average of that line is not
    /// called, so nSmooth is kept only as part of the parameters.
    /// </summary>
    public class MACD : IndicatorSeries
    {
        public MACD(Indicator owner, ISeries<double> input, int nFast, int nSlow, int nSmooth) : base(owner)
        {
            EMA pFast = new EMA(owner, input, nFast);
            EMA pSlow = new EMA(owner, input, nSlow);
            Compute = nBar => pFast.GetValueAt(nBar) - pSlow.GetValueAt(nBar);
        }
    }

    /// <summary>
    /// D: the SMA over nPeriodD of K, K the SMA over nSmooth of 100 x (close - lowest low) /
    /// (highest high - lowest low) over nPeriodK. Where the high equals the low the close does too,
    /// and that raw value is 0.
    /// </summary>
    public class Stochastics : IndicatorSeries
    {
        public Stochastics(Indicator owner, int nPeriodD, int nPeriodK, int nSmooth) : base(owner)
        {
            IndicatorSeries pFastK = new IndicatorSeries(owner, nBar =>
            {
                double dLowest = Window(nBar, nPeriodK).Min(nIndex => BarAt(nIndex).Low);
                double dHighest = Window(nBar, nPeriodK).Max(nIndex => BarAt(nIndex).High);
                return dHighest == dLowest ? 0 : 100 * (BarAt(nBar).Close - dLowest) / (dHighest - dLowest);
            });
            SMA pD = new SMA(owner, new SMA(owner, pFastK, nSmooth), nPeriodD);
            Compute = pD.GetValueAt;
        }
    }
}
