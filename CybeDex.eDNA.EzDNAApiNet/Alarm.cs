/*
 * Wraps three native alarm calls in the library named by NativeDllImportNames.EzDnaAPI. Each takes
 * one point name, marshalled as a null-terminated ANSI string under stdcall, and returns the
 * native int result unchanged.
 */
using System.Runtime.InteropServices;

namespace CybeDex.eDNA.EzDNAApiNet
{
    /// <summary>
    /// Holds no state. If the native library cannot be loaded at run time, the first call throws
    /// DllNotFoundException.
    /// </summary>
    public static class Alarm
    {
        /// <summary>
        /// DnaAlarmAck
        /// </summary>
        [DllImport(NativeDllImportNames.EzDnaAPI, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
        public static extern int DnaAlarmAck([MarshalAs(UnmanagedType.LPStr)] string Point);

        /// <summary>
        /// DnaAlarmReset
        /// </summary>
        [DllImport(NativeDllImportNames.EzDnaAPI, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
        public static extern int DnaAlarmReset([MarshalAs(UnmanagedType.LPStr)] string Point);

        /// <summary>
        /// DnaAlarmClear
        /// </summary>
        [DllImport(NativeDllImportNames.EzDnaAPI, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
        public static extern int DnaAlarmClear([MarshalAs(UnmanagedType.LPStr)] string Point);
    }
}
