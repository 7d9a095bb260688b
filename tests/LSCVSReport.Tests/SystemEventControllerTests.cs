/*
 * Drives the LSCVS SystemEvent API through an in-process self-hosted server, posting JSON with
 * Basic credentials whose user name decides what the caller may do. Manual events are added and
 * edited directly, while outage (ITOA) events 101–103 are expected to be present already and can
 * only have their cause and note set. Search results are checked for order, filtering by field and
 * operator, and for the refusal of bad requests.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using Newtonsoft.Json.Linq;
using Xunit;

namespace LSCVSReport.Tests
{
    public class SystemEventControllerTests
    {
        private readonly HttpClient m_client;

        public SystemEventControllerTests()
        {
            // Both database files are removed before each test so that manual events and cause or
            // note edits from earlier tests do not appear. File.Delete does not throw when a file
            // is missing.
            File.Delete("test-systemSettings.db");
            File.Delete("test-itoaDB.db");
            // The client sends requests straight to the self-host handler, so the localhost URLs
            // never reach the network.
            m_client = new HttpClient(SelfHost.CreateServer());
        }

        private HttpResponseMessage Post(string user, string action, object body)
        {
            HttpRequestMessage request = new HttpRequestMessage(HttpMethod.Post, "http://localhost/api/LSCVS/SystemEvent/" + action)
            {
                Content = new StringContent(JObject.FromObject(body).ToString(), Encoding.UTF8, "application/json")
            };

            // With a null user, no Authorization header is sent, which the refusal tests use. The
            // password is the same for every user.
            if (user != null)
                request.Headers.Authorization = new AuthenticationHeaderValue("Basic", Convert.ToBase64String(Encoding.UTF8.GetBytes(user + ":password")));

            // The test blocks on the response synchronously.
            return m_client.SendAsync(request).Result;
        }

        private JToken Result(string user, string action, object body)
        {
            HttpResponseMessage response = Post(user, action, body);
            Assert.Equal(HttpStatusCode.OK, response.StatusCode);
            // The body is returned only after a 200 status is asserted, so a refused call fails
            // the test at this point.
            return JToken.Parse(response.Content.ReadAsStringAsync().Result);
        }

        /// <summary>
        /// Add answers with the new event's ID as a bare JSON number.
        /// </summary>
        private int AddManual(string description, double voltage, string start) =>
            Result("admin", "Add", new { IsITOA = false, StartTime = start, Description = description, Owner = "ops", Voltage = voltage, LSCVSCause = "Weather", Note = "" }).Value<int>();

        private JArray Search(string orderBy, bool ascending, params object[] searches) =>
            (JArray)Result("viewer", "Search", new { Searches = searches, OrderBy = orderBy, Ascending = ascending });

        /// <summary>
        /// Matches on both ID and IsITOA, because a manual event and an outage event may carry the
        /// same ID.
        /// </summary>
        private JToken Find(int id, bool isITOA) =>
            Search("StartTime", true).Single(item => item.Value<int>("ID") == id && item.Value<bool>("IsITOA") == isITOA);

        [Fact]
        public void SearchGivesManualEventsThenOutageEventsFilteredAndSorted()
        {
            AddManual("Breaker trip West", 138, "2024-06-01T10:00:00");
            AddManual("Relay test West", 69, "2024-04-01T09:00:00");

            JArray all = Search("StartTime", true);
            // Manual events come first, April before June, and then the outage events. Manual rows
            // report "N/A" as their ITOA cause.
            Assert.Equal(new[] { "Relay test West", "Breaker trip West", "North Substation", "River Crossing", "East Tie" }, all.Select(item => item.Value<string>("Description")));
            Assert.Equal(new[] { "N/A", "N/A" }, all.Take(2).Select(item => item.Value<string>("ITOACause")));
            Assert.Equal("CYREVO", all.Last().Value<string>("Owner"));

            // "=" on Voltage matches the new 138 kV manual event and one outage event.
            JArray voltage = Search("StartTime", true, new { FieldName = "Voltage", SearchText = "138", Operator = "=" });
            Assert.Equal(new[] { "Breaker trip West", "North Substation" }, voltage.Select(item => item.Value<string>("Description")));

            // The * characters act as wildcards, and a descending sort on Description puts
            // "Relay…" before "Breaker…".
            JArray like = Search("Description", false, new { FieldName = "Description", SearchText = "*West*", Operator = "LIKE" });
            Assert.Equal(new[] { "Relay test West", "Breaker trip West" }, like.Select(item => item.Value<string>("Description")));

            JArray owner = Search("StartTime", false, new { FieldName = "Owner", SearchText = "CYREVO", Operator = "=" });
            Assert.Equal(new[] { 103, 102, 101 }, owner.Select(item => item.Value<int>("ID")));

            AddManual("Switching today", 69, DateTime.Today.AddHours(12).ToString("s"));
            // A time-only text such as "00:00" is compared as that time today, so only the event
            // set for today at noon matches.
            JArray today = Search("StartTime", true, new { FieldName = "StartTime", SearchText = "00:00", Operator = ">=" });
            Assert.Equal(new[] { "Switching today" }, today.Select(item => item.Value<string>("Description")));
        }

        [Fact]
        public void AddStoresManualEventsAndRefusesOutageEvents()
        {
            int id = AddManual("Breaker trip", 138, "2024-06-01T10:00:00");

            Assert.Equal("Breaker trip", Find(id, false).Value<string>("Description"));
            // Even the admin user cannot add an outage event.
            Assert.Equal(HttpStatusCode.Unauthorized, Post("admin", "Add", new { IsITOA = true, StartTime = "2024-06-01T10:00:00", Description = "x" }).StatusCode);
        }

        [Fact]
        public void UpdateCauseInsertsThenUpdatesOutageCauseAndUpdatesManualRow()
        {
            int id = AddManual("Breaker trip", 138, "2024-06-01T10:00:00");

            Result("engineer", "UpdateCause", new { ID = id, IsITOA = false, LSCVSCause = "Wind" });
            Assert.Equal("Wind", Find(id, false).Value<string>("LSCVSCause"));

            Result("engineer", "UpdateCause", new { ID = 101, IsITOA = true, LSCVSCause = "Storm" });
            // The first cause on outage 101 is inserted and the second replaces it, so only
            // "Lightning strike" remains.
            Result("engineer", "UpdateCause", new { ID = 101, IsITOA = true, LSCVSCause = "Lightning strike" });
            Assert.Equal("Lightning strike", Find(101, true).Value<string>("LSCVSCause"));

            // IN takes a comma-separated list, so both the manual event's "Wind" and the outage's
            // "Lightning strike" match.
            JArray byCause = Search("StartTime", true, new { FieldName = "LSCVSCause", SearchText = "Lightning strike,Wind", Operator = "IN" });
            Assert.Equal(new[] { id, 101 }, byCause.Select(item => item.Value<int>("ID")));

            // Updating a manual ID that does not exist is refused with the same 401 status as a
            // missing role.
            Assert.Equal(HttpStatusCode.Unauthorized, Post("engineer", "UpdateCause", new { ID = 999, IsITOA = false, LSCVSCause = "x" }).StatusCode);
        }

        [Fact]
        public void UpdateNoteInsertsUpdatesAndDeletesOutageNoteAndUpdatesManualRow()
        {
            int id = AddManual("Breaker trip", 138, "2024-06-01T10:00:00");

            Result("engineer", "UpdateNote", new { ID = id, IsITOA = false, Note = "checked" });
            Assert.Equal("checked", Find(id, false).Value<string>("Note"));

            Result("engineer", "UpdateNote", new { ID = 102, IsITOA = true, Note = "patrolled" });
            Assert.Equal("patrolled", Find(102, true).Value<string>("Note"));
            Result("engineer", "UpdateNote", new { ID = 102, IsITOA = true, Note = "repaired" });
            Assert.Equal("repaired", Find(102, true).Value<string>("Note"));
            // An empty note removes the outage note, and the event then reports "" rather than a
            // missing field.
            Result("engineer", "UpdateNote", new { ID = 102, IsITOA = true, Note = "" });
            Assert.Equal("", Find(102, true).Value<string>("Note"));
        }

        [Fact]
        public void CallersWithoutTheRoleAndBadSearchesAreRefused()
        {
            object manual = new { ID = 1, IsITOA = false, StartTime = "2024-06-01T10:00:00", Description = "x", LSCVSCause = "x", Note = "x" };

            // A viewer may search but may not add or update, and a caller without credentials is
            // refused everything.
            Assert.Equal(HttpStatusCode.Unauthorized, Post("viewer", "Add", manual).StatusCode);
            Assert.Equal(HttpStatusCode.Unauthorized, Post(null, "Add", manual).StatusCode);
            Assert.Equal(HttpStatusCode.Unauthorized, Post("viewer", "UpdateCause", manual).StatusCode);
            Assert.Equal(HttpStatusCode.Unauthorized, Post(null, "UpdateNote", manual).StatusCode);

            // An operator outside the accepted set, or a Voltage value that is not a number, makes
            // Search fail with a 500 error.
            Assert.Equal(HttpStatusCode.InternalServerError, Post("viewer", "Search", new { Searches = new[] { new { FieldName = "Description", SearchText = "x", Operator = "; DROP TABLE NoteITOA" } }, OrderBy = "StartTime", Ascending = true }).StatusCode);
            Assert.Equal(HttpStatusCode.InternalServerError, Post("viewer", "Search", new { Searches = new[] { new { FieldName = "Voltage", SearchText = "1 OR 1=1", Operator = "=" } }, OrderBy = "StartTime", Ascending = true }).StatusCode);
        }
    }
}
