// Stand-in of an outside indicator that can't be had here: the alligator's teeth line, the only
// part that the indicator calls.
namespace NinjaTrader.NinjaScript.Indicators
{
    /// <summary>
    /// The teeth: Wilder's smoothed average of the median price (High + Low) / 2 over the teeth
    /// period, shifted forward by the teeth shift, so that Teeth[0] is the average as it stood that
    /// many bars ago. Over the first bars, before there is such an average, it reads 0, as a series
    /// that was never set does. The jaw and lips are not called.
    /// </summary>
    public class WisemanAlligator
    {
        public WisemanAlligator(Indicator owner, int nJawPeriod, int nTeethPeriod, int nLipsPeriod, int nJawShift, int nTeethShift, int nLipsShift)
        {
            IndicatorSeries pTeethAverage = null;
            pTeethAverage = new IndicatorSeries(owner, nBar => IndicatorSeries.Wilder(pTeethAverage, nBar, nTeethPeriod, (pTeethAverage.BarAt(nBar).High + pTeethAverage.BarAt(nBar).Low) / 2));
            Teeth = new IndicatorSeries(owner, nBar => nBar < nTeethShift ? 0 : pTeethAverage.GetValueAt(nBar - nTeethShift));
        }

        public ISeries<double> Teeth { get; private set; }
    }
}
