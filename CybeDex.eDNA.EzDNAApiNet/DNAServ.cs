/*
 * Wraps the add-record and flush entry points of the native ezdnaservapi.dll so that managed
 * callers can pass DateTime values instead of the integer time the native functions take. Each
 * public add method turns its DateTime into an int (0 for DateTime.MinValue, otherwise through
 * Utility.GetUTCTime) and hands every other argument unchanged to the private extern of the same
 * name. The two flush methods give the native side a StringBuilder buffer and return its text as a
 * trimmed string. No state is kept between calls, and the native integer result goes straight back
 * to the caller.
 */
namespace CybeDex.eDNA.EzDNAApiNet
{
    using System;
    using System.Runtime.InteropServices;
    using System.Text;

    /// <summary>
    /// A static class with no fields, so its methods can be called in any order and from any thread
    /// as far as this managed layer is concerned. Ordering or buffering between the add calls and
    /// the flush calls is left to the native library.
    /// </summary>
    public static class DNAServ
    {
        /// <summary>
        /// CharSet.Ansi marshals each string argument as a null-terminated single-byte string.
        /// Characters outside the system ANSI code page do not survive the trip. The native return
        /// value comes back as a plain int that this class never checks.
        /// </summary>
        [DllImport("ezdnaservapi.dll", EntryPoint="DnaAddAnalogShortIdRecord", CharSet=CharSet.Ansi)]
        private static extern int DnaAddAnalogShortIdRecord(string Service, string PointId, int UTCTime, double Value, int LowWarning, int HighWarning, int LowAlarm, int HighAlarm, int OutOfRangeLow, int OutOfRangeHigh, int UnReliable, int Manual);
        /// <summary>
        /// The NoStatus variants take only service, id, time and value, so no warning, alarm,
        /// range, reliability or manual flags reach the native side.
        /// </summary>
        [DllImport("ezdnaservapi.dll", EntryPoint="DnaAddAnalogShortIdRecordNoStatus", CharSet=CharSet.Ansi)]
        private static extern int DnaAddAnalogShortIdRecordNoStatus(string Service, string PointId, int UTCTime, double Value);
        /// <summary>
        /// The Msec variants add a trailing ushort millisecond value, limited to 0 through 65535 by
        /// its type. The wrappers pass it on without checking it against a one-second range.
        /// </summary>
        [DllImport("ezdnaservapi.dll", EntryPoint="DnaAddAnalogShortIdMsecRecord", CharSet=CharSet.Ansi)]
        private static extern int DnaAddAnalogShortIdMsecRecord(string Service, string PointId, int UTCTime, double Value, int LowWarning, int HighWarning, int LowAlarm, int HighAlarm, int OutOfRangeLow, int OutOfRangeHigh, int UnReliable, int Manual, ushort Milliseconds);
        [DllImport("ezdnaservapi.dll", EntryPoint="DnaAddAnalogShortIdMsecRecordNoStatus", CharSet=CharSet.Ansi)]
        private static extern int DnaAddAnalogShortIdMsecRecordNoStatus(string Service, string PointId, int UTCTime, double Value, ushort Milliseconds);
        /// <summary>
        /// The digital variants take an int DigSet and a ValueString in place of the analog double.
        /// Their flags are DigitalWarning and DigitalChattering instead of the analog warning,
        /// alarm and range flags.
        /// </summary>
        [DllImport("ezdnaservapi.dll", EntryPoint="DnaAddDigitalShortIdRecord", CharSet=CharSet.Ansi)]
        private static extern int DnaAddDigitalShortIdRecord(string Service, string PointId, int UTCTime, int DigSet, string ValueString, int DigitalWarning, int DigitalChattering, int UnReliable, int Manual);
        [DllImport("ezdnaservapi.dll", EntryPoint="DnaAddDigitalShortIdMsecRecord", CharSet=CharSet.Ansi)]
        private static extern int DnaAddDigitalShortIdMsecRecord(string Service, string PointId, int UTCTime, int DigSet, string ValueString, int DigitalWarning, int DigitalChattering, int UnReliable, int Manual, ushort Milliseconds);
        /// <summary>
        /// The LongId group repeats the short id signatures exactly, differing only in the native
        /// entry point named in EntryPoint.
        /// </summary>
        [DllImport("ezdnaservapi.dll", EntryPoint="DnaAddAnalogLongIdRecord", CharSet=CharSet.Ansi)]
        private static extern int DnaAddAnalogLongIdRecord(string Service, string LongId, int UTCTime, double Value, int LowWarning, int HighWarning, int LowAlarm, int HighAlarm, int OutOfRangeLow, int OutOfRangeHigh, int UnReliable, int Manual);
        [DllImport("ezdnaservapi.dll", EntryPoint="DnaAddAnalogLongIdRecordNoStatus", CharSet=CharSet.Ansi)]
        private static extern int DnaAddAnalogLongIdRecordNoStatus(string Service, string LongId, int UTCTime, double Value);
        [DllImport("ezdnaservapi.dll", EntryPoint="DnaAddAnalogLongIdMsecRecord", CharSet=CharSet.Ansi)]
        private static extern int DnaAddAnalogLongIdMsecRecord(string Service, string LongId, int UTCTime, double Value, int LowWarning, int HighWarning, int LowAlarm, int HighAlarm, int OutOfRangeLow, int OutOfRangeHigh, int UnReliable, int Manual, ushort Milliseconds);
        [DllImport("ezdnaservapi.dll", EntryPoint="DnaAddAnalogLongIdMsecRecordNoStatus", CharSet=CharSet.Ansi)]
        private static extern int DnaAddAnalogLongIdMsecRecordNoStatus(string Service, string LongId, int UTCTime, double Value, ushort Milliseconds);
        [DllImport("ezdnaservapi.dll", EntryPoint="DnaAddDigitalLongIdRecord", CharSet=CharSet.Ansi)]
        private static extern int DnaAddDigitalLongIdRecord(string Service, string LongId, int UTCTime, int DigSet, string ValueString, int DigitalWarning, int DigitalChattering, int UnReliable, int Manual);
        [DllImport("ezdnaservapi.dll", EntryPoint="DnaAddDigitalLongIdMsecRecord", CharSet=CharSet.Ansi)]
        private static extern int DnaAddDigitalLongIdMsecRecord(string Service, string LongId, int UTCTime, int DigSet, string ValueString, int DigitalWarning, int DigitalChattering, int UnReliable, int Manual, ushort Milliseconds);
        /// <summary>
        /// The ExtId group has the same shape again. Some parameters are named LongId here, but
        /// marshalling goes by position, so the name has no effect on the call.
        /// </summary>
        [DllImport("ezdnaservapi.dll", EntryPoint="DnaAddAnalogExtIdRecord", CharSet=CharSet.Ansi)]
        private static extern int DnaAddAnalogExtIdRecord(string Service, string LongId, int UTCTime, double Value, int LowWarning, int HighWarning, int LowAlarm, int HighAlarm, int OutOfRangeLow, int OutOfRangeHigh, int UnReliable, int Manual);
        [DllImport("ezdnaservapi.dll", EntryPoint="DnaAddAnalogExtIdRecordNoStatus", CharSet=CharSet.Ansi)]
        private static extern int DnaAddAnalogExtIdRecordNoStatus(string Service, string ExtId, int UTCTime, double Value);
        [DllImport("ezdnaservapi.dll", EntryPoint="DnaAddAnalogExtIdMsecRecord", CharSet=CharSet.Ansi)]
        private static extern int DnaAddAnalogExtIdMsecRecord(string Service, string ExtId, int UTCTime, double Value, int LowWarning, int HighWarning, int LowAlarm, int HighAlarm, int OutOfRangeLow, int OutOfRangeHigh, int UnReliable, int Manual, ushort Milliseconds);
        [DllImport("ezdnaservapi.dll", EntryPoint="DnaAddAnalogExtIdMsecRecordNoStatus", CharSet=CharSet.Ansi)]
        private static extern int DnaAddAnalogExtIdMsecRecordNoStatus(string Service, string ExtId, int UTCTime, double Value, ushort Milliseconds);
        [DllImport("ezdnaservapi.dll", EntryPoint="DnaAddDigitalExtIdRecord", CharSet=CharSet.Ansi)]
        private static extern int DnaAddDigitalExtIdRecord(string Service, string LongId, int UTCTime, int DigSet, string ValueString, int DigitalWarning, int DigitalChattering, int UnReliable, int Manual);
        [DllImport("ezdnaservapi.dll", EntryPoint="DnaAddDigitalExtIdMsecRecord", CharSet=CharSet.Ansi)]
        private static extern int DnaAddDigitalExtIdMsecRecord(string Service, string LongId, int UTCTime, int DigSet, string ValueString, int DigitalWarning, int DigitalChattering, int UnReliable, int Manual, ushort Milliseconds);
        /// <summary>
        /// The StringBuilder is marshalled as a writable buffer, and the native side fills it in
        /// place. MessageLen is the only size limit the native side gets, and it is set by the
        /// public flush wrappers below.
        /// </summary>
        [DllImport("ezdnaservapi.dll", EntryPoint="DnaFlushShortIdRecords", CharSet=CharSet.Ansi)]
        private static extern int DnaFlushShortIdRecords(string Service, StringBuilder MessageStr, int MessageLen);
        [DllImport("ezdnaservapi.dll", EntryPoint="DnaFlushLongIdRecords", CharSet=CharSet.Ansi)]
        private static extern int DnaFlushLongIdRecords(string Service, StringBuilder Message, int MessageLen);

        /// <summary>
        /// Every public add method follows this two-step pattern: convert the time, then forward
        /// every argument in the same order. A new parameter must be added in the same position in
        /// both the extern and the wrapper, or later arguments shift onto the wrong native
        /// parameters.
        /// </summary>
        public static int DnaAddAnalogShortIdRecord(string Service, string PointId, DateTime Time, double Value, int LowWarning, int HighWarning, int LowAlarm, int HighAlarm, int OutOfRangeLow, int OutOfRangeHigh, int UnReliable, int Manual)
        {
            // DateTime.MinValue, which is also default(DateTime), is sent as 0 and skips the
            // conversion. Any other value, for example a reading taken now, is converted by
            // Utility.GetUTCTime into the int the native call expects.
            int uTCTime = (Time == DateTime.MinValue) ? 0 : Utility.GetUTCTime(Time);
            // This call binds to the private extern and not back to this method, because uTCTime
            // is an int and C# has no implicit conversion from int to DateTime. If uTCTime were
            // made a DateTime, the method would call itself without end.
            return DnaAddAnalogShortIdRecord(Service, PointId, uTCTime, Value, LowWarning, HighWarning, LowAlarm, HighAlarm, OutOfRangeLow, OutOfRangeHigh, UnReliable, Manual);
        }

        /// <summary>
        /// Same time conversion as above. Only the four base arguments are forwarded, so the record
        /// carries no status flags.
        /// </summary>
        public static int DnaAddAnalogShortIdRecordNoStatus(string Service, string PointId, DateTime Time, double Value)
        {
            int uTCTime = (Time == DateTime.MinValue) ? 0 : Utility.GetUTCTime(Time);
            return DnaAddAnalogShortIdRecordNoStatus(Service, PointId, uTCTime, Value);
        }

        /// <summary>
        /// Milliseconds is forwarded untouched alongside the converted whole-second-style time
        /// value. Any splitting of sub-second parts out of Time has to be done by the caller.
        /// </summary>
        public static int DnaAddAnalogShortIdMsecRecord(string Service, string PointId, DateTime Time, double Value, int LowWarning, int HighWarning, int LowAlarm, int HighAlarm, int OutOfRangeLow, int OutOfRangeHigh, int UnReliable, int Manual, ushort Milliseconds)
        {
            int uTCTime = (Time == DateTime.MinValue) ? 0 : Utility.GetUTCTime(Time);
            return DnaAddAnalogShortIdMsecRecord(Service, PointId, uTCTime, Value, LowWarning, HighWarning, LowAlarm, HighAlarm, OutOfRangeLow, OutOfRangeHigh, UnReliable, Manual, Milliseconds);
        }

        /// <summary>
        /// The millisecond form without status flags takes the same time handling, with
        /// Milliseconds added last.
        /// </summary>
        public static int DnaAddAnalogShortIdMsecRecordNoStatus(string Service, string PointId, DateTime Time, double Value, ushort Milliseconds)
        {
            int uTCTime = (Time == DateTime.MinValue) ? 0 : Utility.GetUTCTime(Time);
            return DnaAddAnalogShortIdMsecRecordNoStatus(Service, PointId, uTCTime, Value, Milliseconds);
        }

        /// <summary>
        /// ValueString is marshalled as ANSI like the service and id. DigSet and the flag ints go
        /// through as given, with no range check here.
        /// </summary>
        public static int DnaAddDigitalShortIdRecord(string Service, string PointId, DateTime Time, int DigSet, string ValueString, int DigitalWarning, int DigitalChattering, int UnReliable, int Manual)
        {
            int uTCTime = (Time == DateTime.MinValue) ? 0 : Utility.GetUTCTime(Time);
            return DnaAddDigitalShortIdRecord(Service, PointId, uTCTime, DigSet, ValueString, DigitalWarning, DigitalChattering, UnReliable, Manual);
        }

        /// <summary>
        /// This is the digital short id form with milliseconds, forwarding Milliseconds as the
        /// final argument after the four flag values.
        /// </summary>
        public static int DnaAddDigitalShortIdMsecRecord(string Service, string PointId, DateTime Time, int DigSet, string ValueString, int DigitalWarning, int DigitalChattering, int UnReliable, int Manual, ushort Milliseconds)
        {
            int uTCTime = (Time == DateTime.MinValue) ? 0 : Utility.GetUTCTime(Time);
            return DnaAddDigitalShortIdMsecRecord(Service, PointId, uTCTime, DigSet, ValueString, DigitalWarning, DigitalChattering, UnReliable, Manual, Milliseconds);
        }

        /// <summary>
        /// The long id wrappers repeat the short id ones argument for argument, so a change to one
        /// group's time handling should be copied to the others to keep them consistent.
        /// </summary>
        public static int DnaAddAnalogLongIdRecord(string Service, string LongId, DateTime Time, double Value, int LowWarning, int HighWarning, int LowAlarm, int HighAlarm, int OutOfRangeLow, int OutOfRangeHigh, int UnReliable, int Manual)
        {
            int uTCTime = (Time == DateTime.MinValue) ? 0 : Utility.GetUTCTime(Time);
            return DnaAddAnalogLongIdRecord(Service, LongId, uTCTime, Value, LowWarning, HighWarning, LowAlarm, HighAlarm, OutOfRangeLow, OutOfRangeHigh, UnReliable, Manual);
        }

        public static int DnaAddAnalogLongIdRecordNoStatus(string Service, string LongId, DateTime Time, double Value)
        {
            int uTCTime = (Time == DateTime.MinValue) ? 0 : Utility.GetUTCTime(Time);
            return DnaAddAnalogLongIdRecordNoStatus(Service, LongId, uTCTime, Value);
        }

        /// <summary>
        /// For long id records with status flags and milliseconds, the forwarding order ends with
        /// Manual and then Milliseconds.
        /// </summary>
        public static int DnaAddAnalogLongIdMsecRecord(string Service, string LongId, DateTime Time, double Value, int LowWarning, int HighWarning, int LowAlarm, int HighAlarm, int OutOfRangeLow, int OutOfRangeHigh, int UnReliable, int Manual, ushort Milliseconds)
        {
            int uTCTime = (Time == DateTime.MinValue) ? 0 : Utility.GetUTCTime(Time);
            return DnaAddAnalogLongIdMsecRecord(Service, LongId, uTCTime, Value, LowWarning, HighWarning, LowAlarm, HighAlarm, OutOfRangeLow, OutOfRangeHigh, UnReliable, Manual, Milliseconds);
        }

        public static int DnaAddAnalogLongIdMsecRecordNoStatus(string Service, string LongId, DateTime Time, double Value, ushort Milliseconds)
        {
            int uTCTime = (Time == DateTime.MinValue) ? 0 : Utility.GetUTCTime(Time);
            return DnaAddAnalogLongIdMsecRecordNoStatus(Service, LongId, uTCTime, Value, Milliseconds);
        }

        /// <summary>
        /// This is the digital long id wrapper. The same MinValue-to-0 rule applies before
        /// forwarding.
        /// </summary>
        public static int DnaAddDigitalLongIdRecord(string Service, string LongId, DateTime Time, int DigSet, string ValueString, int DigitalWarning, int DigitalChattering, int UnReliable, int Manual)
        {
            int uTCTime = (Time == DateTime.MinValue) ? 0 : Utility.GetUTCTime(Time);
            return DnaAddDigitalLongIdRecord(Service, LongId, uTCTime, DigSet, ValueString, DigitalWarning, DigitalChattering, UnReliable, Manual);
        }

        public static int DnaAddDigitalLongIdMsecRecord(string Service, string LongId, DateTime Time, int DigSet, string ValueString, int DigitalWarning, int DigitalChattering, int UnReliable, int Manual, ushort Milliseconds)
        {
            int uTCTime = (Time == DateTime.MinValue) ? 0 : Utility.GetUTCTime(Time);
            return DnaAddDigitalLongIdMsecRecord(Service, LongId, uTCTime, DigSet, ValueString, DigitalWarning, DigitalChattering, UnReliable, Manual, Milliseconds);
        }

        /// <summary>
        /// The ExtId wrappers pass ExtId into the extern parameter slot named LongId. The position
        /// is what matters, so the value arrives correctly.
        /// </summary>
        public static int DnaAddAnalogExtIdRecord(string Service, string ExtId, DateTime Time, double Value, int LowWarning, int HighWarning, int LowAlarm, int HighAlarm, int OutOfRangeLow, int OutOfRangeHigh, int UnReliable, int Manual)
        {
            int uTCTime = (Time == DateTime.MinValue) ? 0 : Utility.GetUTCTime(Time);
            return DnaAddAnalogExtIdRecord(Service, ExtId, uTCTime, Value, LowWarning, HighWarning, LowAlarm, HighAlarm, OutOfRangeLow, OutOfRangeHigh, UnReliable, Manual);
        }

        public static int DnaAddAnalogExtIdRecordNoStatus(string Service, string ExtId, DateTime Time, double Value)
        {
            int uTCTime = (Time == DateTime.MinValue) ? 0 : Utility.GetUTCTime(Time);
            return DnaAddAnalogExtIdRecordNoStatus(Service, ExtId, uTCTime, Value);
        }

        public static int DnaAddAnalogExtIdMsecRecord(string Service, string ExtId, DateTime Time, double Value, int LowWarning, int HighWarning, int LowAlarm, int HighAlarm, int OutOfRangeLow, int OutOfRangeHigh, int UnReliable, int Manual, ushort Milliseconds)
        {
            int uTCTime = (Time == DateTime.MinValue) ? 0 : Utility.GetUTCTime(Time);
            return DnaAddAnalogExtIdMsecRecord(Service, ExtId, uTCTime, Value, LowWarning, HighWarning, LowAlarm, HighAlarm, OutOfRangeLow, OutOfRangeHigh, UnReliable, Manual, Milliseconds);
        }

        public static int DnaAddAnalogExtIdMsecRecordNoStatus(string Service, string ExtId, DateTime Time, double Value, ushort Milliseconds)
        {
            int uTCTime = (Time == DateTime.MinValue) ? 0 : Utility.GetUTCTime(Time);
            return DnaAddAnalogExtIdMsecRecordNoStatus(Service, ExtId, uTCTime, Value, Milliseconds);
        }

        /// <summary>
        /// This is the digital ext id wrapper, built the same way as the short and long id digital
        /// forms.
        /// </summary>
        public static int DnaAddDigitalExtIdRecord(string Service, string ExtId, DateTime Time, int DigSet, string ValueString, int DigitalWarning, int DigitalChattering, int UnReliable, int Manual)
        {
            int uTCTime = (Time == DateTime.MinValue) ? 0 : Utility.GetUTCTime(Time);
            return DnaAddDigitalExtIdRecord(Service, ExtId, uTCTime, DigSet, ValueString, DigitalWarning, DigitalChattering, UnReliable, Manual);
        }

        public static int DnaAddDigitalExtIdMsecRecord(string Service, string ExtId, DateTime Time, int DigSet, string ValueString, int DigitalWarning, int DigitalChattering, int UnReliable, int Manual, ushort Milliseconds)
        {
            int uTCTime = (Time == DateTime.MinValue) ? 0 : Utility.GetUTCTime(Time);
            return DnaAddDigitalExtIdMsecRecord(Service, ExtId, uTCTime, DigSet, ValueString, DigitalWarning, DigitalChattering, UnReliable, Manual, Milliseconds);
        }

        /// <summary>
        /// Message is set from the buffer whatever result the native call returns. Callers should
        /// check the returned int before trusting the text.
        /// </summary>
        public static int DnaFlushShortIdRecords(string Service, out string Message)
        {
            // The builder starts with 1024 characters of capacity, and that capacity sets
            // the length value passed to the native flush call.
            StringBuilder MessageStr = new StringBuilder(1024);
            // The length argument is read from the builder's Capacity, so changing the 1024 above
            // also changes what the native side is told it may write.
            int result = DnaFlushShortIdRecords(Service, MessageStr, MessageStr.Capacity + 1);
            // TrimEnd('\0') strips trailing NUL characters left in the native buffer before Trim
            // removes surrounding whitespace. The NUL characters are stripped first because Trim
            // alone does not treat '\0' as whitespace, so it would stop at a trailing NUL and
            // leave any whitespace before it.
            Message = MessageStr.ToString().TrimEnd('\0').Trim();
            // The native result is returned untouched. This layer neither maps it to an exception
            // nor interprets its value.
            return result;
        }

        /// <summary>
        /// This mirrors the short id flush step for step, except that it calls the long id native
        /// entry point.
        /// </summary>
        public static int DnaFlushLongIdRecords(string Service, out string Message)
        {
            // Uses the same 1024 capacity as the short id flush, so messages from both flushes
            // follow one size rule.
            StringBuilder MessageStr = new StringBuilder(1024);
            // The length argument is derived from Capacity just as in the short id flush, so
            // changing the 1024 here changes the size given to the native side.
            int result = DnaFlushLongIdRecords(Service, MessageStr, MessageStr.Capacity + 1);
            // Trimmed as in the short id flush, so both flushes clean the message the same way.
            Message = MessageStr.ToString().TrimEnd('\0').Trim();
            // For example, if the native side writes "done" followed by NUL padding, Message
            // becomes "done". The int result is returned as received.
            return result;
        }
    }
}
