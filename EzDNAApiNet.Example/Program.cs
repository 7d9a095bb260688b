using System;
using CybeDex.eDNA.EzDNAApiNet;

namespace EzDNAApiNet.Example
{
    /// <summary>
    /// Prints the current value, time, status, description and units of each point named on the
    /// command line, or the code the library returns for it.
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            int failures = 0;

            foreach (string point in args)
            {
                int rc = RealTime.DNAGetRTFull(point, out double value, out string valueString, out DateTime time,
                    out ushort statusCode, out string status, out string description, out string units);

                if (rc == 0)
                {
                    Console.WriteLine($"{point}: {valueString} {units} at {time:yyyy-MM-dd HH:mm:ss}, status {status} ({statusCode}), {description}");
                }
                else
                {
                    RealTime.GetRealTimeError(rc, out string error);
                    Console.WriteLine($"{point}: failed with code {rc} ({error})");
                    failures++;
                }
            }

            return failures;
        }
    }
}
