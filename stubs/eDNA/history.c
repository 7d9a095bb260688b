/* Stand-in for the eDNA client's history calls (History.cs, HighSpeedHistory.cs, HistoryMX.cs):
 * reads open a request on a key, computed from the model's history samples, and the next-record
 * calls give its records, then END_OF_HISTORY; writes change the samples. */
#include "edna.h"
#include <math.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>

/* eDNAHistoryEnum and eDNAHistoryReturnStatus */
enum { RAW = 0, AVG = 1, SNAP = 2, MIN = 3, MAX = 4, TOTAL = 8, INTERP = 16, ALLSTATS = 100 };
#define END_OF_HISTORY 10
#define NOT_HISTORY_POINT 11
#define NO_HISTORY_FOR_TIME 12
#define HIST_INVALID_REQ_DATA 13
#define HIST_TIME_CONFLICT 36

typedef struct {
    double t, value;
    uint16_t status;
} rec_t;

/* All statistics of one period: snap, average, maximum, minimum, interpolated. */
typedef struct {
    rec_t stat[5];
    double stddev;
} allrec_t;

typedef struct {
    int used;
    char kind;
    int all;
    rec_t *recs;
    allrec_t *allrecs;
    int n, next;
} request_t;

static request_t *requests;
static int nrequests;

typedef struct {
    char point[64];
    int inserts;
    int32_t secs, ms;
    uint16_t status;
    double value;
} queued_t;

static queued_t *queue;
static int nqueue;
static int mx_sessions[64];
static char mx_services[64][64];

static double at(const sample_t *s) { return s->secs + s->ms / 1000.0; }

/* Index of the last sample at or before t, or -1. */
static int held(const point_t *p, double t)
{
    int i = -1;
    while (i + 1 < p->nsamples && at(&p->samples[i + 1]) <= t)
        i++;
    return i;
}

static rec_t rec(double t, double value, uint16_t status) { return (rec_t){ t, value, status }; }

/* One period [t0, t1) of a point by method; 0 when there is no data for it. */
static int period_stats(const point_t *p, double t0, double t1, allrec_t *out)
{
    int h = held(p, t0), a = h + 1, b;
    while (a > 0 && at(&p->samples[a - 1]) >= t0)
        a--;
    b = a;
    while (b < p->nsamples && at(&p->samples[b]) < t1)
        b++;
    if (h < 0 && a == b)
        return 0;

    const sample_t *first = h >= 0 ? &p->samples[h] : &p->samples[a];
    out->stat[0] = rec(t0, first->value, first->status);

    if (a < b) {
        double sum = 0, squares = 0;
        int imax = a, imin = a;
        for (int i = a; i < b; i++) {
            sum += p->samples[i].value;
            squares += p->samples[i].value * p->samples[i].value;
            if (p->samples[i].value > p->samples[imax].value) imax = i;
            if (p->samples[i].value < p->samples[imin].value) imin = i;
        }
        double mean = sum / (b - a), variance = squares / (b - a) - mean * mean;
        out->stat[1] = rec(t0, mean, p->samples[a].status);
        out->stat[2] = rec(at(&p->samples[imax]), p->samples[imax].value, p->samples[imax].status);
        out->stat[3] = rec(at(&p->samples[imin]), p->samples[imin].value, p->samples[imin].status);
        out->stddev = variance > 0 ? sqrt(variance) : 0;
    } else {
        out->stat[1] = out->stat[2] = out->stat[3] = out->stat[0];
        out->stddev = 0;
    }

    out->stat[4] = out->stat[0];
    if (h >= 0 && h + 1 < p->nsamples && at(&p->samples[h]) < t0) {
        const sample_t *s0 = &p->samples[h], *s1 = &p->samples[h + 1];
        out->stat[4].value = s0->value + (s1->value - s0->value) * (t0 - at(s0)) / (at(s1) - at(s0));
    }
    return 1;
}

/* The time-weighted integral of the held value over [t0, t1), in value-seconds. */
static double period_total(const point_t *p, double t0, double t1)
{
    double total = 0;
    int h = held(p, t0);
    double from = t0, value = h >= 0 ? p->samples[h].value : 0;
    for (int i = h + 1; i < p->nsamples && at(&p->samples[i]) < t1; i++) {
        total += value * (at(&p->samples[i]) - from);
        from = at(&p->samples[i]);
        value = p->samples[i].value;
    }
    return total + value * (t1 - from);
}

/* Keeps a request under the first free key. */
static int store(request_t r)
{
    int k = 1;
    while (k < nrequests && requests[k].used)
        k++;
    if (k >= nrequests) {
        requests = realloc(requests, sizeof *requests * (k + 1));
        if (nrequests == 0) memset(&requests[0], 0, sizeof *requests);
        nrequests = k + 1;
    }
    requests[k] = r;
    return k;
}

static int open_request(const char *history, const char *point, int method, double start, double end, double period, uint32_t *key)
{
    enter();
    point_t *p = find_point(point);
    if (!p || !p->history[0] || (history && strcasecmp(history, p->history))) { leave(); return NOT_HISTORY_POINT; }
    if (end < start || (method != RAW && period <= 0)) { leave(); return HIST_INVALID_REQ_DATA; }

    request_t r = { 1, p->kind, method == ALLSTATS, NULL, NULL, 0, 0 };
    if (method == RAW) {
        r.recs = malloc(sizeof *r.recs * (p->nsamples + 1));
        for (int i = 0; i < p->nsamples; i++)
            if (at(&p->samples[i]) >= start && at(&p->samples[i]) <= end)
                r.recs[r.n++] = rec(at(&p->samples[i]), p->samples[i].value, p->samples[i].status);
    } else {
        int windows = (int)ceil((end - start) / period) + 1;
        r.recs = malloc(sizeof *r.recs * windows);
        r.allrecs = malloc(sizeof *r.allrecs * windows);
        for (double t0 = start; t0 < end; t0 += period) {
            allrec_t stats;
            if (!period_stats(p, t0, fmin(t0 + period, end), &stats))
                continue;
            static const int which[] = { [SNAP] = 0, [AVG] = 1, [MAX] = 2, [MIN] = 3, [INTERP] = 4, [TOTAL] = 1 };
            r.allrecs[r.n] = stats;
            r.recs[r.n] = method == ALLSTATS ? stats.stat[0] : stats.stat[which[method]];
            if (method == TOTAL)
                r.recs[r.n].value = period_total(p, t0, fmin(t0 + period, end));
            r.n++;
        }
    }

    *key = (uint32_t)store(r);
    leave();
    return 0;
}

/* The expression's value at each period from start until end. */
EXPORT int DnaGetHistExpressionUTC(const char *expression, int32_t start, int32_t end, int32_t period, uint32_t *key)
{
    double value;
    if (period <= 0 || end < start) return HIST_INVALID_REQ_DATA;
    int rc = evaluate(expression, start, &value);
    if (rc) return rc;
    enter();
    request_t r = { 1, 'A', 0, malloc(sizeof(rec_t) * (size_t)((end - start) / period + 1)), NULL, 0, 0 };
    for (int32_t t = start; t < end; t += period) {
        evaluate(expression, t, &value);
        r.recs[r.n++] = rec(t, value, RTSTAT_INITED | 2);
    }
    int k = store(r);
    leave();
    *key = (uint32_t)k;
    return 0;
}

static int method_of(int method)
{
    return method == RAW || method == AVG || method == SNAP || method == MIN || method == MAX || method == TOTAL || method == INTERP ? method : -1;
}

/* Opens a request from the text forms: "MM/dd/yyyy HH:mm:ss[.fff]" times, "HH:mm:ss[.fff]" periods. */
static int open_text(const char *point, int method, const char *start, const char *end, const char *period, uint32_t *key)
{
    int32_t s, e, ps = 0;
    uint32_t sn, en, pn = 0;
    if (parse_time(start, &s, &sn) || parse_time(end, &e, &en) || (period && parse_period(period, &ps, &pn)))
        return HIST_INVALID_REQ_DATA;
    return open_request(NULL, point, method, s + sn / 1e9, e + en / 1e9, ps + pn / 1e9, key);
}

/* The request's next record, 0 while there is one, END_OF_HISTORY after. */
static int next_record(uint32_t key, rec_t *out, allrec_t *all, char *kind)
{
    enter();
    if (key == 0 || (int)key >= nrequests || !requests[key].used) { leave(); return HIST_INVALID_REQ_DATA; }
    request_t *r = &requests[key];
    if (r->next >= r->n) { leave(); return END_OF_HISTORY; }
    if (out) *out = r->recs[r->next];
    if (all) *all = r->allrecs[r->next];
    if (kind) *kind = r->kind;
    r->next++;
    leave();
    return 0;
}

static int32_t secs_of(double t) { return (int32_t)floor(t + 0.0005); }

static int32_t ms_of(double t) { return (int32_t)lround((t - secs_of(t)) * 1000) % 1000; }

static void put_value(char *buf, int len, double value)
{
    char text[32];
    snprintf(text, sizeof text, "%.3f", value);
    put(buf, len, text);
}

static void put_time(char *buf, int len, double t, int hs)
{
    char text[64];
    format_time(secs_of(t), text, sizeof text);
    if (hs)
        snprintf(text + strlen(text), sizeof text - strlen(text), ".%03d", ms_of(t));
    put(buf, len, text);
}

static void put_status(char *buf, int len, uint16_t status)
{
    enter();
    status_text(status, NULL, buf, len);
    leave();
}

#define UTC_FORM(Name, method) \
    EXPORT int Name(const char *point, int32_t start, int32_t end, int32_t period, uint32_t *key) \
    { return open_request(NULL, point, method, start, end, period, key); }
#define TEXT_FORM(Name, method) \
    EXPORT int Name(const char *point, const char *start, const char *end, const char *period, uint32_t *key) \
    { return open_text(point, method, start, end, period, key); }
#define DIRECT_FORM(Name, method) \
    EXPORT int Name(const char *history, const char *point, int32_t start, int32_t end, int32_t period, uint32_t *key) \
    { return open_request(history, point, method, start, end, period, key); }
#define HS_FORM(Name, method) \
    EXPORT int Name(const char *point, int32_t start, uint16_t sms, int32_t end, uint16_t ems, int32_t period, uint16_t pms, uint32_t *key) \
    { return open_request(NULL, point, method, start + sms / 1000.0, end + ems / 1000.0, period + pms / 1000.0, key); }
#define HS_DIRECT_FORM(Name, method) \
    EXPORT int Name(const char *history, const char *point, uint32_t start, uint16_t sms, uint32_t end, uint16_t ems, uint32_t period, uint16_t pms, uint32_t *key) \
    { return open_request(history, point, method, start + sms / 1000.0, end + ems / 1000.0, period + pms / 1000.0, key); }

UTC_FORM(DnaGetHistAvgUTC, AVG) UTC_FORM(DnaGetHistSnapUTC, SNAP) UTC_FORM(DnaGetHistMaxUTC, MAX) UTC_FORM(DnaGetHistMinUTC, MIN)
UTC_FORM(DnaGetHistInterpUTC, INTERP) UTC_FORM(DnaGetHistTotalUTC, TOTAL) UTC_FORM(DnaGetHistAllStatsUTC, ALLSTATS)
TEXT_FORM(DnaGetHistAvg, AVG) TEXT_FORM(DnaGetHistSnap, SNAP) TEXT_FORM(DnaGetHistMax, MAX) TEXT_FORM(DnaGetHistMin, MIN)
TEXT_FORM(DnaGetHistInterp, INTERP) TEXT_FORM(DnaGetHistTotal, TOTAL) TEXT_FORM(DnaGetHistAllStats, ALLSTATS)
DIRECT_FORM(DnaGetHistDirectAvgUTC, AVG) DIRECT_FORM(DnaGetHistDirectSnapUTC, SNAP) DIRECT_FORM(DnaGetHistDirectMaxUTC, MAX)
DIRECT_FORM(DnaGetHistDirectMinUTC, MIN) DIRECT_FORM(DnaGetHistDirectInterpUTC, INTERP) DIRECT_FORM(DnaGetHistDirectTotalUTC, TOTAL)
HS_FORM(DnaGetHSHistAvgUTC, AVG) HS_FORM(DnaGetHSHistSnapUTC, SNAP) HS_FORM(DnaGetHSHistMaxUTC, MAX) HS_FORM(DnaGetHSHistMinUTC, MIN)
HS_FORM(DnaGetHSHistInterpUTC, INTERP) HS_FORM(DnaGetHSHistTotalUTC, TOTAL)
TEXT_FORM(DnaGetHSHistAvg, AVG) TEXT_FORM(DnaGetHSHistSnap, SNAP) TEXT_FORM(DnaGetHSHistMax, MAX) TEXT_FORM(DnaGetHSHistMin, MIN)
TEXT_FORM(DnaGetHSHistInterp, INTERP) TEXT_FORM(DnaGetHSHistTotal, TOTAL)
HS_DIRECT_FORM(DnaGetHSHistDirectAvgUTC, AVG) HS_DIRECT_FORM(DnaGetHSHistDirectSnapUTC, SNAP) HS_DIRECT_FORM(DnaGetHSHistDirectMaxUTC, MAX)
HS_DIRECT_FORM(DnaGetHSHistDirectMinUTC, MIN) HS_DIRECT_FORM(DnaGetHSHistDirectInterpUTC, INTERP) HS_DIRECT_FORM(DnaGetHSHistDirectTotalUTC, TOTAL)

EXPORT int DnaGetHistRawUTC(const char *point, int32_t start, int32_t end, uint32_t *key) { return open_request(NULL, point, RAW, start, end, 0, key); }

EXPORT int DnaGetHistRaw(const char *point, const char *start, const char *end, uint32_t *key) { return open_text(point, RAW, start, end, NULL, key); }

EXPORT int DnaGetHistDirectRawUTC(const char *history, const char *point, int32_t start, int32_t end, uint32_t *key)
{ return open_request(history, point, RAW, start, end, 0, key); }

EXPORT int DnaGetHSHistRawUTC(const char *point, uint32_t start, uint16_t sms, uint32_t end, uint16_t ems, uint32_t *key)
{ return open_request(NULL, point, RAW, start + sms / 1000.0, end + ems / 1000.0, 0, key); }

EXPORT int DnaGetHSHistRaw(const char *point, const char *start, const char *end, uint32_t *key) { return open_text(point, RAW, start, end, NULL, key); }

EXPORT int DnaGetHSHistDirectRawUTC(const char *history, const char *point, uint32_t start, uint16_t sms, uint32_t end, uint16_t ems, uint32_t *key)
{ return open_request(history, point, RAW, start + sms / 1000.0, end + ems / 1000.0, 0, key); }

/* The user must be one the client may act as: the client's own user id, when one is set. */
EXPORT int DnaGetHistSecure(const char *user, uint16_t method, const char *point, const char *start, const char *end, const char *period, uint32_t *key)
{
    enter();
    int refused = !user || (M.clientuser[0] && strcasecmp(user, M.clientuser));
    leave();
    if (refused) return -3;
    if (method_of(method) < 0) return HIST_INVALID_REQ_DATA;
    return open_text(point, method, start, end, method == RAW ? NULL : period, key);
}

EXPORT int EzGetHist(const char *point, int64_t start, uint32_t sns, int64_t end, uint32_t ens, int64_t period, uint32_t pns, uint16_t method, uint32_t *key)
{
    if (method_of(method) < 0) return HIST_INVALID_REQ_DATA;
    return open_request(NULL, point, method, start + sns / 1e9, end + ens / 1e9, period + pns / 1e9, key);
}

EXPORT int EzGetHistDirect(const char *history, const char *point, int64_t start, uint32_t sns, int64_t end, uint32_t ens, int64_t period, uint32_t pns, uint16_t method, uint32_t *key)
{
    if (method_of(method) < 0) return HIST_INVALID_REQ_DATA;
    return open_request(history, point, method, start + sns / 1e9, end + ens / 1e9, period + pns / 1e9, key);
}

/* The next record's value, time as seconds (and milliseconds when ms) and status text. */
static int next_utc(uint32_t key, double *value, int32_t *time, uint16_t *ms, char *status, uint16_t len)
{
    rec_t r;
    int rc = next_record(key, &r, NULL, NULL);
    if (rc) return rc;
    *value = r.value;
    *time = secs_of(r.t);
    if (ms) *ms = (uint16_t)ms_of(r.t);
    put_status(status, len, r.status);
    return 0;
}

/* The next record's value, time text (with milliseconds when hs) and status text. */
static int next_text(uint32_t key, double *value, char *time, uint16_t lenTime, char *status, uint16_t lenStatus, int hs)
{
    rec_t r;
    int rc = next_record(key, &r, NULL, NULL);
    if (rc) return rc;
    *value = r.value;
    put_time(time, lenTime, r.t, hs);
    put_status(status, lenStatus, r.status);
    return 0;
}

EXPORT int DnaGetNextHistUTC(uint32_t key, double *value, int32_t *time, char *status, uint16_t len) { return next_utc(key, value, time, NULL, status, len); }

EXPORT int DnaGetNextHist(uint32_t key, double *value, char *time, uint16_t lenTime, char *status, uint16_t lenStatus)
{ return next_text(key, value, time, lenTime, status, lenStatus, 0); }

EXPORT int DnaGetNextHistSmallUTC(uint32_t key, double *value, int32_t *time, uint16_t *status)
{
    rec_t r;
    int rc = next_record(key, &r, NULL, NULL);
    if (rc) return rc;
    *value = r.value;
    *time = secs_of(r.t);
    *status = r.status;
    return 0;
}

/* The next record in full: value and its text, time (with milliseconds in ms and the text when ms
 * is given) and its text, status and its text. */
static int next_full(uint32_t key, double *value, char *valueStr, uint16_t lenValue, int32_t *time, uint16_t *ms, char *timeStr, uint16_t lenTime,
    uint16_t *status, char *statusStr, uint16_t lenStatus)
{
    rec_t r;
    int rc = next_record(key, &r, NULL, NULL);
    if (rc) return rc;
    *value = r.value;
    put_value(valueStr, lenValue, r.value);
    *time = secs_of(r.t);
    if (ms) *ms = (uint16_t)ms_of(r.t);
    put_time(timeStr, lenTime, r.t, ms != NULL);
    *status = r.status;
    put_status(statusStr, lenStatus, r.status);
    return 0;
}

EXPORT int DnaGetNextHistFull(uint32_t key, double *value, char *valueStr, uint16_t lenValue, int32_t *time, char *timeStr, uint16_t lenTime,
    uint16_t *status, char *statusStr, uint16_t lenStatus)
{ return next_full(key, value, valueStr, lenValue, time, NULL, timeStr, lenTime, status, statusStr, lenStatus); }

/* Up to maxCount records; 0 with the count while any remain, END_OF_HISTORY after. */
EXPORT int DnaGetNextHistBlock(uint32_t key, uint32_t maxCount, uint32_t *count, double *values, char **times, uint16_t lenTime, char **statuses, uint16_t lenStatus)
{
    rec_t r;
    int rc = 0;
    *count = 0;
    while (*count < maxCount && !(rc = next_record(key, &r, NULL, NULL))) {
        values[*count] = r.value;
        put_time(times[*count], lenTime, r.t, 0);
        put_status(statuses[*count], lenStatus, r.status);
        (*count)++;
    }
    return *count > 0 ? 0 : rc;
}

#define STAT_ARGS(n) double *v##n, char *vs##n, uint16_t lv##n, int32_t *t##n, char *ts##n, uint16_t lt##n, uint16_t *s##n, char *ss##n, uint16_t ls##n
#define STAT_OUT(n) \
    *v##n = all.stat[n].value; put_value(vs##n, lv##n, all.stat[n].value); *t##n = secs_of(all.stat[n].t); \
    put_time(ts##n, lt##n, all.stat[n].t, 0); *s##n = all.stat[n].status; put_status(ss##n, ls##n, all.stat[n].status);

/* An all-statistics request gives snap, average, maximum, minimum, interpolated and deviation. */
EXPORT int DnaGetNextHistAll(uint32_t key, STAT_ARGS(0), STAT_ARGS(1), STAT_ARGS(2), STAT_ARGS(3), STAT_ARGS(4), double *stddev)
{
    allrec_t all;
    enter();
    int rc = key > 0 && (int)key < nrequests && requests[key].used && !requests[key].all ? HIST_INVALID_REQ_DATA : next_record(key, NULL, &all, NULL);
    leave();
    if (rc) return rc;
    STAT_OUT(0) STAT_OUT(1) STAT_OUT(2) STAT_OUT(3) STAT_OUT(4)
    *stddev = all.stddev;
    return 0;
}

EXPORT int EzGetNextHist(uint32_t key, int64_t *time, uint32_t *nanos, char *timeStr, uint16_t lenTime, uint8_t *type, uint8_t *value, uint16_t lenValue,
    char *valueStr, uint16_t lenValueStr, uint16_t *status, char *statusStr, uint16_t lenStatus, int64_t *rawStatus, char *rawStatusStr, uint16_t lenRawStatus)
{
    rec_t r;
    char kind;
    int rc = next_record(key, &r, NULL, &kind);
    if (rc) return rc;
    *time = secs_of(r.t);
    *nanos = (uint32_t)ms_of(r.t) * 1000000u;
    put_time(timeStr, lenTime, r.t, 0);
    typed_value(kind, r.value, "", type, value, lenValue);
    /* The history form of a multi-state value: its code as a double at bytes 0-7, its label in the value text. */
    if (kind == 'D') memcpy(value, &r.value, lenValue < 8 ? lenValue : 8);
    put_value(valueStr, lenValueStr, r.value);
    *status = r.status;
    put_status(statusStr, lenStatus, r.status);
    *rawStatus = r.status;
    put_status(rawStatusStr, lenRawStatus, r.status);
    return 0;
}

EXPORT int DnaGetNextHSHistUTC(uint32_t key, double *value, int32_t *time, uint16_t *ms, char *status, uint16_t len) { return next_utc(key, value, time, ms, status, len); }

EXPORT int DnaGetNextHSHist(uint32_t key, double *value, char *time, uint16_t lenTime, char *status, uint16_t lenStatus)
{ return next_text(key, value, time, lenTime, status, lenStatus, 1); }

EXPORT int DnaGetNextHSHistFull(uint32_t key, double *value, char *valueStr, uint16_t lenValue, int32_t *time, uint16_t *ms, char *timeStr, uint16_t lenTime,
    uint16_t *status, char *statusStr, uint16_t lenStatus)
{ return next_full(key, value, valueStr, lenValue, time, ms, timeStr, lenTime, status, statusStr, lenStatus); }

EXPORT int DnaCancelHistRequest(uint32_t key)
{
    enter();
    int rc = key > 0 && (int)key < nrequests && requests[key].used ? 0 : HIST_INVALID_REQ_DATA;
    if (!rc) {
        free(requests[key].recs);
        free(requests[key].allrecs);
        memset(&requests[key], 0, sizeof *requests);
    }
    leave();
    return rc;
}

/* The number of records the key has still to give. */
EXPORT int DnaGetHistExpectedTotal(uint32_t key, uint32_t *total)
{
    enter();
    int rc = key > 0 && (int)key < nrequests && requests[key].used ? 0 : HIST_INVALID_REQ_DATA;
    if (!rc) *total = (uint32_t)(requests[key].n - requests[key].next);
    leave();
    return rc;
}

/* The high-speed form returns the count itself. */
EXPORT int DnaGetHSHistExpectedTotal(uint32_t key, uint32_t unused)
{
    uint32_t total;
    (void)unused;
    int rc = DnaGetHistExpectedTotal(key, &total);
    return rc ? -rc : (int)total;
}

/* Drops the records still to come that repeat the value (or the time) of the one before. */
static int filter(uint32_t key, int on, int times)
{
    enter();
    if (key == 0 || (int)key >= nrequests || !requests[key].used) { leave(); return HIST_INVALID_REQ_DATA; }
    request_t *r = &requests[key];
    if (on && !r->all) {
        int out = r->next;
        for (int i = r->next; i < r->n; i++) {
            if (out > r->next && (times ? secs_of(r->recs[out - 1].t) == secs_of(r->recs[i].t) : r->recs[out - 1].value == r->recs[i].value))
                continue;
            r->recs[out++] = r->recs[i];
        }
        r->n = out;
    }
    leave();
    return 0;
}

EXPORT int DnaHistFilterDuplicates(uint32_t key, int on) { return filter(key, on, 0); }

EXPORT int DnaHistFilterDuplicateTimes(uint32_t key, int on) { return filter(key, on, 1); }

EXPORT int GetHistoryError(int code, char *buf, int len)
{
    const char *text = NULL;
    switch (code) {
    case 0: text = "More records follow"; break;
    case 1: text = "Unrecognized request"; break;
    case 10: text = "End of history"; break;
    case 11: text = "Not a history point"; break;
    case 12: text = "No history for the time"; break;
    case 13: text = "Invalid request data"; break;
    case 14: text = "History file system error"; break;
    case 21: text = "History name conflict"; break;
    case 23: text = "Archive request rejected"; break;
    case 30: text = "History timeout"; break;
    case 31: text = "Request dead"; break;
    case 32: text = "Request not processed"; break;
    case 33: text = "Request process busy"; break;
    case 34: text = "History service error"; break;
    case 35: text = "Invalid reference"; break;
    case 36: text = "Time conflict"; break;
    case 37: text = "Loop back error"; break;
    }
    if (!text) return -1;
    put(buf, len, text);
    return 0;
}

EXPORT void SetHistoryTimeout(uint32_t timeout) { (void)timeout; }

EXPORT int DnaHistResolveHistoryName(const char *point, char *history, uint16_t len)
{
    enter();
    point_t *p = find_point(point);
    int rc = p && p->history[0] ? 0 : NOT_HISTORY_POINT;
    put(history, len, rc ? "" : p->history);
    leave();
    return rc;
}

EXPORT int DnaGetHistPointCount(const char *history, int32_t *count)
{
    enter();
    *count = 0;
    for (int i = 0; i < M.npoints; i++)
        if (!strcasecmp(M.points[i].history, history ? history : ""))
            (*count)++;
    leave();
    return 0;
}

EXPORT int DnaGetHistoryPointList(uint32_t count, const char *history, char **points, uint16_t len)
{
    uint32_t n = 0;
    enter();
    for (int i = 0; i < M.npoints && n < count; i++)
        if (!strcasecmp(M.points[i].history, history ? history : ""))
            put(points[n++], len + 1, M.points[i].id);
    leave();
    return 0;
}

EXPORT int DnaHistDefinePoint(const char *history, const char *point, uint16_t days, uint16_t precision, char *error, int len)
{
    (void)days; (void)precision;
    enter();
    point_t *p = make_point(point);
    if (p) put(p->history, sizeof p->history, history);
    put(error, len, p ? "" : "The point id must be site.service.id");
    leave();
    return p ? 0 : -6;
}

/* The point, when the history service keeps it. */
static point_t *kept(const char *history, const char *point)
{
    point_t *p = find_point(point);
    return p && p->history[0] && !strcasecmp(p->history, history ? history : "") ? p : NULL;
}

/* Writes values to a point's samples: appends only after its last sample, update-inserts replace
 * the sample of the same time or insert one. */
static int write_values(const char *history, const char *point, int inserts, int count, const int32_t *times, const uint16_t *millis, const uint16_t *statuses,
    const char **values, char *error, int len)
{
    enter();
    point_t *p = kept(history, point);
    if (!p) { put(error, len, "Not a history point"); leave(); return NOT_HISTORY_POINT; }
    for (int i = 0; i < count; i++) {
        int32_t ms = millis ? millis[i] : 0;
        double t = times[i] + ms / 1000.0;
        int h = held(p, t);
        if (!inserts && p->nsamples && t <= at(&p->samples[p->nsamples - 1])) {
            put(error, len, "Time conflict: an append must follow the last value");
            leave();
            return HIST_TIME_CONFLICT;
        }
        double value = values ? strtod(values[i], NULL) : 0;
        if (h >= 0 && at(&p->samples[h]) == t) {
            p->samples[h].value = value;
            p->samples[h].status = statuses[i];
        } else {
            add_sample(p, times[i], ms, value, statuses[i]);
        }
    }
    put(error, len, "");
    leave();
    return 0;
}

EXPORT int DnaHistAppendValues(const char *service, const char *point, uint16_t count, const int32_t *times, const uint16_t *statuses, const char **values, char *error, int len)
{ return write_values(service, point, 0, count, times, NULL, statuses, values, error, len); }

EXPORT int DnaHistUpdateInsertValues(const char *history, const char *point, uint16_t count, const int32_t *times, const uint16_t *statuses, const char **values, char *error, int len)
{ return write_values(history, point, 1, count, times, NULL, statuses, values, error, len); }

EXPORT int DnaHSHistAppendValues(const char *service, const char *point, uint16_t count, const int32_t *times, const uint16_t *millis, const uint16_t *statuses, const char **values, char *error, int len)
{ return write_values(service, point, 0, count, times, millis, statuses, values, error, len); }

EXPORT int DnaHSHistUpdateInsertValues(const char *service, const char *point, uint16_t count, const int32_t *times, const uint16_t *millis, const uint16_t *statuses, const char **values, char *error, int len)
{ return write_values(service, point, 1, count, times, millis, statuses, values, error, len); }

EXPORT int DnaHistDeleteValue(const char *history, const char *point, int32_t time, char *error, int len)
{
    (void)history;
    enter();
    point_t *p = find_point(point);
    int removed = 0;
    for (int i = 0; p && i < p->nsamples; i++) {
        if (p->samples[i].secs == time) {
            memmove(&p->samples[i], &p->samples[i + 1], sizeof *p->samples * (p->nsamples - i - 1));
            p->nsamples--;
            i--;
            removed++;
        }
    }
    int rc = !p ? NOT_HISTORY_POINT : removed ? 0 : NO_HISTORY_FOR_TIME;
    put(error, len, rc ? "No value at that time" : "");
    leave();
    return rc;
}

/* Deletes each point's samples in [start, end]; errors[i] gives each point's result. */
EXPORT int DnaHistDeleteBlock(const char *history, uint16_t count, const char **points, const int32_t *starts, const int32_t *ends, int32_t *errors, char *error, int len)
{
    (void)history;
    int rc = 0;
    enter();
    for (int n = 0; n < count; n++) {
        point_t *p = find_point(points[n]);
        errors[n] = p ? 0 : NOT_HISTORY_POINT;
        for (int i = 0; p && i < p->nsamples; i++) {
            if (p->samples[i].secs >= starts[n] && p->samples[i].secs <= ends[n]) {
                memmove(&p->samples[i], &p->samples[i + 1], sizeof *p->samples * (p->nsamples - i - 1));
                p->nsamples--;
                i--;
            }
        }
        if (errors[n] && !rc) rc = errors[n];
    }
    put(error, len, rc ? "Not a history point" : "");
    leave();
    return rc;
}

static int enqueue(const char *history, const char *point, int inserts, int32_t time, uint16_t ms, uint16_t status, const char *value, char *error, int len)
{
    enter();
    if (!kept(history, point)) { put(error, len, "Not a history point"); leave(); return NOT_HISTORY_POINT; }
    queue = realloc(queue, sizeof *queue * (nqueue + 1));
    queued_t *q = &queue[nqueue++];
    put(q->point, sizeof q->point, point);
    q->inserts = inserts;
    q->secs = time;
    q->ms = ms;
    q->status = status;
    q->value = strtod(value ? value : "0", NULL);
    put(error, len, "");
    leave();
    return 0;
}

/* Writes the point's queued values of that kind, in the order queued. */
static int flush(const char *history, const char *point, int inserts, char *error, int len)
{
    int rc = 0;
    enter();
    for (int i = 0; i < nqueue; i++) {
        if (queue[i].inserts != inserts || strcasecmp(queue[i].point, point))
            continue;
        char value[32];
        const char *values[] = { value };
        snprintf(value, sizeof value, "%.17g", queue[i].value);
        uint16_t ms = (uint16_t)queue[i].ms;
        int r = write_values(history, point, inserts, 1, &queue[i].secs, &ms, &queue[i].status, values, error, len);
        if (r && !rc) rc = r;
        memmove(&queue[i], &queue[i + 1], sizeof *queue * (nqueue - i - 1));
        nqueue--;
        i--;
    }
    leave();
    return rc;
}

EXPORT int DnaHistQueueAppendValue(const char *service, const char *point, int32_t time, uint16_t status, const char *value, char *error, int len)
{ return enqueue(service, point, 0, time, 0, status, value, error, len); }

EXPORT int DnaHistQueueUpdateInsertValue(const char *service, const char *point, int32_t time, uint16_t status, const char *value, char *error, int len)
{ return enqueue(service, point, 1, time, 0, status, value, error, len); }

EXPORT int DnaHSHistQueueAppendValue(const char *service, const char *point, int32_t time, uint16_t ms, uint16_t status, const char *value, char *error, int len)
{ return enqueue(service, point, 0, time, ms, status, value, error, len); }

EXPORT int DnaHSHistQueueUpdateInsertValue(const char *service, const char *point, int32_t time, uint16_t ms, uint16_t status, const char *value, char *error, int len)
{ return enqueue(service, point, 1, time, ms, status, value, error, len); }

EXPORT int DnaHistFlushAppendValues(const char *service, const char *point, char *error, int len) { return flush(service, point, 0, error, len); }

EXPORT int DnaHistFlushUpdateInsertValues(const char *service, const char *point, char *error, int len) { return flush(service, point, 1, error, len); }

EXPORT int DnaHSHistFlushAppendValues(const char *service, const char *point, char *error, int len) { return flush(service, point, 0, error, len); }

EXPORT int DnaHSHistFlushUpdateInsertValues(const char *service, const char *point, char *error, int len) { return flush(service, point, 1, error, len); }

/* Whether a history service exists: a service of the model, or one that keeps a point. */
static int history_exists(const char *history)
{
    int found = find_service(history) != NULL;
    for (int i = 0; !found && i < M.npoints; i++)
        found = M.points[i].history[0] && !strcasecmp(M.points[i].history, history ? history : "");
    return found;
}

/* Copies each source point's samples in [start, end] to its destination point in the destination
 * history: replacing samples of the same time only when asked, inserting before the destination's
 * last sample only when asked, and creating a missing destination point only when asked. */
static int transfer(const char *sourceHistory, const char *destHistory, int count, const char **sources, const char **dests, const int32_t *starts, const uint16_t *startMs,
    const int32_t *ends, const uint16_t *endMs, int replace, int inserts, int create, char *error, int len, int hs)
{
    enter();
    for (int n = 0; n < count; n++) {
        point_t *src = kept(sourceHistory, sources[n]);
        point_t *dst = find_point(dests[n]);
        if (!src || (dst ? dst != kept(destHistory, dests[n]) : !history_exists(destHistory))) { put(error, len, "Not a history point"); leave(); return NOT_HISTORY_POINT; }
        if (!dst && !create) { put(error, len, "Destination point does not exist"); leave(); return NOT_HISTORY_POINT; }
        if (!dst) {
            int s = (int)(src - M.points);
            dst = make_point(dests[n]);
            if (!dst) { put(error, len, "The point id must be site.service.id"); leave(); return -6; }
            src = &M.points[s];
            put(dst->history, sizeof dst->history, destHistory);
        }
        double from = starts[n] + (hs ? startMs[n] / 1000.0 : 0), to = ends[n] + (hs ? endMs[n] / 1000.0 : 0);
        for (int i = 0; i < src->nsamples; i++) {
            sample_t s = src->samples[i];
            if (at(&s) < from || at(&s) > to)
                continue;
            if (!hs) s.ms = 0;
            int h = held(dst, at(&s));
            if (h >= 0 && at(&dst->samples[h]) == at(&s)) {
                if (replace) dst->samples[h] = s;
            } else if (inserts || !dst->nsamples || at(&s) > at(&dst->samples[dst->nsamples - 1])) {
                add_sample(dst, s.secs, s.ms, s.value, s.status);
            }
        }
    }
    put(error, len, "");
    leave();
    return 0;
}

EXPORT int HistoryToHistoryTransfer(const char *source, const char *dest, int count, const char **sources, const char **dests, const int32_t *starts,
    const uint16_t *startMs, const int32_t *ends, const uint16_t *endMs, int replace, int inserts, int create, char *error, int len, void *progress)
{ (void)progress; return transfer(source, dest, count, sources, dests, starts, startMs, ends, endMs, replace, inserts, create, error, len, 0); }

EXPORT int IntermediateHSTransferBlocks(const char *source, const char *dest, int count, const char **sources, const char **dests, const int32_t *starts,
    const uint16_t *startMs, const int32_t *ends, const uint16_t *endMs, int replace, int inserts, int create, char *error, int len, void *progress)
{ (void)progress; return transfer(source, dest, count, sources, dests, starts, startMs, ends, endMs, replace, inserts, create, error, len, 1); }

/* Typed values with nanoseconds: allowInserts chooses update-insert over append. */
EXPORT int EzHistSetValues(const char *service, const char *point, int allowInserts, uint8_t type, uint16_t count, const int64_t *times,
    const uint32_t *nanos, const uint16_t *statuses, const uint64_t *rawStatuses, const char **values, char *error, int len)
{
    (void)type; (void)rawStatuses;
    int rc = 0;
    for (int i = 0; i < count && !rc; i++) {
        int32_t t = (int32_t)times[i];
        uint16_t ms = (uint16_t)(nanos[i] / 1000000u);
        rc = write_values(service, point, allowInserts, 1, &t, &ms, &statuses[i], &values[i], error, len);
    }
    return rc;
}

/* HistoryMX: a session key for batched update-inserts. */
EXPORT int eDnaHistMxInitialize(uint32_t *key, const char *service)
{
    enter();
    int k = 1;
    while (k < 64 && mx_sessions[k])
        k++;
    int rc = k < 64 ? 0 : -1;
    if (!rc) { mx_sessions[k] = 1; put(mx_services[k], sizeof mx_services[k], service); *key = (uint32_t)k; }
    leave();
    return rc;
}

static int mx_open(uint32_t key) { return key > 0 && key < 64 && mx_sessions[key]; }

EXPORT int eDnaHistMxUpdateInsert(uint32_t key, const char *point, uint16_t count, const int32_t *times, const uint16_t *statuses, const char **values, char *error, int len)
{
    if (!mx_open(key)) { put(error, len, "No such session"); return HIST_INVALID_REQ_DATA; }
    return write_values(mx_services[key], point, 1, count, times, NULL, statuses, values, error, len);
}

EXPORT int eDnaHistMxHSUpdateInsert(uint32_t key, const char *point, uint16_t count, const int32_t *times, const uint16_t *millis, const uint16_t *statuses, const char **values, char *error, int len)
{
    if (!mx_open(key)) { put(error, len, "No such session"); return HIST_INVALID_REQ_DATA; }
    return write_values(mx_services[key], point, 1, count, times, millis, statuses, values, error, len);
}

EXPORT int eDnaHistMxClose(uint32_t key)
{
    enter();
    int rc = mx_open(key) ? 0 : HIST_INVALID_REQ_DATA;
    if (!rc) mx_sessions[key] = 0;
    leave();
    return rc;
}
