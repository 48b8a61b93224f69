// Example host: plays the platform's part for the indicator through the stand-in in stubs/. It
// loads the bars, steps the indicator from SetDefaults to Terminated, renders its panel once to a
// PNG and prints what it computed. It runs on Windows, where WPF and Direct2D are.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using NinjaTrader.Cbi;
using NinjaTrader.Data;
using NinjaTrader.Gui.Chart;
using NinjaTrader.NinjaScript;
using NinjaTrader.NinjaScript.DrawingTools;
using NinjaTrader.NinjaScript.Indicators.OBVIVAN;
using SharpDX.Direct2D1;
using SharpDX.Mathematics.Interop;
using SharpDX.WIC;

namespace GalleTroExample
{
    internal static class Program
    {
        /// <summary>
        /// Arguments: the chart instrument's full name, such as "ES 03-20", and the folder of bar
        /// files, one ROOT.csv a root with lines "yyyy-MM-dd HH:mm,open,high,low,close,volume".
        /// Then any number of settings, Name=value, Name a public property of the indicator.
        /// </summary>
        [STAThread]
        private static void Main(string[] args)
        {
            Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
            string sFolder = args[1];

            GalleTro indicator = new GalleTro();
            indicator.Instrument = Instrument.GetInstrument(args[0]);
            indicator.ChartControl = new ChartControl { BarWidth = 6 };
            indicator.ChartControl.Properties.BarMarginRight = 8;
            indicator.ChartPanel = new ChartPanel { X = 0, Y = 0, W = 720, H = 300 };

            indicator.SetState(State.SetDefaults);
            // The user's choices are applied after the defaults, each through its type's converter.
            foreach (string[] sSetting in args.Skip(2).Select(sArgument => sArgument.Split(new[] { '=' }, 2)))
            {
                PropertyInfo property = typeof(GalleTro).GetProperty(sSetting[0]);
                property.SetValue(indicator, TypeDescriptor.GetConverter(property.PropertyType).ConvertFromInvariantString(sSetting[1]));
            }
            indicator.SetState(State.Configure);

            // The second contract's name comes from its next expiry, so only its root picks the file.
            indicator.SeriesBars.Add(ReadBars(sFolder, indicator.Instrument.FullName));
            foreach (string sName in indicator.DataSeriesNames)
            {
                indicator.SeriesBars.Add(ReadBars(sFolder, sName));
            }
            List<Bar> lBars = indicator.SeriesBars[0];
            indicator.ChartBars = new ChartBars { FromIndex = 0, ToIndex = lBars.Count - 1 };

            indicator.SetState(State.DataLoaded);
            Console.WriteLine("Right bar margin after DataLoaded: " + indicator.ChartControl.Properties.BarMarginRight);

            indicator.ProcessBars();

            Console.WriteLine("Time,Close,Range1,Spread,Spread1,Middle,MajorTrend,Plot0,Plot3,Plot4,Plot5,BarBrush,CandleOutline,BackBrush");
            for (int i = 0; i < lBars.Count; i++)
            {
                Console.WriteLine(string.Join(",", lBars[i].Time.ToString("yyyy-MM-dd HH:mm"), lBars[i].Close,
                    indicator.Range1.GetValueAt(i), indicator.Spread.GetValueAt(i), indicator.Spread1.GetValueAt(i), indicator.Middle.GetValueAt(i), indicator.MajorTrend.GetValueAt(i),
                    indicator.PlotBrushes[0].GetValueAt(i), indicator.PlotBrushes[3].GetValueAt(i), indicator.PlotBrushes[4].GetValueAt(i), indicator.PlotBrushes[5].GetValueAt(i),
                    indicator.BarBrushes.GetValueAt(i), indicator.CandleOutlineBrushes.GetValueAt(i), indicator.BackBrushes.GetValueAt(i)));
            }

            Console.WriteLine("Tag,Kind,Time,Price,Brush or text");
            foreach (DrawingTool drawing in indicator.DrawObjects.Values)
            {
                Console.WriteLine(string.Join(",", drawing.Tag, drawing.Kind, drawing.StartTime.ToString("yyyy-MM-dd HH:mm"), drawing.StartPrice, (object)drawing.Brush ?? drawing.Text));
            }

            double[] dRange = Enumerable.Range(0, lBars.Count).Select(i => indicator.Range1.GetValueAt(i)).ToArray();
            RenderToPng(indicator, new ChartScale(indicator.ChartPanel, dRange.Min(), dRange.Max()), Path.Combine(sFolder, "GalleTro.png"));

            indicator.SetState(State.Terminated);
            Console.WriteLine("Right bar margin after Terminated: " + indicator.ChartControl.Properties.BarMarginRight);
        }

        private static List<Bar> ReadBars(string sFolder, string sInstrumentName)
        {
            return File.ReadLines(Path.Combine(sFolder, sInstrumentName.Split(' ')[0] + ".csv"))
                .Select(sLine => sLine.Split(','))
                .Select(sFields => new Bar
                {
                    Time = DateTime.ParseExact(sFields[0], "yyyy-MM-dd HH:mm", CultureInfo.InvariantCulture),
                    Open = double.Parse(sFields[1], CultureInfo.InvariantCulture),
                    High = double.Parse(sFields[2], CultureInfo.InvariantCulture),
                    Low = double.Parse(sFields[3], CultureInfo.InvariantCulture),
                    Close = double.Parse(sFields[4], CultureInfo.InvariantCulture),
                    Volume = long.Parse(sFields[5], CultureInfo.InvariantCulture)
                })
                .ToList();
        }

        // Renders the indicator's panel onto a Direct2D target over a WIC bitmap and saves it as a PNG.
        private static void RenderToPng(GalleTro indicator, ChartScale chartScale, string sPath)
        {
            ChartPanel chartPanel = indicator.ChartPanel;
            using (ImagingFactory wicFactory = new ImagingFactory())
            using (SharpDX.WIC.Bitmap bitmap = new SharpDX.WIC.Bitmap(wicFactory, chartPanel.W, chartPanel.H, SharpDX.WIC.PixelFormat.Format32bppPBGRA, BitmapCreateCacheOption.CacheOnLoad))
            using (WicRenderTarget renderTarget = new WicRenderTarget(NinjaTrader.Core.Globals.D2DFactory, bitmap, new RenderTargetProperties()))
            {
                indicator.RenderTarget = renderTarget;
                indicator.OnRenderTargetChanged();
                renderTarget.BeginDraw();
                renderTarget.Clear(new RawColor4(0, 0, 0, 1));
                indicator.Render(indicator.ChartControl, chartScale);
                renderTarget.EndDraw();
                indicator.RenderTarget = null;
                indicator.OnRenderTargetChanged();

                using (FileStream stream = File.Create(sPath))
                using (PngBitmapEncoder encoder = new PngBitmapEncoder(wicFactory, stream))
                using (BitmapFrameEncode frame = new BitmapFrameEncode(encoder))
                {
                    frame.Initialize();
                    frame.SetSize(chartPanel.W, chartPanel.H);
                    Guid pixelFormat = SharpDX.WIC.PixelFormat.FormatDontCare;
                    frame.SetPixelFormat(ref pixelFormat);
                    frame.WriteSource(bitmap);
                    frame.Commit();
                    encoder.Commit();
                }
            }
        }
    }
}
