/*
 * Holds the wrapper's shared constants: fixed native string and list sizes, the library names that
 * DllImport attributes use, client return codes, status-word bit flags and the fractional-seconds
 * granularity sent to native time formatting.
 */
namespace CybeDex.eDNA.EzDNAApiNet
{
    /// <summary>
    /// Constants used in the eDNA API.
    /// </summary>
    static class GeneralConstants
    {
        public const int DESCRIPTION_SIZE = 25;
        public const int EXTENDED_DESCRIPTION_SIZE = 225;
        public const int EXTENDED_ID_SIZE = 128;
        public const int ID_SIZE = 8;
        public const int MAX_LIST_SIZE = 50000;
        public const int MAX_RAW_STATUS_STRING_SIZE = 255;
        public const int MAX_STATUS_STRING_SIZE = 255;
        /// <summary>
        /// These values and MAX_VALUE_STRING_SIZE equal the 17- and 40-character buffers that
        /// Utility.DnaGetTimedValue allocates and passes as Capacity + 1.
        /// </summary>
        public const int MAX_TIME_STRING_SIZE = 40;
        public const int MAX_VALUE_STRING_SIZE = 17;
        public const int MAX_SERVICE_DESCRIPTION_SIZE = 35;
        public const int MAX_SERVICE_NAME_SIZE = 20;
        public const int MAX_SERVICE_STATUS_SIZE = 20;
        public const int MAX_SERVICE_TYPE_SIZE = 10;
        public const int UBER_VALUE_SIZE = 16;
        public const int UNITS_SIZE = 9;
    }

    /// <summary>
    /// Names of DLLs that are imported on demand.
    /// </summary>
    static class NativeDllImportNames
    {
        /// <summary>
        /// Every DllImport naming this constant loads this file, so changing the text redirects all
        /// of those calls.
        /// </summary>
        public const string EzDnaAPI = "ezdnaapi.dll";
        public const string eDnaXmlRemote = "ednaxmlremote.dll";
        public const string EzDNAServAPI = "ezdnaservapi.dll";
    }

    /// <summary>
    /// Specifies DNA-specific errors.
    /// </summary>
    public enum DNAClientReturnStatus
    {
        DNACLIENT_OK = 0,
        DNACLIENT_UNINITED = -1,
        DNACLIENT_MEMORY = -2,
        DNACLIENT_NLOGIN = -3,
        DNACLIENT_NONAME = -5,
        DNACLIENT_NAMES = -6,
        DNACLIENT_FULL = -7,
        DNACLIENT_VERROR = -8,
        DNACLIENT_OOS = -9,
        DNACLIENT_FAILED = -10,
        DNACLIENT_NDIR = -11,
        DNACLIENT_DIRF = -12,
        DNACLIENT_BUSY = -13
    }

    /// <summary>
    /// Bit mask constants used in eDNA status fields.
    /// </summary>
    public enum DNAStatusFlags : ushort
    {
        RTSTAT_UNUSED = 0,
        RTSTAT_INITED = 1,
        RTSTAT_UPDATED = 2,
        RTSTAT_UNRELIABLE = 4,
        RTSTAT_OOR = 8,
        RTSTAT_LL_ALARM = 16,
        RTSTAT_L_ALARM = 32,
        RTSTAT_H_ALARM = 64,
        RTSTAT_HH_ALARM = 128,

        /// <summary>
        /// These repeat 64, 16 and 128 from the alarm group, so Enum.ToString on such a value may
        /// print either name.
        /// </summary>
        RTSTAT_SET = 64,
        RTSTAT_CHATTERING = 16,
        RTSTAT_WARNING = 128,
        RTSTAT_UNACKRST = 512,
        RTSTAT_UNACKAL = 1024,
        RTSTAT_REPEAT = 2048,

        /// <summary>
        /// AND a status with 61440 (0xF000) and compare with the four values below; for example,
        /// 0x1042 &amp; 0xF000 = 4096, a digital input.
        /// </summary>
        RTSTAT_TYPE_MASK = 61440,
        RTSTAT_ANALOG_IN = 0,
        RTSTAT_DIGITAL_IN = 4096,
        RTSTAT_ANALOG_OUT = 8192,
        RTSTAT_DIGITAL_OUT = 12288,

        RTSTAT_MANUAL = 256,

        /// <summary>
        /// 252 sums bits 4 through 128 (unreliable, out of range, four alarms); 212 is 128 + 64 +
        /// 16 + 4.
        /// </summary>
        ANALOG_ALARM_MASK = 252,
        DIGITAL_ALARM_MASK = 212
    }

    /// <summary>
    /// Granularity of the fractional seconds in a time string
    /// </summary>
    public enum FractionalSecondsGranularity
    {
        /// <summary>
        /// Utility.UHSUTCToStringTime casts this to int for native code, defaulting to Seconds.
        /// </summary>
        Seconds = 0,
        Milliseconds = 1,
        Microseconds = 2,
        Nanoseconds = 3
    }
}
