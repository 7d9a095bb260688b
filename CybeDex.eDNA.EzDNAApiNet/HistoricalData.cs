using System;
using System.Runtime.InteropServices;

/// <summary>
/// Contains the functionality to return/calculate historical data
/// </summary>
namespace CybeDex.eDNA.EzDNAApiNet
{
    /// <summary>
    /// The historical data types available to eDNA
    /// </summary>
    public enum eDNAHistoryEnum : ushort
    {
        /// <summary>
        /// The values are native request codes. 9, 10 and 12 to 15 are unassigned, so the enum must
        /// not be iterated as a contiguous range.
        /// </summary>
        EDNA_HIST_RAW = 0,
        EDNA_HIST_AVG = 1,
        EDNA_HIST_SNAP = 2,
        EDNA_HIST_MIN = 3,
        EDNA_HIST_MAX = 4,
        HIST_COMP = 5,
        HIST_EXPRESSION = 6,
        HIST_EXPRESSIONFILT = 7,
        EDNA_HIST_TOTAL = 8,
        EDNA_HIST_COUNT = 11,
        EDNA_HIST_INTERP = 16
    }

    /// <summary>
    /// Native history return codes that the matrix reads act on.
    /// </summary>
    public enum ResultCodes
    {
        S_OK = 0,
        WARN_NO_DATA_FOUND = 10,
        S_ULWW_V1_AV_DATA_TS_DATA = 31,
        WARN_DUP_DATA_TIMES_REMOVED = -77
    }

    /// <summary>
    /// State of a point in the high-speed matrix read.
    /// </summary>
    public enum T_HSPointStatus : ushort
    {
        Unused = 0,
        Success = 1,
        Failed = 2
    }

    /// <summary>
    /// Return status codes from the history conversation
    /// </summary>
    public enum eDNAHistoryReturnStatus
    {
        /// <summary>
        /// Zero means more records follow, not an error. END_OF_HISTORY (10) is the normal way a
        /// read finishes.
        /// </summary>
        MORE_RECORDS = 0,
        HIST_UNRECOGNIZED_REQ = 1,
        END_OF_HISTORY = 10,
        NOT_HISTORY_POINT = 11,
        NO_HISTORY_FOR_TIME = 12,
        HIST_INVALID_REQ_DATA = 13,
        HIST_FILE_SYS_ERROR = 14,
        HIST_NAME_CONFLICT = 21,
        HIST_ARCH_REQ_REJECT = 23,
        HIST_TIMEOUT = 30,
        HIST_REQ_DEAD = 31,
        HIST_REQ_NO_PROCESS = 32,
        HIST_REQ_PROCESS_BUSY = 33,
        HIST_SERVICE_ERROR = 34,
        HIST_INVALID_REF = 35,
        HIST_TIME_CONFLICT = 36,
        HIST_LOOP_BACK_ERROR = 37
    }

    /// <summary>
    /// UberData data types
    /// </summary>
    public enum UberDataTypeEnum : byte
    {
        /// <summary>
        /// The backing type is byte and the members are numbered implicitly from 0 to 4, so
        /// inserting a member changes the numbers of all that follow it.
        /// </summary>
        UDR_DATA_TYPE_STRING,
        UDR_DATA_TYPE_DOUBLE,
        UDR_DATA_TYPE_FLOAT,
        UDR_DATA_TYPE_INT64,
        UDR_DATA_TYPE_MULTI_STATE
    }

    /// <summary>
    /// Constants for historical data
    /// </summary>
    public static class HistoryConstants
    {
        public const int MAX_DATAPOINT_ARRAY = 32;
    }

    /// <summary>
    /// Individual data point value structure
    /// </summary>
    [Serializable, StructLayout(LayoutKind.Sequential, Size = 32)]
    public struct T_DataPointValue
    {
        public double Value;
        public long Seconds;
        public string Status;
    }

    /// <summary>
    /// Multi-buffered data point structure
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 34), Serializable]
    public struct T_HSDataPointValue
    {
        public double Value;
        public long Seconds;
        public ushort Millis;
        public string Status;
    }

    /// <summary>
    /// Time stamps and high resolution data array structure
    /// </summary>
    [Serializable, StructLayout(LayoutKind.Sequential, Size = 1131)]
    public struct T_DataPointValueList
    {
        public const ushort KEY_INIT = 0, KEY_OK = 1, KEY_ERROR = 2;
        public string PointId;
        public int Error;
        public ulong Key;
        public long LastSecs;
        public ushort Status;
        public ushort Size;
        /// <summary>
        /// SizeConst requires the array to have exactly 32 elements when it is marshalled to native
        /// code.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = HistoryConstants.MAX_DATAPOINT_ARRAY)]
        public T_DataPointValue[] DataPointStruct;
    }

    /// <summary>
    /// Time stamps for high resolution data array structure
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 1131), Serializable]
    public struct T_HSDataPointValueList
    {
        public string PointId;
        public int Error;
        public ulong Key;
        public long LastSecs;
        public ushort LastMillis;
        public ushort Status;
        public ushort Size;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = HistoryConstants.MAX_DATAPOINT_ARRAY)]
        public T_HSDataPointValue[] DataPointStruct;
    }

    /// <summary>
    /// Basic thread info
    /// </summary>
    public struct T_ThreadInfo
    {
        /// <summary>
        /// The plain start and end point range fields give no information on whether the end is
        /// inclusive.
        /// </summary>
        public int number;
        public int startPointRange;
        public int endPointRange;
        public T_DataPointValueList[] dataMatrix;
        public long startSecs;
        public long endSecs;
        public ushort readMethod;
        public ushort periodSecs;
    }

    /// <summary>
    /// High resolution thread info
    /// </summary>
    public struct T_HSThreadInfo
    {
        public int number;
        public int startPointRange;
        public int endPointRange;
        public T_HSDataPointValueList[] dataMatrix;
        public long startSecs;
        public ushort startMillis;
        public long endSecs;
        public ushort endMillis;
        public ushort readMethod;
        public ushort periodSecs;
        public ushort periodMillis;
    }
}
