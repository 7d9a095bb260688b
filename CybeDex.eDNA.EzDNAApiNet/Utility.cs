using System;
using System.Text;
using System.Runtime.InteropServices;
using System.Security;

namespace CybeDex.eDNA.EzDNAApiNet
{
    /// <summary>
    /// Static wrapper over the native client library; the public methods allocate fixed-size
    /// buffers, call the native function, then strip trailing NULs and whitespace from the result.
    /// </summary>
    public static class Utility
    {
        /// <summary>
        /// The values are passed to the native call as a ushort, so they must match the history
        /// method codes, as EDNA_HIST_SNAP and EDNA_HIST_INTERP do.
        /// </summary>
        public enum TimedValueMethod
        {
            Snap = 2,
            Interp = 16
        }

        /// <summary>
        /// DnaClientGetUserid
        /// </summary>
        [DllImport(NativeDllImportNames.EzDnaAPI)]
        private static extern DNAClientReturnStatus DnaClientGetUserid(StringBuilder UserID, int UserIDCapacity);
        /// <summary>
        /// DnaClientSetUserid
        /// </summary>
        [DllImport(NativeDllImportNames.EzDnaAPI)]
        public static extern int DnaClientSetUserid(string UserID);

        /// <summary>
        /// DnaClientStop
        /// </summary>
        [DllImport(NativeDllImportNames.EzDnaAPI)]
        public static extern void DnaClientStop();

        /// <summary>
        /// UCTToStringTime
        /// </summary>
        [DllImport(NativeDllImportNames.EzDnaAPI)]
        [Obsolete("Use UTCToStringTime method", false)]
        private static extern void UCTToStringTime(int Time, StringBuilder TimeString, ushort TimeStringCapacity); //Pass capacity rather than reference because of unicode char casting errors!

        /// <summary>
        /// UTCToStringTime
        /// </summary>
        [DllImport(NativeDllImportNames.EzDnaAPI)]
        private static extern void UTCToStringTime(int Time, StringBuilder TimeString, ushort TimeStringCapacity); //Pass capacity rather than reference because of unicode char casting errors!

        /// <summary>
        /// StringToUTCTime
        /// </summary>
        [DllImport(NativeDllImportNames.EzDnaAPI)]
        [Obsolete("Use StringToUTCTimeEx method", false)]
        public static extern int StringToUTCTime([MarshalAs(UnmanagedType.LPStr)] string TimeString);

        /// <summary>
        /// StringToUTCTimeEx
        /// </summary>
        [DllImport(NativeDllImportNames.EzDnaAPI)]
        public static extern int StringToUTCTimeEx([MarshalAs(UnmanagedType.LPStr)] string TimeString);

        /// <summary>
        /// StringToPeriod
        /// </summary>
        [DllImport(NativeDllImportNames.EzDnaAPI)]
        public static extern int StringToPeriod([MarshalAs(UnmanagedType.LPStr)] string PeriodString);

        /// <summary>
        /// DoesIdExist
        /// </summary>
        [DllImport(NativeDllImportNames.EzDnaAPI)]
        public static extern bool DoesIdExist([MarshalAs(UnmanagedType.LPStr)] string PointID);

        /// <summary>
        /// DoesExtendedIdExist
        /// </summary>
        [DllImport(NativeDllImportNames.EzDnaAPI)]
        public static extern bool DoesExtendedIdExist([MarshalAs(UnmanagedType.LPStr)] string Service, [MarshalAs(UnmanagedType.LPStr)] string ExtendedID);

        /// <summary>
        /// HSUTCToStringTime
        /// </summary>
        [DllImport(NativeDllImportNames.EzDnaAPI)]
        private static extern void HSUTCToStringTime(int Time, int Milliseconds, StringBuilder TimeString, ushort TimeStringCapacity); //Pass capacity rather than reference because of unicode char casting errors!

        /// <summary>
        /// StringToHSUTCTime
        /// </summary>
        [DllImport(NativeDllImportNames.EzDnaAPI)]
        [Obsolete("Use StringToHSUTCTimeEx instead")]
        public static extern int StringToHSUTCTime([MarshalAs(UnmanagedType.LPStr)] string TimeString, out int UTCTime, out ushort Milliseconds);

        /// <summary>
        /// StringToHSUTCTimeEx
        /// </summary>
        [DllImport(NativeDllImportNames.EzDnaAPI)]
        public static extern int StringToHSUTCTimeEx([MarshalAs(UnmanagedType.LPStr)] string TimeString, out int UTCTime, out ushort Milliseconds);

        /// <summary>
        /// StringToUHSUTCTime
        /// </summary>
        [DllImport(NativeDllImportNames.EzDnaAPI)]
        public static extern int StringToUHSUTCTime([MarshalAs(UnmanagedType.LPStr)] string TimeString, out int UTCTime, out uint Nanoseconds);

        /// <summary>
        /// StringToHSPeriod
        /// </summary>
        [DllImport(NativeDllImportNames.EzDnaAPI)]
        public static extern int StringToHSPeriod([MarshalAs(UnmanagedType.LPStr)] string PeriodString, out int Period, out ushort Milliseconds);

        /// <summary>
        /// StringToUHSPeriod
        /// </summary>
        [DllImport(NativeDllImportNames.EzDnaAPI)]
        public static extern int StringToUHSPeriod([MarshalAs(UnmanagedType.LPStr)] string PeriodString, out int Period, out uint Nanoseconds);

        /// <summary>
        /// HSStringToPeriod
        /// </summary>
        [DllImport(NativeDllImportNames.EzDnaAPI)]
        public static extern int HSStringToPeriod([MarshalAs(UnmanagedType.LPStr)] string HSPeriodString);

        /// <summary>
        /// UHSUTCToStringTime
        /// </summary>
        [DllImport(NativeDllImportNames.EzDnaAPI)]
        private static extern void UHSUTCToStringTime(int Time, uint nanoseconds, StringBuilder TimeString, ushort TimeStringCapacity, int granularity); //Pass capacity rather than reference because of unicode char casting errors!

        /// <summary>
        /// DNAFillStatus
        /// </summary>
        [DllImport(NativeDllImportNames.EzDnaAPI)]
        private static extern void DNAFillStatus(ushort Status, StringBuilder StatusString, ushort StatusStringCapacity, [MarshalAs(UnmanagedType.LPStr)] string ServiceName); //Pass capacity rather than reference because of unicode char casting errors!

        /// <summary>
        /// DnaGetCustomStatusMap
        /// </summary>
        [DllImport(NativeDllImportNames.EzDnaAPI)]
        private static extern void DnaGetCustomStatusMap([MarshalAs(UnmanagedType.LPStr)] string ServiceName, ushort[] StatusValues, [MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.LPStr), In, Out] string[] StatusDescriptions, ref int MaxDescriptionLength, ref int StatusCount);

        /// <summary>
        /// DnaFillRowColors2
        /// </summary>
        [DllImport(NativeDllImportNames.EzDnaAPI, EntryPoint = "DnaFillRowColors2")]
        private static extern void DNAFillStatusColors([MarshalAs(UnmanagedType.LPStr)] string ServiceName, ushort Status, ref uint foregroundColor, ref uint backgroundColor);

        /// <summary>
        /// DnaGetTimedValue
        /// </summary>
        [DllImport(NativeDllImportNames.EzDnaAPI)]
        private static extern int DnaGetTimedValue([MarshalAs(UnmanagedType.LPStr)] string szPoint, out double pdValue, StringBuilder szValue, ushort nValue, out int ptTime, StringBuilder szTime, ushort nTime, out ushort pusStatus, StringBuilder szStatus, ushort nStatus, ushort usMethod); //Pass capacity rather than reference because of unicode char casting errors!

        /// <summary>
        /// GetClientError
        /// </summary>
        [DllImport(NativeDllImportNames.EzDnaAPI)]
        private static extern int GetClientError(int nErrorCode, StringBuilder strErrorDescription, int cbErrorDescription);

        /// <summary>
        /// SetUseRegionalSettings
        /// </summary>
        [DllImport(NativeDllImportNames.EzDnaAPI)]
        private static extern int SetUseRegionalSettings(int bSetRegional);

        /// <summary>
        /// IsUseRegionalSettings
        /// </summary>
        [DllImport(NativeDllImportNames.EzDnaAPI, EntryPoint = "IsUseRegionalSettings")]
        private static extern int _IsUseRegionalSettings();
        /// <summary>
        /// GetRegionalDateOrder
        /// </summary>
        [DllImport(NativeDllImportNames.EzDnaAPI)]
        public static extern int GetRegionalDateOrder();

        /// <summary>
        /// DnaClientGetGmtTimeBias
        /// </summary>
        [DllImport(NativeDllImportNames.EzDnaAPI, EntryPoint = "DnaClientGetGmtTimeBias")]
        public static extern int DNAClientGetGmtTimeBias(out int nGMTOffset);
        /// <summary>
        /// DnaClientGetGmtDstBias
        /// </summary>
        [DllImport(NativeDllImportNames.EzDnaAPI, EntryPoint = "DnaClientGetGmtDstBias")]
        public static extern int DNAClientGetGmtDstBias(out int nGMTDST);

        /// <summary>
        /// DnaClientSetGmtTimeBias
        /// </summary>
        [DllImport(NativeDllImportNames.EzDnaAPI, EntryPoint = "DnaClientSetGmtTimeBias")]
        public static extern void DNAClientSetGmtTimeBias(int nGMTOffset);
        /// <summary>
        /// DnaClientSetGmtDstBias
        /// </summary>
        [DllImport(NativeDllImportNames.EzDnaAPI, EntryPoint = "DnaClientSetGmtDstBias")]
        public static extern void DNAClientSetGmtDstBias(int nGMTDST);
        /// <summary>
        /// DnaClientResetGmtTimeBiasToLocalTime
        /// </summary>
        [DllImport(NativeDllImportNames.EzDnaAPI, EntryPoint = "DnaClientResetGmtTimeBiasToLocalTime")]
        public static extern void DNAClientResetGmtTimeBiasToLocalTime();

        /// <summary>
        /// Get eDNA UTC time for a DateTime object
        /// </summary>
        public static int GetUTCTime(DateTime DateTime)
        {
            // The epoch is built with DateTimeKind.Utc so that ToUniversalTime and AddSeconds
            // count from 1970-01-01 UTC and not from local midnight.
            DateTime eDnaEpoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
            // A DateTime of Kind Unspecified is treated as local by ToUniversalTime, so its result
            // shifts by the machine's UTC offset.
            TimeSpan ts = DateTime.ToUniversalTime().Subtract(eDnaEpoch);
            // Truncate drops fractional seconds toward zero, so 1.9 s after the epoch gives 1 and
            // 1.9 s before it gives -1. The cast to int leaves dates past early 2038 out of range.
            return (int)Math.Truncate(ts.TotalSeconds);
        }

        /// <summary>
        /// Get DateTime object for an eDNA UTC time
        /// </summary>
        public static DateTime GetDateTime(int eDnaUTCSeconds)
        {
            DateTime eDnaEpoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
            // Negative seconds give times before 1970, and no overflow check is done here.
            DateTime result = eDnaEpoch.AddSeconds(eDnaUTCSeconds);
            // The result is local time, so GetUTCTime(GetDateTime(x)) returns x for whole seconds.
            return result.ToLocalTime();
        }

        /// <summary>
        /// Gets the DNA user ID.
        /// </summary>
        /// <returns>DNA_OK on success else a DNAClientReturnStatus value.</returns>
        public static DNAClientReturnStatus DnaClientGetUserid(out string UserID)
        {
            // The buffer holds 100 characters and the native side is told it has 101, one more
            // than the capacity, so there is room for a terminating NUL.
            const byte StringSize = 100;
            StringBuilder sb = new StringBuilder(StringSize);
            DNAClientReturnStatus result = DnaClientGetUserid(sb, sb.Capacity + 1);
            // The out string is empty unless the call returns DNACLIENT_OK, so callers must check
            // the status and not the string.
            UserID = result == DNAClientReturnStatus.DNACLIENT_OK ? sb.ToString().TrimEnd('\x0').Trim() :  string.Empty;
            return result;
        }

        /// <summary>
        /// Gets a string representation of the UTCTime
        /// </summary>
        public static string UTCToString(int UTCTime)
        {
            // The buffer has 35 characters and the native call is told 36, leaving room for the
            // terminator.
            StringBuilder TimeString = new StringBuilder(35);
            UTCToStringTime(UTCTime, TimeString, (ushort)(TimeString.Capacity + 1));
            // The native call returns no status, so a failed conversion shows up here only as an
            // empty or partial string.
            return TimeString.ToString().TrimEnd('\x0').Trim();
        }

        /// <summary>
        /// Get a string representation of the HSUTCTime
        /// </summary>
        [Obsolete("Use HSUTCToStringTime method", false)]
        public static void HSUCTToStringTime(int Time, ushort Milliseconds, out string TimeString)
        {
            TimeString = HSUTCToStringTime(Time, Milliseconds);
        }

        /// <summary>
        /// Gets a string representation of the HSUTCTime
        /// </summary>
        public static string HSUTCToStringTime(int Time, ushort Milliseconds)
        {
            const byte CHARS_SIZE = 50;
            StringBuilder TimeString = new StringBuilder(CHARS_SIZE);
            // The capacity passed to the native call is one more than the StringBuilder capacity,
            // 51, so that the NUL terminator fits.
            HSUTCToStringTime(Time, Milliseconds, TimeString, (ushort)(TimeString.Capacity + 1));
            return TimeString.ToString().TrimEnd('\x0').Trim();
        }

        /// <summary>
        /// Get a string representation of the HSUTCTime
        /// </summary>
        public static string UHSUTCToStringTime(int Time, uint Nanoseconds = 0, FractionalSecondsGranularity Granularity = FractionalSecondsGranularity.Seconds)
        {
            const int CharsSize = 64;
            StringBuilder TimeString = new StringBuilder(CharsSize);
            // The granularity is passed as its int value, 0 to 3, and decides how many fractional
            // digits the native call writes.
            UHSUTCToStringTime(Time, Nanoseconds, TimeString, (ushort)(TimeString.Capacity + 1), (int)Granularity);
            return TimeString.ToString().TrimEnd('\x0').Trim();
        }

        /// <summary>
        /// Get a string representation of a status value
        /// </summary>
        public static void DNAFillStatus(ushort Status, out string StatusString, string ServiceName)
        {
            StatusString = DNAFillStatus(ServiceName, Status);
        }

        /// <summary>
        /// Get a string representation of a status value
        /// </summary>
        public static string DNAFillStatus(string ServiceName, ushort Status)
        {
            // Twenty-six characters are allocated and the native call is told 27, so a status
            // string of full length plus its terminator fits.
            const byte CHARS_SIZE = 26; //DnaStatusValues::MAX_STATUS_STRING_SIZE = 26 native apiutils.dll
            StringBuilder StatusString = new StringBuilder(CHARS_SIZE);
            // In this overload the native argument order is status, buffer, capacity, service
            // name, which differs from the order of the public parameters.
            DNAFillStatus(Status, StatusString, (ushort)(StatusString.Capacity + 1), ServiceName);
            return StatusString.ToString().TrimEnd('\x0').Trim();
        }

        /// <summary>
        /// Get the service specific status descriptions for the data provider
        /// </summary>
        public static void DnaGetCustomStatusMap(string ServiceName, out ushort[] StatusValues, out string[] StatusDescriptions)
        {
            int MaxDescriptionLength = 0;
            int StatusCount = 0;
            // The first call passes null arrays and only reads back the count and the maximum
            // description length, which sizes the second call.
            DnaGetCustomStatusMap(ServiceName, null, null, ref MaxDescriptionLength, ref StatusCount);
            // When there are no statuses, both out arrays are null and not empty, so callers must
            // test for null.
            if (StatusCount > 0)
            {
                var NativeStatusDescriptions = new string[StatusCount];
                StatusValues = new ushort[StatusCount];
                StatusDescriptions = new string[StatusCount];
                for (int i = 0; i < StatusCount; i++)
                {
                    // Each string is filled with NULs up to the reported length so the native side
                    // has a preallocated buffer per entry.
                    NativeStatusDescriptions[i] = new string('\0', MaxDescriptionLength);
                }

                // The second call may update StatusCount, and the loop below uses the updated
                // value. If the value grew beyond the size of the arrays, indexing would throw.
                DnaGetCustomStatusMap(ServiceName, StatusValues, NativeStatusDescriptions, ref MaxDescriptionLength, ref StatusCount);
                for (int i = 0; i < StatusCount; i++)
                {
                    // Only trailing NULs are trimmed here, so any trailing spaces in a description
                    // are kept, unlike the other string results.
                    StatusDescriptions[i] = NativeStatusDescriptions[i].TrimEnd('\x0');
                }
            }
            else
            {
                StatusValues = null;
                StatusDescriptions = null;
            }
        }

        /// <summary>
        /// Gets a timed value for the given point ID.
        /// </summary>
        public static int DnaGetTimedValue(string Point, out double Value, out string ValueString, out int Time, out string TimeString, out ushort Status, out string StatusString, TimedValueMethod Method)
        {
            const byte CHARS_SIZE_VALUE = 17;
            const byte CHARS_SIZE_TIME = 40;
            const byte CHARS_SIZE_STATUS = 255;

            StringBuilder Value_ = new StringBuilder(CHARS_SIZE_VALUE);
            StringBuilder Time_ = new StringBuilder(CHARS_SIZE_TIME);
            StringBuilder Status_ = new StringBuilder(CHARS_SIZE_STATUS);

            // Each capacity passed is one more than its buffer capacity: 18, 41 and 256
            // characters.
            int result = DnaGetTimedValue(Point, out Value, Value_, (ushort)(Value_.Capacity + 1), out Time, Time_, (ushort)(Time_.Capacity + 1), out Status, Status_, (ushort)(Status_.Capacity + 1), (ushort)Method);
            // Zero means success. On any other code the three strings are empty, while Value, Time
            // and Status hold whatever the native call set.
            if (result == 0)
            {
                ValueString = Value_.ToString().TrimEnd('\x0').Trim();
                TimeString = Time_.ToString().TrimEnd('\x0').Trim();
                StatusString = Status_.ToString().TrimEnd('\x0').Trim();
            }
            else
            {
                ValueString = String.Empty;
                TimeString = String.Empty;
                StatusString = String.Empty;
            }

            return result;
        }

        /// <summary>
        /// Gets a description for the given client error code.
        /// </summary>
        public static int GetUtilityError(int nErrorCode, out string strErrorDescription)
        {
            const byte CHARS_SIZE = 200;
            StringBuilder ErrorDescription = new StringBuilder(CHARS_SIZE);
            // The capacity passed to the native call is 201, one more than the 200 allocated.
            int result = GetClientError(nErrorCode, ErrorDescription, ErrorDescription.Capacity + 1);
            strErrorDescription = result == 0 ? ErrorDescription.ToString().TrimEnd('\x0').Trim() : String.Empty;
            return result;
        }

        /// <summary>
        /// Sets whether regional settings are used
        /// </summary>
        public static int SetUseRegionalSettings(bool bSetRegional)
        {
            // Convert.ToInt32 maps true to 1 and false to 0, the form the native int flag expects.
            return SetUseRegionalSettings(Convert.ToInt32(bSetRegional));
        }

        /// <summary>
        /// Gets whether regional settings are used
        /// </summary>
        public static bool IsUseRegionalSettings()
        {
            // Any nonzero native result is read as true.
            return Convert.ToBoolean(_IsUseRegionalSettings());
        }
    }
}
