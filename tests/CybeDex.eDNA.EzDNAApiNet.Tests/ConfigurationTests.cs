/*
 * Exercises the Configuration API against a fixed plant that the constructor loads. It holds a
 * service directory, three services, one line of reference links, three points on PLANT.PROCESS
 * and one history mapping. Every expected value below traces back to those loaded lines, so
 * editing one line can change results in several tests. xUnit builds a new instance for each test
 * and so reruns the constructor, which means writes, deletes and ref-field changes made in one
 * test do not show up in another. Service and point iteration start with a first call that returns
 * a key, then pass that key to a "next" call until it returns non-zero.
 */
using System.IO;
using System.Linq;
using Xunit;

namespace CybeDex.eDNA.EzDNAApiNet.Tests
{
    public class ConfigurationTests
    {
        /// <summary>
        /// Each record is pipe-separated and its first field names the kind of record. Service
        /// lines give the name, type, run state, description and an optional maximum point count
        /// (500 for PROCESS). Point lines give the full id, A or D, value, time, status, units,
        /// description, long id, extended id and extended description, which is the order in which
        /// the asserts read them back.
        /// </summary>
        public ConfigurationTests()
        {
            StandIn.Load(
                "svcdir|PLANT.SVCDIR",
                "service|PLANT.PROCESS|PROCESS|RUNNING|Plant process values|500",
                "service|PLANT.HISTORY|HISTORY|RUNNING|Plant history",
                "service|PLANT.ALARMS|ALARM|STOPPED|Plant alarms",
                "refs|PLANT.PROCESS|PLANT.SECURITY|PLANT.ALARMS|PLANT.HISTORY|PLANT.CONFIG|CFGTABLE|PLANT.ADMIN|PLANT.SYSLOG||",
                "point|PLANT.PROCESS.TT101|A|71.25|1717236000|3|degC|Reactor temperature|TEMP.REACTOR.1|ZZ-TT-101|Temperature at the reactor top",
                "point|PLANT.PROCESS.PT102|A|12.8|1717236005|67|bar|Reactor pressure|PRESS.REACTOR.1|AA-PT-102|Pressure at the reactor inlet",
                "point|PLANT.PROCESS.XV103|D|1 OPEN|1717236010|4099|state|Inlet valve|VALVE.INLET|MM-XV-103|Inlet valve position",
                "history|PLANT.HISTORY|PLANT.PROCESS.PT102");
        }

        [Fact]
        public void ConnectDirectoryAndServiceInformation()
        {
            // The directory name comes from the svcdir line, not from any of the service lines.
            Assert.Equal(0, Configuration.DnaClientSvcDirName(out string directory));
            Assert.Equal("PLANT.SVCDIR", directory);
            Assert.Equal(0, Configuration.DnaClientSvcConnect("PLANT.PROCESS"));
            // The connected flag is 1 after DnaClientSvcConnect and 0 after DnaClientDisconnect;
            // the other outputs are not checked.
            Assert.Equal(0, Configuration.DNAGetRTRedundancyStatus("PLANT.PROCESS", out ushort status, out int remote, out int connected));
            Assert.Equal(1, connected);
            Assert.Equal(0, Configuration.DnaClientDisconnect("PLANT.PROCESS"));
            Configuration.DNAGetRTRedundancyStatus("PLANT.PROCESS", out status, out remote, out connected);
            Assert.Equal(0, connected);
            // A service name that was never loaded gives NONAME instead of a connection.
            Assert.Equal((int)DNAClientReturnStatus.DNACLIENT_NONAME, Configuration.DnaClientSvcConnect("PLANT.NONE"));

            // The maximum of 500 is the last field of the PROCESS service line, and the current
            // count of 3 is the three loaded points.
            Assert.Equal(0, Configuration.DNAGetRTNum("PLANT.PROCESS", out uint max, out uint current));
            Assert.Equal((500u, 3u), (max, current));
            Assert.Equal(0, Configuration.GetCMRecCnts("PLANT.PROCESS", out string type, out int exist, out int maxCount));
            Assert.Equal(("PROCESS", 3, 500), (type, exist, maxCount));
            // The first three outputs follow the refs line after the service name: security,
            // alarm, history. The remaining six are discarded.
            Assert.Equal(0, Configuration.DnaGetRTRefs("PLANT.PROCESS", out string security, out string alarm, out string history, out _, out _, out _, out _, out _, out _));
            Assert.Equal(("PLANT.SECURITY", "PLANT.ALARMS", "PLANT.HISTORY"), (security, alarm, history));
            // GetConfigurationError turns a return code into text, here the text for NONAME.
            Assert.Equal(0, Configuration.GetConfigurationError((int)DNAClientReturnStatus.DNACLIENT_NONAME, out string error));
            Assert.Equal("Name not found", error);
        }

        [Fact]
        public void ReadWriteAndDeletePointConfiguration()
        {
            // The full id is split into site, service and point id, and a point loaded with A is
            // reported with point type AI.
            Assert.Equal(0, Configuration.ReadCMRecordsEx("PLANT.PROCESS.TT101", out Configuration.CM_HEADER_GROUP header, out Configuration.CM_2A_GROUP group));
            Assert.Equal(("PLANT", "PROCESS", "TT101", "TEMP.REACTOR.1", "Reactor temperature", "degC", "AI"),
                (header.site, header.service, header.point_id, header.long_id, header.desc, header.units, header.point_type));

            header.desc = "Reactor top temperature";
            group.high_alarm_value = "95";
            // With the third argument 0, writing over the existing TT101 is refused; with 1 it
            // replaces the record. A new id is accepted with 0 further down.
            Assert.NotEqual(0, Configuration.WriteCMRecords(header, group, 0, 1));
            Assert.Equal(0, Configuration.WriteCMRecords(header, group, 1, 1));
            Configuration.ReadCMRecordsEx("PLANT.PROCESS.TT101", out header, out group);
            Assert.Equal(("Reactor top temperature", "95"), (header.desc, group.high_alarm_value));
            // The rewritten description is also returned by the real-time API, so both APIs read
            // the same record.
            RealTime.DNAGetRTDesc("PLANT.PROCESS.TT101", out string description);
            Assert.Equal("Reactor top temperature", description);

            // Changing only point_id and writing with 0 creates TT104 as a copy of TT101's fields.
            header.point_id = "TT104";
            Assert.Equal(0, Configuration.WriteCMRecords(header, group, 0, 1));
            Assert.True(Utility.DoesIdExist("PLANT.PROCESS.TT104"));

            // The call takes ten ref strings followed by two ints. Empty strings leave ref03 to
            // ref09 blank, and only ref01, ref02 and ref10 are checked.
            Assert.Equal(0, Configuration.WriteCMRecordsRefFields("PLANT.PROCESS.TT101", "Area 1", "Unit 2", "", "", "", "", "", "", "", "Loop 9", 1, 0));
            Assert.Equal(0, Configuration.ReadCMRecordsRefFields("PLANT.PROCESS.TT101", out string ref01, out string ref02, out _, out _, out _, out _, out _, out _, out _, out string ref10, 0));
            Assert.Equal(("Area 1", "Unit 2", "Loop 9"), (ref01, ref02, ref10));
            // The extended description is the last field of the TT101 point line.
            Assert.Equal(0, Configuration.DNAGetExtendedDescription("PLANT.PROCESS.TT101", out string extended));
            Assert.Equal("Temperature at the reactor top", extended);

            // After the delete, the id no longer exists and a read of it gives NONAME.
            Assert.Equal(0, Configuration.DeleteCMRecords("PLANT.PROCESS.TT104", 1));
            Assert.False(Utility.DoesIdExist("PLANT.PROCESS.TT104"));
            Assert.Equal((int)DNAClientReturnStatus.DNACLIENT_NONAME, Configuration.ReadCMRecordsEx("PLANT.PROCESS.TT104", out header, out group));
        }

        [Fact]
        public void ConvertAndSplitIds()
        {
            Assert.Equal(0, Configuration.SplitPointName("PLANT.PROCESS.TT101", out string site, out string service, out string point));
            Assert.Equal(("PLANT", "PROCESS", "TT101"), (site, service, point));
            // The Ex variant rejects an id that has no site and service parts and leaves site
            // empty.
            Assert.NotEqual(0, Configuration.SplitPointNameEx("TT101", out site, out service, out point));
            Assert.Equal("", site);

            // The long-id match ignores case, since lowercase temp.reactor.1 finds TT101, while
            // the case-sensitive variant fails on the same input.
            Assert.Equal(0, Configuration.ShortIdFromLongId("PLANT.PROCESS", "temp.reactor.1", out string shortId));
            Assert.Equal("PLANT.PROCESS.TT101", shortId);
            Assert.NotEqual(0, Configuration.ShortIdFromLongIdCaseSensitive("PLANT.PROCESS", "temp.reactor.1", out shortId));
            Assert.Equal(0, Configuration.LongIdFromShortId("PLANT.PROCESS.PT102", out string longId));
            Assert.Equal("PRESS.REACTOR.1", longId);
            // The extended id is fed straight back, so this checks the round trip from short id to
            // extended id and back, not the extended value itself.
            Assert.Equal(0, Configuration.ExtendedIdFromShortId("PLANT.PROCESS.PT102", out string extId));
            Assert.Equal(0, Configuration.ShortIdFromExtendedId("PLANT.PROCESS", extId, out shortId));
            Assert.Equal("PLANT.PROCESS.PT102", shortId);
            // A bare long id resolves to both its service and its full short id.
            Assert.Equal(0, Configuration.ResolveId2ShortId("VALVE.INLET", out service, out shortId, 0));
            Assert.Equal(("PLANT.PROCESS", "PLANT.PROCESS.XV103"), (service, shortId));
            // The status words loaded for XV103 (4099) and TT101 (3) give 1 and 0 here.
            Assert.Equal(1, Configuration.IsDigital(4099));
            Assert.Equal(0, Configuration.IsDigital(3));
            Assert.Equal(1, Configuration.ExtendedIDAvailable("PLANT.PROCESS"));
        }

        [Fact]
        public void ListServicesAndTheirPoints()
        {
            // Empty filters match every service. The loop collects PLANT.ALARMS, PLANT.HISTORY and
            // PLANT.PROCESS in alphabetical order, not load order (PROCESS, HISTORY, ALARMS), and
            // the svcdir entry is not listed.
            Assert.Equal(0, Configuration.DnaGetServiceEntry("", "", out uint key, out string name, out string desc, out string type, out string status));
            var names = new[] { name }.ToList();
            while (Configuration.DnaGetNextServiceEntry(key, out name, out desc, out type, out status) == 0)
                names.Add(name);
            Assert.Equal(new[] { "PLANT.ALARMS", "PLANT.HISTORY", "PLANT.PROCESS" }, names);

            // Five slots are requested but only one service has type HISTORY, so the other four
            // come back as empty strings.
            Assert.Equal(0, Configuration.DnaGetServiceList(5, "HISTORY", "", out string[] services, out string[] descs, out _, out _));
            Assert.Equal(new[] { "PLANT.HISTORY", "", "", "", "" }, services);
            Assert.Equal(0, Configuration.DnaSelectService("PROCESS", out string selected));
            Assert.Equal("PLANT.PROCESS", selected);

            // Index 1 yields PT102, the second loaded point. Its status word 67 is reported as
            // HIGH, and its time matches Utility.GetDateTime of the loaded time field.
            Assert.Equal(0, Configuration.DnaGetPointEntry("PLANT.PROCESS", 1, out key, out string point, out double value, out var time, out status, out desc, out string units));
            Assert.Equal(("PLANT.PROCESS.PT102", 12.8, Utility.GetDateTime(1717236005), "HIGH", "bar"), (point, value, time, status, units));
            Assert.Equal(0, Configuration.DnaGetNextPointEntry(key, out point, out value, out time, out status, out desc, out units));
            Assert.Equal("PLANT.PROCESS.XV103", point);
            // After XV103 there are no more points, so the next call returns non-zero.
            Assert.NotEqual(0, Configuration.DnaGetNextPointEntry(key, out point, out value, out time, out status, out desc, out units));

            // Two slots return the first two points in load order.
            Assert.Equal(0, Configuration.DnaGetPointList(2, "PLANT.PROCESS", 0, out string[] ids, out double[] values, out _, out _, out string[] descriptions, out _));
            Assert.Equal(new[] { "PLANT.PROCESS.TT101", "PLANT.PROCESS.PT102" }, ids);
            Assert.Equal(new[] { 71.25, 12.8 }, values);

            // DNAGetRTIds gives bare point ids without site and service.
            Assert.Equal(0, Configuration.DNAGetRTIds("PLANT.PROCESS", out string[] shortIds, out ushort count));
            Assert.Equal(new[] { "TT101", "PT102", "XV103" }, shortIds);
            Assert.Equal(0, Configuration.DNAGetRTDescriptions("PLANT.PROCESS", out descriptions, out count));
            Assert.Equal(new[] { "Reactor temperature", "Reactor pressure", "Inlet valve" }, descriptions);
            // The extended-id list interleaves each extended id with its short id. The sorted
            // variant orders the pairs by extended id: AA, MM, ZZ.
            Assert.Equal(0, Configuration.DNAGetRTExtIds("PLANT.PROCESS", out string[] extIds, out count));
            Assert.Equal(new[] { "ZZ-TT-101", "TT101", "AA-PT-102", "PT102", "MM-XV-103", "XV103" }, extIds);
            Assert.Equal(0, Configuration.DNAGetRTExtIdsSorted("PLANT.PROCESS", out extIds, out count));
            Assert.Equal(new[] { "AA-PT-102", "PT102", "MM-XV-103", "XV103", "ZZ-TT-101", "TT101" }, extIds);
            // The first sorted extended description is XV103's, even though AA-PT-102 heads the
            // sorted extended ids.
            Assert.Equal(0, Configuration.DNAGetRTExtDescriptionsSorted("PLANT.PROCESS", out descriptions, out count));
            Assert.Equal("Inlet valve position", descriptions[0]);
            // For an unknown service the call fails and the output array is null.
            Assert.NotEqual(0, Configuration.DNAGetRTIds("PLANT.NONE", out shortIds, out count));
            Assert.Null(shortIds);
        }

        [Fact]
        public void SearchPoints()
        {
            // The filters are service PROCESS, long id *REACTOR* and type AI. TT101 and PT102
            // match; XV103 has long id VALVE.INLET and a D type.
            Assert.Equal(0, Configuration.EzFindPoints("", "PROCESS", "", "*REACTOR*", "", "", "", "AI", "", out int key));
            Assert.Equal(2, Configuration.EzFindPointsSize(key));
            // Record indexes start at 0, so index 1 is PT102.
            Assert.Equal(0, Configuration.EzFindPointsRec(key, 1, out string site, out string service, out string shortId, out string longId, out _, out string desc, out _, out string type, out string units));
            Assert.Equal(("PLANT", "PROCESS", "PT102", "PRESS.REACTOR.1", "AI", "bar"), (site, service, shortId, longId, type, units));
            // Index 2 is past the two matches, so the call fails and leaves a non-empty last-error
            // text.
            Assert.NotEqual(0, Configuration.EzFindPointsRec(key, 2, out site, out service, out shortId, out longId, out _, out desc, out _, out type, out units));
            Assert.Equal(0, Configuration.EzFindPointsGetLastError(out string error));
            Assert.NotEqual("", error);
            // Once the key is removed, asking for its size gives -1.
            Assert.Equal(0, Configuration.EzFindPointsRemoveKey(key));
            Assert.Equal(-1, Configuration.EzFindPointsSize(key));

            // The constructor reloads before each test, so ref01 set here is the only one present
            // and XV103 is the single match for Area*.
            Configuration.WriteCMRecordsRefFields("PLANT.PROCESS.XV103", "Area 1", "", "", "", "", "", "", "", "", "", 1, 0);
            Assert.Equal(0, Configuration.EzSimpleFindPoints("", "", "", "", "", "", "", "", "", "Area*", "", "", "", "", "", "", "", "", "", 0, out key));
            Assert.Equal(1, Configuration.EzSimpleFindPointsSize(key));
            Assert.Equal(0, Configuration.EzSimpleFindPointsRec(key, 0, out _, out _, out shortId, out _, out _, out _, out _, out _, out _, out string ref01,
                out _, out _, out _, out _, out _, out _, out _, out _, out _, out int number));
            Assert.Equal(("XV103", "Area 1", 3), (shortId, ref01, number));
            Assert.Equal(0, Configuration.EzSimpleFindPointsRemoveKey(key));

            // The single search returns the first point's bare id, and the multi search, with room
            // for 10, returns all three.
            Assert.True(Configuration.DNACompressedPointSearch("PLANT.PROCESS", out string point));
            Assert.Equal("TT101", point);
            Assert.True(Configuration.DNACompressedMultiPointSearch("PLANT.PROCESS", out string[] points, 10, out int found));
            Assert.Equal(new[] { "TT101", "PT102", "XV103" }, points);
        }

        [Fact]
        public void SelectionDialogsPickWithoutAWindow()
        {
            // These selection calls return without showing a window: DnaSelectPoint picks the
            // first loaded point.
            Assert.Equal(0, Configuration.DnaSelectPoint(out string point));
            Assert.Equal("PLANT.PROCESS.TT101", point);
            Assert.Equal(0, Configuration.DnaSelectHistoryPoint(out string history, out point));
            Assert.Equal(0, Configuration.DnaSelectPoints(out string[] points));
            Assert.Equal(3, points.Length);
            // With the PT102 id and both flags set to 1, the result is PT102's extended id.
            Assert.Equal(0, Configuration.DnaSelectPointsEx("PLANT.PROCESS.PT102", out points, 1, 1));
            Assert.Equal(new[] { "AA-PT-102" }, points);

            // A length of 0 succeeds and returns the mapped history point. A length of 5 is too
            // small, so the call returns -2 and sets length to the size needed: the 19 characters
            // of PLANT.PROCESS.PT102 plus one.
            int length = 0;
            Assert.Equal(0, Configuration.DnaSelectHistoryPoints(out history, out points, ref length));
            Assert.Equal(new[] { "PLANT.PROCESS.PT102" }, points);
            length = 5;
            Assert.Equal(-2, Configuration.DnaSelectHistoryPoints(out history, out points, ref length));
            Assert.Equal("PLANT.PROCESS.PT102".Length + 1, length);
        }
    }
}
