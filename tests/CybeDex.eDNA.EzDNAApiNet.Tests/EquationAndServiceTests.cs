/*
 * Checks equation evaluation, window statistics over history, condition searches and two write
 * paths: queued service records and a LinkMX connection. The constructor adds a history service,
 * three points and four TT101 samples sixty seconds apart to StandIn.Site, and reloads them before
 * every test. As a result TT101's real-time value of -40 is separate from its history samples, and
 * the two give different answers. Adds are placed before flushes and flushes before read-backs,
 * because most records stay queued until the matching flush call.
 */
using System;
using Xunit;

namespace CybeDex.eDNA.EzDNAApiNet.Tests
{
    public class EquationAndServiceTests
    {
        /// <summary>
        /// Sample times are offsets from T; Start is the same instant as a DateTime, and the assert
        /// windows are built from it.
        /// </summary>
        private const int T = 1717236000;
        private static readonly DateTime Start = Utility.GetDateTime(T);

        public EquationAndServiceTests()
        {
            // Sample lines give id, time, value and status. The samples are 10, 30, 20 and 40 at
            // T, T+60, T+120 and T+180. Only the T+120 sample uses status 7, which the tests below
            // treat as bad, the same status that makes DnaIsBadVal report PT102 as bad.
            StandIn.Load(StandIn.Site,
                "service|PLANT.HISTORY|HISTORY|RUNNING|Plant history",
                "point|PLANT.PROCESS.TT101|A|-40|1717236300|3|degC|Reactor temperature|TEMP.REACTOR.1|TT-101",
                "point|PLANT.PROCESS.PT102|A|12.5|1717236300|7|bar|Reactor pressure|PRESS.REACTOR.1|PT-102",
                "point|PLANT.PROCESS.XV103|D|1 OPEN|1717236300|4099|state|Inlet valve|VALVE.INLET|XV-103",
                "history|PLANT.HISTORY|PLANT.PROCESS.TT101",
                $"sample|PLANT.PROCESS.TT101|{T}|10|3",
                $"sample|PLANT.PROCESS.TT101|{T + 60}|30|3",
                $"sample|PLANT.PROCESS.TT101|{T + 120}|20|7",
                $"sample|PLANT.PROCESS.TT101|{T + 180}|40|3");
        }

        [Fact]
        public void ExpressionsPointFunctionsAndWindowStatistics()
        {
            // With TT101 at -40 and PT102 at 12.5: (-40 + 12.5) * 2 = -55, and 2^3 = 8, so the
            // result is -63.
            Assert.Equal(0, Equation.DnaGetDoubleExpression("(PLANT.PROCESS.TT101 + PLANT.PROCESS.PT102) * 2 - 2^3", out double value));
            Assert.Equal(-63.0, value);
            // 12.5 / 2 comes back as the text 6.25. The code variant returns both forms, so 12.5 *
            // 4 gives 50.0 and "50".
            Assert.Equal(0, Equation.DnaGetStringExpression("PLANT.PROCESS.PT102 / 2", out string text));
            Assert.Equal("6.25", text);
            Assert.Equal(0, Equation.DnaGetCodeExpression("PLANT.PROCESS.PT102 * 4", out value, out text));
            Assert.Equal((50.0, "50"), (value, text));
            Assert.Equal((int)DNAClientReturnStatus.DNACLIENT_NONAME, Equation.DnaGetDoubleExpression("PLANT.PROCESS.NONE + 1", out value));
            // A malformed expression fails and clears both outputs to "" and 0.
            Assert.NotEqual(0, Equation.DnaGetCodeExpression("2 +", out value, out text));
            Assert.Equal(("", 0.0), (text, value));

            // The absolute value of TT101's real-time -40 is 40.
            Assert.Equal(40.0, Equation.DnaAbsPtVal("PLANT.PROCESS.TT101"));
            Assert.Equal(1, Equation.DnaIsBadVal("PLANT.PROCESS.PT102"));
            Assert.Equal(0, Equation.DnaIsBadVal("PLANT.PROCESS.TT101"));
            Assert.Equal("OPEN", Equation.DnaDigText("PLANT.PROCESS.XV103"));
            // (-40 + 12.5) / 2 = -13.75.
            Assert.Equal(-13.75, Equation.DnaAvg("PLANT.PROCESS.TT101", "PLANT.PROCESS.PT102"));
            Assert.Equal(12.5, Equation.DnaMax("PLANT.PROCESS.TT101", "PLANT.PROCESS.PT102"));
            // Both results match reading the first argument as the count of values that follow: (4
            // + 6) / 2 = 5 and min(4, 6, 2) = 2.
            Assert.Equal(5.0, Equation.DnaAvgDbl(2, 4, 6, 100));
            Assert.Equal(2.0, Equation.DnaMinDbl(3, 4, 6, 2));

            DateTime end = Start.AddSeconds(180);
            // The window T..T+180 holds all four samples. The expected 25 is their plain mean
            // (10+30+20+40)/4, not the time-weighted 20 of the three held intervals.
            Assert.Equal(25.0, Equation.DnaTagAvg("PLANT.PROCESS.TT101", Start, end));
            Assert.Equal(40.0, Equation.DnaTagMax("PLANT.PROCESS.TT101", Start, end));
            Assert.Equal(10.0, Equation.DnaTagMin("PLANT.PROCESS.TT101", Start, end));
            // Deviations from 25 are -15, 5, -5 and 15; their squares sum to 500, and 500/4 = 125
            // gives sqrt(125).
            Assert.Equal(Math.Sqrt(125), Equation.DnaStDev("PLANT.PROCESS.TT101", Start, end), 9);
            Assert.Equal(0.0, Equation.DnaStDev("PLANT.PROCESS.TT101", Start, end, null, 90));
            // Three of the four samples have a good status, which gives 75.
            Assert.Equal(75.0, Equation.DnaPctGood("PLANT.PROCESS.TT101", Start, end));
            Assert.Equal(4.0, Equation.DnaEventCount("PLANT.PROCESS.TT101", Start, end));
            // At T+90 the value in force is 30, set at T+60. With no time given, DnaTagVal returns
            // the real-time -40.
            Assert.Equal(30.0, Equation.DnaTagVal("PLANT.PROCESS.TT101", Start.AddSeconds(90)));
            Assert.Equal(-40.0, Equation.DnaTagVal("PLANT.PROCESS.TT101"));
        }

        [Fact]
        public void FindTimesAndTimeInACondition()
        {
            DateTime end = Start.AddSeconds(240);
            // From Start, the first sample above 25 is 30 at T+60.
            Assert.Equal(Start.AddSeconds(60), Equation.DnaFindGT("PLANT.PROCESS.TT101", Start, end, 25, out string error));
            // Searching from T+60, the first sample below 25 is 20 at T+120.
            Assert.Equal(Start.AddSeconds(120), Equation.DnaFindLT("PLANT.PROCESS.TT101", Start.AddSeconds(60), end, 25, out error));
            Assert.Equal(Start.AddSeconds(180), Equation.DnaFindEQ("PLANT.PROCESS.TT101", Start, end, 40, null, out error));
            // No sample reaches 100, so the result is DateTime.MinValue with the error text Not
            // found.
            Assert.Equal(DateTime.MinValue, Equation.DnaFindGE("PLANT.PROCESS.TT101", Start, end, 100, out error));
            Assert.Equal("Not found", error);
            // Looking back from T+150 toward Start, the previous sample is at T+120. Nothing lies
            // before Start, so the second search gives MinValue.
            Assert.Equal(Start.AddSeconds(120), Equation.DnaPrevEvent("PLANT.PROCESS.TT101", Start.AddSeconds(150), Start));
            Assert.Equal(DateTime.MinValue, Equation.DnaPrevEvent("PLANT.PROCESS.TT101", Start, Start.AddSeconds(-60)));

            // Up to T+240, a value of at least 30 holds during T+60..T+120 (30) and T+180..T+240
            // (40), which totals 120 seconds.
            Assert.Equal(120, Equation.DnaTimeGE("PLANT.PROCESS.TT101", Start, end, 30));
            // A value below 20 holds only during T..T+60 (10), and a value equal to 20 only during
            // T+120..T+180.
            Assert.Equal(60, Equation.DnaTimeLT("PLANT.PROCESS.TT101", Start, end, 20));
            Assert.Equal(60, Equation.DnaTimeEq("PLANT.PROCESS.TT101", Start, end, 20));

            // Over T..T+180 in 90-second steps: at T the value is 10, doubled to 20; at T+90 the
            // held value is 30, doubled to 60.
            Assert.Equal(0, History.DnaGetHistExpressionUTC("PLANT.PROCESS.TT101 * 2", T, T + 180, 90, out int key));
            Assert.Equal(0, History.DnaGetNextHistUTC((uint)key, out double value, out int time, out _));
            Assert.Equal((20.0, T), (value, time));
            Assert.Equal(0, History.DnaGetNextHistUTC((uint)key, out value, out time, out _));
            Assert.Equal((60.0, T + 90), (value, time));
        }

        [Fact]
        public void QueuedServiceRecordsShowInRealTimeAfterTheFlush()
        {
            DateTime when = Start.AddSeconds(600);
            // These adds only queue records. Real time keeps -40 until a flush.
            Assert.Equal(0, DNAServ.DnaAddAnalogShortIdRecord("PLANT.PROCESS", "TT101", when, 55.5, 0, 1, 0, 0, 0, 0, 0, 0));
            Assert.Equal(0, EZDnaServApiNet.DnaAddDigitalLongIdMsecRecord("PLANT.PROCESS", "VALVE.INLET", when, 0, "SHUT", 0, 0, 0, 0, 250));
            Assert.Equal(0, DNAServ.DnaAddAnalogExtIdRecordNoStatus("PLANT.PROCESS", "PT-102", when, 13));
            Assert.Equal((int)DNAClientReturnStatus.DNACLIENT_NONAME, DNAServ.DnaAddAnalogShortIdRecordNoStatus("PLANT.PROCESS", "NONE", when, 1));

            RealTime.DNAGetRTFull("PLANT.PROCESS.TT101", out double value, out _, out _, out _, out _, out _, out _);
            Assert.Equal(-40.0, value);

            // The short-id flush also applies the extended-id record for PT102. The new TT101
            // value also lands in history at T+600, with status text HIGH.
            Assert.Equal(0, DNAServ.DnaFlushShortIdRecords("PLANT.PROCESS", out string message));
            Assert.Equal(0, RealTime.DNAGetRTFull("PLANT.PROCESS.TT101", out value, out _, out DateTime time, out ushort status, out string statusText, out _, out _));
            Assert.Equal((55.5, when, "HIGH"), (value, time, statusText));
            RealTime.DNAGetRTFull("PLANT.PROCESS.PT102", out value, out _, out _, out _, out _, out _, out _);
            Assert.Equal(13.0, value);
            History.DnaGetHistRawUTC("PLANT.PROCESS.TT101", T + 600, T + 600, out uint key);
            Assert.Equal(0, History.DnaGetNextHistUTC(key, out value, out _, out _));
            Assert.Equal(55.5, value);

            // Long-id records need their own flush. The digital record sets value 0 with text
            // SHUT, and its last argument adds 250 ms to the time.
            Assert.Equal(0, EZDnaServApiNet.DnaFlushLongIdRecords("PLANT.PROCESS", out message));
            Assert.Equal("SHUT", Equation.DnaDigText("PLANT.PROCESS.XV103"));
            RealTime.DNAGetHSFull("PLANT.PROCESS.XV103", out value, out _, out time, out status, out _, out _, out _);
            Assert.Equal((0.0, when.AddMilliseconds(250)), (value, time));

            // Sending a config record creates FT104 with its units, extended id and alarm limits
            // (high 90, low 5), all readable through Configuration.
            Assert.Equal(0, EZDnaServApiNet.DnaSendConfigRecord("PLANT.PROCESS.FT104", "FT-104", "Feed flow", "m3/h", true, true, 1, 0, "", "",
                false, 0, true, 90, false, 0, false, 0, true, 5, false, 0, true, false, 0, 0, 30, 0, 1, 100, 0,
                "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", out string error));
            Assert.Equal(0, Configuration.ReadCMRecordsEx("PLANT.PROCESS.FT104", out var header, out var group));
            Assert.Equal(("m3/h", "90", "5"), (header.units, group.high_alarm_value, group.low_alarm_value));
            Assert.Equal(0, Configuration.ExtendedIdFromShortId("PLANT.PROCESS.FT104", out string extId));
            Assert.Equal("FT-104", extId);
        }

        [Fact]
        public void LinkMXConnectionWritesValuesBlocksAndConfiguration()
        {
            // The returned key identifies the connection in every later call. A record added
            // before DataConnect is accepted but not applied until the flush.
            Assert.Equal(0, LinkMX.eDnaMxUniversalInitialize(out uint key, true, true, false, 0, "cache.dat", "/tmp"));
            Assert.Equal(0, LinkMX.eDnaMxAddRec(key, "PLANT.PROCESS.TT101", T + 900, 0, 3, 77));
            Assert.False(LinkMX.ISeDnaMxUniversalConnected(key));
            Assert.Equal(0, LinkMX.eDnaMxUniversalDataConnect(key, "127.0.0.1", 5000, "", 0));
            Assert.True(LinkMX.ISeDnaMxUniversalConnected(key));
            // Flushing with SET_REC writes 77 at T+900 to real time.
            Assert.Equal(0, LinkMX.eDnaMxFlushUniversalRecord(key, (int)LinkMXConstants.SET_REC));
            RealTime.DNAGetRTShort("PLANT.PROCESS.TT101", out string value, out string time, out _);
            Assert.Equal(("77", (T + 900).ToString()), (value, time));

            // This ASCII long-id record is visible in real time without any flush call.
            Assert.Equal(0, LinkMX.eDnaMxAddLongIdAsciiRec(key, "PRESS.REACTOR.1", T + 901, 0, 3, "14.5"));
            RealTime.DNAGetRTShort("PLANT.PROCESS.PT102", out value, out _, out _);
            Assert.Equal("14.5", value);
            // An unknown extended id is refused with ERROR_NO_EXT_ID.
            Assert.Equal((int)LinkMXReturnStatus.ERROR_NO_EXT_ID, LinkMX.eDnaMxAddExtIdRec(key, "NONE", T + 901, 0, 3, 1));

            // The block record takes its point id and time (T+1000 plus 500 ms) from these setters
            // and is passed an empty id. Real time stays at 77 until the flush with
            // SET_BLOCK_REC_BY_POINT.
            LinkMX.eDnaMxSetPointId(key, "PLANT.PROCESS.TT101");
            LinkMX.eDnaMxSetTime(key, T + 1000, 500);
            Assert.Equal(0, LinkMX.eDnaMxAddBlockRecByPointId(key, "", 0, 0, 3, 88));
            RealTime.DNAGetRTShort("PLANT.PROCESS.TT101", out value, out _, out _);
            Assert.Equal("77", value);
            Assert.Equal(0, LinkMX.eDnaMxFlushUniversalRecord(key, (int)LinkMXConstants.SET_BLOCK_REC_BY_POINT));
            RealTime.DNAGetHSFull("PLANT.PROCESS.TT101", out double number, out _, out DateTime when, out _, out _, out _, out _);
            Assert.Equal((88.0, Utility.GetDateTime(T + 1000).AddMilliseconds(500)), (number, when));

            // The config record creates LT105 with extended id LT-105 and an extended description,
            // and is then deleted again by its long id.
            Assert.Equal(0, LinkMX.eDnaMxAddConfigRecEx(key, "PLANT.PROCESS.LT105", "LEVEL.TANK", "Tank level", "m", "AI", false, 0, "", "", false,
                false, 0, true, 9, false, 0, false, 0, false, 0, false, 0, true, false, 0, 0, 30, 0, 0, "LT-105", "Level of the feed tank",
                "", "", "", "", "", "", "", "", ""));
            Assert.Equal(0, Configuration.DNAGetExtendedDescription("PLANT.PROCESS.LT105", out string extended));
            Assert.Equal("Level of the feed tank", extended);
            Assert.Equal(0, LinkMX.eDnaMxDeleteLongIdConfigurationRec(key, "LEVEL.TANK"));
            Assert.False(Utility.DoesIdExist("PLANT.PROCESS.LT105"));

            // Performance data comes back as 13 records: index 0 is SEND_COUNT at 5 and index 3 is
            // SEND_ERROR_COUNT at 1.
            Assert.Equal(0, LinkMX.eDnaMxGetPerformanceInformation(key, out PERFORMANCE_REC[] performance));
            Assert.Equal(13, performance.Length);
            Assert.Equal(("SEND_COUNT", 5), (performance[0].PerfPointId, performance[0].iData));
            Assert.Equal(("SEND_ERROR_COUNT", 1), (performance[3].PerfPointId, performance[3].iData));
            // A record built with an initializer has the same id, description and data text as the
            // returned first record.
            var record = new PERFORMANCE_REC { PerfPointId = "SEND_COUNT", PerfPointDesc = "Records sent", Data = "5" };
            Assert.Equal((performance[0].PerfPointId, performance[0].PerfPointDesc, performance[0].Data), (record.PerfPointId, record.PerfPointDesc, record.Data));

            // Encryption is set per key, while queue size is set without a key.
            Assert.Equal(0, LinkMX.SetEncryption(key, 1));
            Assert.Equal(1, LinkMX.GetEncryption(key));
            LinkMX.SetQueueSize(500);
            Assert.Equal((ushort)500, LinkMX.GetQueueSize());
            Assert.Equal(0, LinkMX.eDnaMxSetHeartBeat(key, 30));
            Assert.StartsWith("eDNA LinkMX", LinkMX.GetVersion());

            // Once the socket is closed, further adds on the same key fail with
            // ERROR_CONNECTION_UNAVAILABLE.
            LinkMX.eDnaMxUniversalCloseSocket(key);
            Assert.Equal((int)LinkMXReturnStatus.ERROR_CONNECTION_UNAVAILABLE, LinkMX.eDnaMxAddRec(key, "PLANT.PROCESS.TT101", T, 0, 3, 1));
        }
    }
}
