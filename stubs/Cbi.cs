// Stand-in of the NinjaTrader 8 platform (NinjaTrader.Cbi): instruments and log levels, only the
// members that the indicator calls.
using System;
using System.Collections.Generic;

namespace NinjaTrader.Cbi
{
    public enum LogLevel
    {
        Error
    }

    public class Instrument
    {
        // Tick size and months between contracts of the roots that the indicator and the example use.
        private static readonly Dictionary<string, MasterInstrument> dMasterInstruments = new Dictionary<string, MasterInstrument>
        {
            { "CL", new MasterInstrument(0.01, 1) },
            { "ES", new MasterInstrument(0.25, 3) },
            { "NQ", new MasterInstrument(0.25, 3) },
            { "NG", new MasterInstrument(0.001, 1) },
            { "6E", new MasterInstrument(0.00005, 3) }
        };

        public string FullName { get; private set; }

        public MasterInstrument MasterInstrument { get; private set; }

        /// <summary>
        /// Finds a contract by its full name, "ROOT MM-yy". An unknown root gives null.
        /// </summary>
        public static Instrument GetInstrument(string sFullName)
        {
            MasterInstrument pMaster;
            if (!dMasterInstruments.TryGetValue(sFullName.Split(' ')[0], out pMaster))
            {
                return null;
            }
            return new Instrument { FullName = sFullName, MasterInstrument = pMaster };
        }
    }

    public class MasterInstrument
    {
        private readonly int nMonthsBetweenContracts;

        public MasterInstrument(double dTickSize, int nMonthsBetweenContracts)
        {
            TickSize = dTickSize;
            this.nMonthsBetweenContracts = nMonthsBetweenContracts;
        }

        public double TickSize { get; private set; }

        /// <summary>
        /// The first contract month after the month of the date: every month for a monthly root,
        /// March, June, September and December for a quarterly one.
        /// </summary>
        public DateTime GetNextExpiry(DateTime tDate)
        {
            DateTime tExpiry = new DateTime(tDate.Year, tDate.Month, 1).AddMonths(1);
            while (tExpiry.Month % nMonthsBetweenContracts != 0)
            {
                tExpiry = tExpiry.AddMonths(1);
            }
            return tExpiry;
        }

        public double RoundToTickSize(double dValue)
        {
            return Math.Round(dValue / TickSize) * TickSize;
        }
    }
}
