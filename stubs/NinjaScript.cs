// Stand-in of the NinjaTrader 8 platform (NinjaTrader.NinjaScript and NinjaTrader.Data): series,
// bars, states and the log, only the members that the indicator calls.
using System;
using System.Collections.Generic;
using NinjaTrader.Cbi;
using NinjaTrader.NinjaScript.Indicators;

namespace NinjaTrader.Data
{
    public class Bar
    {
        public DateTime Time { get; set; }

        public double Open { get; set; }

        public double High { get; set; }

        public double Low { get; set; }

        public double Close { get; set; }

        public long Volume { get; set; }
    }
}

namespace NinjaTrader.NinjaScript
{
    public enum State
    {
        SetDefaults,
        Configure,
        DataLoaded,
        Terminated
    }

    public enum Calculate
    {
        OnEachTick
    }

    [AttributeUsage(AttributeTargets.Property)]
    public class NinjaScriptPropertyAttribute : Attribute
    {
    }

    public static class NinjaScript
    {
        public static void Log(string sMessage, LogLevel eLogLevel)
        {
            Console.WriteLine("Log " + eLogLevel + ": " + sMessage);
        }
    }

    public interface ISeries<T>
    {
        T this[int barsAgo] { get; }

        T GetValueAt(int nBarIndex);
    }

    /// <summary>
    /// One value a bar of the owner's primary series. [barsAgo] counts back from the primary
    /// series' current bar. A bar that was never set reads as the default value and is not valid.
    /// </summary>
    public class Series<T> : ISeries<T>
    {
        private readonly Indicator pOwner;
        private readonly Dictionary<int, T> dValues = new Dictionary<int, T>();

        public Series(Indicator owner)
        {
            pOwner = owner;
        }

        public T this[int barsAgo]
        {
            get { return GetValueAt(pOwner.CurrentBars[0] - barsAgo); }
            set { dValues[pOwner.CurrentBars[0] - barsAgo] = value; }
        }

        public T GetValueAt(int nBarIndex)
        {
            T value;
            dValues.TryGetValue(nBarIndex, out value);
            return value;
        }

        public bool IsValidDataPointAt(int nBarIndex)
        {
            return dValues.ContainsKey(nBarIndex);
        }
    }

    /// <summary>
    /// One field of the bars of one of the owner's data series. [barsAgo] counts back from that
    /// series' current bar.
    /// </summary>
    internal class BarSeries<T> : ISeries<T>
    {
        private readonly Indicator pOwner;
        private readonly int nSeries;
        private readonly Func<Data.Bar, T> fSelect;

        public BarSeries(Indicator owner, int nSeries, Func<Data.Bar, T> fSelect)
        {
            pOwner = owner;
            this.nSeries = nSeries;
            this.fSelect = fSelect;
        }

        public T this[int barsAgo]
        {
            get { return GetValueAt(pOwner.CurrentBars[nSeries] - barsAgo); }
        }

        public T GetValueAt(int nBarIndex)
        {
            return fSelect(pOwner.SeriesBars[nSeries][nBarIndex]);
        }
    }
}
