/* Stand-in for the eDNA service API (DNAServ.cs, EzDNAServApi.cs): records queued by short, long
 * or extended id are written to the model's points when flushed, and a configuration record adds
 * or changes a point. */
#include "edna.h"
#include <stddef.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>
#include <time.h>

typedef struct {
    char service[64];
    char point[64];
    int longid;
    int32_t secs, ms;
    double value;
    uint16_t status;
    char text[32];
} record_t;

static record_t *records;
static int nrecords;

/* The point a service's record names: a short id (or full id), a long id or an extended id. */
static point_t *resolve(const char *service, const char *id, int kind)
{
    char full[256];
    if (kind == 0) {
        snprintf(full, sizeof full, "%s.%s", service ? service : "", id ? id : "");
        point_t *p = find_point(full);
        return p ? p : find_point(id);
    }
    point_t *p = find_by(kind == 1 ? offsetof(point_t, longid) : offsetof(point_t, extid), id);
    char own[64];
    if (p) service_of(p->id, own, sizeof own);
    return p && !strcasecmp(own, service ? service : "") ? p : NULL;
}

static int queue_record(const char *service, const char *id, int kind, int32_t when, uint16_t ms, double value, uint16_t status, const char *text)
{
    enter();
    point_t *p = resolve(service, id, kind);
    if (!p) { leave(); return DNACLIENT_NONAME; }
    records = realloc(records, sizeof *records * (size_t)(nrecords + 1));
    record_t *r = &records[nrecords++];
    put(r->service, sizeof r->service, service);
    put(r->point, sizeof r->point, p->id);
    r->longid = kind == 1;
    r->secs = when ? when : (int32_t)time(NULL);
    r->ms = ms;
    r->value = value;
    r->status = status;
    put(r->text, sizeof r->text, text);
    leave();
    return 0;
}

static uint16_t analog_status(int lowWarning, int highWarning, int lowAlarm, int highAlarm, int oorLow, int oorHigh, int unreliable, int manual)
{
    return (uint16_t)(RTSTAT_INITED | 2 | (lowAlarm ? RTSTAT_LL_ALARM : 0) | (lowWarning ? RTSTAT_L_ALARM : 0) | (highWarning ? RTSTAT_H_ALARM : 0)
        | (highAlarm ? RTSTAT_HH_ALARM : 0) | (oorLow || oorHigh ? RTSTAT_OOR : 0) | (unreliable ? RTSTAT_UNRELIABLE : 0) | (manual ? RTSTAT_MANUAL : 0));
}

static uint16_t digital_status(int set, int warning, int chattering, int unreliable, int manual)
{
    return (uint16_t)(RTSTAT_DIGITAL_IN | RTSTAT_INITED | 2 | (set ? 64 : 0) | (warning ? 128 : 0) | (chattering ? 16 : 0)
        | (unreliable ? RTSTAT_UNRELIABLE : 0) | (manual ? RTSTAT_MANUAL : 0));
}

#define ANALOG(Name, kind) \
    EXPORT int Name(const char *s, const char *id, int32_t t, double v, int lw, int hw, int la, int ha, int ol, int oh, int u, int m) \
    { return queue_record(s, id, kind, t, 0, v, analog_status(lw, hw, la, ha, ol, oh, u, m), NULL); }
#define ANALOG_MS(Name, kind) \
    EXPORT int Name(const char *s, const char *id, int32_t t, double v, int lw, int hw, int la, int ha, int ol, int oh, int u, int m, uint16_t ms) \
    { return queue_record(s, id, kind, t, ms, v, analog_status(lw, hw, la, ha, ol, oh, u, m), NULL); }
#define ANALOG_PLAIN(Name, kind) \
    EXPORT int Name(const char *s, const char *id, int32_t t, double v) \
    { return queue_record(s, id, kind, t, 0, v, RTSTAT_INITED | 2, NULL); }
#define ANALOG_PLAIN_MS(Name, kind) \
    EXPORT int Name(const char *s, const char *id, int32_t t, double v, uint16_t ms) \
    { return queue_record(s, id, kind, t, ms, v, RTSTAT_INITED | 2, NULL); }
#define DIGITAL(Name, kind) \
    EXPORT int Name(const char *s, const char *id, int32_t t, int set, const char *text, int w, int c, int u, int m) \
    { return queue_record(s, id, kind, t, 0, set, digital_status(set, w, c, u, m), text); }
#define DIGITAL_MS(Name, kind) \
    EXPORT int Name(const char *s, const char *id, int32_t t, int set, const char *text, int w, int c, int u, int m, uint16_t ms) \
    { return queue_record(s, id, kind, t, ms, set, digital_status(set, w, c, u, m), text); }

ANALOG(DnaAddAnalogShortIdRecord, 0) ANALOG(DnaAddAnalogLongIdRecord, 1) ANALOG(DnaAddAnalogExtIdRecord, 2)
ANALOG_MS(DnaAddAnalogShortIdMsecRecord, 0) ANALOG_MS(DnaAddAnalogLongIdMsecRecord, 1) ANALOG_MS(DnaAddAnalogExtIdMsecRecord, 2)
ANALOG_PLAIN(DnaAddAnalogShortIdRecordNoStatus, 0) ANALOG_PLAIN(DnaAddAnalogLongIdRecordNoStatus, 1) ANALOG_PLAIN(DnaAddAnalogExtIdRecordNoStatus, 2)
ANALOG_PLAIN_MS(DnaAddAnalogShortIdMsecRecordNoStatus, 0) ANALOG_PLAIN_MS(DnaAddAnalogLongIdMsecRecordNoStatus, 1)
ANALOG_PLAIN_MS(DnaAddAnalogExtIdMsecRecordNoStatus, 2)
DIGITAL(DnaAddDigitalShortIdRecord, 0) DIGITAL(DnaAddDigitalLongIdRecord, 1) DIGITAL(DnaAddDigitalExtIdRecord, 2)
DIGITAL_MS(DnaAddDigitalShortIdMsecRecord, 0) DIGITAL_MS(DnaAddDigitalLongIdMsecRecord, 1) DIGITAL_MS(DnaAddDigitalExtIdMsecRecord, 2)

/* Writes the service's queued records, long-id ones or the others, in the order queued. */
static int flush(const char *service, int longid, char *message, int len)
{
    int failed = 0;
    enter();
    for (int i = 0; i < nrecords; i++) {
        record_t *r = &records[i];
        if (r->longid != longid || strcasecmp(r->service, service ? service : ""))
            continue;
        point_t *p = find_point(r->point);
        if (p) apply_reading(p, r->secs, r->ms, r->value, r->status, r->text);
        else failed++;
        memmove(r, r + 1, sizeof *r * (size_t)(nrecords - i - 1));
        nrecords--;
        i--;
    }
    char text[64] = "";
    if (failed) snprintf(text, sizeof text, "%d records name points that no longer exist", failed);
    put(message, len, text);
    leave();
    return failed ? DNACLIENT_FAILED : 0;
}

EXPORT int DnaFlushShortIdRecords(const char *service, char *message, int len) { return flush(service, 0, message, len); }

EXPORT int DnaFlushLongIdRecords(const char *service, char *message, int len) { return flush(service, 1, message, len); }

/* Adds the point or changes its configuration: kind, extended id and description, units and alarm
 * limits. */
EXPORT int DnaSendConfigRecord(const char *point, const char *extid, const char *extdesc, const char *units, int analog, int reportAlarms,
    uint16_t priority, int invert, const char *digitalAlarm, const char *digitalNorm, int hoorOn, double hoor, int haOn, double ha,
    int hwOn, double hw, int lwOn, double lw, int laOn, double la, int loorOn, double loor, int reportHistory, int reportForce,
    int forcePeriod, int minimumPeriod, uint16_t expireDays, double deadBand, uint16_t systemNumber, double top, double bottom,
    const char *s1, const char *s2, const char *s3, const char *s4, const char *s5, const char *s6, const char *s7, const char *s8,
    const char *s9, const char *s10, const char *s11, const char *s12, const char *s13, const char *s14, const char *s15, const char *s16,
    const char *s17, const char *s18, const char *s19, char *error, uint16_t len)
{
    (void)reportAlarms; (void)priority; (void)invert; (void)digitalAlarm; (void)digitalNorm; (void)reportForce;
    (void)forcePeriod; (void)minimumPeriod; (void)expireDays; (void)deadBand; (void)systemNumber; (void)top; (void)bottom;
    (void)s1; (void)s2; (void)s3; (void)s4; (void)s5; (void)s6; (void)s7; (void)s8; (void)s9; (void)s10; (void)s11; (void)s12;
    (void)s13; (void)s14; (void)s15; (void)s16; (void)s17; (void)s18; (void)s19;
    if (!full_id(point)) { put(error, len, "The point id must be site.service.id"); return -6; }
    enter();
    point_t *p = make_point(point);
    if (reportHistory) keep_history(p);
    p->kind = analog ? (p->kind == 'D' ? 'A' : p->kind) : 'D';
    put(p->extid, sizeof p->extid, extid);
    put(p->extdesc, sizeof p->extdesc, extdesc);
    put(p->units, sizeof p->units, units);
    int enabled[] = { hoorOn, haOn, hwOn, lwOn, laOn, loorOn };
    double values[] = { hoor, ha, hw, lw, la, loor };
    cm_limits(p, enabled, values);
    put(error, len, "");
    leave();
    return 0;
}
