/*
 * Exposes the native ezDNAapi.dll library to managed code for evaluating expressions and for
 * computing statistics, value searches and time-in-condition figures over points. Some native
 * imports are public as declared. The others are private and are reached through public overloads
 * that take DateTime values, turn each into text with History.FormatTimeToString and forward the
 * text. The expression wrappers fill a StringBuilder of capacity 1024 and return the native
 * status, handing back trimmed text only when that status is zero. The Find wrappers read a
 * returned string containing a colon as a timestamp and parse it back with
 * History.FormatTimeToDateTime; any other string is reported as error text.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace CybeDex.eDNA.EzDNAApiNet
{
    /// <summary>
    /// The class holds no fields, so every member is a stateless static call, and the shown code
    /// imposes no order between calls.
    /// </summary>
    public static class Equation
    {

        /// <summary>
        /// This import is private and is reached only through the public DnaGetStringExpression
        /// overload below, which supplies the buffer and its size and trims the text. The differing
        /// parameter lists let the two overloads share a name.
        /// </summary>
        [DllImport("ezDNAapi.dll")]
        private static extern int DnaGetStringExpression(string szExp, StringBuilder sbResult, int count);

        /// <summary>
        /// This import is public and unwrapped, so the caller receives the native status directly
        /// and must check it before trusting dResult.
        /// </summary>
        [DllImport("ezDNAapi.dll")]
        public static extern int DnaGetDoubleExpression(string szExp, out double dResult);

        /// <summary>
        /// Evaluates code to both a double and its text, through its own native export.
        /// </summary>
        [DllImport("ezDNAapi.dll")]
        private static extern int DnaGetCodeExpression(string szCode, out double dResult, StringBuilder sbResult, int count);

        /// <summary>
        /// The value comes back as the return value itself, with no separate status value to
        /// inspect.
        /// </summary>
        [DllImport("ezDNAapi.dll")]
        public static extern double DnaAbsPtVal(string strPointID);

        /// <summary>
        /// All nineteen extra point IDs default to null, so callers pass only the IDs they have.
        /// For example, DnaAvg("A", "B") sends "A", "B" and eighteen nulls.
        /// </summary>
        [DllImport("ezDNAapi.dll")]
        public static extern double DnaAvg(string strPointID, string strPointID2 = null, string strPointID3 = null, string strPointID4 = null, string strPointID5 = null, string strPointID6 = null, string strPointID7 = null, string strPointID8 = null, string strPointID9 = null, string strPointID10 = null, string strPointID11 = null, string strPointID12 = null, string strPointID13 = null, string strPointID14 = null, string strPointID15 = null, string strPointID16 = null, string strPointID17 = null, string strPointID18 = null, string strPointID19 = null, string strPointID20 = null);

        /// <summary>
        /// This import takes the same argument shape as DnaAvg: one required point ID followed by
        /// nineteen optional IDs that default to null.
        /// </summary>
        [DllImport("ezDNAapi.dll")]
        public static extern double DnaMax(string strPointID, string strPointID2 = null, string strPointID3 = null, string strPointID4 = null, string strPointID5 = null, string strPointID6 = null, string strPointID7 = null, string strPointID8 = null, string strPointID9 = null, string strPointID10 = null, string strPointID11 = null, string strPointID12 = null, string strPointID13 = null, string strPointID14 = null, string strPointID15 = null, string strPointID16 = null, string strPointID17 = null, string strPointID18 = null, string strPointID19 = null, string strPointID20 = null);

        /// <summary>
        /// This import also takes the same argument shape as DnaAvg, with nineteen trailing IDs
        /// that default to null.
        /// </summary>
        [DllImport("ezDNAapi.dll")]
        public static extern double DnaMin(string strPointID, string strPointID2 = null, string strPointID3 = null, string strPointID4 = null, string strPointID5 = null, string strPointID6 = null, string strPointID7 = null, string strPointID8 = null, string strPointID9 = null, string strPointID10 = null, string strPointID11 = null, string strPointID12 = null, string strPointID13 = null, string strPointID14 = null, string strPointID15 = null, string strPointID16 = null, string strPointID17 = null, string strPointID18 = null, string strPointID19 = null, string strPointID20 = null);

        /// <summary>
        /// This import is private and is reached through the DateTime overload, which forwards
        /// strPeriod and dPctGood unchanged, defaults included.
        /// </summary>
        [DllImport("ezDNAapi.dll")]
        private static extern double DnaStDev(string strPointID, string strStartTime, string strEndTime, string strPeriod = null, double dPctGood = 0);

        /// <summary>
        /// This import is private and is reached through the DateTime overload, which forwards
        /// strPeriod unchanged.
        /// </summary>
        [DllImport("ezDNAapi.dll")]
        private static extern double DnaPctGood(string strPointID, string strStartTime, string strEndTime, string strPeriod = null);

        /// <summary>
        /// The count is passed separately because unused values default to 0 rather than null, so
        /// the list alone cannot show how many values are real. For example, DnaAvgDbl(2, 4.0, 6.0)
        /// sends 2, then 4.0 and 6.0, then eighteen zeros.
        /// </summary>
        [DllImport("ezDNAapi.dll")]
        public static extern double DnaAvgDbl(int nNumbersPassed, double dValue, double dValue2 = 0, double dValue3 = 0, double dValue4 = 0, double dValue5 = 0, double dValue6 = 0, double dValue7 = 0, double dValue8 = 0, double dValue9 = 0, double dValue10 = 0, double dValue11 = 0, double dValue12 = 0, double dValue13 = 0, double dValue14 = 0, double dValue15 = 0, double dValue16 = 0, double dValue17 = 0, double dValue18 = 0, double dValue19 = 0, double dValue20 = 0);

        /// <summary>
        /// Like DnaAvgDbl, this import needs nNumbersPassed to tell the supplied values apart from
        /// the zero defaults that fill the remaining slots.
        /// </summary>
        [DllImport("ezDNAapi.dll")]
        public static extern double DnaMaxDbl(int nNumbersPassed, double dValue, double dValue2 = 0, double dValue3 = 0, double dValue4 = 0, double dValue5 = 0, double dValue6 = 0, double dValue7 = 0, double dValue8 = 0, double dValue9 = 0, double dValue10 = 0, double dValue11 = 0, double dValue12 = 0, double dValue13 = 0, double dValue14 = 0, double dValue15 = 0, double dValue16 = 0, double dValue17 = 0, double dValue18 = 0, double dValue19 = 0, double dValue20 = 0);

        /// <summary>
        /// This import takes the same count-plus-values shape as DnaAvgDbl.
        /// </summary>
        [DllImport("ezDNAapi.dll")]
        public static extern double DnaMinDbl(int nNumbersPassed, double dValue, double dValue2 = 0, double dValue3 = 0, double dValue4 = 0, double dValue5 = 0, double dValue6 = 0, double dValue7 = 0, double dValue8 = 0, double dValue9 = 0, double dValue10 = 0, double dValue11 = 0, double dValue12 = 0, double dValue13 = 0, double dValue14 = 0, double dValue15 = 0, double dValue16 = 0, double dValue17 = 0, double dValue18 = 0, double dValue19 = 0, double dValue20 = 0);

        /// <summary>
        /// The int result is returned exactly as the native call produces it; this class adds no
        /// wrapper to convert it to bool.
        /// </summary>
        [DllImport("ezDNAapi.dll")]
        public static extern int DnaIsBadVal(string strPointID);

        [DllImport("ezDNAapi.dll")]
        public static extern string DnaDigText(string strPointID);

        /// <summary>
        /// This import is private; the DateTime overload converts both times to text and forwards
        /// nPercent unchanged.
        /// </summary>
        [DllImport("ezDNAapi.dll")]
        private static extern double DnaEventCount(string strPoint, string strStartTime, string strEndTime, int nPercent = 0);

        /// <summary>
        /// The private Find imports all return a single string. Their DateTime wrappers decide
        /// whether that string is a timestamp or an error message.
        /// </summary>
        [DllImport("ezDNAapi.dll")]
        private static extern string DnaFindGE(string strPoint, string strStartTime, string strEndTime, double dSearchValue);

        [DllImport("ezDNAapi.dll")]
        private static extern string DnaFindGT(string strPoint, string strStartTime, string strEndTime, double dSearchValue);

        [DllImport("ezDNAapi.dll")]
        private static extern string DnaFindLE(string strPoint, string strStartTime, string strEndTime, double dSearchValue);

        [DllImport("ezDNAapi.dll")]
        private static extern string DnaFindLT(string strPoint, string strStartTime, string strEndTime, double dSearchValue);

        /// <summary>
        /// The NE and EQ searches also take strDigText, which their wrappers forward unchanged.
        /// </summary>
        [DllImport("ezDNAapi.dll")]
        private static extern string DnaFindNE(string strPoint, string strStartTime, string strEndTime, double dSearchValue, string strDigText);

        [DllImport("ezDNAapi.dll")]
        private static extern string DnaFindEQ(string strPoint, string strStartTime, string strEndTime, double dSearchValue, string strDigText);

        /// <summary>
        /// This import's result is read differently from the Find imports: its wrapper treats any
        /// non-empty string as a time.
        /// </summary>
        [DllImport("ezDNAapi.dll")]
        private static extern string DnaPrevEvent(string strPoint, string strStartTime, string strEndTime);

        [DllImport("ezDNAapi.dll")]
        private static extern double DnaTagAvg(string strPointID, string strStartTime, string strEndTime);

        [DllImport("ezDNAapi.dll")]
        private static extern double DnaTagMax(string strPoint, string strStartTime, string strEndTime);

        [DllImport("ezDNAapi.dll")]
        private static extern double DnaTagMin(string strPoint, string strStartTime, string strEndTime);

        /// <summary>
        /// The wrapper never relies on this null default. When no time is given, it passes an empty
        /// string instead.
        /// </summary>
        [DllImport("ezDNAapi.dll")]
        private static extern double DnaTagVal(string strPoint, string strTime = null);

        /// <summary>
        /// The Time imports return int, and their public wrappers widen it to long without changing
        /// the value.
        /// </summary>
        [DllImport("ezDNAapi.dll")]
        private static extern int DnaTimeEq(string strPoint, string strStartTime, string strEndTime, double dSearchValue, string strDigText = null);

        [DllImport("ezDNAapi.dll")]
        private static extern int DnaTimeGE(string strPoint, string strStartTime, string strEndTime, double dSearchValue);

        [DllImport("ezDNAapi.dll")]
        private static extern int DnaTimeGT(string strPoint, string strStartTime, string strEndTime, double dSearchValue);

        [DllImport("ezDNAapi.dll")]
        private static extern int DnaTimeLE(string strPoint, string strStartTime, string strEndTime, double dSearchValue);

        [DllImport("ezDNAapi.dll")]
        private static extern int DnaTimeLT(string strPoint, string strStartTime, string strEndTime, double dSearchValue);

        /// <summary>
        /// This overload is the public entry for string evaluation. It owns the buffer, so callers
        /// deal only with a plain string and the native status.
        /// </summary>
        static public int DnaGetStringExpression(string szExp, out string strResult)
        {
            // The size is fixed, so one call holds at most 1024 characters of result.
            const int knBuffer = 1024;
            var buffer = new StringBuilder(knBuffer);
            int nResult = DnaGetStringExpression(szExp, buffer, buffer.Capacity + 1);
            // On success, TrimEnd strips trailing null characters and Trim then strips surrounding
            // whitespace, so "  42.5 " followed by nulls becomes "42.5". On a nonzero status, the
            // caller receives "" rather than whatever the buffer holds.
            strResult = nResult == 0 ? buffer.ToString().TrimEnd('\0').Trim() : "";
            return nResult;
        }

        /// <summary>
        /// This overload pairs the numeric and text results of one native evaluation. Both out
        /// values are set from the native output only when the status is zero.
        /// </summary>
        static public int DnaGetCodeExpression(string szCode, out double dResult, out string strResult)
        {
            const int knBuffer = 1024;
            var buffer = new StringBuilder(knBuffer);
            double dInternalResult = 0;
            // The native call writes into a local rather than the caller's out parameter, so a
            // failed call cannot leave a partial number in dResult.
            int nResult = DnaGetCodeExpression(szCode, out dInternalResult, buffer, buffer.Capacity + 1);

            if (nResult == 0)
            {
                strResult = buffer.ToString().TrimEnd('\0').Trim();
                dResult = dInternalResult;
            }
            else
            {
                // On failure both outputs are reset to "" and 0, so callers must test the returned
                // status to tell a real zero from a failure.
                strResult = "";
                dResult = 0;
            }

            return nResult;
        }

        /// <summary>
        /// The pattern is the same for every DateTime overload here: each time is formatted by
        /// History.FormatTimeToString and passed to the private string-based import of the same
        /// name.
        /// </summary>
        static public double DnaStDev(string strPointID, DateTime dtStartTime, DateTime dtEndTime, string strPeriod = null, double dPctGood = 0)
        {
            return DnaStDev(strPointID, History.FormatTimeToString(dtStartTime), History.FormatTimeToString(dtEndTime), strPeriod, dPctGood);
        }

        static public double DnaPctGood(string strPointID, DateTime dtStartTime, DateTime dtEndTime, string strPeriod = null)
        {
            return DnaPctGood(strPointID, History.FormatTimeToString(dtStartTime), History.FormatTimeToString(dtEndTime), strPeriod);
        }

        static public double DnaEventCount(string strPointID, DateTime dtStart, DateTime dtEnd, int nPercent = 0)
        {
            return DnaEventCount(strPointID, History.FormatTimeToString(dtStart), History.FormatTimeToString(dtEnd), nPercent);
        }

        /// <summary>
        /// The return value is the parsed time when strError is empty. Otherwise it is
        /// DateTime.MinValue, and strError holds the native text.
        /// </summary>
        static public DateTime DnaFindGE(string strPointID, DateTime dtStart, DateTime dtEnd, double dSearchValue, out string strError)
        {
            var strTemp = DnaFindGE(strPointID, History.FormatTimeToString(dtStart), History.FormatTimeToString(dtEnd), dSearchValue);

            // A colon is taken as the sign of a time string. A returned string without one, such
            // as a plain message, goes to strError instead of being parsed.
            if (strTemp.Contains(":"))
            {
                strError = "";
                return History.FormatTimeToDateTime(strTemp);
            }

            strError = strTemp;
            return DateTime.MinValue;
        }

        /// <summary>
        /// This method applies the same colon test and the same error handling as DnaFindGE, only
        /// with the GT search.
        /// </summary>
        static public DateTime DnaFindGT(string strPointID, DateTime dtStart, DateTime dtEnd, double dSearchValue, out string strError)
        {
            var strTemp = DnaFindGT(strPointID, History.FormatTimeToString(dtStart), History.FormatTimeToString(dtEnd), dSearchValue);

            if (strTemp.Contains(":"))
            {
                strError = "";
                return History.FormatTimeToDateTime(strTemp);
            }

            strError = strTemp;
            return DateTime.MinValue;
        }

        /// <summary>
        /// This method applies the same colon test as DnaFindGE, only with the LE search.
        /// </summary>
        static public DateTime DnaFindLE(string strPointID, DateTime dtStart, DateTime dtEnd, double dSearchValue, out string strError)
        {
            var strTemp = DnaFindLE(strPointID, History.FormatTimeToString(dtStart), History.FormatTimeToString(dtEnd), dSearchValue);

            if (strTemp.Contains(":"))
            {
                strError = "";
                return History.FormatTimeToDateTime(strTemp);
            }

            strError = strTemp;
            return DateTime.MinValue;
        }

        /// <summary>
        /// This method applies the same colon test as DnaFindGE, only with the LT search.
        /// </summary>
        static public DateTime DnaFindLT(string strPointID, DateTime dtStart, DateTime dtEnd, double dSearchValue, out string strError)
        {
            var strTemp = DnaFindLT(strPointID, History.FormatTimeToString(dtStart), History.FormatTimeToString(dtEnd), dSearchValue);

            if (strTemp.Contains(":"))
            {
                strError = "";
                return History.FormatTimeToDateTime(strTemp);
            }

            strError = strTemp;
            return DateTime.MinValue;
        }

        /// <summary>
        /// This method applies the same colon test as DnaFindGE, and it also forwards strDigText to
        /// the native search.
        /// </summary>
        static public DateTime DnaFindNE(string strPointID, DateTime dtStart, DateTime dtEnd, double dSearchValue, string strDigText, out string strError)
        {
            var strTemp = DnaFindNE(strPointID, History.FormatTimeToString(dtStart), History.FormatTimeToString(dtEnd), dSearchValue, strDigText);

            if (strTemp.Contains(":"))
            {
                strError = "";
                return History.FormatTimeToDateTime(strTemp);
            }

            strError = strTemp;
            return DateTime.MinValue;
        }

        /// <summary>
        /// This method applies the same colon test as DnaFindGE, and it also forwards strDigText.
        /// </summary>
        static public DateTime DnaFindEQ(string strPointID, DateTime dtStart, DateTime dtEnd, double dSearchValue, string strDigText, out string strError)
        {
            var strTemp = DnaFindEQ(strPointID, History.FormatTimeToString(dtStart), History.FormatTimeToString(dtEnd), dSearchValue, strDigText);

            if (strTemp.Contains(":"))
            {
                strError = "";
                return History.FormatTimeToDateTime(strTemp);
            }

            strError = strTemp;
            return DateTime.MinValue;
        }

        /// <summary>
        /// Unlike the Find wrappers, this method has no error output. An empty result maps to
        /// DateTime.MinValue, and any non-empty result is parsed as a time.
        /// </summary>
        public static DateTime DnaPrevEvent(string strPointID, DateTime dtEnd, DateTime dtStart)
        {
            var strTemp = DnaPrevEvent(strPointID, History.FormatTimeToString(dtEnd), History.FormatTimeToString(dtStart));
            return strTemp.Length > 0 ? History.FormatTimeToDateTime(strTemp) : DateTime.MinValue;
        }

        /// <summary>
        /// The average, maximum and minimum wrappers each convert both DateTime bounds to text and
        /// return the native double unchanged.
        /// </summary>
        static public double DnaTagAvg(string strPointID, DateTime dtStart, DateTime dtEnd)
        {
            return DnaTagAvg(strPointID, History.FormatTimeToString(dtStart), History.FormatTimeToString(dtEnd));
        }

        static public double DnaTagMax(string strPointID, DateTime dtStart, DateTime dtEnd)
        {
            return DnaTagMax(strPointID, History.FormatTimeToString(dtStart), History.FormatTimeToString(dtEnd));
        }

        static public double DnaTagMin(string strPointID, DateTime dtStart, DateTime dtEnd)
        {
            return DnaTagMin(strPointID, History.FormatTimeToString(dtStart), History.FormatTimeToString(dtEnd));
        }

        /// <summary>
        /// When dtTime is null, an empty string is sent in place of a formatted time. Otherwise the
        /// nullable is cast to DateTime and formatted.
        /// </summary>
        static public double DnaTagVal(string strPointID, DateTime? dtTime = null)
        {
            return dtTime == null ? DnaTagVal(strPointID, "") : DnaTagVal(strPointID, History.FormatTimeToString((DateTime)dtTime));
        }

        /// <summary>
        /// The int from the native call widens implicitly to long. strDigText defaults to null and
        /// is forwarded as given.
        /// </summary>
        static public long DnaTimeEq(string strPointID, DateTime dtStart, DateTime dtEnd, double dSearchValue, string strDigText = null)
        {
            return DnaTimeEq(strPointID, History.FormatTimeToString(dtStart), History.FormatTimeToString(dtEnd), dSearchValue, strDigText);
        }

        /// <summary>
        /// This method converts both bounds to text and widens the native int result to long, as
        /// DnaTimeEq does.
        /// </summary>
        static public long DnaTimeGE(string strPointID, DateTime dtStart, DateTime dtEnd, double dSearchValue)
        {
            return DnaTimeGE(strPointID, History.FormatTimeToString(dtStart), History.FormatTimeToString(dtEnd), dSearchValue);
        }

        static public long DnaTimeGT(string strPointID, DateTime dtStart, DateTime dtEnd, double dSearchValue)
        {
            return DnaTimeGT(strPointID, History.FormatTimeToString(dtStart), History.FormatTimeToString(dtEnd), dSearchValue);
        }

        /// <summary>
        /// The LE and LT variants follow the same convert-and-widen pattern as DnaTimeGE.
        /// </summary>
        static public long DnaTimeLE(string strPointID, DateTime dtStart, DateTime dtEnd, double dSearchValue)
        {
            return DnaTimeLE(strPointID, History.FormatTimeToString(dtStart), History.FormatTimeToString(dtEnd), dSearchValue);
        }

        static public long DnaTimeLT(string strPointID, DateTime dtStart, DateTime dtEnd, double dSearchValue)
        {
            return DnaTimeLT(strPointID, History.FormatTimeToString(dtStart), History.FormatTimeToString(dtEnd), dSearchValue);
        }
    }
}
