/* Stand-in for the eDNA client's utility, playback and proxy calls (Utility.cs, Playback.cs,
 * Proxy.cs): time conversions, status text, timed values from the model's history samples, and
 * the client's settings. Proxy switches are recorded; no connection is opened. */
#define _GNU_SOURCE
#include "edna.h"
#include <stdio.h>
#include <string.h>
#include <strings.h>
#include <time.h>

static int gmt_bias_set, dst_bias_set;
static int32_t gmt_bias, dst_bias;
static struct { int active, time, start, interval, frame, step, continuous; } playback;
static struct { int set, port; char address[64], extension[64]; } proxy;

EXPORT int DnaClientGetUserid(char *user, int len)
{
    enter();
    int rc = M.clientuser[0] ? DNACLIENT_OK : -3;
    put(user, len, M.clientuser);
    leave();
    return rc;
}

EXPORT int DnaClientSetUserid(const char *user)
{
    enter();
    put(M.clientuser, sizeof M.clientuser, user);
    leave();
    return 0;
}

EXPORT void DnaClientStop(void)
{
}

EXPORT void UTCToStringTime(int32_t time, char *buf, uint16_t len)
{
    char text[64];
    format_time(time, text, sizeof text);
    put(buf, len, text);
}

EXPORT void UCTToStringTime(int32_t time, char *buf, uint16_t len) { UTCToStringTime(time, buf, len); }

EXPORT void HSUTCToStringTime(int32_t time, int32_t ms, char *buf, uint16_t len)
{
    char text[64];
    format_time(time, text, sizeof text);
    snprintf(text + strlen(text), sizeof text - strlen(text), ".%03d", ms);
    put(buf, len, text);
}

/* Granularity 0 to 3: seconds, milliseconds, microseconds, nanoseconds. */
EXPORT void UHSUTCToStringTime(int32_t time, uint32_t nanos, char *buf, uint16_t len, int granularity)
{
    static const int digits[] = { 0, 3, 6, 9 }, divisors[] = { 1, 1000000, 1000, 1 };
    char text[64];
    format_time(time, text, sizeof text);
    if (granularity > 0 && granularity < 4)
        snprintf(text + strlen(text), sizeof text - strlen(text), ".%0*u", digits[granularity], nanos / (uint32_t)divisors[granularity]);
    put(buf, len, text);
}

EXPORT int StringToUTCTimeEx(const char *text)
{
    int32_t secs;
    return parse_time(text, &secs, NULL) ? -1 : secs;
}

EXPORT int StringToUTCTime(const char *text) { return StringToUTCTimeEx(text); }

EXPORT int StringToHSUTCTimeEx(const char *text, int32_t *time, uint16_t *ms)
{
    uint32_t nanos;
    if (parse_time(text, time, &nanos)) return -1;
    *ms = (uint16_t)(nanos / 1000000);
    return 0;
}

EXPORT int StringToHSUTCTime(const char *text, int32_t *time, uint16_t *ms) { return StringToHSUTCTimeEx(text, time, ms); }

EXPORT int StringToUHSUTCTime(const char *text, int32_t *time, uint32_t *nanos) { return parse_time(text, time, nanos); }

EXPORT int StringToPeriod(const char *text)
{
    int32_t secs;
    return parse_period(text, &secs, NULL) ? -1 : secs;
}

EXPORT int StringToHSPeriod(const char *text, int32_t *period, uint16_t *ms)
{
    uint32_t nanos;
    if (parse_period(text, period, &nanos)) return -1;
    *ms = (uint16_t)(nanos / 1000000);
    return 0;
}

EXPORT int StringToUHSPeriod(const char *text, int32_t *period, uint32_t *nanos) { return parse_period(text, period, nanos); }

/* The period in milliseconds. */
EXPORT int HSStringToPeriod(const char *text)
{
    int32_t secs;
    uint32_t nanos;
    return parse_period(text, &secs, &nanos) ? -1 : secs * 1000 + (int)(nanos / 1000000);
}

EXPORT int DoesIdExist(const char *id)
{
    enter();
    int found = find_point(id) != NULL;
    leave();
    return found;
}

EXPORT int DoesExtendedIdExist(const char *service, const char *extid)
{
    int found = 0;
    enter();
    size_t n = strlen(service ? service : "");
    for (int i = 0; i < M.npoints && !found; i++)
        found = !strncasecmp(M.points[i].id, service, n) && M.points[i].id[n] == '.' && !strcasecmp(M.points[i].extid, extid);
    leave();
    return found;
}

EXPORT void DNAFillStatus(uint16_t status, char *buf, uint16_t len, const char *service)
{
    enter();
    status_text(status, service, buf, len);
    leave();
}

/* Called first with no arrays for the count and the longest text (terminator counted). */
EXPORT void DnaGetCustomStatusMap(const char *service, uint16_t *values, char **texts, int32_t *maxLen, int32_t *count)
{
    int n = 0, longest = 0;
    enter();
    for (int i = 0; i < M.nstatusmaps; i++) {
        if (strcasecmp(M.statusmaps[i].service, service ? service : ""))
            continue;
        if (values && texts && n < *count) {
            values[n] = M.statusmaps[i].code;
            put(texts[n], *maxLen, M.statusmaps[i].text);
        }
        if ((int)strlen(M.statusmaps[i].text) + 1 > longest)
            longest = (int)strlen(M.statusmaps[i].text) + 1;
        n++;
    }
    leave();
    if (!values || !texts) {
        *count = n;
        *maxLen = longest;
    } else if (n < *count) {
        *count = n;
    }
}

/* Alarms show white on red, unreliable values black on yellow, the rest black on white. */
EXPORT void DnaFillRowColors2(const char *service, uint16_t status, uint32_t *foreground, uint32_t *background)
{
    (void)service;
    int digital = (status & RTSTAT_TYPE_MASK) == RTSTAT_DIGITAL_IN || (status & RTSTAT_TYPE_MASK) == RTSTAT_DIGITAL_OUT;
    uint16_t alarms = (digital ? DIGITAL_ALARM_MASK : ANALOG_ALARM_MASK) & ~(RTSTAT_UNRELIABLE | RTSTAT_OOR);
    if (status & alarms) {
        *foreground = 0xFFFFFF;
        *background = 0x0000FF;
    } else if (status & (RTSTAT_UNRELIABLE | RTSTAT_OOR)) {
        *foreground = 0x000000;
        *background = 0x00FFFF;
    } else {
        *foreground = 0x000000;
        *background = 0xFFFFFF;
    }
}

/* The value at the time in *time (now when 0) from the point's history samples: method 2 snaps
 * to the last sample at or before it, method 16 interpolates between the samples around it. */
EXPORT int DnaGetTimedValue(const char *point, double *value, char *valueStr, uint16_t lenValue, int32_t *when,
    char *timeStr, uint16_t lenTime, uint16_t *status, char *statusStr, uint16_t lenStatus, uint16_t method)
{
    char text[64];
    int32_t at = *when ? *when : (int32_t)time(NULL);
    enter();
    point_t *p = find_point(point);
    if (!p) { leave(); return DNACLIENT_NONAME; }
    int i = 0;
    while (i < p->nsamples && p->samples[i].secs <= at)
        i++;
    if (i == 0 || (method != 2 && method != 16)) { leave(); return method != 2 && method != 16 ? DNACLIENT_FAILED : 12; }
    sample_t *before = &p->samples[i - 1];
    *value = before->value;
    *status = before->status;
    *when = before->secs;
    if (method == 16 && i < p->nsamples && before->secs < at) {
        sample_t *after = &p->samples[i];
        double span = (after->secs - before->secs) + (after->ms - before->ms) / 1000.0;
        *value = before->value + (after->value - before->value) * ((at - before->secs) - before->ms / 1000.0) / span;
        *when = at;
    }
    snprintf(text, sizeof text, "%.3f", *value); put(valueStr, lenValue, text);
    format_time(*when, text, sizeof text); put(timeStr, lenTime, text);
    char service[64];
    service_of(p->id, service, sizeof service);
    status_text(*status, service, statusStr, lenStatus);
    leave();
    return 0;
}

/* Regional settings are not supported: times are always "MM/dd/yyyy HH:mm:ss". */
EXPORT int SetUseRegionalSettings(int on) { return on ? DNACLIENT_FAILED : 0; }

EXPORT int IsUseRegionalSettings(void) { return 0; }

/* 0: month, day, year. */
EXPORT int GetRegionalDateOrder(void) { return 0; }

/* Biases in minutes, UTC less local time, as this machine's time zone gives them unless set. */
static struct tm local_now(void)
{
    time_t now = time(NULL);
    struct tm tm;
    localtime_r(&now, &tm);
    return tm;
}

EXPORT int DnaClientGetGmtTimeBias(int32_t *bias)
{
    struct tm tm = local_now();
    enter();
    *bias = gmt_bias_set ? gmt_bias : (int32_t)(-(tm.tm_gmtoff / 60) + (tm.tm_isdst > 0 ? 60 : 0));
    leave();
    return 0;
}

EXPORT int DnaClientGetGmtDstBias(int32_t *bias)
{
    struct tm tm = local_now();
    enter();
    *bias = dst_bias_set ? dst_bias : (tm.tm_isdst > 0 ? -60 : 0);
    leave();
    return 0;
}

EXPORT void DnaClientSetGmtTimeBias(int32_t bias) { enter(); gmt_bias = bias; gmt_bias_set = 1; leave(); }

EXPORT void DnaClientSetGmtDstBias(int32_t bias) { enter(); dst_bias = bias; dst_bias_set = 1; leave(); }

EXPORT void DnaClientResetGmtTimeBiasToLocalTime(void) { enter(); gmt_bias_set = dst_bias_set = 0; leave(); }

EXPORT int InitPlayBack(int start, int interval, int frame)
{
    enter();
    playback.active = 1;
    playback.time = playback.start = start;
    playback.interval = interval;
    playback.frame = frame;
    playback.step = 1;
    playback.continuous = 0;
    leave();
    return 0;
}

EXPORT int SetPlayMode(int step, int continuous)
{
    enter();
    int rc = playback.active ? 0 : DNACLIENT_UNINITED;
    if (!rc) {
        playback.step = step;
        playback.continuous = continuous;
    }
    leave();
    return rc;
}

/* Mode 1 while playing back, 0 once stopped. */
EXPORT int CurPlayBackStat(int *time, int *start, int *interval, int *frame, int *step, int *continuous, int *mode)
{
    enter();
    *time = playback.time;
    *start = playback.start;
    *interval = playback.interval;
    *frame = playback.frame;
    *step = playback.step;
    *continuous = playback.continuous;
    *mode = playback.active;
    leave();
    return 0;
}

EXPORT int StopPlayBack(void)
{
    enter();
    int rc = playback.active ? 0 : DNACLIENT_UNINITED;
    playback.active = 0;
    leave();
    return rc;
}

EXPORT int DnaSwitchToProxyExt(const char *address, int port, const char *extension)
{
    enter();
    proxy.set = 1;
    proxy.port = port;
    put(proxy.address, sizeof proxy.address, address);
    put(proxy.extension, sizeof proxy.extension, extension);
    leave();
    return 0;
}

EXPORT int DnaSwitchToProxy(const char *address, int port) { return DnaSwitchToProxyExt(address, port, ""); }

EXPORT int DnaSwitchFromProxy(void)
{
    enter();
    int rc = proxy.set ? 0 : DNACLIENT_FAILED;
    proxy.set = 0;
    leave();
    return rc;
}

EXPORT int DnaIsProxySet(void)
{
    enter();
    int set = proxy.set;
    leave();
    return set;
}
