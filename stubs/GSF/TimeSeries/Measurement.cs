// Stand-in for GSF's time-series measurement types: a value of a signal at a time.
using System;

namespace GSF.TimeSeries
{
    public interface IMeasurement
    {
        Guid SignalID { get; }

        double Value { get; }

        /// <summary>
        /// Time of the value, in ticks (100 ns) since 0001-01-01 UTC.
        /// </summary>
        long Timestamp { get; }
    }

    public class Measurement : IMeasurement
    {
        public Guid SignalID { get; set; }

        public double Value { get; set; }

        public long Timestamp { get; set; }
    }
}
