/*
 * Tests the matrix reads, which fill one entry per point and resume across calls, and the
 * high-speed calls, which keep milliseconds on reads and writes. The constructor loads twelve
 * points with one sample per second, each with a millisecond part of ten times the point number:
 * P01 samples sit at .010 and P02 at .020. Matrix tests pass the same array and arguments again to
 * pick up where the previous call stopped.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xunit;

namespace CybeDex.eDNA.EzDNAApiNet.Tests
{
    public class MatrixAndHighSpeedTests
    {
        private const int T = 1717236000;

        /// <summary>
        /// Twelve points read by ten threads: the first thread reads P00 and P01. P00 has 40
        /// samples, P01 has 70 and the others 5; each sample's value is its index.
        /// </summary>
        public MatrixAndHighSpeedTests()
        {
            var records = new List<string> { StandIn.Site };
            for (int p = 0; p < 12; p++)
            {
                records.Add($"point|PLANT.PROCESS.P{p:00}|A|0|{T}|3||Point {p}");
                // Each point needs its own history record under PLANT.HISTORY for the history
                // calls to find it.
                records.Add($"history|PLANT.HISTORY|PLANT.PROCESS.P{p:00}");
                int samples = p == 0 ? 40 : p == 1 ? 70 : 5;
                for (int i = 0; i < samples; i++)
                    records.Add($"sample|PLANT.PROCESS.P{p:00}|{T + i}.{p * 10:000}|{i}|3");
            }
            StandIn.Load(records.ToArray());
        }

        /// <summary>
        /// Rebuilt on every use, in the order P00..P11 that the matrix entries follow.
        /// </summary>
        private static string[] Points => Enumerable.Range(0, 12).Select(p => $"PLANT.PROCESS.P{p:00}").ToArray();

        [Fact]
        public void MatrixReadGoesOnWhereTheLastCallStopped()
        {
            var matrix = new T_DataPointValueList[12];

            // One call gives each entry at most 32 samples. P00's 40 and P01's 70 are cut to 32,
            // while the other points fit in full; P01's slot 31 holds value 31.
            Assert.Equal(0, History.DNAGetHistValueAllMatrixUTC(matrix, Points, T, T + 100, (ushort)eDNAHistoryEnum.EDNA_HIST_RAW, 0));
            Assert.Equal(new ushort[] { 32, 32, 5, 5, 5, 5, 5, 5, 5, 5, 5, 5 }, matrix.Select(entry => entry.Size));
            Assert.Equal(31.0, matrix[1].DataPointStruct[31].Value);

            // Repeating the arguments continues each point: P00 gets its last 8 (40−32), and P01
            // gets samples 32 to 63, ending at T+63.
            Assert.Equal(0, History.DNAGetHistValueAllMatrixUTC(matrix, Points, T, T + 100, (ushort)eDNAHistoryEnum.EDNA_HIST_RAW, 0));
            Assert.Equal((ushort)8, matrix[0].Size);
            Assert.Equal((ushort)32, matrix[1].Size);
            Assert.Equal(32.0, matrix[1].DataPointStruct[0].Value);
            Assert.Equal(T + 63, matrix[1].DataPointStruct[31].Seconds);

            // On the third call P01 still receives its last 6 samples (70−64), while the call
            // itself returns WARN_NO_DATA_FOUND.
            Assert.Equal((int)ResultCodes.WARN_NO_DATA_FOUND, History.DNAGetHistValueAllMatrixUTC(matrix, Points, T, T + 100, (ushort)eDNAHistoryEnum.EDNA_HIST_RAW, 0));
            Assert.Equal((ushort)6, matrix[1].Size);

            var averages = new T_DataPointValueList[12];
            // Averages over 20-second periods: P00's values 0..19 give 9.5 and 20..39 give 29.5.
            // Only the first Size slots of an entry are valid.
            History.DNAGetHistValueAllMatrixUTC(averages, Points, T, T + 40, (ushort)eDNAHistoryEnum.EDNA_HIST_AVG, 20);
            Assert.Equal(new[] { 9.5, 29.5 }, averages[0].DataPointStruct.Take(averages[0].Size).Select(value => value.Value));
            // Cancelling marks every entry with KEY_ERROR status.
            Assert.Equal(0, History.DNACancelHistValueAllMatrix(averages));
            Assert.All(averages, entry => Assert.Equal(T_DataPointValueList.KEY_ERROR, entry.Status));
        }

        [Fact]
        public void HighSpeedMatrixReadKeepsMillisecondsAndGoesOn()
        {
            var matrix = new T_HSDataPointValueList[12];

            Assert.Equal(0, HighSpeedHistory.DNAGetHSHistValueAllMatrixUTC(matrix, Points, T, 0, T + 100, 0, 0, 0, 0));
            Assert.Equal((ushort)32, matrix[1].Size);
            // Sample 1 of P01 is at T+1, with its 10 milliseconds kept apart in Millis.
            Assert.Equal((T + 1, (ushort)10), (matrix[1].DataPointStruct[1].Seconds, matrix[1].DataPointStruct[1].Millis));

            // The high-speed matrix resumes the same way, 32 samples per call.
            Assert.Equal(0, HighSpeedHistory.DNAGetHSHistValueAllMatrixUTC(matrix, Points, T, 0, T + 100, 0, 0, 0, 0));
            Assert.Equal((ushort)8, matrix[0].Size);
            Assert.Equal((ushort)32, matrix[1].Size);
            Assert.Equal(32.0, matrix[1].DataPointStruct[0].Value);

            Assert.Equal(0, HighSpeedHistory.DNACancelHSHistValueAllMatrix(matrix));
        }

        [Fact]
        public void HighSpeedReadsAndWritesKeepMilliseconds()
        {
            DateTime start = Utility.GetDateTime(T);

            // The range start to start+2 takes P02's samples at .020 after T and after T+1; the
            // one at T+2.020 lies past the end.
            Assert.Equal(0, HighSpeedHistory.DnaGetHSHistRaw("PLANT.PROCESS.P02", start, start.AddSeconds(2), out uint key));
            Assert.Equal(0, HighSpeedHistory.DnaGetNextHSHistUTC(key, out double value, out int time, out ushort millis, out string status));
            Assert.Equal((0.0, T, (ushort)20, "OK"), (value, time, millis, status));
            Assert.Equal(0, HighSpeedHistory.DnaGetNextHSHist(key, out value, out DateTime when, out status));
            // The DateTime form folds seconds and milliseconds together: 1 s + 20 ms after start.
            Assert.Equal(start.AddMilliseconds(1020), when);
            Assert.Equal((int)eDNAHistoryReturnStatus.END_OF_HISTORY, HighSpeedHistory.DnaGetNextHSHist(key, out value, out when, out status));

            // The first 2000 ms window holds values 0 and 1, giving a mean of 0.5 stamped at the
            // window start.
            Assert.Equal(0, HighSpeedHistory.DnaGetHSHistAvg("PLANT.PROCESS.P02", start, start.AddSeconds(4), TimeSpan.FromMilliseconds(2000), out key));
            Assert.Equal(0, HighSpeedHistory.DnaGetNextHSHistFull(key, out value, out string text, out when, out _, out status));
            Assert.Equal((0.5, "0.500", start), (value, text, when));

            // The append at T+10.250 lands after the last sample at T+4.020. The update-insert
            // then replaces it with 10 and inserts 8 at T+9.500.
            Assert.Equal(0, HighSpeedHistory.DnaHSHistAppendValues("PLANT.HISTORY", "PLANT.PROCESS.P02", new[] { T + 10 }, new ushort[] { 250 }, new ushort[] { 3 }, new[] { "9" }, out string error));
            Assert.Equal(0, HighSpeedHistory.DnaHSHistUpdateInsertValues("PLANT.HISTORY", "PLANT.PROCESS.P02", new[] { T + 10, T + 9 }, new ushort[] { 250, 500 }, new ushort[] { 3, 3 }, new[] { "10", "8" }, out error));
            // Each queue is flushed before the next call, and the queued update-insert replaces 11
            // at T+11.125 with 12.
            Assert.Equal(0, HighSpeedHistory.DnaHSHistQueueAppendValue("PLANT.HISTORY", "PLANT.PROCESS.P02", T + 11, 125, 3, "11", out error));
            Assert.Equal(0, HighSpeedHistory.DnaHSHistFlushAppendValues("PLANT.HISTORY", "PLANT.PROCESS.P02", out error));
            Assert.Equal(0, HighSpeedHistory.DnaHSHistQueueUpdateInsertValue("PLANT.HISTORY", "PLANT.PROCESS.P02", T + 11, 125, 3, "12", out error));
            Assert.Equal(0, HighSpeedHistory.DnaHSHistFlushUpdateInsertValues("PLANT.HISTORY", "PLANT.PROCESS.P02", out error));

            HighSpeedHistory.DnaGetHSHistRaw("PLANT.PROCESS.P02", start.AddSeconds(9), start.AddSeconds(12), out key);
            var read = new List<(int, ushort, double)>();
            while (HighSpeedHistory.DnaGetNextHSHistUTC(key, out value, out time, out millis, out status) == 0)
                read.Add((time, millis, value));
            Assert.Equal(new[] { (T + 9, (ushort)500, 8.0), (T + 10, (ushort)250, 10.0), (T + 11, (ushort)125, 12.0) }, read);
        }

        [Fact]
        public void HistoryMXSessionUpdateInserts()
        {
            // A session is bound to one history service and is used for writes until it is closed.
            Assert.Equal(0, HistoryMX.eDnaHistMxInitialize(out uint session, "PLANT.HISTORY"));
            Assert.Equal(0, HistoryMX.eDnaHistMxUpdateInsert(session, "PLANT.PROCESS.P03", new[] { T + 1, T + 20 }, new ushort[] { 3, 3 }, new[] { "100", "200" }, out string error));
            Assert.Equal(0, HistoryMX.eDnaHistMxHSUpdateInsert(session, "PLANT.PROCESS.P03", new[] { T + 21 }, new ushort[] { 750 }, new ushort[] { 3 }, new[] { "300" }, out error));
            // The HS form takes one millisecond value per time. Arrays of unequal length (two
            // times, one millisecond) throw EzDNAApiNetException instead of returning a code.
            Assert.Throws<EzDNAApiNetException>(() => HistoryMX.eDnaHistMxHSUpdateInsert(session, "PLANT.PROCESS.P03", new[] { T + 22, T + 23 }, new ushort[] { 5 }, new ushort[] { 3, 3 }, new[] { "400", "500" }, out _));
            Assert.Equal(0, HistoryMX.eDnaHistMxClose(session));
            // A closed session no longer accepts writes.
            Assert.NotEqual(0, HistoryMX.eDnaHistMxUpdateInsert(session, "PLANT.PROCESS.P03", new[] { T }, new ushort[] { 3 }, new[] { "1" }, out error));

            // The write at whole second T+1 does not replace the sample at T+1.030; it sits just
            // before it. The read from T+1 therefore gives 100, then 1..4, then 200 at T+20 and
            // 300 at T+21.750, while 0 at T+0.030 falls before the start.
            History.DnaGetHistRawUTC("PLANT.PROCESS.P03", T + 1, T + 22, out uint key);
            var values = new List<double>();
            while (History.DnaGetNextHistUTC(key, out double value, out _, out _) == 0)
                values.Add(value);
            Assert.Equal(new[] { 100.0, 1, 2, 3, 4, 200, 300 }, values);
        }
    }
}
