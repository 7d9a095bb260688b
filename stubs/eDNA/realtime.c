/* Stand-in for the eDNA client's real-time calls (RealTime.cs, Alarm.cs): current values of the
 * model's points, the service value cache and alarm handling. */
#include "edna.h"
#include <stdio.h>
#include <string.h>

static int svc_loaded;

/* The point's status text, as the service's custom map or the status bits give it. */
static void point_status(const point_t *p, char *buf, int size)
{
    char service[64];
    service_of(p->id, service, sizeof service);
    status_text(p->status, service, buf, size);
}

EXPORT int DNAGetRTFull(const char *point, double *value, char *valueStr, uint16_t lenValue, int32_t *time,
    char *timeStr, uint16_t lenTime, uint16_t *status, char *statusStr, uint16_t lenStatus,
    char *desc, uint16_t lenDesc, char *units, uint16_t lenUnits)
{
    char text[64];
    enter();
    point_t *p = find_point(point);
    if (!p) { leave(); return DNACLIENT_NONAME; }
    *value = p->value;
    value_text(p, text, sizeof text); put(valueStr, lenValue, text);
    *time = p->secs;
    format_time(p->secs, text, sizeof text); put(timeStr, lenTime, text);
    *status = p->status;
    point_status(p, statusStr, lenStatus);
    put(desc, lenDesc, p->desc);
    put(units, lenUnits, p->units);
    leave();
    return 0;
}

EXPORT int DNAGetHSFull(const char *point, double *value, char *valueStr, uint16_t lenValue, int32_t *time,
    char *timeStr, uint16_t lenTime, int32_t *millis, char *millisStr, uint16_t lenMillis, uint16_t *status,
    char *statusStr, uint16_t lenStatus, char *desc, uint16_t lenDesc, char *units, uint16_t lenUnits)
{
    char text[16];
    int rc = DNAGetRTFull(point, value, valueStr, lenValue, time, timeStr, lenTime, status, statusStr, lenStatus, desc, lenDesc, units, lenUnits);
    if (rc) return rc;
    enter();
    *millis = find_point(point)->ms;
    snprintf(text, sizeof text, ".%03d", *millis);
    put(millisStr, lenMillis, text);
    leave();
    return 0;
}

EXPORT int DNAGetRTAll(const char *point, double *value, char *timeStr, uint16_t lenTime, char *statusStr, uint16_t lenStatus,
    char *desc, uint16_t lenDesc, char *units, uint16_t lenUnits)
{
    int32_t time;
    uint16_t status;
    return DNAGetRTFull(point, value, NULL, 0, &time, timeStr, lenTime, &status, statusStr, lenStatus, desc, lenDesc, units, lenUnits);
}

EXPORT int DNAGetRTAllUTC(const char *point, double *value, uint32_t *time, char *statusStr, uint16_t lenStatus,
    char *desc, uint16_t lenDesc, char *units, uint16_t lenUnits)
{
    int32_t secs;
    uint16_t status;
    int rc = DNAGetRTFull(point, value, NULL, 0, &secs, NULL, 0, &status, statusStr, lenStatus, desc, lenDesc, units, lenUnits);
    if (!rc) *time = (uint32_t)secs;
    return rc;
}

EXPORT int DNAGetRTShort(const char *point, double *value, int32_t *time, uint16_t *status)
{
    return DNAGetRTFull(point, value, NULL, 0, time, NULL, 0, status, NULL, 0, NULL, 0, NULL, 0);
}

/* An unknown point in the list fails the whole call with its code. */
EXPORT int DNAGetRTAllList2(uint16_t count, const char **points, double *values, char **times, uint16_t lenTime,
    uint16_t *statuses, char **statusStrs, uint16_t lenStatus, char **descs, uint16_t lenDesc, char **units, uint16_t lenUnits)
{
    for (int i = 0; i < count; i++) {
        int32_t time;
        int rc = DNAGetRTFull(points[i], &values[i], NULL, 0, &time, times ? times[i] : NULL, lenTime, &statuses[i],
            statusStrs ? statusStrs[i] : NULL, lenStatus, descs ? descs[i] : NULL, lenDesc, units ? units[i] : NULL, lenUnits);
        if (rc) return rc;
    }
    return 0;
}

EXPORT int EzGetRTFull(const char *point, int64_t *utcTime, uint32_t *nanos, char *utcTimeStr, uint16_t lenUtcTime,
    uint8_t *dataType, uint8_t *valueObject, uint16_t lenValueObject, char *valueStr, uint16_t lenValue,
    uint16_t *status, char *statusStr, uint16_t lenStatus, int64_t *rawStatus, char *rawStatusStr, uint16_t lenRawStatus,
    char *desc, uint16_t lenDesc, char *units, uint16_t lenUnits)
{
    char text[64];
    enter();
    point_t *p = find_point(point);
    if (!p) { leave(); return DNACLIENT_NONAME; }
    *utcTime = p->secs;
    *nanos = (uint32_t)p->ms * 1000000u;
    format_time(p->secs, text, sizeof text); put(utcTimeStr, lenUtcTime, text);
    typed_value(p->kind, p->value, p->text, dataType, valueObject, lenValueObject);
    value_text(p, text, sizeof text); put(valueStr, lenValue, text);
    *status = p->status;
    point_status(p, statusStr, lenStatus);
    *rawStatus = p->status;
    point_status(p, rawStatusStr, lenRawStatus);
    put(desc, lenDesc, p->desc);
    put(units, lenUnits, p->units);
    leave();
    return 0;
}

EXPORT int EzGetRTFullList(uint16_t count, const char **points, int64_t *utcTimes, uint32_t *nanos, char **utcTimeStrs,
    uint16_t lenUtcTime, uint8_t *dataTypes, uint8_t **valueObjects, uint16_t lenValueObject, char **valueStrs, uint16_t lenValue,
    uint16_t *statuses, char **statusStrs, uint16_t lenStatus, int64_t *rawStatuses, char **rawStatusStrs, uint16_t lenRawStatus,
    char **descs, uint16_t lenDesc, char **units, uint16_t lenUnits)
{
    for (int i = 0; i < count; i++) {
        int rc = EzGetRTFull(points[i], &utcTimes[i], &nanos[i], utcTimeStrs[i], lenUtcTime, &dataTypes[i], valueObjects[i], lenValueObject,
            valueStrs[i], lenValue, &statuses[i], statusStrs[i], lenStatus, &rawStatuses[i], rawStatusStrs[i], lenRawStatus,
            descs[i], lenDesc, units[i], lenUnits);
        if (rc) return rc;
    }
    return 0;
}

/* The service value cache: points are added while the service is loaded. */
EXPORT int EzSvcLoadXmlServer(void) { enter(); svc_loaded = 1; leave(); return 0; }

EXPORT int EzSvcUnloadXmlServer(void) { enter(); svc_loaded = 0; leave(); return 0; }

EXPORT int EzSvcStopService(void)
{
    enter();
    svc_loaded = 0;
    for (int i = 0; i < M.npoints; i++)
        M.points[i].cached = 0;
    leave();
    return 0;
}

EXPORT int EzSvcAddPoint(const char *point, int32_t refresh)
{
    (void)refresh;
    enter();
    point_t *p = find_point(point);
    int rc = !svc_loaded ? DNACLIENT_UNINITED : !p ? DNACLIENT_NONAME : 0;
    if (!rc) p->cached = 1;
    leave();
    return rc;
}

EXPORT int EzSvcRemovePoint(const char *point)
{
    enter();
    point_t *p = find_point(point);
    int rc = p && p->cached ? 0 : DNACLIENT_NONAME;
    if (!rc) p->cached = 0;
    leave();
    return rc;
}

#pragma pack(push, 1)
typedef struct {
    uint16_t number;
    uint16_t status;
    uint32_t time;
    char id[8];
    char desc[24];
    char val[16];
    char units[8];
} rtr_t;
#pragma pack(pop)

EXPORT int EzSvcGetValue(const char *point, rtr_t *rtr, double *value, char *statusStr, uint16_t lenStatus)
{
    char text[64];
    enter();
    point_t *p = find_point(point);
    if (!svc_loaded || !p || !p->cached) { leave(); return !svc_loaded ? DNACLIENT_UNINITED : DNACLIENT_NONAME; }
    memset(rtr, 0, sizeof *rtr);
    rtr->number = (uint16_t)p->number;
    rtr->status = p->status;
    rtr->time = (uint32_t)p->secs;
    const char *dot = strrchr(p->id, '.');
    strncpy(rtr->id, dot ? dot + 1 : p->id, sizeof rtr->id);
    strncpy(rtr->desc, p->desc, sizeof rtr->desc);
    value_text(p, text, sizeof text);
    strncpy(rtr->val, text, sizeof rtr->val);
    strncpy(rtr->units, p->units, sizeof rtr->units);
    *value = p->value;
    point_status(p, statusStr, lenStatus);
    leave();
    return 0;
}

EXPORT int GetClientError(int code, char *buf, int len)
{
    const char *text = client_error_text(code);
    if (!text) return -1;
    put(buf, len, text);
    return 0;
}

/* Alarms: acknowledging clears the unacknowledged-alarm bit, resetting the unacknowledged
 * return-to-normal bit, clearing both and the point's alarm bits. */
static int alarm_change(const char *point, uint16_t clear)
{
    enter();
    point_t *p = find_point(point);
    if (!p) { leave(); return DNACLIENT_NONAME; }
    if (clear == 0) {
        int digital = (p->status & RTSTAT_TYPE_MASK) == RTSTAT_DIGITAL_IN || (p->status & RTSTAT_TYPE_MASK) == RTSTAT_DIGITAL_OUT;
        clear = RTSTAT_UNACKAL | RTSTAT_UNACKRST | (digital ? DIGITAL_ALARM_MASK : ANALOG_ALARM_MASK);
    }
    p->status &= (uint16_t)~clear;
    leave();
    return 0;
}

EXPORT int DnaAlarmAck(const char *point) { return alarm_change(point, RTSTAT_UNACKAL); }

EXPORT int DnaAlarmReset(const char *point) { return alarm_change(point, RTSTAT_UNACKRST); }

EXPORT int DnaAlarmClear(const char *point) { return alarm_change(point, 0); }
