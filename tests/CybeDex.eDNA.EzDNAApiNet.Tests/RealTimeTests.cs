/*
 * Tests the real-time calls for a point's current value, its typed value, lists of values, cached
 * service values and alarm status changes. The constructor loads five points of types A, S, D, F
 * and I; TT101 has a time with 250 ms and status 67. Each call takes point names, fills
 * out-parameters, and returns 0 or a DNAClientReturnStatus code.
 */
using System;
using Xunit;

namespace CybeDex.eDNA.EzDNAApiNet.Tests
{
    public class RealTimeTests
    {
        public RealTimeTests()
        {
            StandIn.Load(StandIn.Site,
                "point|PLANT.PROCESS.TT101|A|71.25|1717236000.250|67|degC|Reactor temperature|PLANT.PROCESS.TT101|TT-101",
                "point|PLANT.PROCESS.TAG|S|BATCH-7|1717236001|3||Batch tag",
                "point|PLANT.PROCESS.XV103|D|1 OPEN|1717236002|4099|state|Inlet valve",
                "point|PLANT.PROCESS.FT104|F|0.1|1717236003|3|m3/h|Flow",
                "point|PLANT.PROCESS.CNT105|I|123456789012|1717236004|3||Counter");
        }

        [Fact]
        public void CurrentValueOfOnePoint()
        {
            Assert.Equal(0, RealTime.DNAGetRTFull("PLANT.PROCESS.TT101", out double value, out string valueString, out DateTime time,
                out ushort statusCode, out string status, out string description, out string units));
            Assert.Equal(71.25, value);
            // The value string has three decimals, and status 67 reads as "HIGH".
            Assert.Equal("71.250", valueString);
            // DNAGetRTFull drops the 250 ms fraction; DNAGetHSFull keeps it.
            Assert.Equal(Utility.GetDateTime(1717236000), time);
            Assert.Equal(67, statusCode);
            Assert.Equal("HIGH", status);
            Assert.Equal("Reactor temperature", description);
            Assert.Equal("degC", units);

            Assert.Equal(0, RealTime.DNAGetHSFull("PLANT.PROCESS.TT101", out value, out valueString, out time, out statusCode, out status, out description, out units));
            Assert.Equal(Utility.GetDateTime(1717236000).AddMilliseconds(250), time);

            Assert.Equal(0, RealTime.DNAGetRTAll("PLANT.PROCESS.TT101", out value, out time, out status, out description, out units));
            Assert.Equal(Utility.GetDateTime(1717236000), time);

            Assert.Equal(0, RealTime.DNAGetRTAllUTC("PLANT.PROCESS.TT101", out value, out int seconds, out status, out description, out units));
            Assert.Equal(1717236000, seconds);

            Assert.Equal(0, RealTime.DNAGetRTShort("PLANT.PROCESS.TT101", out string shortValue, out string shortTime, out string shortStatus));
            // The short form gives raw text: the value without padding, the time as Unix seconds,
            // and the status as its number.
            Assert.Equal(("71.25", "1717236000", "67"), (shortValue, shortTime, shortStatus));

            Assert.Equal(0, RealTime.DNAGetRTDesc("PLANT.PROCESS.TT101", out description));
            Assert.Equal("Reactor temperature", description);
        }

        [Fact]
        public void UnknownPointFailsAndEmptiesTheOutputs()
        {
            Assert.Equal((int)DNAClientReturnStatus.DNACLIENT_NONAME, RealTime.DNAGetRTFull("PLANT.PROCESS.NONE", out _, out string valueString, out DateTime time,
                out _, out string status, out string description, out string units));
            // A failed lookup still sets the outputs: the strings come back empty and the time as
            // DateTime.MinValue.
            Assert.Equal(("", DateTime.MinValue, "", "", ""), (valueString, time, status, description, units));

            Assert.Equal((int)DNAClientReturnStatus.DNACLIENT_NONAME, RealTime.EzGetRTFull("PLANT.PROCESS.NONE", out long utc, out _, out _, out UberValueObject value,
                out _, out _, out _, out _, out _, out _, out _));
            // The Ez form gives a null typed value and a UTC time of 0.
            Assert.Null(value);
            Assert.Equal(0, utc);
        }

        [Fact]
        public void TypedValuesOfEachKind()
        {
            // Asserts that the read succeeded and returns only the typed value.
            UberValueObject Typed(string point)
            {
                Assert.Equal(0, RealTime.EzGetRTFull(point, out long utc, out _, out _, out UberValueObject value, out _, out _, out _, out _, out _, out _, out _));
                return value;
            }

            UberValueObject text = Typed("PLANT.PROCESS.TAG");
            // The type letter in the point record selects the UberDataTypeEnum, and S gives a
            // string.
            Assert.Equal(UberDataTypeEnum.UDR_DATA_TYPE_STRING, text.uberDataTypeEnum);
            Assert.Equal("BATCH-7", text.strValue);

            UberValueObject state = Typed("PLANT.PROCESS.XV103");
            Assert.Equal(UberDataTypeEnum.UDR_DATA_TYPE_MULTI_STATE, state.uberDataTypeEnum);
            // A D point's "1 OPEN" splits into state number 1 and text "OPEN".
            Assert.Equal((ushort)1, state.multiStateObject.usValue);
            Assert.Equal("OPEN", state.multiStateObject.strValue);
            // Two separate reads compare equal and collapse to one HashSet entry, so equality and
            // the hash code follow the content.
            Assert.Equal(state, Typed("PLANT.PROCESS.XV103"));
            Assert.Single(new System.Collections.Generic.HashSet<UberValueObject> { state, Typed("PLANT.PROCESS.XV103") });
            // A value built from a type byte and ASCII bytes decodes those bytes into strValue.
            Assert.Equal("ON", new UberValueObject((byte)UberDataTypeEnum.UDR_DATA_TYPE_STRING, System.Text.Encoding.ASCII.GetBytes("ON")).strValue);

            Assert.Equal(0.1f, Typed("PLANT.PROCESS.FT104").fValue);
            Assert.Equal(123456789012L, Typed("PLANT.PROCESS.CNT105").i64Value);
            Assert.Equal(71.25, Typed("PLANT.PROCESS.TT101").dValue);
        }

        [Fact]
        public void CurrentValuesOfAListOfPoints()
        {
            string[] points = { "PLANT.PROCESS.TT101", "PLANT.PROCESS.XV103" };

            Assert.Equal(0, RealTime.DNAGetRTAllList(points, out double[] values, out string[] valueStrings, out DateTime[] times,
                out ushort[] statusCodes, out string[] statuses, out string[] descriptions, out string[] units));
            // The multi-state point's numeric value is 1, and its status 4099 reads as "OK".
            Assert.Equal(new[] { 71.25, 1.0 }, values);
            Assert.Equal(new[] { Utility.GetDateTime(1717236000), Utility.GetDateTime(1717236002) }, times);
            Assert.Equal(new ushort[] { 67, 4099 }, statusCodes);
            Assert.Equal(new[] { "HIGH", "OK" }, statuses);
            Assert.Equal(new[] { "Reactor temperature", "Inlet valve" }, descriptions);
            Assert.Equal(new[] { "degC", "state" }, units);

            Assert.Equal(0, RealTime.DNAGetRTCvtList(points, out values, out valueStrings, out times, out statusCodes, out statuses));
            Assert.Equal(new[] { "HIGH", "OK" }, statuses);

            Assert.Equal(0, RealTime.EzGetRTFullList(new[] { "PLANT.PROCESS.TAG", "PLANT.PROCESS.XV103" }, out long[] utcTimes, out _, out _,
                out UberValueObject[] typed, out _, out _, out _, out _, out _, out descriptions, out _));
            Assert.Equal(new long[] { 1717236001, 1717236002 }, utcTimes);
            Assert.Equal("BATCH-7", typed[0].strValue);
            // ToString of a multi-state value joins the number and the text.
            Assert.Equal("1 OPEN", typed[1].ToString());

            // An empty list returns -1 with null outputs, while the Ez form given a null list
            // returns 0 and null arrays.
            Assert.Equal(-1, RealTime.DNAGetRTAllList(new string[0], out values, out _, out _, out _, out _, out _, out _));
            Assert.Null(values);
            Assert.Equal(0, RealTime.EzGetRTFullList(null, out utcTimes, out _, out _, out typed, out _, out _, out _, out _, out _, out _, out _));
            Assert.Null(typed);
            // One unknown name fails the whole list with NONAME and yields no partial values.
            Assert.Equal((int)DNAClientReturnStatus.DNACLIENT_NONAME, RealTime.DNAGetRTAllList(new[] { "PLANT.PROCESS.TT101", "PLANT.PROCESS.NONE" },
                out values, out _, out _, out _, out _, out _, out _));
            Assert.Null(values);
        }

        [Fact]
        public void ServiceValueCacheAndErrorText()
        {
            // Adding a point before EzSvcLoadXmlServer fails as not initialised.
            Assert.Equal((int)DNAClientReturnStatus.DNACLIENT_UNINITED, RealTime.EzSvcAddPoint("PLANT.PROCESS.TT101", 1));

            Assert.Equal(0, RealTime.EzSvcLoadXmlServer());
            Assert.Equal(0, RealTime.EzSvcAddPoint("PLANT.PROCESS.TT101", 1));
            Assert.Equal(0, RealTime.EzSvcGetValue("PLANT.PROCESS.TT101", out double value, out DateTime time, out string status, out string text));
            Assert.Equal((71.25, Utility.GetDateTime(1717236000), "HIGH", "71.250"), (value, time, status, text));

            Assert.Equal(0, RealTime.EzSvcRemovePoint("PLANT.PROCESS.TT101"));
            // A removed point is unknown to the cache, and its outputs are reset to 0,
            // DateTime.MinValue and "".
            Assert.Equal((int)DNAClientReturnStatus.DNACLIENT_NONAME, RealTime.EzSvcGetValue("PLANT.PROCESS.TT101", out value, out time, out status));
            Assert.Equal((0d, DateTime.MinValue, ""), (value, time, status));

            Assert.Equal(0, RealTime.EzSvcAddPoint("PLANT.PROCESS.TT101", 1));
            Assert.Equal(0, RealTime.EzSvcStopService());
            // After EzSvcStopService, cache reads fail as not initialised again, even though a
            // point was added.
            Assert.Equal((int)DNAClientReturnStatus.DNACLIENT_UNINITED, RealTime.EzSvcGetValue("PLANT.PROCESS.TT101", out value, out time, out status));

            Assert.Equal(0, RealTime.GetRealTimeError((int)DNAClientReturnStatus.DNACLIENT_NONAME, out string error));
            Assert.Equal("Name not found", error);
            // An unknown code returns non-zero and empty text.
            Assert.NotEqual(0, RealTime.GetRealTimeError(42, out error));
            Assert.Equal("", error);
        }

        [Fact]
        public void AlarmAcknowledgeResetAndClearChangeTheStatus()
        {
            // Loads again so that TT101 carries status 1603, which is 1024 + 512 + 67.
            StandIn.Load(StandIn.Site, "point|PLANT.PROCESS.TT101|A|99|1717236000|1603|degC|Reactor temperature");
            ushort Status()
            {
                RealTime.DNAGetRTFull("PLANT.PROCESS.TT101", out _, out _, out _, out ushort code, out _, out _, out _);
                return code;
            }

            Assert.Equal(0, Alarm.DnaAlarmAck("PLANT.PROCESS.TT101"));
            // Ack clears 1024 (1603 → 579), reset clears 512 (→ 67, the "HIGH" status), and clear
            // leaves 3, the "OK" status.
            Assert.Equal(1603 & ~1024, Status());
            Assert.Equal(0, Alarm.DnaAlarmReset("PLANT.PROCESS.TT101"));
            Assert.Equal(1603 & ~1024 & ~512, Status());
            Assert.Equal(0, Alarm.DnaAlarmClear("PLANT.PROCESS.TT101"));
            Assert.Equal(3, Status());
            Assert.Equal((int)DNAClientReturnStatus.DNACLIENT_NONAME, Alarm.DnaAlarmAck("PLANT.PROCESS.NONE"));
        }
    }
}
