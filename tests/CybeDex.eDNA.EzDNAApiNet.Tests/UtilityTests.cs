using System;
using System.Globalization;
using System.Threading;
using Xunit;

namespace CybeDex.eDNA.EzDNAApiNet.Tests
{
    public class UtilityTests
    {
        public UtilityTests()
        {
            // xUnit builds a new instance for each test, so each test rewrites this data and
            // starts from the same two samples (value 10 at 1717236000 and value 20 at 1717236100)
            // and the same client user.
            StandIn.Load(StandIn.Site,
                "point|PLANT.PROCESS.TT101|A|71.25|1717236000|3|degC|Reactor temperature|PLANT.PROCESS.TT101|TT-101",
                "sample|PLANT.PROCESS.TT101|1717236000|10|3",
                "sample|PLANT.PROCESS.TT101|1717236100|20|67",
                "statusmap|PLANT.PROCESS|5|Calibrating",
                "clientuser|operator");
        }

        [Fact]
        public void TimeConversionAndFormatting()
        {
            // 1717236000 is 2024-06-01 10:00:00 UTC in seconds since 1970. The expected local time
            // and text are derived from the machine's zone, so the test passes in any zone.
            DateTime local = new DateTime(2024, 6, 1, 10, 0, 0, DateTimeKind.Utc).ToLocalTime();
            Assert.Equal(1717236000, Utility.GetUTCTime(local));
            Assert.Equal(local, Utility.GetDateTime(1717236000));

            string text = local.ToString("MM/dd/yyyy HH:mm:ss", CultureInfo.InvariantCulture);
            Assert.Equal(text, Utility.UTCToString(1717236000));
            Assert.Equal(1717236000, Utility.StringToUTCTimeEx(text));
            // The millisecond form adds three digits, so 250 gives ".250".
            Assert.Equal(text + ".250", Utility.HSUTCToStringTime(1717236000, 250));
            // The fraction argument is in nanoseconds: 250000 ns at microsecond granularity is 250
            // µs, which is printed as ".000250". Without a granularity, as on the next line, no
            // fraction is printed.
            Assert.Equal(text + ".000250", Utility.UHSUTCToStringTime(1717236000, 250000, FractionalSecondsGranularity.Microseconds));
            Assert.Equal(text, Utility.UHSUTCToStringTime(1717236000, 250000));

            Assert.Equal(0, Utility.StringToHSUTCTimeEx(text + ".250", out int seconds, out ushort milliseconds));
            Assert.Equal((1717236000, (ushort)250), (seconds, milliseconds));
            // Nine fractional digits are read as nanoseconds, so ".000000007" gives 7.
            Assert.Equal(0, Utility.StringToUHSUTCTime(text + ".000000007", out seconds, out uint nanoseconds));
            Assert.Equal(7u, nanoseconds);

            // The day prefix counts as 24 hours: 1 day plus 2 hours is 26 × 3600 = 93600 seconds.
            // The next line shows that an hour field above 23 is also accepted (30 × 3600).
            Assert.Equal(93600, Utility.StringToPeriod("1.02:00:00"));
            Assert.Equal(30 * 3600, Utility.StringToPeriod("30:00:00"));
            // The HS form returns whole seconds and the leftover milliseconds separately (1 and
            // 500), while HSStringToPeriod folds them into one count of milliseconds (1500).
            Assert.Equal(0, Utility.StringToHSPeriod("00:00:01.500", out int period, out milliseconds));
            Assert.Equal((1, (ushort)500), (period, milliseconds));
            Assert.Equal(1500, Utility.HSStringToPeriod("00:00:01.500"));
            Assert.Equal(-1, Utility.StringToUTCTimeEx("not a time"));
        }

        [Fact]
        public void FormatTimeToDateTimeRestoresTheCultureWhenTheParseFails()
        {
            CultureInfo original = Thread.CurrentThread.CurrentCulture;
            // Under de-DE a plain culture parse would read the day before the month. The expected
            // June 1 result shows that the fixed MM/dd/yyyy layout is used whatever the current
            // culture.
            Thread.CurrentThread.CurrentCulture = CultureInfo.CreateSpecificCulture("de-DE");
            try
            {
                Assert.Equal(DateTime.MinValue, History.FormatTimeToDateTime("13/45/2024 99:00:00"));
                // A failed parse must leave the thread culture as it found it, not stuck on a
                // temporary parse culture.
                Assert.Equal("de-DE", Thread.CurrentThread.CurrentCulture.Name);
                Assert.Equal(new DateTime(2024, 6, 1, 10, 0, 0), History.FormatTimeToDateTime("06/01/2024 10:00:00"));
            }
            finally
            {
                // The thread culture is restored so the culture change cannot leak into later
                // tests on this thread.
                Thread.CurrentThread.CurrentCulture = original;
            }
        }

        [Fact]
        public void StatusTextTimedValueExistenceUserAndSettings()
        {
            Assert.Equal("OK", Utility.DNAFillStatus("PLANT.PROCESS", 3));
            Assert.Equal("UNRELIABLE HIGH UNACK", Utility.DNAFillStatus("PLANT.PROCESS", 1 | 4 | 64 | 1024));
            Assert.Equal("SET", Utility.DNAFillStatus("PLANT.PROCESS", 4096 | 1 | 64));
            // Code 5 matches the statusmap record for PLANT.PROCESS, so the custom text replaces
            // the built-in status words.
            Assert.Equal("Calibrating", Utility.DNAFillStatus("PLANT.PROCESS", 5));

            Utility.DnaGetCustomStatusMap("PLANT.PROCESS", out ushort[] codes, out string[] texts);
            Assert.Equal(new ushort[] { 5 }, codes);
            Assert.Equal(new[] { "Calibrating" }, texts);
            Utility.DnaGetCustomStatusMap("PLANT.OTHER", out codes, out texts);
            // A site with no custom map gives null arrays rather than empty ones.
            Assert.Null(codes);

            int time = 1717236050;
            Assert.Equal(0, Utility.DnaGetTimedValue("PLANT.PROCESS.TT101", out double value, out string valueString, out time, out _, out ushort status, out string statusString, Utility.TimedValueMethod.Snap));
            // Snap returns the earlier sample with its own time and status, not the requested time
            // 1717236050.
            Assert.Equal((10.0, 1717236000, (ushort)3), (value, time, status));
            time = 1717236050;
            Assert.Equal(0, Utility.DnaGetTimedValue("PLANT.PROCESS.TT101", out value, out valueString, out time, out _, out _, out _, Utility.TimedValueMethod.Interp));
            // Interpolation is linear: 10 + (20 − 10) × 50 / 100 = 15, which is formatted with
            // three decimals at the requested time.
            Assert.Equal((15.0, "15.000", 1717236050), (value, valueString, time));
            time = 1717235000;
            // A time before the first sample fails with a nonzero code and an empty value string.
            Assert.NotEqual(0, Utility.DnaGetTimedValue("PLANT.PROCESS.TT101", out value, out valueString, out time, out _, out _, out _, Utility.TimedValueMethod.Snap));
            Assert.Equal("", valueString);

            Assert.True(Utility.DoesIdExist("PLANT.PROCESS.TT101"));
            Assert.False(Utility.DoesIdExist("PLANT.PROCESS.NONE"));
            // Extended IDs are looked up within a site, so the same TT-101 under another site is
            // not found.
            Assert.True(Utility.DoesExtendedIdExist("PLANT.PROCESS", "TT-101"));
            Assert.False(Utility.DoesExtendedIdExist("PLANT.OTHER", "TT-101"));

            Assert.Equal(DNAClientReturnStatus.DNACLIENT_OK, Utility.DnaClientGetUserid(out string user));
            Assert.Equal("operator", user);
            Assert.Equal(0, Utility.DnaClientSetUserid("engineer"));
            Utility.DnaClientGetUserid(out user);
            Assert.Equal("engineer", user);

            Assert.False(Utility.IsUseRegionalSettings());
            // Turning on regional settings is refused here (nonzero return).
            Assert.NotEqual(0, Utility.SetUseRegionalSettings(true));

            Utility.DNAClientSetGmtTimeBias(-120);
            Utility.DNAClientGetGmtTimeBias(out int bias);
            Assert.Equal(-120, bias);
            Utility.DNAClientResetGmtTimeBiasToLocalTime();
            Utility.DNAClientGetGmtTimeBias(out bias);
            // Resetting gives minus the local UTC offset in minutes. For example, UTC+2 gives
            // −120.
            Assert.Equal(-(int)TimeZoneInfo.Local.GetUtcOffset(DateTime.Now).TotalMinutes, bias);
        }

        [Fact]
        public void PlaybackKeepsAndReportsItsState()
        {
            int time = 0, start = 0, interval = 0, frame = 0, step = 0, continuous = 0, mode = 0;

            Assert.Equal(0, Playback.InitPlayBack(1717236000, 60, 3600));
            Assert.Equal(0, Playback.SetPlayMode(5, 1));
            Assert.Equal(0, Playback.CurPlayBackStat(ref time, ref start, ref interval, ref frame, ref step, ref continuous, ref mode));
            // The tuple shows the mapping: InitPlayBack takes start, interval and frame in that
            // order, SetPlayMode sets step and continuous, and init leaves mode at 1.
            Assert.Equal((1717236000, 60, 3600, 5, 1, 1), (start, interval, frame, step, continuous, mode));

            Assert.Equal(0, Playback.StopPlayBack());
            Playback.CurPlayBackStat(ref time, ref start, ref interval, ref frame, ref step, ref continuous, ref mode);
            Assert.Equal(0, mode);
            // Once playback is stopped, the play mode can no longer be changed.
            Assert.NotEqual(0, Playback.SetPlayMode(1, 0));
        }

        [Fact]
        public void ProxySwitchIsRecorded()
        {
            Assert.Equal(0, Proxy.DNASwitchToProxy("127.0.0.1", 5000));
            Assert.Equal(1, Proxy.DNAIsProxySet());
            Assert.Equal(0, Proxy.DNASwitchFromProxy());
            Assert.Equal(0, Proxy.DNAIsProxySet());
            Assert.Equal(0, Proxy.DnaSwitchToProxyExt("127.0.0.1", 5000, "ext"));
            Assert.Equal(1, Proxy.DNAIsProxySet());
            Proxy.DNASwitchFromProxy();
        }
    }
}
