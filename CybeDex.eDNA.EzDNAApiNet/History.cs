/*
 * Wraps the native ezdnaapi.dll history functions for .NET callers. P/Invoke declarations come
 * first, then overloads that turn DateTime and TimeSpan values into the text or UTC seconds the
 * imports expect, and turn fixed-size native text buffers back into trimmed strings. A read opens
 * a request that returns a key, and values are then pulled from that key with the next-value
 * calls. Write helpers append, update, delete, queue, flush and transfer values, each returning
 * the native code plus error text. DNAGetHistValueAllMatrixUTC spreads many points over up to ten
 * background threads sharing one result array, keeping each point's key between calls.
 */
using System;
using System.Text;
using System.Runtime.InteropServices;
using System.Threading;
using System.Globalization;

namespace CybeDex.eDNA.EzDNAApiNet
{
    public static class History
    {
        #region DLL Imports

        /// <summary>
        /// Most reads are declared in two forms: a UTC form taking start, end and period as int
        /// seconds, and a string form taking formatted times and a period string. Most string forms
        /// are private and are reached only through the DateTime and TimeSpan overloads of the same
        /// name further down.
        /// </summary>
        [DllImport("ezdnaapi.dll")]
        public static extern int DnaGetHistAvgUTC(string Point, int StartTime, int EndTime, int Period, out uint Key);
        [DllImport("ezdnaapi.dll", EntryPoint = "DnaGetHistAvg")]
        private static extern int DnaGetHistAvg(string Point, string StartTime, string EndTime, string Period, out uint Key);

        [DllImport("ezdnaapi.dll")]
        public static extern int DnaGetHistSnapUTC(string Point, int StartTime, int EndTime, int Period, out uint Key);
        [DllImport("ezdnaapi.dll", EntryPoint = "DnaGetHistSnap")]
        private static extern int DnaGetHistSnap(string Point, string StartTime, string EndTime, string Period, out uint Key);

        [DllImport("ezdnaapi.dll")]
        public static extern int DnaGetHistAllStatsUTC(string Point, int StartTime, int EndTime, int Period, out uint Key);
        /// <summary>
        /// Unlike the other string-form reads, this import is public, so callers can use it
        /// directly or through the DateTime overload below.
        /// </summary>
        [DllImport("ezdnaapi.dll")]
        public static extern int DnaGetHistAllStats(string Point, string StartTime, string EndTime, string Period, out uint Key);

        [DllImport("ezdnaapi.dll")]
        public static extern int DnaGetHistMaxUTC(string Point, int StartTime, int EndTime, int Period, out uint Key);
        [DllImport("ezdnaapi.dll", EntryPoint = "DnaGetHistMax")]
        private static extern int DnaGetHistMax(string Point, string StartTime, string EndTime, string Period, out uint Key);

        [DllImport("ezdnaapi.dll")]
        public static extern int DnaGetHistMinUTC(string Point, int StartTime, int EndTime, int Period, out uint Key);
        [DllImport("ezdnaapi.dll", EntryPoint = "DnaGetHistMin")]
        private static extern int DnaGetHistMin(string Point, string StartTime, string EndTime, string Period, out uint Key);

        [DllImport("ezdnaapi.dll")]
        public static extern int DnaGetHistInterpUTC(string Point, int StartTime, int EndTime, int Period, out uint Key);
        [DllImport("ezdnaapi.dll", EntryPoint = "DnaGetHistInterp")]
        private static extern int DnaGetHistInterp(string Point, string StartTime, string EndTime, string Period, out uint Key);

        [DllImport("ezdnaapi.dll")]
        public static extern int DnaGetHistTotalUTC(string Point, int StartTime, int EndTime, int Period, out uint Key);
        [DllImport("ezdnaapi.dll", EntryPoint = "DnaGetHistTotal")]
        private static extern int DnaGetHistTotal(string Point, string StartTime, string EndTime, string Period, out uint Key);

        /// <summary>
        /// Only a string-time form of the secure read is declared, and it maps the native export
        /// onto the name DNAGetHistSecure; the overload below with DateTime and TimeSpan parameters
        /// formats into it.
        /// </summary>
        [DllImport("ezdnaapi.dll", EntryPoint = "DnaGetHistSecure")]
        public static extern int DNAGetHistSecure(string User, UInt16 Method, string Point, string StartTime, string EndTime, string Period, out uint Key);

        [DllImport("ezdnaapi.dll")]
        public static extern int DnaGetHistRawUTC(string Point, int StartTime, int EndTime, out uint Key);
        [DllImport("ezdnaapi.dll", EntryPoint = "DnaGetHistRaw")]
        private static extern int DnaGetHistRaw(string Point, string StartTime, string EndTime, out uint Key);

        /// <summary>
        /// The direct reads take a service name ahead of the point and exist only in UTC int form;
        /// their DateTime overloads below reach them through Utility.StringToUTCTimeEx.
        /// </summary>
        [DllImport("ezdnaapi.dll")]
        public static extern int DnaGetHistDirectRawUTC(string Service, string Point, int StartTime, int EndTime, out uint Key);

        [DllImport("ezdnaapi.dll")]
        public static extern int DnaGetHistDirectAvgUTC(string Service, string Point, int StartTime, int EndTime, int Period, out uint Key);

        [DllImport("ezdnaapi.dll")]
        public static extern int DnaGetHistDirectSnapUTC(string Service, string Point, int StartTime, int EndTime, int Period, out uint Key);

        [DllImport("ezdnaapi.dll")]
        public static extern int DnaGetHistDirectMinUTC(string Service, string Point, int StartTime, int EndTime, int Period, out uint Key);

        [DllImport("ezdnaapi.dll")]
        public static extern int DnaGetHistDirectMaxUTC(string Service, string Point, int StartTime, int EndTime, int Period, out uint Key);

        [DllImport("ezdnaapi.dll")]
        public static extern int DnaGetHistDirectInterpUTC(string Service, string Point, int StartTime, int EndTime, int Period, out uint Key);

        [DllImport("ezdnaapi.dll")]
        public static extern int DnaGetHistDirectTotalUTC(string Service, string Point, int StartTime, int EndTime, int Period, out uint Key);

        /// <summary>
        /// Returns one value for a key with its time as an int, writing the status text into a
        /// caller-supplied buffer whose length is passed in LenStatus.
        /// </summary>
        [DllImport("ezdnaapi.dll", EntryPoint = "DnaGetNextHistUTC")]
        private static extern int DnaGetNextHistUTC(uint Key, out double Value, out int Time, StringBuilder Status, UInt16 LenStatus);

        [DllImport("ezdnaapi.dll", EntryPoint = "DnaGetNextHist")]
        private static extern int DnaGetNextHist(uint Key, out double Value, StringBuilder Time, UInt16 LenTime, StringBuilder Status, UInt16 LenStatus);

        /// <summary>
        /// The only import declared Cdecl. Both string arrays are marshalled as arrays of ANSI char
        /// pointers in both directions, so each string placed in them before the call becomes a
        /// native buffer, and the text written there is copied back into the array.
        /// </summary>
        [DllImport("ezdnaapi.dll", EntryPoint = "DnaGetNextHistBlock", CallingConvention = CallingConvention.Cdecl)]
        private static extern int DnaGetNextHistBlock(uint Key, uint nMaxCount, out uint nCount, Double[] ValueList,
            [In, Out, MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.LPStr)] String[] TimeList, UInt16 nTimeLst,
            [In, Out, MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.LPStr)] String[] StatList, UInt16 nStatLst);

        [DllImport("ezdnaapi.dll", EntryPoint = "DnaGetNextHistSmallUTC")]
        private static extern int DnaGetNextHistSmallUTC(uint Key, out double Value, out int Time, out UInt16 Status);

        [DllImport("ezdnaapi.dll", EntryPoint = "DnaGetNextHistFull")]
        private static extern int DnaGetNextHistFull(uint Key, out double Value, StringBuilder ValueStr, UInt16 LenValue, out int Time, StringBuilder TimeStr, UInt16 LenTime, out UInt16 StatusCode, StringBuilder StatusStr, UInt16 LenStatus);

        /// <summary>
        /// Fills five groups of outputs (snap, average, maximum, minimum, interpolated), each with
        /// a numeric value, value text, int time, time text, status code and status text, followed
        /// by one standard deviation; every text output has its own length argument.
        /// </summary>
        [DllImport("ezdnaapi.dll", EntryPoint = "DnaGetNextHistAll")]
        private static extern int DnaGetNextHistAll(uint Key, out double SnapVal, StringBuilder SnapValueStr, UInt16 LenSnapValue, out int SnapTime, StringBuilder SnapTimeStr, UInt16 LenSnapTime, out UInt16 SnapStatus, StringBuilder SnapStatusStr, UInt16 LenSnapStatus,
                                            out double AvgVal,  StringBuilder AvgValueStr,  UInt16 LenAvgValue,  out int AvgTime,  StringBuilder AvgTimeStr,  UInt16 LenAvgTime,  out UInt16 AvgStatus,  StringBuilder AvgStatusStr,  UInt16 LenAvgStatus,
                                            out double MaxVal,  StringBuilder MaxValueStr,  UInt16 LenMaxValue,  out int MaxTime,  StringBuilder MaxTimeStr,  UInt16 LenMaxTime,  out UInt16 MaxStatus,  StringBuilder MaxStatusStr,  UInt16 LenMaxStatus,
                                            out double MinVal,  StringBuilder MinValueStr,  UInt16 LenMinValue,  out int MinTime,  StringBuilder MinTimeStr,  UInt16 LenMinTime,  out UInt16 MinStatus,  StringBuilder MinStatusStr,  UInt16 LenMinStatus,
                                            out double InterpVal, StringBuilder IntrpValueStr, UInt16 LenIntrpValue, out int InterpTime, StringBuilder IntrpTimeStr, UInt16 LenIntrpTime, out UInt16 InterpStatus, StringBuilder IntrpStatusStr, UInt16 LenIntrpStatus,
                                            out double StandardDeviation);

        /// <summary>
        /// The expression read hands back its key as a signed Int32, while the other reads use
        /// uint.
        /// </summary>
        [DllImport("ezdnaapi.dll")]
        public static extern int DnaGetHistExpressionUTC(string Expression, int StartTime, int EndTime, int Period, out Int32 Key);

        /// <summary>
        /// Used by the matrix reader when it swaps a request during a restart, and by
        /// DNACancelHistValueAllMatrix to close every opened key.
        /// </summary>
        [DllImport("ezdnaapi.dll", EntryPoint = "DnaCancelHistRequest")]
        public static extern int DNACancelHistRequest(uint Key);

        [DllImport("ezdnaapi.dll", EntryPoint = "GetHistoryError")]
        private static extern int GetHistoryError(int ErrorCode, StringBuilder ErrorDescription, int ErrorDescriptionLength);

        [DllImport("ezdnaapi.dll")]
        public static extern void SetHistoryTimeout(uint Timeout);

        [DllImport("ezdnaapi.dll", EntryPoint = "DnaHistResolveHistoryName")]
        private static extern int DnaHistResolveHistoryName(string Point, StringBuilder History, UInt16 lenHistory);

        [DllImport("ezdnaapi.dll", EntryPoint = "DnaHistFilterDuplicates")]
        public static extern int DNAHistFilterDuplicates(UInt32 Key, int Filter);
        [DllImport("ezdnaapi.dll", EntryPoint = "DnaHistFilterDuplicateTimes")]
        public static extern int DNAHistFilterDuplicateTimes(UInt32 Key, int Filter);

        [DllImport("ezdnaapi.dll", EntryPoint = "DnaHistDefinePoint")]
        private static extern int DnaHistDefinePoint(string History, string Point, UInt16 DaystoRetain, UInt16 Precision, StringBuilder Error, int lenError);

        /// <summary>
        /// The three lists are parallel and must each hold Count entries; the wrapper below derives
        /// Count from TimeList.
        /// </summary>
        [DllImport("ezdnaapi.dll", EntryPoint = "DnaHistUpdateInsertValues")]
        private static extern int DnaHistUpdateInsertValues(string History, string Point, UInt16 Count, int[] TimeList, UInt16[] StatusList, string[] ValueList, StringBuilder Error, int LenError);

        [DllImport("ezdnaapi.dll")]
        public static extern int DnaGetHistExpectedTotal(uint Key, out uint Total);

        [DllImport("ezdnaapi.dll", EntryPoint = "DnaHistAppendValues")]
        private static extern int DnaHistAppendValues(String Service, String Point, UInt16 PointCount, int[] TimeList, UInt16[] StatusList, String[] ValueList, StringBuilder Error, int LenError);

        [DllImport("ezdnaapi.dll", EntryPoint = "DnaHistDeleteValue")]
        private static extern int DnaHistDeleteValue(string History, string Point, int Time, StringBuilder Error, int lenError);

        [DllImport("ezdnaapi.dll", EntryPoint = "DnaHistDeleteBlock")]
        private static extern int DnaHistDeleteBlock(String History, UInt16 PointCount, String[] PointList, int[] StartTimeList, int[] EndTimeList, int[] nErrorList, StringBuilder Error, int LenError);

        /// <summary>
        /// The single-value queue calls and their flush counterparts all take a service and point
        /// plus an error buffer and its length.
        /// </summary>
        [DllImport("ezdnaapi.dll", EntryPoint = "DnaHistQueueAppendValue")]
        private static extern int DnaHistQueueAppendValue(string Service, string Point, int Time, UInt16 Status, string Value, StringBuilder Error, int LenError);

        [DllImport("ezdnaapi.dll", EntryPoint = "DnaHistQueueUpdateInsertValue")]
        private static extern int DnaHistQueueUpdateInsertValue(string Service, string Point, int Time, UInt16 Status, string Value, StringBuilder Error, int LenError);

        [DllImport("ezdnaapi.dll", EntryPoint = "DnaHistFlushUpdateInsertValues")]
        private static extern int DnaHistFlushUpdateInsertValues(string Service, string Point, StringBuilder Error, int LenError);

        [DllImport("ezdnaapi.dll", EntryPoint = "DnaHistFlushAppendValues")]
        private static extern int DnaHistFlushAppendValues(string Service, string Point, StringBuilder Error, int LenError);

        /// <summary>
        /// The last argument is a native function pointer; both transfer wrappers below pass
        /// IntPtr.Zero for it.
        /// </summary>
        [DllImport("ezdnaapi.dll", CallingConvention = CallingConvention.StdCall)]
        private static extern int HistoryToHistoryTransfer(string SourceHist, string DestHist, int PointCount,
                                                           string[] SourcePoint, string[] DestPoint, int[] OrigTime,
                                                           UInt16[] OrigMillis, int[] NewTime, UInt16[] NewMillis,
                                                           int ReplaceExisting, int UseInserts, int CreateNoExist, StringBuilder Error,
                                                           int LenError, IntPtr fxFunction);

        [DllImport("ezdnaapi.dll", CallingConvention = CallingConvention.StdCall)]
        private static extern int IntermediateHSTransferBlocks(string SourceHist, string DestHist, int PointCount,
                                                               string[] SourcePoint, string[] DestPoint, int[] OrigTime,
                                                               UInt16[] OrigMillis, int[] NewTime, UInt16[] NewMillis,
                                                               int ReplaceExisting, int UseInserts, int CreateNoExist, StringBuilder Error,
                                                               int LenError, IntPtr fxFunction);

        [DllImport("ezdnaapi.dll")]
        public static extern int DnaGetHistPointCount(string HistoryService, out int PointCount);

        /// <summary>
        /// LenPointID is the size of each entry buffer; the wrapper passes 32 and presets every
        /// entry to 32 NUL characters so the marshalled buffers match that size.
        /// </summary>
        [DllImport("ezdnaapi.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
        private static extern Int32 DnaGetHistoryPointList(
                                    UInt32 uCountAsked,
                                    [MarshalAs(UnmanagedType.LPStr)] string HistoryService,
                                    [Out, In, MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.LPStr)]
                                    string[] ArrPointList, UInt16 LenPointID);

        /// <summary>
        /// Takes start, end and period as 64-bit seconds, each with a separate nanosecond part,
        /// plus a method code, and returns a key that EzGetNextHist then reads.
        /// </summary>
        [DllImport("ezdnaapi.dll")]
        public static extern Int32 EzGetHist(
                                    string strPointName,
                                    Int64 i64StartTime,
                                    UInt32 uiStartNanoSeconds,
                                    Int64 i64EndTime,
                                    UInt32 uiEndNanoSeconds,
                                    Int64 i64Period,
                                    UInt32 uiPeriodNanoSeconds,
                                    UInt16 usMethod,
                                    out UInt32 uiKey);

        [DllImport("ezdnaapi.dll")]
        public static extern Int32 EzGetHistDirect(
                                    string strHistoryService,
                                    string strPointName,
                                    Int64 i64StartTime,
                                    UInt32 uiStartNanoSeconds,
                                    Int64 i64EndTime,
                                    UInt32 uiEndNanoSeconds,
                                    Int64 i64Period,
                                    UInt32 uiPeriodNanoSeconds,
                                    UInt16 usMethod,
                                    out UInt32 uiKey);

        /// <summary>
        /// SetLastError lets Marshal.GetLastWin32Error be read after the call. The raw value
        /// arrives as bytes in the byte array, with its type code in bDataType, next to the value,
        /// time and status text forms.
        /// </summary>
        [DllImport("ezdnaapi.dll", CharSet = CharSet.Ansi, SetLastError = true)]
        private static extern Int32 EzGetNextHist(
                                    UInt32     uiKey,
                                    out Int64  i64UTCTime,
                                    out UInt32 uiNanoseconds,
                                    StringBuilder strTime,
                                    UInt16     strTimeLen,
                                    out byte   bDataType,
                                    byte[]     uberValueObject,
                                    UInt16     uberValueObjectLen,
                                    StringBuilder strValue,
                                    UInt16     strValueLen,
                                    out UInt16 usStatus,
                                    StringBuilder strStatus,
                                    UInt16     strStatusLen,
                                    out Int64  i64RawStatus,
                                    StringBuilder strRawStatus,
                                    UInt16     strRawStatusLen);

        /// <summary>
        /// The time, nanosecond, status, raw status and value arrays are parallel and must each
        /// hold at least usCount entries.
        /// </summary>
        [DllImport("ezdnaapi.dll")]
        private static extern Int32 EzHistSetValues(
                                        String   strService,
                                        String   strPoint,
                                        Int32    bAllowInserts,
                                        Byte     ucDataType,
                                        UInt16   usCount,
                                        Int64[]  i64TimeList,
                                        UInt32[] ulNanoList,
                                        UInt16[] usStatusList,
                                        UInt64[] ui64StatusList,
                                        String[] strValueList,
                                        StringBuilder strError,
                                        Int32 strErrorLen);

        #endregion

        #region Private utility methods

        /// <summary>
        /// Produces the time text passed to every string-form import and to
        /// Utility.StringToUTCTimeEx. With regional settings on, the current culture's default
        /// pattern is used; otherwise a fixed month/day/four-digit-year pattern with a 24-hour
        /// clock, where the quoted slashes stay slashes whatever date separator the culture has. No
        /// time zone conversion is made: the DateTime is printed as given.
        /// </summary>
        internal static String FormatTimeToString(DateTime dtTime)
        {
            String time;

            if (Utility.IsUseRegionalSettings())
            {
                time = dtTime.ToString();
            }
            else
            {
                time = dtTime.ToString("MM'/'dd'/'yyyy HH:mm:ss");
            }

            return(time);
        }

        /// <summary>
        /// Parses native time text back into a DateTime, mirroring the two modes of
        /// FormatTimeToString. Empty text and any parse failure both yield DateTime.MinValue, so
        /// callers cannot tell them apart; a null input also ends there, because reading Length
        /// throws inside the try.
        /// </summary>
        public static DateTime FormatTimeToDateTime(String strTime)
        {
            DateTime dt;

            dt = new DateTime();
            try
            {
                CultureInfo oldCulture;

                // Checked before parsing, since converting an empty string would throw and land in
                // the same catch anyway.
                if (strTime.Length == 0)
                {
                    dt = DateTime.MinValue;
                }
                else
                {
                    if (Utility.IsUseRegionalSettings())
                    {
                        dt = Convert.ToDateTime(strTime.ToString().TrimEnd(new char[] { (char)0x00 }).Trim());
                    }
                    else
                    {
                        // In fixed mode the text is parsed as en-US so month-first text such as
                        // that written by FormatTimeToString reads correctly on a thread with a
                        // day-first culture.
                        oldCulture = Thread.CurrentThread.CurrentCulture;
                        Thread.CurrentThread.CurrentCulture = CultureInfo.CreateSpecificCulture("en-US");
                        try
                        {
                            dt = Convert.ToDateTime(strTime.ToString().TrimEnd(new char[] { (char)0x00 }).Trim());
                        }
                        finally
                        {
                            // Runs whether or not the conversion throws, so the calling thread
                            // never keeps the en-US culture after this method.
                            Thread.CurrentThread.CurrentCulture = oldCulture;
                        }
                    }
                }
            }
            catch
            {
                // Any exception from the parse, including on a null string, is swallowed and
                // reported as DateTime.MinValue.
                dt = DateTime.MinValue;
            }

            return(dt);
        }
        #endregion

        #region C# Wrapper Functions

        /// <summary>
        /// Formats both times with FormatTimeToString and the period as hours:minutes:seconds, with
        /// whole days folded into the hours. For example, 1 day 2 h 3 min 4 s gives 26:03:04, and 5
        /// days gives 120:00:00, since {0:00} sets a minimum of two digits, not a maximum.
        /// Fractions of a second are dropped.
        /// </summary>
        public static Int32 DnaGetHistAvg(string Point, DateTime StartTime, DateTime EndTime, TimeSpan Period, out uint Key)
        {
            String oStartTime;
            String oEndTime;
            String oPeriod;

            oStartTime = FormatTimeToString(StartTime);
            oEndTime = FormatTimeToString(EndTime);
            oPeriod = String.Format("{0:00}:{1:00}:{2:00}", Period.Hours + Period.Days * 24, Period.Minutes, Period.Seconds);

            return DnaGetHistAvg(Point, oStartTime, oEndTime, oPeriod, out Key);

        }

        /// <summary>
        /// Same time and period formatting as DnaGetHistAvg, passed to the snapshot string import.
        /// </summary>
        public static Int32 DnaGetHistSnap(string Point, DateTime StartTime, DateTime EndTime, TimeSpan Period, out uint Key)
        {
            String oStartTime;
            String oEndTime;
            String oPeriod;

            oStartTime = FormatTimeToString(StartTime);
            oEndTime = FormatTimeToString(EndTime);
            oPeriod = String.Format("{0:00}:{1:00}:{2:00}", Period.Hours + Period.Days * 24, Period.Minutes, Period.Seconds);

            return DnaGetHistSnap(Point, oStartTime, oEndTime, oPeriod, out Key);

        }

        /// <summary>
        /// Same formatting as DnaGetHistAvg, passed to the public AllStats string import declared
        /// above.
        /// </summary>
        public static Int32 DnaGetHistAllStats(string Point, DateTime StartTime, DateTime EndTime, TimeSpan Period, out uint Key)
        {
            String oStartTime;
            String oEndTime;
            String oPeriod;

            oStartTime = FormatTimeToString(StartTime);
            oEndTime = FormatTimeToString(EndTime);
            oPeriod = String.Format("{0:00}:{1:00}:{2:00}", Period.Hours + Period.Days * 24, Period.Minutes, Period.Seconds);

            return DnaGetHistAllStats(Point, oStartTime, oEndTime, oPeriod, out Key);

        }

        /// <summary>
        /// Same formatting as DnaGetHistAvg, passed to the maximum string import.
        /// </summary>
        public static Int32 DnaGetHistMax(string Point, DateTime StartTime, DateTime EndTime, TimeSpan Period, out uint Key)
        {
            String oStartTime;
            String oEndTime;
            String oPeriod;

            oStartTime = FormatTimeToString(StartTime);
            oEndTime = FormatTimeToString(EndTime);
            oPeriod = String.Format("{0:00}:{1:00}:{2:00}", Period.Hours + Period.Days * 24, Period.Minutes, Period.Seconds);

            return DnaGetHistMax(Point, oStartTime, oEndTime, oPeriod, out Key);

        }

        /// <summary>
        /// Same formatting as DnaGetHistAvg, passed to the minimum string import.
        /// </summary>
        public static Int32 DnaGetHistMin(string Point, DateTime StartTime, DateTime EndTime, TimeSpan Period, out uint Key)
        {
            String oStartTime;
            String oEndTime;
            String oPeriod;

            oStartTime = FormatTimeToString(StartTime);
            oEndTime = FormatTimeToString(EndTime);
            oPeriod = String.Format("{0:00}:{1:00}:{2:00}", Period.Hours + Period.Days * 24, Period.Minutes, Period.Seconds);

            return DnaGetHistMin(Point, oStartTime, oEndTime, oPeriod, out Key);

        }

        /// <summary>
        /// Same formatting as DnaGetHistAvg, passed to the interpolated string import.
        /// </summary>
        public static Int32 DnaGetHistInterp(string Point, DateTime StartTime, DateTime EndTime, TimeSpan Period, out uint Key)
        {
            String oStartTime;
            String oEndTime;
            String oPeriod;

            oStartTime = FormatTimeToString(StartTime);
            oEndTime = FormatTimeToString(EndTime);
            oPeriod = String.Format("{0:00}:{1:00}:{2:00}", Period.Hours + Period.Days * 24, Period.Minutes, Period.Seconds);

            return DnaGetHistInterp(Point, oStartTime, oEndTime, oPeriod, out Key);

        }

        /// <summary>
        /// Same formatting as DnaGetHistAvg, passed to the total string import.
        /// </summary>
        public static Int32 DnaGetHistTotal(string Point, DateTime StartTime, DateTime EndTime, TimeSpan Period, out uint Key)
        {
            String oStartTime;
            String oEndTime;
            String oPeriod;

            oStartTime = FormatTimeToString(StartTime);
            oEndTime = FormatTimeToString(EndTime);
            oPeriod = String.Format("{0:00}:{1:00}:{2:00}", Period.Hours + Period.Days * 24, Period.Minutes, Period.Seconds);

            return DnaGetHistTotal(Point, oStartTime, oEndTime, oPeriod, out Key);

        }

        /// <summary>
        /// Same formatting as DnaGetHistAvg; User and Method go to the native call unchanged.
        /// </summary>
        public static Int32 DNAGetHistSecure(string User, ushort Method, string Point, DateTime StartTime, DateTime EndTime, TimeSpan Period, out uint Key)
        {
            String oStartTime;
            String oEndTime;
            String oPeriod;

            oStartTime = FormatTimeToString(StartTime);
            oEndTime = FormatTimeToString(EndTime);
            oPeriod = String.Format("{0:00}:{1:00}:{2:00}", Period.Hours + Period.Days * 24, Period.Minutes, Period.Seconds);

            return DNAGetHistSecure(User, Method, Point, oStartTime, oEndTime, oPeriod, out Key);

        }
        /// <summary>
        /// Raw reads take no period, so only the two times are formatted before the private string
        /// import is called.
        /// </summary>
        public static Int32 DnaGetHistRaw(string Point, DateTime StartTime, DateTime EndTime, out uint Key)
        {
            String SatHist;
            String EOQ;

            SatHist = FormatTimeToString(StartTime);
            EOQ = FormatTimeToString(EndTime);

            return DnaGetHistRaw(Point, SatHist, EOQ, out Key);
        }

        /// <summary>
        /// Each DateTime is first printed by FormatTimeToString and then parsed by
        /// Utility.StringToUTCTimeEx into int seconds, so the regional-settings switch affects
        /// these direct reads as well, and a change to either format must stay readable by that
        /// parser.
        /// </summary>
        public static Int32 DnaGetHistDirectRaw(string Service, string Point, DateTime StartTime, DateTime EndTime, out uint Key)
        {
            Int32 oStartTime;
            Int32 oEndTime;

            oStartTime = Utility.StringToUTCTimeEx(FormatTimeToString(StartTime));
            oEndTime = Utility.StringToUTCTimeEx(FormatTimeToString(EndTime));

            return DnaGetHistDirectRawUTC(Service, Point, oStartTime, oEndTime, out Key);
        }

        /// <summary>
        /// The period goes to Utility.StringToPeriod as the TimeSpan's standard text, with days
        /// before a dot (1 day 2 h 3 min 4 s becomes 1.02:03:04), not the 26:03:04 form used by the
        /// non-direct wrappers; the times go through the same two-step path as DnaGetHistDirectRaw.
        /// </summary>
        public static Int32 DnaGetHistDirectAvg(string Service, string Point, DateTime StartTime, DateTime EndTime, TimeSpan Period, out uint Key)
        {
            Int32 oPeriod;
            Int32 oStartTime;
            Int32 oEndTime;

            oPeriod = Utility.StringToPeriod(System.Convert.ToString(Period));
            oStartTime = Utility.StringToUTCTimeEx(FormatTimeToString(StartTime));
            oEndTime = Utility.StringToUTCTimeEx(FormatTimeToString(EndTime));

            return DnaGetHistDirectAvgUTC(Service, Point, oStartTime, oEndTime, oPeriod, out Key);

        }

        /// <summary>
        /// Same conversions as DnaGetHistDirectAvg, passed to the direct snapshot import.
        /// </summary>
        public static Int32 DnaGetHistDirectSnap(string Service, string Point, DateTime StartTime, DateTime EndTime, TimeSpan Period, out uint Key)
        {
            Int32 oPeriod;
            Int32 oStartTime;
            Int32 oEndTime;

            oPeriod = Utility.StringToPeriod(System.Convert.ToString(Period));
            oStartTime = Utility.StringToUTCTimeEx(FormatTimeToString(StartTime));
            oEndTime = Utility.StringToUTCTimeEx(FormatTimeToString(EndTime));

            return DnaGetHistDirectSnapUTC(Service, Point, oStartTime, oEndTime, oPeriod, out Key);

        }

        /// <summary>
        /// Same conversions as DnaGetHistDirectAvg, passed to the direct minimum import.
        /// </summary>
        public static Int32 DnaGetHistDirectMin(string Service, string Point, DateTime StartTime, DateTime EndTime, TimeSpan Period, out uint Key)
        {
            Int32 oPeriod;
            Int32 oStartTime;
            Int32 oEndTime;

            oPeriod = Utility.StringToPeriod(System.Convert.ToString(Period));
            oStartTime = Utility.StringToUTCTimeEx(FormatTimeToString(StartTime));
            oEndTime = Utility.StringToUTCTimeEx(FormatTimeToString(EndTime));

            return DnaGetHistDirectMinUTC(Service, Point, oStartTime, oEndTime, oPeriod, out Key);

        }

        /// <summary>
        /// Same conversions as DnaGetHistDirectAvg, passed to the direct maximum import.
        /// </summary>
        public static Int32 DnaGetHistDirectMax(string Service, string Point, DateTime StartTime, DateTime EndTime, TimeSpan Period, out uint Key)
        {
            Int32 oPeriod;
            Int32 oStartTime;
            Int32 oEndTime;

            oPeriod = Utility.StringToPeriod(System.Convert.ToString(Period));
            oStartTime = Utility.StringToUTCTimeEx(FormatTimeToString(StartTime));
            oEndTime = Utility.StringToUTCTimeEx(FormatTimeToString(EndTime));

            return DnaGetHistDirectMaxUTC(Service, Point, oStartTime, oEndTime, oPeriod, out Key);

        }

        /// <summary>
        /// Same conversions as DnaGetHistDirectAvg, passed to the direct interpolated import.
        /// </summary>
        public static Int32 DnaGetHistDirectInterp(string Service, string Point, DateTime StartTime, DateTime EndTime, TimeSpan Period, out uint Key)
        {
            Int32 oPeriod;
            Int32 oStartTime;
            Int32 oEndTime;

            oPeriod = Utility.StringToPeriod(System.Convert.ToString(Period));
            oStartTime = Utility.StringToUTCTimeEx(FormatTimeToString(StartTime));
            oEndTime = Utility.StringToUTCTimeEx(FormatTimeToString(EndTime));

            return DnaGetHistDirectInterpUTC(Service, Point, oStartTime, oEndTime, oPeriod, out Key);

        }

        /// <summary>
        /// Same conversions as DnaGetHistDirectAvg, passed to the direct total import.
        /// </summary>
        public static Int32 DnaGetHistDirectTotal(string Service, string Point, DateTime StartTime, DateTime EndTime, TimeSpan Period, out uint Key)
        {
            Int32 oPeriod;
            Int32 oStartTime;
            Int32 oEndTime;

            oPeriod = Utility.StringToPeriod(System.Convert.ToString(Period));
            oStartTime = Utility.StringToUTCTimeEx(FormatTimeToString(StartTime));
            oEndTime = Utility.StringToUTCTimeEx(FormatTimeToString(EndTime));

            return DnaGetHistDirectTotalUTC(Service, Point, oStartTime, oEndTime, oPeriod, out Key);

        }

        /// <summary>
        /// Reads the next value for a key into a 255-character status buffer. On a non-zero code
        /// only Status is cleared; Value and Time keep whatever the native call wrote.
        /// </summary>
        public static Int32 DnaGetNextHistUTC(UInt32 Key, out double Value, out int Time, out String Status)
        {
            int rc;
            StringBuilder status;

            status = new StringBuilder(255);

            // The length passed is the capacity plus one, 256 here; the same capacity-plus-one
            // rule is used for every StringBuilder in this class.
            rc = DnaGetNextHistUTC(Key, out Value, out Time, status, (UInt16)(status.Capacity + 1));

            if (rc != 0)
                Status = "";
            else
                Status = (status.ToString().TrimEnd(new char[] { (char)0x00 }).Trim());

            return rc;
        }

        /// <summary>
        /// Like the UTC overload, but the time comes back as text in a 40-character buffer and is
        /// parsed by FormatTimeToDateTime, so even on success an unparseable time shows up as
        /// DateTime.MinValue.
        /// </summary>
        public static Int32 DnaGetNextHist(UInt32 Key, out double Value, out DateTime Time, out String Status)
        {
            int rc;
            StringBuilder status;
            StringBuilder time;
            String t;

            status = new StringBuilder(255);
            time = new StringBuilder(40);

            rc = DnaGetNextHist(Key, out Value, time, (UInt16)(time.Capacity + 1), status, (UInt16)(status.Capacity + 1));

            if (rc == 0)
            {
                Status = (status.ToString().TrimEnd(new char[] { (char)0x00 }).Trim());
                t = time.ToString().Trim();
                Time = FormatTimeToDateTime(t);
            }
            else
            {
                Status = "";
                Time = DateTime.MinValue;
            }

            return rc;
        }


        /// <summary>
        /// Reads up to nMaxCount values in one native call. Working arrays of nMaxCount entries are
        /// preset, then copied into arrays sized to the nCount the native call reports. On a
        /// non-zero code those arrays still have nCount entries, but all are 0.0 or empty strings.
        /// </summary>
        public static Int32 DnaGetNextHistBlock(UInt32 Key, UInt32 nMaxCount, out UInt32 nCount, out Double[] ValueList,
            out String[] TimeList, out String[] StatusList)
        {
            Double[] lvalueList;  String[] ltimeList;    String[] lstatusList;
            Int32 nReturn;

            // Initialize list sizes
            lvalueList = new Double[nMaxCount];
            ltimeList = new String[nMaxCount];
            lstatusList = new String[nMaxCount];

            for (int i = 0; i < nMaxCount; i++)
            {
                lvalueList[i] = 0.0;
                // The NUL-filled strings give the native side buffers of the sizes passed below:
                // 40 for times and 255 for status.
                ltimeList[i] = new string('\0', 40);
                lstatusList[i] = new string('\0', 255);
            }

            nReturn = DnaGetNextHistBlock(Key, nMaxCount, out nCount, lvalueList, ltimeList, 40, lstatusList, 255);

            // Make sized lists after call complete
            ValueList = new Double[nCount];
            TimeList = new String[nCount];
            StatusList = new String[nCount];

            for(int i = 0; i < nCount; i++)
            {
                // The return code is tested for each entry, so a failed call still yields arrays
                // of length nCount, filled with defaults.
                if (nReturn == 0)
                {
                    ValueList[i] = lvalueList[i];
                    TimeList[i] = (ltimeList[i].TrimEnd(new char[] { (char)0x00 }).Trim());
                    StatusList[i] = (lstatusList[i].TrimEnd(new char[] { (char)0x00 }).Trim());
                }
                else
                {
                    ValueList[i] = 0.0;
                    TimeList[i] = "";
                    StatusList[i] = "";
                }
            }
            
            return(nReturn);

        }

        #region DEPRICATED
        /// <summary>
        /// Both obsolete overloads forward to the six-output version below; this one throws away
        /// the value text and the other throws away the double.
        /// </summary>
        [Obsolete("Use method signature that returns value as double and string.", false)]
        public static Int32 DnaGetNextHistFull(UInt32 Key, out double Value, out DateTime Time, out UInt16 StatusCode, out String Status)
        {
            string ValueStr;

            return DnaGetNextHistFull(Key, out Value, out ValueStr, out Time, out StatusCode, out Status);
        }

        [Obsolete("Use method signature that returns value as double and string.", false)]
        public static Int32 DnaGetNextHistFull(UInt32 Key, out String Value, out DateTime Time, out UInt16 StatusCode, out String Status)
        {
            double d;
            Int32  nReturn;

            nReturn = DnaGetNextHistFull(Key, out d, out Value, out Time, out StatusCode, out Status);

            return (nReturn);
        }
        #endregion DEPRICATED

        /// <summary>
        /// Reads value, value text, time and status in one call. Time is built from the integer
        /// seconds through Utility.GetDateTime; the 40-character time text is requested but not
        /// returned. On a non-zero code Value keeps what the native call wrote, while Time, Status
        /// and ValueString are reset.
        /// </summary>
        public static Int32 DnaGetNextHistFull(UInt32 Key, out double Value, out String ValueString, out DateTime Time, out UInt16 StatusCode, out String Status)
        {
            int rc;
            int LTime;
            StringBuilder status;
            StringBuilder time;
            StringBuilder value;

            status = new StringBuilder(255);
            time = new StringBuilder(40);

            value = new StringBuilder(17);

            rc = DnaGetNextHistFull(Key, out Value, value, (UInt16)(value.Capacity + 1), out LTime, time, (UInt16)(time.Capacity + 1), out StatusCode, status, (UInt16)(status.Capacity + 1));

            if (rc == 0)
            {
                Time = Utility.GetDateTime(LTime);
                Status = (status.ToString().TrimEnd(new char[] { (char)0x00 }).Trim());
                ValueString = (value.ToString().TrimEnd(new char[] { (char)0x00 }).Trim());
            }
            else
            {
                Time = DateTime.MinValue;
                Status = "";
                ValueString = "";
            }

            return rc;
        }


        /// <summary>
        /// Reads all five statistics plus the standard deviation for the next interval of a key.
        /// Each statistic gets a 17-character value buffer, a 40-character time buffer and a
        /// 255-character status buffer, trimmed of NULs and spaces on success.
        /// </summary>
        public static Int32 DnaGetNextHistAll(UInt32 Key, out Double SnapVal, out String SnapValStr, out Int32 SnapTime, out String SnapTimeStr, out UInt16 SnapStatus, out String SnapStatusStr,
                                              out Double AvgVal,  out String AvgValStr,  out Int32 AvgTime,  out String AvgTimeStr,  out UInt16 AvgStatus,  out String AvgStatusStr,
                                              out Double MaxVal,  out String MaxValStr,  out Int32 MaxTime,  out String MaxTimeStr,  out UInt16 MaxStatus,  out String MaxStatusStr,
                                              out Double MinVal,  out String MinValStr,  out Int32 MinTime,  out String MinTimeStr,  out UInt16 MinStatus,  out String MinStatusStr,
                                              out Double InterpVal, out String InterpValStr, out Int32 InterpTime, out String InterpTimeStr, out UInt16 InterpStatus, out String InterpStatusStr,
                                              out Double StandardDeviation)
        {
            int nReturn;
            StringBuilder SnapValue;
            StringBuilder AvgValue;
            StringBuilder MaxValue;
            StringBuilder MinValue;
            StringBuilder IntrpValue;
            StringBuilder SnapTime_C;
            StringBuilder AvgTime_C;
            StringBuilder MaxTime_C;
            StringBuilder MinTime_C;
            StringBuilder IntrpTime_C;
            StringBuilder snapstatus;
            StringBuilder avgstatus;
            StringBuilder maxstatus;
            StringBuilder minstatus;
            StringBuilder intrpstatus;

            SnapValue = new StringBuilder(17);
            AvgValue = new StringBuilder(17);
            MaxValue = new StringBuilder(17);
            MinValue = new StringBuilder(17);
            IntrpValue = new StringBuilder(17);

            SnapTime_C = new StringBuilder(40);
            AvgTime_C = new StringBuilder(40);
            MaxTime_C = new StringBuilder(40);
            MinTime_C = new StringBuilder(40);
            IntrpTime_C = new StringBuilder(40);

            snapstatus = new StringBuilder(255);
            avgstatus = new StringBuilder(255);
            maxstatus = new StringBuilder(255);
            minstatus = new StringBuilder(255);
            intrpstatus = new StringBuilder(255);

            // Lengths passed are 18, 41 and 256 for the value, time and status buffers, following
            // the capacity-plus-one rule.
            nReturn = DnaGetNextHistAll(Key, out SnapVal, SnapValue, (UInt16)(SnapValue.Capacity + 1), out SnapTime, SnapTime_C, (UInt16)(SnapTime_C.Capacity + 1), out SnapStatus, snapstatus, (UInt16)(snapstatus.Capacity + 1),
                                             out AvgVal,  AvgValue,  (UInt16)(AvgValue.Capacity + 1),  out AvgTime,  AvgTime_C,  (UInt16)(AvgTime_C.Capacity + 1),  out AvgStatus,  avgstatus,  (UInt16)(avgstatus.Capacity + 1),
                                             out MaxVal,  MaxValue,  (UInt16)(MaxValue.Capacity + 1),  out MaxTime,  MaxTime_C,  (UInt16)(MaxTime_C.Capacity + 1),  out MaxStatus,  maxstatus,  (UInt16)(maxstatus.Capacity + 1),
                                             out MinVal,  MinValue,  (UInt16)(MinValue.Capacity + 1),  out MinTime,  MinTime_C,  (UInt16)(MinTime_C.Capacity + 1),  out MinStatus,  minstatus,  (UInt16)(minstatus.Capacity + 1),
                                             out InterpVal, IntrpValue, (UInt16)(IntrpValue.Capacity + 1), out InterpTime, IntrpTime_C, (UInt16)(IntrpTime_C.Capacity + 1), out InterpStatus, intrpstatus, (UInt16)(intrpstatus.Capacity + 1),
                                             out StandardDeviation);

            if (nReturn == 0)
            {
                SnapValStr = SnapValue.ToString().TrimEnd(new char[] { (char)0x00 }).Trim();
                AvgValStr = AvgValue.ToString().TrimEnd(new char[] { (char)0x00 }).Trim();
                MaxValStr = MaxValue.ToString().TrimEnd(new char[] { (char)0x00 }).Trim();
                MinValStr = MinValue.ToString().TrimEnd(new char[] { (char)0x00 }).Trim();
                InterpValStr = IntrpValue.ToString().TrimEnd(new char[] { (char)0x00 }).Trim();

                SnapTimeStr = SnapTime_C.ToString().TrimEnd(new char[] { (char)0x00 }).Trim();
                AvgTimeStr = AvgTime_C.ToString().TrimEnd(new char[] { (char)0x00 }).Trim();
                MaxTimeStr = MaxTime_C.ToString().TrimEnd(new char[] { (char)0x00 }).Trim();
                MinTimeStr = MinTime_C.ToString().TrimEnd(new char[] { (char)0x00 }).Trim();
                InterpTimeStr = IntrpTime_C.ToString().TrimEnd(new char[] { (char)0x00 }).Trim();

                SnapStatusStr = snapstatus.ToString().TrimEnd(new char[] { (char)0x00 }).Trim();
                AvgStatusStr  = avgstatus.ToString().TrimEnd(new char[] { (char)0x00 }).Trim();
                MaxStatusStr  = maxstatus.ToString().TrimEnd(new char[] { (char)0x00 }).Trim();
                MinStatusStr  = minstatus.ToString().TrimEnd(new char[] { (char)0x00 }).Trim();
                InterpStatusStr = intrpstatus.ToString().TrimEnd(new char[] { (char)0x00 }).Trim();

            }
            else
            {
                // On any non-zero code every output, including the doubles, ints and codes the
                // native call itself wrote, is reset to zero or an empty string, so a caller sees
                // no partial record.
                SnapVal = 0.0;
                SnapValStr = "";

                AvgVal = 0.0;
                AvgValStr = "";

                MaxVal = 0.0;
                MaxValStr = "";

                MinVal = 0.0;
                MinValStr = "";

                InterpVal = 0.0;
                InterpValStr = "";

                SnapTime = 0;
                SnapTimeStr = "";

                AvgTime = 0;
                AvgTimeStr = "";

                MaxTime = 0;
                MaxTimeStr = "";

                MinTime = 0;
                MinTimeStr = "";

                InterpTime = 0;
                InterpTimeStr = "";

                SnapStatus  = 0;
                SnapStatusStr = "";

                AvgStatus = 0;
                AvgStatusStr = "";

                MaxStatus = 0;
                MaxStatusStr = "";

                MinStatus = 0;
                MinStatusStr = "";

                InterpStatus = 0;
                InterpStatusStr = "";

                StandardDeviation = 0.0;
            }

            return nReturn;
        }


        /// <summary>
        /// Looks up the text for a history error code in a 256-character buffer, passing 257 as an
        /// int length. The description is filled only when the lookup itself returns 0.
        /// </summary>
        public static Int32 GetHistoryError(Int32 ErrorCode, out String ErrorDescription)
        {
            int nRetVal;
            StringBuilder strError;


            strError = new StringBuilder(256);
            nRetVal = GetHistoryError(ErrorCode, strError, strError.Capacity + 1);

            if (nRetVal == 0)
                ErrorDescription = (strError.ToString().TrimEnd(new char[] { (char)0x00 }).Trim());
            else
                ErrorDescription = "";
            return (nRetVal);

        }

        /// <summary>
        /// History is filled from the 32-character buffer even when the native call returns
        /// non-zero, so callers should check the return code before using it.
        /// </summary>
        public static Int32 DnaHistResolveHistoryName(string Point, out String History)
        {
            StringBuilder strHistory;
            int nRetVal;

            strHistory = new StringBuilder(32);
            nRetVal = DnaHistResolveHistoryName(Point, strHistory, (UInt16)(strHistory.Capacity + 1));

            History = (strHistory.ToString().TrimEnd(new char[] { (char)0x00 }).Trim());

            return (nRetVal);
        }


        /// <summary>
        /// The error text is read from a 32-character buffer and returned whatever the return code
        /// is.
        /// </summary>
        public static Int32 DnaHistDefinePoint(String History, String Point, UInt16 DaystoRetain, UInt16 Precision, out String Error)
        {
            int nRetVal;
            StringBuilder err;

            err = new StringBuilder(32);

            nRetVal = DnaHistDefinePoint(History, Point, DaystoRetain, Precision, err, (UInt16)(err.Capacity + 1));

            Error = (err.ToString().TrimEnd(new char[] { (char)0x00 }).Trim());

            return (nRetVal);
        }


        /// <summary>
        /// The three lists must be the same length, or EzDNAApiNetException is thrown before any
        /// native call. The count is TimeList.Length cut to 16 bits, so 65537 entries would be sent
        /// as a count of 1.
        /// </summary>
        public static Int32 DnaHistUpdateInsertValues(String History, String Point, int[] TimeList, UInt16[] StatusList, String[] ValueList, out String Error)
        {
            int nRetVal;
            StringBuilder err;

            if (TimeList.Length != StatusList.Length || StatusList.Length != ValueList.Length)
                throw new EzDNAApiNetException("TimeList, StatusList, and ValueList contain a different number of elements.");

            err = new StringBuilder(1024);

            nRetVal = DnaHistUpdateInsertValues(History, Point, (UInt16)(TimeList.Length), TimeList, StatusList, ValueList, err, (UInt16)(err.Capacity + 1));

            Error = (err.ToString().TrimEnd(new char[] { (char)0x00 }).Trim());

            return (nRetVal);
        }


        /// <summary>
        /// Same length check, 16-bit count and 1024-character error buffer as
        /// DnaHistUpdateInsertValues, passed to the append import for a service.
        /// </summary>
        public static Int32 DnaHistAppendValues(String Service, String Point, Int32[] TimeList, UInt16[] StatusList, String[] ValueList, out String Error)
        {
            int nRetVal;
            StringBuilder err;

            if (TimeList.Length != StatusList.Length || StatusList.Length != ValueList.Length)
                throw new EzDNAApiNetException("TimeList, StatusList, and ValueList contain a different number of elements.");

            err = new StringBuilder(1024);

            nRetVal = DnaHistAppendValues(Service, Point, (UInt16)(TimeList.Length), TimeList, StatusList, ValueList, err,
                                          (UInt16)(err.Capacity + 1));

            Error = (err.ToString().TrimEnd(new char[] { (char)0x00 }).Trim());

            return (nRetVal);
        }

        /// <summary>
        /// Deletes a single value at an int time, with a 64-character error buffer whose text is
        /// returned whatever the return code is.
        /// </summary>
        public static Int32 DnaHistDeleteValue(String History, String Point, Int32 Time, out String Error)
        {
            int nRetVal;
            StringBuilder err;

            err = new StringBuilder(64);

            nRetVal = DnaHistDeleteValue(History, Point, Time, err, (UInt16)(err.Capacity + 1));

            Error = (err.ToString().TrimEnd(new char[] { (char)0x00 }).Trim());

            return (nRetVal);
        }


        /// <summary>
        /// PointCount comes from the caller rather than from the arrays, and ErrorList is handed to
        /// the native call as given.
        /// </summary>
        public static Int32 DnaHistDeleteBlock(String History, UInt16 PointCount, String[] PointList, int[] StartTimeList, int[] EndTimeList,
                                               int[] ErrorList, out String Error)
        {
            int nRetVal;
            StringBuilder err;

            err = new StringBuilder(1024);

            nRetVal = DnaHistDeleteBlock(History, PointCount, PointList, StartTimeList, EndTimeList, ErrorList, err,
                                         (UInt16)(err.Capacity + 1));

            Error = (err.ToString().TrimEnd(new char[] { (char)0x00 }).Trim());

            return (nRetVal);
        }


        /// <summary>
        /// The cast to UInt32 and back to Int32 keeps the same bits, so the native return value
        /// reaches the caller unchanged.
        /// </summary>
        public static Int32 DnaHistQueueAppendValue(string Service, string Point, int Time, UInt16 Status, string Value,
                                                    out string Error)
        {
            StringBuilder err;
            UInt32 retVal;

            err = new StringBuilder(1024);

            retVal = (UInt32)DnaHistQueueAppendValue(Service, Point, Time, Status, Value, err, (UInt16)(err.Capacity + 1));

            Error = err.ToString().TrimEnd(new char[] { (char)0x00 }).Trim();

            return (Int32)retVal;
        }

        /// <summary>
        /// Same shape as DnaHistQueueAppendValue, passed to the queued update-insert import.
        /// </summary>
        public static Int32 DnaHistQueueUpdateInsertValue(string Service, string Point, int Time, UInt16 Status, string Value,
                                                          out string Error)
        {
            StringBuilder err;
            UInt32 retVal;

            err = new StringBuilder(1024);

            retVal = (UInt32)DnaHistQueueUpdateInsertValue(Service, Point, Time, Status, Value, err, (UInt16)(err.Capacity + 1));

            Error = err.ToString().TrimEnd(new char[] { (char)0x00 }).Trim();

            return (Int32)retVal;
        }

        /// <summary>
        /// Takes only service and point, with the same 1024-character error buffer and return
        /// handling as the queue calls.
        /// </summary>
        public static Int32 DnaHistFlushUpdateInsertValues(string Service, string Point, out string Error)
        {
            StringBuilder err;
            UInt32 retVal;

            err = new StringBuilder(1024);

            retVal = (UInt32)DnaHistFlushUpdateInsertValues(Service, Point, err, (UInt16)(err.Capacity + 1));

            Error = err.ToString().TrimEnd(new char[] { (char)0x00 }).Trim();

            return (Int32)retVal;
        }

        /// <summary>
        /// Same shape as DnaHistFlushUpdateInsertValues, passed to the append flush import.
        /// </summary>
        public static Int32 DnaHistFlushAppendValues(string Service, string Point, out string Error)
        {
            StringBuilder err;
            UInt32 retVal;

            err = new StringBuilder(1024);

            retVal = (UInt32)DnaHistFlushAppendValues(Service, Point, err, (UInt16)(err.Capacity + 1));

            Error = err.ToString().TrimEnd(new char[] { (char)0x00 }).Trim();

            return (Int32)retVal;
        }

        /// <summary>
        /// Checks that the source point list and the four time and millisecond lists have equal
        /// lengths; if not, it returns -1 with an explanatory message and makes no native call. The
        /// three flags become 0 or 1 through Convert.ToInt32, the point count is
        /// SourcePointList.Length, and no callback is passed.
        /// </summary>
        public static Int32 HistoryToHistoryTransfer(String SourceHistory, String DestinationHistory, string[] SourcePointList,
                                                     string[] DestinationPointList, int[] StartEntryList, UInt16[] StartMillisList, int[] EndEntryList, UInt16[] EndMillisList,
                                                     bool ReplaceExisting, bool UseInserts, bool CreateNoExist, out string Error)
        {
            StringBuilder   err;
            Int32           retVal;


            if (SourcePointList.Length != StartEntryList.Length || StartEntryList.Length != StartMillisList.Length ||
                StartMillisList.Length != EndEntryList.Length || EndEntryList.Length != EndMillisList.Length)
            {
                Error = "SourcePointList, StartEntryList, StartMillisList, EndEntryList, and EndMillisList contain a different " +
                        "number of elements. All Lists must have same number of elements.";
                return -1;
            }

            err     = new StringBuilder(1024);
            retVal  = HistoryToHistoryTransfer(SourceHistory, DestinationHistory, SourcePointList.Length, SourcePointList, DestinationPointList, StartEntryList,
                                                StartMillisList, EndEntryList, EndMillisList, Convert.ToInt32(ReplaceExisting), Convert.ToInt32(UseInserts), Convert.ToInt32(CreateNoExist),
                                                err, (UInt16)(err.Capacity + 1), IntPtr.Zero);

            Error = err.ToString().TrimEnd(new char[] { (char)0x00 }).Trim();

            return retVal;
        }

        /// <summary>
        /// Same checks, flag conversion and argument layout as HistoryToHistoryTransfer, passed to
        /// the block transfer import.
        /// </summary>
        public static Int32 IntermediateHSTransferBlocks(String SourceHistory, String DestinationHistory, string[] SourcePointList,
                                                         string[] DestinationPointList, int[] StartEntryList, UInt16[] StartMillisList, int[] EndEntryList, UInt16[] EndMillisList,
                                                         bool ReplaceExisting, bool UseInserts, bool CreateNoExist, out string Error)
        {
            StringBuilder   err;
            Int32           retVal;


            if (SourcePointList.Length != StartEntryList.Length || StartEntryList.Length != StartMillisList.Length ||
                StartMillisList.Length != EndEntryList.Length || EndEntryList.Length != EndMillisList.Length)
            {
                Error = "SourcePointList, StartEntryList, StartMillisList, EndEntryList, and EndMillisList contain a different " +
                        "number of elements. All Lists must have same number of elements.";
                return -1;
            }

            err     = new StringBuilder(1024);
            retVal  = IntermediateHSTransferBlocks(SourceHistory, DestinationHistory, SourcePointList.Length, SourcePointList, DestinationPointList, StartEntryList,
                                                    StartMillisList, EndEntryList, EndMillisList, Convert.ToInt32(ReplaceExisting), Convert.ToInt32(UseInserts), Convert.ToInt32(CreateNoExist),
                                                    err, (UInt16)(err.Capacity + 1), IntPtr.Zero);

            Error = err.ToString().TrimEnd(new char[] { (char)0x00 }).Trim();

            return retVal;
        }

        /// <summary>
        /// Lists a history service's points in two native calls: one for the count, one to fill
        /// that many 32-character entries. Empty entries are then dropped.
        /// </summary>
        public static Int32 DnaGetHistoryPointList(String HistoryService, out String[] ArrPointList)
        {
            String[] tmpArrPointList = null;
            Int32   nretVal = 0;
            Int32   nPoints = 0;
            Int32   nSize = -1;
            String  PointID;

            ArrPointList = null;

            // If the count call fails, or succeeds with zero or fewer points, ArrPointList stays
            // null and the count call's code is returned, so S_OK can come back with a null list.
            if((nretVal = DnaGetHistPointCount(HistoryService, out nPoints)) != (Int32)ResultCodes.S_OK || nPoints <= 0)
                return nretVal;

            tmpArrPointList = new String[nPoints];

            for (int i = 0; i < nPoints; i++)
                tmpArrPointList[i] = new String('\0', 32);

            if ((nretVal = DnaGetHistoryPointList((uint)nPoints, HistoryService, tmpArrPointList, 32)) == (Int32)ResultCodes.S_OK)
            {
                nSize = 0;
                ArrPointList = new String[nPoints];
                for (int i = 0; i < nPoints; i++)
                {
                    PointID = tmpArrPointList[i].TrimEnd(new char[] { (char)0x00 }).Trim();

                    // Non-empty IDs are packed toward the front with nSize as the write index; for
                    // example, 5 entries with 2 blank give IDs at 0..2 and nSize 3.
                    if (PointID != null && PointID != "")
                        ArrPointList[nSize++] = PointID;
                }

                // The array is shrunk to the packed count only when blanks were dropped; if the
                // fill call failed, ArrPointList stays null.
                if (nSize < nPoints)
                    Array.Resize(ref (ArrPointList), nSize);
            }
            return nretVal;
        }

        /// <summary>
        /// Reads the next value for a key opened by EzGetHist or EzGetHistDirect, with the value
        /// returned both as text and as an UberValueObject built from a type code and 16 raw bytes.
        /// </summary>
        public static Int32 EzGetNextHist(
                                    UInt32  uiKey,
                                    out Int64   i64UTCTime,
                                    out UInt32  uiNanoseconds,
                                    out String   strTime,
                                    out UberValueObject uberValueObject,
                                    out String   strValue,
                                    out UInt16  usStatus,
                                    out String   strStatus,
                                    out Int64   i64RawStatus,
                                    out String   strRawStatus)
        {
            Int32           retVal;
            StringBuilder   strTimeTmp;
            StringBuilder   strValueTmp;
            StringBuilder   strStatusTmp;
            StringBuilder   strRawStatusTmp;
            Byte            ucType = 0;
            Byte[]          uberObject = null;

            strTimeTmp = new StringBuilder(40);
            strValueTmp = new StringBuilder(17);
            strStatusTmp = new StringBuilder(255);
            strRawStatusTmp = new StringBuilder(255);
            // The byte buffer's length is passed exactly, with no extra element, unlike the text
            // buffers.
            uberObject = new Byte[16];

            retVal = EzGetNextHist(uiKey, out i64UTCTime, out uiNanoseconds, strTimeTmp, (UInt16)(strTimeTmp.Capacity + 1), out ucType, uberObject, 
                (UInt16)(uberObject.Length), strValueTmp, (UInt16)(strValueTmp.Capacity + 1), out usStatus, strStatusTmp, (UInt16)(strStatusTmp.Capacity + 1),
                out i64RawStatus, strRawStatusTmp, (UInt16)(strRawStatusTmp.Capacity + 1));

            if (retVal == (Int32)(ResultCodes.S_OK))
            {
                strTime = strTimeTmp.ToString().TrimEnd(new char[] { (char)0x00 }).Trim();
                strValue = strValueTmp.ToString().TrimEnd(new char[] { (char)0x00 }).Trim();
                strStatus = strStatusTmp.ToString().TrimEnd(new char[] { (char)0x00 }).Trim();
                strRawStatus = strRawStatusTmp.ToString().TrimEnd(new char[] { (char)0x00 }).Trim();

                // The UberValueObject gets the same trimmed value text that is returned in
                // strValue.
                uberValueObject = new UberValueObject(ucType, uberObject, strValueTmp.ToString().TrimEnd(new char[] { (char)0x00 }).Trim());
            }
            else
            {
                // On failure every output is reset, including the time and status fields the
                // native call itself wrote, and uberValueObject is null.
                i64UTCTime = 0;
                uiNanoseconds = 0;
                strTime = "";
                uberValueObject = null;
                strValue = "";
                usStatus = 0;
                strStatus = "";
                i64RawStatus = 0;
                strRawStatus = "";
            }
            return retVal;
        }
        /// <summary>
        /// Count is taken from the caller and not checked against the arrays. AllowInserts becomes
        /// 1 or 0 and DataType is converted to a byte. Error is the 256-character buffer's text as
        /// returned, without the NUL and space trimming the other wrappers apply.
        /// </summary>
        public static Int32 EzHistSetValues(
                                            String   Service,
                                            String   Point,
                                            Boolean  AllowInserts,
                                            UberDataTypeEnum   DataType,
                                            UInt16   Count,
                                            Int64[]  TimeList,
                                            UInt32[] NanoList,
                                            UInt16[] StatusList,
                                            UInt64[] RawStatusList,
                                            String[] ValueList,
                                            out String   Error)
        {
            StringBuilder error;
            error = new StringBuilder(256);
            Int32 retVal;

            retVal = EzHistSetValues(Service, Point, ((AllowInserts == false) ? 0 : 1), Convert.ToByte(DataType), Count, TimeList, NanoList, StatusList, RawStatusList, ValueList, error, (Int32)(error.Capacity + 1));

            Error = error.ToString();

            return retVal;
        }
        /// <summary>
        /// Reads many points at once into ValueMatrix, which must have at least PointList.Length
        /// entries. Entries that already have a PointId keep their key, status and LastSecs, so
        /// repeated calls continue each point's request, collecting up to 32 new values per point
        /// per call. It returns -1 for an empty matrix.
        /// </summary>
        public static Int32 DNAGetHistValueAllMatrixUTC(T_DataPointValueList[] ValueMatrix, String[] PointList, Int64 StartTime, Int64 EndTime, UInt16 ReadMethod, UInt16 PeriodSecs)
        {
            const Int16 MAX_PARALLEL_THREADS = 10;
            const Int16 THREAD_SLEEP = 50;

            Int64   pointRange;
            UInt64  i = 0;
            Int32   tPointCount,
                    pointRemainder;
            T_ThreadInfo[] tThreadInfo;
            Int32   numberOfThreads = 0;
            Thread[] tArray;

            if (ValueMatrix.LongLength == 0)
                return -1;

            tPointCount = PointList.Length;

            // Per-call setup: a blank PointId takes the name from PointList at the same index and
            // starts from a reset state, while an entry that already has a PointId is left as it
            // is.
            for (int nLcv = 0; nLcv < tPointCount; nLcv++)
            {
                if (tPointCount > 0 && (ValueMatrix[nLcv].PointId == null || ValueMatrix[nLcv].PointId.Trim().Length == 0))
                {
                    ValueMatrix[nLcv].PointId = PointList[nLcv];
                    ValueMatrix[nLcv].Key = 0;
                    ValueMatrix[nLcv].LastSecs = 0;
                    ValueMatrix[nLcv].Status = 0;
                }

                // The 32-slot value buffer is allocated once and reused; Size is reset each call
                // so a call's values overwrite the previous batch.
                if (ValueMatrix[nLcv].DataPointStruct == null)
                    ValueMatrix[nLcv].DataPointStruct = new T_DataPointValue[32];
                
                ValueMatrix[nLcv].Size = 0;
                ValueMatrix[nLcv].Error = 0;
            }

            // Splits the points into at most ten contiguous ranges, the first pointRemainder
            // ranges one larger. For example, 23 points give pointRange 2 and remainder 3, so
            // threads cover 0-2, 3-5, 6-8, then 9-10 through 21-22: ten threads. With 4 points,
            // pointRange is 0 and each of four threads gets one point.
            pointRange = tPointCount / MAX_PARALLEL_THREADS;
            pointRemainder = tPointCount % MAX_PARALLEL_THREADS;
            tThreadInfo = new T_ThreadInfo[MAX_PARALLEL_THREADS];

            numberOfThreads = 0;
            tArray = new Thread[MAX_PARALLEL_THREADS];

            while (i < (UInt64)tPointCount)
            {
                tThreadInfo[numberOfThreads] = new T_ThreadInfo();
                tThreadInfo[numberOfThreads].startPointRange = (int)i;
                tThreadInfo[numberOfThreads].endPointRange = tThreadInfo[numberOfThreads].startPointRange + (int)pointRange - 1;

                if (pointRemainder > 0)
                {
                    tThreadInfo[numberOfThreads].endPointRange++;
                    pointRemainder--;
                }

                // Every thread shares the same matrix array, but their index ranges do not
                // overlap, so each entry is written by one thread only.
                tThreadInfo[numberOfThreads].dataMatrix = ValueMatrix;
                
                // The next range starts right after this one's inclusive end; the loop ends once
                // the ranges cover every point.
                i = (UInt64)tThreadInfo[numberOfThreads].endPointRange + 1;

                tThreadInfo[numberOfThreads].startSecs = StartTime;
                tThreadInfo[numberOfThreads].endSecs = EndTime;
                tThreadInfo[numberOfThreads].readMethod = ReadMethod; // R = 0, A = 1, S = 2, MN = 3, MX = 4, I = 16, Total = 8
                tThreadInfo[numberOfThreads].periodSecs = PeriodSecs;

                tArray[numberOfThreads] = new Thread(ReadHistListThread);
                tArray[numberOfThreads].Name = "ReadHistListThread" + numberOfThreads.ToString();
                // Background threads do not keep the process alive if it ends while reads are
                // still running.
                tArray[numberOfThreads].IsBackground = true;
                tArray[numberOfThreads].Start(tThreadInfo[numberOfThreads]);

                tThreadInfo[numberOfThreads].number = numberOfThreads++;
            }

            // Wait until all string histories are complete.
            while (true)
            {
                // If any thread is still running go back to sleep.
                for (i = 0; i < (UInt64)MAX_PARALLEL_THREADS; i++)
                {
                    if (tArray[i] != null && tArray[i].IsAlive == true)
                        break;
                }

                // i reaches MAX_PARALLEL_THREADS only when the scan found no live thread; slots
                // never started stay null and are skipped. With zero points no thread starts and
                // the method returns WARN_NO_DATA_FOUND straight away.
                if (i == (UInt64)MAX_PARALLEL_THREADS)
                {
                    // Find is any points have gotten a table handle.
                    for (int j = 0; j < tPointCount; j++)
                    {
                        // Returns 0 as soon as one point's Status differs from 2; only when every
                        // point holds 2 does WARN_NO_DATA_FOUND come back.
                        if (ValueMatrix[j].Status != 2)
                            return 0;
                    }
                    return (int)(ResultCodes.WARN_NO_DATA_FOUND);
                }
                // Polls every 50 ms, so the call blocks until every worker thread has finished.
                System.Threading.Thread.Sleep(THREAD_SLEEP);
            }
        }

        /// <summary>
        /// Worker for one range of matrix entries. For each point it opens a request if none exists
        /// yet, then reads values into the point's buffer until a non-zero code, an error state or
        /// 32 stored values stops it, and records where reading reached.
        /// </summary>
        private static void ReadHistListThread(Object input)
        {
            if (input == null)
                return;

            Int32           u, rc = 0;
            Int32           maxPoints = 0;
            Int32           endPoints = -1;
            Int32           errorsPoints = -1;
            T_DataPointValue dataPointStruct,
                            lastDataValue;
            UInt32          Key;
            Int32           currentSecs;

            endPoints = 0;
            errorsPoints = 0;

            // Cast thread object into local thread struct.
            T_ThreadInfo local = (T_ThreadInfo)input;

            // The range is inclusive, so a range of 3-5 covers three points.
            maxPoints = local.endPointRange - local.startPointRange + 1;
            T_DataPointValueList[] dataMatrix = local.dataMatrix;

            UInt16 readMethod = local.readMethod;

            Key = 0;
            for (int uLcv = 0; uLcv < maxPoints; uLcv++)
            {
                u = local.startPointRange + uLcv;

                // Stops the whole worker if its range runs past the end of the matrix.
                if (u >= dataMatrix.LongLength)
                    return;

                // Each point starts from a clean return code, so one point's end or failure does
                // not stop the next point's read.
                rc = (Int32)ResultCodes.S_OK;

                // Only entries still at KEY_INIT open a request; KEY_OK entries keep reading from
                // their existing key on a later call, and KEY_ERROR entries fail the read loop
                // condition and are not read.
                if (dataMatrix[u].Status == T_DataPointValueList.KEY_INIT)
                {
                    // The 64-bit start and end seconds are narrowed to int for the UTC imports.
                    switch (readMethod)
                    {
                        case (UInt16)(eDNAHistoryEnum.EDNA_HIST_RAW):
                            rc = DnaGetHistRawUTC(dataMatrix[u].PointId, (int)local.startSecs, (int)local.endSecs, out Key);
                            dataMatrix[u].Key = Key;
                            break;
                        case (UInt16)(eDNAHistoryEnum.EDNA_HIST_AVG):
                            rc = DnaGetHistAvgUTC(dataMatrix[u].PointId, (int)local.startSecs, (int)local.endSecs, local.periodSecs, out Key);
                            dataMatrix[u].Key = Key;
                            break;
                        case (UInt16)(eDNAHistoryEnum.EDNA_HIST_SNAP):
                            rc = DnaGetHistSnapUTC(dataMatrix[u].PointId, (int)local.startSecs, (int)local.endSecs, local.periodSecs, out Key);
                            dataMatrix[u].Key = Key;
                            break;
                        case (UInt16)(eDNAHistoryEnum.EDNA_HIST_MIN):
                            rc = DnaGetHistMinUTC(dataMatrix[u].PointId, (int)local.startSecs, (int)local.endSecs, local.periodSecs, out Key);
                            dataMatrix[u].Key = Key;
                            break;
                        case (UInt16)(eDNAHistoryEnum.EDNA_HIST_MAX):
                            rc = DnaGetHistMaxUTC(dataMatrix[u].PointId, (int)local.startSecs, (int)local.endSecs, local.periodSecs, out Key);
                            dataMatrix[u].Key = Key;
                            break;
                        case (UInt16)(eDNAHistoryEnum.EDNA_HIST_INTERP):
                            rc = DnaGetHistInterpUTC(dataMatrix[u].PointId, (int)local.startSecs, (int)local.endSecs, local.periodSecs, out Key);
                            dataMatrix[u].Key = Key;
                            break;
                        case (UInt16)(eDNAHistoryEnum.EDNA_HIST_TOTAL):
                            rc = DnaGetHistTotalUTC(dataMatrix[u].PointId, (int)local.startSecs, (int)local.endSecs, local.periodSecs, out Key);
                            dataMatrix[u].Key = Key;
                            break;
                        // An unknown read method opens no request, and the point is marked KEY_OK
                        // with no key.
                        default:
                            break;
                    }

                    // A failed open stores the code in Error and marks the point KEY_ERROR, which
                    // keeps it out of the read loop on this and every later call.
                    if (rc == (Int32)ResultCodes.S_OK)
                        dataMatrix[u].Status = T_DataPointValueList.KEY_OK;
                    else
                    {
                        dataMatrix[u].Error = rc;
                        dataMatrix[u].Status = T_DataPointValueList.KEY_ERROR;
                    }
                }

                // Cleared per point so a time from the previous point is never used as this
                // point's restart time.
                lastDataValue.Value = 0.0;
                lastDataValue.Seconds = 0;
                lastDataValue.Status = "";

                // Reading also stops once Size reaches 32, the size of the buffer allocated in
                // DNAGetHistValueAllMatrixUTC; the key stays open for the next call.
                while(rc == (Int32)ResultCodes.S_OK && dataMatrix[u].Status != T_DataPointValueList.KEY_ERROR && dataMatrix[u].Size < 32)
                {
                    dataPointStruct.Value = 0.0;
                    dataPointStruct.Seconds = 0;
                    dataPointStruct.Status = "";
                    currentSecs = 0;

                    // The status buffer is 12 characters, with 13 passed as its length.
                    StringBuilder status = new StringBuilder(12);
                    // With five arguments including a StringBuilder, this resolves to the private
                    // import, not the public four-output wrapper.
                    rc = DnaGetNextHistUTC((UInt32)dataMatrix[u].Key, out dataPointStruct.Value, out currentSecs, status, (ushort)(status.Capacity + 1));

                    dataPointStruct.Seconds = currentSecs;
                    dataPointStruct.Status = status.ToString();
                    if (rc != (Int32)ResultCodes.S_OK)
                    {
                        // If nothing has been read yet, the restart goes from the last value of an
                        // earlier call, or else from the requested start.
                        if (lastDataValue.Seconds == 0)
                            lastDataValue.Seconds = dataMatrix[u].LastSecs > 0 ? dataMatrix[u].LastSecs : local.startSecs;

                        if (rc == (Int32)ResultCodes.S_ULWW_V1_AV_DATA_TS_DATA || rc == (Int32)ResultCodes.WARN_DUP_DATA_TIMES_REMOVED)
                        {
                            // The old request is cancelled, then a raw request is always opened
                            // first, whatever the read method. When the switch below opens the
                            // method's own request in its place, the raw one is cancelled.
                            DNACancelHistRequest((UInt32)dataMatrix[u].Key);
                            rc = DnaGetHistRawUTC(dataMatrix[u].PointId, (int)lastDataValue.Seconds, (int)local.endSecs, out Key);
                            
                            dataMatrix[u].Key = Key;
                            UInt32 rawKey = Key;

                            switch (readMethod)
                            {
                                case (UInt16)(eDNAHistoryEnum.EDNA_HIST_RAW):
                                    rc = DnaGetHistRawUTC(dataMatrix[u].PointId, (int)lastDataValue.Seconds, (int)local.endSecs, out Key);
                                    dataMatrix[u].Key = Key;
                                    break;
                                case (UInt16)(eDNAHistoryEnum.EDNA_HIST_AVG):
                                    rc = DnaGetHistAvgUTC(dataMatrix[u].PointId, (int)lastDataValue.Seconds, (int)local.endSecs, local.periodSecs, out Key);
                                    dataMatrix[u].Key = Key;
                                    break;
                                case (UInt16)(eDNAHistoryEnum.EDNA_HIST_SNAP):
                                    rc = DnaGetHistSnapUTC(dataMatrix[u].PointId, (int)lastDataValue.Seconds, (int)local.endSecs, local.periodSecs, out Key);
                                    dataMatrix[u].Key = Key;
                                    break;
                                case (UInt16)(eDNAHistoryEnum.EDNA_HIST_MIN):
                                    rc = DnaGetHistMinUTC(dataMatrix[u].PointId, (int)lastDataValue.Seconds, (int)local.endSecs, local.periodSecs, out Key);
                                    dataMatrix[u].Key = Key;
                                    break;
                                case (UInt16)(eDNAHistoryEnum.EDNA_HIST_MAX):
                                    rc = DnaGetHistMaxUTC(dataMatrix[u].PointId, (int)lastDataValue.Seconds, (int)local.endSecs, local.periodSecs, out Key);
                                    dataMatrix[u].Key = Key;
                                    break;
                                case (UInt16)(eDNAHistoryEnum.EDNA_HIST_INTERP):
                                    rc = DnaGetHistInterpUTC(dataMatrix[u].PointId, (int)lastDataValue.Seconds, (int)local.endSecs, local.periodSecs, out Key);
                                    dataMatrix[u].Key = Key;
                                    break;
                                case (UInt16)(eDNAHistoryEnum.EDNA_HIST_TOTAL):
                                    rc = DnaGetHistTotalUTC(dataMatrix[u].PointId, (int)lastDataValue.Seconds, (int)local.endSecs, local.periodSecs, out Key);
                                    dataMatrix[u].Key = Key;
                                    break;
                                default:
                                    break;
                            }
                            // If the method's own request got a different key, the raw request
                            // opened just before is closed so it is not left open.
                            if (dataMatrix[u].Key != rawKey)
                                DNACancelHistRequest(rawKey);
                            // The loop condition re-tests the code from the last open, so reading
                            // goes on only if the replacement request opened with S_OK.
                            continue;
                        }

                        // Both branches store the code and mark the point KEY_ERROR, so any other
                        // non-zero code from a read ends this point for good.
                        if (rc == (Int32)ResultCodes.WARN_NO_DATA_FOUND)
                        {
                            dataMatrix[u].Error = rc;
                            dataMatrix[u].Status = T_DataPointValueList.KEY_ERROR;
                        }
                        else
                        {
                            dataMatrix[u].Error = rc;
                            dataMatrix[u].Status = T_DataPointValueList.KEY_ERROR;
                        }
                    }
                    else
                    {
                        // The value goes into the next free slot and becomes the restart point if
                        // a later read needs to restart.
                        dataMatrix[u].DataPointStruct[dataMatrix[u].Size] = dataPointStruct;
                        dataMatrix[u].Error = (Int32)(ResultCodes.S_OK);
                        dataMatrix[u].Size++;
                        lastDataValue = dataPointStruct;

                        endPoints++;
                    }
                }

                // LastSecs is recorded only for points still in KEY_OK, and only when a value was
                // seen or a restart time was set.
                if (dataMatrix[u].Status == T_DataPointValueList.KEY_OK)
                {
                    if (lastDataValue.Seconds > 0)
                        dataMatrix[u].LastSecs = lastDataValue.Seconds;
                }

                // Just in case we exit with an unfinished key.
                switch (rc)
                {
                    // These codes are the ones this worker itself handles; any other final code is
                    // counted in errorsPoints.
                    case (Int32)ResultCodes.S_OK:
                    case (Int32)ResultCodes.S_ULWW_V1_AV_DATA_TS_DATA:
                    case (Int32)ResultCodes.WARN_DUP_DATA_TIMES_REMOVED:
                    case (Int32)(ResultCodes.WARN_NO_DATA_FOUND):
                        break;
                    default:
                       errorsPoints++;
                       break;
                }
            }
        }

        /// <summary>
        /// Cancels the request of every entry that has left KEY_INIT, including those already in
        /// error, and leaves it as KEY_ERROR with key 0. Because the setup in
        /// DNAGetHistValueAllMatrixUTC resets only entries with a blank PointId, such an entry must
        /// have its PointId cleared or its status set back to KEY_INIT before it can be read again.
        /// </summary>
        public static Int32 DNACancelHistValueAllMatrix(T_DataPointValueList[] ValueMatrix)
        {
            Int32 nLcv;

            Int32 nPointCount = 0;

            nPointCount = (Int32)ValueMatrix.LongLength;

            for (nLcv = 0; nLcv < nPointCount; nLcv++)
            {
                if (ValueMatrix[nLcv].Status != T_DataPointValueList.KEY_INIT)
                {
                    DNACancelHistRequest((UInt32)(ValueMatrix[nLcv].Key));
                    ValueMatrix[nLcv].Status = T_DataPointValueList.KEY_ERROR;
                    ValueMatrix[nLcv].Key = 0;
                }
            }

            return 0;
        }
        #endregion
    }
}
