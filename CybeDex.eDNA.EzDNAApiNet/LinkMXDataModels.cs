/*
 * Integer codes shared with the native link library: request and query type numbers plus a
 * capacity, the status values its calls return, and a set of indexes into its internal statistics.
 * LinkMX uses LinkMXConstants.MAX_PERFORMANCE_DATA as the performance-record capacity and
 * LinkMXReturnStatus.SUCCESS to decide whether to trim the returned array.
 */
namespace CybeDex.eDNA.EzDNAApiNet {
    /// <summary>
    /// Several groups share numbers here: SET_REC, PROCESS_RESP_REQD and GET_GENERAL_INFO are all
    /// 1, and PROCESS_RESP_NOT_REQD is 0. Which name Enum.ToString prints for a shared value is not
    /// defined, so compare by number and not by name.
    /// </summary>
    public enum LinkMXConstants {

        SET_REC = 1,

        SET_BLOCK_REC_BY_POINT = 2,

        SET_BLOCK_REC_BY_TIME = 3,

        SET_CONFIGURATION_REC = 5,

        SET_LONGID_REC = 6,

        SET_LONGID_BLOCK_REC_BY_POINT = 7,

        SET_LONGID_BLOCK_REC_BY_TIME = 8,

        REMOTE_API_CALL = 9,

        SET_CONFIGURATION_EXTENDED_REC = 10,

        SET_ASCII_REC = 11,

        SET_LONGID_ASCII_REC = 12,

        DELETE_CONFIGURATION_REC = 13,

        DELETE_LONGID_CONFIGURATION_REC = 14,

        SET_EXTID_REC = 15,

        SET_EXTID_BLOCK_REC_BY_POINT = 16,

        SET_EXTID_BLOCK_REC_BY_TIME = 17,

        SET_EXTID_ASCII_REC = 18,

        DELETE_EXTID_CONFIGURATION_REC = 19,

        SET_CONFIGURATION_REC_CHANNEL = 20,

        SET_CONFIGURATION_EXTENDED_REC_CHANNEL = 21,

        SET_UNRELIABLE = 22,

        SET_HEART_BEAT = 23,

        SET_CONFIGURATION_REC_EX = 25,

        SET_CONFIGURATION_REC_EX_CHANNEL = 26,

        SET_CONFIGURATION_REF_FIELDS = 36,

        PROCESS_RESP_NOT_REQD = 0,

        PROCESS_RESP_REQD = 1,

        PROCESS_RESP_ERROR = -1,

        GET_GENERAL_INFO = 1,

        GET_LONGID_LIST = 2,

        GET_GENERAL_INFO_FROM_ID = 3,

        GET_SHORTID_FROM_ID = 4,

        /// <summary>
        /// Capacity of the array LinkMX allocates for performance records: 40 entries.
        /// </summary>
        MAX_PERFORMANCE_DATA = 40,
    }


    /// <summary>
    /// Zero means success and every error is negative, from −100 through −120 with no gaps.
    /// </summary>
    public enum LinkMXReturnStatus {
         SUCCESS = 0,
         ERROR_NO_POINT_ID = -100,
         ERROR_NO_TIME = -101,
         ERROR_NO_LONG_ID = -102,
         ERROR_NO_EXT_ID = -103,
         ERROR_GET_HOST_BY_NAME = -104,
         ERROR_OPENING_SOCKET = -105,
         ERROR_CONNECTING = -106,
         ERROR_SENDING = -107,
         ERROR_PACKET_SIZE = -108,
         ERROR_INITIALIZING_QUEUE = -109,
         ERROR_INITIALIZING_CACHE = -110,
         ERROR_NO_QUEUE_ENABLED = -111,
         ERROR_QUEUE_FULL = -112,
         ERROR_NACK = -113,
         ERROR_NO_KEYS_AVAILABLE = -114,
         ERROR_BINDING_SOCKET = -115,
         ERROR_CONNECTION_UNAVAILABLE = -116,
         ERROR_INVALID_UTC_TIME = -117,
         ERROR_COPY_CACHE_FILE = -118,
         ERROR_DEL_CACHE_FILE = -119,
        ERROR_CONNECT_STARTED = -120,
    }


    /// <summary>
    /// Indexes 0–12 run without gaps, while NO_MATRIC_FOR_ID sits apart at −1.
    /// </summary>
    public enum LinkMXInternalStatus {

        NO_MATRIC_FOR_ID = -1,

        SEND_COUNT = 0,

        SEND_QUEUE_FULL = 1,

        SEND_QUEUE_COUNT = 2,

        SEND_ERROR_COUNT = 3,

        NAK_COUNT = 4,

        QUEUING_DATA = 5,

        ACK_ENABLED = 6,

        QUEUE_ENABLED = 7,

        CACHE_ENABLED = 8,

        CURRENT_CONNECTION = 9,

        PRIMARY_CONNECTION = 10,

        SECONDARY_CONNECTION = 11,
        
        QUEUE_COUNT = 12,
    }
}
