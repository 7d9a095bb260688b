/*
 * Declares four native playback calls: start playback from a start time, interval and time frame;
 * read back the current playback settings; set step size and continuous mode; and stop. All use
 * stdcall and return the native int result directly.
 */
using System.Runtime.InteropServices;

namespace CybeDex.eDNA.EzDNAApiNet
{
    /// <summary>
    /// CurPlayBackStat reports through seven ref int parameters, so callers pass initialised
    /// variables and read them after the call returns.
    /// </summary>
    public static class Playback
    {
        /// <summary>
        /// InitPlayBack
        /// </summary>
        [DllImport(NativeDllImportNames.EzDnaAPI, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
        public static extern int InitPlayBack(int StartTime, int interval, int time_frame);

        /// <summary>
        /// CurPlayBackStat
        /// </summary>
        [DllImport(NativeDllImportNames.EzDnaAPI, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
        public static extern int CurPlayBackStat(ref int pplayback_time, ref int pStartTime, ref int pinterval, ref int ptime_frame, ref int pstepsize, ref int pcontinuous, ref int pplayback_mode);

        /// <summary>
        /// SetPlayMode
        /// </summary>
        [DllImport(NativeDllImportNames.EzDnaAPI, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
        public static extern int SetPlayMode(int stepsize, int continuous);

        /// <summary>
        /// StopPlayBack
        /// </summary>
        [DllImport(NativeDllImportNames.EzDnaAPI, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
        public static extern int StopPlayBack();
    }
}
