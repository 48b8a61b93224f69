// Stand-in of the NinjaTrader 8 platform (NinjaTrader.NinjaScript.DrawingTools): each drawing is
// kept on its owner under its tag, with what it was given, for a host to list. Nothing is drawn.
using System;
using System.Runtime.CompilerServices;
using System.Windows.Media;
using NinjaTrader.Gui;
using NinjaTrader.NinjaScript.Indicators;

namespace NinjaTrader.NinjaScript.DrawingTools
{
    /// <summary>
    /// The Draw methods here return nothing, unlike NinjaTrader, where each returns the drawing
    /// object it made. The dash style, width, auto-scale and global flags they take are ignored, so
    /// a host sees only the tag, times, prices, brush and text of each drawing.
    /// </summary>
    public enum TextPosition
    {
        TopRight
    }

    public class DrawingTool
    {
        public string Tag { get; set; }

        public string Kind { get; set; }

        public DateTime StartTime { get; set; }

        public double StartPrice { get; set; }

        public DateTime EndTime { get; set; }

        public double EndPrice { get; set; }

        public Brush Brush { get; set; }

        public string Text { get; set; }
    }

    public static class Draw
    {
        public static void HorizontalLine(Indicator owner, string sTag, double dPrice, Brush brush, DashStyleHelper dashStyle, int nWidth, bool bIsGlobal)
        {
            Keep(owner, new DrawingTool { Tag = sTag, StartPrice = dPrice, EndPrice = dPrice, Brush = brush });
        }

        public static void VerticalLine(Indicator owner, string sTag, DateTime tTime, Brush brush)
        {
            Keep(owner, new DrawingTool { Tag = sTag, StartTime = tTime, EndTime = tTime, Brush = brush });
        }

        public static void VerticalLine(Indicator owner, string sTag, DateTime tTime, Brush brush, DashStyleHelper dashStyle, int nWidth, bool bIsGlobal)
        {
            VerticalLine(owner, sTag, tTime, brush);
        }

        public static void Line(Indicator owner, string sTag, bool bIsAutoScale, DateTime tStartTime, double dStartPrice, DateTime tEndTime, double dEndPrice, Brush brush, DashStyleHelper dashStyle, int nWidth, bool bIsGlobal)
        {
            Keep(owner, new DrawingTool { Tag = sTag, StartTime = tStartTime, StartPrice = dStartPrice, EndTime = tEndTime, EndPrice = dEndPrice, Brush = brush });
        }

        /// <summary>
        /// The text position is not kept, though NinjaTrader places fixed text by it.
        /// </summary>
        public static void TextFixed(Indicator owner, string sTag, string sText, TextPosition textPosition)
        {
            Keep(owner, new DrawingTool { Tag = sTag, Text = sText });
        }

        public static void Diamond(Indicator owner, string sTag, bool bIsAutoScale, DateTime tTime, double dPrice, Brush brush, bool bIsGlobal)
        {
            Keep(owner, new DrawingTool { Tag = sTag, StartTime = tTime, StartPrice = dPrice, Brush = brush });
        }

        public static void TriangleUp(Indicator owner, string sTag, bool bIsAutoScale, DateTime tTime, double dPrice, Brush brush)
        {
            Keep(owner, new DrawingTool { Tag = sTag, StartTime = tTime, StartPrice = dPrice, Brush = brush });
        }

        public static void TriangleDown(Indicator owner, string sTag, bool bIsAutoScale, DateTime tTime, double dPrice, Brush brush)
        {
            Keep(owner, new DrawingTool { Tag = sTag, StartTime = tTime, StartPrice = dPrice, Brush = brush });
        }

        // A drawing with the same tag is replaced. The kind is the name of the Draw method called.
        private static void Keep(Indicator owner, DrawingTool drawing, [CallerMemberName] string sKind = null)
        {
            drawing.Kind = sKind;
            owner.DrawObjects[drawing.Tag] = drawing;
        }
    }
}
