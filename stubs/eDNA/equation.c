/* Stand-in for the eDNA client's calculation calls (Equation.cs, and the history of an
 * expression): expressions of numbers, point ids and + - * / ^ ( ) on the model's values, point
 * functions, and window statistics computed from the history samples. */
#define _GNU_SOURCE
#include "edna.h"
#include <ctype.h>
#include <math.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

typedef struct {
    const char *at;
    int32_t time;
    int error;
} parser_t;

static double expression(parser_t *ps);

static void skip(parser_t *ps)
{
    while (isspace((unsigned char)*ps->at))
        ps->at++;
}

/* A point's value: the current one, or the one held at a time, the latest of its samples and
 * current value at or before it; 0 when it holds none then. */
static int point_value(point_t *p, int32_t at, double *value)
{
    int found = !at || p->secs <= at;
    int32_t latest = p->secs;
    *value = p->value;
    for (int i = 0; at && i < p->nsamples && p->samples[i].secs <= at; i++)
        if (!found || p->samples[i].secs >= latest) {
            *value = p->samples[i].value;
            latest = p->samples[i].secs;
            found = 1;
        }
    return found;
}

static double primary(parser_t *ps)
{
    char id[256];
    size_t n = 0;
    skip(ps);
    if (*ps->at == '(') {
        ps->at++;
        double v = expression(ps);
        skip(ps);
        if (*ps->at++ != ')') ps->error = -1;
        return v;
    }
    if (*ps->at == '-') {
        ps->at++;
        return -primary(ps);
    }
    if (isdigit((unsigned char)*ps->at) || *ps->at == '.') {
        char *end;
        double v = strtod(ps->at, &end);
        ps->at = end;
        return v;
    }
    if (*ps->at == '"' || *ps->at == '\'') {
        char quote = *ps->at++;
        while (*ps->at && *ps->at != quote && n < sizeof id - 1)
            id[n++] = *ps->at++;
        if (*ps->at++ != quote) ps->error = -1;
    } else {
        while ((isalnum((unsigned char)*ps->at) || *ps->at == '_' || *ps->at == '.') && n < sizeof id - 1)
            id[n++] = *ps->at++;
    }
    id[n] = 0;
    point_t *p = n ? find_point(id) : NULL;
    double value = 0;
    if (!p || !point_value(p, ps->time, &value)) {
        if (!ps->error) ps->error = n ? DNACLIENT_NONAME : -1;
        return 0;
    }
    return value;
}

static double power(parser_t *ps)
{
    double v = primary(ps);
    skip(ps);
    if (*ps->at == '^') {
        ps->at++;
        return pow(v, power(ps));
    }
    return v;
}

static double term(parser_t *ps)
{
    double v = power(ps);
    for (skip(ps); *ps->at == '*' || *ps->at == '/'; skip(ps))
        v = *ps->at++ == '*' ? v * power(ps) : v / power(ps);
    return v;
}

static double expression(parser_t *ps)
{
    double v = term(ps);
    for (skip(ps); *ps->at == '+' || *ps->at == '-'; skip(ps))
        v = *ps->at++ == '+' ? v + term(ps) : v - term(ps);
    return v;
}

int evaluate(const char *text, int32_t at, double *result)
{
    parser_t ps = { text ? text : "", at, 0 };
    enter();
    *result = expression(&ps);
    skip(&ps);
    if (!ps.error && *ps.at) ps.error = -1;
    leave();
    return ps.error;
}

EXPORT int DnaGetDoubleExpression(const char *text, double *result) { return evaluate(text, 0, result); }

EXPORT int DnaGetStringExpression(const char *text, char *buf, int count)
{
    double v;
    char out[64];
    int rc = evaluate(text, 0, &v);
    if (rc) return rc;
    snprintf(out, sizeof out, "%.15g", v);
    put(buf, count, out);
    return 0;
}

EXPORT int DnaGetCodeExpression(const char *code, double *result, char *buf, int count)
{
    char out[64];
    int rc = evaluate(code, 0, result);
    if (rc) return rc;
    snprintf(out, sizeof out, "%.15g", *result);
    put(buf, count, out);
    return 0;
}

EXPORT double DnaAbsPtVal(const char *id)
{
    enter();
    point_t *p = find_point(id);
    double v = p ? fabs(p->value) : 0;
    leave();
    return v;
}

/* Average (0), maximum (1) or minimum (2) of the listed points' current values. */
static double of_points(int what, const char **ids)
{
    double r = 0;
    int n = 0;
    enter();
    for (int i = 0; i < 20 && ids[i]; i++) {
        point_t *p = find_point(ids[i]);
        if (!p) continue;
        r = !n ? p->value : what == 0 ? r + p->value : what == 1 ? fmax(r, p->value) : fmin(r, p->value);
        n++;
    }
    leave();
    return what == 0 && n ? r / n : r;
}

#define POINTS const char *a1, const char *a2, const char *a3, const char *a4, const char *a5, const char *a6, const char *a7, \
    const char *a8, const char *a9, const char *a10, const char *a11, const char *a12, const char *a13, const char *a14, const char *a15, \
    const char *a16, const char *a17, const char *a18, const char *a19, const char *a20
#define POINT_LIST { a1, a2, a3, a4, a5, a6, a7, a8, a9, a10, a11, a12, a13, a14, a15, a16, a17, a18, a19, a20 }

EXPORT double DnaAvg(POINTS) { const char *ids[] = POINT_LIST; return of_points(0, ids); }

EXPORT double DnaMax(POINTS) { const char *ids[] = POINT_LIST; return of_points(1, ids); }

EXPORT double DnaMin(POINTS) { const char *ids[] = POINT_LIST; return of_points(2, ids); }

/* Average, maximum or minimum of the first n numbers. */
static double of_numbers(int what, int n, const double *v)
{
    double r = n > 0 ? v[0] : 0;
    for (int i = 1; i < n && i < 20; i++)
        r = what == 0 ? r + v[i] : what == 1 ? fmax(r, v[i]) : fmin(r, v[i]);
    return what == 0 && n > 0 ? r / (n < 20 ? n : 20) : r;
}

#define NUMBERS double d1, double d2, double d3, double d4, double d5, double d6, double d7, double d8, double d9, double d10, \
    double d11, double d12, double d13, double d14, double d15, double d16, double d17, double d18, double d19, double d20
#define NUMBER_LIST { d1, d2, d3, d4, d5, d6, d7, d8, d9, d10, d11, d12, d13, d14, d15, d16, d17, d18, d19, d20 }

EXPORT double DnaAvgDbl(int n, NUMBERS) { double v[] = NUMBER_LIST; return of_numbers(0, n, v); }

EXPORT double DnaMaxDbl(int n, NUMBERS) { double v[] = NUMBER_LIST; return of_numbers(1, n, v); }

EXPORT double DnaMinDbl(int n, NUMBERS) { double v[] = NUMBER_LIST; return of_numbers(2, n, v); }

/* Unreliable, out of range or never set; an unknown point is bad too. */
static int bad(uint16_t status) { return (status & (RTSTAT_UNRELIABLE | RTSTAT_OOR)) || !(status & RTSTAT_INITED); }

EXPORT int DnaIsBadVal(const char *id)
{
    enter();
    point_t *p = find_point(id);
    int result = !p || bad(p->status);
    leave();
    return result;
}

EXPORT char *DnaDigText(const char *id)
{
    char text[64] = "";
    enter();
    point_t *p = find_point(id);
    if (p && p->kind == 'D' && p->text[0]) put(text, sizeof text, p->text);
    else if (p) value_text(p, text, sizeof text);
    leave();
    return strdup(text);
}

/* The samples of a point within [start, end] from text times; -1 when the point or times are bad. */
static int window(const char *id, const char *start, const char *end, point_t **p, int *first, int *last, int32_t *s, int32_t *e)
{
    *p = find_point(id);
    if (!*p || parse_time(start, s, NULL) || parse_time(end, e, NULL))
        return -1;
    *first = 0;
    while (*first < (*p)->nsamples && (*p)->samples[*first].secs < *s)
        (*first)++;
    *last = *first;
    while (*last < (*p)->nsamples && (*p)->samples[*last].secs <= *e)
        (*last)++;
    return 0;
}

/* Statistics of a window's samples: 0 average, 1 maximum, 2 minimum, 3 deviation, 4 percent good,
 * 5 count. */
static double window_stat(int what, const char *id, const char *start, const char *end)
{
    point_t *p;
    int a, b;
    int32_t s, e;
    double sum = 0, squares = 0, best = 0;
    int good = 0;
    enter();
    if (window(id, start, end, &p, &a, &b, &s, &e) || a == b) { leave(); return 0; }
    for (int i = a; i < b; i++) {
        double v = p->samples[i].value;
        sum += v;
        squares += v * v;
        best = i == a ? v : what == 1 ? fmax(best, v) : fmin(best, v);
        good += !bad(p->samples[i].status);
    }
    int n = b - a;
    leave();
    double mean = sum / n;
    switch (what) {
    case 0: return mean;
    case 3: return squares / n - mean * mean > 0 ? sqrt(squares / n - mean * mean) : 0;
    case 4: return 100.0 * good / n;
    case 5: return n;
    }
    return best;
}

/* The deviation, or 0 when fewer than pctGood percent of the samples are good. */
EXPORT double DnaStDev(const char *id, const char *start, const char *end, const char *period, double pctGood)
{
    (void)period;
    if (pctGood > 0 && window_stat(4, id, start, end) < pctGood) return 0;
    return window_stat(3, id, start, end);
}

EXPORT double DnaPctGood(const char *id, const char *start, const char *end, const char *period) { (void)period; return window_stat(4, id, start, end); }

EXPORT double DnaEventCount(const char *id, const char *start, const char *end, int percent) { (void)percent; return window_stat(5, id, start, end); }

EXPORT double DnaTagAvg(const char *id, const char *start, const char *end) { return window_stat(0, id, start, end); }

EXPORT double DnaTagMax(const char *id, const char *start, const char *end) { return window_stat(1, id, start, end); }

EXPORT double DnaTagMin(const char *id, const char *start, const char *end) { return window_stat(2, id, start, end); }

EXPORT double DnaTagVal(const char *id, const char *time)
{
    int32_t at = 0;
    double v = 0;
    if (time && *time && parse_time(time, &at, NULL)) return 0;
    enter();
    point_t *p = find_point(id);
    if (p && !point_value(p, at, &v)) v = 0;
    leave();
    return v;
}

enum { GE, GT, LE, LT, EQ, NE };

static int holds(int op, double v, double target)
{
    switch (op) {
    case GE: return v >= target;
    case GT: return v > target;
    case LE: return v <= target;
    case LT: return v < target;
    case EQ: return v == target;
    }
    return v != target;
}

/* The time text of the first sample in the window that meets the condition, or why there is none. */
static char *find(int op, const char *id, const char *start, const char *end, double target)
{
    point_t *p;
    int a, b;
    int32_t s, e;
    char text[64] = "Not found";
    enter();
    if (window(id, start, end, &p, &a, &b, &s, &e))
        put(text, sizeof text, "Bad point or time");
    else
        for (int i = a; i < b; i++)
            if (holds(op, p->samples[i].value, target)) {
                format_time(p->samples[i].secs, text, sizeof text);
                break;
            }
    leave();
    return strdup(text);
}

EXPORT char *DnaFindGE(const char *id, const char *start, const char *end, double v) { return find(GE, id, start, end, v); }

EXPORT char *DnaFindGT(const char *id, const char *start, const char *end, double v) { return find(GT, id, start, end, v); }

EXPORT char *DnaFindLE(const char *id, const char *start, const char *end, double v) { return find(LE, id, start, end, v); }

EXPORT char *DnaFindLT(const char *id, const char *start, const char *end, double v) { return find(LT, id, start, end, v); }

/* The samples keep values only, so the digital text is not compared. */
EXPORT char *DnaFindEQ(const char *id, const char *start, const char *end, double v, const char *text) { (void)text; return find(EQ, id, start, end, v); }

EXPORT char *DnaFindNE(const char *id, const char *start, const char *end, double v, const char *text) { (void)text; return find(NE, id, start, end, v); }

/* The time of the last sample before from and at or after back, or "" when there is none. */
EXPORT char *DnaPrevEvent(const char *id, const char *from, const char *back)
{
    int32_t f, b;
    char text[64] = "";
    enter();
    point_t *p = find_point(id);
    if (p && !parse_time(from, &f, NULL) && !parse_time(back, &b, NULL))
        for (int i = p->nsamples - 1; i >= 0; i--)
            if (p->samples[i].secs < f) {
                if (p->samples[i].secs >= b) format_time(p->samples[i].secs, text, sizeof text);
                break;
            }
    leave();
    return strdup(text);
}

/* Seconds within [start, end] during which the held value meets the condition. */
static int time_in(int op, const char *id, const char *start, const char *end, double target)
{
    point_t *p;
    int a, b;
    int32_t s, e;
    int total = 0;
    enter();
    if (window(id, start, end, &p, &a, &b, &s, &e)) { leave(); return -1; }
    int held = a - 1;
    for (int32_t from = s; from < e; ) {
        int32_t to = held + 1 < p->nsamples && p->samples[held + 1].secs < e ? p->samples[held + 1].secs : e;
        if (held >= 0 && holds(op, p->samples[held].value, target))
            total += to - from;
        from = to;
        held++;
    }
    leave();
    return total;
}

EXPORT int DnaTimeEq(const char *id, const char *start, const char *end, double v, const char *text) { (void)text; return time_in(EQ, id, start, end, v); }

EXPORT int DnaTimeGE(const char *id, const char *start, const char *end, double v) { return time_in(GE, id, start, end, v); }

EXPORT int DnaTimeGT(const char *id, const char *start, const char *end, double v) { return time_in(GT, id, start, end, v); }

EXPORT int DnaTimeLE(const char *id, const char *start, const char *end, double v) { return time_in(LE, id, start, end, v); }

EXPORT int DnaTimeLT(const char *id, const char *start, const char *end, double v) { return time_in(LT, id, start, end, v); }
