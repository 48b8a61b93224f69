/*
 * Builds a multi-part trading indicator for NinjaTrader in its own panel. It plots a 5/34
 * SMA-difference oscillator with peak tracking and energy colouring, a momentum line from a
 * smoothed MACD, and a trend line from an EMA(10)/EMA(50) difference coloured by its slope angle.
 * It also plots a buy/sell line from the close difference between the chart instrument and a
 * second "CL" or "NQ" futures series, and tints the background by ATR measured in ticks.
 * OnBarUpdate runs its logic once per bar on the first tick: CallSuperTrend first, then the
 * oscillator, momentum and background steps, then CallBuySellActivator. Their flags
 * (bCCIBox1Color, bMomentumSwitchUp, bSuperTrendNeutral/Aggressive, bBuySellActivatorBuySell) are
 * read by OnRender to paint a four-box status strip, using brushes kept in dxmBrushes whose
 * SharpDX copies are rebuilt in OnRenderTargetChanged.
 */
#region Using declarations
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Xml.Serialization;
using NinjaTrader.Cbi;
using NinjaTrader.Gui;
using NinjaTrader.Gui.Tools;
using NinjaTrader.Data;
using NinjaTrader.Gui.Chart;
using NinjaTrader.NinjaScript;
using NinjaTrader.NinjaScript.DrawingTools;
using SharpDX;
using SharpDX.Direct2D1;
using SharpDX.DirectWrite;
using DashStyleHelper = NinjaTrader.Gui.DashStyleHelper;
using Brush = System.Windows.Media.Brush;
using Brushes = System.Windows.Media.Brushes;
using Color = System.Windows.Media.Color;
using Point = System.Windows.Point;
using RectangleF = SharpDX.RectangleF;
#endregion

//This namespace holds Indicators in this folder and is required. Do not change it.
namespace NinjaTrader.NinjaScript.Indicators.OBVIVAN
{
    /// <summary>
    /// Indicator whose plots are Range1, RangeLine, Spread, Spread1, Middle, MajorTrend and
    /// ClusterPrice, in that Values order, plus one horizontal MiddleLine at zero.
    /// </summary>
    public class GalleTro : Indicator
    {
        /// <summary>
        /// A closed polygon to fill: screen-space points plus the dxmBrushes key of the brush that
        /// DrawFigure fills it with.
        /// </summary>
        private class SharpDXFigure
        {
            public SharpDX.Vector2[] Points;
            /// <summary>
            /// Holds a dictionary key such as "pNormalEnergy", not a colour value; DrawFigure looks
            /// it up in dxmBrushes.
            /// </summary>
            public string Color;

            public SharpDXFigure(SharpDX.Vector2[] points, string color)
            {
                this.Points = points;
                this.Color = color;
            }
        }
        public class SpreadAnalysis
        {
            public double Spread;

            public SpreadAnalysis(double dSpread)
            {
                this.Spread = dSpread;
            }
        }

        private bool FirstVolumeNode = true;
        private SimpleFont myFont = new SimpleFont("Arial", 10) { Size = 10, Bold = true };

        public class ABC123VolumeProfileBar
        {
            public double AskPrice;

            public long AskVolume;

            public double BidPrice;

            public long BidVolume;

            public double LastPrice;

            public ABC123VolumeProfileBar(double dLastPrice, double dAskPrice, long lAskVolume, double dBidPrice, long lBidVolume)
            {
                this.LastPrice = dLastPrice;
                this.AskPrice = dAskPrice;
                this.AskVolume = lAskVolume;
                this.BidPrice = dBidPrice;
                this.BidVolume = lBidVolume;
            }
        }


        #region Variables

        private double dAskPrice;
        private Int64 lAskVolume;
        private double dBidPrice;
        private Int64 lBidVolume;
        private double dLastPrice;

        private long lFinalBidPrice;
        private long lFinalAskPrice;
        private long lMaxVolumePrice;
        private int nLocation;

        private double dWisemanTeeth;

        /// <summary>
        /// Last positive oscillator peak, written in OnBarUpdate and read in CallSuperTrend to
        /// split MajorTrend into trend and retrace candle colours; dLowerCrossoverLine is the
        /// negative counterpart.
        /// </summary>
        private double dUpperCrossoverLine;
        private double dLowerCrossoverLine;

        private bool bMomentumUp;
        private bool bMomentumDown;

        /// <summary>
        /// Pairs the WPF brush that the property grid edits and serializes with the Direct2D brush
        /// that OnRender draws with. The Direct2D copy is only refreshed in OnRenderTargetChanged,
        /// so a change to MediaBrush shows once the render target is rebuilt.
        /// </summary>
        private class DXMediaMap
        {
            public Brush MediaBrush;
            public SharpDX.Direct2D1.Brush DxBrush;
        }

        /// <summary>
        /// Keyed by the names listed in SetDefaults; the Trend Bar brush properties read and write
        /// through it, so it must exist before any of those properties are touched.
        /// </summary>
        private Dictionary<string, DXMediaMap> dxmBrushes;

        /// <summary>
        /// Right bar margin saved in DataLoaded and put back in Terminated; zero means nothing to
        /// restore.
        /// </summary>
        private int nTmpMargin;

        /// <summary>
        /// True while the momentum line Middle is rising on the latest bar; drives the "M" box in
        /// OnRender.
        /// </summary>
        private bool bMomentumSwitchUp;
        /// <summary>
        /// True while Spread1 is above zero; drives the "A" box in OnRender.
        /// </summary>
        private bool bBuySellActivatorBuySell;
        private bool bVWAPUp;
        private bool b200Up;
        private bool b800Up;
        private bool bCondition1;

        /// <summary>
        /// Set by the moderate-angle branches of CallSuperTrend and cleared by the steep ones;
        /// OnRender checks it before bSuperTrendAggressive, so a moderate slope always shows the
        /// average-strength colour.
        /// </summary>
        private bool bSuperTrendNeutral;
        private bool bSuperTrendAggressive;
        private bool bCondition4;

        private ABC123VolumeProfileBar VolumeProfileBar;

        private double d5MA;
        /// <summary>
        /// Running extreme of Range1 since the last zero crossing: the highest value on the
        /// positive side, the lowest (negative) value on the negative side; reset to 0 on each
        /// crossing.
        /// </summary>
        private double dBarHeight;
        /// <summary>
        /// Bar number of the most recent peak or crossing; CurrentBar - nLastPeakBar gives the
        /// bars-ago index used to recolour that bar.
        /// </summary>
        private int nLastPeakBar;
        /// <summary>
        /// Bar number of the last zero crossing of Range1, used to tag the vertical peak line so
        /// each swing keeps one line that is redrawn at each new peak.
        /// </summary>
        private int nLastCrossingBar;

        private SMA sma;
        private ATR SATR;
        private CCI SCCI;
        private EMA sEMASeries;
        private WisemanAlligator Wise;
        /// <summary>
        /// Fast-minus-slow EMA of CloseDifference, sign-flipped on CL charts; Spread1 is this value
        /// times dBuySellMultiplier.
        /// </summary>
        private NinjaTrader.NinjaScript.Series<double> BuySellLine;
        /// <summary>
        /// Secondary-series close minus reference-instrument close, filled once per primary bar in
        /// CallBuySellActivator.
        /// </summary>
        private NinjaTrader.NinjaScript.Series<double> CloseDifference;
        /// <summary>
        /// Set in Configure: true when the chart instrument's name does not start with "CL", in
        /// which case BuySellLine keeps the EMA difference's sign.
        /// </summary>
        private bool bUseOilChart;
        /// <summary>
        /// Starts true, so the first momentum turn the latch in OnBarUpdate can report is a
        /// downturn.
        /// </summary>
        private bool bCrossedUp = true;
        private bool bCrossedDown;

        private bool bBuySellActivatorUpTrend;
        private bool bSellActivatorDownTrend;

        /// <summary>
        /// Scale applied to BuySellLine to get Spread1; stays 4 unless Configure changes it to .01
        /// for "CL" or names starting with "6", or to .50 for "NG".
        /// </summary>
        private double dBuySellMultiplier = 4;
        /// <summary>
        /// Lets the pullback sound play once per pullback; cleared whenever the oscillator extends
        /// in either direction.
        /// </summary>
        private bool bSoundTriggered;

        /// <summary>
        /// Replaced in Configure according to BuySellActivatorNonOilChart; only its master
        /// instrument is used, to find the next expiry.
        /// </summary>
        private Instrument iBuySellActivatorInstrument = Instrument.GetInstrument("CL 03-20");
        /// <summary>
        /// Counts alerts since the last side change of BuySellLine; the diamond and sound fire only
        /// while it is 0.
        /// </summary>
        private int nBuySellActivatorHitCount;
        private bool bHighMomentum;
        private int nLastCurrentBarLocation = 1;
        private SimpleFont fTextFont = new SimpleFont("Arial", 16) { Size = 16, Bold = true };
        private bool bReportWritten;
        private int nCrossCount;
        private bool bSuperTrendCrossedUp;
        private double dEMA20;
        private double dEMA20Old;

        private double dSuperTrendCrossoverPrice;
        private bool bSuperTrendCrossoverPriceActivated;
        private double dStartPrice;
        private double dHighLowPrice;
        private bool bIsUptrend;
        private double dMomentumPrice;
        private bool bStrongUp;
        /// <summary>
        /// True when the last peak or extension of the oscillator came with CCI beyond ±100;
        /// selects the energy colour of the "!" box.
        /// </summary>
        private bool bCCIBox1Color;

        /// <summary>
        /// Stochastics(7, 14, 3); its current value minus 50 is the level that the CCI has to cross
        /// for a direction signal.
        /// </summary>
        private Stochastics sDirectionMomentumLineSeries;
        private DateTime tSuperTrendRegionStartTime;
        /// <summary>
        /// Counts momentum turns detected by the bCrossedUp/bCrossedDown latch; an exact tie while
        /// the state is down adds two.
        /// </summary>
        private int nRegionCount;
        #endregion

        #region parameters and plots
        private bool bDisplayMomentumLine = true;

        [Display(ResourceType = typeof(Custom.Resource), Name = "Display Momentum Line", GroupName = "Momentum", Order = 0)]
        public bool DisplayMomentumLine
        {
            get { return bDisplayMomentumLine; }
            set { bDisplayMomentumLine = value; }
        }

        /// <summary>
        /// Smoothing length for the SMA of MACD(12, 26, 9) that becomes the momentum line; read
        /// once in DataLoaded.
        /// </summary>
        private int nMomentumPeriod = 20;

        [Display(Name = "Momentum Period", Description = "", Order = 1, GroupName = "Momentum")]
        [Range(1, int.MaxValue)]
        public int MomentumumPeriod
        {
            get { return nMomentumPeriod; }
            set { nMomentumPeriod = value; }
        }

        private bool bDisplayVerticalLine;

        [Display(ResourceType = typeof(Custom.Resource), Name = "Display Momentum Vertical Line", GroupName = "Momentum Trend Change", Order = -1)]
        public bool DisplayVerticalLine
        {
            get { return bDisplayVerticalLine; }
            set { bDisplayVerticalLine = value; }
        }

        private Brush pCrossedLineUpColor = Brushes.LawnGreen;

        [XmlIgnore]
        [Display(ResourceType = typeof(Custom.Resource), Name = "Uptrend Momentum Color", GroupName = "Momentum", Order = 2)]
        public Brush CrossedLineUpColor
        {
            get { return pCrossedLineUpColor; }
            set { pCrossedLineUpColor = value; }
        }

        /// <summary>
        /// String twin of the brush property. The brush is marked XmlIgnore, so saved workspaces
        /// store this text form and restore the brush through StringToBrush; the same pattern
        /// repeats for every brush property below.
        /// </summary>
        [Browsable(false)]
        public string pCrossedLineUpColorSerialize
        {
            get { return Gui.Serialize.BrushToString(pCrossedLineUpColor); }
            set { pCrossedLineUpColor = Gui.Serialize.StringToBrush(value); }
        }

        private Brush pCrossedLineDownColor = Brushes.OrangeRed;

        [XmlIgnore]
        [Display(ResourceType = typeof(Custom.Resource), Name = "Downtrend Momentum Color", GroupName = "Momentum", Order = 3)]
        public Brush CrossedLineDownColor
        {
            get { return pCrossedLineDownColor; }
            set { pCrossedLineDownColor = value; }
        }

        [Browsable(false)]
        public string pCrossedLineDownColorSerialize
        {
            get { return Gui.Serialize.BrushToString(pCrossedLineDownColor); }
            set { pCrossedLineDownColor = Gui.Serialize.StringToBrush(value); }
        }

        private int nCrossoverLineWidth = 1;

        [Display(ResourceType = typeof(Custom.Resource), Name = "Momentum Line Width", GroupName = "Momentum", Order = 4)]
        public int CrossoverLineWidth
        {
            get { return nCrossoverLineWidth; }
            // Values below 1 are raised to 1, so a zero or negative width from a saved layout
            // becomes 1; the other Math.Max setters behave the same way.
            set { nCrossoverLineWidth = Math.Max(1, value); }
        }

        private DashStyleHelper eMomentumLineStyle = DashStyleHelper.Dash;

        [Display(ResourceType = typeof(Custom.Resource), Name = "Momentum Line Style", GroupName = "Momentum", Order = 5)]
        public DashStyleHelper MomentumLineStyle
        {
            get { return eMomentumLineStyle; }
            set { eMomentumLineStyle = value; }
        }

        private bool bDisplayPossibleEntryLine = true;

        [Display(ResourceType = typeof(Custom.Resource), Name = "Display Momentum Entry Line", GroupName = "Signals", Order = 0)]
        public bool DisplayPossibleEntryLine
        {
            get { return bDisplayPossibleEntryLine; }
            set { bDisplayPossibleEntryLine = value; }
        }

        /// <summary>
        /// Used as minutes: the possible-entry line runs from the crossing bar's time to that time
        /// plus this many minutes.
        /// </summary>
        private int nMomentumAheadInMinutes = 10;

        [Display(Name = "Warning Tick Range", Order = 1, GroupName = "Signals")]
        public int MomentumAheadInMinutes
        {
            get { return nMomentumAheadInMinutes; }
            set { nMomentumAheadInMinutes = Math.Max(1, value); }
        }

        private bool bDisplayDirectionalEntrySignal = true;

        [Display(ResourceType = typeof(Custom.Resource), Name = "Display Directional EntrySignal", GroupName = "Signals", Order = 2)]
        public bool DisplayDirectionalEntrySignal
        {
            get { return bDisplayDirectionalEntrySignal; }
            set { bDisplayDirectionalEntrySignal = value; }
        }

        private int nMomentumTrendChangeLineWidth = 1;

        [Display(ResourceType = typeof(Custom.Resource), Name = "Momentum Line Size", GroupName = "Momentum Trend Change", Order = 1)]
        public int MomentumTrendChangeLineWidth
        {
            get { return nMomentumTrendChangeLineWidth; }
            set { nMomentumTrendChangeLineWidth = Math.Max(1, value); }
        }

        private DashStyleHelper eMomentumTrendChangeLineStyle = DashStyleHelper.Dash;

        [Display(ResourceType = typeof(Custom.Resource), Name = "Momentum Line Style", GroupName = "Momentum Trend Change", Order = 2)]
        public DashStyleHelper MomentumTrendChangeLineStyle
        {
            get { return eMomentumTrendChangeLineStyle; }
            set { eMomentumTrendChangeLineStyle = value; }
        }

        [Display(ResourceType = typeof(Custom.Resource), Name = "Search Type", GroupName = "Alligator Spread", Order = 9)]
        public eWilliamsEMA8001 eWisemanEMA { get; set; }
        /// <summary>
        /// Left at the enum's default unless the user picks a style; Configure copies it to the
        /// Spread plot.
        /// </summary>
        private NinjaTrader.Gui.DashStyleHelper eAlligatorSpreadLineStyle;

        [Display(ResourceType = typeof(Custom.Resource), Name = "Display Alligator Spread", GroupName = "Alligator Spread", Order = 10)]
        public bool DisplayAlligatorSpread
        {
            get { return bDisplayAlligatorSpread; }
            set { bDisplayAlligatorSpread = value; }
        }

        private bool bDisplayAlligatorSpread = true;

        private Brush pAlligatorSpreadLineColor = Brushes.Yellow;

        [XmlIgnore]
        [Display(ResourceType = typeof(Custom.Resource), Name = "Alligator Spread Line Color", GroupName = "Alligator Spread", Order = 11)]
        public Brush AlligatorSpreadLineColor
        {
            get { return pAlligatorSpreadLineColor; }
            set { pAlligatorSpreadLineColor = value; }
        }

        [Browsable(false)]
        public string pAlligatorSpreadLineColorSerialize
        {
            get { return Gui.Serialize.BrushToString(pAlligatorSpreadLineColor); }
            set { pAlligatorSpreadLineColor = Gui.Serialize.StringToBrush(value); }
        }


        private int nAlligatorSpreadLineWidth = 2;

        [Display(Name = "Alligator Spread Line Width", Order = 12, GroupName = "Alligator Spread")]
        public int AlligatorSpreadLineWidth
        {
            get { return nAlligatorSpreadLineWidth; }
            set { nAlligatorSpreadLineWidth = Math.Max(1, value); }
        }

        [Display(ResourceType = typeof(Custom.Resource), Name = "Alligator Spread Line Style", GroupName = "Alligator Spread", Order = 13)]
        public DashStyleHelper AlligatorSpreadLineStyle
        {
            get { return eAlligatorSpreadLineStyle; }
            set { eAlligatorSpreadLineStyle = value; }
        }
        [Browsable(false)]
        [XmlIgnore]
        public NinjaTrader.NinjaScript.Series<double> Range1
        {
            // Values indices follow the AddPlot order in SetDefaults. The AddLine call between
            // Spread1 and Middle takes no Values slot, so Middle is Values[4] and MajorTrend is
            // Values[5].
            get { return Values[0]; }
        }

        [Browsable(false)]
        [XmlIgnore]
        public NinjaTrader.NinjaScript.Series<double> RangeLine
        {
            get { return Values[1]; }
        }

        [Browsable(false)]
        [XmlIgnore]
        public NinjaTrader.NinjaScript.Series<double> Spread
        {
            get { return Values[2]; }
        }

        [Browsable(false)]
        [XmlIgnore]
        public NinjaTrader.NinjaScript.Series<double> Spread1
        {
            get { return Values[3]; }
        }

        [Browsable(false)]
        [XmlIgnore]
        public NinjaTrader.NinjaScript.Series<double> Middle
        {
            get { return Values[4]; }
        }

        [Browsable(false)]
        [XmlIgnore]
        public NinjaTrader.NinjaScript.Series<double> MajorTrend
        {
            // (EMA(10) - EMA(50)) scaled by a fixed factor, written in CallSuperTrend; its
            // bar-to-bar slope picks its colour.
            get { return Values[5]; }
        }

        private bool bDisplayPeakLines;

        [Display(ResourceType = typeof(Custom.Resource), Name = "Display Vertical Peak Line", GroupName = "Oscillator", Order = -1)]
        public bool DisplayPeakLines
        {
            get { return bDisplayPeakLines; }
            set { bDisplayPeakLines = value; }
        }

        private bool bDisplayHighEnergyColorBars = true;

        [Display(ResourceType = typeof(Custom.Resource), Name = "Display High Energy Color Candles", GroupName = "Oscillator", Order = 0)]
        public bool DisplayHighEnergyColorBars
        {
            get { return bDisplayHighEnergyColorBars; }
            set { bDisplayHighEnergyColorBars = value; }
        }

        private Brush pWilliamsUpColor = Brushes.Green;

        [XmlIgnore]
        [Display(ResourceType = typeof(Custom.Resource), Name = "Uptrend Crossover Color", GroupName = "Oscillator", Order = 1)]
        public Brush WilliamsUpColor
        {
            get { return pWilliamsUpColor; }
            set { pWilliamsUpColor = value; }
        }

        [Browsable(false)]
        public string pWilliamsUpColorSerialize
        {
            get { return Gui.Serialize.BrushToString(pWilliamsUpColor); }
            set { pWilliamsUpColor = Gui.Serialize.StringToBrush(value); }
        }


        private Brush pWilliamsDownColor = Brushes.Red;

        [XmlIgnore]
        [Display(ResourceType = typeof(Custom.Resource), Name = "Downtrend Color", GroupName = "Oscillator", Order = 2)]
        public Brush WilliamsDownColor
        {
            get { return pWilliamsDownColor; }
            set { pWilliamsDownColor = value; }
        }

        [Browsable(false)]
        public string pWilliamsDownColorSerialize
        {
            get { return Gui.Serialize.BrushToString(pWilliamsDownColor); }
            set { pWilliamsDownColor = Gui.Serialize.StringToBrush(value); }
        }

        private Brush pWilliamsEnergyColor = Brushes.Orange;

        [XmlIgnore]
        [Display(ResourceType = typeof(Custom.Resource), Name = "Momentum Energy Color", GroupName = "Oscillator", Order = 2)]
        public Brush WilliamsEnergyColor
        {
            get { return pWilliamsEnergyColor; }
            set { pWilliamsEnergyColor = value; }
        }

        [Browsable(false)]
        public string ppWilliamsEnergyColorSerialize
        {
            get { return Gui.Serialize.BrushToString(pWilliamsEnergyColor); }
            set { pWilliamsEnergyColor = Gui.Serialize.StringToBrush(value); }
        }

        private Brush pWilliamsHighMaxEnergyColor = Brushes.BlueViolet;

        [XmlIgnore]
        [Display(ResourceType = typeof(Custom.Resource), Name = "Peak High Energy Color", GroupName = "Oscillator", Order = 2)]
        public Brush WilliamsHighMaxEnergyColor
        {
            get { return pWilliamsHighMaxEnergyColor; }
            set { pWilliamsHighMaxEnergyColor = value; }
        }

        [Browsable(false)]
        public string pWilliamsHighMaxEnergyColorSerialize
        {
            get { return Gui.Serialize.BrushToString(pWilliamsHighMaxEnergyColor); }
            set { pWilliamsHighMaxEnergyColor = Gui.Serialize.StringToBrush(value); }
        }

        private Brush pWilliamsMaxRangeColor = Brushes.White;

        [XmlIgnore]
        [Display(Name = "Max Range Color", Description = "", GroupName = "Oscillator", Order = 3)]
        public Brush WilliamsMaxRangeColor
        {
            get { return pWilliamsMaxRangeColor; }
            set { pWilliamsMaxRangeColor = value; }
        }

        [Browsable(false)]
        public string WilliamsMaxRangeColorSerialize
        {
            get { return Gui.Serialize.BrushToString(pWilliamsMaxRangeColor); }
            set { pWilliamsMaxRangeColor = Gui.Serialize.StringToBrush(value); }
        }

        private Brush pPreviousWilliamsMaxRangeColor = Brushes.Orange;

        [XmlIgnore]
        [Display(Name = "Previous Max Range Color", Description = "", GroupName = "Oscillator", Order = 4)]
        public Brush PreviousWilliamsMaxRangeColor
        {
            get { return pPreviousWilliamsMaxRangeColor; }
            set { pPreviousWilliamsMaxRangeColor = value; }
        }

        [Browsable(false)]
        public string ePreviousWilliamsMaxRangeColorSerialize
        {
            get { return Gui.Serialize.BrushToString(pPreviousWilliamsMaxRangeColor); }
            set { pPreviousWilliamsMaxRangeColor = Gui.Serialize.StringToBrush(value); }
        }


        private int nPreviousWilliamsLineWidth = 1;

        [Display(Name = "Max Range Line Width", Order = 5, GroupName = "Oscillator")]
        public int PreviousWilliamsLineWidth
        {
            get { return nPreviousWilliamsLineWidth; }
            set { nPreviousWilliamsLineWidth = Math.Max(1, value); }
        }

        private bool bDisplayBackgroundOfTickRange = true;

        [Display(ResourceType = typeof(Custom.Resource), Name = "Display Background Energy", GroupName = "Tick Range", Order = 0)]
        public bool DisplayBackgroundOfTickRange
        {
            get { return bDisplayBackgroundOfTickRange; }
            set { bDisplayBackgroundOfTickRange = value; }
        }

        /// <summary>
        /// ATR(4) in ticks is checked against these thresholds from the highest down: Extreme 50,
        /// Warning 40, Normal 25 and Relaxing 12 by default, with anything at or below Relaxing
        /// shown as Consolidation.
        /// </summary>
        private int nExtremeTickRange = 50;

        [Display(Name = "Extreme Tick Range", Order = 1, GroupName = "Tick Range")]
        public int TickRange
        {
            get { return nExtremeTickRange; }
            set { nExtremeTickRange = Math.Max(1, value); }
        }

        private Brush pExtremeRangeColor = Brushes.Red;

        [XmlIgnore]
        [Display(Name = "Extreme Range Color", Description = "", GroupName = "Tick Range", Order = 2)]
        public Brush ExtremeRangeColor
        {
            get { return pExtremeRangeColor; }
            set { pExtremeRangeColor = value; }
        }

        [Browsable(false)]
        public string eExtremeRangeColorSerialize
        {
            get { return Gui.Serialize.BrushToString(pExtremeRangeColor); }
            set { pExtremeRangeColor = Gui.Serialize.StringToBrush(value); }
        }


        private int nWarningTickRange = 40;

        [Display(Name = "Warning Tick Range", Order = 3, GroupName = "Tick Range")]
        public int TickRange1
        {
            get { return nWarningTickRange; }
            set { nWarningTickRange = Math.Max(1, value); }
        }

        private Brush pWarningColor = Brushes.Yellow;

        [XmlIgnore]
        [Display(ResourceType = typeof(Custom.Resource), Name = "Warning Color", GroupName = "Tick Range", Order = 4)]
        public Brush WarningColor
        {
            get { return pWarningColor; }
            set { pWarningColor = value; }
        }

        [Browsable(false)]
        public string pWarningColorSerialize
        {
            get { return Gui.Serialize.BrushToString(pWarningColor); }
            set { pWarningColor = Gui.Serialize.StringToBrush(value); }
        }


        private int nNormalTickRange = 25;

        [Display(Name = "Normal Tick Range", Order = 5, GroupName = "Tick Range")]
        public int TickRange2
        {
            get { return nNormalTickRange; }
            set { nNormalTickRange = Math.Max(1, value); }
        }

        private Brush pNormalColor = Brushes.Green;

        [XmlIgnore]
        [Display(ResourceType = typeof(Custom.Resource), Name = "Normal Color", GroupName = "Tick Range", Order = 6)]
        public Brush NormalColor
        {
            get { return pNormalColor; }
            set { pNormalColor = value; }
        }

        [Browsable(false)]
        public string pNormalColorSerialize
        {
            get { return Gui.Serialize.BrushToString(pNormalColor); }
            set { pNormalColor = Gui.Serialize.StringToBrush(value); }
        }


        private int nRelaxingTickRange = 12;

        [Display(Name = "Relaxing Tick Range", Order = 7, GroupName = "Tick Range")]
        public int TickRange3
        {
            get { return nRelaxingTickRange; }
            set { nRelaxingTickRange = Math.Max(1, value); }
        }

        private Brush pRelaxingColor = Brushes.MediumBlue;

        [XmlIgnore]
        [Display(ResourceType = typeof(Custom.Resource), Name = "Relaxing Color", GroupName = "Tick Range", Order = 8)]
        public Brush RelaxingColor
        {
            get { return pRelaxingColor; }
            set { pRelaxingColor = value; }
        }

        [Browsable(false)]
        public string pRelaxingColorSerialize
        {
            get { return Gui.Serialize.BrushToString(pRelaxingColor); }
            set { pRelaxingColor = Gui.Serialize.StringToBrush(value); }
        }


        private Brush pConsolidationColor = Brushes.Gray;

        [XmlIgnore]
        [Display(ResourceType = typeof(Custom.Resource), Name = "Consolidation Color", GroupName = "Tick Range", Order = 9)]
        public Brush ConsolidationColor
        {
            get { return pConsolidationColor; }
            set { pConsolidationColor = value; }
        }

        [Browsable(false)]
        public string pConsolidationColorSerialize
        {
            get { return Gui.Serialize.BrushToString(pConsolidationColor); }
            set { pConsolidationColor = Gui.Serialize.StringToBrush(value); }
        }

        // Indicator Derivatives
        private int nBuySellActivatorFastPeriod = 19;
        [Display(Name = "Fast Period", Order = 1, GroupName = "Buy Sell Activator")]
        [Browsable(false)]
        public int BuySellActivatorFastPeriod
        {
            get { return nBuySellActivatorFastPeriod; }
            set { nBuySellActivatorFastPeriod = Math.Max(1, value); }
        }

        private int nBuySellActivatorSlowPeriod = 39;
        [Display(Name = "Slow Period", Order = 1, GroupName = "Buy Sell Activator")]
        [Browsable(false)]
        public int BuySellActivatorSlowPeriod
        {
            get { return nBuySellActivatorSlowPeriod; }
            set { nBuySellActivatorSlowPeriod = Math.Max(1, value); }
        }

        /// <summary>
        /// Overwritten in Configure with the next expiry of the reference instrument, formatted as
        /// root plus two-digit month and year; that string is passed to AddDataSeries.
        /// </summary>
        private string sInstrumentName = "CL 11-18";

        [Browsable(false)]
        [Display(ResourceType = typeof(Custom.Resource), Name = "Current Instrument", GroupName = "Buy Sell Activator", Order = 15)]
        public string InstrumentName
        {
            get { return sInstrumentName; }
            set { sInstrumentName = value; }
        }

        private bool bBuySellActivatorDisplayDiamond = true;

        [Display(ResourceType = typeof(Custom.Resource), Name = "Display Buy/SellActivation", GroupName = "Buy Sell Activator", Order = 0)]
        public bool BuySellActivatorDisplayDiamond
        {
            get { return bBuySellActivatorDisplayDiamond; }
            set { bBuySellActivatorDisplayDiamond = value; }
        }

        /// <summary>
        /// True selects "CL" as the reference instrument for the buy/sell line; false selects "NQ".
        /// </summary>
        private bool bBuySellActivatorNonOilChart = true;

        [Display(ResourceType = typeof(Custom.Resource), Name = "Uncheck if Using CL Chart", GroupName = "Buy Sell Activator", Order = 1)]
        public bool BuySellActivatorNonOilChart
        {
            get { return bBuySellActivatorNonOilChart; }
            set { bBuySellActivatorNonOilChart = value; }
        }


        private bool bDisplayBuySellLine = true;

        [Display(ResourceType = typeof(Custom.Resource), Name = "Display Buy Sell Line", GroupName = "Buy Sell Activator", Order = 2)]
        public bool DisplayBuySellLine
        {
            get { return bDisplayBuySellLine; }
            set { bDisplayBuySellLine = value; }
        }

        private Brush pBuySellActivatorBuyColor = Brushes.Green;

        [XmlIgnore]
        [Display(ResourceType = typeof(Custom.Resource), Name = "Buy Color", GroupName = "Buy Sell Activator", Order = 3)]
        public Brush bBuySellActivatorBuyColor
        {
            get { return pBuySellActivatorBuyColor; }
            set { pBuySellActivatorBuyColor = value; }
        }

        [Browsable(false)]
        public string pbBuySellActivatorBuyColorSerialize
        {
            get { return Gui.Serialize.BrushToString(pBuySellActivatorBuyColor); }
            set { pBuySellActivatorBuyColor = Gui.Serialize.StringToBrush(value); }
        }

        private Brush pBuySellActivatorSellColor = Brushes.Red;

        [XmlIgnore]
        [Display(ResourceType = typeof(Custom.Resource), Name = "Sell Color", GroupName = "Buy Sell Activator", Order = 4)]
        public Brush bBuySellActivatorSellColor
        {
            get { return pBuySellActivatorSellColor; }
            set { pBuySellActivatorSellColor = value; }
        }

        [Browsable(false)]
        public string pbBuySellActivatorSellColorSerialize
        {
            get { return Gui.Serialize.BrushToString(pBuySellActivatorSellColor); }
            set { pBuySellActivatorSellColor = Gui.Serialize.StringToBrush(value); }
        }

        private bool bUseBuySellActivationSoundAlert = true;

        [Display(ResourceType = typeof(Custom.Resource), Name = "Use Sound Alert", GroupName = "Buy Sell Activator", Order = 5)]
        public bool UsebUseBuySellActivationSoundAlert
        {
            get { return bUseBuySellActivationSoundAlert; }
            set { bUseBuySellActivationSoundAlert = value; }
        }

        /// <summary>
        /// Passed straight to PlaySound when a sell or buy diamond fires and sound alerts are on.
        /// </summary>
        [Display(Name = "Buy Alert sound", Order = 6, GroupName = "Buy Sell Activator")]
        [PropertyEditor("NinjaTrader.Gui.Tools.FilePathPicker", Filter = "Wav Files (*.wav)|*.wav")]
        public string sBuySellActivatorBuySoundFile { get; set; }

        [Display(Name = "Sell Alert sound", Order = 7, GroupName = "Buy Sell Activator")]
        [PropertyEditor("NinjaTrader.Gui.Tools.FilePathPicker", Filter = "Wav Files (*.wav)|*.wav")]
        public string sBuySellActivatorSellSoundFile { get; set; }


        private bool bPlayWilliamSound;

        [Display(ResourceType = typeof(Custom.Resource), Name = "Play Pullback Sound", GroupName = "Williams Sound", Order = 1)]
        public bool PlayWilliamSound
        {
            get { return bPlayWilliamSound; }
            set { bPlayWilliamSound = value; }
        }

        [Display(Name = "Williams Pullback sound", Order = 6, GroupName = "Williams Sound")]
        [PropertyEditor("NinjaTrader.Gui.Tools.FilePathPicker", Filter = "Wav Files (*.wav)|*.wav")]
        public string sWilliamPullBackSoundFile { get; set; }

        private bool bDisplayVolume;

        private Brush pVolumeBarColor = Brushes.Orange;

        [XmlIgnore]
        [Display(Name = "Volume Bar Color", Description = "", GroupName = "Volume", Order = 6)]
        public Brush VolumeBarColor
        {
            get { return pVolumeBarColor; }
            set { pVolumeBarColor = value; }
        }

        [Browsable(false)]
        public string bVolumeBarColorSerialize
        {
            get { return Gui.Serialize.BrushToString(pVolumeBarColor); }
            set { pVolumeBarColor = Gui.Serialize.StringToBrush(value); }
        }


        private int nVolumeBarWidth = 2;

        [Display(Name = "Volume Bar Width", Description = "", GroupName = "Volume", Order = 7)]
        public int VolumeBarWidth
        {
            get { return nVolumeBarWidth; }
            set { nVolumeBarWidth = Math.Max(1, value); }
        }


        /// <summary>
        /// Converts a bar-to-bar change into degrees: the change is expressed in ticks and set
        /// against a fixed run of 10. For example a 0.05 rise with TickSize 0.01 is 5 ticks, and
        /// atan2(5, 10) gives about 26.6°; a 2-tick rise gives about 11.3°; no change gives 0°.
        /// </summary>
        private static double GetAngle(double dY0, double dY1, double dTickSize)
        {
            int nSlopePeriod = 10;

            double dSlope = (dY0 - dY1) / dTickSize;
            return Math.Atan2(dSlope, nSlopePeriod) * 180 / Math.PI;
        }

        private bool bDisplayCandleColors = true;

        [Display(ResourceType = typeof(Custom.Resource), Name = "Display Candle Color", GroupName = "Candle", Order = 0)]
        public bool DisplayCandleColors
        {
            get { return bDisplayCandleColors; }
            set { bDisplayCandleColors = value; }
        }

        private Brush pUpTrendCandleColor = Brushes.Green;

        [XmlIgnore]
        [Display(ResourceType = typeof(Custom.Resource), Name = "Up Trend Candle Color", GroupName = "Candle", Order = 1)]
        public Brush UptTrendCandleColor
        {
            get { return pUpTrendCandleColor; }
            set { pUpTrendCandleColor = value; }
        }

        [Browsable(false)]
        public string UptTrendCandleColorSerialize
        {
            get { return Gui.Serialize.BrushToString(pUpTrendCandleColor); }
            set { pUpTrendCandleColor = Gui.Serialize.StringToBrush(value); }
        }

        private Brush pDownTrendCandleColor = Brushes.Red;

        [XmlIgnore]
        [Display(ResourceType = typeof(Custom.Resource), Name = "Down Trend Candle Color", GroupName = "Candle", Order = 3)]
        public Brush DownTrendCandleColor
        {
            get { return pDownTrendCandleColor; }
            set { pDownTrendCandleColor = value; }
        }

        [Browsable(false)]
        public string DownTrendCandleColorSerialize
        {
            get { return Gui.Serialize.BrushToString(pDownTrendCandleColor); }
            set { pDownTrendCandleColor = Gui.Serialize.StringToBrush(value); }
        }


        private Brush pRetraceCandleColor = Brushes.Tan;

        [XmlIgnore]
        [Display(ResourceType = typeof(Custom.Resource), Name = "Retrace Candle Color", GroupName = "Candle", Order = 2)]
        public Brush RetraceCandleColor
        {
            get { return pRetraceCandleColor; }
            set { pRetraceCandleColor = value; }
        }

        [Browsable(false)]
        public string pRetraceCandleColorSerialize
        {
            get { return Gui.Serialize.BrushToString(pRetraceCandleColor); }
            set { pRetraceCandleColor = Gui.Serialize.StringToBrush(value); }
        }

        private Brush pFallingTrendColor = Brushes.Red;

        [XmlIgnore]
        [Display(ResourceType = typeof(Custom.Resource), Name = "Weak Up Trend Color", GroupName = "Trend", Order = 1)]
        public Brush FallingTrendColor
        {
            get { return pFallingTrendColor; }
            set { pFallingTrendColor = value; }
        }

        [Browsable(false)]
        public string FallingTrendColorSerialize
        {
            get { return Gui.Serialize.BrushToString(pFallingTrendColor); }
            set { pFallingTrendColor = Gui.Serialize.StringToBrush(value); }
        }

        private Brush pRisingTrendColor = Brushes.Green;

        [XmlIgnore]
        [Display(ResourceType = typeof(Custom.Resource), Name = "Strong up Trend Color", GroupName = "Trend", Order = 3)]
        public Brush RisingTrendlColor
        {
            get { return pRisingTrendColor; }
            set { pRisingTrendColor = value; }
        }

        private Brush pMidTrendColor = Brushes.Yellow;

        [XmlIgnore]
        [Display(ResourceType = typeof(Custom.Resource), Name = "Intermediate up Trend Color", GroupName = "Trend", Order = 2)]
        public Brush MidTrendColor
        {
            get { return pMidTrendColor; }
            set { pMidTrendColor = value; }
        }

        [Browsable(false)]
        public string pMidTrendColorSerialize
        {
            get { return Gui.Serialize.BrushToString(pMidTrendColor); }
            set { pMidTrendColor = Gui.Serialize.StringToBrush(value); }
        }

        private Brush pFallingDownTrendColor = Brushes.Pink;

        [XmlIgnore]
        [Display(ResourceType = typeof(Custom.Resource), Name = "Weak Down Trend Color", GroupName = "Trend", Order = 4)]
        public Brush FallingDownTrendColor
        {
            get { return pFallingDownTrendColor; }
            set { pFallingDownTrendColor = value; }
        }

        [Browsable(false)]
        public string pFallingDownTrendColorSerialize
        {
            get { return Gui.Serialize.BrushToString(pFallingDownTrendColor); }
            set { pFallingDownTrendColor = Gui.Serialize.StringToBrush(value); }
        }

        private Brush pRisingDownTrendColor = Brushes.Olive;

        [XmlIgnore]
        [Display(ResourceType = typeof(Custom.Resource), Name = "Strong  Down Trend Color", GroupName = "Trend", Order = 6)]
        public Brush RisingDownTrendlColor
        {
            get { return pRisingDownTrendColor; }
            set { pRisingDownTrendColor = value; }
        }

        [Browsable(false)]
        public string pRisingDownTrendlColorSerialize
        {
            get { return Gui.Serialize.BrushToString(pRisingDownTrendColor); }
            set { pRisingDownTrendColor = Gui.Serialize.StringToBrush(value); }
        }

        private Brush pMidDownTrendColor = Brushes.Orange;

        [XmlIgnore]
        [Display(ResourceType = typeof(Custom.Resource), Name = "Intermediate Down Trend Color", GroupName = "Trend", Order = 5)]
        public Brush MidDownTrendColor
        {
            get { return pMidDownTrendColor; }
            set { pMidDownTrendColor = value; }
        }

        [Browsable(false)]
        public string pMidDownTrendColorSerialize
        {
            get { return Gui.Serialize.BrushToString(pMidDownTrendColor); }
            set { pMidDownTrendColor = Gui.Serialize.StringToBrush(value); }
        }

        [Browsable(false)]
        public string RisingTrendlColorSerialize
        {
            get { return Gui.Serialize.BrushToString(pRisingTrendColor); }
            set { pRisingTrendColor = Gui.Serialize.StringToBrush(value); }
        }

        [Display(ResourceType = typeof(Custom.Resource), Name = "Display Volume", GroupName = "Volume Profile", Order = -1)]
        [Browsable(false)]
        public bool DisplayVolume
        {
            get { return bDisplayVolume; }
            set { bDisplayVolume = value; }
        }

        #endregion

        #region TrendBars

        private bool bDisplayTrendBar = true;

        [Display(ResourceType = typeof(Custom.Resource), Name = "Display Trend Bar", GroupName = "Trend Bar", Order = 1)]
        public bool DisplayTrendBar
        {
            get
            {
                return bDisplayTrendBar;
            }
            set
            {
                bDisplayTrendBar = value;
            }
        }

        /// <summary>
        /// Reads and writes through dxmBrushes rather than a field, so the WPF brush and its
        /// Direct2D copy share one entry; the Trend Bar brush properties below all work this way.
        /// </summary>
        [Display(Name = "Normal Energy", Order = 6, GroupName = "Trend Bar")]
        [XmlIgnore]
        public Brush pNormalEnergy
        {
            get { return dxmBrushes["pNormalEnergy"].MediaBrush; }
            set { dxmBrushes["pNormalEnergy"].MediaBrush = value; }
        }

        /// <summary>
        /// Serialized form of pNormalEnergy; the setter goes through the property, so it needs
        /// dxmBrushes to already hold the key.
        /// </summary>
        [Browsable(false)]
        public string pNormalEnergySerializable
        {
            get { return Serialize.BrushToString(pNormalEnergy); }
            set { pNormalEnergy = Serialize.StringToBrush(value); }
        }

        [Display(Name = "Aggresive Energy", Order = 7, GroupName = "Trend Bar")]
        [XmlIgnore]
        public Brush pAggressiveEnergy
        {
            get { return dxmBrushes["pAggressiveEnergy"].MediaBrush; }
            set { dxmBrushes["pAggressiveEnergy"].MediaBrush = value; }
        }

        [Browsable(false)]
        public string pAggressiveEnergySerializable
        {
            get { return Serialize.BrushToString(pAggressiveEnergy); }
            set { pAggressiveEnergy = Serialize.StringToBrush(value); }
        }

        [Display(Name = "Momentum Up", Order = 8, GroupName = "Trend Bar")]
        [XmlIgnore]
        public Brush pMomentumUpBrush
        {
            get { return dxmBrushes["pMomentumUpBrush"].MediaBrush; }
            set { dxmBrushes["pMomentumUpBrush"].MediaBrush = value; }
        }

        [Browsable(false)]
        public string pMomentumUpBrushSerializable
        {
            get { return Serialize.BrushToString(pMomentumUpBrush); }
            set { pMomentumUpBrush = Serialize.StringToBrush(value); }
        }

        [Display(Name = "Momentum Down", Order = 8, GroupName = "Trend Bar")]
        [XmlIgnore]
        public Brush pMomentumDownBrush
        {
            get { return dxmBrushes["pMomentumDownBrush"].MediaBrush; }
            set { dxmBrushes["pMomentumDownBrush"].MediaBrush = value; }
        }

        [Browsable(false)]
        public string pMomentumDownBrushSerializable
        {
            get { return Serialize.BrushToString(pMomentumDownBrush); }
            set { pMomentumDownBrush = Serialize.StringToBrush(value); }
        }

        [Display(Name = "SuperTrend Strong Up", Order = 8, GroupName = "Trend Bar")]
        [XmlIgnore]
        public Brush pSuperTrendUpStrong
        {
            get { return dxmBrushes["pSuperTrendUpStrong"].MediaBrush; }
            set { dxmBrushes["pSuperTrendUpStrong"].MediaBrush = value; }
        }

        [Browsable(false)]
        public string pSuperTrendUpStrongSerializable
        {
            get { return Serialize.BrushToString(pSuperTrendUpStrong); }
            set { pSuperTrendUpStrong = Serialize.StringToBrush(value); }
        }

        [Display(Name = "SuperTrend Down Strong", Order = 8, GroupName = "Trend Bar")]
        [XmlIgnore]
        public Brush pSuperTrendDownStrong
        {
            get { return dxmBrushes["pSuperTrendDownStrong"].MediaBrush; }
            set { dxmBrushes["pSuperTrendDownStrong"].MediaBrush = value; }
        }

        [Browsable(false)]
        public string pSuperTrendDownStrongSerializable
        {
            get { return Serialize.BrushToString(pSuperTrendDownStrong); }
            set { pSuperTrendDownStrong = Serialize.StringToBrush(value); }
        }

        [Display(Name = "SuperTrend Average Strength", Order = 8, GroupName = "Trend Bar")]
        [XmlIgnore]
        public Brush pSuperTrendAverageStrength
        {
            get { return dxmBrushes["pSuperTrendAverageStrength"].MediaBrush; }
            set { dxmBrushes["pSuperTrendAverageStrength"].MediaBrush = value; }
        }

        [Browsable(false)]
        public string pSuperTrendAverageStrengthSerializable
        {
            get { return Serialize.BrushToString(pSuperTrendAverageStrength); }
            set { pSuperTrendAverageStrength = Serialize.StringToBrush(value); }
        }

        [Display(Name = "BuySell Activator UpTrend", Order = 8, GroupName = "Trend Bar")]
        [XmlIgnore]
        public Brush pBuySellActivatorBuyTrend
        {
            get { return dxmBrushes["pBuySellActivatorBuyTrend"].MediaBrush; }
            set { dxmBrushes["pBuySellActivatorBuyTrend"].MediaBrush = value; }
        }

        [Browsable(false)]
        public string pBuySellActivatorBuyTrendSerializable
        {
            get { return Serialize.BrushToString(pBuySellActivatorBuyTrend); }
            set { pBuySellActivatorBuyTrend = Serialize.StringToBrush(value); }
        }

        [Display(Name = "BuySell Activator DownTrend", Order = 8, GroupName = "Trend Bar")]
        [XmlIgnore]
        public Brush pBuySellActivatorSellTrend
        {
            get { return dxmBrushes["pBuySellActivatorSellTrend"].MediaBrush; }
            set { dxmBrushes["pBuySellActivatorSellTrend"].MediaBrush = value; }
        }

        [Browsable(false)]
        public string pBuySellActivatorSellTrendSerializable
        {
            get { return Serialize.BrushToString(pBuySellActivatorSellTrend); }
            set { pBuySellActivatorSellTrend = Serialize.StringToBrush(value); }
        }

        [Display(Name = "Font Color", Order = 9, GroupName = "Trend Bar")]
        [XmlIgnore]
        public Brush pFontBrush
        {
            get { return dxmBrushes["pFontBrush"].MediaBrush; }
            set { dxmBrushes["pFontBrush"].MediaBrush = value; }
        }

        [Browsable(false)]
        public string pFontBrushSerializable
        {
            get { return Serialize.BrushToString(pFontBrush); }
            set { pFontBrush = Serialize.StringToBrush(value); }
        }

        [Display(Name = "Outline Color", Order = 10, GroupName = "Trend Bar")]
        [XmlIgnore]
        public Brush pOutLineBrush
        {
            get { return dxmBrushes["pOutLineBrush"].MediaBrush; }
            set { dxmBrushes["pOutLineBrush"].MediaBrush = value; }
        }

        [Browsable(false)]
        public string pOutLineBrushSerializable
        {
            get { return Serialize.BrushToString(pOutLineBrush); }
            set { pOutLineBrush = Serialize.StringToBrush(value); }
        }
        #endregion

        #region Regions
        /// <summary>
        /// When true, DataLoaded widens the right bar margin so plots shifted forward by the
        /// displacement stay visible; the old margin is restored on termination.
        /// </summary>
        [NinjaScriptProperty]
        [Display(Name = "Adjust Chart Margins", Description = "If set TRUE, chart margins will be forced to include the region area. Overrides user defined margin", Order = 2, GroupName = "Parameters")]
        public bool bAdjustBarMargins
        {
            get; set;
        }

        /// <summary>
        /// Bars by which DrawRegionBetweenSeries shifts its polygons to the right; also sizes the
        /// margin when bAdjustBarMargins is on.
        /// </summary>
        [NinjaScriptProperty]
        [Display(Name = "Region Displacement", Description = "", Order = 8, GroupName = "Parameters")]
        [Range(0, int.MaxValue)]
        public int nPlotsRegionDisplacement
        {
            get; set;
        }

        /// <summary>
        /// Percent opacity applied by SetOpacity: 40 gives 0.4.
        /// </summary>
        [NinjaScriptProperty]
        [Display(Name = "Region Color Opacity", Description = "", Order = 6, GroupName = "Parameters")]
        [Range(1, int.MaxValue)]
        public int nRegionColorOpacity
        {
            get; set;
        }
        // this function sets the opacity for the Brush
        private void SetOpacity(string brushName)
        {
            // Nothing to do for an entry whose brush is not set.
            if (dxmBrushes[brushName].MediaBrush == null)
                return;

            // Frozen WPF brushes cannot be changed, so an editable clone replaces the stored one
            // before its opacity is set.
            if (dxmBrushes[brushName].MediaBrush.IsFrozen)
                dxmBrushes[brushName].MediaBrush = dxmBrushes[brushName].MediaBrush.Clone();

            // Integer percent to 0..1: 40 / 100d = 0.4. The stored brush is frozen again
            // afterwards, and the Direct2D copy picks up the new opacity only when
            // OnRenderTargetChanged rebuilds it.
            dxmBrushes[brushName].MediaBrush.Opacity = nRegionColorOpacity / 100d;
            dxmBrushes[brushName].MediaBrush.Freeze();
        }

        /// <summary>
        /// Fills one polygon on the render target. The figure's Color is a dxmBrushes key, and the
        /// matching DxBrush must already have been created in OnRenderTargetChanged.
        /// </summary>
        private void DrawFigure(SharpDXFigure figure)
        {

            // Direct2D geometry from the shared factory; points added through the sink become one
            // filled, closed figure.
            SharpDX.Direct2D1.PathGeometry geo = new SharpDX.Direct2D1.PathGeometry(Core.Globals.D2DFactory);
            SharpDX.Direct2D1.GeometrySink sink = geo.Open();

            // Begin SharpDX 2D figure code block
            sink.BeginFigure(figure.Points[0], SharpDX.Direct2D1.FigureBegin.Filled);
            for (int i = 0; i < figure.Points.Length; i++)
            {
                sink.AddLine(figure.Points[i]);
            }
            // Returns to the first point so the outline is closed before EndFigure.
            sink.AddLine(figure.Points[0]);
            sink.EndFigure(SharpDX.Direct2D1.FigureEnd.Closed);
            // End SharpDX 2D figure code block

            sink.Close();

            // Sink is closed above because Direct2D only lets a geometry be drawn after its sink
            // is closed.
            RenderTarget.FillGeometry(geo, dxmBrushes[figure.Color].DxBrush);

            // Both are unmanaged Direct2D objects created on every call, so they are released
            // right after the fill.
            geo.Dispose();
            sink.Dispose();
        }

        /// <summary>
        /// Fills the area between two series with one colour where the first is drawn above the
        /// second and another where it is drawn below. It turns visible bars into screen points
        /// shifted by displacement bars, then walks them, closing one polygon at every crossing or
        /// touch. Screen Y grows downward, so upper.Y &lt; lower.Y means firstSeries is higher and
        /// gets upperColor.
        /// </summary>
        private void DrawRegionBetweenSeries(ChartScale chartScale, NinjaTrader.NinjaScript.Series<Double> firstSeries, NinjaTrader.NinjaScript.Series<Double> secondSeries, string upperColor, string lowerColor, int displacement)
        {//colored rectangles structure will be used to create shape figures
            var upperSeriesValues = new List<SharpDX.Vector2>();
            var lowerSeriesValues = new List<SharpDX.Vector2>();
            var finalValues = new List<SharpDX.Vector2>();

            //Our shapes will be stored here
            var figuresToFill = new List<SharpDXFigure>();

            // Starts displacement bars before the first visible bar so shifted polygons still
            // reach the left edge; clamped at bar 0.
            int displayStart = ChartBars.FromIndex - displacement > 0 ? ChartBars.FromIndex - displacement : 0;
            int displayEnd = ChartBars.ToIndex;

            //we fill up series array with points
            for (int i = displayStart; i <= displayEnd; i++)
            {
                if (firstSeries.IsValidDataPointAt(i))
                {
                    // Only firstSeries is checked for a valid value; both lists get a point at the
                    // same shifted x, so index i always refers to one bar in both.
                    upperSeriesValues.Add(new SharpDX.Vector2(ChartControl.GetXByBarIndex(ChartBars, i + displacement), (float)chartScale.GetYByValue(firstSeries.GetValueAt(i))));
                    lowerSeriesValues.Add(new SharpDX.Vector2(ChartControl.GetXByBarIndex(ChartBars, i + displacement), (float)chartScale.GetYByValue(secondSeries.GetValueAt(i))));
                }
            }

            // startIndex marks where the current polygon's lower edge begins; horizLine records
            // that the series met exactly at the last point; lineStarts means no polygon is open
            // yet.
            int startIndex = 0;
            bool horizLine = false;
            bool lineStarts = true;

            for (int i = 0; i < upperSeriesValues.Count; i++)
            {
                // The first point of a polygon is accepted only where the series differ; while
                // they are equal the start keeps sliding forward.
                if (lineStarts)
                {
                    lineStarts = false;
                    //after each line first coordinates are different
                    if (!(upperSeriesValues[i].Y < lowerSeriesValues[i].Y || upperSeriesValues[i].Y > lowerSeriesValues[i].Y))
                    {
                        //we reset if range fall down into one vertical point
                        lineStarts = true;
                        startIndex = i;
                    }

                    //we make sure that there are real shapes to fill
                    if (!lineStarts)
                    {
                        finalValues.Add(upperSeriesValues[i]);

                    }

                }
                //when upper band touches or intersects with lower band we need make a shape
                else if ((upperSeriesValues[i].Y == lowerSeriesValues[i].Y && !horizLine) ||
                    (upperSeriesValues[i].Y > lowerSeriesValues[i].Y && upperSeriesValues[i - 1].Y < lowerSeriesValues[i - 1].Y) ||
                    (lowerSeriesValues[i].Y > upperSeriesValues[i].Y && lowerSeriesValues[i - 1].Y < upperSeriesValues[i - 1].Y))
                {
                    horizLine = false;

                    // An exact touch uses the shared point; otherwise the crossing between bars
                    // i-1 and i is found from the two segments.
                    SharpDX.Vector2 intersection =
                        upperSeriesValues[i].Y == lowerSeriesValues[i].Y ?
                            upperSeriesValues[i] :
                            FindIntersection(upperSeriesValues[i - 1], upperSeriesValues[i], lowerSeriesValues[i - 1], lowerSeriesValues[i]);

                    finalValues.Add(intersection);

                    // Walks the lower series back to the polygon start, so the points trace the
                    // upper edge forward and the lower edge backward.
                    for (int j = i - 1; j >= startIndex; j--) finalValues.Add(lowerSeriesValues[j]);
                    // Colour comes from the order at i-1, the last bar before the crossing, which
                    // is the order inside the polygon being closed.
                    figuresToFill.Add(new SharpDXFigure(finalValues.ToArray(),
                        upperSeriesValues[i - 1].Y < lowerSeriesValues[i - 1].Y ? upperColor : lowerColor));

                    finalValues.Clear();

                    // After a real crossing the next polygon starts from the lower point, the
                    // crossing and the upper point; after a touch it waits for the series to
                    // separate.
                    if (upperSeriesValues[i].Y != lowerSeriesValues[i].Y)
                    {
                        finalValues.Add(lowerSeriesValues[i]);
                        finalValues.Add(intersection);
                        finalValues.Add(upperSeriesValues[i]);
                    }
                    else horizLine = true;

                    startIndex = i;
                }
                else if (i == (upperSeriesValues.Count - 1))
                {//for making last shapes at the end of the chart
                    // The last point closes the open polygon at the chart's right edge, coloured
                    // by the order there.
                    finalValues.Add(upperSeriesValues[i]);
                    for (int j = i; j >= startIndex; j--) finalValues.Add(lowerSeriesValues[j]);
                    figuresToFill.Add(new SharpDXFigure(finalValues.ToArray(),
                        upperSeriesValues[i].Y < lowerSeriesValues[i].Y ? upperColor : lowerColor));

                    finalValues.Clear();

                    break;
                }
                else if (upperSeriesValues[i].Y != lowerSeriesValues[i].Y)
                {
                    // Reopens a polygon one bar back after a touch, so the new shape starts at the
                    // touch point.
                    if (horizLine)
                    {
                        finalValues.Add(upperSeriesValues[i - 1]);
                        startIndex = i - 1;
                    }

                    finalValues.Add(upperSeriesValues[i]);
                    horizLine = false;
                }
            }

            foreach (var figure in figuresToFill)
            {
                DrawFigure(figure);
            }
        }
        #endregion

        /// <summary>
        /// Runs once per state change. SetDefaults creates plots and brush slots, Configure styles
        /// plots and adds the two extra data series, DataLoaded builds the helper indicators and
        /// adjusts margins, and Terminated restores the margin.
        /// </summary>
        protected override void OnStateChange()
        {
            #region State.SetDefaults
            if (State == State.SetDefaults)
            {
                Description = @"Enter the description for your new custom Indicator here.";
                Name = "GalleTro";
                // OnEachTick is used, but OnBarUpdate gates nearly all work on IsFirstTickOfBar,
                // so the calculations run once per bar.
                Calculate = Calculate.OnEachTick;
                IsOverlay = false;
                DisplayInDataBox = true;
                DrawOnPricePanel = true;
                DrawHorizontalGridLines = true;
                DrawVerticalGridLines = true;
                PaintPriceMarkers = true;
                ScaleJustification = NinjaTrader.Gui.Chart.ScaleJustification.Left;
                IsSuspendedWhileInactive = true;
                ArePlotsConfigurable = false;
                IsAutoScale = false;

                // Plot order fixes the indices used by the Values accessors, PlotBrushes and the
                // Plots casts in Configure: 0 Range1, 1 RangeLine, 2 Spread, 3 Spread1, 4 Middle,
                // 5 MajorTrend, 6 ClusterPrice.
                AddPlot(new Stroke(Brushes.Orange, DashStyleHelper.Solid, 2), PlotStyle.Bar, "Range1");
                AddPlot(new Stroke(Brushes.Purple, DashStyleHelper.Solid, 2), PlotStyle.Line, "RangeLine");
                AddPlot(new Stroke(Brushes.Yellow, DashStyleHelper.Solid, 2), PlotStyle.Line, "Spread");
                AddPlot(new Stroke(Brushes.Aqua, DashStyleHelper.Solid, 2), PlotStyle.Line, "Spread1");
                AddLine(new Stroke(Brushes.Gold, DashStyleHelper.Dot, 1), 0, "MiddleLine");
                AddPlot(new Stroke(Brushes.Goldenrod, DashStyleHelper.Solid, 1), PlotStyle.Line, "Middle");
                AddPlot(new Stroke(Brushes.LimeGreen, DashStyleHelper.Solid, 3), PlotStyle.Line, "MajorTrend");

                // Created before the defaults below are assigned, because those brush properties
                // write into these entries.
                dxmBrushes = new Dictionary<string, DXMediaMap>();
                string[] brushesToCreate = { "pNormalEnergy", "pAggressiveEnergy", "pFontBrush", "pOutLineBrush", "pMomentumUpBrush", "pMomentumDownBrush", "pSuperTrendUpStrong", "pSuperTrendDownStrong", "pSuperTrendAverageStrength", "pBuySellActivatorBuyTrend", "pBuySellActivatorSellTrend" };

                foreach (var brush in brushesToCreate)
                {
                    dxmBrushes.Add(brush, new DXMediaMap());
                }

                // Takes the volume colour and width field values as they stand at this point, not
                // later user edits.
                AddPlot(new Stroke(pVolumeBarColor, DashStyleHelper.Solid, nVolumeBarWidth), PlotStyle.Square, "ClusterPrice");

                // Defaults the Spread reference line to the Alligator teeth.
                eWisemanEMA = eWilliamsEMA8001.WISE;
                bAdjustBarMargins = false;
                nRegionColorOpacity = 40;
                nPlotsRegionDisplacement = 26;
                pNormalEnergy = Brushes.Tan;
                pAggressiveEnergy = Brushes.Gold;
                pMomentumUpBrush = Brushes.Green;
                pFontBrush = Brushes.White;
                pOutLineBrush = Brushes.Orange;
                pMomentumDownBrush = Brushes.Tomato;
                pSuperTrendDownStrong = Brushes.Olive;
                pSuperTrendUpStrong = Brushes.Green;
                pSuperTrendAverageStrength = Brushes.Tan;
                pBuySellActivatorBuyTrend = Brushes.Green;
                pBuySellActivatorSellTrend = Brushes.Red;
            }
            #endregion
            else if (State == State.Configure)
            {
                ((Stroke)Plots[4]).Width = nCrossoverLineWidth;
                ((Stroke)Plots[4]).DashStyleHelper = eMomentumLineStyle;
                ((Stroke)Plots[2]).Width = nAlligatorSpreadLineWidth;

                // Hiding is done by a transparent brush, so the Spread values are still computed
                // and remain in the data box.
                if (bDisplayAlligatorSpread)
                {
                    ((Stroke)Plots[2]).Brush = pAlligatorSpreadLineColor;
                }
                else
                {
                    ((Stroke)Plots[2]).Brush = Brushes.Transparent;
                }

                ((Stroke)Plots[2]).DashStyleHelper = eAlligatorSpreadLineStyle;

                // Only the visibility of plot 4 (Middle) follows this flag here; OnBarUpdate also
                // skips recolouring it and leaves bMomentumSwitchUp unchanged when the line is
                // off.
                if (!bDisplayMomentumLine)
                {
                    ((Stroke)Plots[4]).Brush = Brushes.Transparent;

                }

                // Determine the Chart instrument we are attached to
                string sCurrentInstrument = Instrument.FullName.Substring(0, 2);
                // The one-character prefix only detects names starting with "6"; the two-character
                // prefix detects "CL" and "NG".
                string sPriceInstrument = Instrument.FullName.Substring(0, 1);

                // On a CL chart bUseOilChart is false, which makes CallBuySellActivator flip the
                // sign of the buy/sell line.
                if (sCurrentInstrument == "CL")
                {
                    bUseOilChart = false;
                }
                else
                {
                    bUseOilChart = true;
                }

                // The reference contract's master instrument gives the next expiry after now; the
                // formatted name is what AddDataSeries loads below.
                if (bBuySellActivatorNonOilChart)
                {
                    iBuySellActivatorInstrument = Instrument.GetInstrument("CL 03-20");
                    // The resulting name is the root symbol, a space, then the next expiry's
                    // two-digit month and two-digit year.
                    sInstrumentName = iBuySellActivatorInstrument.MasterInstrument.GetNextExpiry(DateTime.Now).ToString("CL MM-yy");
                }
                else
                {
                    iBuySellActivatorInstrument = Instrument.GetInstrument("NQ 03-20");
                    sInstrumentName = iBuySellActivatorInstrument.MasterInstrument.GetNextExpiry(DateTime.Now).ToString("NQ MM-yy");

                }

                // Order matters: BarsInProgress 1 is the chart instrument again and BarsInProgress
                // 2 is the reference instrument, which is how CallBuySellActivator reads Closes[1]
                // and Closes[2].
                AddDataSeries(Instrument.FullName);
                AddDataSeries(sInstrumentName);

                // The checks run in sequence, but the prefixes cannot match together, so at most
                // one multiplier overrides the default of 4.
                if (sCurrentInstrument == "CL")
                {
                    dBuySellMultiplier = .01;
                }
                if (sPriceInstrument == "6")
                {
                    dBuySellMultiplier = .01;
                }
                if (sCurrentInstrument == "NG")
                {
                    dBuySellMultiplier = .50;
                }
            }
            else if (State == State.DataLoaded)
            {
                // Momentum source: SMA over nMomentumPeriod bars of MACD(12, 26, 9), later scaled
                // by 5 into the Middle plot.
                sma = SMA(MACD(12, 26, 9), nMomentumPeriod);
                SATR = ATR(4);
                SCCI = CCI(14);
                sEMASeries = EMA(800);
                Wise = WisemanAlligator(13, 8, 5, 8, 5, 3);
                CloseDifference = new NinjaTrader.NinjaScript.Series<double>(this);
                BuySellLine = new NinjaTrader.NinjaScript.Series<double>(this);

                sDirectionMomentumLineSeries = Stochastics(7, 14, 3);
                // No chart exists when the indicator runs without one, so every margin step is
                // skipped in that case.
                if (ChartControl != null)
                {
                    nTmpMargin = ChartControl.Properties.BarMarginRight;
                }
                if (ChartControl != null)
                { //we implicitly cover here the case when plots start in the future (like tomorrow noon)  
                    //thus we adjust Bar Margins to show Plots
                    nTmpMargin = ChartControl.Properties.BarMarginRight;
                    if (bAdjustBarMargins)
                    {//adjustment allows to see Plots properly
                        // Margin is bar width × (displacement + 2) × 2, converted to device
                        // pixels: a bar width of 5 and displacement 26 give 5 × 28 × 2 = 280
                        // before conversion.
                        ChartControl.Properties.BarMarginRight = (int)ChartingExtensions.ConvertToHorizontalPixels(ChartControl.BarWidth * (nPlotsRegionDisplacement + 2) * 2, ChartControl.PresentationSource);
                    }
                }

            }
            else if (State == State.Terminated)
            {
                // Only restores when a margin was saved in DataLoaded.
                if (ChartControl != null && nTmpMargin != 0)
                { //restore chart Bar Margin
                    ChartControl.Properties.BarMarginRight = nTmpMargin;
                }
            }

        }


        /// <summary>
        /// Runs for all three data series. Only the primary series (BarsInProgress 0) computes
        /// plots; the other series pass through to CallBuySellActivator, which ignores them.
        /// </summary>
        protected override void OnBarUpdate()
        {
            // All work happens on the first tick of a new bar, so [0] is the bar just opened and
            // [1] the bar just completed.
            if (IsFirstTickOfBar)
            {
                // CurrentBar refers to the series in progress; this keeps lookbacks such as
                // Middle[2] and the five-bar Range1 loop within range.
                if (CurrentBar < 6)
                {
                    return;
                }

                // CallSuperTrend runs first, so its candle colouring compares against
                // dUpperCrossoverLine and dLowerCrossoverLine as the previous bar left them.
                if (BarsInProgress == 0)
                {

                    // Range1 is the 5-period SMA minus the 34-period SMA of the primary close.
                    CallSuperTrend();
                    // Calculate williams
                    Range1[0] = SMA(5)[0] - SMA(34)[0];

                    if (eWisemanEMA == eWilliamsEMA8001.INSTITUTION)
                    {
                        if (Low[0] < sEMASeries[0])
                        {
                            Spread[0] = High[0] - sEMASeries[0];
                        }

                        if (High[0] > sEMASeries[0])
                        {
                            Spread[0] = Low[0] - sEMASeries[0];
                        }
                    }

                    // Same rule against the Alligator teeth: High 102, Low 101, teeth 100 gives
                    // 101 - 100 = 1.
                    if (eWisemanEMA == eWilliamsEMA8001.WISE)
                    {
                        if (Low[0] < Wise.Teeth[0])
                        {
                            Spread[0] = High[0] - Wise.Teeth[0];
                        }

                        if (High[0] > Wise.Teeth[0])
                        {
                            Spread[0] = Low[0] - Wise.Teeth[0];
                        }
                    }

                    // Crossing up through zero: the finished negative swing's extreme is kept as a
                    // line, and the peak tracking restarts from this bar.
                    if (Range1[0] > 0 && Range1[1] < 0)
                    {
                        Draw.HorizontalLine(this, "LowerLastRangeLine", dBarHeight, pPreviousWilliamsMaxRangeColor, DashStyleHelper.Solid, nPreviousWilliamsLineWidth, false);
                        nLastPeakBar = CurrentBar;
                        nLastCrossingBar = CurrentBar;
                        dBarHeight = 0;
                    }

                    // Crossing down through zero: mirror of the upward case for the finished
                    // positive swing.
                    if (Range1[0] < 0 && Range1[1] > 0)
                    {
                        Draw.HorizontalLine(this, "UpperLastRangeLine", dBarHeight, pPreviousWilliamsMaxRangeColor, DashStyleHelper.Solid, nPreviousWilliamsLineWidth, false);
                        nLastPeakBar = CurrentBar;
                        nLastCrossingBar = CurrentBar;
                        dBarHeight = 0;
                    }

                    // We're Going Up
                    if (Range1[0] > 0 && Range1[0] > Range1[1])
                    {

                        // A new extreme on the positive side. dBarHeight holds the running peak
                        // since the last crossing, and nLastPeakBar marks the bar of that peak, so
                        // CurrentBar - nLastPeakBar points back to it for recolouring.
                        if (Range1[0] > dBarHeight)
                        {
                            // New high since the crossing. The previous peak bar is recoloured by
                            // CCI on the prior bar: beyond 100 it gets the energy colour and the
                            // high-energy flags, otherwise the up colour.
                            dBarHeight = Range1[0];

                            // we have high energy
                            if (SCCI[1] > 100)
                            {
                                // Bars-ago index: peak at bar 100 and current bar 103 gives index
                                // 3, which recolours the old peak's histogram bar.
                                PlotBrushes[0][CurrentBar - nLastPeakBar] = pWilliamsEnergyColor;
                                if (bDisplayHighEnergyColorBars)
                                {
                                    // BarBrushes[1] colours the price bar that just completed, not
                                    // the one now opening.
                                    BarBrushes[1] = pWilliamsEnergyColor;
                                }
                                bHighMomentum = true;

                                bCCIBox1Color = true;
                            }
                            else
                            {
                                PlotBrushes[0][CurrentBar - nLastPeakBar] = pWilliamsUpColor;
                                bCCIBox1Color = false;
                            }

                            PlotBrushes[0][0] = pWilliamsUpColor;
                            PlotBrushes[0][0] = pWilliamsMaxRangeColor;

                            if (bDisplayPeakLines)
                            {
                                DrawOnPricePanel = true;
                                Draw.VerticalLine(this, "WillVert" + nLastCrossingBar.ToString(), Time[0], pWilliamsMaxRangeColor);
                                DrawOnPricePanel = false;
                            }
                            // The horizontal line follows the running peak, and
                            // dUpperCrossoverLine keeps its value for the candle colouring in
                            // CallSuperTrend.
                            Draw.HorizontalLine(this, "UpperRangeLine", dBarHeight, pWilliamsMaxRangeColor, DashStyleHelper.Solid, nPreviousWilliamsLineWidth, false);
                            dUpperCrossoverLine = dBarHeight;
                            // Moves the peak marker to this bar, so the next new peak recolours
                            // this one.
                            nLastPeakBar = CurrentBar;
                        }
                        else
                        {
                            if (SCCI[1] > 100)
                            {
                                PlotBrushes[0][CurrentBar - nLastPeakBar] = pWilliamsHighMaxEnergyColor;
                                bHighMomentum = true;
                                bCCIBox1Color = true;
                            }
                            else
                            {
                                bCCIBox1Color = false;
                            }
                            PlotBrushes[0][0] = pWilliamsUpColor;
                        }

                        // An extension ends any pullback, so the next pullback can sound again.
                        bSoundTriggered = false;
                    }
                    else if (Range1[0] > 0 && Range1[0] < Range1[1])
                    {
                        // Positive but falling: pullback colour; the sound plays once per pullback
                        // if enabled.
                        PlotBrushes[0][0] = pWilliamsDownColor;

                        if (!bSoundTriggered && bPlayWilliamSound)
                        {
                            PlaySound(sWilliamPullBackSoundFile);
                            bSoundTriggered = true;
                        }
                    }

                    // We're going down
                    if (Range1[0] < 0 && Range1[0] < Range1[1])
                    {

                        // dBarHeight is negative or 0 here, so "less than" means a deeper trough;
                        // after a crossing reset to 0 the first negative bar always counts.
                        if (Range1[0] < dBarHeight)
                        {
                            dBarHeight = Range1[0];

                            // we have high energy
                            if (SCCI[1] < -100)
                            {
                                PlotBrushes[0][CurrentBar - nLastPeakBar] = pWilliamsEnergyColor;
                                PlotBrushes[0][0] = pWilliamsEnergyColor;
                                if (bDisplayHighEnergyColorBars)
                                {
                                    BarBrushes[1] = pWilliamsEnergyColor;
                                }
                                bHighMomentum = true;
                                bCCIBox1Color = true;
                            }
                            else
                            {
                                PlotBrushes[0][CurrentBar - nLastPeakBar] = pWilliamsDownColor;
                                bCCIBox1Color = false;
                            }

                            PlotBrushes[0][0] = pWilliamsMaxRangeColor;

                            // Unlike the upward branch, the marker moves before the lines are
                            // drawn; the vertical line's tag uses nLastCrossingBar and is not
                            // affected.
                            nLastPeakBar = CurrentBar;
                            if (bDisplayPeakLines)
                            {
                                DrawOnPricePanel = true;
                                Draw.VerticalLine(this, "WillVert" + nLastCrossingBar.ToString(), Time[0], pWilliamsMaxRangeColor);
                                DrawOnPricePanel = false;
                            }
                            Draw.HorizontalLine(this, "LowerRangeLine", dBarHeight, pWilliamsMaxRangeColor, DashStyleHelper.Solid, nPreviousWilliamsLineWidth, false);
                            dLowerCrossoverLine = dBarHeight;
                        }
                        else
                        {
                            if (SCCI[1] < -100)
                            {
                                PlotBrushes[0][CurrentBar - nLastPeakBar] = pWilliamsHighMaxEnergyColor;
                                bHighMomentum = true;
                                bCCIBox1Color = true;
                            }
                            else
                            {
                                bCCIBox1Color = false;
                            }
                            PlotBrushes[0][0] = pWilliamsDownColor;
                        }
                        // A deeper extension re-arms the pullback sound, as on the upward side.
                        bSoundTriggered = false;
                    }
                    else if (Range1[0] < 0 && Range1[0] > Range1[1])
                    {
                        // Negative but rising: pullback on the downside, shown in the up colour.
                        PlotBrushes[0][0] = pWilliamsUpColor;

                        if (!bSoundTriggered && bPlayWilliamSound)
                        {
                            PlaySound(sWilliamPullBackSoundFile);
                            bSoundTriggered = true;
                        }
                    }


                    // Calculate the Momentum
                    // Calculate the 5 bar moving average
                    d5MA = 0;
                    for (int i = 0; i < 5; i++)
                    {
                        d5MA = d5MA + Range1[i];
                    }
                    d5MA = d5MA / 5;

                    // Momentum line: the smoothed MACD times 5.
                    Middle[0] = sma[0] * 5;

                    if (bDisplayMomentumLine)
                    {
                        // A flat bar (equal values) counts as down here.
                        if (Middle[0] > Middle[1])
                        {
                            PlotBrushes[4][0] = pCrossedLineUpColor;
                            bMomentumSwitchUp = true;
                        }
                        else
                        {
                            PlotBrushes[4][0] = pCrossedLineDownColor;
                            bMomentumSwitchUp = false;
                        }
                    }

                    // for chart only
                    DrawOnPricePanel = true;
                    // Vertical lines mark local turns of Middle: a rise after a fall is green, a
                    // fall after a rise is red. The tag includes the bar number, so each turn
                    // keeps its own line.
                    if (Middle[0] > Middle[1] && Middle[1] < Middle[2])
                    {
                        Draw.VerticalLine(this, ("trans" + CurrentBar.ToString()), Time[0], Brushes.Green);
                    }
                    else if (Middle[0] < Middle[1] && Middle[1] > Middle[2])
                    {
                        Draw.VerticalLine(this, ("trans" + CurrentBar.ToString()), Time[0], Brushes.Red);
                    }

                    // Latch on direction changes of Middle. The first block switches to up and the
                    // second to down; on an exact tie while the state is down both blocks run in
                    // turn, so the bar ends in the down state.
                    if (Middle[0] >= Middle[1] && !bCrossedUp)
                    {
                        tSuperTrendRegionStartTime = Time[1];
                        nRegionCount++;
                        bCrossedUp = true;
                        bCrossedDown = false;


                        if (bDisplayPossibleEntryLine)
                        {
                            // Horizontal mark at the bar's midpoint ((High + Low) / 2), extending
                            // MomentumAheadInMinutes into the future in the up colour.
                            Draw.Line(this, "PossibleEntry" + CurrentBar.ToString(), false, Time[0], (High[0] + Low[0]) / 2, Time[0].AddMinutes(nMomentumAheadInMinutes), (High[0] + Low[0]) / 2, pCrossedLineUpColor, eMomentumTrendChangeLineStyle, nMomentumTrendChangeLineWidth, true);
                        }

                        if (bDisplayVerticalLine)
                        {
                            Draw.VerticalLine(this, "CrossLine" + CurrentBar.ToString(), Time[1], pCrossedLineUpColor, eMomentumTrendChangeLineStyle, nMomentumTrendChangeLineWidth, true);
                        }
                    }
                    // Mirror of the up latch; draws with the same tag, so a tie replaces the line
                    // drawn by the block above.
                    if (Middle[0] <= Middle[1] && !bCrossedDown)
                    {
                        bCrossedUp = false;
                        bCrossedDown = true;
                        tSuperTrendRegionStartTime = Time[1];
                        nRegionCount++;

                        if (bDisplayPossibleEntryLine)
                        {
                            Draw.Line(this, "PossibleEntry" + CurrentBar.ToString(), false, Time[0], (High[0] + Low[0]) / 2, Time[0].AddMinutes(nMomentumAheadInMinutes), (High[0] + Low[0]) / 2, pCrossedLineDownColor, eMomentumTrendChangeLineStyle, nMomentumTrendChangeLineWidth, true);
                        }

                        if (bDisplayVerticalLine)
                        {
                            Draw.VerticalLine(this, "CrossLine" + CurrentBar.ToString(), Time[1], pCrossedLineDownColor, eMomentumTrendChangeLineStyle, nMomentumTrendChangeLineWidth, true);
                        }
                    }

                    if (bDisplayBackgroundOfTickRange)
                    {

                        // ATR(4) in ticks: ATR 0.30 with TickSize 0.01 is 30 ticks; 30 is not
                        // above 50 or 40 but is above 25, so the Normal colour applies.
                        if (SATR[0] / TickSize > nExtremeTickRange)
                        {
                            BackBrush = pExtremeRangeColor;

                        }
                        else if (SATR[0] / TickSize > nWarningTickRange)
                        {
                            BackBrush = pWarningColor;

                        }
                        else if (SATR[0] / TickSize > nNormalTickRange)
                        {
                            BackBrush = pNormalColor;

                        }
                        else if (SATR[0] / TickSize > nRelaxingTickRange)
                        {
                            BackBrush = pRelaxingColor;

                        }
                        else
                        {
                            BackBrush = pConsolidationColor;

                        }
                        // Lighten the background
                        Brush pLightBackBrush = BackBrush.Clone();
                        // A clone at 15% opacity is frozen and used instead, so the user's colour
                        // brushes are left unchanged.
                        pLightBackBrush.Opacity = .15;
                        pLightBackBrush.Freeze();
                        BackBrush = pLightBackBrush;
                    }

                    DrawOnPricePanel = false;

                    // Fixed top-right text showing ATR in ticks and ATR in price, each passed
                    // through RoundToTickSize.
                    Draw.TextFixed(this, "Ticks", Instrument.MasterInstrument.RoundToTickSize(SATR[0] / TickSize).ToString() + "/" + Instrument.MasterInstrument.RoundToTickSize(SATR[0]).ToString(), NinjaTrader.NinjaScript.DrawingTools.TextPosition.TopRight);

                    DrawOnPricePanel = true;
                }

                // This also runs for the secondary series. CallBuySellActivator checks
                // BarsInProgress itself, and so do the direction signals.
                CallBuySellActivator();

                // direction signals
                if (BarsInProgress == 0 && SCCI[1] < sDirectionMomentumLineSeries[0] - 50 && SCCI[0] > sDirectionMomentumLineSeries[0] - 50)
                {
                    // if momentum is up go long
                    if (bCrossedUp)
                    {
                        if (IsFirstTickOfBar)
                        {
                            if (bDisplayDirectionalEntrySignal)
                            {
                                DrawOnPricePanel = true;
                                // Direction signal: the previous bar's CCI is below the
                                // Stochastics value minus 50 and the current CCI is above it,
                                // while the momentum latch is up. The BarsInProgress test comes
                                // first, so the CCI is only read on the primary series.
                                Draw.TriangleUp(this, "DirectionUpSC" + CurrentBar.ToString(), false, Time[0], Low[0], pCrossedLineUpColor);
                                DrawOnPricePanel = false;
                            }
                        }
                    }
                }
                else if (BarsInProgress == 0 && SCCI[1] > sDirectionMomentumLineSeries[0] - 50 && SCCI[0] < sDirectionMomentumLineSeries[0] - 50)
                {
                    // if momentum is down go short
                    if (bCrossedDown)
                    {
                        if (IsFirstTickOfBar)
                        {
                            if (bDisplayDirectionalEntrySignal)
                            {
                                DrawOnPricePanel = true;
                                // Downward mirror: CCI crosses below the same level while the
                                // momentum latch is down; the triangle sits at the bar's High.
                                Draw.TriangleDown(this, "DirectionDownSC" + CurrentBar.ToString(), false, Time[0], High[0], pCrossedLineDownColor);
                                DrawOnPricePanel = false;
                            }
                        }
                    }
                }
            }


        }

        /// <summary>
        /// Computes MajorTrend, colours candle outlines against the last oscillator peaks, and sets
        /// the SuperTrend flags from MajorTrend's slope angle. Only BarsInProgress 0 does any work,
        /// so it is safe to call from any series.
        /// </summary>
        public void CallSuperTrend()
        {
            {
                // Stores the current and previous EMA(20) once more than two bars exist.
                if (CurrentBar > 2 && BarsInProgress == 0)
                {
                    dEMA20 = EMA(20)[0];
                    dEMA20Old = EMA(20)[1];
                }

                if (BarsInProgress == 0)
                {
                    // Difference of the 10- and 50-period EMAs multiplied by a fixed factor and
                    // divided by 3; the factor changes the scale and therefore the slope angles
                    // computed below.
                    MajorTrend[0] = (EMA(10)[0] - EMA(50)[0]) * 6.901217861975643 / 3;

                    if (bDisplayCandleColors)
                    {
                        // Above zero and beyond the last positive oscillator peak uses the trend
                        // colour; between zero and that peak uses the retrace colour. When it
                        // equals the peak exactly, no outline is set.
                        if (MajorTrend[0] > 0 && MajorTrend[0] > dUpperCrossoverLine)
                        {
                            CandleOutlineBrushes[0] = pUpTrendCandleColor;
                        }
                        else if (MajorTrend[0] > 0 && MajorTrend[0] < dUpperCrossoverLine)
                        {
                            CandleOutlineBrushes[0] = pRetraceCandleColor;
                        }


                        if (MajorTrend[0] < 0 && MajorTrend[0] < dLowerCrossoverLine)
                        {
                            CandleOutlineBrushes[0] = pDownTrendCandleColor;
                        }
                        else if (MajorTrend[0] < 0 && MajorTrend[0] > dLowerCrossoverLine)
                        {
                            CandleOutlineBrushes[0] = pRetraceCandleColor;
                        }
                    }

                    #region Trendlines
                    // Records this bar's High and Low as start prices each time MajorTrend is
                    // positive while bSuperTrendCrossedUp is false.
                    if ((bSuperTrendCrossedUp == false) && (0 < MajorTrend[0]))
                    {
                        dStartPrice = High[0];
                        dHighLowPrice = Low[0];
                        bIsUptrend = false;
                    }

                    if ((bSuperTrendCrossedUp == true) && (0 > MajorTrend[0]))
                    {
                        bIsUptrend = true;
                    }

                    // Waits for enough bars before reading MajorTrend[1] for the slope.
                    if (CurrentBar > 11)
                    {

                        // Slope angle of MajorTrend between this bar and the last; see GetAngle
                        // for worked values.
                        double dAngle = GetAngle(MajorTrend[0], MajorTrend[1], TickSize);

                        // Bands from the top: above 20° strong up, 10–20° mid, 0–10° weak up,
                        // below -20° strong down, -20 to -10° mid down, -10 to 0° weak down. An
                        // angle of exactly 0 matches no band, so the plot colour and flags stay as
                        // they were.
                        if (dAngle > 20)
                        {
                            bSuperTrendNeutral = false;
                            bSuperTrendAggressive = true;
                            PlotBrushes[5][0] = pRisingTrendColor;
                            if (!bStrongUp)
                            {
                                DrawOnPricePanel = true;
                                bStrongUp = true;
                                DrawOnPricePanel = false;
                            }
                        }
                        else if (dAngle > 10)
                        {
                            // Moderate slopes set the neutral flag but leave bSuperTrendAggressive
                            // unchanged; OnRender shows average strength for them because neutral
                            // is checked first.
                            PlotBrushes[5][0] = pMidTrendColor;
                            bSuperTrendNeutral = true;
                        }
                        else if (dAngle > 0)
                        {
                            PlotBrushes[5][0] = pFallingTrendColor;
                            bSuperTrendNeutral = true;
                        }
                        else if (dAngle < -20)
                        {
                            // Steep down clears both flags, which makes OnRender fill the "S" box
                            // with the strong-down colour.
                            bSuperTrendNeutral = false;
                            bSuperTrendAggressive = false;
                            PlotBrushes[5][0] = pRisingDownTrendColor;
                            if (bStrongUp)
                            {
                                DrawOnPricePanel = true;
                                bStrongUp = false;
                                DrawOnPricePanel = false;
                            }
                        }
                        else if (dAngle < -10)
                        {
                            PlotBrushes[5][0] = pMidDownTrendColor;
                            bSuperTrendNeutral = true;
                        }
                        else if (dAngle < 0)
                        {
                            PlotBrushes[5][0] = pFallingDownTrendColor;
                            bSuperTrendNeutral = true;
                        }

                    }
                    #endregion
                }
            }
        }

        public void CallBuySellActivator()
        {
            // The guard requires the primary series, at least 20 bars and a bar on each secondary
            // series. On those calls Closes[1] and Closes[2] hold their latest values.
            if (IsFirstTickOfBar && BarsInProgress == 0 && CurrentBars[0] >= 20 && CurrentBars[1] >= 0 && CurrentBars[2] >= 0)
            {
                // Positive when the chart instrument closes above the reference instrument.
                CloseDifference[0] = Closes[1][0] - Closes[2][0];
                // When bUseOilChart is true, the chart is not CL and the line is used as is. On a
                // CL chart the sign is flipped.
                if (bUseOilChart)
                {
                    // Fast-minus-slow EMA of the close difference, using 19 and 39 bars by
                    // default; these EMAs are built on the CloseDifference series, which only
                    // gains values on guarded calls.
                    BuySellLine[0] = EMA(CloseDifference, nBuySellActivatorFastPeriod)[0] - EMA(CloseDifference, nBuySellActivatorSlowPeriod)[0];
                    Spread1[0] = BuySellLine[0] * dBuySellMultiplier;

                    if (bDisplayBuySellLine)
                    {
                        if (Spread1[0] > 0)
                        {
                            PlotBrushes[3][0] = pBuySellActivatorBuyColor;
                        }
                        else
                        {
                            PlotBrushes[3][0] = pBuySellActivatorSellColor;
                        }
                    }
                    else
                    {
                        PlotBrushes[3][0] = Brushes.Transparent;
                    }
                }
                else
                {//non-oil
                    // On a CL chart the line is inverted.
                    BuySellLine[0] = -1 * (EMA(CloseDifference, nBuySellActivatorFastPeriod)[0] - EMA(CloseDifference, nBuySellActivatorSlowPeriod)[0]);
                    Spread1[0] = BuySellLine[0] * dBuySellMultiplier;
                    if (bDisplayBuySellLine)
                    {
                        if (Spread1[0] > 0)
                        {
                            PlotBrushes[3][0] = pBuySellActivatorBuyColor;
                        }
                        else
                        {
                            PlotBrushes[3][0] = pBuySellActivatorSellColor;
                        }
                    }
                    else
                    {
                        PlotBrushes[3][0] = Brushes.Transparent;
                    }
                }

                // Feeds the "A" status box; zero counts as sell.
                if (Spread1[0] > 0)
                {
                    bBuySellActivatorBuySell = true;
                }
                else
                {
                    bBuySellActivatorBuySell = false;
                }


                // Side change of BuySellLine: flips the trend flags and resets the hit count so
                // the next alert can fire. A value of exactly 0 changes neither flag.
                if (CurrentBar > 1)
                {
                    if (BuySellLine[0] > 0 && !bBuySellActivatorUpTrend) // We crossed to the upside
                    {
                        bBuySellActivatorUpTrend = true;
                        bSellActivatorDownTrend = false;
                        nBuySellActivatorHitCount = 0;
                    }
                    else if (BuySellLine[0] < 0 && !bSellActivatorDownTrend) // We crossed to the downside
                    {
                        bBuySellActivatorUpTrend = false;
                        bSellActivatorDownTrend = true;
                        nBuySellActivatorHitCount = 0;
                    }
                }



                // Alerts
                if ((bSellActivatorDownTrend) && (nBuySellActivatorHitCount == 0))
                {
                    // Fires once per side change: a sell diamond one tick above the High, then the
                    // count blocks repeats until the next change.
                    if (bBuySellActivatorDisplayDiamond)
                    {
                        Draw.Diamond(this, ("BSACT" + CurrentBar.ToString()), false, Time[0], High[0] + TickSize, pBuySellActivatorSellColor, true);
                    }
                    // The count goes up even when the diamond is hidden, so the sound also plays
                    // only once.
                    nBuySellActivatorHitCount = nBuySellActivatorHitCount + 1;
                    if (bUseBuySellActivationSoundAlert)
                    {
                        PlaySound(sBuySellActivatorSellSoundFile);
                    }
                }

                //// we have a major buy
                if ((bBuySellActivatorUpTrend) && (nBuySellActivatorHitCount == 0))
                {
                    // Buy diamond one tick below the Low; tagged by bar number, so it stays on the
                    // chart.
                    if (bBuySellActivatorDisplayDiamond)
                    {
                        Draw.Diamond(this, ("BSACT" + CurrentBar.ToString()), false, Time[0], Low[0] - TickSize, pBuySellActivatorBuyColor, true);
                    }
                    nBuySellActivatorHitCount = nBuySellActivatorHitCount + 1;
                    if (bUseBuySellActivationSoundAlert)
                    {
                        PlaySound(sBuySellActivatorBuySoundFile);
                    }
                }
            }
        }

        /// <summary>
        /// Draws four 40-pixel status boxes, 40 pixels in from the panel's top-left, each filled
        /// from a flag set during bar updates and outlined in the outline colour. Each box is
        /// labelled with one letter: "!" energy, "M" momentum, "S" SuperTrend, "A" buy/sell
        /// activator.
        /// </summary>
        protected override void OnRender(NinjaTrader.Gui.Chart.ChartControl chartControl, NinjaTrader.Gui.Chart.ChartScale chartScale)
        {
            base.OnRender(chartControl, chartScale);

            SharpDX.Direct2D1.AntialiasMode aa = RenderTarget.AntialiasMode;
            RenderTarget.AntialiasMode = SharpDX.Direct2D1.AntialiasMode.PerPrimitive;
            RenderTarget.AntialiasMode = aa;

            #region RenderTrendBar

            // The Direct2D brushes used here come from OnRenderTargetChanged; OnRender does not
            // create them.
            if (bDisplayTrendBar)
            {
                // Boxes sit at x offsets 40, 80, 120 and 160 from the panel, all at y offset 40.
                SharpDX.RectangleF rectEnergy = new SharpDX.RectangleF((ChartPanel.X + 40), (ChartPanel.Y + 40), 40f, 40f);

                // Energy box: aggressive colour when the last peak or extension came with CCI
                // beyond ±100.
                if (!bCCIBox1Color)
                {
                    RenderTarget.FillRectangle(rectEnergy, dxmBrushes["pNormalEnergy"].DxBrush);

                }
                else
                {
                    RenderTarget.FillRectangle(rectEnergy, dxmBrushes["pAggressiveEnergy"].DxBrush);

                }
                RenderTarget.DrawRectangle(rectEnergy, dxmBrushes["pOutLineBrush"].DxBrush, 1f);

                SharpDX.RectangleF rectMomentum = new SharpDX.RectangleF((ChartPanel.X + 80), (ChartPanel.Y + 40), 40f, 40f);


                if (bMomentumSwitchUp)
                {
                    RenderTarget.FillRectangle(rectMomentum, dxmBrushes["pMomentumUpBrush"].DxBrush);
                }
                else
                {
                    RenderTarget.FillRectangle(rectMomentum, dxmBrushes["pMomentumDownBrush"].DxBrush);
                }
                RenderTarget.DrawRectangle(rectMomentum, dxmBrushes["pOutLineBrush"].DxBrush, 1f);

                SharpDX.RectangleF rectSuperTrend = new SharpDX.RectangleF((ChartPanel.X + 120), (ChartPanel.Y + 40), 40f, 40f);

                // Neutral takes precedence, then aggressive (strong up); otherwise strong down.
                if (bSuperTrendNeutral)
                {
                    RenderTarget.FillRectangle(rectSuperTrend, dxmBrushes["pSuperTrendAverageStrength"].DxBrush);
                }
                else if (bSuperTrendAggressive)
                {
                    RenderTarget.FillRectangle(rectSuperTrend, dxmBrushes["pSuperTrendUpStrong"].DxBrush);

                }
                else
                {
                    RenderTarget.FillRectangle(rectSuperTrend, dxmBrushes["pSuperTrendDownStrong"].DxBrush);

                }
                RenderTarget.DrawRectangle(rectSuperTrend, dxmBrushes["pOutLineBrush"].DxBrush, 1f);

                SharpDX.RectangleF rectBuySell = new SharpDX.RectangleF((ChartPanel.X + 160), (ChartPanel.Y + 40), 40f, 40f);


                if (bBuySellActivatorBuySell)
                {
                    RenderTarget.FillRectangle(rectBuySell, dxmBrushes["pBuySellActivatorBuyTrend"].DxBrush);
                }
                else
                {
                    RenderTarget.FillRectangle(rectBuySell, dxmBrushes["pBuySellActivatorSellTrend"].DxBrush);
                }
                RenderTarget.DrawRectangle(rectBuySell, dxmBrushes["pOutLineBrush"].DxBrush, 1f);


                SharpDX.Vector2 chartTraderPosition = new SharpDX.Vector2((ChartPanel.X + 56), (ChartPanel.Y + 43));
                // One 30-point Arial text format serves all four letters; each letter is placed by
                // its own x offset within its box.
                TextFormat textFormat = new TextFormat(Core.Globals.DirectWriteFactory, "Arial", 30);

                RectangleF textRect = new RectangleF(chartTraderPosition.X, chartTraderPosition.Y, ChartPanel.W, ChartPanel.H);
                // The layout rectangle is as large as the panel; only its top-left corner matters
                // for a single character.
                RenderTarget.DrawText("!", textFormat, textRect, dxmBrushes["pFontBrush"].DxBrush);

                chartTraderPosition = new SharpDX.Vector2((ChartPanel.X + 86), (ChartPanel.Y + 43));

                textRect = new RectangleF(chartTraderPosition.X, chartTraderPosition.Y, ChartPanel.W, ChartPanel.H);
                RenderTarget.DrawText("M", textFormat, textRect, dxmBrushes["pFontBrush"].DxBrush);

                chartTraderPosition = new SharpDX.Vector2((ChartPanel.X + 131), (ChartPanel.Y + 43));

                textRect = new RectangleF(chartTraderPosition.X, chartTraderPosition.Y, ChartPanel.W, ChartPanel.H);
                RenderTarget.DrawText("S", textFormat, textRect, dxmBrushes["pFontBrush"].DxBrush);

                chartTraderPosition = new SharpDX.Vector2((ChartPanel.X + 171), (ChartPanel.Y + 43));

                textRect = new RectangleF(chartTraderPosition.X, chartTraderPosition.Y, ChartPanel.W, ChartPanel.H);
                RenderTarget.DrawText("A", textFormat, textRect, dxmBrushes["pFontBrush"].DxBrush);

                // The text format is created on every render and released at its end.
                textFormat.Dispose();
            }


            #endregion
        }

        /// <summary>
        /// Runs when the render target changes. It releases each old Direct2D brush and, when a
        /// target exists, rebuilds it from the WPF brush, so colour edits reach OnRender here.
        /// </summary>
        public override void OnRenderTargetChanged()
        {
            try
            {
                foreach (var resource in dxmBrushes)
                {
                    // Old brushes belong to the previous target and are disposed before being
                    // replaced.
                    if (resource.Value.DxBrush != null)
                        resource.Value.DxBrush.Dispose();

                    // With no render target the disposed brush stays referenced until the next
                    // call rebuilds it.
                    if (RenderTarget != null)
                        resource.Value.DxBrush = resource.Value.MediaBrush.ToDxBrush(RenderTarget);

                }
            }
            catch (Exception exc)
            {
                // Any exception is logged, which also ends the loop, so brushes after the failing
                // entry are not rebuilt on that call.
                NinjaTrader.NinjaScript.NinjaScript.Log(exc.ToString(), Cbi.LogLevel.Error);
            }
        }
        // this function finds intersection points if needed
        private SharpDX.Vector2 FindIntersection(SharpDX.Vector2 p1, SharpDX.Vector2 p2,
            SharpDX.Vector2 p3, SharpDX.Vector2 p4)
        {
            // Crossing point of the line through p1 and p2 with the line through p3 and p4, found
            // as a fraction ua along p1→p2.
            float px1 = p1.X; float py1 = p1.Y;
            float px2 = p2.X; float py2 = p2.Y;
            float px3 = p3.X; float py3 = p3.Y;
            float px4 = p4.X; float py4 = p4.Y;

            float k1 = (py2 - py1);
            float k2 = (px2 - px1);
            float k3 = (py4 - py3);
            float k4 = (px4 - px3);

            // Cross product of the two direction vectors. When the lines are parallel it is zero
            // and float division gives Infinity or NaN instead of throwing.
            // DrawRegionBetweenSeries only calls this when the series swap order across the same
            // pair of x values, which means the lines cannot be parallel.
            float denominator = k1 * k4 - k2 * k3;
            // Worked example: p1 (0,0), p2 (10,10), p3 (0,10), p4 (10,0) give k1 = 10, k2 = 10, k3
            // = -10, k4 = 10, denominator 200, and ua = (0 + 10 × 10) / 200 = 0.5.
            float ua = ((px1 - px3) * k3 + (py3 - py1) * k4) / denominator;

            // With ua = 0.5 in the example above the result is (5,5), halfway along the first
            // segment.
            return new SharpDX.Vector2(px1 + (px2 - px1) * ua, py1 + (py2 - py1) * ua);
        }
    }
}
