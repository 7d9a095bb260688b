using System;
using System.Runtime.InteropServices;
using System.Text;

namespace CybeDex.eDNA.EzDNAApiNet
{
    /// <summary>
    /// This is a static wrapper over the native client library. Each public method allocates
    /// fixed-size text buffers, calls the native function and then trims the NUL padding. On a
    /// nonzero return code the text outputs are reset to empty values and the code is passed back
    /// unchanged.
    /// </summary>
    public static class RealTime
    {
        #region Unmanaged functions
        // eDNA API imports - Please see the eDNA Programmer's Guide for additional information
        [DllImport("ezdnaapi.dll", EntryPoint = "DNAGetHSFull")]
        private static extern int DNAGetHSFull(string Point, out double Value,
            StringBuilder ValueStr, ushort LenValue, out int Time,
            StringBuilder TimeStr, ushort LenTime, out int Millis,
            StringBuilder MillisStr, ushort LenMillis, out ushort Status,
            StringBuilder StatusStr, ushort LenStatus, StringBuilder Description,
            ushort LenDesc, StringBuilder Units, ushort LenUnits);

        [DllImport("ezdnaapi.dll", EntryPoint = "DNAGetRTAllUTC")]
        private static extern int DNAGetRTAllUTC(string Point, out double Value, out uint Time,
            StringBuilder Status, ushort LenStatus, StringBuilder Desc, ushort LenDesc,
            StringBuilder Units, ushort LenUnits);
        
        [DllImport("ezdnaapi.dll", EntryPoint = "DNAGetRTAll")]
        private static extern int DNAGetRTAll(string Point, out double Value, StringBuilder Time, 
            ushort LenTime, StringBuilder status, ushort LenStatus, StringBuilder Desc, 
            ushort LenDesc, StringBuilder Units, ushort LenUnits);

        /// <summary>
        /// The string arrays use [In, Out] LPStr so that native-written text is copied back into
        /// the managed array elements after the call.
        /// </summary>
        [DllImport("ezdnaapi.dll", EntryPoint = "DNAGetRTAllList2")]
        private static extern int DNAGetRTAllList2(ushort Count, string[] PointIDs,
            double[] Values, [In, Out, MarshalAs(UnmanagedType.LPArray,
            ArraySubType = UnmanagedType.LPStr)] string[] Times, ushort LenTime,
            ushort[] StatusCodes, [In, Out, MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.LPStr)] string[] StatusStrings,
            ushort LenStatusString, [In, Out, MarshalAs(UnmanagedType.LPArray,
            ArraySubType = UnmanagedType.LPStr)] string[] Description,
            ushort LenDescription, [In, Out, MarshalAs(UnmanagedType.LPArray,
            ArraySubType = UnmanagedType.LPStr)] string[] Units, ushort LenUnits);

        /// <summary>
        /// This is the only import that states StdCall. The others use the platform default for
        /// DllImport, which on Windows is also StdCall.
        /// </summary>
        [DllImport("ezdnaapi.dll", EntryPoint = "DNAGetRTFull", CallingConvention = CallingConvention.StdCall)]
        private static extern int DNAGetRTFull(string Point, out double Value, StringBuilder ValueStr, ushort LenValue,
            out int Time, StringBuilder TimeStr, ushort LenTime, out ushort Status,
            StringBuilder StatusStr, ushort LenStatus, StringBuilder Description,
            ushort LenDesc, StringBuilder Units, ushort LenUnits);

        [DllImport("ezdnaapi.dll", EntryPoint = "EzGetRTFull")]
        private static extern int EzGetRTFull(string Point, out long UtcTime, out uint Nanos, StringBuilder UtcTimeString, 
            ushort LenUtcTimeString, out byte DataType, 
            byte[] ValueObject, ushort LenValueObject, StringBuilder ValueString, ushort LenValueString, out ushort Status, StringBuilder StatusString, ushort LenStatusString, 
            out Int64 RawStatusCode, StringBuilder RawStatusString, ushort LenRawStatusString, StringBuilder Description, ushort LenDescription, 
            StringBuilder Units, ushort LenUnits);

        [DllImport("ezdnaapi.dll", EntryPoint = "EzGetRTFullList")]
        private static extern int EzGetRTFullList(ushort Count, string[] PointIDs, long[] UtcTimes, uint[] NanoSeconds, 
            [In, Out, MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.LPStr)]
                string[] UtcTimeStrings, ushort LenUtcTimeString, byte[] DataTypes, 
                IntPtr[] ValueObjects, 
            ushort LenValueObject, [In, Out, MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.LPStr)] 
                string[] ValueStrings, ushort LenValueString, ushort[] StatusCode, 
            [In, Out, MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.LPStr)] 
                string[] StatusStrings,
            ushort LenStatusString, Int64[] RawStatusCodes, [In, Out, MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.LPStr)] 
                string[] RawStatuses,
            ushort LenRawStatusString, [In, Out, MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.LPStr)] 
                string[] Descriptions,
            ushort LenDescription, [In, Out, MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.LPStr)] 
                string[] Units,
            ushort LenUnits);
        #region Service API
        [DllImport("ezdnaapi.dll", EntryPoint = "DNAGetRTShort")]
        public static extern int DNAGetRTShort(string Point, out double Value, out int Time, out ushort Status);

        [DllImport("ezdnaapi.dll", EntryPoint = "EzSvcStopService")]
        public static extern int EzSvcStopService();

        [DllImport("ezdnaapi.dll", EntryPoint = "EzSvcLoadXmlServer")]
        public static extern int EzSvcLoadXmlServer();

        [DllImport("ezdnaapi.dll", EntryPoint = "EzSvcUnloadXmlServer")]
        public static extern int EzSvcUnloadXmlServer();

        [DllImport("ezdnaapi.dll", EntryPoint = "EzSvcAddPoint")]
        public static extern int EzSvcAddPoint(string szPointName, int tRefresh);

        [DllImport("ezdnaapi.dll", EntryPoint = "EzSvcRemovePoint")]
        public static extern int EzSvcRemovePoint(string szPointName);

        [DllImport("ezdnaapi.dll", EntryPoint = "EzSvcGetValue")]
        private static extern int EzSvcGetValue(string PointID, [In, Out, MarshalAs(UnmanagedType.LPStruct)] RTR Rtr,
            out double Value, StringBuilder StatusString, ushort LenStatusString);

        [DllImport("ezdnaapi.dll", EntryPoint = "GetClientError")]
        private static extern int GetClientError(int nErrorCode, StringBuilder strErrorDescription, int cbErrorDescription);
        #endregion Service API
        #endregion Unmanaged functions

        /// <summary>
        /// Gets a snapshot of information from historian, including current value, timestamp, status, description and units.
        /// </summary>
        /// <param name="Point">fully qualified point name</param>
        /// <param name="Value">double word containing current value</param>
        /// <param name="ValueString">string representation of the value</param>
        /// <param name="Time">DateTime structure containing timestamp, based on SHRecords</param>
        /// <param name="StatusCode">unsigned max word containing status, based on SecurityFlags</param>
        /// <param name="Status">string containing status</param>
        /// <param name="Description">string containing description</param>
        /// <param name="Units">string containing units</param>
        /// <returns>zero or positive if successful</returns>
        /// <remarks>Will fail if point does not exist. Use DRServer View Real-Time Values to check point existence.</remarks>
        public static int DNAGetHSFull(string Point, out double Value, out string ValueString, out DateTime Time,
            out ushort StatusCode, out string Status, out string Description, out string Units)
        {
            StringBuilder vs = new StringBuilder(GeneralConstants.MAX_VALUE_STRING_SIZE);
            StringBuilder ts = new StringBuilder(GeneralConstants.MAX_TIME_STRING_SIZE);
            StringBuilder ss = new StringBuilder(GeneralConstants.MAX_STATUS_STRING_SIZE);
            StringBuilder desc = new StringBuilder(GeneralConstants.DESCRIPTION_SIZE);
            StringBuilder u = new StringBuilder(GeneralConstants.UNITS_SIZE);
            // The five-character buffer holds a milliseconds field such as ".000". Millis is still
            // added to Time below, so a nonzero value would be carried through.
            StringBuilder ms = new StringBuilder(5); //value will always be ".000" since these
            //are full second samples. This is here as a place holder for future development.
            int Secs, Millis, rc;
            // Each length passed is the builder's Capacity + 1, so native code can write Capacity
            // characters plus a terminator. For example, Capacity 17 gives a length of 18.
            rc = DNAGetHSFull(Point, out Value, vs, (ushort)(vs.Capacity + 1), out Secs, ts, (ushort)(ts.Capacity + 1), out Millis,
                ms, (ushort)(ms.Capacity + 1), out StatusCode, ss, (ushort)(ss.Capacity + 1), desc, (ushort)(desc.Capacity + 1), u,
                (ushort)(u.Capacity + 1));
            if (rc == 0)
            {
                // Seconds are converted first, and then the separate milliseconds are added, in
                // that order. Time is left at whole seconds when Millis is 0.
                Time = Utility.GetDateTime(Secs);
                Time = Time.AddMilliseconds(Millis);
                // Each text output is trimmed of NUL padding first and then of blanks, so callers
                // receive the bare string.
                Status = ss.ToString().TrimEnd('\0').Trim();
                Description = desc.ToString().TrimEnd('\0').Trim();
                Units = u.ToString().TrimEnd('\0').Trim();
                ValueString = vs.ToString().TrimEnd('\0').Trim();
            }
            else
            {
                // On a nonzero return every out string is "" and Time is DateTime.MinValue. Value
                // and StatusCode keep whatever the native call wrote to them.
                Time = DateTime.MinValue;
                Status = "";
                Description = "";
                Units = "";
                ValueString = "";
            }
            return rc;
        }

        /// <summary>
        /// Gets a snapshot of information from historian, including current value, timestamp in UTC seconds, status, description and units.
        /// </summary>
        /// <param name="Point">fully qualified point name</param>
        /// <param name="Value">double word containing current value</param>
        /// <param name="Time">UTC timestamp used by eDNA internally</param>
        /// <param name="Status">string containing status</param>
        /// <param name="Desc">string containing description</param>
        /// <param name="Units">string containing units</param>
        /// <returns>zero or positive if successful</returns>
        /// <remarks>Will fail if point does not exist. Use DRServer View Real-Time Values to check point existence.</remarks>
        public static int DNAGetRTAllUTC(string Point, out double Value, out int Time, out string Status, out string Desc, out string Units)
        {
            StringBuilder s = new StringBuilder(GeneralConstants.MAX_STATUS_STRING_SIZE);
            StringBuilder d = new StringBuilder(GeneralConstants.DESCRIPTION_SIZE);
            StringBuilder u = new StringBuilder(GeneralConstants.UNITS_SIZE);
            uint t = 0;
            // The native time is a uint but the public out parameter is an int.
            int stat = DNAGetRTAllUTC(Point, out Value, out t, s, (ushort)(s.Capacity + 1), d, (ushort)(d.Capacity + 1), u, (ushort)(u.Capacity + 1));
            if (stat == 0)
            {
                // Convert.ToInt32 throws OverflowException when the native seconds value exceeds
                // int.MaxValue, instead of wrapping.
                Time = Convert.ToInt32(t);
                Status = s.ToString().TrimEnd('\0').Trim();
                Desc = d.ToString().TrimEnd('\0').Trim();
                Units = u.ToString().TrimEnd('\0').Trim();
            }
            else
            {
                Time = 0;
                Status = "";
                Desc = "";
                Units = "";
            }
            return stat;
        }

        /// <summary>
        /// Gets a snapshot of information from historian, including current value, timestamp, status, description and units.
        /// </summary>
        /// <param name="Point">fully qualified point name</param>
        /// <param name="Value">double word containing current value</param>
        /// <param name="Time">DateTime structure containing timestamp, based on SHRecords</param>
        /// <param name="Status">string containing status</param>
        /// <param name="Desc">string containing description</param>
        /// <param name="Units">string containing units</param>
        /// <returns>zero or positive if successful</returns>
        /// <remarks>Will fail if point does not exist. Use DRServer View Real-Time Values to check point existence.</remarks>
        public static int DNAGetRTAll(string Point, out double Value, out DateTime Time, out string Status, out string Desc, out string Units)
        {
            StringBuilder t = new StringBuilder(GeneralConstants.MAX_TIME_STRING_SIZE);
            StringBuilder s = new StringBuilder(GeneralConstants.MAX_STATUS_STRING_SIZE);
            StringBuilder d = new StringBuilder(GeneralConstants.DESCRIPTION_SIZE);
            StringBuilder u = new StringBuilder(GeneralConstants.UNITS_SIZE);
            int stat = DNAGetRTAll(Point, out Value, t, (ushort)(t.Capacity + 1), s, (ushort)(s.Capacity + 1), d, (ushort)(d.Capacity + 1), u, (ushort)(u.Capacity + 1));
            if (stat == 0)
            {
                // The time comes back as text and is parsed by History.FormatTimeToDateTime.
                // Unlike the other buffers here it is trimmed without TrimEnd('\0'), so the parser
                // receives any leftover NULs.
                Time = History.FormatTimeToDateTime(t.ToString().Trim());
                Status = s.ToString().TrimEnd('\0').Trim();
                Desc = d.ToString().TrimEnd('\0').Trim();
                Units = u.ToString().TrimEnd('\0').Trim();
            }
            else
            {
                Time = DateTime.MinValue;
                Status = "";
                Desc = "";
                Units = "";
            }
            return stat;
        }

        /// <summary>
        /// Gets a list of snapshot data. Complete information for one or more points
        /// </summary>
        /// <param name="PointIDs">An array of fully qualified point names</param>
        /// <param name="Values">An array output containing the value in double word format</param>
        /// <param name="ValueStrings">An array containing the string format of the returned value</param>
        /// <param name="Times">An array of DateTime structures containing the timestamps for each value</param>
        /// <param name="StatusCodes">Unsigned max word containing status as an integer value, based on SecurityFlags</param>
        /// <param name="StatusStrings">An array of strings containing status</param>
        /// <param name="Descriptions">An array of strings containing description</param>
        /// <param name="Units">An array of strings containing units</param>
        /// <returns>0 or positive if successful</returns>
        /// <remarks>All arrays have to be of equal size. If the call failed, null is returned in the respective out arrays.</remarks>
        public static int DNAGetRTAllList(string[] PointIDs, out double[] Values, out string[] ValueStrings, out DateTime[] Times, out ushort[] StatusCodes, 
            out string[] StatusStrings, out string[] Descriptions, out string[] Units)
        {
            int stat = 0;

            if (PointIDs != null && PointIDs.Length > 0)
            {
                string[] tar = new string[PointIDs.Length];
                string[] sss = new string[PointIDs.Length];
                string[] desc = new string[PointIDs.Length];
                string[] uar = new string[PointIDs.Length];
                Values = new Double[PointIDs.Length];
                StatusCodes = new ushort[PointIDs.Length];
                for (int i = 0; i < PointIDs.Length; i++)
                {
                    // Each NUL-filled string fixes the width of the native buffer for its element:
                    // 40 for time, 255 for status, 25 for description, 9 for units. The bare
                    // lengths passed to DNAGetRTAllList2 below equal these widths, not width + 1
                    // as in the other calls.
                    tar[i] = new string((char)0, GeneralConstants.MAX_TIME_STRING_SIZE);
                    sss[i] = new string((char)0, GeneralConstants.MAX_STATUS_STRING_SIZE);
                    desc[i] = new string((char)0, GeneralConstants.DESCRIPTION_SIZE);
                    uar[i] = new string((char)0, GeneralConstants.UNITS_SIZE);
                }
                // PointIDs.Length is cast to ushort. A list longer than 65535 would wrap to a
                // smaller count, so the native side would see fewer entries than the arrays hold.
                stat = DNAGetRTAllList2((ushort)(PointIDs.Length), PointIDs, Values, tar, GeneralConstants.MAX_TIME_STRING_SIZE,
                    StatusCodes, sss, GeneralConstants.MAX_STATUS_STRING_SIZE, desc, GeneralConstants.DESCRIPTION_SIZE, uar, GeneralConstants.UNITS_SIZE);
                if (stat == 0)
                {
                    ValueStrings = new string[PointIDs.Length];
                    Times = new DateTime[PointIDs.Length];
                    StatusStrings = new string[PointIDs.Length];
                    Descriptions = new string[PointIDs.Length];
                    Units = new string[PointIDs.Length];
                    for (int i = 0; i < PointIDs.Length; i++)
                    {
                        // ValueStrings is not produced by native code. It is built from the
                        // doubles with three decimals, for example 12.3456 gives "12.346". It uses
                        // the current culture, so the decimal separator depends on the thread's
                        // locale.
                        ValueStrings[i] = Values[i].ToString("F3").Trim();
                        // The time arrives as text and is parsed by History.FormatTimeToDateTime.
                        // Trailing NUL padding must be removed first so the parser sees only the
                        // timestamp.
                        Times[i] = History.FormatTimeToDateTime(tar[i].TrimEnd('\0').Trim());
                        StatusStrings[i] = sss[i].TrimEnd('\0').Trim();
                        Descriptions[i] = desc[i].TrimEnd('\0').Trim();
                        Units[i] = uar[i].TrimEnd('\0').Trim();
                    }
                }
                else
                {
                    Values = null;
                    ValueStrings = null;
                    Times = null;
                    StatusCodes = null;
                    StatusStrings = null;
                    Descriptions = null;
                    Units = null;
                }
            }
            else
            {
                Values = null;
                ValueStrings = null;
                Times = null;
                StatusCodes = null;
                StatusStrings = null;
                Descriptions = null;
                Units = null;
                // A null or empty input is reported as -1 without calling native code, and every
                // output array is null.
                stat = -1;
            }
            return stat;
        }

        /// <summary>
        /// Gets a list of snapshot data. Partial information for one or more points
        /// </summary>
        /// <param name="PointIDs">An array of fully qualified point names</param>
        /// <param name="Values">An array output containing the value in double word format</param>
        /// <param name="ValueStrings">An array containing the string format of the returned value</param>
        /// <param name="Times">An array of DateTime structures containing the timestamps for each value</param>
        /// <param name="StatusCodes">Unsigned max word containing status as an integer value, based on SecurityFlags</param>
        /// <param name="StatusStrings">An array of strings containing status</param>
        /// <returns>0 or positive if successful</returns>
        /// <remarks>All arrays have to be of equal size. If the call failed, null is returned in the respective out arrays.</remarks>
        public static int DNAGetRTCvtList(string[] PointIDs, out double[] Values, out string[] ValueStrings, out DateTime[] Times,
            out ushort[] StatusCodes, out string[] StatusStrings)
        {
            int stat = 0;

            if (PointIDs != null && PointIDs.Length > 0)
            {
                string[] tar = new string[PointIDs.Length];
                string[] sss = new string[PointIDs.Length];
                Values = new Double[PointIDs.Length];
                StatusCodes = new ushort[PointIDs.Length];
                for (int i = 0; i < PointIDs.Length; i++)
                {
                    tar[i] = new string((char)0, GeneralConstants.MAX_TIME_STRING_SIZE);
                    sss[i] = new string((char)0, GeneralConstants.MAX_STATUS_STRING_SIZE);
                }
                // Passing null with a length of 0 for descriptions and units asks the same native
                // call for status and time only. Those outputs are not allocated here.
                stat = DNAGetRTAllList2((ushort)(PointIDs.Length), PointIDs, Values, tar, GeneralConstants.MAX_TIME_STRING_SIZE,
                    StatusCodes, sss, GeneralConstants.MAX_STATUS_STRING_SIZE, null, 0, null, 0);
                if (stat == 0)
                {
                    ValueStrings = new string[PointIDs.Length];
                    Times = new DateTime[PointIDs.Length];
                    StatusStrings = new string[PointIDs.Length];
                    for (int i = 0; i < PointIDs.Length; i++)
                    {
                        ValueStrings[i] = Values[i].ToString("F3").Trim();
                        Times[i] = History.FormatTimeToDateTime(tar[i].TrimEnd('\0').Trim());
                        StatusStrings[i] = sss[i].TrimEnd('\0').Trim();
                    }
                }
                else
                {
                    Values = null;
                    ValueStrings = null;
                    Times = null;
                    StatusCodes = null;
                    StatusStrings = null;
                }
            }
            else
            {
                Values = null;
                ValueStrings = null;
                Times = null;
                StatusCodes = null;
                StatusStrings = null;
                // An empty or null list is treated exactly as in DNAGetRTAllList.
                stat = -1;
            }
            return stat;
        }

        /// <summary>
        /// Gets a snapshot of information from historian, including current value, timestamp, status, description and units.
        /// </summary>
        /// <param name="Point">fully qualified point name</param>
        /// <param name="Value">double word containing current value</param>
        /// <param name="ValueString">string representation of the value</param>
        /// <param name="Time">DateTime structure containing timestamp, based on SHRecords</param>
        /// <param name="StatusCode">unsigned max word containing status, based on SecurityFlags</param>
        /// <param name="Status">string containing status</param>
        /// <param name="Description">string containing description</param>
        /// <param name="Units">string containing units</param>
        /// <returns>zero or positive if successful</returns>
        /// <remarks>Will fail if point does not exist. Use DRServer View Real-Time Values to check point existence.</remarks>
        public static int DNAGetRTFull(string Point, out double Value, out string ValueString, out DateTime Time, 
            out ushort StatusCode, out string Status, out string Description, out string Units)
        {
            StringBuilder vStr = new StringBuilder(GeneralConstants.MAX_VALUE_STRING_SIZE);
            StringBuilder tStr = new StringBuilder(GeneralConstants.MAX_TIME_STRING_SIZE);
            StringBuilder stat = new StringBuilder(GeneralConstants.MAX_STATUS_STRING_SIZE);
            StringBuilder desc = new StringBuilder(GeneralConstants.DESCRIPTION_SIZE);
            StringBuilder unit = new StringBuilder(GeneralConstants.UNITS_SIZE);
            int Secs;
            int rc = DNAGetRTFull(Point, out Value, vStr, (ushort)(vStr.Capacity + 1), out Secs, tStr, (ushort)(tStr.Capacity + 1),
                out StatusCode, stat, (ushort)(stat.Capacity + 1), desc, (ushort)(desc.Capacity + 1), unit, (ushort)(unit.Capacity + 1));
            if (rc == 0)
            {
                // Only whole seconds are converted here. DNAGetRTFull returns no milliseconds,
                // unlike DNAGetHSFull.
                Time = Utility.GetDateTime(Secs);
                Status = stat.ToString().TrimEnd('\0').Trim();
                Description = desc.ToString().TrimEnd('\0').Trim();
                Units = unit.ToString().TrimEnd('\0').Trim();
                ValueString = vStr.ToString().TrimEnd('\0').Trim();
            }
            else
            {
                Time = DateTime.MinValue;
                Status = "";
                Description = "";
                Units = "";
                ValueString = "";
            }
            return rc;
        }

        /// <summary>
        /// Gets a snapshot of information from historian, including current time, value, status, description and units of a point
        /// </summary>
        /// <param name="PointName">fully qualified point name</param>
        /// <param name="UtcTime">Seconds portion of the UTC structure that contains the current value</param>
        /// <param name="NanoSeconds">Nano seconds portion of the UTC structure that contains the current value (one billionth of a second)</param>
        /// <param name="UtcTimeString">String representation of the actual UTC time. The string output is GMT.</param>
        /// <param name="Value">A value object containing the type and value of the point</param>
        /// <param name="ValueString">The string representation of the output value</param>
        /// <param name="Status">Unsigned max word containing status</param>
        /// <param name="StatusString">The string representation of the status</param>
        /// <param name="RawStatus">Signed 64-bit containing the raw representation of the status reported by the server</param>
        /// <param name="RawStatusString">The string representation of the raw status reported by the server</param>
        /// <param name="Description">The string of characters that represent the description of the point</param>
        /// <param name="Units">The string of characters that define what units are used for this point</param>
        /// <returns>0 or positive if successful</returns>
        /// <remarks>Will fail if point does not exist. Use DRServer View Real-Time Values to check point existence.</remarks>
        public static int EzGetRTFull(string PointName, out long UtcTime, out uint NanoSeconds, out string UtcTimeString, out UberValueObject Value, 
            out string ValueString, out ushort Status, out string StatusString, out long RawStatus, out string RawStatusString, 
            out string Description, out string Units)
        {
            StringBuilder utcStr = new StringBuilder(GeneralConstants.MAX_TIME_STRING_SIZE);
            StringBuilder vStr = new StringBuilder(GeneralConstants.MAX_VALUE_STRING_SIZE);
            StringBuilder statStr = new StringBuilder(GeneralConstants.MAX_STATUS_STRING_SIZE);
            StringBuilder rawStatStr = new StringBuilder(GeneralConstants.MAX_RAW_STATUS_STRING_SIZE);
            StringBuilder desc = new StringBuilder(GeneralConstants.DESCRIPTION_SIZE);
            StringBuilder unit = new StringBuilder(GeneralConstants.UNITS_SIZE);
            byte dataType;
            // This is the fixed 16-byte buffer for the raw value object, with its size also passed
            // as its length. It is handed unchanged to UberValueObject, and for a multi-state value
            // its first two bytes are read again as a ushort.
            byte[] byValueArray = new byte[GeneralConstants.UBER_VALUE_SIZE];
            int stat = EzGetRTFull(PointName, out UtcTime, out NanoSeconds, utcStr, (ushort)(utcStr.Capacity + 1), out dataType, byValueArray, (ushort)GeneralConstants.UBER_VALUE_SIZE, 
                vStr, (ushort)(vStr.Capacity + 1), out Status, statStr, (ushort)(statStr.Capacity + 1), out RawStatus, rawStatStr, (ushort)(rawStatStr.Capacity + 1), 
                desc, (ushort)(desc.Capacity + 1), unit, (ushort)(unit.Capacity + 1));
            if (stat == 0)
            {
                UtcTimeString = utcStr.ToString().TrimEnd('\0').Trim();
                ValueString = vStr.ToString().TrimEnd('\0').Trim();
                StatusString = statStr.ToString().TrimEnd('\0').Trim();
                RawStatusString = rawStatStr.ToString().TrimEnd('\0').Trim();
                Description = desc.ToString().TrimEnd('\0').Trim();
                Units = unit.ToString().TrimEnd('\0').Trim();
                Value = new UberValueObject(dataType, byValueArray);
                // A multi-state value gets the extra decode, the same as in the list version.
                if (dataType == (byte)UberDataTypeEnum.UDR_DATA_TYPE_MULTI_STATE)
                {
                    Value.multiStateObject.usValue = BitConverter.ToUInt16(byValueArray, 0);
                }
            }
            else
            {
                UtcTime = 0;
                NanoSeconds = 0;
                UtcTimeString = "";
                // On failure Value is null rather than an empty object, so callers must check the
                // return code before using Value.
                Value = null;
                ValueString = "";
                Status = 0;
                StatusString = "";
                RawStatus = 0;
                RawStatusString = "";
                Description = "";
                Units = "";
            }
            return stat;
        }

        public static int EzGetRTFullList(string[] PointIDs, out long[]UtcTimes, out uint[]NanoSeconds, out string[]UtcTimeStrings, out UberValueObject[]Values, 
            out string[]ValueStrings, out ushort[]Statuses, out string[]StatusStrings, out long[]RawStatuses, 
            out string[]RawStatusStrings, out string[]Descriptions, out string[]Units)
        {
            int stat = 0;
            // A null or empty list nulls every output and returns 0, not -1. The two other list
            // methods in this class return -1 for the same input.
            if (PointIDs != null && PointIDs.Length > 0)
            {
                byte[] dataTypes = new byte[PointIDs.Length];
                string[] utcStrs = new string[PointIDs.Length];
                string[] vStrs = new string[PointIDs.Length];
                string[] statStrs = new string[PointIDs.Length];
                string[] rawStatStrs = new string[PointIDs.Length];
                string[] descs = new string[PointIDs.Length];
                string[] uns = new string[PointIDs.Length];
                IntPtr[] iVals = new IntPtr[PointIDs.Length];
                UtcTimes = new long[PointIDs.Length];
                NanoSeconds = new uint[PointIDs.Length];
                Statuses = new ushort[PointIDs.Length];
                RawStatuses = new long[PointIDs.Length];

                for (int i = 0; i < PointIDs.Length; i++)
                {
                    // The strings are prefilled with NUL characters so that each LPStr element is
                    // marshalled out as a native buffer of that many characters, which native code
                    // then overwrites. The widths line up with the lengths passed in the call.
                    utcStrs[i] = new string((char)0, GeneralConstants.MAX_TIME_STRING_SIZE);
                    vStrs[i] = new string((char)0, GeneralConstants.MAX_VALUE_STRING_SIZE);
                    statStrs[i] = new string((char)0, GeneralConstants.MAX_STATUS_STRING_SIZE);
                    rawStatStrs[i] = new string((char)0, GeneralConstants.MAX_RAW_STATUS_STRING_SIZE);
                    descs[i] = new string((char)0, GeneralConstants.DESCRIPTION_SIZE);
                    uns[i] = new string((char)0, GeneralConstants.UNITS_SIZE);
                    // Each point gets 16 bytes of unmanaged memory, because native code writes the
                    // raw value object through these pointers and managed arrays cannot be handed
                    // over as an array of buffers. The call below passes the same size as
                    // LenValueObject. Every allocation is freed in both the success and the
                    // failure branch.
                    iVals[i] = Marshal.AllocHGlobal(GeneralConstants.UBER_VALUE_SIZE);
                }
                // These lengths are one larger than the prefilled string widths: 40→41, 17→18,
                // 255→256, 25→26, 9→10. This follows the same room-for-the-terminator convention
                // as Capacity + 1 in the single-point calls. Changing a width above without
                // changing its length here breaks that pairing.
                stat = EzGetRTFullList((ushort)(PointIDs.Length), PointIDs,
                    UtcTimes, NanoSeconds, utcStrs, (ushort)(41), dataTypes, iVals, 
                    (ushort)GeneralConstants.UBER_VALUE_SIZE, vStrs, (ushort)(18), Statuses, statStrs, (ushort)(256), 
                    RawStatuses, rawStatStrs, (ushort)(256), descs, (ushort)(26), uns, (ushort)(10));
                if (stat == 0)
                {
                    // One 16-byte scratch array is reused for every point. Each UberValueObject
                    // therefore receives the same array instance, so no element can rely on
                    // keeping its own copy of these bytes once later iterations overwrite them.
                    byte[] byVal = new byte[GeneralConstants.UBER_VALUE_SIZE];
                    UtcTimeStrings = new string[PointIDs.Length];
                    Values = new UberValueObject[PointIDs.Length];
                    ValueStrings = new string[PointIDs.Length];
                    StatusStrings = new string[PointIDs.Length];
                    RawStatusStrings = new string[PointIDs.Length];
                    Descriptions = new string[PointIDs.Length];
                    Units = new string[PointIDs.Length];
                    for (int i = 0; i < PointIDs.Length; i++)
                    {
                        UtcTimeStrings[i] = utcStrs[i].ToString().TrimEnd('\0').Trim();
                        ValueStrings[i] = vStrs[i].ToString().TrimEnd('\0').Trim();
                        StatusStrings[i] = statStrs[i].ToString().TrimEnd('\0').Trim();
                        RawStatusStrings[i] = rawStatStrs[i].ToString().TrimEnd('\0').Trim();
                        Descriptions[i] = descs[i].ToString().TrimEnd('\0').Trim();
                        Units[i] = uns[i].ToString().TrimEnd('\0').Trim();
                        // Copy before free. The bytes must be read out of the unmanaged block
                        // before FreeHGlobal releases it, or the read touches freed memory.
                        Marshal.Copy(iVals[i], byVal, 0, GeneralConstants.UBER_VALUE_SIZE);
                        Marshal.FreeHGlobal(iVals[i]);
                        Values[i] = new UberValueObject(dataTypes[i], byVal);
                        // A multi-state value additionally gets its code decoded from the first
                        // two bytes of the value block as a little-endian ushort. Other types rely
                        // only on the UberValueObject constructor.
                        if (dataTypes[i] == (byte)UberDataTypeEnum.UDR_DATA_TYPE_MULTI_STATE)
                        {
                            Values[i].multiStateObject.usValue = BitConverter.ToUInt16(byVal, 0);
                        }
                    }
                }
                else
                {
                    // This is the failure path. Nothing is read from the native blocks here, but
                    // each one was allocated before the call and must still be freed to avoid a
                    // leak.
                    for (int i = 0; i < PointIDs.Length; i++)
                    {
                        Marshal.FreeHGlobal(iVals[i]);
                    }
                    UtcTimes = null;
                    NanoSeconds = null;
                    UtcTimeStrings = null;
                    Values = null;
                    ValueStrings = null;
                    Statuses = null;
                    StatusStrings = null;
                    RawStatuses = null;
                    RawStatusStrings = null;
                    Descriptions = null;
                    Units = null;
                }
            }
            else
            {
                UtcTimes = null;
                NanoSeconds = null;
                UtcTimeStrings = null;
                Values = null;
                ValueStrings = null;
                Statuses = null;
                StatusStrings = null;
                RawStatuses = null;
                RawStatusStrings = null;
                Descriptions = null;
                Units = null;
            }
            
            return stat;
        }

        /// <summary>
        /// Gets a snapshot of information from historian, including current value, timestamp, status, description and units.
        /// </summary>
        /// <param name="Point">fully qualified point name</param>
        /// <param name="Value">double word containing current value</param>
        /// <returns>zero or positive if successful</returns>
        /// <remarks>Will fail if point does not exist. Use DRServer View Real-Time Values to check point existence. 
        /// This is a convenience function provided for backwards compatibility. Internally it calls DNAGetRTFull.</remarks>
        [Obsolete("Use DNAGetRTFull instead")]
        public static int DNAGetRTValue(string Point, out double Value)
        {
            string vs, status, desc, units;
            DateTime d;
            ushort n;
            // This wrapper discards every output except Value. On failure Value is whatever the
            // native call left in it.
            return RealTime.DNAGetRTFull(Point, out Value, out vs, out d, out n, out status, out desc, out units);
        }

        /// <summary>
        /// Gets a snapshot of information from historian, including current value, timestamp, status, description and units.
        /// </summary>
        /// <param name="Point">fully qualified point name</param>
        /// <param name="Value">string containing current value</param>
        /// <returns>zero or positive if successful</returns>
        /// <remarks>Will fail if point does not exist. Use DRServer View Real-Time Values to check point existence. 
        /// This is a convenience function provided for backwards compatibility. Internally it calls DNAGetRTFull.</remarks>
        [Obsolete("Use DNAGetRTFull instead")]
        public static int DNAGetRTValueAsString(string Point, out string Value)
        {
            double dv;
            string status, desc, units;
            DateTime d;
            ushort n;
            return RealTime.DNAGetRTFull(Point, out dv, out Value, out d, out n, out status, out desc, out units);
        }

        /// <summary>
        /// Gets a snapshot of information from historian, including current value, timestamp, status, description and units.
        /// </summary>
        /// <param name="Point">fully qualified point name</param>
        /// <param name="Time">string containing timestamp, based on SHRecords</param>
        /// <returns>zero or positive if successful</returns>
        /// <remarks>Will fail if point does not exist. Use DRServer View Real-Time Values to check point existence. 
        /// This is a convenience function provided for backwards compatibility. Internally it calls DNAGetRTFull.</remarks>
        [Obsolete("Use DNAGetRTFull instead")]
        public static int DNAGetRTTime(string Point, out string Time)
        {
            string vs, status, desc, units;
            DateTime d;
            double dv;
            ushort n;
            int stat = RealTime.DNAGetRTFull(Point, out dv, out vs, out d, out n, out status, out desc, out units);
            // On failure d is DateTime.MinValue, so the string returned is the culture-formatted
            // minimum date, not an empty string. Callers must check the return value.
            Time = Convert.ToString(d);
            return stat;
        }

        /// <summary>
        /// Gets a snapshot of information from historian, including current value, timestamp, status, description and units.
        /// </summary>
        /// <param name="Point">fully qualified point name</param>
        /// <param name="Time">integer containing seconds past 1/1/70 00:00</param>
        /// <returns>zero or positive if successful</returns>
        /// <remarks>Will fail if point does not exist. Use DRServer View Real-Time Values to check point existence. 
        /// This is a convenience function provided for backwards compatibility. Internally it calls DNAGetRTFull.</remarks>
        [Obsolete("Use DNAGetRTFull instead")]
        public static int DNAGetRTTimeUTC(string Point, out int Time)
        {
            string vs, status, desc, units;
            DateTime d;
            double dv;
            ushort n;
            int stat = RealTime.DNAGetRTFull(Point, out dv, out vs, out d, out n, out status, out desc, out units);
            // This converts the DateTime back to seconds through Utility.GetUTCTime. On failure it
            // converts DateTime.MinValue rather than returning 0.
            Time = Utility.GetUTCTime(d);
            return stat;
        }

        /// <summary>
        /// Gets a snapshot of information from historian, including current value, timestamp, status, description and units.
        /// </summary>
        /// <param name="Point">fully qualified point name</param>
        /// <param name="Status">string containing status</param>
        /// <returns>zero or positive if successful</returns>
        /// <remarks>Will fail if point does not exist. Use DRServer View Real-Time Values to check point existence. 
        /// This is a convenience function provided for backwards compatibility. Internally it calls DNAGetRTFull.</remarks>
        [Obsolete("Use DNAGetRTFull instead")]
        public static int DNAGetRTStatus(string Point, out string Status)
        {
            string vs, desc, units;
            DateTime d;
            double dv;
            ushort n;
            return RealTime.DNAGetRTFull(Point, out dv, out vs, out d, out n, out Status, out desc, out units);
        }

        /// <summary>
        /// Gets a snapshot of information from historian, including current value, timestamp, status, description and units.
        /// </summary>
        /// <param name="Point">fully qualified point name</param>
        /// <param name="Desc">string containing description</param>
        /// <returns>zero or positive if successful</returns>
        /// <remarks>Will fail if point does not exist. Use DRServer View Real-Time Values to check point existence. 
        /// This is a convenience function provided for backwards compatibility. Internally it calls DNAGetRTFull.</remarks>
        [Obsolete("Use DNAGetRTFull instead")]
        public static int DNAGetRTDesc(string Point, out string Desc)
        {
            string vs, status, units;
            DateTime d;
            double dv;
            ushort n;
            return RealTime.DNAGetRTFull(Point, out dv, out vs, out d, out n, out status, out Desc, out units);
        }

        /// <summary>
        /// Gets a snapshot of information from historian, including current value, timestamp, status, description and units.
        /// </summary>
        /// <param name="Point">fully qualified point name</param>
        /// <param name="Units">string containing units</param>
        /// <returns>zero or positive if successful</returns>
        /// <remarks>Will fail if point does not exist. Use DRServer View Real-Time Values to check point existence. 
        /// This is a convenience function provided for backwards compatibility. Internally it calls DNAGetRTFull.</remarks>
        [Obsolete("Use DNAGetRTFull instead")]
        public static int DNAGetRTUnits(string Point, out string Units)
        {
            string vs, status, desc;
            DateTime d;
            double dv;
            ushort n;
            return RealTime.DNAGetRTFull(Point, out dv, out vs, out d, out n, out status, out desc, out Units);
        }

        /// <summary>
        /// Gets a short snapshot of information from historian, including current value, timestamp, and status.
        /// </summary>
        /// <param name="Point">Fully qualified point name</param>
        /// <param name="Value">String containing the value</param>
        /// <param name="Time">String containing the time stamp in the format based on SHRecords</param>
        /// <param name="Status">String containing the string representation of the status</param>
        /// <returns>Negative error code on failure</returns>
        /// <remarks>This is an obsolete function that is still here for maintaining compatibility for
        /// old applications. Use DNAGetRTCvtList() instead.</remarks>
        public static int DNAGetRTShort(string Point, out string Value, out string Time, out string Status)
        {
            int time = 0;
            double val = 0;
            ushort stat = 0;
            // Unlike the other wrappers, this one formats the outputs even when the call fails.
            // Time, Value and Status then hold the text of whatever the native call wrote, or of
            // the 0 defaults set above. Time is the raw seconds count as text, not a formatted
            // date.
            int ret = DNAGetRTShort(Point, out val, out time, out stat);
            Time = time.ToString().TrimEnd('\0').Trim();
            Value = val.ToString().TrimEnd('\0').Trim();
            Status = stat.ToString().TrimEnd('\0').Trim();

            return ret;
        }

        #region Service API
        /// <summary>
        /// Gets a snapshot of information from historian, including current value, time-stamp, and status
        /// </summary>
        /// <param name="PointName">the name of the point, with path information if available, to poll data for</param>
        /// <param name="Value">double word containing the current value</param>
        /// <param name="Time">DateTime formatted result of "Time" field within RTR structure, assumes value is from SHRecords</param>
        /// <param name="Status">string formatted result of "Status" field within RTR structure, assumes value is from SecurityFlags (does not yield to service status codes)</param>
        /// <returns>0 or Positive on success, Negative on Failure</returns>
        public static int EzSvcGetValue(string PointName, out double Value, out DateTime Time, out string Status)
        {
            string tmp;
            // This overload drops the text value returned by the fuller overload.
            return EzSvcGetValue(PointName, out Value, out Time, out Status, out tmp);
        }
        /// <summary>
        /// Gets a snapshot of information from historian, including current value, time-stamp, and status
        /// </summary>
        /// <param name="PointName">the name of the point, with path information if available, to poll data for</param>
        /// <param name="Value">double word containing the current value</param>
        /// <param name="Time">DateTime formatted result of "Time" field within RTR structure, assumes value is from SHRecords</param>
        /// <param name="Status">string formatted result of "Status" field within the RTR structure, assumes the value is from SecurityFlags (does not yield to service status codes)</param>
        /// <param name="StringValue">string containing any alpha characters, returns text value from point</param>
        /// <returns>0 or Positve upon success, Negative otherwise </returns>
        public static int EzSvcGetValue(string PointName, out double Value, out DateTime Time, out string Status, out string StringValue)
        {
            RTR psRTR = new RTR();
            StringBuilder strStatusString = new StringBuilder(GeneralConstants.MAX_STATUS_STRING_SIZE);
            // The length passed is Capacity + 1, which leaves room for the native terminator
            // beyond the characters the builder can hold. Every single-point wrapper here uses
            // this same convention.
            int nRetVal = EzSvcGetValue(PointName, psRTR, out Value, strStatusString, (ushort)(strStatusString.Capacity + 1));
            if (nRetVal == 0)
            {
                Status = strStatusString.ToString().TrimEnd('\0').Trim();
                // The record stores time as a uint, and Convert.ToInt32 throws OverflowException
                // for values above int.MaxValue. Utility.GetDateTime is only ever given a signed
                // seconds count.
                Time = Utility.GetDateTime(Convert.ToInt32(psRTR.time));
                // The text form of the value comes from the record's fixed 16-byte val field, not
                // from the status buffer. That caps StringValue at 16 ASCII characters.
                StringValue = psRTR.val;
            }
            else
            {
                // Value is an out parameter, and the native call may already have written to it.
                // Resetting it to 0 on failure means callers never see a partial reading next to
                // an empty status.
                Value = 0d;
                Time = DateTime.MinValue;
                Status = "";
                StringValue = "";
            }
            return nRetVal;
        }

        /// <summary>
        /// Gets the text corresponding to the most recent error from the eDNA Real Time library
        /// System API functions
        /// </summary>
        /// <param name="nErrorCode">integer variable reserved for possible future use</param>
        /// <param name="strErrorDescription">string containing the human-readable description of the error, or empty if no error was present or available</param>
        /// <returns>0 or positive if successful, a negative number indicating an error in this module otherwise. </returns>
        /// <remarks>For Annunciation module errors, see the versions provided with those modules.</remarks>
        public static int GetRealTimeError(int nErrorCode, out string strErrorDescription)
        {
            StringBuilder Err = new StringBuilder(256);
            // One more than the capacity is passed as the buffer length, so 257 is allowed for 256
            // characters.
            int nRetVal = GetClientError(nErrorCode, Err, Err.Capacity + 1);
            // Any nonzero result, positive or negative, yields an empty description. Text is kept
            // only when the return value is exactly 0.
            if (nRetVal != 0)
            {
                strErrorDescription = "";
            }
            else
            {
                strErrorDescription = Err.ToString().TrimEnd('\0').Trim();
            }
            return nRetVal;
        }

        /// <summary>
        /// RTR is handed to EzSvcGetValue as an LPStruct, so its memory image must match the native
        /// record byte for byte. Pack = 1 stops the marshaller from inserting padding, and Size =
        /// 64 fixes the total even if the field sizes are edited.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1, Size = 64)] //make sure this struct has the exact size
        class RTR
        {
            public ushort number;
            public ushort status;
            public uint time;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
            private byte[] _id;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 24)]
            private byte[] _desc;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
            private byte[] _val;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
            private byte[] _units;

            public string id
            {
                // A freshly constructed RTR has null arrays until native code fills it, so the
                // getters return "" rather than throwing. TrimEnd('\0') drops the zero padding of
                // a fixed-width field, then Trim removes blanks.
                get { return (_id == null) ? "" : Encoding.ASCII.GetString(_id).TrimEnd('\0').Trim(); }
                // The setter stores the raw ASCII bytes with no length check. A ByValArray field
                // is marshalled at exactly SizeConst bytes, so a value longer than the field
                // cannot reach native code whole. The same rule holds for desc, val and units.
                set { _id = Encoding.ASCII.GetBytes(value); }
            }
            public string desc
            {
                get { return (_desc == null) ? "" : Encoding.ASCII.GetString(_desc).TrimEnd('\0').Trim(); }
                set { _desc = Encoding.ASCII.GetBytes(value); }
            }
            public string val
            {
                get { return (_val == null) ? "" : Encoding.ASCII.GetString(_val).TrimEnd('\0').Trim(); }
                set { _val = Encoding.ASCII.GetBytes(value); }
            }
            public string units
            {
                get { return (_units == null) ? "" : Encoding.ASCII.GetString(_units).TrimEnd('\0').Trim(); }
                set { _units = Encoding.ASCII.GetBytes(value); }
            }
        }
        #endregion Service API
    }
}
