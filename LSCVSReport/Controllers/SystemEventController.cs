/*
 * Serves a Web API that lists system events from two sources and lets users add manual events and
 * set their cause and note. A search request is turned into two WHERE clauses: one for the local
 * ManualSystemEvent table, and one for the ITOA event table reached through the "itoaDB"
 * connection. Each source is queried and ordered on its own, and the ITOA rows come after the
 * local ones. ITOA events are never written; their cause and note live in the LSCVSCauseITOA and
 * NoteITOA tables, keyed by event ID, and are merged in at read time. Filter text is quoted by
 * EscapeText, and operators and numbers are checked against fixed patterns before being placed in
 * SQL.
 */
using GSF.Data;
using GSF.Data.Model;
using GSF.Security;
using LSCVSReport.Model;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text.RegularExpressions;
using System.Web.Http;

namespace LSCVSReport.Controllers
{
    /// <summary>
    /// All actions are POST routes under this prefix, and each first checks the role string for its
    /// kind of access.
    /// </summary>
    [RoutePrefix("api/LSCVS/SystemEvent")]
    public class SystemEventController : ApiController
    {
        protected string PrimaryKeyField { get; set; } = "ID";
        protected string DefaultSort { get; } = "StartDate";
        /// <summary>
        /// An empty role string grants access to every caller; see GetAuthCheck.
        /// </summary>
        protected string GetRoles { get; } = "";
        protected string PostRoles { get; } = "Administrator, Engineer";
        protected string PatchRoles { get; } = "Administrator, Engineer";
        protected string DeleteRoles { get; } = "Administrator";
        /// <summary>
        /// Name of the connection settings for the local tables: ManualSystemEvent, LSCVSCauseITOA
        /// and NoteITOA.
        /// </summary>
        protected string Connection { get; } = "systemSettings";

        /// <summary>
        /// Whitelist for the operator text placed into generated SQL; CheckOperator compares
        /// trimmed, upper-cased input against it.
        /// </summary>
        private static readonly string[] s_allowedOperators = { "=", "<>", "!=", "<", ">", "<=", ">=", "LIKE", "NOT LIKE", "IN", "NOT IN" };

        /// <summary>
        /// One filter from the client. FieldName is a UI column name that the create*Filters
        /// methods map to database columns; entries with names they don't recognize add no clause.
        /// </summary>
        public class Search
        {
            public string FieldName { get; set; }
            public string SearchText { get; set; }
            /// <summary>
            /// Must match one of s_allowedOperators, or the whole search fails with an
            /// ArgumentException.
            /// </summary>
            public string Operator { get; set; }
            public string Type { get; set; }
            public bool isPivotColumn { get; set; }
        }

        /// <summary>
        /// Search request body: filters that are joined with AND, plus the UI column name to order
        /// by.
        /// </summary>
        public class PostData
        {
            public IEnumerable<Search> Searches { get; set; }
            public string OrderBy { get; set; }
            public bool Ascending { get; set; }
        }

        /// <summary>
        /// Returns local manual events followed by ITOA events; any failure, including a rejected
        /// operator or number, becomes a 500 response.
        /// </summary>
        [HttpPost, Route("Search")]
        public virtual IHttpActionResult GetSearchableList([FromBody] PostData postData)
        {
            if (!GetAuthCheck())
                return Unauthorized();

            try
            {
                IEnumerable<SystemEvent> itemList = QueryLocalRecords(postData.OrderBy, postData.Ascending, postData.Searches);

                // ITOA results are appended after the local ones, so each source keeps the order
                // its own query produced.
                itemList = itemList.Concat(QueryITOARecords(postData.OrderBy, postData.Ascending, postData.Searches));
                
                return Ok(Sort(postData.OrderBy, postData.Ascending, itemList));
            }
            catch (Exception e)
            {
                return InternalServerError(e);
            }
        }

        [HttpPost, Route("Add")]
        public virtual IHttpActionResult Post([FromBody] JObject record)
        {
            try
            {
                if (!PostAuthCheck())
                    return Unauthorized();

                using (AdoDataConnection connection = new AdoDataConnection(Connection))
                {
                    SystemEvent item = record.ToObject<SystemEvent>();
                    
                    // Records flagged as ITOA come from the external source and can't be created
                    // here.
                    if (item.IsITOA)
                        return Unauthorized();
                    
                    ManualSystemEvent manualSystemEvent = new ManualSystemEvent(item);

                    TableOperations<ManualSystemEvent> table = new TableOperations<ManualSystemEvent>(connection);
                    int pk = table.AddNewRecord(manualSystemEvent);
                    return Ok(pk);
                }
            }
            catch (Exception ex)
            {
                return InternalServerError(ex);
            }
        }

        /// <summary>
        /// Sets the LSCVS cause of one event. ITOA events get an insert or update in LSCVSCauseITOA
        /// keyed by the event ID; manual events have their Cause column updated in place. Returns 1
        /// on success.
        /// </summary>
        [HttpPost, Route("UpdateCause")]
        public virtual IHttpActionResult UpdateCause([FromBody] JObject record)
        {
            try
            {
                if (!PatchAuthCheck())
                    return Unauthorized();

                using (AdoDataConnection connection = new AdoDataConnection(Connection))
                {
                    TableOperations<LSCVSCauseITOA> itoaTable = new TableOperations<LSCVSCauseITOA>(connection);

                    SystemEvent item = record.ToObject<SystemEvent>();

                    if (item.IsITOA)
                    {
                        LSCVSCauseITOA causeInfo = itoaTable.QueryRecordWhere("ID = {0}", item.ID);

                        // No cause is stored yet for this ITOA event, so a row with the same ID is
                        // created, which QueryITOARecords later finds.
                        if (causeInfo == null)
                            itoaTable.AddNewRecord(new LSCVSCauseITOA() { ID = item.ID, Cause = item.LSCVSCause });
                        else
                        {
                            causeInfo.Cause = item.LSCVSCause;
                            itoaTable.UpdateRecord(causeInfo);
                        }

                    }
                    else
                    {
                        TableOperations<ManualSystemEvent> manSystemEventTable = new TableOperations<ManualSystemEvent>(connection);
                        ManualSystemEvent manSysEvent = manSystemEventTable.QueryRecordWhere("ID = {0}", item.ID);

                        // An ID with no manual event is answered with 401, the same as a failed
                        // role check.
                        if (manSysEvent == null)
                            return Unauthorized();

                        manSysEvent.Cause = item.LSCVSCause;
                        manSystemEventTable.UpdateRecord(manSysEvent);
                    }


                    return Ok(1);
                }
            }
            catch (Exception ex)
            {
                return InternalServerError(ex);
            }
        }

        /// <summary>
        /// Sets the note of one event. For ITOA events an empty note removes the NoteITOA row
        /// instead of storing an empty one, so reads keep the Note set by the SystemEvent
        /// constructor.
        /// </summary>
        [HttpPost, Route("UpdateNote")]
        public virtual IHttpActionResult UpdateNote([FromBody] JObject record)
        {
            try
            {
                if (!PatchAuthCheck())
                    return Unauthorized();

                using (AdoDataConnection connection = new AdoDataConnection(Connection))
                {
                    TableOperations<NoteITOA> itoaTable = new TableOperations<NoteITOA>(connection);

                    SystemEvent item = record.ToObject<SystemEvent>();

                    if (item.IsITOA)
                    {
                        NoteITOA noteInfo = itoaTable.QueryRecordWhere("ID = {0}", item.ID);

                        // A non-empty note is inserted when no row exists and replaces the stored
                        // text otherwise; an empty note deletes an existing row and does nothing
                        // when there is none.
                        if (noteInfo == null && item.Note.Length > 0)
                            itoaTable.AddNewRecord(new NoteITOA() { ID = item.ID, Note = item.Note });
                        else if(item.Note.Length > 0)
                        {
                            noteInfo.Note = item.Note;
                            itoaTable.UpdateRecord(noteInfo);
                        }
                        else if(noteInfo != null)
                        {
                            itoaTable.DeleteRecord(noteInfo);
                        }

                    }
                    else
                    {
                        TableOperations<ManualSystemEvent> manSystemEventTable = new TableOperations<ManualSystemEvent>(connection);
                        ManualSystemEvent manSysEvent = manSystemEventTable.QueryRecordWhere("ID = {0}", item.ID);

                        if (manSysEvent == null)
                            return Unauthorized();

                        // Manual events store the note directly, whether it is empty or not.
                        manSysEvent.Note = item.Note;

                        manSystemEventTable.UpdateRecord(manSysEvent);
                    }


                    return Ok(1);
                }
            }
            catch (Exception ex)
            {
                return InternalServerError(ex);
            }
        }


        /// <summary>
        /// Queries the local manual events, mapping the UI sort column to a table column and
        /// converting each row to a SystemEvent; unknown sort names fall back to StartDate.
        /// </summary>
        private IEnumerable<SystemEvent> QueryLocalRecords(string sort, bool ascending, IEnumerable<Search> filters)
        {
            string SortField = "StartDate";

            switch (sort)
            {
                case "StartTime": SortField = "StartDate";
                    break;
                case "LSCVSCause": SortField = "Cause";
                    break;
                case "Description": SortField = "Description";
                    break;
                case "Owner": SortField = "Owner";
                    break;
                case "Note": SortField = "Note";
                    break;
                case "Voltage": SortField = "Voltage";
                    break;
           }

            string whereClause = string.Join(" AND ", createLocalFilters(filters));

            using (AdoDataConnection connection = new AdoDataConnection(Connection))
            {
                if(whereClause.Length > 0)
                    return new TableOperations<ManualSystemEvent>(connection).QueryRecords($"{SortField} {(ascending ? "ASC" : "DESC")}", new RecordRestriction(whereClause)).Select(item => new SystemEvent(item));
                else
                    return new TableOperations<ManualSystemEvent>(connection).QueryRecords($"{SortField} {(ascending ? "ASC" : "DESC")}").Select(item => new SystemEvent(item));
            }
        }

        /// <summary>
        /// Builds the AND-joined conditions for ManualSystemEvent, one clause per recognized
        /// filter. The date and time filters are combined by ProcessDateTimeFilters, which always
        /// contributes at least one clause.
        /// </summary>
        private List<string> createLocalFilters(IEnumerable<Search> filters)
        {
            List<string> results = new List<string>();

            // generate whereClause from request
            results.AddRange(filters.Where(item => item.FieldName == "LSCVSCause").Select(item => ProcessCauseQuery(item.SearchText, "Cause", item.Operator)));
            results.AddRange(filters.Where(item => item.FieldName == "Description" || item.FieldName == "Owner").Select(item => ProcessStringQuery(item.SearchText, item.FieldName, item.Operator)));
            // ITOACause has no local column, so the filter compares the constant 'N/A' instead and
            // matches every local row or none. For example, LIKE with 'N*' gives 'N/A' LIKE 'N%'
            // ESCAPE '$', which is true for all rows.
            results.AddRange(filters.Where(item => item.FieldName == "ITOACause").Select(item => ProcessStringQuery(item.SearchText, "'N/A'", item.Operator, false)));
            // Empty voltage filters are dropped; others must pass CheckNumber. For example, '115'
            // with >= gives [Voltage] >= 115.
            results.AddRange(filters.Where(item => item.FieldName == "Voltage" && !string.IsNullOrWhiteSpace(item.SearchText)).Select(item => $"[Voltage] {CheckOperator(item.Operator)} {CheckNumber(item.SearchText)}"));
            results.AddRange(ProcessDateTimeFilters(filters.Where(item => item.FieldName == "StartDate" || item.FieldName == "StartTime"), "StartDate"));
            
            

            return results;
        }

        /// <summary>
        /// Reads events from the external database, then overlays any cause and note stored locally
        /// for each event ID. Sorting by LSCVSCause or Note happens in memory afterwards, because
        /// those values exist only after the overlay.
        /// </summary>
        private IEnumerable<SystemEvent> QueryITOARecords(string sort, bool ascending, IEnumerable<Search> filters)
        {
            string SortField = "SCHED_START_DATE";

            switch (sort)
            {
                case "StartTime":
                    SortField = "SCHED_START_DATE";
                    break;
                case "Description":
                    SortField = "STATION";
                    break;
                case "Voltage":
                    SortField = "VOLTAGE_LEVEL";
                    break;
                case "ITOACause":
                    SortField = "INITIATING_CAUSE_CODE";
                    break;

            }

            string whereClause = string.Join(" AND ", createITOAFilters(filters));


            List<ITOASystemEvent> rawResults;

            // The rows are materialized with ToList inside the using block, before this connection
            // is closed.
            using (AdoDataConnection itoaConnection = new AdoDataConnection("itoaDB"))
            {
                if(whereClause.Length > 0)
                    rawResults = new TableOperations<ITOASystemEvent>(itoaConnection).QueryRecords($"{SortField} {(ascending ? "ASC" : "DESC")}", new RecordRestriction(whereClause)).ToList();
                else
                    rawResults = new TableOperations<ITOASystemEvent>(itoaConnection).QueryRecords($"{SortField} {(ascending ? "ASC" : "DESC")}").ToList();
            }

            List<SystemEvent> itoaResults = new List<SystemEvent>(rawResults.Count);

            // One local connection serves all the per-event lookups; each event costs two queries,
            // one per side table.
            using (AdoDataConnection connection = new AdoDataConnection(Connection))
            {
                foreach (ITOASystemEvent itoaEvent in rawResults)
                {
                    SystemEvent newEvent = new SystemEvent(itoaEvent);

                    LSCVSCauseITOA causeInfo = new TableOperations<LSCVSCauseITOA>(connection).QueryRecordWhere("ID = {0}", newEvent.ID);

                    if (causeInfo != null)
                        newEvent.LSCVSCause = causeInfo.Cause;
                    
                    NoteITOA noteInfo = new TableOperations<NoteITOA>(connection).QueryRecordWhere("ID = {0}", newEvent.ID);

                    if (noteInfo != null)
                        newEvent.Note = noteInfo.Note;

                    itoaResults.Add(newEvent);
                }
            }


            // For these two columns the SQL order used the default SCHED_START_DATE; this replaces
            // it with ascending String.CompareTo order.
            if (sort == "Note")
                itoaResults.Sort((a,b) => a.Note.CompareTo(b.Note));

            if (sort == "LSCVSCause")
                itoaResults.Sort((a, b) => a.LSCVSCause.CompareTo(b.LSCVSCause));

            return itoaResults;
        }
        /// <summary>
        /// Builds the conditions for the ITOA table. Owner has no ITOA column, so it is compared to
        /// a quoted constant and matches all rows or none. LSCVSCause filters become an APP_ID list
        /// by looking up IDs in the local cause table.
        /// </summary>
        private List<string> createITOAFilters(IEnumerable<Search> filters)
        {
            List<string> results = new List<string>();

            // generate whereClause from request
            results.AddRange(filters.Where(item => item.FieldName == "LSCVSCause").Select(item => ProcessLSCVSCauseQuery(item.SearchText, item.Operator)));

            results.AddRange(filters.Where(item => item.FieldName == "Description").Select(item => ProcessStringQuery(item.SearchText, "STATION", item.Operator)));
            results.AddRange(filters.Where(item => item.FieldName == "ITOACause").Select(item => ProcessStringQuery(item.SearchText, "INITIATING_CAUSE_CODE", item.Operator)));
            results.AddRange(filters.Where(item => item.FieldName == "Owner").Select(item => ProcessStringQuery(item.SearchText, "'CYREVO'", item.Operator, false)));
            results.AddRange(filters.Where(item => item.FieldName == "Voltage" && !string.IsNullOrWhiteSpace(item.SearchText)).Select(item => $"[VOLTAGE_LEVEL] {CheckOperator(item.Operator)} {CheckNumber(item.SearchText)}"));
            results.AddRange(ProcessDateTimeFilters(filters.Where(item => item.FieldName == "StartDate" || item.FieldName == "StartTime"), "SCHED_START_DATE"));
            

            return results;
        }

        /// <summary>
        /// Builds one string comparison. A '*' in the text becomes the SQL wildcard '%', and empty
        /// text becomes '%' alone. The field is bracketed unless escapeField is false, which lets a
        /// quoted literal take the column's place. Example: text 'Sub*', field Description and
        /// operator LIKE give [Description] LIKE 'Sub%' ESCAPE '$'.
        /// </summary>
        private string ProcessStringQuery(string SearchText, string FieldName, string Operator, bool escapeField = true)
        {
            string escape;

            if (SearchText == string.Empty)
                escape = "%";
            else
                escape = EscapeText(SearchText).Replace("*", "%");

            escape = $"'{escape}'";

            string esc = "ESCAPE '$'";

            // The ESCAPE clause is added only for the exact text LIKE; other operators, NOT LIKE
            // included, get none.
            if (Operator != "LIKE")
                esc = "";

            return $"{(escapeField ? "[" : "")}{FieldName}{(escapeField ? "]" : "")} {CheckOperator(Operator)} {escape} {esc}";
        }

        /// <summary>
        /// Turns StartDate and StartTime filters into datetime comparisons on FieldName. A date
        /// filter takes its time from the StartTime filter with the same operator, or 00:00 if
        /// there is none. A time filter with no date of that operator is applied to today's date.
        /// Example: StartDate D and StartTime 08:30, both &gt;=, give [FieldName] &gt;= 'D 08:30'.
        /// </summary>
        private List<string> ProcessDateTimeFilters(IEnumerable<Search> filters, string FieldName)
        {
            List<string> results = new List<string>();
            List<string> operators = new List<string>();
            

            foreach(Search item in filters.Where(row => row.FieldName == "StartDate"))
            {
                string value = item.SearchText;

                string time = "00:00";

                Search timeSearch = filters.Where(row => row.FieldName == "StartTime" && row.Operator == item.Operator).FirstOrDefault();

                if (timeSearch != null)
                    time = timeSearch.SearchText;

                // Records which operators already consumed a time filter, so the second loop skips
                // those times.
                operators.Add(item.Operator);

                results.Add($"[{FieldName}] {CheckOperator(item.Operator)} '{EscapeText(value)} {EscapeText(time)}'");
            }

            foreach(Search item in filters.Where(row => row.FieldName == "StartTime" && !operators.Contains(row.Operator)))
            {
                string value = item.SearchText;

                string date = DateTime.Today.ToString("yyyy-MM-dd");

                results.Add($"[{FieldName}] {CheckOperator(item.Operator)} '{date} {EscapeText(value)}'");
            }

            // With no date or time filter at all, a fixed lower bound on the date limits the
            // result set.
            if(results.Count() < 1)
                results.Add($"[{FieldName}] > '1/1/2020 00:00'");

            return results;
        }

        /// <summary>
        /// Builds a parenthesized list from comma-separated text: existing parentheses are stripped
        /// and each item is quoted. Example: 'A,B' with IN gives [Cause] IN ('A','B'). Items are
        /// not trimmed, so 'A, B' yields ' B'.
        /// </summary>
        private string ProcessCauseQuery(string SearchText, string FieldName, string Operator)
        {
            SearchText = SearchText.Replace("(", "").Replace(")", "");

            List<string> items = SearchText.Split(',').ToList();

            items = items.Select(t => $"'{EscapeText(t)}'").ToList();

            SearchText = $"({string.Join(",", items)})";
                
            return $"[{FieldName}] {CheckOperator(Operator)} {SearchText}";
        }

        /// <summary>
        /// Translates LSCVS cause values into ITOA events. It finds the IDs stored with those
        /// causes in LSCVSCauseITOA and compares APP_ID against that list.
        /// </summary>
        private string ProcessLSCVSCauseQuery(string SearchText, string Operator)
        {
            SearchText = SearchText.Replace("(", "").Replace(")", "");

            List<string> items = SearchText.Split(',').ToList();

            List<string> pks = new List<string>();

            using (AdoDataConnection connection = new AdoDataConnection(Connection))
            {
                // Builds one numbered placeholder per item, so RetrieveData passes the cause
                // values as parameters rather than as text. Two items give IN ({0},{1}).
                string parameters = string.Join(",", items.Select((t, index) => $"{{{index}}}"));

                using (DataTable pkRows = connection.RetrieveData($"SELECT ID FROM LSCVSCauseITOA WHERE Cause IN ({parameters})", items.Cast<object>().ToArray()))
                {
                    foreach (DataRow row in pkRows.Rows)
                    {
                        int id = row.Field<int>("ID");
                        pks.Add(id.ToString());
                    }
                }

            }

            // With no matching cause the list holds -1, an ID that no record has, so it is not empty.
            SearchText = $"({(pks.Count > 0 ? string.Join(",", pks) : "-1")})";

            return $"[APP_ID] {CheckOperator(Operator)} {SearchText}";
        }

        /// <summary>
        /// Doubles single quotes so the value stays inside its SQL string literal; null stays null.
        /// </summary>
        private string EscapeText(string text) => text?.Replace("'", "''");

        /// <summary>
        /// Matching ignores case and surrounding spaces, but the operator is returned as given.
        /// Null or anything outside the whitelist throws, which the actions report as a 500.
        /// </summary>
        private string CheckOperator(string Operator)
        {
            if (!s_allowedOperators.Contains(Operator?.Trim().ToUpperInvariant()))
                throw new ArgumentException("Invalid search operator.");

            return Operator;
        }

        /// <summary>
        /// Allows only digits, dots, commas, parentheses and whitespace, so values such as 115, or
        /// (69,138) for IN, pass; empty text matches as well.
        /// </summary>
        private string CheckNumber(string SearchText)
        {
            if (!Regex.IsMatch(SearchText ?? "", @"^[0-9.,()\s]*$"))
                throw new ArgumentException("Invalid numeric search value.");

            return SearchText;
        }

        private IEnumerable<SystemEvent> Sort(string column, bool ascending, IEnumerable<SystemEvent> manualSystemEvents)
        {

            return manualSystemEvents;
        }

        /// <summary>
        /// Each check passes when its role string is empty; otherwise it asks the current principal
        /// about the whole string as given.
        /// </summary>
        protected bool GetAuthCheck() => GetRoles == string.Empty || User.IsInRole(GetRoles);
        protected bool PostAuthCheck() => PostRoles == string.Empty || User.IsInRole(PostRoles);
        protected bool PatchAuthCheck() => PatchRoles == string.Empty || User.IsInRole(PatchRoles);
        protected bool DeleteAuthCheck() => DeleteRoles == string.Empty || User.IsInRole(DeleteRoles);

    }
}
