/*
 * Declares native calls that switch the client to a proxy given an address string and port,
 * optionally with an extension string. They also switch back and ask whether a proxy is set.
 * Strings go to native code as ANSI because of CharSet.Ansi.
 */
using System.Runtime.InteropServices;

namespace CybeDex.eDNA.EzDNAApiNet
{
    /// <summary>
    /// Three methods set EntryPoint because their C# names differ in letter case from the native
    /// exports. DllImport matches export names exactly, so removing it would fail with
    /// EntryPointNotFoundException.
    /// </summary>
    public static class Proxy
    {
        /// <summary>
        /// DnaSwitchToProxy
        /// </summary>
        [DllImport(NativeDllImportNames.EzDnaAPI, EntryPoint = "DnaSwitchToProxy", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
        public static extern int DNASwitchToProxy(string IP_Address, int nPort);

        /// <summary>
        /// DnaSwitchToProxyExt
        /// </summary>
        [DllImport(NativeDllImportNames.EzDnaAPI, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
        public static extern int DnaSwitchToProxyExt(string IP_Address, int nPort, string Extension);

        /// <summary>
        /// DnaSwitchFromProxy
        /// </summary>
        [DllImport(NativeDllImportNames.EzDnaAPI, EntryPoint = "DnaSwitchFromProxy", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
        public static extern int DNASwitchFromProxy();

        /// <summary>
        /// DnaIsProxySet
        /// </summary>
        [DllImport(NativeDllImportNames.EzDnaAPI, EntryPoint = "DnaIsProxySet", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
        public static extern int DNAIsProxySet();
    }
}
