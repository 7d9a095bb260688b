using System.IO;
using System.Runtime.InteropServices;
using Xunit;

// The native stand-in holds one model for the process, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace CybeDex.eDNA.EzDNAApiNet.Tests
{
    /// <summary>
    /// Writes a test's own data file and points the native stand-in at it (EDNA_DATA).
    /// </summary>
    internal static class StandIn
    {
        [DllImport("libc", EntryPoint = "setenv")]
        private static extern int SetEnv(string name, string value, int overwrite);

        public const string Site = "service|PLANT.PROCESS|PROCESS|RUNNING|Plant process values";

        public static void Load(params string[] records)
        {
            string path = Path.GetTempFileName();
            File.WriteAllLines(path, records);
            SetEnv("EDNA_DATA", path, 1);
        }
    }
}
