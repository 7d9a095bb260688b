using System;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;

namespace CybeDex.eDNA.EzDNAApiNet
{
	/// <summary>
	/// This class provides access to the high-speed history functions available as part of the eDNA Realtime API.
	/// </summary>
	/// <remarks>
	/// <para>This class provides access to the high-speed eDNA historical retrieval functionality, which
	/// efficiently retrieves history and provides status information for each data block back to the
	/// application.  To avoid the time that would be required to sequentially retrieve history for many data points,
	/// pre-reading techniques are utilized to prepare history and its status information on a separate 
	/// thread using several internal DNA threads to perform read-ahead requests.  Prepared history is
	/// returned on demand to the application, while allowing the internal functions to continue to prepare
	/// history.  Thus, history is prepared once and then made readily available as requested by the application.</para>
	/// The following functional list briefly describes each method in the HighSpeedHistory class:
	/// <list type="definition">
	/// <item><term>#{FullHistoryMethods,Raw,DnaGetHSHistRaw}</term><description>Request raw history raw values.</description></item>
	/// <item><term>#{FullHistoryMethods,Average,DnaGetHSHistAvg}</term><description>Request history averages for arrangement of periods inside the specified date and time range.</description></item>
	/// <item><term>#{FullHistoryMethods,Snapshot,DnaGetHSHistSnap}</term><description>Request history snapshots for arrangement of periods inside the specified date and time range.</description></item>
	/// <item><term>#{FullHistoryMethods,Max,DnaGetHSHistMax}</term><description>Request history maximums for arrangement of periods inside the specified date and time range.</description></item>
	/// <item><term>#{FullHistoryMethods,Min,DnaGetHSHistMin}</term><description>Request history minimums for arrangement of periods inside the specified date and time range.</description></item>
	/// <item><term>#{FullHistoryMethods,Interpolation,DnaGetHSHistInterp}</term><description>Request history interpolated values for arrangement of periods inside the specified date and time range.</description></item>
	/// <item><term>#{FullHistoryMethods,Time Weighted Average,DnaGetHSHistTotal}</term><description>Request history time weighted average for arrangement of periods inside the specified date and time range.</description></item>
	/// <item><term>#{FullHistoryMethods,Direct History Files,DnaGetHSHistDirectRawUTC}</term><description>Request history raw values from a directly specified History Directory and File Root combination, bypassing the normal history file location logic in eDNA.</description></item>
	/// <item><term>#{FullHistoryMethods,Getting Multiple History Values,DnaGetNextHSHistUTC}</term><description>Request the next value in a history request stream created by the #{FullHistoryMethods} above.</description></item>
	/// <item><term>#{DNAGetHSHistValueAllMatrixUTC}</term><description>Method used to read history for a large number of points with maximum efficiency.</description></item>
	/// <item><term>#{DNACancelHSHistValueAllMatrix}</term><description>Method used to cancel all history requests started with DNAGetHSHistValueAllMatrixUTC</description></item>
	/// </list>
	/// </remarks>
	public static class HighSpeedHistory
	{
        #region " eDNA 2.0 High-speed history methods "

		/// <summary>
		/// <para>Used to request average values for each period of history over the requested
		/// time range.  As such, this function requests history from the eDNA history files.</para>
		/// <para>Each call to this method must be followed by calls to the <c>#{DnaGetNextHSHistUTC}</c> method to 
		/// retrieve each history value until a non-zero is returned by the latter method.</para>
		/// <para>Status code values (which may override the value returned in <c>Key</c>
		/// are listed in <c>#{StatusCodeChart}</c>.</para>
		/// </summary>
		/// <param name="Point">Fully qualifed point name (site.service.tag).  May be an alias defined in the
		/// site's alias table.</param>
		/// <param name="StartTime">UTC time of the first value for which to request history.</param>
		/// <param name="StartMillis">Range 0-1000, representing milliseconds past <c>StartTime</c>.</param>
		/// <param name="EndTime">UTC time of the last value for which to request history.</param>
		/// <param name="EndMillis">Range 0-1000, representing milliseconds past <c>EndTime</c>.</param>
		/// <param name="Period">Size of the intervals at which to retrieve history.  Must be positive and non-zero.</param>
		/// <param name="PeriodMillis">Range 0-1000, representing milliseconds past <c>Period</c>.</param>
		/// <param name="Key">Key with which to match values that are subsequently requested.</param>
		[DllImport("ezdnaapi.dll")]
		public static extern int DnaGetHSHistAvgUTC(
			[MarshalAs(UnmanagedType.LPStr)] string Point, 
			int StartTime, 
			ushort StartMillis, 
			int EndTime, 
			ushort EndMillis, 
			int Period, 
			ushort PeriodMillis, 
			out uint Key);

        // Overloaded version
        [DllImport("ezdnaapi.dll", EntryPoint = "DnaGetHSHistAvg")]
        static private extern int DnaGetHSHistAvg(
            [MarshalAs(UnmanagedType.LPStr)] string Point,
            [MarshalAs(UnmanagedType.LPStr)] String StartTime,
            [MarshalAs(UnmanagedType.LPStr)] String EndTime,
            [MarshalAs(UnmanagedType.LPStr)] String Period,
            out uint Key);

		/// <summary>
		/// Used to request average values for each period of history over the requested time range,
		/// with the times given as <c>DateTime</c> values and the period as a <c>TimeSpan</c>.
		/// </summary>
		/// <param name="Point">Fully qualifed point name (site.service.tag).</param>
		/// <param name="StartTime">Time of the first value for which to request history.</param>
		/// <param name="EndTime">Time of the last value for which to request history.</param>
		/// <param name="Period">Size of the intervals at which to retrieve history.</param>
		/// <param name="Key">Key with which to match values that are subsequently requested.</param>
		public static int DnaGetHSHistAvg(string Point, DateTime StartTime, DateTime EndTime, TimeSpan Period, out uint Key)
		{
			string startTime = History.FormatTimeToString(StartTime);
			string endTime = History.FormatTimeToString(EndTime);
			string period = String.Format("{0:00}:{1:00}:{2:00}.{3:000}",
				Period.Hours + Period.Days * 24, Period.Minutes, Period.Seconds, Period.Milliseconds);
			return DnaGetHSHistAvg(Point, startTime, endTime, period, out Key);
		}

		/// <summary>
		/// <para>Used to request snap-shot values for each period of history over the requested time range
		/// (which includes any chronicles that may exist in eDNA runtime memory.  As such, this function
		/// requests history from the eDNA history files.</para>
		/// <para>Each call to this method must be followed by calls to the <c>#{DnaGetNextHSHistUTC}</c> method to 
		/// retrieve each history value until a non-zero is returned by the latter method.</para>
		/// <para>Status code values (which may override the value returned in <c>Key</c>
		/// are listed in <c>#{StatusCodeChart}</c>.</para>
		/// </summary>
		/// <param name="Point">Fully qualifed point name (site.service.tag).  May be an alias defined in the
		/// site's alias table.</param>
		/// <param name="StartTime">UTC time of the first value for which to request history.</param>
		/// <param name="StartMillis">Range 0-1000, representing milliseconds past <c>StartTime</c>.</param>
		/// <param name="EndTime">UTC time of the last value for which to request history.</param>
		/// <param name="EndMillis">Range 0-1000, representing milliseconds past <c>EndTime</c>.</param>
		/// <param name="Period">Size of the intervals at which to retrieve history.  Must be positive and non-zero.</param>
		/// <param name="PeriodMillis">Range 0-1000, representing milliseconds past <c>Period</c>.</param>
		/// <param name="Key">Key with which to match values that are subsequently requested.</param>
		[DllImport("ezdnaapi.dll")]
		public static extern int DnaGetHSHistSnapUTC(
			[MarshalAs(UnmanagedType.LPStr)] string Point, 
			int StartTime, 
			ushort StartMillis, 
			int EndTime, 
			ushort EndMillis, 
			int Period, 
			ushort PeriodMillis, 
			out uint Key);
        // Overloaded version
        [DllImport("ezdnaapi.dll", EntryPoint="DnaGetHSHistSnap")]
		static private extern int DnaGetHSHistSnap(
			[MarshalAs(UnmanagedType.LPStr)] string Point, 
			[MarshalAs(UnmanagedType.LPStr)] String StartTime,
			[MarshalAs(UnmanagedType.LPStr)] String EndTime,
			[MarshalAs(UnmanagedType.LPStr)] String Period,
			out uint Key);

		/// <summary>
		/// Used to request snap-shot values for each period of history over the requested time range,
		/// with the times given as <c>DateTime</c> values and the period as a <c>TimeSpan</c>.
		/// </summary>
		/// <param name="Point">Fully qualifed point name (site.service.tag).</param>
		/// <param name="StartTime">Time of the first value for which to request history.</param>
		/// <param name="EndTime">Time of the last value for which to request history.</param>
		/// <param name="Period">Size of the intervals at which to retrieve history.</param>
		/// <param name="Key">Key with which to match values that are subsequently requested.</param>
		public static int DnaGetHSHistSnap(string Point, DateTime StartTime, DateTime EndTime, TimeSpan Period, out uint Key)
		{
			string startTime = History.FormatTimeToString(StartTime);
			string endTime = History.FormatTimeToString(EndTime);
			string period = String.Format("{0:00}:{1:00}:{2:00}.{3:000}",
				Period.Hours + Period.Days * 24, Period.Minutes, Period.Seconds, Period.Milliseconds);
			return DnaGetHSHistSnap(Point, startTime, endTime, period, out Key);
		}

		/// <summary>
		/// <para>Used to request maximum values for each period of history over the requested
		/// time range.  As such, this function requests history from the eDNA history files.</para>
		/// <para>Each call to this method must be followed by calls to the <c>#{DnaGetNextHSHistUTC}</c> method to 
		/// retrieve each history value until a non-zero is returned by the latter method.</para>
		/// <para>Status code values (which may override the value returned in <c>Key</c>
		/// are listed in <c>#{StatusCodeChart}</c>.</para>
		/// </summary>
		/// <param name="Point">Fully qualifed point name (site.service.tag).  May be an alias defined in the
		/// site's alias table.</param>
		/// <param name="StartTime">UTC time of the first value for which to request history.</param>
		/// <param name="StartMillis">Range 0-1000, representing milliseconds past <c>StartTime</c>.</param>
		/// <param name="EndTime">UTC time of the last value for which to request history.</param>
		/// <param name="EndMillis">Range 0-1000, representing milliseconds past <c>EndTime</c>.</param>
		/// <param name="Period">Size of the intervals at which to retrieve history.  Must be positive and non-zero.</param>
		/// <param name="PeriodMillis">Range 0-1000, representing milliseconds past <c>Period</c>.</param>
		/// <param name="Key">Key with which to match values that are subsequently requested.</param>
		[DllImport("ezdnaapi.dll")]
		public static extern int DnaGetHSHistMaxUTC(
			[MarshalAs(UnmanagedType.LPStr)] string Point, 
			int StartTime, 
			ushort StartMillis, 
			int EndTime, 
			ushort EndMillis, 
			int Period, 
			ushort PeriodMillis, 
			out uint Key);
        // Overloaded version
        [DllImport("ezdnaapi.dll", EntryPoint = "DnaGetHSHistMax")]
        static private extern int DnaGetHSHistMax(
            [MarshalAs(UnmanagedType.LPStr)] string Point,
            [MarshalAs(UnmanagedType.LPStr)] String StartTime,
            [MarshalAs(UnmanagedType.LPStr)] String EndTime,
            [MarshalAs(UnmanagedType.LPStr)] String Period,
            out uint Key);

		/// <summary>
		/// Used to request maximum values for each period of history over the requested time range,
		/// with the times given as <c>DateTime</c> values and the period as a <c>TimeSpan</c>.
		/// </summary>
		/// <param name="Point">Fully qualifed point name (site.service.tag).</param>
		/// <param name="StartTime">Time of the first value for which to request history.</param>
		/// <param name="EndTime">Time of the last value for which to request history.</param>
		/// <param name="Period">Size of the intervals at which to retrieve history.</param>
		/// <param name="Key">Key with which to match values that are subsequently requested.</param>
		public static int DnaGetHSHistMax(string Point, DateTime StartTime, DateTime EndTime, TimeSpan Period, out uint Key)
		{
			string startTime = History.FormatTimeToString(StartTime);
			string endTime = History.FormatTimeToString(EndTime);
			string period = String.Format("{0:00}:{1:00}:{2:00}.{3:000}",
				Period.Hours + Period.Days * 24, Period.Minutes, Period.Seconds, Period.Milliseconds);
			return DnaGetHSHistMax(Point, startTime, endTime, period, out Key);
		}

		/// <summary>
		/// <para>Used to request minimum values for each period of history over the requested time range
		/// (which includes any chronicles that may exist in eDNA runtime memory.  As such, this function
		/// requests history from the eDNA history files.</para>
		/// <para>Each call to this method must be followed by calls to the <c>#{DnaGetNextHSHistUTC}</c> method to 
		/// retrieve each history value until a non-zero is returned by the latter method.</para>
		/// <para>Status code values (which may override the value returned in <c>Key</c>
		/// are listed in <c>#{StatusCodeChart}</c>.</para>
		/// </summary>
		/// <param name="Point">Fully qualifed point name (site.service.tag).  May be an alias defined in the
		/// site's alias table.</param>
		/// <param name="StartTime">UTC time of the first value for which to request history.</param>
		/// <param name="StartMillis">Range 0-1000, representing milliseconds past <c>StartTime</c>.</param>
		/// <param name="EndTime">UTC time of the last value for which to request history.</param>
		/// <param name="EndMillis">Range 0-1000, representing milliseconds past <c>EndTime</c>.</param>
		/// <param name="Period">Size of the intervals at which to retrieve history.  Must be positive and non-zero.</param>
		/// <param name="PeriodMillis">Range 0-1000, representing milliseconds past <c>Period</c>.</param>
		/// <param name="Key">Key with which to match values that are subsequently requested.</param>
		[DllImport("ezdnaapi.dll")]
		public static extern int DnaGetHSHistMinUTC(
			[MarshalAs(UnmanagedType.LPStr)] string Point, 
			int StartTime, 
			ushort StartMillis, 
			int EndTime, 
			ushort EndMillis, 
			int Period, 
			ushort PeriodMillis, 
			out uint Key);

        // Overloaded version
        [DllImport("ezdnaapi.dll", EntryPoint = "DnaGetHSHistMin")]
        static private extern int DnaGetHSHistMin(
            [MarshalAs(UnmanagedType.LPStr)] string Point,
            [MarshalAs(UnmanagedType.LPStr)] String StartTime,
            [MarshalAs(UnmanagedType.LPStr)] String EndTime,
            [MarshalAs(UnmanagedType.LPStr)] String Period,
            out uint Key);

		/// <summary>
		/// Used to request minimum values for each period of history over the requested time range,
		/// with the times given as <c>DateTime</c> values and the period as a <c>TimeSpan</c>.
		/// </summary>
		/// <param name="Point">Fully qualifed point name (site.service.tag).</param>
		/// <param name="StartTime">Time of the first value for which to request history.</param>
		/// <param name="EndTime">Time of the last value for which to request history.</param>
		/// <param name="Period">Size of the intervals at which to retrieve history.</param>
		/// <param name="Key">Key with which to match values that are subsequently requested.</param>
		public static int DnaGetHSHistMin(string Point, DateTime StartTime, DateTime EndTime, TimeSpan Period, out uint Key)
		{
			string startTime = History.FormatTimeToString(StartTime);
			string endTime = History.FormatTimeToString(EndTime);
			string period = String.Format("{0:00}:{1:00}:{2:00}.{3:000}",
				Period.Hours + Period.Days * 24, Period.Minutes, Period.Seconds, Period.Milliseconds);
			return DnaGetHSHistMin(Point, startTime, endTime, period, out Key);
		}

		/// <summary>
		/// <para>Used to request interpolated values for each period of history over the requested time range
		/// (which includes any chronicles that may exist in eDNA runtime memory.  As such, this function
		/// requests history from the eDNA history files.</para>
		/// <para>Each call to this method must be followed by calls to the <c>#{DnaGetNextHSHistUTC}</c> method to 
		/// retrieve each history value until a non-zero is returned by the latter method.</para>
		/// <para>Status code values (which may override the value returned in <c>Key</c>
		/// are listed in <c>#{StatusCodeChart}</c>.</para>
		/// </summary>
		/// <param name="Point">Fully qualifed point name (site.service.tag).  May be an alias defined in the
		/// site's alias table.</param>
		/// <param name="StartTime">UTC time of the first value for which to request history.</param>
		/// <param name="StartMillis">Range 0-1000, representing milliseconds past <c>StartTime</c>.</param>
		/// <param name="EndTime">UTC time of the last value for which to request history.</param>
		/// <param name="EndMillis">Range 0-1000, representing milliseconds past <c>EndTime</c>.</param>
		/// <param name="Period">Size of the intervals at which to retrieve history.  Must be positive and non-zero.</param>
		/// <param name="PeriodMillis">Range 0-1000, representing milliseconds past <c>Period</c>.</param>
		/// <param name="Key">Key with which to match values that are subsequently requested.</param>
		[DllImport("ezdnaapi.dll")]
		public static extern int DnaGetHSHistInterpUTC(
			[MarshalAs(UnmanagedType.LPStr)] string Point, 
			int StartTime, 
			ushort StartMillis, 
			int EndTime, 
			ushort EndMillis, 
			int Period, 
			ushort PeriodMillis, 
			out uint Key);
        // Overloaded version
        [DllImport("ezdnaapi.dll", EntryPoint = "DnaGetHSHistInterp")]
        static private extern int DnaGetHSHistInterp(
            [MarshalAs(UnmanagedType.LPStr)] string Point,
            [MarshalAs(UnmanagedType.LPStr)] String StartTime,
            [MarshalAs(UnmanagedType.LPStr)] String EndTime,
            [MarshalAs(UnmanagedType.LPStr)] String Period,
            out uint Key);

		/// <summary>
		/// Used to request interpolated values for each period of history over the requested time range,
		/// with the times given as <c>DateTime</c> values and the period as a <c>TimeSpan</c>.
		/// </summary>
		/// <param name="Point">Fully qualifed point name (site.service.tag).</param>
		/// <param name="StartTime">Time of the first value for which to request history.</param>
		/// <param name="EndTime">Time of the last value for which to request history.</param>
		/// <param name="Period">Size of the intervals at which to retrieve history.</param>
		/// <param name="Key">Key with which to match values that are subsequently requested.</param>
		public static int DnaGetHSHistInterp(string Point, DateTime StartTime, DateTime EndTime, TimeSpan Period, out uint Key)
		{
			string startTime = History.FormatTimeToString(StartTime);
			string endTime = History.FormatTimeToString(EndTime);
			string period = String.Format("{0:00}:{1:00}:{2:00}.{3:000}",
				Period.Hours + Period.Days * 24, Period.Minutes, Period.Seconds, Period.Milliseconds);
			return DnaGetHSHistInterp(Point, startTime, endTime, period, out Key);
		}

		/// <summary>
		/// <para>Used to request time weighted averages for each period of history over the requested time range
		/// (which includes any chronicles that may exist in eDNA runtime memory.  As such, this function
		/// requests history from the eDNA history files.</para>
		/// <para>Each call to this method must be followed by calls to the <c>#{DnaGetNextHSHistUTC}</c> method to 
		/// retrieve each history value until a non-zero is returned by the latter method.</para>
		/// <para>Status code values (which may override the value returned in <c>Key</c>
		/// are listed in <c>#{StatusCodeChart}</c>.</para>
		/// </summary>
		/// <param name="Point">Fully qualifed point name (site.service.tag).  May be an alias defined in the
		/// site's alias table.</param>
		/// <param name="StartTime">UTC time of the first value for which to request history.</param>
		/// <param name="StartMillis">Range 0-1000, representing milliseconds past <c>StartTime</c>.</param>
		/// <param name="EndTime">UTC time of the last value for which to request history.</param>
		/// <param name="EndMillis">Range 0-1000, representing milliseconds past <c>EndTime</c>.</param>
		/// <param name="Period">Size of the intervals at which to retrieve history.  Must be positive and non-zero.</param>
		/// <param name="PeriodMillis">Range 0-1000, representing milliseconds past <c>Period</c>.</param>
		/// <param name="Key">Key with which to match values that are subsequently requested.</param>
		[DllImport("ezdnaapi.dll")]
		public static extern int DnaGetHSHistTotalUTC(
			[MarshalAs(UnmanagedType.LPStr)] string Point, 
			int StartTime, 
			ushort StartMillis, 
			int EndTime, 
			ushort EndMillis, 
			int Period, 
			ushort PeriodMillis, 
			out uint Key);
        // Overloaded version
        [DllImport("ezdnaapi.dll", EntryPoint="DnaGetHSHistTotal")]
		static private extern int DnaGetHSHistTotal(
			[MarshalAs(UnmanagedType.LPStr)] string Point, 
			[MarshalAs(UnmanagedType.LPStr)] String StartTime,
			[MarshalAs(UnmanagedType.LPStr)] String EndTime,
			[MarshalAs(UnmanagedType.LPStr)] String Period,
			out uint Key);

		/// <summary>
		/// Used to request time weighted averages for each period of history over the requested time range,
		/// with the times given as <c>DateTime</c> values and the period as a <c>TimeSpan</c>.
		/// </summary>
		/// <param name="Point">Fully qualifed point name (site.service.tag).</param>
		/// <param name="StartTime">Time of the first value for which to request history.</param>
		/// <param name="EndTime">Time of the last value for which to request history.</param>
		/// <param name="Period">Size of the intervals at which to retrieve history.</param>
		/// <param name="Key">Key with which to match values that are subsequently requested.</param>
		public static int DnaGetHSHistTotal(string Point, DateTime StartTime, DateTime EndTime, TimeSpan Period, out uint Key)
		{
			string startTime = History.FormatTimeToString(StartTime);
			string endTime = History.FormatTimeToString(EndTime);
			string period = String.Format("{0:00}:{1:00}:{2:00}.{3:000}",
				Period.Hours + Period.Days * 24, Period.Minutes, Period.Seconds, Period.Milliseconds);
			return DnaGetHSHistTotal(Point, startTime, endTime, period, out Key);
		}

		/// <summary>
		/// <para>Used to request raw values from the history files during the requested time range.</para>
		/// <para>Each call to this method must be followed by calls to the <c>#{DnaGetNextHSHistUTC}</c> method to 
		/// retrieve each history value until a non-zero is returned by the latter method.</para>
		/// <para>Status code values (which may override the value returned in <c>Key</c>
		/// are listed in <c>#{StatusCodeChart}</c>.</para>
		/// </summary>
		/// <param name="Point">Fully qualifed point name (site.service.tag).  May be an alias defined in the
		/// site's alias table.</param>
		/// <param name="StartTime">UTC time of the first value for which to request history.</param>
		/// <param name="StartMillis">Range 0-1000, representing milliseconds past <c>StartTime</c>.</param>
		/// <param name="EndTime">UTC time of the last value for which to request history.</param>
		/// <param name="EndMillis">Range 0-1000, representing milliseconds past <c>EndTime</c>.</param>
		/// <param name="Key">Key with which to match values that are subsequently requested.</param>
		[DllImport("ezdnaapi.dll")]
		public static extern int DnaGetHSHistRawUTC(
			[MarshalAs(UnmanagedType.LPStr)] string Point, 
			uint StartTime, 
			ushort StartMillis, 
			uint EndTime, 
			ushort EndMillis, 
			out uint Key);
        // Overloaded version
        [DllImport("ezdnaapi.dll", EntryPoint="DnaGetHSHistRaw")]
		static private extern int DnaGetHSHistRaw(
			[MarshalAs(UnmanagedType.LPStr)] string Point, 
			[MarshalAs(UnmanagedType.LPStr)] String StartTime,
			[MarshalAs(UnmanagedType.LPStr)] String EndTime,
			out uint Key);

		/// <summary>
		/// Used to request raw values from the history files during the requested time range,
		/// with the times given as <c>DateTime</c> values.
		/// </summary>
		/// <param name="Point">Fully qualifed point name (site.service.tag).</param>
		/// <param name="StartTime">Time of the first value for which to request history.</param>
		/// <param name="EndTime">Time of the last value for which to request history.</param>
		/// <param name="Key">Key with which to match values that are subsequently requested.</param>
		public static int DnaGetHSHistRaw(string Point, DateTime StartTime, DateTime EndTime, out uint Key)
		{
			string startTime = History.FormatTimeToString(StartTime);
			string endTime = History.FormatTimeToString(EndTime);
			return DnaGetHSHistRaw(Point, startTime, endTime, out Key);
		}

		/// <summary>
		/// Used to read raw values directly from the specified History Directory and File Root combination, bypassing
		/// the normal history file location logic in the eDNA history functions.  The format of the input History value is 
		/// as follows: <c>[HistFilesDir]FileRoot</c>.  For example, a proper format may be as follows:
		/// <br/><c>D:\History\FIX32\20150605_FIX32</c> where "FIX32" is the history source (also called the
		/// "Service" name), D:\History\FIX32\ is the "History Directory", and "20150605_FIX32" is the
		/// "File Root" value for which data will be retrieved.
		/// </summary>
		/// <param name="History">the history path and file (see above for an example).</param>
		/// <param name="Point">Fully qualifed point name (site.service.tag).  May be an alias defined in the
		/// site's alias table.</param>
		/// <param name="StartTime">UTC time of the first value for which to request history.</param>
		/// <param name="StartMillis">Range 0-1000, representing milliseconds past <c>StartTime</c>.</param>
		/// <param name="EndTime">UTC time of the last value for which to request history.</param>
		/// <param name="EndMillis">Range 0-1000, representing milliseconds past <c>EndTime</c>.</param>
		/// <param name="Key">Key with which to match values that are subsequently requested.</param>
		[DllImport("ezdnaapi.dll")]
		public static extern int DnaGetHSHistDirectRawUTC(
			[MarshalAs(UnmanagedType.LPStr)] string History,
			[MarshalAs(UnmanagedType.LPStr)] string Point, 
			uint StartTime, 
			ushort StartMillis, 
			uint EndTime, 
			ushort EndMillis, 
			out uint Key);

		/// <summary>
		/// Used to read snap-shot values directly from the specified History Directory and File Root combination
		/// for each period, bypassing the normal history file location logic in the eDNA history functions.  
		/// The format of the input History value is as follows: <c>[HistFilesDir]FileRoot</c>.  
		/// For example, a proper format may be as follows:
		/// <br/><c>D:\History\FIX32\20150605_FIX32</c> where "FIX32" is the history source (also called the
		/// "Service" name), D:\History\FIX32\ is the "History Directory", and "20150605_FIX32" is the
		/// "File Root" value for which data will be retrieved.
		/// </summary>
		/// <param name="History">the history path and file (see above for an example).</param>
		/// <param name="Point">Fully qualifed point name (site.service.tag).  May be an alias defined in the
		/// site's alias table.</param>
		/// <param name="StartTime">UTC time of the first value for which to request history.</param>
		/// <param name="StartMillis">Range 0-1000, representing milliseconds past <c>StartTime</c>.</param>
		/// <param name="EndTime">UTC time of the last value for which to request history.</param>
		/// <param name="EndMillis">Range 0-1000, representing milliseconds past <c>EndTime</c>.</param>
		/// <param name="Period">Size of the intervals at which to retrieve history.  Must be positive and non-zero.</param>
		/// <param name="PeriodMillis">Range 0-1000, representing milliseconds past <c>Period</c>.</param>
		/// <param name="Key">Key with which to match values that are subsequently requested.</param>
		[DllImport("ezdnaapi.dll")]
		public static extern int DnaGetHSHistDirectSnapUTC(
			[MarshalAs(UnmanagedType.LPStr)] string History,
			[MarshalAs(UnmanagedType.LPStr)] string Point, 
			uint StartTime, 
			ushort StartMillis, 
			uint EndTime, 
			ushort EndMillis, 
			uint Period,
			ushort PeriodMillis,
			out uint Key);

		/// <summary>
		/// Used to read average values directly from the specified History Directory and File Root combination
		/// for each period, bypassing the normal history file location logic in the eDNA history functions.  
		/// The format of the input History value is as follows: <c>[HistFilesDir]FileRoot</c>.  
		/// For example, a proper format may be as follows:
		/// <br/><c>D:\History\FIX32\20150605_FIX32</c> where "FIX32" is the history source (also called the
		/// "Service" name), D:\History\FIX32\ is the "History Directory", and "20150605_FIX32" is the
		/// "File Root" value for which data will be retrieved.
		/// </summary>
		/// <param name="History">the history path and file (see above for an example).</param>
		/// <param name="Point">Fully qualifed point name (site.service.tag).  May be an alias defined in the
		/// site's alias table.</param>
		/// <param name="StartTime">UTC time of the first value for which to request history.</param>
		/// <param name="StartMillis">Range 0-1000, representing milliseconds past <c>StartTime</c>.</param>
		/// <param name="EndTime">UTC time of the last value for which to request history.</param>
		/// <param name="EndMillis">Range 0-1000, representing milliseconds past <c>EndTime</c>.</param>
		/// <param name="Period">Size of the intervals at which to retrieve history.  Must be positive and non-zero.</param>
		/// <param name="PeriodMillis">Range 0-1000, representing milliseconds past <c>Period</c>.</param>
		/// <param name="Key">Key with which to match values that are subsequently requested.</param>
		[DllImport("ezdnaapi.dll")]
		public static extern int DnaGetHSHistDirectAvgUTC(
			[MarshalAs(UnmanagedType.LPStr)] string History,
			[MarshalAs(UnmanagedType.LPStr)] string Point, 
			uint StartTime, 
			ushort StartMillis, 
			uint EndTime, 
			ushort EndMillis, 
			uint Period,
			ushort PeriodMillis,
			out uint Key);

		/// <summary>
		/// Used to read maximum values directly from the specified History Directory and File Root combination
		/// for each period, bypassing the normal history file location logic in the eDNA history functions.  
		/// The format of the input History value is as follows: <c>[HistFilesDir]FileRoot</c>.  
		/// For example, a proper format may be as follows:
		/// <br/><c>D:\History\FIX32\20150605_FIX32</c> where "FIX32" is the history source (also called the
		/// "Service" name), D:\History\FIX32\ is the "History Directory", and "20150605_FIX32" is the
		/// "File Root" value for which data will be retrieved.
		/// </summary>
		/// <param name="History">the history path and file (see above for an example).</param>
		/// <param name="Point">Fully qualifed point name (site.service.tag).  May be an alias defined in the
		/// site's alias table.</param>
		/// <param name="StartTime">UTC time of the first value for which to request history.</param>
		/// <param name="StartMillis">Range 0-1000, representing milliseconds past <c>StartTime</c>.</param>
		/// <param name="EndTime">UTC time of the last value for which to request history.</param>
		/// <param name="EndMillis">Range 0-1000, representing milliseconds past <c>EndTime</c>.</param>
		/// <param name="Period">Size of the intervals at which to retrieve history.  Must be positive and non-zero.</param>
		/// <param name="PeriodMillis">Range 0-1000, representing milliseconds past <c>Period</c>.</param>
		/// <param name="Key">Key with which to match values that are subsequently requested.</param>
		[DllImport("ezdnaapi.dll")]
		public static extern int DnaGetHSHistDirectMaxUTC(
			[MarshalAs(UnmanagedType.LPStr)] string History,
			[MarshalAs(UnmanagedType.LPStr)] string Point, 
			uint StartTime, 
			ushort StartMillis, 
			uint EndTime, 
			ushort EndMillis, 
			uint Period,
			ushort PeriodMillis,
			out uint Key);

		/// <summary>
		/// Used to read minimum values directly from the specified History Directory and File Root combination
		/// for each period, bypassing the normal history file location logic in the eDNA history functions.  
		/// The format of the input History value is as follows: <c>[HistFilesDir]FileRoot</c>.  
		/// For example, a proper format may be as follows:
		/// <br/><c>D:\History\FIX32\20150605_FIX32</c> where "FIX32" is the history source (also called the
		/// "Service" name), D:\History\FIX32\ is the "History Directory", and "20150605_FIX32" is the
		/// "File Root" value for which data will be retrieved.
		/// </summary>
		/// <param name="History">the history path and file (see above for an example).</param>
		/// <param name="Point">Fully qualifed point name (site.service.tag).  May be an alias defined in the
		/// site's alias table.</param>
		/// <param name="StartTime">UTC time of the first value for which to request history.</param>
		/// <param name="StartMillis">Range 0-1000, representing milliseconds past <c>StartTime</c>.</param>
		/// <param name="EndTime">UTC time of the last value for which to request history.</param>
		/// <param name="EndMillis">Range 0-1000, representing milliseconds past <c>EndTime</c>.</param>
		/// <param name="Period">Size of the intervals at which to retrieve history.  Must be positive and non-zero.</param>
		/// <param name="PeriodMillis">Range 0-1000, representing milliseconds past <c>Period</c>.</param>
		/// <param name="Key">Key with which to match values that are subsequently requested.</param>
		[DllImport("ezdnaapi.dll")]
		public static extern int DnaGetHSHistDirectMinUTC(
			[MarshalAs(UnmanagedType.LPStr)] string History,
			[MarshalAs(UnmanagedType.LPStr)] string Point, 
			uint StartTime, 
			ushort StartMillis, 
			uint EndTime, 
			ushort EndMillis, 
			uint Period,
			ushort PeriodMillis,
			out uint Key);

		/// <summary>
		/// Used to read interpolated values directly from the specified History Directory and File Root combination
		/// for each period, bypassing the normal history file location logic in the eDNA history functions.  
		/// The format of the input History value is as follows: <c>[HistFilesDir]FileRoot</c>.  
		/// For example, a proper format may be as follows:
		/// <br/><c>D:\History\FIX32\20150605_FIX32</c> where "FIX32" is the history source (also called the
		/// "Service" name), D:\History\FIX32\ is the "History Directory", and "20150605_FIX32" is the
		/// "File Root" value for which data will be retrieved.
		/// </summary>
		/// <param name="History">the history path and file (see above for an example).</param>
		/// <param name="Point">Fully qualifed point name (site.service.tag).  May be an alias defined in the
		/// site's alias table.</param>
		/// <param name="StartTime">UTC time of the first value for which to request history.</param>
		/// <param name="StartMillis">Range 0-1000, representing milliseconds past <c>StartTime</c>.</param>
		/// <param name="EndTime">UTC time of the last value for which to request history.</param>
		/// <param name="EndMillis">Range 0-1000, representing milliseconds past <c>EndTime</c>.</param>
		/// <param name="Period">Size of the intervals at which to retrieve history.  Must be positive and non-zero.</param>
		/// <param name="PeriodMillis">Range 0-1000, representing milliseconds past <c>Period</c>.</param>
		/// <param name="Key">Key with which to match values that are subsequently requested.</param>
		[DllImport("ezdnaapi.dll")]
		public static extern int DnaGetHSHistDirectInterpUTC(
			[MarshalAs(UnmanagedType.LPStr)] string History,
			[MarshalAs(UnmanagedType.LPStr)] string Point, 
			uint StartTime, 
			ushort StartMillis, 
			uint EndTime, 
			ushort EndMillis, 
			uint Period,
			ushort PeriodMillis,
			out uint Key);

		/// <summary>
		/// Used to read time weighted averages directly from the specified History Directory and File Root combination
		/// for each period, bypassing the normal history file location logic in the eDNA history functions.  
		/// The format of the input History value is as follows: <c>[HistFilesDir]FileRoot</c>.  
		/// For example, a proper format may be as follows:
		/// <br/><c>D:\History\FIX32\20150605_FIX32</c> where "FIX32" is the history source (also called the
		/// "Service" name), D:\History\FIX32\ is the "History Directory", and "20150605_FIX32" is the
		/// "File Root" value for which data will be retrieved.
		/// </summary>
		/// <param name="History">the history path and file (see above for an example).</param>
		/// <param name="Point">Fully qualifed point name (site.service.tag).  May be an alias defined in the
		/// site's alias table.</param>
		/// <param name="StartTime">UTC time of the first value for which to request history.</param>
		/// <param name="StartMillis">Range 0-1000, representing milliseconds past <c>StartTime</c>.</param>
		/// <param name="EndTime">UTC time of the last value for which to request history.</param>
		/// <param name="EndMillis">Range 0-1000, representing milliseconds past <c>EndTime</c>.</param>
		/// <param name="Period">Size of the intervals at which to retrieve history.  Must be positive and non-zero.</param>
		/// <param name="PeriodMillis">Range 0-1000, representing milliseconds past <c>Period</c>.</param>
		/// <param name="Key">Key with which to match values that are subsequently requested.</param>
		[DllImport("ezdnaapi.dll")]
		public static extern int DnaGetHSHistDirectTotalUTC(
			[MarshalAs(UnmanagedType.LPStr)] string History,
			[MarshalAs(UnmanagedType.LPStr)] string Point, 
			uint StartTime, 
			ushort StartMillis, 
			uint EndTime, 
			ushort EndMillis, 
			uint Period,
			ushort PeriodMillis,
			out uint Key);

		[DllImport("ezdnaapi.dll")]
		static private extern int DnaGetNextHSHistUTC(
			uint Key, 
			out double Value, 
			out int Time, 
			out ushort Millis, 
			[MarshalAs(UnmanagedType.LPStr), Out] StringBuilder Status, 
			ushort LenStatus);

		/// <summary>
		/// Returns the next value for the specified history retrieval type that was initiated with one of the 
		/// methods defined for this class.
		/// </summary>
		/// <param name="Key">Unique value that identifies a history retrieval stream.</param>
		/// <param name="Value">Real value retrieved (only valid when <c>Status</c> is 1.</param>
		/// <param name="Time">UTC value time in Unix time format (which is seconds past
		/// January 1, 1970).</param>
		/// <param name="Millis">Millisecond component of the value time (add to value from <c>Time</c> to
		/// derive accurate timestamp).</param>
		/// <param name="Status">String indicating the status of the value contained in <c>Value</c>.
		/// 0=bad, 1=good, 2=not connected, 3=scan disabled.  Empty when the result is non-zero.</param>
		/// <returns>A result is zero if the Key was valid and a value was retrieved for it, possibly
		/// indicating status information about the stream of history being retrieved.  If non-zero,
		/// <c>Value</c>, <c>Time</c>, <c>Millis</c>, and <c>Status</c> will not be valid.  Variations on the
		/// non-zero statuses include:
		/// <list type="definition">
		/// <item><term>31</term><description>The key was not found within some timeout period; usually, this means
		/// it was never returned from the function that initiated it, or the stream of values
		/// has been retrieved completely, and this function has been called once too many times.</description></item>
		/// <item><term>6</term><description>No history files were found, or the beginning of history does not
		/// apply after the first DnaGetNextHSHist call.</description></item>
		/// <item><term>14</term><description>Internal network error.</description></item>
		/// </list>
		/// </returns>
		public static int DnaGetNextHSHistUTC(uint Key, out double Value, out int Time, out ushort Millis, out string Status)
		{
			StringBuilder sbStatus = new StringBuilder(255);
			int retVal = DnaGetNextHSHistUTC(Key, out Value, out Time, out Millis, sbStatus, (ushort)(sbStatus.Capacity + 1));

			Status = (retVal != 0) ? "" : sbStatus.ToString().TrimEnd(new char[] {(char)0}).Trim();
			return retVal;
		}

        // Overloaded version
        [DllImport("ezdnaapi.dll", EntryPoint = "DnaGetNextHSHist")]
        static private extern int DnaGetNextHSHist(
            uint Key,
            out double Value,
            [MarshalAs(UnmanagedType.LPStr), Out] StringBuilder Time,
            ushort LenTime,
            [MarshalAs(UnmanagedType.LPStr), Out] StringBuilder Status,
            ushort LenStatus);

		/// <summary>
		/// Returns the next value for the specified history retrieval type that was initiated with one of the 
		/// methods defined for this class, with the value time as a <c>DateTime</c>.
		/// </summary>
		/// <param name="Key">Unique value that identifies a history retrieval stream.</param>
		/// <param name="Value">Real value retrieved (only valid when <c>Status</c> is 1.</param>
		/// <param name="Time">Time of the value; <c>DateTime.MinValue</c> when the result is non-zero.</param>
		/// <param name="Status">String indicating the status of the value contained in <c>Value</c>.
		/// Empty when the result is non-zero.</param>
		/// <returns>Zero if a value was retrieved, otherwise an error code.</returns>
		public static int DnaGetNextHSHist(uint Key, out double Value, out DateTime Time, out string Status)
		{
			StringBuilder sbStatus = new StringBuilder(255);
			StringBuilder sbTime = new StringBuilder(40);
			int retVal = DnaGetNextHSHist(Key, out Value, sbTime, (ushort)(sbTime.Capacity + 1), sbStatus, (ushort)(sbStatus.Capacity + 1));

			if (retVal == 0)
			{
				Status = sbStatus.ToString().TrimEnd(new char[] {(char)0}).Trim();
				Time = History.FormatTimeToDateTime(sbTime.ToString().Trim());
			}
			else
			{
				Status = "";
				Time = DateTime.MinValue;
			}
			return retVal;
		}

		[DllImport("ezdnaapi.dll")]
		static private extern int DnaGetNextHSHistFull(
			uint Key, 
			out double Value, 
			[MarshalAs(UnmanagedType.LPStr), Out] StringBuilder ValueStr,
			ushort LenValue,
			out int Time, 
			out ushort Millis,
			[MarshalAs(UnmanagedType.LPStr), Out] StringBuilder TimeStr,
			ushort LenTime,
			out ushort Status, 
            [MarshalAs(UnmanagedType.LPStr), Out] StringBuilder StatusStr,
			ushort LenStatus);

		/// <summary>
		/// Returns the next value for the specified history retrieval type, together with the original
		/// status code received from the respective eDNA server.
		/// </summary>
		/// <param name="Key">Unique value that identifies a history retrieval stream.</param>
		/// <param name="Value">Real value retrieved.</param>
		/// <param name="Time">Time of the value, including milliseconds.</param>
		/// <param name="StatusCode">Original quality code of the value.</param>
		/// <param name="Status">String indicating the status of the value.</param>
		/// <returns>Zero if a value was retrieved, otherwise an error code.</returns>
		[Obsolete("Use method DnaGetNextHSHistFull( uint, double, string, DateTime, ushort, string ).", false)]
		public static int DnaGetNextHSHistFull(uint Key, out double Value, out DateTime Time, out ushort StatusCode, out string Status)
		{
			string valueString;
			return DnaGetNextHSHistFull(Key, out Value, out valueString, out Time, out StatusCode, out Status);
		}

		/// <summary>
		/// Returns the next value for the specified history retrieval type that was initiated with one of the 
		/// methods defined for this class.  Additionaly, this method returns the original status code received
		/// from the respective eDNA server.
		/// </summary>
		/// <param name="Key">Unique value that identifies a history retrieval stream.</param>
		/// <param name="Value">Real value retrieved (only valid when <c>Status</c> is 1.</param>
		/// <param name="ValueString">String representation of decimal value provided by the eDNA server</param>
		/// <param name="Time">Time of the value, including milliseconds; <c>DateTime.MinValue</c> when the
		/// result is non-zero.</param>
		/// <param name="StatusCode">Original quality code of the value contained in <c>Value</c>.</param>
		/// <param name="Status">String indicating the status of the value contained in <c>Value</c>.
		/// 0=bad, 1=good, 2=not connected, 3=scan disabled.</param>
		/// <returns>A result is zero if the Key was valid and a value was retrieved for it, possibly
		/// indicating status information about the stream of history being retrieved.  If non-zero,
		/// <c>Value</c>, <c>Time</c>, and <c>Status</c> will not be valid.  Variations on the
		/// non-zero statuses include:
		/// <list type="definition">
		/// <item><term>31</term><description>The key was not found within some timeout period; usually, this means
		/// it was never returned from the function that initiated it, or the stream of values
		/// has been retrieved completely, and this function has been called once too many times.</description></item>
		/// <item><term>6</term><description>No history files were found, or the beginning of history does not
		/// apply after the first DnaGetNextHSHist call.</description></item>
		/// <item><term>14</term><description>Internal network error.</description></item>
		/// </list>
		/// </returns>
		public static int DnaGetNextHSHistFull(uint Key, out double Value, out string ValueString, out DateTime Time, out ushort StatusCode, out string Status)
		{
			StringBuilder sbValue = new StringBuilder(17);
			StringBuilder sbTime = new StringBuilder(40);
			StringBuilder sbStatus = new StringBuilder(255);
			int seconds = 0;
			ushort millis = 0;
			int retVal = DnaGetNextHSHistFull(Key, out Value, sbValue, (ushort)(sbValue.Capacity + 1), out seconds, out millis,
				sbTime, (ushort)(sbTime.Capacity + 1), out StatusCode, sbStatus, (ushort)(sbStatus.Capacity + 1));

			if (retVal == 0)
			{
				Time = Utility.GetDateTime(seconds);
				Time = Time.AddMilliseconds((double)millis);
				Status = sbStatus.ToString().TrimEnd(new char[] {(char)0}).Trim();
				ValueString = sbValue.ToString().TrimEnd(new char[] {(char)0}).Trim();
			}
			else
			{
				Time = DateTime.MinValue;
				ValueString = "";
				Status = "";
			}
			return retVal;
		}

		/// <summary>
		/// This method is used to inform the eDNA client API that the Key used with a high-speed method
		/// is expected to return a specific maximum number of values.  In doing so, it allows the system
		/// to efficiently prepare for all value reads and removes some ambiguity that might require additional
		/// time spent waiting for all values to be retrieved.
		/// </summary>
		/// <param name="Key">Unique returned upon request for history streamed values.</param>
		/// <param name="Total">Total number of values contained in the entire history stream.</param>
		/// <returns>An integer indicating success (0) or failure (non-zero).</returns>
		/// <remarks><b>Note: this method is not required for proper high-speed history functionality, and
		/// should only be called when it is a requirement to minimize request time for very large history
		/// streams.  Typically, this requirement would be imposed by a user-interface design that should
		/// remain responsive at all times.</b></remarks>
		[DllImport("ezdnaapi.dll")]
		public static extern int DnaGetHSHistExpectedTotal(
			uint Key, 
			uint Total );
		#endregion

		#region " eDNA 2.0 High-speed history h & s methods "

		/// <summary>
		/// The DnaHSHistAppendValues method accepts a list of values to append to the specified history file.
		/// The values do not need to be sequential with respect to the last value in the existing file, but
		/// the list must be sorted by time before calling the method.
		/// The function accepts and returns the time and millisecond values in UTC with respect to the 1 January 1970
		/// (GMT) epoch.
		/// </summary>
		/// <param name="Service">Service name.</param>
		/// <param name="Point">Fully-qualified point name.</param>
		/// <param name="TimeList">UTC time of change.</param>
		/// <param name="MillisList">Millisecond resolution of fractional second.</param>
		/// <param name="StatusList">Status of point, 32 bits, code 0x00000000 put in by user and has no meaning except in the API.</param>
		/// <param name="ValueList">Value of point.</param>
		/// <param name="Error">Error return information.</param>
		/// <returns>0 on success, -1 if no error text is available, otherwise an error number.</returns>
		public static int DnaHSHistAppendValues(string Service, string Point, int[] TimeList, ushort[] MillisList, ushort[] StatusList, string[] ValueList, out string Error)
		{
			if (TimeList.Length != StatusList.Length || StatusList.Length != ValueList.Length) 
				throw new EzDNAApiNetException("TimeList, StatusList, and ValueList contain a different number of elements.");

			StringBuilder sbError = new StringBuilder(1024);
			int retVal = DnaHSHistAppendValues(Service, Point, (ushort)TimeList.Length, 
				TimeList, MillisList, StatusList, ValueList, sbError, sbError.Capacity + 1);

			Error = sbError.ToString().TrimEnd(new char[] {(char)0}).Trim();
			return retVal;
		}
		[DllImport("ezdnaapi.dll")] 
		static private extern int DnaHSHistAppendValues(
            [MarshalAs(UnmanagedType.LPStr)] string Service, 
            [MarshalAs(UnmanagedType.LPStr)] string Point, 
            ushort Count, 
			int[] TimeList, 
            ushort[] MillisList, 
            ushort[] StatusList, 
            [MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.LPStr, SizeParamIndex=2)] string[] ValueList, 
            [MarshalAs(UnmanagedType.LPStr), Out] StringBuilder Error, 
            int LenError);

		/// <summary>
		/// This method is used to queue a single value to append to a history file.
		/// The values do not need to be sequential with respect to the last value in the existing file, but
		/// the method will fail if any value is not later in time than the last existing value in the file.
		/// <para>Use <c>DnaHSHistUpdateInsertValues</c> instead to insert individual values into an existing file in true chronological order.</para>
		/// The function accepts and returns the time and millisecond values in UTC with respect to the 1 January 1970
		/// (GMT) epoch.
		/// </summary>
		/// <param name="Service">Service name.</param>
		/// <param name="Point">Fully-qualified point name.</param>
		/// <param name="Time">UTC time of change.</param>
		/// <param name="Millis">Millisecond resolution of fractional second.</param>
		/// <param name="Status">Status of point, 32 bits, code 0x00000000 put in by user and has no meaning except in the API.</param>
		/// <param name="Value">Value of point.</param>
		/// <param name="Error">Error return information.</param>
		/// <returns>0 on success, -1 if no error text is available, -2 if call was to really update, otherwise an error number.</returns>
		/// <remarks><b>NOTE: intended for use of very high speed insertion of many values.  Clients MUST call the DnaHSHistFlushAppendValues before
		/// FreeServerResources, otherwise all queued values will be lost.  This call is not tested in a multi-thread environment.</b></remarks>
		public static int DnaHSHistQueueAppendValue(string Service, string Point, int Time, ushort Millis, ushort Status, string Value, out string Error)
		{
			StringBuilder sbError = new StringBuilder(1024);
			int retVal = DnaHSHistQueueAppendValue(Service, Point, Time, Millis, Status, Value, sbError, sbError.Capacity + 1);

			Error = sbError.ToString().TrimEnd(new char[] {(char)0}).Trim();
			return retVal;
		}

		[DllImport("ezdnaapi.dll")] 
		static private extern int DnaHSHistQueueAppendValue(
            [MarshalAs(UnmanagedType.LPStr)] string Service, 
            [MarshalAs(UnmanagedType.LPStr)] string Point, 
			int Time,
			ushort Millis,
			ushort Status,
            [MarshalAs(UnmanagedType.LPStr)] string Value, 
            [MarshalAs(UnmanagedType.LPStr), Out] StringBuilder Error, 
			int LenError);

		/// <summary>
		/// This method is used to insert or modify individual values into an existing history file.  To insert a value, the user 
		/// provides a timestamp where the value does not exist in the file, and the method determines where to insert the new record.  
		/// To modify an existing value, the timestamp provided must match an existing record.
		/// <para>The function accepts and returns the time and millisecond values in UTC with respect to the 1 January 1970
		/// (GMT) epoch.</para>
		/// </summary>
		/// <param name="Service">Service name.</param>
		/// <param name="Point">Fully-qualified point name.</param>
		/// <param name="TimeList">UTC time of change.</param>
		/// <param name="Millis">Millisecond resolution of fractional second.</param>
		/// <param name="StatusList">Status of point, 32 bits, code 0x00000000 put in by user and has no meaning except in the API.</param>
		/// <param name="ValueList">Value of point.</param>
		/// <param name="Error">Error return information.</param>
		/// <returns>0 on success, -1 if no error text is available, otherwise an error number.</returns>
		public static int DnaHSHistUpdateInsertValues(string Service, string Point, int[] TimeList, ushort[] Millis, ushort[] StatusList, string[] ValueList, out string Error)
		{
			if (TimeList.Length != StatusList.Length || StatusList.Length != ValueList.Length) 
				throw new EzDNAApiNetException("TimeList, StatusList, and ValueList contain a different number of elements.");

			StringBuilder sbError = new StringBuilder(1024);
			int retVal = DnaHSHistUpdateInsertValues(Service, Point, (ushort)TimeList.Length, 
				TimeList, Millis, StatusList, ValueList, sbError, sbError.Capacity + 1);

			Error = sbError.ToString().TrimEnd(new char[] {(char)0}).Trim();
			return retVal;
		}
		[DllImport("ezdnaapi.dll")] 
		static private extern int DnaHSHistUpdateInsertValues(
            [MarshalAs(UnmanagedType.LPStr)] string Service, 
            [MarshalAs(UnmanagedType.LPStr)] string Point, 
            ushort Count, 
			int[] TimeList,
			ushort[] Millis,
            ushort[] StatusList, 
            [MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.LPStr, SizeParamIndex=2)] string[] ValueList, 
            [MarshalAs(UnmanagedType.LPStr), Out] StringBuilder Error, 
            int LenError);

		/// <summary>
		/// This method is used to commit all queued updates to the history file specified.  Calls to
		/// DnaHSHistAppendValues or DnaHSHistQueueAppendValue will queue values that are not written to the
		/// file until this call is made.  Doing so is done automatically when the FreeServerResources
		/// method is called.
		/// </summary>
		/// <param name="Service">Service name.</param>
		/// <param name="Point">Fully-qualified point name.</param>
		/// <param name="Error">Error return information.</param>
		/// <returns>0 on success, -1 if no error text is available, otherwise an error number.</returns>
		/// <remarks><b>NOTE: This call is not tested in a multi-thread environment.</b></remarks>
		public static int DnaHSHistFlushAppendValues(string Service, string Point, out string Error)
		{
			StringBuilder sbError = new StringBuilder(1024);
			int retVal = DnaHSHistFlushAppendValues(Service, Point, sbError, sbError.Capacity + 1);

			Error = sbError.ToString().TrimEnd(new char[] {(char)0}).Trim();
			return retVal;
		}

		[DllImport("ezdnaapi.dll")] 
		static private extern int DnaHSHistFlushAppendValues(
            [MarshalAs(UnmanagedType.LPStr)] string Service, 
            [MarshalAs(UnmanagedType.LPStr)] string Point, 
            [MarshalAs(UnmanagedType.LPStr), Out] StringBuilder Error, 
			int LenError);
  
		/// <summary>
		/// This method is used to queue an update of a single value to append to a history file.
		/// The values do not need to be sequential with respect to the last value in the existing file, and
		/// the method will succeed with all values less than the the last existing value in the file.
		/// <para>The function accepts and returns the time and millisecond values in UTC with respect to the 1 January 1970
		/// (GMT) epoch.</para>
		/// </summary>
		/// <param name="Service">Service name.</param>
		/// <param name="Point">Fully-qualified point name.</param>
		/// <param name="Time">UTC time of change.</param>
		/// <param name="Millis">Millisecond resolution of fractional second.</param>
		/// <param name="Status">Status of point, 32 bits, code 0x00000000 put in by user and has no meaning except in the API.</param>
		/// <param name="Value">Value of point.</param>
		/// <param name="Error">Error return information.</param>
		/// <returns>0 on success, -1 if no error text is available, -2 if call was to really update, otherwise an error number.</returns>
		/// <remarks><b>NOTE: intended for use of very high speed insertion of many values.  Clients MUST call the DnaHSHistFlushUpdateInsertValues before
		/// FreeServerResources, otherwise all queued values will be lost.  This call is not tested in a multi-thread environment.</b></remarks>
		public static int DnaHSHistQueueUpdateInsertValue(string Service, string Point, int Time, ushort Millis, ushort Status, string Value, out string Error)
		{
			StringBuilder sbError = new StringBuilder(1024);
			int retVal = DnaHSHistQueueUpdateInsertValue(Service, Point, Time, Millis, Status, Value, sbError, sbError.Capacity + 1);

			Error = sbError.ToString().TrimEnd(new char[] {(char)0}).Trim();
			return retVal;
		}

		[DllImport("ezdnaapi.dll")] 
		static private extern int DnaHSHistQueueUpdateInsertValue(
            [MarshalAs(UnmanagedType.LPStr)] string Service, 
            [MarshalAs(UnmanagedType.LPStr)] string Point, 
			int Time,
			ushort Millis,
			ushort Status,
            [MarshalAs(UnmanagedType.LPStr)] string Value, 
            [MarshalAs(UnmanagedType.LPStr), Out] StringBuilder Error, 
			int LenError);

		/// <summary>
		/// This method is used to commit all queued updates or inserts to the history file specified.  Calls to
		/// DnaHSHistUpdateInsertValues or DnaHSHistQueueUpdateInsertValue will queue values that are not written to the
		/// file until this call is made.  Doing so is done automatically when the FreeServerResources
		/// method is called.
		/// </summary>
		/// <param name="Service">Service name.</param>
		/// <param name="Point">Fully-qualified point name.</param>
		/// <param name="Error">Error return information.</param>
		/// <returns>0 on success, -1 if no error text is available, otherwise an error number.</returns>
		/// <remarks><b>NOTE: This call is not tested in a multi-thread environment.</b></remarks>
		public static int DnaHSHistFlushUpdateInsertValues(string Service, string Point, out string Error)
		{
			StringBuilder sbError = new StringBuilder(1024);
			int retVal = DnaHSHistFlushUpdateInsertValues(Service, Point, sbError, sbError.Capacity + 1);

			Error = sbError.ToString().TrimEnd(new char[] {(char)0}).Trim();
			return retVal;
		}

		[DllImport("ezdnaapi.dll")] 
		static private extern int DnaHSHistFlushUpdateInsertValues(
            [MarshalAs(UnmanagedType.LPStr)] string Service, 
            [MarshalAs(UnmanagedType.LPStr)] string Point, 
            [MarshalAs(UnmanagedType.LPStr), Out] StringBuilder Error, 
			int LenError);

		#endregion

		#region " eDNA 2.0 High-speed history error retrieval "

		/// <summary>
		/// Returns the correct description for an eDNA history library function error code.
		/// </summary>
		/// <param name="ErrorCode">The error code being translated to its string description.</param>
		/// <param name="ErrorDescription">String description of the error code; empty when the call fails.</param>
		/// <returns>An integer indicating success (0) or failure (non-zero).</returns>
		public static int GetHSHistoryError(int ErrorCode, out string ErrorDescription)
		{
			StringBuilder sbError = new StringBuilder(256);
			int retVal = GetHistoryError(ErrorCode, sbError, sbError.Capacity + 1);

			ErrorDescription = (retVal != 0) ? "" : sbError.ToString().TrimEnd(new char[] {(char)0}).Trim();
			return retVal;
		}
		[DllImport("ezdnaapi.dll")] 
		static private extern int GetHistoryError(
			int LenErrorCode,
            [MarshalAs(UnmanagedType.LPStr), Out] StringBuilder ErrorDescription,
			int ErrorDescriptionLength);

		#endregion

		#region " Helper routines "

		#region " DNAGetHSHistValueAllMatrixUTC - Main Body "

		/// <summary>
		/// Uses the eDNA high-speed history functionality to read an entire matrix of history data into an array of values, 
		/// both for each data point provided.
		/// </summary>
		/// <param name="ValueMatrix">The user must pass an initialized array of T_HSDataPointValueList objects 
		/// that the function will populate with information about each history read stuctrure and its associated values.  
		/// </param>
		/// <param name="PointList">A list of points for which to retrieve history.</param>
		/// <param name="StartTime">UTC time of the first value for which to request history.</param>
		/// <param name="StartMillis">Range 0-1000, representing milliseconds past <c>StartTime</c>.</param>
		/// <param name="EndTime">UTC time of the last value for which to request history.</param>
		/// <param name="EndMillis">Range 0-1000, representing milliseconds past <c>EndTime</c>.</param>
		/// <param name="ReadMethod">Which method should be used to retrieve history: 0=raw, 1=average,
		/// 2=snapshot, 3=minimum, 4=maximum, 8=time weighted average, 16=interpolated.</param>
		/// <param name="PeriodSecs">Size of the intervals at which to retrieve history, in seconds.  
		/// Must be positive and non-zero for history methods other than raw.</param>
		/// <param name="PeriodMillis">Range 0-1000, representing milliseconds past <c>Period</c>.</param>
		/// <returns>-1 if <c>ValueMatrix</c> is empty, 10 if no point could be read, otherwise 0.</returns>
		/// <remarks>
		/// <para>The points are split into up to ten groups, each read by its own background thread; the method
		/// returns when all of these threads have finished.</para>
		/// <para><b>Please note:</b> each call reads at most 32 values for each point into <c>DataPointStruct</c>.
		/// Calling this method again with the same matrix continues the open requests and reads the next values.
		/// Call <c>#{DNACancelHSHistValueAllMatrix}</c> to release the requests.</para>
		/// </remarks>
		public static int DNAGetHSHistValueAllMatrixUTC( 
			T_HSDataPointValueList[] ValueMatrix, 
			String[] PointList, 
			Int64 StartTime, 
			UInt16 StartMillis,
			Int64 EndTime, 
			UInt16 EndMillis,
			UInt16 ReadMethod, 
			UInt16 PeriodSecs, 
			UInt16 PeriodMillis )
		{
			/* This constant defines the number of threads that will be used to make high-speed reads of data
			 * from the eDNA historical query functions.  The number should not be higher than a number that
			 * allows each thread to make requests for a non-trivial number of points before waiting for other
			 * threads to return their results, 10 is a good number.
			 */
			const Int32 MAX_HS_READS = 10;

			Int64 remPoints = 0;
			UInt64 currIndex = 0;
			Int32 pointCount = 0;

			// Check for valid array for result points and the requested points.
			if ( ValueMatrix.LongLength == 0 )
				return -1;

			// Assume that the requested points are in our arrya of read points.
			pointCount = PointList.Length;

			// Loop through the requested points and attempt to retrieve each one.
			for ( int cycle = 0; cycle < pointCount; cycle++ )
			{
				// If not already busy reading this point (due to duplicate requests),
				// add it to the list of points to read.
				if ( pointCount > 0 && ( ValueMatrix[cycle].PointId == null || 
					ValueMatrix[cycle].PointId.Trim().Length == 0 ) )
				{
					ValueMatrix[cycle].PointId = PointList[cycle];
					ValueMatrix[cycle].Key = 0;
					ValueMatrix[cycle].LastMillis = 0;
					ValueMatrix[cycle].LastSecs = 0;
					ValueMatrix[cycle].Status = (UInt16)T_HSPointStatus.Unused;
				}
				
				// Define the data structure of the data point/values as an empty substructure.
				ValueMatrix[cycle].DataPointStruct = new T_HSDataPointValue[32];
				ValueMatrix[cycle].Size = 0;
				ValueMatrix[cycle].Error = 0;
			}

			// Determine the number of data points to be read by each thread.
			remPoints = pointCount / MAX_HS_READS;
			long remainder = pointCount % MAX_HS_READS;

			// Allocate a thread info structure for each thread to be run to read data.
			T_HSThreadInfo[] threadInfo = new T_HSThreadInfo[MAX_HS_READS];
			int threadNum = 0;

			// Allocate a thread array to shadow the thread information structures just allocated.
			Thread[] threads = new Thread[MAX_HS_READS];

			// Initialize each thread information structure and start a thread for it.  As each thread
			// is being set up and released, store information about the thread number, location in the process
			// into each thread information structure.  Each thread is periodically examining the
			// data structure that is returned by this call, in essence also splitting the result load
			// for the values in this read while retrieving their values.
			while ( currIndex < (UInt64)pointCount )
			{
				// Fill the thread information structure with information to identify what
				// range of points (relative to this thread) will be acted upon.
				threadInfo[threadNum] = new T_HSThreadInfo();
				threadInfo[threadNum].startPointRange = (Int32)currIndex;
				threadInfo[threadNum].endPointRange = threadInfo[threadNum].startPointRange + (Int32)remPoints - 1;

				// Distribute the remainder points as evenly as possible by adusting 
				// the end-point value and adjusting the remainder count appropriately.
				if ( remainder > 0 )
				{
					threadInfo[threadNum].endPointRange += 1;
					remainder -= 1;
				}

				// The data structure that holds all of the results is the same for all threads, but 
				// each thread updates its individual read points as they determine their
				// read status. 
				threadInfo[threadNum].dataMatrix = ValueMatrix;

				// Periodically, the last index for each thread must be computed to start
				// a subsequent thread with a start index that will not overlap the
				// index of any other thread, thus causing the potential for duplicate
				// read requests.
				currIndex = unchecked((UInt64)(threadInfo[threadNum].endPointRange + 1));

				// Determine what parameters to use for all reads made by each thread, and set them
				// into the thread information structure.
				threadInfo[threadNum].startSecs = StartTime;
				threadInfo[threadNum].startMillis = StartMillis;
				threadInfo[threadNum].endSecs = EndTime;
				threadInfo[threadNum].endMillis = EndMillis;
				threadInfo[threadNum].readMethod = ReadMethod;
				threadInfo[threadNum].periodSecs = PeriodSecs;
				threadInfo[threadNum].periodMillis = PeriodMillis;

				// Create and start a read history thread for this range of points.
				threads[threadNum] = new Thread( ReadHSHistListThread );
				threads[threadNum].Name = "ReadHSHistListThread" + threadNum;
				threads[threadNum].IsBackground = true;
				threads[threadNum].Start( (Object)threadInfo[threadNum] );
				threadInfo[threadNum].number = threadNum++;
			}

			// Wait until all threads have completed, then report whether
			// any point could be read.
			while ( true )
			{
				currIndex = 0;
				for ( ; currIndex < MAX_HS_READS; currIndex++ )
				{
					if ( ( threads[currIndex] != null && threads[currIndex].IsAlive ) )
						break;
				}
				if ( currIndex == MAX_HS_READS )
				{
					for ( int point = 0; point < pointCount; point++ )
					{
						if ( ValueMatrix[point].Status != (UInt16)T_HSPointStatus.Failed )
							return 0;
					}
					return 10;
				}
				Thread.Sleep( 50 );
			}
		}

		/// <summary>
		/// This method is one used as a thread that sequentially retrieves all of the values for a sequential 
		/// chunk of points provided to the DNAGetHSHistValueAllMatrixUTC method.  A new read request is only
		/// made for points whose read has not been started yet; other points continue with their existing key.
		/// </summary>
		/// <param name="input">The address to a T_HSThreadInfo structure that identifies 
		/// the range of points for which this reader will read information, as well as the
		/// parameters for each read.</param>
		/// <remarks>This method is private to this class, and is only called within the 
		/// DNAGetHSHistValueAllMatrixUTC method.</remarks>
		private static void ReadHSHistListThread( Object input )
		{
			if ( input == null )
				return;

			Int32 numPoints = 0;
			Int32 success = 0;
			T_HSThreadInfo inParams = (T_HSThreadInfo)input;
			Int32 numberOfActiveThreads = -1;
			Int32 pointErrors = -1;
			UInt16 readMethod = 0;

			numberOfActiveThreads = 0;
			pointErrors = 0;
			numPoints = inParams.endPointRange - inParams.startPointRange + 1;

			// Assume all of the points are already in the matrix
			T_HSDataPointValueList[] dataMatrix = inParams.dataMatrix;

			// Set the read mode in a local variable based on our thread caller.
			readMethod = inParams.readMethod;

			// Start a loop to read each point from the starting position in the thread information
			// structure to the ending position in the thread information structure.
			UInt32 pointTag = 0;
			for ( int cycle = 0; cycle < numPoints; cycle++ )
			{
				// Set the current read index based on the start position of from the thread information block
				// and the cycle position in increments of 1, defining the next point to read.
				int index = inParams.startPointRange + cycle;

				// Each point starts from a clean result, so one point's end or failure does not
				// stop the next point's read.
				success = 0;

				// Check that the index is within the array of points to process... if not, end this thread;
				// the initiating thread waits until all threads are finished.
				if ( index >= dataMatrix.LongLength )
					break;
				
				// Do an initial check to see if a point has already been initialized in
				// the current array, and use the read key from the previous initialization.
				if ( dataMatrix[index].Status == (UInt16)T_HSPointStatus.Unused )
				{
					switch ( readMethod )
					{
						// For raw history reads, call this version.
						case 0:
							success = DnaGetHSHistRawUTC( dataMatrix[index].PointId, (UInt32)inParams.startSecs, 
								inParams.startMillis, (UInt32)inParams.endSecs, inParams.endMillis, out pointTag );
							dataMatrix[index].Key = pointTag;
							break;

						// For average reads sampled at a period, call this version.
						case 1:
							success = DnaGetHSHistAvgUTC( dataMatrix[index].PointId, (Int32)inParams.startSecs, 
								inParams.startMillis, (Int32)inParams.endSecs, inParams.endMillis, 
								(Int32)inParams.periodSecs, inParams.periodMillis, out pointTag );
							dataMatrix[index].Key = pointTag;
							break;

						// For snapshot reads sampled at a period, call this version.
						case 2:
							success = DnaGetHSHistSnapUTC( dataMatrix[index].PointId, (Int32)inParams.startSecs, 
								inParams.startMillis, (Int32)inParams.endSecs, inParams.endMillis, 
								(Int32)inParams.periodSecs, inParams.periodMillis, out pointTag );
							dataMatrix[index].Key = pointTag;
							break;

						// For minimum reads sampled at a period, call this version.
						case 3:
							success = DnaGetHSHistMinUTC( dataMatrix[index].PointId, (Int32)inParams.startSecs, 
								inParams.startMillis, (Int32)inParams.endSecs, inParams.endMillis, 
								(Int32)inParams.periodSecs, inParams.periodMillis, out pointTag );
							dataMatrix[index].Key = pointTag;
							break;

						// For maximum reads sampled at a period, call this version.
						case 4:
							success = DnaGetHSHistMaxUTC( dataMatrix[index].PointId, (Int32)inParams.startSecs, 
								inParams.startMillis, (Int32)inParams.endSecs, inParams.endMillis, 
								(Int32)inParams.periodSecs, inParams.periodMillis, out pointTag );
							dataMatrix[index].Key = pointTag;
							break;

						// For interpolated reads sampled at a period, call this version.
						case 16:
							success = DnaGetHSHistInterpUTC( dataMatrix[index].PointId, (Int32)inParams.startSecs, 
								inParams.startMillis, (Int32)inParams.endSecs, inParams.endMillis, 
								(Int32)inParams.periodSecs, inParams.periodMillis, out pointTag );
							dataMatrix[index].Key = pointTag;
							break;

						// For total history reads sampled at a period, call this version.
						case 8:
							success = DnaGetHSHistTotalUTC( dataMatrix[index].PointId, (Int32)inParams.startSecs, 
								inParams.startMillis, (Int32)inParams.endSecs, inParams.endMillis, 
								(Int32)inParams.periodSecs, inParams.periodMillis, out pointTag );
							dataMatrix[index].Key = pointTag;
							break;

						// Direct history file reads are not requested here.
						case 5:
							break;

						case 6:
							break;

						case 7:
							break;
					}
					if ( success == 0 )
						dataMatrix[index].Status = (UInt16)T_HSPointStatus.Success;
					else
					{
						dataMatrix[index].Error = success;
						dataMatrix[index].Status = (UInt16)T_HSPointStatus.Failed;
					}
				}

				// Continue this loop as long as each subsequent point has data and we are within
				// the range of requested points read per point.
				T_HSDataPointValue dataValue;
				dataValue.Value = 0.0;
				dataValue.Seconds = 0;
				dataValue.Millis = 0;
				dataValue.Status = "";
				for ( ; success == 0 && ( dataMatrix[index].Status != (UInt16)T_HSPointStatus.Failed && 
							dataMatrix[index].Size < 32 ); )
				{
					T_HSDataPointValue currentValue;
					currentValue.Value = 0.0;
					currentValue.Seconds = 0;
					currentValue.Millis = 0;
					currentValue.Status = "";
					Int32 currentSecs = 0;
					StringBuilder status = new StringBuilder(12);
					success = DnaGetNextHSHistUTC( (UInt32)dataMatrix[index].Key, out currentValue.Value,
						out currentSecs, out currentValue.Millis, status, (UInt16)(status.Capacity + 1) );
					currentValue.Seconds = currentSecs;
					currentValue.Status = status.ToString();

					//  A non-zero result either restarts the read or ends it.
					if ( success != 0 )
					{
						// Before any value is read, the restart goes from the last value of an
						// earlier call, or else from the requested start.
						if ( dataValue.Seconds == 0 )
						{
							dataValue.Seconds = dataMatrix[index].LastSecs > 0 ? dataMatrix[index].LastSecs : inParams.startSecs;
							dataValue.Millis = dataMatrix[index].LastSecs > 0 ? dataMatrix[index].LastMillis : inParams.startMillis;
						}
						
						// On this code, restart the read from the time of the last value
						// read up to the requested end time. The end of data (-77) ends the read.
						if ( success == 31 )
						{
							History.DNACancelHistRequest( (UInt32)dataMatrix[index].Key );
							success = DnaGetHSHistRawUTC( dataMatrix[index].PointId, (UInt32)dataValue.Seconds, dataValue.Millis,
								(UInt32)inParams.endSecs, inParams.endMillis, out pointTag );
							dataMatrix[index].Key = pointTag;
							UInt32 rawTag = pointTag;
							switch ( readMethod )
							{
								// Direct history file reads are not restarted here.
								case 5:
									break;
								case 6:
									break;
								case 7:
									break;
								case 0:
									success = DnaGetHSHistRawUTC( dataMatrix[index].PointId, (UInt32)dataValue.Seconds, 
										dataValue.Millis, (UInt32)inParams.endSecs, inParams.endMillis, out pointTag );
									dataMatrix[index].Key = pointTag;
									break;

								// If we are not looking for raw data, restart reads appropriately.
								case 1:
									success = DnaGetHSHistAvgUTC( dataMatrix[index].PointId, (Int32)dataValue.Seconds, 
										dataValue.Millis, (Int32)inParams.endSecs, inParams.endMillis, 
										(Int32)inParams.periodSecs, inParams.periodMillis, out pointTag );
									dataMatrix[index].Key = pointTag;
									break;
								case 2:
									success = DnaGetHSHistSnapUTC( dataMatrix[index].PointId, (Int32)dataValue.Seconds, 
										dataValue.Millis, (Int32)inParams.endSecs, inParams.endMillis, 
										(Int32)inParams.periodSecs, inParams.periodMillis, out pointTag );
									dataMatrix[index].Key = pointTag;
									break;
								case 3:
									success = DnaGetHSHistMinUTC( dataMatrix[index].PointId, (Int32)dataValue.Seconds, 
										dataValue.Millis, (Int32)inParams.endSecs, inParams.endMillis, 
										(Int32)inParams.periodSecs, inParams.periodMillis, out pointTag );
									dataMatrix[index].Key = pointTag;
									break;
								case 4:
									success = DnaGetHSHistMaxUTC( dataMatrix[index].PointId, (Int32)dataValue.Seconds, 
										dataValue.Millis, (Int32)inParams.endSecs, inParams.endMillis, 
										(Int32)inParams.periodSecs, inParams.periodMillis, out pointTag );
									dataMatrix[index].Key = pointTag;
									break;
								case 16:
									success = DnaGetHSHistInterpUTC( dataMatrix[index].PointId, 
										(Int32)dataValue.Seconds, 
										dataValue.Millis, (Int32)inParams.endSecs, inParams.endMillis, 
										(Int32)inParams.periodSecs, inParams.periodMillis, out pointTag );
									dataMatrix[index].Key = pointTag;
									break;
								case 8:
									success = DnaGetHSHistTotalUTC( dataMatrix[index].PointId, 
										(Int32)dataValue.Seconds, dataValue.Millis, (Int32)inParams.endSecs, 
										inParams.endMillis, (Int32)inParams.periodSecs, 
										inParams.periodMillis, out pointTag );
									dataMatrix[index].Key = pointTag;
									break;
							}
							// The raw request opened above is released when the read method
							// opened its own in its place.
							if ( dataMatrix[index].Key != rawTag )
								History.DNACancelHistRequest( rawTag );
							continue;
						}

						// Any other result ends the read of this point as a failure.
						else 
						{
							dataMatrix[index].Error = success;
							dataMatrix[index].Status = (UInt16)T_HSPointStatus.Failed;
						}
					}

					// Process successful reads to update all status values.
					else
					{
						// Load in the new read data value.
						dataMatrix[index].DataPointStruct[dataMatrix[index].Size] = currentValue; ;
						dataMatrix[index].Error = 0;

						// Ensure that both data elements are updated consistently.
						dataMatrix[index].Size += 1;
						dataValue = currentValue;
						numberOfActiveThreads += 1;
					}
				}

				// Assign the time of the last good value, or of a restart, into
				// the global status structure.
				if ( dataMatrix[index].Status == (UInt16)T_HSPointStatus.Success && dataValue.Seconds > 0 )
				{
					dataMatrix[index].LastSecs = dataValue.Seconds;
					dataMatrix[index].LastMillis = (UInt16)dataValue.Millis;
				}

				// A normal end of the read is not counted as a point error.
				if ( success == 0 || success == 31 || success == -77 || success == 10 )
					continue;

				// Otherwise, count a point error.
				else
					pointErrors += 1;
			}
		}

		#endregion

		#region " DNACancelHSHistValueAllMatrix "

		/// <summary>
		/// This method should be called to cancel the keyed retrieval of all values initiated by a prior call to 
		/// DNAGetHSHistValueAllMatrixUTC.  It allow the caller to cancel the request before all history is finally read.
		/// </summary>
		/// <param name="ValueMatrix">An array the caller must provide that results from a prior call to 
		/// DNAGetHSHistValueAllMatrixUTC, and which the method uses to cancel prior requests.</param>
		/// <returns>Always 0.</returns>
		public static int DNACancelHSHistValueAllMatrix( T_HSDataPointValueList[] ValueMatrix )
		{
			Int32 numPoints = 0;

			numPoints = (Int32)ValueMatrix.LongLength;
			for ( int point = 0; point < numPoints; point++ )
			{
				if ( ValueMatrix[point].Status != (UInt16)T_HSPointStatus.Unused )
				{
					History.DNACancelHistRequest( (UInt32)ValueMatrix[point].Key );
					ValueMatrix[point].Status = (UInt16)T_HSPointStatus.Failed;
					ValueMatrix[point].Key = 0;
				}
			}
			return 0;
		}

		#endregion

		#endregion
    }
}
