/*
 * Exposes a native eDNA link library to .NET through P/Invoke declarations, plus a few managed
 * wrappers that adjust arguments before calling into it. A caller first calls
 * eDnaMxUniversalInitialize to get a uint Key, and the connect, add-record, configuration, delete
 * and cache calls all take that Key back to pick the link they act on. The wrappers supply a
 * default buffer size, allocate and trim the performance-record array, split a long extended ID
 * and description across 32-character spare fields, and turn the native version pointer into a
 * string. Most externs return an int status, and the performance wrapper treats zero
 * (LinkMXReturnStatus.SUCCESS) as success.
 */
namespace CybeDex.eDNA.EzDNAApiNet
{
    using System;
    using System.Runtime.InteropServices;
    /// <summary>
    /// Holds no state of its own: everything that persists between calls, such as connections,
    /// queue and cache, lives behind the Key inside the native library. Calls that return void
    /// (close, set IDs, set time, SetQueueSize) give the caller no status to check.
    /// </summary>
    public static class LinkMX
    {
        /// <summary>
        /// Width of each chunk made by SplitIntoSegments, so the four extended-ID segments carry at
        /// most 4 × 32 = 128 characters and the seven extended-description segments at most 7 × 32
        /// = 224; longer text is cut off at those lengths.
        /// </summary>
        private const int SEGMENT_LENGTH = 32;

        /// <summary>
        /// The original method is eDnaMxUniversalInitialize
        /// </summary>
        [DllImport(NativeDllImportNames.EzDNAServAPI)]
        public static extern int eDnaMxUniversalInitialize(
            out uint Key,
            [MarshalAs(UnmanagedType.Bool)] bool AckDataPacket,
            [MarshalAs(UnmanagedType.Bool)] bool QueueEnabled,
            [MarshalAs(UnmanagedType.Bool)] bool CacheEnabled,
            Int32 MaxCacheKBytes,
            string CacheFileName,
            string CacheDriveDir,
            Int32 MaxBufferSize
        );

        /// <summary>
        /// Overload without MaxBufferSize. It has seven parameters against the extern's eight, so
        /// the call below binds to the extern without any ambiguity.
        /// </summary>
        public static int eDnaMxUniversalInitialize(
            out uint Key,
            bool AckDataPacket,
            bool QueueEnabled,
            bool CacheEnabled,
            Int32 MaxCacheKBytes,
            string CacheFileName,
            string CacheDriveDir
        )
        {
            // Fixes MaxBufferSize at 8192; a caller needing another size calls the eight-argument
            // extern directly.
            return (eDnaMxUniversalInitialize(out Key, AckDataPacket, QueueEnabled, CacheEnabled, MaxCacheKBytes, CacheFileName, CacheDriveDir, 8192));
        }

        /// <summary>
        /// The original method is eDnaMxUniversalDataConnect
        /// </summary>
        [DllImport(NativeDllImportNames.EzDNAServAPI)]
        public static extern int eDnaMxUniversalDataConnect(uint Key, string IPAddress, ushort Port, string IPAddressAlt, ushort PortAlt);

        /// <summary>
        /// The original method is eDnaMxUniversalDataConnectEx
        /// </summary>
        [DllImport(NativeDllImportNames.EzDNAServAPI)]
        public static extern int eDnaMxUniversalDataConnectEx(uint Key, string IPAddress, ushort Port, string IPAddressAlt, ushort PortAlt, string ClientAddress, ushort ClientPort, string ClientIPAddressAlt, ushort ClientPortAlt);

        /// <summary>
        /// The original method is eDnaMxUniversalIPandPortChange
        /// </summary>
        [DllImport(NativeDllImportNames.EzDNAServAPI)]
        public static extern int eDnaMxUniversalIPandPortChange(uint Key, string IPAddressNew, ushort PortNew, string IPAddressAltNew, ushort PortAltNew);

        /// <summary>
        /// The original method is SetConnectionToDataSource
        /// </summary>
        [DllImport(NativeDllImportNames.EzDNAServAPI)]
        public static extern int SetConnectionToDataSource(uint Key, int On);

        /// <summary>
        /// The original method is eDnaMxUniversalCloseSocket
        /// </summary>
        [DllImport(NativeDllImportNames.EzDNAServAPI)]
        public static extern void eDnaMxUniversalCloseSocket(uint Key);

        /// <summary>
        /// The original method is eDnaMxUniversalCloseSocketSoft
        /// </summary>
        [DllImport(NativeDllImportNames.EzDNAServAPI)]
        public static extern void eDnaMxUniversalCloseSocketSoft(uint Key);

        /// <summary>
        /// The original method is ISeDnaMxUniversalConnected
        /// </summary>
        [DllImport(NativeDllImportNames.EzDNAServAPI)]
        public static extern bool ISeDnaMxUniversalConnected(uint Key);

        /// <summary>
        /// Kept private and given an explicit EntryPoint because the public wrapper below shares
        /// its name and differs only in parameters. The array is marshalled In/Out as a pointer to
        /// its first element, so records written by the native side are copied back into the
        /// managed array, and the count travels by ref as both capacity in and count out.
        /// </summary>
        [DllImport(NativeDllImportNames.EzDNAServAPI, EntryPoint = "eDnaMxGetPerformanceInformation")]
        private static extern int eDnaMxGetPerformanceInformation(uint Key, [In, Out, MarshalAs(UnmanagedType.LPArray)] PERFORMANCE_REC[] PerformanceRecords, ref int PerformanceRecordCount);


        /// <summary>
        /// Hides the capacity handshake: the caller gets an array whose length matches the record
        /// count when the call succeeds, plus the raw native status.
        /// </summary>
        public static int eDnaMxGetPerformanceInformation(uint Key, out PERFORMANCE_REC[] PerformanceRecords)
        {
            // Capacity offered to the native call, 40 from LinkMXConstants.MAX_PERFORMANCE_DATA;
            // the same variable then receives the number of records returned.
            int PerformanceRecordCount = (int)LinkMXConstants.MAX_PERFORMANCE_DATA;
            // Declared apart because it is assigned inside the if condition, so the status is
            // returned whether or not the call succeeded.
            int Result;

            // Allocated before the call so the native side has a buffer of exactly the advertised
            // capacity to fill.
            PerformanceRecords = new PERFORMANCE_REC[PerformanceRecordCount];
            // Trimming happens only on SUCCESS. On any other status the caller gets all 40
            // default-valued entries and must check the returned code before reading them.
            if ((Result = eDnaMxGetPerformanceInformation(Key, PerformanceRecords, ref PerformanceRecordCount)) == (int)LinkMXReturnStatus.SUCCESS)
            {
                // Shrinks only; a count equal to or above 40 leaves the array at 40. For example,
                // a count of 12 yields a 12-element array, and a count of 0 yields an empty one.
                if (PerformanceRecordCount < PerformanceRecords.Length)
                {
                    // Array.Resize builds a new array, copies the first PerformanceRecordCount
                    // elements, and through ref replaces the out parameter's reference.
                    System.Array.Resize(ref PerformanceRecords, PerformanceRecordCount);
                }
            }
            // The native int is passed through unchanged; compare it with LinkMXReturnStatus
            // values.
            return Result;
        }

        /// <summary>
        /// The original method is eDnaMxAddRec
        /// </summary>
        [DllImport(NativeDllImportNames.EzDNAServAPI)]
        public static extern int eDnaMxAddRec(uint Key, string PointID, Int32 Time, ushort mS, short Status, double Value);

        /// <summary>
        /// The original method is eDnaMxAddLongIdRec
        /// </summary>
        [DllImport(NativeDllImportNames.EzDNAServAPI)]
        public static extern int eDnaMxAddLongIdRec(uint Key, string LongID, Int32 Time, ushort mS, short Status, double Value);

        /// <summary>
        /// The original method is eDnaMxAddExtIdRec
        /// </summary>
        [DllImport(NativeDllImportNames.EzDNAServAPI)]
        public static extern int eDnaMxAddExtIdRec(uint Key, string ExtendedID, Int32 Time, ushort mS, short Status, double Value);

        /// <summary>
        /// The original method is eDnaMxAddAsciiRec
        /// </summary>
        [DllImport(NativeDllImportNames.EzDNAServAPI)]
        public static extern int eDnaMxAddAsciiRec(uint Key, string PointID, Int32 Time, ushort mS, short Status, string Value);

        /// <summary>
        /// The original method is eDnaMxAddLongIdAsciiRec
        /// </summary>
        [DllImport(NativeDllImportNames.EzDNAServAPI)]
        public static extern int eDnaMxAddLongIdAsciiRec(uint Key, string LongID, Int32 Time, ushort mS, short Status, string Value);

        /// <summary>
        /// The original method is eDnaMxAddExtIdAsciiRec
        /// </summary>
        [DllImport(NativeDllImportNames.EzDNAServAPI)]
        public static extern int eDnaMxAddExtIdAsciiRec(uint Key, string ExtendedID, Int32 Time, ushort mS, short Status, string Value);

        /// <summary>
        /// The original method is eDnaMxAddBlockRecByPointId
        /// </summary>
        [DllImport(NativeDllImportNames.EzDNAServAPI)]
        public static extern int eDnaMxAddBlockRecByPointId(uint Key, string PointID, Int32 Time, ushort mS, short Status, double Value);

        /// <summary>
        /// The original method is eDnaMxAddLongIdBlockRecByLongId
        /// </summary>
        [DllImport(NativeDllImportNames.EzDNAServAPI)]
        public static extern int eDnaMxAddLongIdBlockRecByLongId(uint Key, string LongID, Int32 Time, ushort mS, short Status, double Value);

        /// <summary>
        /// The original method is eDnaMxAddExtIdBlockRecByExtId
        /// </summary>
        [DllImport(NativeDllImportNames.EzDNAServAPI)]
        public static extern int eDnaMxAddExtIdBlockRecByExtId(uint Key, string ExtendedID, Int32 Time, ushort mS, short Status, double Value);

        /// <summary>
        /// The original method is eDnaMxAddBlockRecByTime
        /// </summary>
        [DllImport(NativeDllImportNames.EzDNAServAPI)]
        public static extern int eDnaMxAddBlockRecByTime(uint Key, string PointID, Int32 Time, ushort mS, short Status, double Value);

        /// <summary>
        /// The original method is eDnaMxAddLongIdRecByTime
        /// </summary>
        [DllImport(NativeDllImportNames.EzDNAServAPI)]
        public static extern int eDnaMxAddLongIdRecByTime(uint Key, string LongID, Int32 Time, ushort mS, short Status, double Value);

        /// <summary>
        /// The original method is eDnaMxAddExtIdRecByTime
        /// </summary>
        [DllImport(NativeDllImportNames.EzDNAServAPI)]
        public static extern int eDnaMxAddExtIdRecByTime(uint Key, string ExtendedID, Int32 Time, ushort mS, short Status, double Value);

        /// <summary>
        /// The original method is eDnaMxAddConfigRec
        /// </summary>
        [DllImport(NativeDllImportNames.EzDNAServAPI)]
        public static extern int eDnaMxAddConfigRec(uint Key,
            string PointID,
            string LongID,
            string Desc,
            string Units,
            string PointType,
            [MarshalAs(UnmanagedType.Bool)] bool ReportAlarm,
            int AlarmPriority,
            string DigitalAlarmString,
            string DigitalNormString,
            [MarshalAs(UnmanagedType.Bool)] bool HighOOREnabled,
            double HighOORValue,
            [MarshalAs(UnmanagedType.Bool)] bool HighAlarmEnabled,
            double HighAlarmValue,
            [MarshalAs(UnmanagedType.Bool)] bool HighWarningEnabled,
            double HighWarningValue,
            [MarshalAs(UnmanagedType.Bool)] bool LowWarningEnabled,
            double LowWarningValue,
            [MarshalAs(UnmanagedType.Bool)] bool LowAlarmEnabled,
            double LowAlarmValue,
            [MarshalAs(UnmanagedType.Bool)] bool LowOOREnabled,
            double LowOORValue,
            [MarshalAs(UnmanagedType.Bool)] bool ReportHistory,
            [MarshalAs(UnmanagedType.Bool)] bool ReportForceHistory,
            int ForcePeriod,
            int MinimumPeriod,
            int HistoryExpireDays,
            double HistoryDeadBand,
            Int32 PointSecurityGroup,
            string ExtendedID,
            string ExtendedDesc);

        /// <summary>
        /// The original method is eDnaMxAddConfigRecEx
        /// </summary>
        [DllImport(NativeDllImportNames.EzDNAServAPI)]
        public static extern int eDnaMxAddConfigRecEx(uint Key,
            string PointID,
            string LongID,
            string Desc,
            string Units,
            string PointType,
            [MarshalAs(UnmanagedType.Bool)] bool ReportAlarm,
            int AlarmPriority,
            string DigitalAlarmString,
            string DigitalNormString,
            [MarshalAs(UnmanagedType.Bool)] bool InvertDigitalSense,
            [MarshalAs(UnmanagedType.Bool)] bool HighOOREnabled,
            double HighOORValue,
            [MarshalAs(UnmanagedType.Bool)] bool HighAlarmEnabled,
            double HighAlarmValue,
            [MarshalAs(UnmanagedType.Bool)] bool HighWarningEnabled,
            double HighWarningValue,
            [MarshalAs(UnmanagedType.Bool)] bool LowWarningEnabled,
            double LowWarningValue,
            [MarshalAs(UnmanagedType.Bool)] bool LowAlarmEnabled,
            double LowAlarmValue,
            [MarshalAs(UnmanagedType.Bool)] bool LowOOREnabled,
            double LowOORValue,
            [MarshalAs(UnmanagedType.Bool)] bool ReportHistory,
            [MarshalAs(UnmanagedType.Bool)] bool ReportForceHistory,
            int ForcePeriod,
            int MinimumPeriod,
            int HistoryExpireDays,
            double HistoryDeadBand,
            Int32 PointSecurityGroup,
            string Spare01,
            string Spare02,
            string Spare03,
            string Spare04,
            string Spare05,
            string Spare06,
            string Spare07,
            string Spare08,
            string Spare09,
            string Spare10,
            string Spare11,
            string Spare12,
            string Spare13,
            string Spare14,
            string Spare15,
            string Spare16,
            string Spare17,
            string Spare18,
            string Spare19,
            string Spare20
            );

        /// <summary>
        /// Sends an extended configuration record; the extended ID is passed in up to four
        /// 32-character segments and the extended description in up to seven.
        /// </summary>
        public static int eDnaMxAddConfigRecEx(uint Key,
            string PointID,
            string LongID,
            string Desc,
            string Units,
            string PointType,
            bool ReportAlarm,
            int AlarmPriority,
            string DigitalAlarmString,
            string DigitalNormString,
            bool InvertDigitalSense,
            bool HighOOREnabled,
            double HighOORValue,
            bool HighAlarmEnabled,
            double HighAlarmValue,
            bool HighWarningEnabled,
            double HighWarningValue,
            bool LowWarningEnabled,
            double LowWarningValue,
            bool LowAlarmEnabled,
            double LowAlarmValue,
            bool LowOOREnabled,
            double LowOORValue,
            bool ReportHistory,
            bool ReportForceHistory,
            int ForcePeriod,
            int MinimumPeriod,
            int HistoryExpireDays,
            double HistoryDeadBand,
            Int32 PointSecurityGroup,
            string ExtendedID,
            string ExtendedDesc,
            string Spare01,
            string Spare02,
            string Spare03,
            string Spare04,
            string Spare05,
            string Spare06,
            string Spare07,
            string Spare08,
            string Spare09
            )
        {
            // Four 32-character segments, so an extended ID longer than 128 characters loses its
            // tail.
            string[] ExtendedIDSegments = SplitIntoSegments(ExtendedID, 4);
            // Seven 32-character segments, so an extended description longer than 224 characters
            // loses its tail.
            string[] ExtendedDescSegments = SplitIntoSegments(ExtendedDesc, 7);

            // Binds to the extern overload, which takes twenty spare strings instead of
            // ExtendedID, ExtendedDesc and nine spares. The caller's Spare01–Spare09 fill the
            // native Spare01–Spare09, the four ID segments fill Spare10–Spare13, and the seven
            // description segments fill Spare14–Spare20 (9 + 4 + 7 = 20). The argument order is
            // the whole mapping, so reordering these arguments moves text into different native
            // fields.
            return eDnaMxAddConfigRecEx(Key, PointID, LongID, Desc, Units, PointType, ReportAlarm, AlarmPriority,
                DigitalAlarmString, DigitalNormString, InvertDigitalSense,
                HighOOREnabled, HighOORValue, HighAlarmEnabled, HighAlarmValue, HighWarningEnabled, HighWarningValue,
                LowWarningEnabled, LowWarningValue, LowAlarmEnabled, LowAlarmValue, LowOOREnabled, LowOORValue,
                ReportHistory, ReportForceHistory, ForcePeriod, MinimumPeriod, HistoryExpireDays, HistoryDeadBand, PointSecurityGroup,
                Spare01, Spare02, Spare03, Spare04, Spare05, Spare06, Spare07, Spare08, Spare09,
                ExtendedIDSegments[0], ExtendedIDSegments[1], ExtendedIDSegments[2], ExtendedIDSegments[3],
                ExtendedDescSegments[0], ExtendedDescSegments[1], ExtendedDescSegments[2], ExtendedDescSegments[3],
                ExtendedDescSegments[4], ExtendedDescSegments[5], ExtendedDescSegments[6]);
        }

        /// <summary>
        /// Always returns exactly SegmentCount strings, none of them null, holding Text in
        /// consecutive 32-character pieces with unused slots left empty.
        /// </summary>
        private static string[] SplitIntoSegments(string Text, int SegmentCount)
        {
            // Array length is fixed by SegmentCount and not by Text, because the caller indexes
            // every slot up to SegmentCount − 1 positionally.
            string[] Segments = new string[SegmentCount];
            for (int Index = 0; Index < SegmentCount; Index++)
            {
                // Prefilled with empty strings, so slots past the end of Text reach the native
                // call as "" and not null.
                Segments[Index] = "";
            }
            // Empty text skips the split and leaves every slot "". A null Text is not equal to "",
            // so it enters the loop and Text.Length throws NullReferenceException; callers must
            // pass a string.
            if (Text != "")
            {
                // Walks at most SegmentCount chunks, so text beyond SegmentCount × 32 characters
                // is never copied.
                for (int Index = 0; Index < SegmentCount; Index++)
                {
                    // Offset of this chunk: 0, 32, 64, 96 for indexes 0–3.
                    int Start = Index * SEGMENT_LENGTH;
                    // Stops once the offset passes the text. For a 70-character text with 4
                    // segments, index 3 starts at 96 ≥ 70, so the loop ends there.
                    if (Start >= Text.Length)
                    {
                        // Later slots keep their prefilled "".
                        break;
                    }
                    // Math.Min shortens the last chunk: in the 70-character example, index 2
                    // starts at 64 and takes 70 − 64 = 6 characters, while indexes 0 and 1 take 32
                    // each.
                    Segments[Index] = Text.Substring(Start, Math.Min(SEGMENT_LENGTH, Text.Length - Start));
                }
            }
            return Segments;
        }

        /// <summary>
        /// The original method is eDnaMxAddConfigReferenceFields
        /// </summary>
        [DllImport(NativeDllImportNames.EzDNAServAPI)]
        public static extern int eDnaMxAddConfigReferenceFields(uint Key,
            string PointID,
            string LongID,
            string ExtendedID,
            string strRefField01,
            string strRefField02,
            string strRefField03,
            string strRefField04,
            string strRefField05,
            string strRefField06,
            string strRefField07,
            string strRefField08,
            string strRefField09,
            string strRefField10
            );

        /// <summary>
        /// The original method is eDnaMxAddConfigExtendedRec
        /// </summary>
        [DllImport(NativeDllImportNames.EzDNAServAPI)]
        public static extern int eDnaMxAddConfigExtendedRec(uint Key,
            string PointID,
            string LongID,
            string Desc,
            string Units,
            string PointType,
            [MarshalAs(UnmanagedType.Bool)] bool ReportAlarm,
            int AlarmPriority,
            string DigitalAlarmString,
            string DigitalNormString,
            [MarshalAs(UnmanagedType.Bool)] bool HighOOREnabled,
            double HighOORValue,
            [MarshalAs(UnmanagedType.Bool)] bool HighAlarmEnabled,
            double HighAlarmValue,
            [MarshalAs(UnmanagedType.Bool)] bool HighWarningEnabled,
            double HighWarningValue,
            [MarshalAs(UnmanagedType.Bool)] bool LowWarningEnabled,
            double LowWarningValue,
            [MarshalAs(UnmanagedType.Bool)] bool LowAlarmEnabled,
            double LowAlarmValue,
            [MarshalAs(UnmanagedType.Bool)] bool LowOOREnabled,
            double LowOORValue,
            [MarshalAs(UnmanagedType.Bool)] bool ReportHistory,
            [MarshalAs(UnmanagedType.Bool)] bool ReportForceHistory,
            int ForcePeriod,
            int MinimumPeriod,
            int HistoryExpireDays,
            double HistoryDeadBand,
            Int32 PointSecurityGroup,
            string ExtendedID,
            string ExtendedDesc,
            //Additional reference fields
            string Spare01,
            string Spare02,
            string Spare03,
            string Spare04,
            string Spare05,
            string Spare06,
            string Spare07,
            string Spare08,
            string Spare09
            );

        /// <summary>
        /// The original method is eDnaMxAddConfigRecChannelNum
        /// </summary>
        [DllImport(NativeDllImportNames.EzDNAServAPI)]
        public static extern int eDnaMxAddConfigRecChannelNum(uint Key, Int32 ChannelNum,
            string PointID,
            string LongID,
            string Desc,
            string Units,
            string PointType,
            [MarshalAs(UnmanagedType.Bool)] bool ReportAlarm,
            int AlarmPriority,
            string DigitalAlarmString,
            string DigitalNormString,
            [MarshalAs(UnmanagedType.Bool)] bool HighOOREnabled,
            double HighOORValue,
            [MarshalAs(UnmanagedType.Bool)] bool HighAlarmEnabled,
            double HighAlarmValue,
            [MarshalAs(UnmanagedType.Bool)] bool HighWarningEnabled,
            double HighWarningValue,
            [MarshalAs(UnmanagedType.Bool)] bool LowWarningEnabled,
            double LowWarningValue,
            [MarshalAs(UnmanagedType.Bool)] bool LowAlarmEnabled,
            double LowAlarmValue,
            [MarshalAs(UnmanagedType.Bool)] bool LowOOREnabled,
            double LowOORValue,
            [MarshalAs(UnmanagedType.Bool)] bool ReportHistory,
            [MarshalAs(UnmanagedType.Bool)] bool ReportForceHistory,
            int ForcePeriod,
            int MinimumPeriod,
            int HistoryExpireDays,
            double HistoryDeadBand,
            Int32 PointSecurityGroup,
            string ExtendedID,
            string ExtendedDesc);

        /// <summary>
        /// The original method is eDnaMxAddConfigExtendedRecChannelNum
        /// </summary>
        [DllImport(NativeDllImportNames.EzDNAServAPI)]
        public static extern int eDnaMxAddConfigExtendedRecChannelNum(uint Key, Int32 ChannelNum,
            string PointID,
            string LongID,
            string Desc,
            string Units,
            string PointType,
            [MarshalAs(UnmanagedType.Bool)] bool ReportAlarm,
            int AlarmPriority,
            string DigitalAlarmString,
            string DigitalNormString,
            [MarshalAs(UnmanagedType.Bool)] bool HighOOREnabled,
            double HighOORValue,
            [MarshalAs(UnmanagedType.Bool)] bool HighAlarmEnabled,
            double HighAlarmValue,
            [MarshalAs(UnmanagedType.Bool)] bool HighWarningEnabled,
            double HighWarningValue,
            [MarshalAs(UnmanagedType.Bool)] bool LowWarningEnabled,
            double LowWarningValue,
            [MarshalAs(UnmanagedType.Bool)] bool LowAlarmEnabled,
            double LowAlarmValue,
            [MarshalAs(UnmanagedType.Bool)] bool LowOOREnabled,
            double LowOORValue,
            [MarshalAs(UnmanagedType.Bool)] bool ReportHistory,
            [MarshalAs(UnmanagedType.Bool)] bool ReportForceHistory,
            int ForcePeriod,
            int MinimumPeriod,
            int HistoryExpireDays,
            double HistoryDeadBand,
            Int32 PointSecurityGroup,
            string ExtendedID,
            string ExtendedDesc,
            string Spare01,
            string Spare02,
            string Spare03,
            string Spare04,
            string Spare05,
            string Spare06,
            string Spare07,
            string Spare08,
            string Spare09
            );

        /// <summary>
        /// The original method is SetQueueSize
        /// </summary>
        [DllImport(NativeDllImportNames.EzDNAServAPI)]
        public static extern void SetQueueSize(ushort NewQueueSize);

        /// <summary>
        /// The original method is SetEncryption
        /// </summary>
        [DllImport(NativeDllImportNames.EzDNAServAPI)]
        public static extern int SetEncryption(uint Key, int On);

        /// <summary>
        /// The original method is eDnaMxSetPointId
        /// </summary>
        [DllImport(NativeDllImportNames.EzDNAServAPI)]
        public static extern void eDnaMxSetPointId(uint Key, string PointID);

        /// <summary>
        /// The original method is eDnaMxSetLongId
        /// </summary>
        [DllImport(NativeDllImportNames.EzDNAServAPI)]
        public static extern void eDnaMxSetLongId(uint Key, string LongID);

        /// <summary>
        /// The original method is eDnaMxSetExtId
        /// </summary>
        [DllImport(NativeDllImportNames.EzDNAServAPI)]
        public static extern void eDnaMxSetExtId(uint Key, string ExtendedID);

        /// <summary>
        /// The original method is eDnaMxSetHeartBeat
        /// </summary>
        [DllImport(NativeDllImportNames.EzDNAServAPI)]
        public static extern int eDnaMxSetHeartBeat(uint Key, int NewPeriod);

        /// <summary>
        /// The original method is eDnaMxSetTime
        /// </summary>
        [DllImport(NativeDllImportNames.EzDNAServAPI)]
        public static extern void eDnaMxSetTime(uint Key, Int32 Time, ushort mS);

        /// <summary>
        /// The original method is eDnaMxDeleteConfigurationRec
        /// </summary>
        [DllImport(NativeDllImportNames.EzDNAServAPI)]
        public static extern int eDnaMxDeleteConfigurationRec(uint Key, string PointID);

        /// <summary>
        /// The original method is eDnaMxDeleteLongIdConfigurationRec
        /// </summary>
        [DllImport(NativeDllImportNames.EzDNAServAPI)]
        public static extern int eDnaMxDeleteLongIdConfigurationRec(uint Key, string LongID);

        /// <summary>
        /// The original method is eDnaMxDeleteExtIdConfigurationRec
        /// </summary>
        [DllImport(NativeDllImportNames.EzDNAServAPI)]
        public static extern int eDnaMxDeleteExtIdConfigurationRec(uint Key, string ExtendedID);

        /// <summary>
        /// The original method is GetVersionString
        /// </summary>
        [DllImport(NativeDllImportNames.EzDNAServAPI)]
        private static extern System.IntPtr GetVersionString();

        /// <summary>
        /// The original method is GetQueueSize
        /// </summary>
        [DllImport(NativeDllImportNames.EzDNAServAPI)]
        public static extern ushort GetQueueSize();

        /// <summary>
        /// The original method is GetEncryption
        /// </summary>
        [DllImport(NativeDllImportNames.EzDNAServAPI)]
        public static extern int GetEncryption(uint Key);

        /// <summary>
        /// The original method is eDnaMxFlushUniversalRecord
        /// </summary>
        [DllImport(NativeDllImportNames.EzDNAServAPI)]
        public static extern int eDnaMxFlushUniversalRecord(uint Key, int RequestType);

        /// <summary>
        /// The original method is eDnaMxDeleteCacheFiles
        /// </summary>
        [DllImport(NativeDllImportNames.EzDNAServAPI)]
        public static extern int eDnaMxDeleteCacheFiles(uint Key);

        /// <summary>
        /// The original method is eDnaMxCopyCacheFiles
        /// </summary>
        [DllImport(NativeDllImportNames.EzDNAServAPI)]
        public static extern int eDnaMxCopyCacheFiles(uint Key, string NewPath);

        /// <summary>
        /// Managed face of the private GetVersionString extern.
        /// </summary>
        public static string GetVersion()
        {
            // Reads the returned pointer as a null-terminated ANSI string; Marshal.PtrToStringAnsi
            // yields null if the pointer is zero. The native memory is only read here, never
            // released.
            return Marshal.PtrToStringAnsi(GetVersionString());
        }
    }
}
