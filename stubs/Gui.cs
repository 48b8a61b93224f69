// Stand-in of the NinjaTrader 8 platform (NinjaTrader.Gui, .Gui.Tools, .Core and .Custom): strokes,
// plots, brush serialisation and conversion, the shared DirectX factories and the property
// attributes, only the members that the indicator calls.
using System;
using System.Windows;
using System.Windows.Media;
using SharpDX.Mathematics.Interop;

namespace NinjaTrader.Gui
{
    public enum DashStyleHelper
    {
        Solid,
        Dash,
        Dot
    }

    public enum PlotStyle
    {
        Bar,
        Line,
        Square
    }

    public class Stroke
    {
        public Stroke(Brush brush, DashStyleHelper dashStyleHelper, float width)
        {
            Brush = brush;
            DashStyleHelper = dashStyleHelper;
            Width = width;
        }

        public Brush Brush { get; set; }

        public DashStyleHelper DashStyleHelper { get; set; }

        public float Width { get; set; }
    }

    public class Plot : Stroke
    {
        public Plot(Stroke stroke, PlotStyle plotStyle, string name) : base(stroke.Brush, stroke.DashStyleHelper, stroke.Width)
        {
            PlotStyle = plotStyle;
            Name = name;
        }

        public PlotStyle PlotStyle { get; private set; }

        public string Name { get; private set; }
    }

    public class Line : Stroke
    {
        public Line(Stroke stroke, double value, string name) : base(stroke.Brush, stroke.DashStyleHelper, stroke.Width)
        {
            Value = value;
            Name = name;
        }

        public double Value { get; private set; }

        public string Name { get; private set; }
    }

    /// <summary>
    /// Saves brushes as strings and reads them back, through WPF's BrushConverter.
    /// </summary>
    public static class Serialize
    {
        public static string BrushToString(Brush brush)
        {
            return new BrushConverter().ConvertToInvariantString(brush);
        }

        public static Brush StringToBrush(string sValue)
        {
            return (Brush)new BrushConverter().ConvertFromInvariantString(sValue);
        }
    }

    [AttributeUsage(AttributeTargets.Property)]
    public class PropertyEditorAttribute : Attribute
    {
        public PropertyEditorAttribute(string sEditorTypeName)
        {
            EditorTypeName = sEditorTypeName;
        }

        public string EditorTypeName { get; private set; }

        public string Filter { get; set; }
    }
}

namespace NinjaTrader.Gui.Tools
{
    public class SimpleFont
    {
        public SimpleFont(string sFamily, double dSize)
        {
            Family = sFamily;
            Size = dSize;
        }

        public string Family { get; private set; }

        public double Size { get; set; }

        public bool Bold { get; set; }
    }

    public static class ChartingExtensions
    {
        /// <summary>
        /// Converts device-independent units to device pixels with the source's horizontal scale.
        /// Without a source the value is returned as given.
        /// </summary>
        public static double ConvertToHorizontalPixels(double dValue, PresentationSource source)
        {
            if (source == null)
            {
                return dValue;
            }
            return dValue * source.CompositionTarget.TransformToDevice.M11;
        }

        /// <summary>
        /// Makes a Direct2D brush of the WPF brush's colour and opacity on the render target.
        /// </summary>
        public static SharpDX.Direct2D1.Brush ToDxBrush(this Brush brush, SharpDX.Direct2D1.RenderTarget renderTarget)
        {
            Color pColor = ((SolidColorBrush)brush).Color;
            return new SharpDX.Direct2D1.SolidColorBrush(renderTarget, new RawColor4(pColor.R / 255f, pColor.G / 255f, pColor.B / 255f, pColor.A / 255f * (float)brush.Opacity));
        }
    }
}

namespace NinjaTrader.Core
{
    /// <summary>
    /// The DirectX factories that all drawing shares, made on first use.
    /// </summary>
    public static class Globals
    {
        private static SharpDX.Direct2D1.Factory pD2DFactory;
        private static SharpDX.DirectWrite.Factory pDirectWriteFactory;

        public static SharpDX.Direct2D1.Factory D2DFactory
        {
            get { return pD2DFactory ?? (pD2DFactory = new SharpDX.Direct2D1.Factory()); }
        }

        public static SharpDX.DirectWrite.Factory DirectWriteFactory
        {
            get { return pDirectWriteFactory ?? (pDirectWriteFactory = new SharpDX.DirectWrite.Factory()); }
        }
    }
}

namespace NinjaTrader.Custom
{
    /// <summary>
    /// The resource type that the property labels name. The labels are used as written.
    /// </summary>
    public static class Resource
    {
    }
}
