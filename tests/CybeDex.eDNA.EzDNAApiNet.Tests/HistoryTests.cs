/*
 * Tests for the History read and write calls against fixed records given to StandIn.Load. The
 * records hold a site, two history services, and two points whose samples lie one minute apart
 * from T. xUnit builds a new instance for every test, so the constructor loads these records again
 * before each one. A read opens a request that yields a uint key, and each Next call on that key
 * moves one shared cursor forward. Write tests check their effect by opening a raw request
 * afterwards and reading the point back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xunit;

namespace CybeDex.eDNA.EzDNAApiNet.Tests
{
    public class HistoryTests
    {
        /// <summary>
        /// Base time in Unix seconds; every sample record gives its time as an offset from it, and
        /// Start is the same instant as a DateTime for the calls that take one.
        /// </summary>
        private const int T = 1717236000;
        private static readonly DateTime Start = Utility.GetDateTime(T);

        /// <summary>
        /// PT102 gets two samples at T+60 (values 1 then 2), which the average, duplicate-filter
        /// and delete checks depend on; the TT101 sample at T+120 carries status 67, which reads
        /// back as "HIGH".
        /// </summary>
        public HistoryTests()
        {
            StandIn.Load(StandIn.Site,
                "service|PLANT.HISTORY|HISTORY|RUNNING|Plant history",
                "service|PLANT.ARCHIVE|HISTORY|RUNNING|Plant archive",
                "point|PLANT.PROCESS.TT101|A|40|1717236180|3|degC|Reactor temperature",
                "point|PLANT.PROCESS.PT102|A|2|1717236120|3|bar|Reactor pressure",
                "history|PLANT.HISTORY|PLANT.PROCESS.TT101",
                "history|PLANT.HISTORY|PLANT.PROCESS.PT102",
                $"sample|PLANT.PROCESS.TT101|{T}|10|3",
                $"sample|PLANT.PROCESS.TT101|{T + 60}|20|3",
                $"sample|PLANT.PROCESS.TT101|{T + 120}|30|67",
                $"sample|PLANT.PROCESS.TT101|{T + 180}|40|3",
                $"sample|PLANT.PROCESS.PT102|{T}|1|3",
                $"sample|PLANT.PROCESS.PT102|{T + 60}|1|3",
                $"sample|PLANT.PROCESS.PT102|{T + 60}|2|3",
                $"sample|PLANT.PROCESS.PT102|{T + 120}|2|3");
        }

        /// <summary>
        /// Calls DnaGetNextHistUTC until it returns non-zero, collecting time and value and
        /// dropping the status text. Requiring the loop to end on END_OF_HISTORY keeps an error
        /// code from passing as a short or empty list. The cursor is used up afterwards, so a key
        /// can be drained this way once.
        /// </summary>
        private static List<(int Time, double Value)> ReadAll(uint key)
        {
            var records = new List<(int, double)>();
            int rc;
            while ((rc = History.DnaGetNextHistUTC(key, out double value, out int time, out _)) == 0)
                records.Add((time, value));
            Assert.Equal((int)eDNAHistoryReturnStatus.END_OF_HISTORY, rc);
            return records;
        }

        [Fact]
        public void RawAndPeriodStatisticsComputedFromTheSamples()
        {
            TimeSpan twoMinutes = TimeSpan.FromMinutes(2);

            // Both ends of a raw range are inclusive: Start to Start+180 yields all four TT101
            // samples, the last exactly at the end time.
            Assert.Equal(0, History.DnaGetHistRaw("PLANT.PROCESS.TT101", Start, Start.AddSeconds(180), out uint key));
            Assert.Equal(new[] { (T, 10.0), (T + 60, 20.0), (T + 120, 30.0), (T + 180, 40.0) }, ReadAll(key));

            // Each two-minute window is stamped with its start and averages the samples inside it:
            // [T, T+120) holds 10 and 20 → 15, and [T+120, T+240) holds 30 and 40 → 35.
            History.DnaGetHistAvg("PLANT.PROCESS.TT101", Start, Start.AddSeconds(240), twoMinutes, out key);
            Assert.Equal(new[] { (T, 15.0), (T + 120, 35.0) }, ReadAll(key));
            // The average is a plain mean of the samples, duplicates included, not a time-weighted
            // one: PT102's first window holds 1, 1 and 2, so (1+1+2)/3 = 4/3.
            History.DnaGetHistAvg("PLANT.PROCESS.PT102", Start, Start.AddSeconds(240), twoMinutes, out key);
            Assert.Equal(new[] { (T, 4 / 3.0), (T + 120, 2.0) }, ReadAll(key));

            // Max and Min carry the time of the chosen sample, not the window start: the first
            // window's max of 20 is at T+60, the second's 40 at T+180.
            History.DnaGetHistMax("PLANT.PROCESS.TT101", Start, Start.AddSeconds(240), twoMinutes, out key);
            Assert.Equal(new[] { (T + 60, 20.0), (T + 180, 40.0) }, ReadAll(key));
            History.DnaGetHistMin("PLANT.PROCESS.TT101", Start, Start.AddSeconds(240), twoMinutes, out key);
            Assert.Equal(new[] { (T, 10.0), (T + 120, 30.0) }, ReadAll(key));
            // Snap steps 90 s from T+30 and takes the last sample at or before each step: T+30 →
            // 10 (from T), T+120 → 30, T+210 → 40. The next step, T+300, lies past the end.
            History.DnaGetHistSnap("PLANT.PROCESS.TT101", Start.AddSeconds(30), Start.AddSeconds(240), TimeSpan.FromSeconds(90), out key);
            Assert.Equal(new[] { (T + 30, 10.0), (T + 120, 30.0), (T + 210, 40.0) }, ReadAll(key));
            // Interp draws a line between neighbouring samples: T+30 is halfway from 10 at T to 20
            // at T+60, giving 15; past the last sample at T+180 the value 40 is held.
            History.DnaGetHistInterp("PLANT.PROCESS.TT101", Start.AddSeconds(30), Start.AddSeconds(240), TimeSpan.FromSeconds(90), out key);
            Assert.Equal(new[] { (T + 30, 15.0), (T + 120, 30.0), (T + 210, 40.0) }, ReadAll(key));
            // Total sums value × seconds held inside each window. The 40 at T+180 is held for the
            // 60 s up to the window end at T+240, so the second window gives 30×60 + 40×60 = 4200.
            History.DnaGetHistTotal("PLANT.PROCESS.TT101", Start, Start.AddSeconds(240), twoMinutes, out key);
            Assert.Equal(new[] { (T, 10 * 60 + 20 * 60.0), (T + 120, 30 * 60 + 40 * 60.0) }, ReadAll(key));

            // AllStats returns every statistic of a window in one record; only the first window is
            // read here.
            Assert.Equal(0, History.DnaGetHistAllStats("PLANT.PROCESS.TT101", Start, Start.AddSeconds(240), twoMinutes, out key));
            Assert.Equal(0, History.DnaGetNextHistAll(key, out double snap, out _, out int snapTime, out _, out _, out _,
                out double avg, out _, out _, out _, out _, out _, out double max, out _, out int maxTime, out _, out _, out _,
                out double min, out _, out _, out _, out _, out _, out double interp, out _, out _, out _, out _, out _, out double deviation));
            // The first window holds 10 and 20: snap and interp at the window start are 10, the
            // mean is 15, the max is 20 at T+60, the min is 10, and the deviation is 5, since both
            // samples lie 5 from the mean.
            Assert.Equal((10.0, T, 15.0, 20.0, T + 60, 10.0, 10.0, 5.0), (snap, snapTime, avg, max, maxTime, min, interp, deviation));

            // A point with no history record is refused as soon as the request opens.
            Assert.Equal((int)eDNAHistoryReturnStatus.NOT_HISTORY_POINT, History.DnaGetHistRaw("PLANT.PROCESS.NONE", Start, Start, out key));
            Assert.Equal(0, History.GetHistoryError((int)eDNAHistoryReturnStatus.END_OF_HISTORY, out string error));
            Assert.Equal("End of history", error);
        }

        [Fact]
        public void NextFormsBlocksExpectedTotalFiltersAndCancel()
        {
            History.DnaGetHistRaw("PLANT.PROCESS.TT101", Start, Start.AddSeconds(180), out uint key);
            // The expected total is known before any Next call and equals the sample count of the
            // raw range, 4.
            Assert.Equal(0, History.DnaGetHistExpectedTotal(key, out uint total));
            Assert.Equal(4u, total);

            // Every Next form advances the same cursor. DnaGetNextHist takes the first sample,
            // DnaGetNextHistFull the second, and the block call the remaining two; status 3 reads
            // back as "OK".
            Assert.Equal(0, History.DnaGetNextHist(key, out double value, out DateTime time, out string status));
            Assert.Equal((10.0, Start, "OK"), (value, time, status));
            Assert.Equal(0, History.DnaGetNextHistFull(key, out value, out string valueString, out time, out ushort code, out status));
            Assert.Equal((20.0, "20.000", Start.AddSeconds(60)), (value, valueString, time));
            // A block call asks for up to 10 records and returns as many as are left, here 2. Its
            // times come back as strings, which FormatTimeToDateTime turns back into DateTime.
            Assert.Equal(0, History.DnaGetNextHistBlock(key, 10, out uint count, out double[] values, out string[] times, out string[] statuses));
            Assert.Equal(new[] { 30.0, 40.0 }, values);
            Assert.Equal(new[] { "HIGH", "OK" }, statuses);
            Assert.Equal(Start.AddSeconds(180), History.FormatTimeToDateTime(times[1]));
            // Once the cursor is at the end, a block call returns END_OF_HISTORY with a count of
            // 0.
            Assert.Equal((int)eDNAHistoryReturnStatus.END_OF_HISTORY, History.DnaGetNextHistBlock(key, 10, out count, out values, out _, out _));
            Assert.Equal(0u, count);

            History.DnaGetHistRaw("PLANT.PROCESS.PT102", Start, Start.AddSeconds(120), out key);
            // A filter is set on an opened key before it is read. DNAHistFilterDuplicates drops a
            // sample whose value equals the previous one, so of 1@T, 1@T+60, 2@T+60 and 2@T+120 it
            // keeps 1@T and 2@T+60.
            Assert.Equal(0, History.DNAHistFilterDuplicates(key, 1));
            Assert.Equal(new[] { (T, 1.0), (T + 60, 2.0) }, ReadAll(key));
            History.DnaGetHistRaw("PLANT.PROCESS.PT102", Start, Start.AddSeconds(120), out key);
            // DNAHistFilterDuplicateTimes keeps the first sample at each time, so of the two at
            // T+60 only value 1 remains.
            Assert.Equal(0, History.DNAHistFilterDuplicateTimes(key, 1));
            Assert.Equal(new[] { (T, 1.0), (T + 60, 1.0), (T + 120, 2.0) }, ReadAll(key));

            History.DnaGetHistRaw("PLANT.PROCESS.PT102", Start, Start.AddSeconds(120), out key);
            // After a cancel the key no longer reads: the Next call fails and leaves the status
            // text empty.
            Assert.Equal(0, History.DNACancelHistRequest(key));
            Assert.NotEqual(0, History.DnaGetNextHistUTC(key, out value, out _, out status));
            Assert.Equal("", status);
        }

        [Fact]
        public void DirectUtcAndEzFormsOpenTheSameRequests()
        {
            // The Direct forms name the history service outright and give the same averages as
            // DnaGetHistAvg.
            Assert.Equal(0, History.DnaGetHistDirectAvg("PLANT.HISTORY", "PLANT.PROCESS.TT101", Start, Start.AddSeconds(240), TimeSpan.FromMinutes(2), out uint key));
            Assert.Equal(new[] { (T, 15.0), (T + 120, 35.0) }, ReadAll(key));
            // With a service name that is not among the loaded records, the point counts as not a
            // history point.
            Assert.Equal((int)eDNAHistoryReturnStatus.NOT_HISTORY_POINT, History.DnaGetHistDirectRaw("PLANT.OTHER", "PLANT.PROCESS.TT101", Start, Start, out key));

            // The UTC forms take Unix seconds and a period in seconds; one 240-second window over
            // all four samples yields the max of 40 at T+180.
            Assert.Equal(0, History.DnaGetHistMaxUTC("PLANT.PROCESS.TT101", T, T + 240, 240, out key));
            Assert.Equal(new[] { (T + 180, 40.0) }, ReadAll(key));

            // EzGetHist takes seconds and a sub-second part for each end (both 0 here) plus a
            // request type; the raw range T to T+60 yields two samples.
            Assert.Equal(0, History.EzGetHist("PLANT.PROCESS.TT101", T, 0, T + 60, 0, 0, 0, (ushort)eDNAHistoryEnum.EDNA_HIST_RAW, out key));
            Assert.Equal(0, History.EzGetNextHist(key, out long utc, out uint nanos, out _, out UberValueObject typed, out string text, out ushort status, out _, out _, out _));
            Assert.Equal((T, 10.0, "10.000"), (utc, typed.dValue, text));
            Assert.Equal(0, History.EzGetNextHist(key, out utc, out _, out _, out typed, out _, out _, out _, out _, out _));
            // At END_OF_HISTORY the typed value comes back null.
            Assert.Equal((int)eDNAHistoryReturnStatus.END_OF_HISTORY, History.EzGetNextHist(key, out utc, out _, out _, out typed, out _, out _, out _, out _, out _));
            Assert.Null(typed);
        }

        [Fact]
        public void HistoryServiceListsItsPoints()
        {
            Assert.Equal(0, History.DnaGetHistoryPointList("PLANT.HISTORY", out string[] points));
            Assert.Equal(new[] { "PLANT.PROCESS.TT101", "PLANT.PROCESS.PT102" }, points);
            // DnaHistResolveHistoryName finds which history service holds a point.
            Assert.Equal(0, History.DnaHistResolveHistoryName("PLANT.PROCESS.TT101", out string history));
            Assert.Equal("PLANT.HISTORY", history);
            // An unknown service still returns 0 but gives a null list, so a caller must check the
            // array, not only the code.
            Assert.Equal(0, History.DnaGetHistoryPointList("PLANT.OTHER", out points));
            Assert.Null(points);
        }

        [Fact]
        public void WritesShowInLaterReads()
        {
            Assert.Equal(0, History.DnaHistDefinePoint("PLANT.HISTORY", "PLANT.PROCESS.NEW", 30, 3, out string error));
            Assert.Equal(0, History.DnaHistAppendValues("PLANT.HISTORY", "PLANT.PROCESS.NEW", new[] { T, T + 60 }, new ushort[] { 3, 3 }, new[] { "1.5", "2.5" }, out error));
            // Appends only add samples later than the last one stored. T+30 lies before the stored
            // T+60, so this append is refused and the error text is filled.
            Assert.NotEqual(0, History.DnaHistAppendValues("PLANT.HISTORY", "PLANT.PROCESS.NEW", new[] { T + 30 }, new ushort[] { 3 }, new[] { "9" }, out error));
            Assert.NotEqual("", error);
            // Update-insert may write at any time: it inserts 2 at T+30 and replaces the value at
            // T+60 with 3.
            Assert.Equal(0, History.DnaHistUpdateInsertValues("PLANT.HISTORY", "PLANT.PROCESS.NEW", new[] { T + 30, T + 60 }, new ushort[] { 3, 3 }, new[] { "2", "3" }, out error));
            History.DnaGetHistRaw("PLANT.PROCESS.NEW", Start, Start.AddSeconds(60), out uint key);
            Assert.Equal(new[] { (T, 1.5), (T + 30, 2.0), (T + 60, 3.0) }, ReadAll(key));

            // Deletion works on an exact time, so the second delete finds nothing at T+30 and
            // fails.
            Assert.Equal(0, History.DnaHistDeleteValue("PLANT.HISTORY", "PLANT.PROCESS.NEW", T + 30, out error));
            Assert.NotEqual(0, History.DnaHistDeleteValue("PLANT.HISTORY", "PLANT.PROCESS.NEW", T + 30, out error));
            int[] errors = new int[2];
            // DeleteBlock pairs each point with a start and an end time and reports each point's
            // result in errors. NEW loses T+60..T+60, and PT102 loses every sample from T to T+60
            // (both at T+60 included), leaving only 2 at T+120.
            Assert.Equal(0, History.DnaHistDeleteBlock("PLANT.HISTORY", 2, new[] { "PLANT.PROCESS.NEW", "PLANT.PROCESS.PT102" }, new[] { T + 60, T }, new[] { T + 60, T + 60 }, errors, out error));
            History.DnaGetHistRaw("PLANT.PROCESS.NEW", Start, Start.AddSeconds(60), out key);
            Assert.Equal(new[] { (T, 1.5) }, ReadAll(key));
            History.DnaGetHistRaw("PLANT.PROCESS.PT102", Start, Start.AddSeconds(120), out key);
            Assert.Equal(new[] { (T + 120, 2.0) }, ReadAll(key));

            // Queued writes stay invisible until flushed, as the read over T..T+90 still shows
            // only 1.5.
            Assert.Equal(0, History.DnaHistQueueAppendValue("PLANT.HISTORY", "PLANT.PROCESS.NEW", T + 90, 3, "7", out error));
            Assert.Equal(0, History.DnaHistQueueUpdateInsertValue("PLANT.HISTORY", "PLANT.PROCESS.NEW", T, 3, "5", out error));
            History.DnaGetHistRaw("PLANT.PROCESS.NEW", Start, Start.AddSeconds(90), out key);
            Assert.Equal(new[] { (T, 1.5) }, ReadAll(key));
            // After both flushes, the append adds 7 at T+90 and the update-insert replaces 1.5 at
            // T with 5.
            Assert.Equal(0, History.DnaHistFlushAppendValues("PLANT.HISTORY", "PLANT.PROCESS.NEW", out error));
            Assert.Equal(0, History.DnaHistFlushUpdateInsertValues("PLANT.HISTORY", "PLANT.PROCESS.NEW", out error));
            History.DnaGetHistRaw("PLANT.PROCESS.NEW", Start, Start.AddSeconds(90), out key);
            Assert.Equal(new[] { (T, 5.0), (T + 90, 7.0) }, ReadAll(key));

            Assert.Equal(0, History.EzHistSetValues("PLANT.HISTORY", "PLANT.PROCESS.NEW", true, UberDataTypeEnum.UDR_DATA_TYPE_DOUBLE, 1,
                new long[] { T + 45 }, new uint[] { 0 }, new ushort[] { 3 }, new ulong[] { 3 }, new[] { "6" }, out error));
            // With start and end both at T+45, a zero-width raw range still returns the sample
            // sitting on its bounds.
            History.DnaGetHistRaw("PLANT.PROCESS.NEW", Start.AddSeconds(45), Start.AddSeconds(45), out key);
            Assert.Equal(new[] { (T + 45, 6.0) }, ReadAll(key));
        }

        [Fact]
        public void TransfersCopyRangesAndRefuseMismatchedLists()
        {
            // Copies TT101 from T+60 to T+120 into PLANT.ARCHIVE under a new name. Both range ends
            // are copied, and the new point then resolves to the archive service.
            Assert.Equal(0, History.HistoryToHistoryTransfer("PLANT.HISTORY", "PLANT.ARCHIVE", new[] { "PLANT.PROCESS.TT101" }, new[] { "PLANT.ARCHIVE.TT101" },
                new[] { T + 60 }, new ushort[] { 0 }, new[] { T + 120 }, new ushort[] { 0 }, false, false, true, out string error));
            History.DnaGetHistRaw("PLANT.ARCHIVE.TT101", Start, Start.AddSeconds(240), out uint key);
            Assert.Equal(new[] { (T + 60, 20.0), (T + 120, 30.0) }, ReadAll(key));
            Assert.Equal(0, History.DnaHistResolveHistoryName("PLANT.ARCHIVE.TT101", out string history));
            Assert.Equal("PLANT.ARCHIVE", history);

            // The point, start and end lists must line up: one point with two end times is refused
            // with -1.
            Assert.Equal(-1, History.HistoryToHistoryTransfer("PLANT.HISTORY", "PLANT.ARCHIVE", new[] { "PLANT.PROCESS.TT101" }, new[] { "PLANT.ARCHIVE.TT101" },
                new[] { T }, new ushort[] { 0 }, new[] { T + 60, T + 120 }, new ushort[] { 0 }, false, false, true, out error));
            // An empty start-millisecond list against one start time is refused the same way.
            Assert.Equal(-1, History.IntermediateHSTransferBlocks("PLANT.HISTORY", "PLANT.ARCHIVE", new[] { "PLANT.PROCESS.TT101" }, new[] { "PLANT.ARCHIVE.TT101" },
                new[] { T }, new ushort[0], new[] { T + 60 }, new ushort[] { 0 }, false, false, true, out error));
            History.DnaGetHistRaw("PLANT.ARCHIVE.TT101", Start, Start.AddSeconds(240), out key);
            // Neither refused transfer wrote anything, so the archive point still has its two
            // samples.
            Assert.Equal(2, ReadAll(key).Count);
        }
    }
}
