// Stand-in of the NinjaTrader 8 platform (NinjaTrader.NinjaScript.Indicators): the base class of an
// indicator. It keeps the settings, plots and data series that the indicator sets up, steps it
// through its states, feeds it the bars and keeps what it draws, with public members through
// which a host plays the platform's part.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media;
using NinjaTrader.Cbi;
using NinjaTrader.Data;
using NinjaTrader.Gui;
using NinjaTrader.Gui.Chart;
using NinjaTrader.NinjaScript.DrawingTools;

namespace NinjaTrader.NinjaScript.Indicators
{
    public class Indicator
    {
        private readonly Dictionary<Tuple<string, object>, object> dIndicators = new Dictionary<Tuple<string, object>, object>();
        private ISeries<double> pClose;

        public Indicator()
        {
            Plots = new List<Plot>();
            Values = new List<Series<double>>();
            PlotBrushes = new List<Series<Brush>>();
            Lines = new List<Line>();
            BarBrushes = new Series<Brush>(this);
            CandleOutlineBrushes = new Series<Brush>(this);
            BackBrushes = new Series<Brush>(this);
            DataSeriesNames = new List<string>();
            SeriesBars = new List<List<Bar>>();
            DrawObjects = new Dictionary<string, DrawingTool>();
        }

        #region Settings
        public string Description { get; set; }

        public string Name { get; set; }

        public Calculate Calculate { get; set; }

        public bool IsOverlay { get; set; }

        public bool DisplayInDataBox { get; set; }

        public bool DrawOnPricePanel { get; set; }

        public bool DrawHorizontalGridLines { get; set; }

        public bool DrawVerticalGridLines { get; set; }

        public bool PaintPriceMarkers { get; set; }

        public ScaleJustification ScaleJustification { get; set; }

        public bool IsSuspendedWhileInactive { get; set; }

        public bool ArePlotsConfigurable { get; set; }

        public bool IsAutoScale { get; set; }
        #endregion

        #region States
        public State State { get; private set; }

        /// <summary>
        /// Moves the indicator to a state and lets it handle that state.
        /// </summary>
        public void SetState(State eState)
        {
            State = eState;
            OnStateChange();
        }

        protected virtual void OnStateChange()
        {
        }

        protected virtual void OnBarUpdate()
        {
        }
        #endregion

        #region Plots and brushes
        public List<Plot> Plots { get; private set; }

        public List<Series<double>> Values { get; private set; }

        public List<Series<Brush>> PlotBrushes { get; private set; }

        public List<Line> Lines { get; private set; }

        public Series<Brush> BarBrushes { get; private set; }

        public Series<Brush> CandleOutlineBrushes { get; private set; }

        public Series<Brush> BackBrushes { get; private set; }

        /// <summary>
        /// The background brush of the current bar of the primary series.
        /// </summary>
        public Brush BackBrush
        {
            get { return BackBrushes[0]; }
            set { BackBrushes[0] = value; }
        }

        public void AddPlot(Stroke stroke, PlotStyle plotStyle, string sName)
        {
            Plots.Add(new Plot(stroke, plotStyle, sName));
            Values.Add(new Series<double>(this));
            PlotBrushes.Add(new Series<Brush>(this));
        }

        public void AddLine(Stroke stroke, double dValue, string sName)
        {
            Lines.Add(new Line(stroke, dValue, sName));
        }
        #endregion

        #region Data
        public Instrument Instrument { get; set; }

        public double TickSize
        {
            get { return Instrument.MasterInstrument.TickSize; }
        }

        /// <summary>
        /// The names of the data series that the indicator added, in order: series 1, 2 and on.
        /// </summary>
        public List<string> DataSeriesNames { get; private set; }

        /// <summary>
        /// The bars of each data series, the primary series first, then those of DataSeriesNames,
        /// each in time order. The host loads them.
        /// </summary>
        public List<List<Bar>> SeriesBars { get; private set; }

        public int[] CurrentBars { get; private set; }

        public int BarsInProgress { get; private set; }

        public int CurrentBar
        {
            get { return CurrentBars[BarsInProgress]; }
        }

        public bool IsFirstTickOfBar { get; private set; }

        public ISeries<double> High
        {
            get { return new BarSeries<double>(this, BarsInProgress, pBar => pBar.High); }
        }

        public ISeries<double> Low
        {
            get { return new BarSeries<double>(this, BarsInProgress, pBar => pBar.Low); }
        }

        public ISeries<DateTime> Time
        {
            get { return new BarSeries<DateTime>(this, BarsInProgress, pBar => pBar.Time); }
        }

        public ISeries<double>[] Closes
        {
            get { return Enumerable.Range(0, SeriesBars.Count).Select(nSeries => (ISeries<double>)new BarSeries<double>(this, nSeries, pBar => pBar.Close)).ToArray(); }
        }

        public void AddDataSeries(string sInstrumentName)
        {
            DataSeriesNames.Add(sInstrumentName);
        }

        /// <summary>
        /// Feeds every bar of every series to OnBarUpdate in time order, the primary series first
        /// at equal times. A historical bar gets one call, as its first tick.
        /// </summary>
        public void ProcessBars()
        {
            CurrentBars = Enumerable.Repeat(-1, SeriesBars.Count).ToArray();
            var steps = SeriesBars.SelectMany((lBars, nSeries) => lBars.Select((pBar, nIndex) => new { pBar.Time, nSeries, nIndex }))
                .OrderBy(pStep => pStep.Time)
                .ThenBy(pStep => pStep.nSeries);

            foreach (var pStep in steps)
            {
                BarsInProgress = pStep.nSeries;
                CurrentBars[pStep.nSeries] = pStep.nIndex;
                IsFirstTickOfBar = true;
                OnBarUpdate();
            }
        }
        #endregion

        #region Chart
        public ChartControl ChartControl { get; set; }

        public ChartBars ChartBars { get; set; }

        public ChartPanel ChartPanel { get; set; }

        public SharpDX.Direct2D1.RenderTarget RenderTarget { get; set; }

        /// <summary>
        /// Lets the indicator draw on the render target.
        /// </summary>
        public void Render(ChartControl chartControl, ChartScale chartScale)
        {
            OnRender(chartControl, chartScale);
        }

        // The platform draws the plots here; that renderer is not rebuilt.
        protected virtual void OnRender(ChartControl chartControl, ChartScale chartScale)
        {
        }

        public virtual void OnRenderTargetChanged()
        {
        }
        #endregion

        #region Drawings and sounds
        /// <summary>
        /// What the indicator drew, by tag.
        /// </summary>
        public Dictionary<string, DrawingTool> DrawObjects { get; private set; }

        public void PlaySound(string sFile)
        {
            Console.WriteLine("PlaySound: " + sFile);
        }
        #endregion

        #region Indicators
        public SMA SMA(int nPeriod)
        {
            return SMA(PrimaryClose, nPeriod);
        }

        public SMA SMA(ISeries<double> input, int nPeriod)
        {
            return Cached(input, "SMA " + nPeriod, () => new SMA(this, input, nPeriod));
        }

        public EMA EMA(int nPeriod)
        {
            return EMA(PrimaryClose, nPeriod);
        }

        public EMA EMA(ISeries<double> input, int nPeriod)
        {
            return Cached(input, "EMA " + nPeriod, () => new EMA(this, input, nPeriod));
        }

        public ATR ATR(int nPeriod)
        {
            return Cached(null, "ATR " + nPeriod, () => new ATR(this, nPeriod));
        }

        public CCI CCI(int nPeriod)
        {
            return Cached(null, "CCI " + nPeriod, () => new CCI(this, nPeriod));
        }

        public MACD MACD(int nFast, int nSlow, int nSmooth)
        {
            return Cached(null, "MACD " + nFast + " " + nSlow + " " + nSmooth, () => new MACD(this, PrimaryClose, nFast, nSlow, nSmooth));
        }

        public Stochastics Stochastics(int nPeriodD, int nPeriodK, int nSmooth)
        {
            return Cached(null, "Stochastics " + nPeriodD + " " + nPeriodK + " " + nSmooth, () => new Stochastics(this, nPeriodD, nPeriodK, nSmooth));
        }

        public WisemanAlligator WisemanAlligator(int nJawPeriod, int nTeethPeriod, int nLipsPeriod, int nJawShift, int nTeethShift, int nLipsShift)
        {
            return Cached(null, "WisemanAlligator " + string.Join(" ", nJawPeriod, nTeethPeriod, nLipsPeriod, nJawShift, nTeethShift, nLipsShift),
                () => new WisemanAlligator(this, nJawPeriod, nTeethPeriod, nLipsPeriod, nJawShift, nTeethShift, nLipsShift));
        }

        private ISeries<double> PrimaryClose
        {
            get { return pClose ?? (pClose = new BarSeries<double>(this, 0, pBar => pBar.Close)); }
        }

        // An indicator asked for again with the same input and parameters is the same object, so
        // the values it has computed are kept.
        private T Cached<T>(ISeries<double> input, string sKey, Func<T> fCreate)
        {
            Tuple<string, object> pKey = Tuple.Create(sKey, (object)input);
            object pIndicator;
            if (!dIndicators.TryGetValue(pKey, out pIndicator))
            {
                pIndicator = fCreate();
                dIndicators.Add(pKey, pIndicator);
            }
            return (T)pIndicator;
        }
        #endregion
    }
}
