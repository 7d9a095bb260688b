/*
 * Wraps the native ezdnaapi.dll calls that insert or update history values for one point at a
 * time. eDnaHistMxInitialize returns a Key for a service, and the update-insert calls and
 * eDnaHistMxClose take that Key. The public wrappers check that the parallel arrays match in
 * length and pass the element count to the native code. They collect the native error text in a
 * buffer and return the native status code unchanged.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace CybeDex.eDNA.EzDNAApiNet
{
    public static class HistoryMX
    {
        [DllImport("ezdnaapi.dll")]
        public static extern int eDnaHistMxInitialize(out uint Key, string Service);
            
        [DllImport("ezdnaapi.dll")]
        private static extern int eDnaHistMxUpdateInsert(uint Key, string PointID, ushort Count, 
            int[] TimeList, ushort[] StatusList, string[] ValueList, StringBuilder Error, int lenError);

        [DllImport("ezdnaapi.dll")]
        private static extern int eDnaHistMxHSUpdateInsert(uint Key, string PointID, ushort Count,
            int[] TimeList, ushort[] MilliList, ushort[] StatusList, string[] ValueList, StringBuilder Error, int iError);

        [DllImport("ezdnaapi.dll")]
        public static extern int eDnaHistMxClose(uint Key);

        /// <summary>
        /// Each index across the three arrays describes one value: time, status and value text.
        /// </summary>
        public static int eDnaHistMxUpdateInsert(uint Key, string PointID, int[] TimeList, ushort[] StatusList, string[] ValueList, out string Error)
        {
            // For example, three times with two statuses throw here, before any native call is
            // made.
            if (TimeList.Length != StatusList.Length || StatusList.Length != ValueList.Length)
                throw new EzDNAApiNetException("TimeList, StatusList, and ValueList contain a different number of elements.");

            // The native side writes its error text into this 1024-character buffer.
            var err = new StringBuilder(1024);

            var ret = eDnaHistMxUpdateInsert(Key, PointID, (ushort)TimeList.Length, TimeList,
                StatusList, ValueList, err, (err.Capacity + 1));

            // Strips trailing nulls and then surrounding whitespace, so an empty buffer comes back
            // as an empty string.
            Error = err.ToString().TrimEnd(new[] { '\0'}).Trim();
            return ret;
        }

        /// <summary>
        /// Same flow as the plain update-insert, with a MilliList giving the millisecond part of
        /// each time.
        /// </summary>
        public static int eDnaHistMxHSUpdateInsert(uint Key, string PointID, int[] TimeList, ushort[] MilliList, ushort[] StatusList, string[] ValueList, out string Error)
        {
            // MilliList is compared against TimeList, and the other arrays through the chain of
            // checks.
            if (TimeList.Length != MilliList.Length || TimeList.Length != StatusList.Length || StatusList.Length != ValueList.Length)
                throw new EzDNAApiNetException("TimeList, MilliList, StatusList, and ValueList contain a different number of elements.");

            var err = new StringBuilder(1024);

            var ret = eDnaHistMxHSUpdateInsert(Key, PointID, (ushort)TimeList.Length, TimeList, MilliList,
                StatusList, ValueList, err, (err.Capacity + 1));

            Error = err.ToString().TrimEnd(new[] { '\0' }).Trim();
            return ret;
        }

    }
}
