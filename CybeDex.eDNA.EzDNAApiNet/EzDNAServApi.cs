/*
 * Exposes a native service library to .NET callers: private extern declarations bind its entry
 * points, and public static wrappers with the same names take DateTime, bool and out string
 * arguments, convert them to what the native side expects and return its int result unchanged.
 * Every record-adding wrapper sends DateTime.MinValue as a time of 0 and passes any other time
 * through Utility.GetUTCTime. The flush and config wrappers give the native side a 1024-character
 * StringBuilder to write a message into, and expose that text as an out string only when the call
 * returns nonzero. PERFORMANCE_REC is a fixed-layout record whose string properties read and write
 * space-padded ASCII byte arrays.
 */
using System;
using System.Text;
using System.Runtime.InteropServices;

namespace CybeDex.eDNA.EzDNAApiNet
{
    /// <summary>
    /// Fixed-layout record of three text fields and one int, marshalled by value: with the default
    /// sequential layout the fields sit at offset 0 (25 bytes), offset 25 (50 bytes), offset 76
    /// (the int, after one padding byte at 75) and offset 80 (20 bytes), for 100 bytes in all. Each
    /// text setter stores exactly its field's byte count, so the array length matches SizeConst; a
    /// default instance has null arrays, and its getters then return empty strings.
    /// </summary>
    public struct PERFORMANCE_REC
    {
        /// <summary>
        /// SizeConst makes the marshaller copy this array inline as exactly 25 bytes; the
        /// PerfPointId setter keeps the array at that length.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 25)]
        private byte[] _PerfPointId;

        /// <summary>
        /// Inline 50-byte field behind PerfPointDesc.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 50)]
        private byte[] _PerfPointDesc;

        private int _iData;

        /// <summary>
        /// Inline 20-byte field behind Data.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 20)]
        private byte[] _Data;

        /// <summary>
        /// Text view of _PerfPointId that reads and writes exactly 25 ASCII bytes.
        /// </summary>
        public string PerfPointId
        {
            get
            {
                // A struct made with default or new() leaves the array null, so that case reads as
                // empty instead of throwing.
                if (_PerfPointId == null) return "";
                // Decodes all 25 bytes and trims both ends, which removes the padding the setter
                // added and any leading spaces too; "  ID7" set earlier is stored as "  ID7" plus
                // 20 spaces and reads back as "ID7".
                return Encoding.ASCII.GetString(_PerfPointId, 0, 25).Trim();
            }
            // The value must not be null, since PadRight on a null reference throws.
            set
            {
                // ASCII encoding turns every non-ASCII character into '?'. The text is padded
                // with spaces or cut to the field's 25 bytes.
                _PerfPointId = Encoding.ASCII.GetBytes(value.PadRight(25).Substring(0, 25));
            }
        }

        public string PerfPointDesc
        {
            get
            {
                // Null until first set, read as empty.
                if (_PerfPointDesc == null) return "";
                // Decodes the full 50 bytes and trims; a 60-character description set earlier
                // comes back as its first 50 characters, minus any trailing spaces.
                return Encoding.ASCII.GetString(_PerfPointDesc, 0, 50).Trim();
            }
            set
            {
                // Same pad-or-cut rule as PerfPointId but at 50 bytes, with non-ASCII characters
                // stored as '?'; a null value throws from PadRight.
                _PerfPointDesc = Encoding.ASCII.GetBytes(value.PadRight(50).Substring(0, 50));
            }
        }

        /// <summary>
        /// Plain pass-through for the int field, with no conversion or range check.
        /// </summary>
        public int iData
        {
            get { return _iData; }
            set { _iData = value; }
        }

        public string Data
        {
            get
            {
                // Read as empty while unset.
                if (_Data == null) return "";

                // Decodes the 20 bytes and trims; "12.5" set earlier is stored as "12.5" plus 16
                // spaces and reads back as "12.5".
                return Encoding.ASCII.GetString(_Data, 0, 20).Trim();
            }
            set
            {
                // Pads or cuts to 20 bytes, so a 24-character value keeps only its first 20
                // characters.
                _Data = Encoding.ASCII.GetBytes(value.PadRight(20).Substring(0, 20));
            }
        }
    }

    /// <summary>
    /// Each public method has the same name as a private extern and differs only in parameter types
    /// (DateTime instead of an int time, bool instead of int flags, out string instead of a
    /// StringBuilder), so overload resolution sends each wrapper's inner call to the extern rather
    /// than back to itself. Giving a wrapper the extern's exact parameter types would turn that
    /// call into endless recursion.
    /// </summary>
    public static class EZDnaServApiNet
    {
        /// <summary>
        /// Extern declarations with no access modifier are private. LPStr marshals each string as a
        /// null-terminated ANSI char pointer; the time and the int status flags go across as given.
        /// </summary>
        [DllImport("ezdnaservapi.dll")]
        extern static int DnaAddAnalogShortIdRecord([MarshalAs(UnmanagedType.LPStr)] string Service, [MarshalAs(UnmanagedType.LPStr)] string PointId, int UtcTime, double Value, int LowWarning, int HighWarning, int LowAlarm, int HighAlarm, int OutOfRangeLow, int OutOfRangeHigh, int UnReliable, int Manual);

        /// <summary>
        /// NoStatus variants drop the eight status flags, leaving only the time and the value after
        /// the two strings.
        /// </summary>
        [DllImport("ezdnaservapi.dll")]
        extern static int DnaAddAnalogShortIdRecordNoStatus([MarshalAs(UnmanagedType.LPStr)] string Service, [MarshalAs(UnmanagedType.LPStr)] string PointId, int UtcTime, double Value);

        /// <summary>
        /// Msec variants add a trailing ushort Milliseconds argument beside the int time.
        /// </summary>
        [DllImport("ezdnaservapi.dll")]
        extern static int DnaAddAnalogShortIdMsecRecord([MarshalAs(UnmanagedType.LPStr)] string Service, [MarshalAs(UnmanagedType.LPStr)] string PointId, int UtcTime, double Value, int LowWarning, int HighWarning, int LowAlarm, int HighAlarm, int OutOfRangeLow, int OutOfRangeHigh, int UnReliable, int Manual, ushort Milliseconds);

        [DllImport("ezdnaservapi.dll")]
        extern static int DnaAddAnalogShortIdMsecRecordNoStatus([MarshalAs(UnmanagedType.LPStr)] string Service, [MarshalAs(UnmanagedType.LPStr)] string PointId, int UtcTime, double Value, ushort Milliseconds);

        /// <summary>
        /// Digital records carry DigSet as an int plus a ValueString, and four flags in place of
        /// the analog ones.
        /// </summary>
        [DllImport("ezdnaservapi.dll")]
        extern static int DnaAddDigitalShortIdRecord([MarshalAs(UnmanagedType.LPStr)] string Service, [MarshalAs(UnmanagedType.LPStr)] string PointId, int UtcTime, int DigSet, [MarshalAs(UnmanagedType.LPStr)] string ValueString, int DigitalWarning, int DigitalChattering, int UnReliable, int Manual);

        [DllImport("ezdnaservapi.dll")]
        extern static int DnaAddDigitalShortIdMsecRecord([MarshalAs(UnmanagedType.LPStr)] string Service, [MarshalAs(UnmanagedType.LPStr)] string PointId, int UtcTime, int DigSet, [MarshalAs(UnmanagedType.LPStr)] string ValueString, int DigitalWarning, int DigitalChattering, int UnReliable, int Manual, ushort Milliseconds);

        /// <summary>
        /// The LongId entry points mirror the ShortId ones argument for argument; only the
        /// identifier string and the entry point differ.
        /// </summary>
        [DllImport("ezdnaservapi.dll")]
        extern static int DnaAddAnalogLongIdRecord([MarshalAs(UnmanagedType.LPStr)] string Service, [MarshalAs(UnmanagedType.LPStr)] string LongId, int UtcTime, double Value, int LowWarning, int HighWarning, int LowAlarm, int HighAlarm, int OutOfRangeLow, int OutOfRangeHigh, int UnReliable, int Manual);

        [DllImport("ezdnaservapi.dll")]
        extern static int DnaAddAnalogLongIdRecordNoStatus([MarshalAs(UnmanagedType.LPStr)] string Service, [MarshalAs(UnmanagedType.LPStr)] string LongId, int UtcTime, double Value);

        [DllImport("ezdnaservapi.dll")]
        extern static int DnaAddAnalogLongIdMsecRecord([MarshalAs(UnmanagedType.LPStr)] string Service, [MarshalAs(UnmanagedType.LPStr)] string PointId, int UtcTime, double Value, int LowWarning, int HighWarning, int LowAlarm, int HighAlarm, int OutOfRangeLow, int OutOfRangeHigh, int UnReliable, int Manual, ushort Milliseconds);

        [DllImport("ezdnaservapi.dll")]
        extern static int DnaAddAnalogLongIdMsecRecordNoStatus([MarshalAs(UnmanagedType.LPStr)] string Service, [MarshalAs(UnmanagedType.LPStr)] string LongId, int UTCTime, double Value, ushort Milliseconds);

        [DllImport("ezdnaservapi.dll")]
        extern static int DnaAddDigitalLongIdRecord([MarshalAs(UnmanagedType.LPStr)] string Service, [MarshalAs(UnmanagedType.LPStr)] string LongId, int UtcTime, int DigSet, [MarshalAs(UnmanagedType.LPStr)] string ValueString, int DigitalWarning, int DigitalChattering, int UnReliable, int Manual);

        [DllImport("ezdnaservapi.dll")]
        extern static int DnaAddDigitalLongIdMsecRecord([MarshalAs(UnmanagedType.LPStr)] string Service, [MarshalAs(UnmanagedType.LPStr)] string LongId, int UtcTime, int DigSet, [MarshalAs(UnmanagedType.LPStr)] string ValueString, int DigitalWarning, int DigitalChattering, int UnReliable, int Manual, ushort Milliseconds);

        /// <summary>
        /// The ExtId entry points again share the same signatures.
        /// </summary>
        [DllImport("ezdnaservapi.dll")]
        extern static int DnaAddAnalogExtIdRecord([MarshalAs(UnmanagedType.LPStr)] string Service, [MarshalAs(UnmanagedType.LPStr)] string LongId, int UtcTime, double Value, int LowWarning, int HighWarning, int LowAlarm, int HighAlarm, int OutOfRangeLow, int OutOfRangeHigh, int UnReliable, int Manual);

        [DllImport("ezdnaservapi.dll")]
        extern static int DnaAddAnalogExtIdRecordNoStatus([MarshalAs(UnmanagedType.LPStr)] string Service, [MarshalAs(UnmanagedType.LPStr)] string ExtId, int UtcTime, double Value);

        [DllImport("ezdnaservapi.dll")]
        extern static int DnaAddAnalogExtIdMsecRecord([MarshalAs(UnmanagedType.LPStr)] string Service, [MarshalAs(UnmanagedType.LPStr)] string ExtId, int UtcTime, double Value, int LowWarning, int HighWarning, int LowAlarm, int HighAlarm, int OutOfRangeLow, int OutOfRangeHigh, int UnReliable, int Manual, ushort Milliseconds);

        [DllImport("ezdnaservapi.dll")]
        extern static int DnaAddAnalogExtIdMsecRecordNoStatus([MarshalAs(UnmanagedType.LPStr)] string Service, [MarshalAs(UnmanagedType.LPStr)] string ExtId, int UtcTime, double Value, ushort Milliseconds);

        [DllImport("ezdnaservapi.dll")]
        extern static int DnaAddDigitalExtIdRecord([MarshalAs(UnmanagedType.LPStr)] string Service, [MarshalAs(UnmanagedType.LPStr)] string ExtId, int UtcTime, int DigSet, [MarshalAs(UnmanagedType.LPStr)] string ValueString, int DigitalWarning, int DigitalChattering, int UnReliable, int Manual);

        [DllImport("ezdnaservapi.dll")]
        extern static int DnaAddDigitalExtIdMsecRecord([MarshalAs(UnmanagedType.LPStr)] string Service, [MarshalAs(UnmanagedType.LPStr)] string ExtId, int UtcTime, int DigSet, [MarshalAs(UnmanagedType.LPStr)] string ValueString, int DigitalWarning, int DigitalChattering, int UnReliable, int Manual, ushort Milliseconds);

        /// <summary>
        /// The StringBuilder is caller-owned; the marshaller passes it as a writable ANSI buffer
        /// and copies the text back into the builder after the call.
        /// </summary>
        [DllImport("ezdnaservapi.dll")]
        extern static int DnaFlushShortIdRecords([MarshalAs(UnmanagedType.LPStr)] string Service, StringBuilder MessageStr, int MessageLen);

        [DllImport("ezdnaservapi.dll")]
        extern static int DnaFlushLongIdRecords([MarshalAs(UnmanagedType.LPStr)] string Service, StringBuilder Message, int LenMessage);
        /// <summary>
        /// Arguments are positional, so the order and types here must match the native parameter
        /// list exactly; a swapped int and double or a dropped Spare shifts every later argument.
        /// The error buffer length is a ushort here, unlike the int lengths of the flush calls.
        /// </summary>
        [DllImport("ezdnaservapi.dll")]
        extern static int DnaSendConfigRecord(
[MarshalAs(UnmanagedType.LPStr)] string Point,

[MarshalAs(UnmanagedType.LPStr)] string ExtId,

[MarshalAs(UnmanagedType.LPStr)] string ExtDesc,

[MarshalAs(UnmanagedType.LPStr)] string Units,

int Analog,

int ReportAlarms,


ushort AlarmPriority,

int InvertDigitalSense,

[MarshalAs(UnmanagedType.LPStr)] string DigitalAlarmString,

[MarshalAs(UnmanagedType.LPStr)] string DigitalNormString,

int HighOOREnabled,

double HighOORValue,

int HighAlarmEnabled,

double HighAlarmValue,

int HighWarningEnabled,

double HighWarningValue,

int LowWarningEnabled,

double LowWarningValue,

int LowAlarmEnabled,

double LowAlarmValue,

int LowOOREnabled,

double LowOORValue,

int ReportHistory,

int ReportForceHistory,

int ForcePeriod,

int MinimumPeriod,

ushort HistoryExpireDays,

double HistoryDeadBand,

ushort SystemNumber,

double AnalogDisplayTop,

double AnalogDisplayBottom,

[MarshalAs(UnmanagedType.LPStr)] string Spare01,

[MarshalAs(UnmanagedType.LPStr)] string Spare02,

[MarshalAs(UnmanagedType.LPStr)] string Spare03,

[MarshalAs(UnmanagedType.LPStr)] string Spare04,

[MarshalAs(UnmanagedType.LPStr)] string Spare05,

[MarshalAs(UnmanagedType.LPStr)] string Spare06,

[MarshalAs(UnmanagedType.LPStr)] string Spare07,

[MarshalAs(UnmanagedType.LPStr)] string Spare08,

[MarshalAs(UnmanagedType.LPStr)] string Spare09,

[MarshalAs(UnmanagedType.LPStr)] string Spare10,

[MarshalAs(UnmanagedType.LPStr)] string Spare11,

[MarshalAs(UnmanagedType.LPStr)] string Spare12,

[MarshalAs(UnmanagedType.LPStr)] string Spare13,

[MarshalAs(UnmanagedType.LPStr)] string Spare14,

[MarshalAs(UnmanagedType.LPStr)] string Spare15,

[MarshalAs(UnmanagedType.LPStr)] string Spare16,

[MarshalAs(UnmanagedType.LPStr)] string Spare17,

[MarshalAs(UnmanagedType.LPStr)] string Spare18,

[MarshalAs(UnmanagedType.LPStr)] string Spare19,

StringBuilder Error, 

ushort LenError
);

        /// <summary>
        /// A Time equal to DateTime.MinValue, which is also default(DateTime), is sent as 0; any
        /// other time goes through Utility.GetUTCTime to get the int the extern takes.
        /// </summary>
        public static int DnaAddAnalogShortIdRecord(string Service, string PointId, DateTime Time, double Value, int LowWarning, int HighWarning, int LowAlarm, int HighAlarm, int OutOfRangeLow, int OutOfRangeHigh, int UnReliable, int Manual)
        {
            return DnaAddAnalogShortIdRecord(Service, PointId, (Time == DateTime.MinValue) ? 0 : Utility.GetUTCTime(Time), Value, LowWarning, HighWarning, LowAlarm, HighAlarm, OutOfRangeLow, OutOfRangeHigh, UnReliable, Manual);
        }

        /// <summary>
        /// Same time rule, without the status flags.
        /// </summary>
        public static int DnaAddAnalogShortIdRecordNoStatus(string Service, string PointId, DateTime Time, double Value)
        {
            return DnaAddAnalogShortIdRecordNoStatus(Service, PointId, (Time == DateTime.MinValue) ? 0 : Utility.GetUTCTime(Time), Value);
        }

        /// <summary>
        /// Milliseconds is not taken from Time.Millisecond; the caller supplies it separately, and
        /// it is passed through as given.
        /// </summary>
        public static int DnaAddAnalogShortIdMsecRecord(string Service, string PointId, DateTime Time, double Value, int LowWarning, int HighWarning, int LowAlarm, int HighAlarm, int OutOfRangeLow, int OutOfRangeHigh, int UnReliable, int Manual, ushort Milliseconds)
        {
            return DnaAddAnalogShortIdMsecRecord(Service, PointId, (Time == DateTime.MinValue) ? 0 : Utility.GetUTCTime(Time), Value, LowWarning, HighWarning, LowAlarm, HighAlarm, OutOfRangeLow, OutOfRangeHigh, UnReliable, Manual, Milliseconds);
        }

        public static int DnaAddAnalogShortIdMsecRecordNoStatus(string Service, string PointId, DateTime Time, double Value, ushort Milliseconds)
        {
            return DnaAddAnalogShortIdMsecRecordNoStatus(Service, PointId, (Time == DateTime.MinValue) ? 0 : Utility.GetUTCTime(Time), Value, Milliseconds);
        }

        /// <summary>
        /// DigSet and ValueString go through untouched; only Time is converted, with MinValue
        /// becoming 0.
        /// </summary>
        public static int DnaAddDigitalShortIdRecord(string Service, string PointId, DateTime Time, int DigSet, string ValueString, int DigitalWarning, int DigitalChattering, int UnReliable, int Manual)
        {
            return DnaAddDigitalShortIdRecord(Service, PointId, (Time == DateTime.MinValue) ? 0 : Utility.GetUTCTime(Time), DigSet, ValueString, DigitalWarning, DigitalChattering, UnReliable, Manual);
        }

        public static int DnaAddDigitalShortIdMsecRecord(string Service, string PointId, DateTime Time, int DigSet, string ValueString, int DigitalWarning, int DigitalChattering, int UnReliable, int Manual, ushort Milliseconds)
        {
            return DnaAddDigitalShortIdMsecRecord(Service, PointId, (Time == DateTime.MinValue) ? 0 : Utility.GetUTCTime(Time), DigSet, ValueString, DigitalWarning, DigitalChattering, UnReliable, Manual, Milliseconds);
        }  
        
        /// <summary>
        /// Long-identifier form, with the same conversion and return as the short-identifier
        /// wrappers above.
        /// </summary>
        public static int DnaAddAnalogLongIdRecord(string Service, string LongId, DateTime Time, double Value, int LowWarning, int HighWarning, int LowAlarm, int HighAlarm, int OutOfRangeLow, int OutOfRangeHigh, int UnReliable, int Manual)
        {
            return DnaAddAnalogLongIdRecord(Service, LongId, (Time == DateTime.MinValue) ? 0 : Utility.GetUTCTime(Time), Value, LowWarning, HighWarning, LowAlarm, HighAlarm, OutOfRangeLow, OutOfRangeHigh, UnReliable, Manual);
        }

        public static int DnaAddAnalogLongIdRecordNoStatus(string Service, string LongId, DateTime Time, double Value)
        {
            return DnaAddAnalogLongIdRecordNoStatus(Service, LongId, (Time == DateTime.MinValue) ? 0 : Utility.GetUTCTime(Time), Value);
        }

        public static int DnaAddAnalogLongIdMsecRecord(string Service, string LongId, DateTime Time, double Value, int LowWarning, int HighWarning, int LowAlarm, int HighAlarm, int OutOfRangeLow, int OutOfRangeHigh, int UnReliable, int Manual, ushort Milliseconds)
        {
            return DnaAddAnalogLongIdMsecRecord(Service, LongId, (Time == DateTime.MinValue) ? 0 : Utility.GetUTCTime(Time), Value, LowWarning, HighWarning, LowAlarm, HighAlarm, OutOfRangeLow, OutOfRangeHigh, UnReliable, Manual, Milliseconds);
        }

        public static int DnaAddAnalogLongIdMsecRecordNoStatus(string Service, string LongId, DateTime Time, double Value, ushort Milliseconds)
        {
            return DnaAddAnalogLongIdMsecRecordNoStatus(Service, LongId, (Time == DateTime.MinValue) ? 0 : Utility.GetUTCTime(Time), Value, Milliseconds);
        }

        /// <summary>
        /// Digital long-identifier form, with the same MinValue-to-0 time rule.
        /// </summary>
        public static int DnaAddDigitalLongIdRecord(string Service, string LongId, DateTime Time, int DigSet, string ValueString, int DigitalWarning, int DigitalChattering, int UnReliable, int Manual)
        {
            return DnaAddDigitalLongIdRecord(Service, LongId, (Time == DateTime.MinValue) ? 0 : Utility.GetUTCTime(Time), DigSet, ValueString, DigitalWarning, DigitalChattering, UnReliable, Manual);
        }

        public static int DnaAddDigitalLongIdMsecRecord(string Service, string LongId, DateTime Time, int DigSet, string ValueString, int DigitalWarning, int DigitalChattering, int UnReliable, int Manual, ushort Milliseconds)
        {
            return DnaAddDigitalLongIdMsecRecord(Service, LongId, (Time == DateTime.MinValue) ? 0 : Utility.GetUTCTime(Time), DigSet, ValueString, DigitalWarning, DigitalChattering, UnReliable, Manual, Milliseconds);
        }

        /// <summary>
        /// External-identifier form of the analog wrapper, with the same time rule.
        /// </summary>
        public static int DnaAddAnalogExtIdRecord(string Service, string ExtId, DateTime Time, double Value, int LowWarning, int HighWarning, int LowAlarm, int HighAlarm, int OutOfRangeLow, int OutOfRangeHigh, int UnReliable, int Manual)
        {
            return DnaAddAnalogExtIdRecord(Service, ExtId, (Time == DateTime.MinValue) ? 0 : Utility.GetUTCTime(Time), Value, LowWarning, HighWarning, LowAlarm, HighAlarm, OutOfRangeLow, OutOfRangeHigh, UnReliable, Manual);
        }

        public static int DnaAddAnalogExtIdRecordNoStatus(string Service, string ExtId, DateTime Time, double Value)
        {
            return DnaAddAnalogExtIdRecordNoStatus(Service, ExtId, (Time == DateTime.MinValue) ? 0 : Utility.GetUTCTime(Time), Value);
        }

        public static int DnaAddAnalogExtIdMsecRecord(string Service, string ExtId, DateTime Time, double Value, int LowWarning, int HighWarning, int LowAlarm, int HighAlarm, int OutOfRangeLow, int OutOfRangeHigh, int UnReliable, int Manual, ushort Milliseconds)
        {
            return DnaAddAnalogExtIdMsecRecord(Service, ExtId, (Time == DateTime.MinValue) ? 0 : Utility.GetUTCTime(Time), Value, LowWarning, HighWarning, LowAlarm, HighAlarm, OutOfRangeLow, OutOfRangeHigh, UnReliable, Manual, Milliseconds);
        }

        public static int DnaAddAnalogExtIdMsecRecordNoStatus(string Service, string ExtId, DateTime Time, double Value, ushort Milliseconds)
        {
            return DnaAddAnalogExtIdMsecRecordNoStatus(Service, ExtId, (Time == DateTime.MinValue) ? 0 : Utility.GetUTCTime(Time), Value, Milliseconds);
        }

        public static int DnaAddDigitalExtIdRecord(string Service, string ExtId, DateTime Time, int DigSet, string ValueString, int DigitalWarning, int DigitalChattering, int UnReliable, int Manual)
        {
            return DnaAddDigitalExtIdRecord(Service, ExtId, (Time == DateTime.MinValue) ? 0 : Utility.GetUTCTime(Time), DigSet, ValueString, DigitalWarning, DigitalChattering, UnReliable, Manual);
        }

        /// <summary>
        /// Digital external-identifier form with milliseconds; Milliseconds is passed through, not
        /// derived from Time.
        /// </summary>
        public static int DnaAddDigitalExtIdMsecRecord(string Service, string ExtId, DateTime Time, int DigSet, string ValueString, int DigitalWarning, int DigitalChattering, int UnReliable, int Manual, ushort Milliseconds)
        {
            return DnaAddDigitalExtIdMsecRecord(Service, ExtId, (Time == DateTime.MinValue) ? 0 : Utility.GetUTCTime(Time), DigSet, ValueString, DigitalWarning, DigitalChattering, UnReliable, Manual, Milliseconds);
        }

        /// <summary>
        /// Gives the native side a 1024-character buffer to write a message into, then exposes that
        /// text as Message.
        /// </summary>
        public static int DnaFlushShortIdRecords(string Service, out string Message)
        {
            StringBuilder sb = new StringBuilder(1024);

            int ret = DnaFlushShortIdRecords(Service, sb, sb.Capacity + 1);

            // Message gets the buffer's text, trimmed of surrounding whitespace, only when the
            // native call returns nonzero; on a zero return it is "" whatever the buffer holds.
            Message = (ret != 0) ? sb.ToString().Trim() : "";
        
            // The native status is returned as is, for the caller to test.
            return ret;
        }

        /// <summary>
        /// Same buffer and message rule as the short-identifier flush, applied to the
        /// long-identifier records.
        /// </summary>
        public static int DnaFlushLongIdRecords(string Service, out string Message)
        {
            StringBuilder sb = new StringBuilder(1024);

            int ret = DnaFlushLongIdRecords(Service, sb, sb.Capacity + 1);

            Message = (ret != 0) ? sb.ToString().Trim() : "";

            return ret;
        }
/// <summary>
/// Turns each bool flag into 1 or 0 (Analog true sends 1, ReportHistory false sends 0) and passes
/// every other argument through in declared order; InvertDigitalSense stays an int and is not
/// converted.
/// </summary>
public static int DnaSendConfigRecord(
string Point,
string ExtId,
string ExtDesc,
string Units,
bool Analog,
bool ReportAlarms,

ushort AlarmPriority,

int InvertDigitalSense,

string DigitalAlarmString,

string DigitalNormString,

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

ushort HistoryExpireDays,

double HistoryDeadBand,

ushort SystemNumber,

double AnalogDisplayTop,

double AnalogDisplayBottom,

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

out string Error
)
{
// Buffer the native side writes its error text into; its capacity also feeds the length argument.
StringBuilder _Error = new StringBuilder(1024);

// Each argument lines up with the extern parameter at the same position, so reordering either list
// silently pairs values with the wrong parameters. The length is cast to ushort to match the
// extern's LenError type.
int ret = DnaSendConfigRecord( Point,  ExtId,  ExtDesc,  Units, (Analog) ? 1 : 0, (ReportAlarms) ? 1 : 0,  AlarmPriority,  InvertDigitalSense,  DigitalAlarmString,  DigitalNormString, (HighOOREnabled) ? 1 : 0,  HighOORValue, (HighAlarmEnabled) ? 1 : 0,  HighAlarmValue, (HighWarningEnabled) ? 1 : 0,  HighWarningValue, (LowWarningEnabled) ? 1 : 0,  LowWarningValue, (LowAlarmEnabled) ? 1 : 0,  LowAlarmValue, (LowOOREnabled) ? 1 : 0,  LowOORValue, (ReportHistory) ? 1 : 0, (ReportForceHistory) ? 1 : 0,  ForcePeriod,  MinimumPeriod,  HistoryExpireDays,  HistoryDeadBand,  SystemNumber,  AnalogDisplayTop,  AnalogDisplayBottom,  Spare01,  Spare02,  Spare03,  Spare04,  Spare05,  Spare06,  Spare07,  Spare08,  Spare09,  Spare10,  Spare11,  Spare12,  Spare13,  Spare14,  Spare15,  Spare16,  Spare17,  Spare18,  Spare19,  _Error, (ushort) (_Error.Capacity + 1));



// A zero return gives an empty Error; otherwise Error gets the buffer's text, trimmed.
Error = (ret != 0) ? _Error.ToString().Trim() : "";

// Returns the native status unchanged.
return ret;
}
    }
}
