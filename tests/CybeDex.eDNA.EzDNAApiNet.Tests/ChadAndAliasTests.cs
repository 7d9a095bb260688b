/*
 * Runs CHaD hierarchy calls and alias calls against the site that StandIn.Load sets up. xUnit
 * builds a new instance for each test, so the constructor loads the site before every test. Nearly
 * every call returns 0 on success and hands its results back through out parameters. A query
 * returns a key. Its records are then read by zero-based index through the matching Size and Rec
 * calls, and the key is released with the matching RemoveKey call. The array forms of the queries
 * return names directly and take no key.
 */
using Xunit;

namespace CybeDex.eDNA.EzDNAApiNet.Tests
{
    public class ChadAndAliasTests
    {
        /// <summary>
        /// This is the same URL as the chadserver entry given to Load, so the first test can
        /// compare the URL it reads back against it.
        /// </summary>
        private const string Url = "http://127.0.0.1:8080/chad";

        public ChadAndAliasTests()
        {
            // Each string is one pipe-separated record whose first field names its kind. The later
            // asserts show what the TT101 fields hold: value 71.25, time 1717236000, status code
            // 67, units degC and description "Reactor temperature".
            StandIn.Load(StandIn.Site,
                "chadserver|http://127.0.0.1:8080/chad",
                "clientuser|engineer",
                "point|PLANT.PROCESS.TT101|A|71.25|1717236000|67|degC|Reactor temperature|TEMP.REACTOR.1|TT-101",
                "point|PLANT.PROCESS.PT102|A|12.8|1717236005|3|bar|Reactor pressure|PRESS.REACTOR.1|PT-102");
        }

        [Fact]
        public void ServerUrlSetupAndReferenceSplitting()
        {
            // The URL read back after resolving is expected to be the chadserver entry from the
            // constructor.
            Assert.Equal(0, CHaD.EzChadResolveServerUrl());
            Assert.Equal(0, CHaD.EzChadGetServerUrl(out string url));
            Assert.Equal(Url, url);
            Assert.Equal(0, CHaD.EzChadSetServerUrlIpPort("127.0.0.1", "8081"));
            CHaD.EzChadGetServerUrl(out url);
            Assert.Equal("http://127.0.0.1:8081/", url);
            // -1 is expected for a port that contains a letter, and for 123456, which is above
            // 65535, the largest TCP port.
            Assert.Equal(-1, CHaD.EzChadSetServerUrlIpPort("127.0.0.1", "80a"));
            Assert.Equal(-1, CHaD.EzChadSetServerUrlIpPort("127.0.0.1", "123456"));
            // Loading the server makes it report connected (1), and unloading makes it report 0.
            Assert.Equal(0, CHaD.EzChadLoadServer());
            Assert.Equal(1, CHaD.EzChadIsServerConnected());
            Assert.Equal(0, CHaD.EzChadUnloadServer());
            Assert.Equal(0, CHaD.EzChadIsServerConnected());

            // A reference splits as control:instance.attribute, and the instance keeps its
            // slashes. For example, "Panel:Plant/Reactor1.Temperature" gives Panel, Plant/Reactor1
            // and Temperature.
            Assert.Equal(0, CHaD.EzChadSplitReference("Panel:Plant/Reactor1.Temperature", out string control, out string instance, out string attribute));
            Assert.Equal(("Panel", "Plant/Reactor1", "Temperature"), (control, instance, attribute));
            // A path without a '.' fails to split, and both outputs come back as empty strings,
            // not null.
            Assert.NotEqual(0, CHaD.EzChadSplitInstAttribPath("NoAttribute", out instance, out attribute));
            Assert.Equal(("", ""), (instance, attribute));
            Assert.Equal(0, CHaD.EzChadSetEffectiveDate(new System.DateTime(2024, 6, 1)));
        }

        [Fact]
        public void BuildBrowseAndDeleteTheHierarchy()
        {
            // A root class is added with an empty parent name and parent id -1. Each add returns
            // the new item's id, and later calls pass that id together with the item's name.
            Assert.Equal(0, CHaD.AddChadClass(Url, "CHAD1", "", -1, "Equipment", out int equipment));
            Assert.Equal(0, CHaD.AddChadClass(Url, "CHAD1", "Equipment", equipment, "Reactor", out int reactor));
            // Tag is declared on Equipment and Temperature on Reactor. The class-attribute query
            // further down lists Tag under Reactor as inherited.
            Assert.Equal(0, CHaD.AddChadClassAttribute(Url, "CHAD1", "Equipment", equipment, "Tag", "string", 0, 0, "", out int tag));
            Assert.Equal(0, CHaD.AddChadClassAttribute(Url, "CHAD1", "Reactor", reactor, "Temperature", "point", 0, 0, "", out int temperature));
            Assert.Equal(0, CHaD.AddChadInstance(Url, "CHAD1", "", -1, "Equipment", equipment, "Plant", out int plant));
            Assert.Equal(0, CHaD.AddChadInstance(Url, "CHAD1", "Plant", plant, "Reactor", reactor, "Reactor1", out int reactor1));
            Assert.Equal(0, CHaD.AddChadInstance(Url, "CHAD1", "Plant", plant, "Reactor", reactor, "Reactor2", out int reactor2));
            // The value of a point-type attribute is a point name, with eDNA as its source. Tag
            // holds a plain string and has an empty source.
            Assert.Equal(0, CHaD.AddChadInstanceAttribVal(Url, "CHAD1", "Plant", "Reactor1", reactor1, "Temperature", temperature, "PLANT.PROCESS.TT101", 0, "eDNA"));
            Assert.Equal(0, CHaD.AddChadInstanceAttribVal(Url, "CHAD1", "Plant", "Reactor1", reactor1, "Tag", tag, "R-1", 0, ""));
            // Adding under an unknown parent fails. GetLastChadError then returns 0 itself and
            // gives the message for that failure.
            Assert.NotEqual(0, CHaD.AddChadInstance(Url, "CHAD1", "Nowhere", -1, "Reactor", reactor, "Reactor3", out _));
            Assert.Equal(0, CHaD.GetLastChadError(out string error));
            Assert.Equal("No such parent instance", error);

            // This takes a key and releases it at once, so the same key can be handed out again in
            // the check below.
            Assert.Equal(0, CHaD.GetInstanceByClass(Url, "Reactor", reactor, out int first));
            Assert.Equal(0, CHaD.GetChadInstanceRemoveKey(first));
            // The array forms return the names directly, with Reactor1 first and Reactor2 second.
            Assert.Equal(0, CHaD.GetInstanceByParent(Url, "Plant", plant, out string[] instances));
            Assert.Equal(new[] { "Reactor1", "Reactor2" }, instances);
            Assert.Equal(0, CHaD.GetInstanceByClass(Url, "Reactor", reactor, out instances));
            Assert.Equal(new[] { "Reactor1", "Reactor2" }, instances);
            // The array forms release their result sets, so the next query is given the same key.
            Assert.Equal(0, CHaD.GetInstanceByClass(Url, "Reactor", reactor, out int key));
            Assert.Equal(first, key);
            Assert.Equal(2, CHaD.GetChadInstanceSize(key));
            // Index 1 of the two records is Reactor2. Its path is built as parent/name, and its id
            // is the one returned when it was added.
            Assert.Equal(0, CHaD.GetChadInstanceRec(key, 1, out _, out string parent, out _, out string cls, out _, out string path, out string name, out int id));
            Assert.Equal(("Plant", "Reactor", "Plant/Reactor2", "Reactor2", reactor2), (parent, cls, path, name, id));
            Assert.Equal(0, CHaD.GetChadInstanceRemoveKey(key));
            // Exactly one Reactor has the Tag value R-1.
            Assert.Equal(0, CHaD.GetChadInstanceByAttributeValue(Url, "Reactor", "Tag", "R-1", out key));
            Assert.Equal(1, CHaD.GetChadInstanceSize(key));

            // Selecting Reactor1 by parent and name, with an empty attribute name and id -1, gives
            // two records: one for Temperature and one for Tag.
            Assert.Equal(0, CHaD.EzChadGetInstAttribute(CHaD.AttributeParameterType.GetValue, true, "", "Plant", "Reactor1", reactor1, "", -1, "", out key));
            Assert.Equal(2, CHaD.EzChadGetInstAttributeSize(key));
            // Record 0 is Temperature. Because its value names a point loaded by the constructor,
            // the record also carries that point's data: 71.25 at 1717236000, status text HIGH for
            // code 67, and its description and units. The final result is 0.
            Assert.Equal(0, CHaD.EzChadGetInstAttributeRec(key, 0, out _, out _, out _, out _, out _, out string attribute, out _, out path, out _, out _,
                out string value, out string source, out string pointText, out double pointValue, out _, out int time, out string status, out ushort statusCode,
                out string description, out string units, out int result));
            Assert.Equal(("Temperature", "Plant/Reactor1.Temperature", "PLANT.PROCESS.TT101", "eDNA", 71.25, 1717236000, "HIGH", (ushort)67, "Reactor temperature", "degC", 0),
                (attribute, path, value, source, pointValue, time, status, statusCode, description, units, result));
            // This selects by the full path "Plant/Reactor1.Tag" instead of the separate names.
            // Record 0 is then Tag, holding R-1.
            Assert.Equal(0, CHaD.EzChadGetInstAttribute(CHaD.AttributeParameterType.GetValue, true, "", "", "", -1, "", -1, "Plant/Reactor1.Tag", out key));
            Assert.Equal(0, CHaD.EzChadGetInstAttributeRecBase(key, 0, out _, out _, out _, out _, out _, out attribute, out _, out _, out _, out _, out value, out _, out result));
            Assert.Equal(("Tag", "R-1"), (attribute, value));
            // Tag does not name a point. The point-data form of the record still returns 0 itself,
            // but it sets its result to DNACLIENT_NONAME.
            Assert.Equal(0, CHaD.EzChadGetInstAttributeRecPtData(key, 0, out _, out _, out _, out _, out _, out _, out _, out _, out result));
            Assert.Equal((int)DNAClientReturnStatus.DNACLIENT_NONAME, result);

            // Of Reactor's two class attributes, index 1 is Tag, and it is flagged 1 as inherited.
            Assert.Equal(0, CHaD.GetChadClassAttribute(Url, "CHAD1", "Reactor", reactor, out key));
            Assert.Equal(2, CHaD.GetChadClassAttributeSize(key));
            Assert.Equal(0, CHaD.GetChadClassAttributeRec(key, 1, out _, out _, out _, out attribute, out _, out _, out int inherited, out _, out _, out _));
            Assert.Equal(("Tag", 1), (attribute, inherited));
            // Queried with Equipment and its id, record 0 is Reactor, whose parent reads back as
            // Equipment.
            Assert.Equal(0, CHaD.GetChadClass(Url, 0, "CHAD1", "Equipment", equipment, "", -1, out key));
            Assert.Equal(0, CHaD.GetChadClassRec(key, 0, out _, out parent, out _, out cls, out id));
            Assert.Equal(("Equipment", "Reactor", reactor), (parent, cls, id));

            // After the update, the instance is found by its new Tag value and no longer needs the
            // old one.
            Assert.Equal(0, CHaD.UpdateChadInstanceAttribVal(Url, "CHAD1", "Plant", "Reactor1", reactor1, "Tag", tag, "R-100", 0, ""));
            Assert.Equal(0, CHaD.GetChadInstanceByAttributeValue(Url, "Reactor", "Tag", "R-100", out key));
            Assert.Equal(1, CHaD.GetChadInstanceSize(key));
            Assert.Equal(0, CHaD.DeleteChadInstanceAttribVal(Url, "CHAD1", "Plant", "Reactor1", reactor1, "Tag", tag));
            // Deleting Reactor is refused here, while Reactor1, Reactor2 and its Temperature
            // attribute still exist. It is accepted below, once all three are deleted.
            Assert.NotEqual(0, CHaD.DeleteChadClass(Url, "CHAD1", "Reactor", reactor));
            Assert.Equal(0, CHaD.DeleteChadInstance(Url, "CHAD1", "Plant", "Reactor2", reactor2));
            Assert.Equal(0, CHaD.DeleteChadInstance(Url, "CHAD1", "Plant", "Reactor1", reactor1));
            Assert.Equal(0, CHaD.DeleteChadClassAttribute(Url, "CHAD1", "Reactor", reactor, "Temperature", temperature));
            Assert.Equal(0, CHaD.DeleteChadClass(Url, "CHAD1", "Reactor", reactor));
            // With no child left under Plant, the array form gives null, not an empty array.
            Assert.Equal(0, CHaD.GetInstanceByParent(Url, "Plant", plant, out instances));
            Assert.Null(instances);
        }

        [Fact]
        public void DataPointsAndEdnaPointQueries()
        {
            // Return codes are not checked here. This makes Reactor a root class and Reactor1 a
            // root instance of it.
            CHaD.AddChadClass(Url, "CHAD1", "", -1, "Reactor", out int reactor);
            CHaD.AddChadInstance(Url, "CHAD1", "", -1, "Reactor", reactor, "Reactor1", out int reactor1);
            // PT102, which the constructor loaded, is accepted as an eDNA point.
            // PLANT.PROCESS.NONE, which it did not load, is refused.
            Assert.Equal(0, CHaD.AddChadeDnaDataPoint(Url, "CHAD1", "PLANT.PROCESS.PT102", "PT102", "Reactor pressure", out int pressure));
            Assert.NotEqual(0, CHaD.AddChadeDnaDataPoint(Url, "CHAD1", "PLANT.PROCESS.NONE", "NONE", "", out _));
            // LAB.SAMPLE.1 is accepted even though no such point was loaded. Its source is LAB.
            Assert.Equal(0, CHaD.AddChadDataPoint(Url, "CHAD1", "LAB", "LAB.SAMPLE.1", "S1", "Lab sample", out int sample));
            // This links the pressure point to Reactor1, and the GetInstance query below relies on
            // that link.
            Assert.Equal(0, CHaD.AddChadInstanceDataPoint(Url, "CHAD1", reactor1, pressure));

            // Querying with GetInstance and Reactor1's name and id lists the points linked to it.
            // That is the one pressure point, with eDNA as both its source and its type.
            Assert.Equal(0, CHaD.EzChadGetPoint(CHaD.PointParameterType.GetInstance, "", "", "Reactor1", reactor1, "", "", "", "", "", "", out int key));
            Assert.Equal(1, CHaD.EzChadGetPointSize(key));
            Assert.Equal(0, CHaD.EzChadGetPointRec(key, 0, out _, out string point, out _, out int id, out string cls, out _, out _, out _, out string path, out string source, out string type));
            Assert.Equal(("PLANT.PROCESS.PT102", pressure, "Reactor", "Reactor1", "eDNA", "eDNA"), (point, id, cls, path, source, type));
            // With "Lab*" in one of the filters, record 0 is the LAB point, with the id returned
            // when it was added.
            Assert.Equal(0, CHaD.GetChadPoint(Url, 2, "", "", "", -1, "", "", "", "Lab*", "", out key));
            Assert.Equal(0, CHaD.GetChadPointRec(key, 0, out _, out point, out _, out id, out _, out _, out _, out _, out _, out source));
            Assert.Equal(("LAB.SAMPLE.1", sample, "LAB"), (point, id, source));
            // After unlinking, the same query still returns 0, but its key holds no records.
            Assert.Equal(0, CHaD.DeleteChadInstanceDataPoint(Url, "CHAD1", reactor1, pressure));
            Assert.Equal(0, CHaD.EzChadGetPoint(CHaD.PointParameterType.GetInstance, "", "", "Reactor1", reactor1, "", "", "", "", "", "", out key));
            Assert.Equal(0, CHaD.EzChadGetPointSize(key));

            // One record is expected: PT102, with units bar and id 2. The key is then released.
            Assert.Equal(0, CHaD.GetDnaPoints(Url, "", "PROCESS", "", "*REACTOR*", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", 0, 1, 10, out key));
            Assert.Equal(1, CHaD.GetDnaPointsSize(key));
            Assert.Equal(0, CHaD.GetDnaPointsRec(key, 0, out _, out _, out string shortId, out _, out _, out _, out _, out _, out string unit,
                out _, out _, out _, out _, out _, out _, out _, out _, out _, out _, out id));
            Assert.Equal(("PT102", "bar", 2), (shortId, unit, id));
            Assert.Equal(0, CHaD.GetDnaPointsRemoveKey(key));
            // This form returns only a count, and it counts both loaded points.
            Assert.Equal(0, CHaD.SearchDnaPoint(Url, "PLANT", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", 0, out int total));
            Assert.Equal(2, total);
        }

        [Fact]
        public void AliasesAndTheirHistory()
        {
            Assert.Equal(0, Alias.EzAliasSetServerUrlIpPort("127.0.0.1", "8082"));
            Assert.Equal(-1, Alias.EzAliasSetServerUrlIpPort("127.0.0.1", "+80"));
            Assert.Equal(0, Alias.EzAliasGetServerUrl(out string url));
            Assert.Equal("http://127.0.0.1:8082/", url);
            Assert.Equal(0, Alias.EzAliasLoadServer());

            // A second add with the same alias name is refused, even for another point. The error
            // text then reads "The alias exists".
            Assert.Equal(0, Alias.AddAlias(url, "ALIAS1", 1, "ReactorTemp", "PLANT.PROCESS.TT101", 1, "first", out int id));
            Assert.NotEqual(0, Alias.AddAlias(url, "ALIAS1", 1, "ReactorTemp", "PLANT.PROCESS.PT102", 1, "", out _));
            Assert.Equal(0, Alias.GetLastAliasError(out string error));
            Assert.Equal("The alias exists", error);
            // The update changes the status from 1 to 2 and sets the note "moved".
            Assert.Equal(0, Alias.UpdateAlias(url, "ALIAS1", 1, "ReactorTemp", id, "PLANT.PROCESS.TT101", 2, "moved"));

            // "Reactor*" matches ReactorTemp, and the record shows the updated status 2.
            Assert.Equal(0, Alias.GetAlias(url, "ALIAS1", -1, "Reactor*", 0, out int key));
            Assert.Equal(1, Alias.GetAliasSize(key));
            Assert.Equal(0, Alias.GetAliasRec(key, 0, out _, out int type, out string name, out int aliasId, out string orig, out int status, out _));
            Assert.Equal((1, "ReactorTemp", id, "PLANT.PROCESS.TT101", 2), (type, name, aliasId, orig, status));
            Assert.Equal(0, Alias.GetAliasRemoveKey(key));

            // The point's history holds two records, one for the add and one for the update.
            // Record 1 is the update, made by the client user "engineer" that the constructor
            // loaded.
            Assert.Equal(0, Alias.GetAliasHistory(url, "ALIAS1", 1, "PLANT.PROCESS.TT101", out key));
            Assert.Equal(2, Alias.GetAliasHistorySize(key));
            Assert.Equal(0, Alias.GetAliasHistoryRec(key, 1, out _, out _, out name, out _, out _, out status, out string notes, out string time, out int utc, out string by));
            Assert.Equal(("ReactorTemp", 2, "moved", "engineer"), (name, status, notes, by));
            // The time text must equal Utility.UTCToString of the record's utc value.
            Assert.Equal(Utility.UTCToString(utc), time);

            // Deleting the same alias twice: the second call fails because the alias is already
            // gone.
            Assert.Equal(0, Alias.DeleteAlias(url, "ALIAS1", 1, "ReactorTemp", id));
            Assert.NotEqual(0, Alias.DeleteAlias(url, "ALIAS1", 1, "ReactorTemp", id));
        }
    }
}
