/* Stand-in for the eDNA client's configuration calls (Configuration.cs): services, points and
 * their CM records, id conversions, listings, searches and the selection dialogs, which pick from
 * the model without a window. A listing's next-entry call returns 1 after the last entry. */
#include "edna.h"
#include <stddef.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>

#define NO_MORE 1

static char find_error[256];

/* A point's parts: site, service and id. */
static void split(const char *id, char *site, int lsite, char *service, int lservice, char *point, int lpoint)
{
    char copy[1024];
    put(copy, sizeof copy, id);
    char *first = strchr(copy, '.'), *last = strrchr(copy, '.');
    *first = *last = 0;
    put(site, lsite, copy);
    put(service, lservice, first == last ? "" : first + 1);
    put(point, lpoint, last + 1);
}

static int in_service(const point_t *p, const char *service)
{
    char own[64];
    service_of(p->id, own, sizeof own);
    return !strcasecmp(own, service ? service : "");
}

static const char *point_type(const point_t *p) { return p->kind == 'D' ? "DI" : "AI"; }

EXPORT int DnaClientSvcDirName(char *service)
{
    enter();
    int rc = M.svcdir[0] ? 0 : -11;
    put(service, 19, M.svcdir);
    leave();
    return rc;
}

EXPORT int GetDBServError(int code, char *buf, int len)
{
    const char *text = client_error_text(code);
    if (!text) return -1;
    put(buf, len, text);
    return 0;
}

static int connect_service(const char *name, int connected)
{
    enter();
    service_t *s = find_service(name);
    if (s) s->connected = connected;
    leave();
    return s ? 0 : DNACLIENT_NONAME;
}

EXPORT int DnaClientSvcDirConnect(const char *service) { return connect_service(service, 1); }

EXPORT int DnaClientNativeDSConnect(const char *service, const char *type) { (void)type; return connect_service(service, 1); }

EXPORT int DnaClientDisconnect(const char *service) { return connect_service(service, 0); }

EXPORT int DNAGetRTNum(const char *service, uint32_t *max, uint32_t *current)
{
    enter();
    service_t *s = find_service(service);
    *max = *current = 0;
    for (int i = 0; s && i < M.npoints; i++)
        *current += in_service(&M.points[i], service);
    if (s) *max = s->maxrecords;
    leave();
    return s ? 0 : DNACLIENT_NONAME;
}

EXPORT int DnaGetRTRefs(const char *service, char *r0, int l0, char *r1, int l1, char *r2, int l2, char *r3, int l3, char *r4, int l4,
    char *r5, int l5, char *r6, int l6, char *r7, int l7, char *r8, int l8)
{
    char *bufs[] = { r0, r1, r2, r3, r4, r5, r6, r7, r8 };
    int lens[] = { l0, l1, l2, l3, l4, l5, l6, l7, l8 };
    enter();
    service_t *s = find_service(service);
    for (int i = 0; s && i < 9; i++)
        put(bufs[i], lens[i], s->refs[i]);
    leave();
    return s ? 0 : DNACLIENT_NONAME;
}

EXPORT int DnaGetRtsRedundancyStatus(const char *service, uint16_t *status, int32_t *remote, int32_t *connected)
{
    enter();
    service_t *s = find_service(service);
    if (s) {
        *status = !strcasecmp(s->status, "RUNNING");
        *remote = 0;
        *connected = s->connected;
    }
    leave();
    return s ? 0 : DNACLIENT_NONAME;
}

EXPORT int GetCMRecCnts(const char *service, char *type, uint16_t len, int32_t *exist, int32_t *max)
{
    uint32_t m, c;
    int rc = DNAGetRTNum(service, &m, &c);
    if (rc) return rc;
    enter();
    put(type, len, find_service(service)->type);
    leave();
    *exist = (int32_t)c;
    *max = (int32_t)m;
    return 0;
}

EXPORT int SplitPointNameEx(const char *full, char *site, int lsite, char *service, int lservice, char *point, int lpoint)
{
    if (!full_id(full)) return -6;
    split(full, site, lsite, service, lservice, point, lpoint);
    return 0;
}

/* The caller's buffers hold 10, 10 and 1000 characters. */
EXPORT int SplitPointName(const char *full, char *site, char *service, char *point)
{
    return SplitPointNameEx(full, site, 11, service, 11, point, 1001);
}

EXPORT int IsDigital(uint16_t status)
{
    return (status & RTSTAT_TYPE_MASK) == RTSTAT_DIGITAL_IN || (status & RTSTAT_TYPE_MASK) == RTSTAT_DIGITAL_OUT;
}

static int short_from(const char *service, const char *id, int extended, int exact, char *out, int len)
{
    enter();
    for (int i = 0; i < M.npoints; i++) {
        const char *other = extended ? M.points[i].extid : M.points[i].longid;
        if (in_service(&M.points[i], service) && *other && (exact ? !strcmp(other, id) : !strcasecmp(other, id))) {
            put(out, len, M.points[i].id);
            leave();
            return 0;
        }
    }
    leave();
    return DNACLIENT_NONAME;
}

EXPORT int ShortIdFromLongId(const char *service, const char *longid, char *out, uint16_t len) { return short_from(service, longid, 0, 0, out, len); }

EXPORT int ShortIdFromLongIdCaseSensitive(const char *service, const char *longid, char *out, uint16_t len) { return short_from(service, longid, 0, 1, out, len); }

EXPORT int ShortIdFromExtendedId(const char *service, const char *extid, char *out, uint16_t len) { return short_from(service, extid, 1, 0, out, len); }

static int point_field(const char *id, size_t offset, char *out, int len)
{
    enter();
    point_t *p = find_point(id);
    if (p) put(out, len, (const char *)p + offset);
    leave();
    return p ? 0 : DNACLIENT_NONAME;
}

EXPORT int LongIdFromShortId(const char *id, char *out, uint16_t len) { return point_field(id, offsetof(point_t, longid), out, len); }

EXPORT int ExtendedIdFromShortId(const char *id, char *out, uint16_t len) { return point_field(id, offsetof(point_t, extid), out, len); }

EXPORT int DNAGetExtendedDescription(const char *id, char *out, uint16_t len) { return point_field(id, offsetof(point_t, extdesc), out, len); }

/* Resolves a point id, or a long or extended id, to its service and short id. The caller's buffers
 * hold 30 and 255 characters. */
EXPORT int ResolveId2ShortId(const char *name, char *service, char *shortid, int known)
{
    enter();
    point_t *p = find_point(name);
    for (int i = 0; !p && !known && i < M.npoints; i++)
        if (!strcasecmp(M.points[i].longid, name) || !strcasecmp(M.points[i].extid, name))
            p = &M.points[i];
    if (p) {
        service_of(p->id, service, 31);
        put(shortid, 256, p->id);
    }
    leave();
    return p ? 0 : DNACLIENT_NONAME;
}

EXPORT int ExtendedIDAvailable(const char *service)
{
    int found = 0;
    enter();
    for (int i = 0; i < M.npoints && !found; i++)
        found = in_service(&M.points[i], service) && M.points[i].extid[0];
    leave();
    return found;
}

/* CM records: the header from the point, the 2A group as last written (blank before). */
static void field(uint8_t *dst, int size, const char *src)
{
    memset(dst, 0, (size_t)size);
    memcpy(dst, src, strlen(src) < (size_t)size ? strlen(src) : (size_t)size);
}

static void text_of(const uint8_t *src, int size, char *out)
{
    memcpy(out, src, (size_t)size);
    out[size] = 0;
    for (int i = size - 1; i >= 0 && (out[i] == ' ' || out[i] == 0); i--)
        out[i] = 0;
}

enum { H_SITE = 0, H_SERVICE = 8, H_POINT = 16, H_LONGID = 24, H_VERSION = 84, H_TYPE = 92, H_DESC = 94, H_UNITS = 118, H_RECTYPE = 126, H_L2TYPE = 130, H_L2SIZE = 138 };

EXPORT int ReadCMRecordsEx(const char *id, uint8_t *header, uint8_t *group, int forUpdate, int flash)
{
    char site[16], service[16], point[16];
    (void)forUpdate; (void)flash;
    enter();
    point_t *p = find_point(id);
    if (!p) { leave(); return DNACLIENT_NONAME; }
    if (p->hascm) {
        memcpy(header, p->cmheader, 144);
        memcpy(group, p->cm2a, 908);
    } else {
        memset(header, 0, 144);
        memset(group, ' ', 908);
        field(header + H_VERSION, 8, "1");
        field(header + H_RECTYPE, 4, "2A");
    }
    split(p->id, site, sizeof site, service, sizeof service, point, sizeof point);
    field(header + H_SITE, 8, site);
    field(header + H_SERVICE, 8, service);
    field(header + H_POINT, 8, point);
    field(header + H_LONGID, 60, p->longid);
    field(header + H_TYPE, 2, point_type(p));
    field(header + H_DESC, 24, p->desc);
    field(header + H_UNITS, 8, p->units);
    leave();
    return 0;
}

EXPORT int ReadCMRecords(const char *id, uint8_t *header, uint8_t *group, int forUpdate) { return ReadCMRecordsEx(id, header, group, forUpdate, 0); }

/* Adds or (when replace) changes the point the header names. */
static int write_cm(const uint8_t *header, const uint8_t *group, int replace, int *existed)
{
    char site[9], service[9], point[9], id[64], text[64];
    text_of(header + H_SITE, 8, site);
    text_of(header + H_SERVICE, 8, service);
    text_of(header + H_POINT, 8, point);
    snprintf(id, sizeof id, "%s.%s.%s", site, service, point);
    if (!site[0] || !service[0] || !point[0] || !full_id(id)) return -6;
    service_of(id, text, sizeof text);
    enter();
    if (!find_service(text)) { leave(); return DNACLIENT_NONAME; }
    point_t *p = find_point(id);
    *existed = p != NULL;
    if (p && !replace) { leave(); return DNACLIENT_FAILED; }
    p = make_point(id);
    text_of(header + H_LONGID, 60, p->longid);
    text_of(header + H_DESC, 24, p->desc);
    text_of(header + H_UNITS, 8, p->units);
    text_of(header + H_TYPE, 2, text);
    p->kind = text[0] == 'D' ? 'D' : p->kind == 'D' ? 'A' : p->kind;
    memcpy(p->cmheader, header, 144);
    memcpy(p->cm2a, group, 908);
    p->hascm = 1;
    leave();
    return 0;
}

EXPORT int WriteCMRecordsEx(const uint8_t *header, const uint8_t *group, int replace, int tickle, int flash)
{
    int existed;
    (void)tickle; (void)flash;
    return write_cm(header, group, replace, &existed);
}

EXPORT int WriteCMRedundantRecords(const uint8_t *header, const uint8_t *group, int *existing, int replace, int tickle, int flash)
{
    (void)tickle; (void)flash;
    return write_cm(header, group, replace, existing);
}

EXPORT int ReadCMRecordsRefFields(const char *id, char *f1, uint16_t l1, char *f2, uint16_t l2, char *f3, uint16_t l3, char *f4, uint16_t l4,
    char *f5, uint16_t l5, char *f6, uint16_t l6, char *f7, uint16_t l7, char *f8, uint16_t l8, char *f9, uint16_t l9, char *f10, uint16_t l10, int flash)
{
    char *bufs[] = { f1, f2, f3, f4, f5, f6, f7, f8, f9, f10 };
    uint16_t lens[] = { l1, l2, l3, l4, l5, l6, l7, l8, l9, l10 };
    (void)flash;
    enter();
    point_t *p = find_point(id);
    for (int i = 0; p && i < 10; i++)
        put(bufs[i], lens[i], p->refs[i]);
    leave();
    return p ? 0 : DNACLIENT_NONAME;
}

EXPORT int WriteCMRecordsRefFields(const char *id, const char *f1, const char *f2, const char *f3, const char *f4, const char *f5,
    const char *f6, const char *f7, const char *f8, const char *f9, const char *f10, int tickle, int flash)
{
    const char *values[] = { f1, f2, f3, f4, f5, f6, f7, f8, f9, f10 };
    (void)tickle; (void)flash;
    enter();
    point_t *p = find_point(id);
    for (int i = 0; p && i < 10; i++)
        put(p->refs[i], sizeof p->refs[i], values[i]);
    leave();
    return p ? 0 : DNACLIENT_NONAME;
}

EXPORT int DeleteCMRecordsEx(const char *id, int tickle, int flash)
{
    (void)tickle; (void)flash;
    enter();
    point_t *p = find_point(id);
    if (p) remove_point(p);
    leave();
    return p ? 0 : DNACLIENT_NONAME;
}

EXPORT int DeleteCMRecords(const char *id, int tickle) { return DeleteCMRecordsEx(id, tickle, 0); }

/* Services of a type (any when empty), from the named one on, in name order. */
static int service_rows(const char *type, const char *start)
{
    int key = rs_new(4);
    service_t **sorted = malloc(sizeof *sorted * (size_t)(M.nservices + 1));
    int n = 0;
    for (int i = 0; i < M.nservices; i++)
        if ((!type || !*type || !strcasecmp(M.services[i].type, type)) && strcasecmp(M.services[i].name, start ? start : "") >= 0)
            sorted[n++] = &M.services[i];
    for (int i = 1; i < n; i++)
        for (int j = i; j > 0 && strcasecmp(sorted[j - 1]->name, sorted[j]->name) > 0; j--) {
            service_t *t = sorted[j]; sorted[j] = sorted[j - 1]; sorted[j - 1] = t;
        }
    for (int i = 0; i < n; i++) {
        const char *cells[] = { sorted[i]->name, sorted[i]->desc, sorted[i]->type, sorted[i]->status };
        rs_add(key, cells);
    }
    free(sorted);
    return key;
}

EXPORT int DnaGetNextServiceEntry(uint32_t key, char *name, uint16_t lname, char *desc, uint16_t ldesc, char *type, uint16_t ltype, char *status, uint16_t lstatus)
{
    enter();
    int row = rs_next((int)key);
    if (row < 0) { leave(); return NO_MORE; }
    put(name, lname, rs_cell((int)key, row, 0));
    put(desc, ldesc, rs_cell((int)key, row, 1));
    put(type, ltype, rs_cell((int)key, row, 2));
    put(status, lstatus, rs_cell((int)key, row, 3));
    leave();
    return 0;
}

EXPORT int DnaGetServiceEntry(const char *type, const char *start, uint32_t *key, char *name, uint16_t lname, char *desc, uint16_t ldesc,
    char *stype, uint16_t ltype, char *status, uint16_t lstatus)
{
    enter();
    *key = (uint32_t)service_rows(type, start);
    leave();
    return DnaGetNextServiceEntry(*key, name, lname, desc, ldesc, stype, ltype, status, lstatus);
}

EXPORT int DnaGetServiceList(uint16_t count, const char *type, const char *start, char **names, uint16_t lname, char **descs, uint16_t ldesc,
    char **types, uint16_t ltype, char **statuses, uint16_t lstatus)
{
    enter();
    int key = service_rows(type, start);
    for (int i = 0; i < count && i < rs_rows(key); i++) {
        put(names[i], lname + 1, rs_cell(key, i, 0));
        put(descs[i], ldesc + 1, rs_cell(key, i, 1));
        put(types[i], ltype + 1, rs_cell(key, i, 2));
        put(statuses[i], lstatus + 1, rs_cell(key, i, 3));
    }
    rs_free(key);
    leave();
    return 0;
}

/* The points of a service from an offset, in the model's order. */
static int point_rows(const char *service, uint32_t offset)
{
    char value[32], time[64], status[64];
    int key = rs_new(6);
    uint32_t n = 0;
    for (int i = 0; i < M.npoints; i++) {
        point_t *p = &M.points[i];
        if (!in_service(p, service) || n++ < offset)
            continue;
        snprintf(value, sizeof value, "%.17g", p->value);
        format_time(p->secs, time, sizeof time);
        status_text(p->status, service, status, sizeof status);
        const char *cells[] = { p->id, value, time, status, p->desc, p->units };
        rs_add(key, cells);
    }
    return key;
}

EXPORT int DnaGetNextPointEntry(uint32_t key, char *point, uint16_t lpoint, double *value, char *time, uint16_t ltime, char *status, uint16_t lstatus,
    char *desc, uint16_t ldesc, char *units, uint16_t lunits)
{
    enter();
    int row = rs_next((int)key);
    if (row < 0) { leave(); return NO_MORE; }
    put(point, lpoint, rs_cell((int)key, row, 0));
    *value = strtod(rs_cell((int)key, row, 1), NULL);
    put(time, ltime, rs_cell((int)key, row, 2));
    put(status, lstatus, rs_cell((int)key, row, 3));
    put(desc, ldesc, rs_cell((int)key, row, 4));
    put(units, lunits, rs_cell((int)key, row, 5));
    leave();
    return 0;
}

EXPORT int DnaGetPointEntryEx(const char *service, uint32_t offset, uint32_t *key, char *point, uint16_t lpoint, double *value, char *time, uint16_t ltime,
    char *status, uint16_t lstatus, char *desc, uint16_t ldesc, char *units, uint16_t lunits)
{
    enter();
    if (!find_service(service)) { leave(); return DNACLIENT_NONAME; }
    *key = (uint32_t)point_rows(service, offset);
    leave();
    return DnaGetNextPointEntry(*key, point, lpoint, value, time, ltime, status, lstatus, desc, ldesc, units, lunits);
}

EXPORT int DnaGetPointListEx(uint16_t count, const char *service, uint32_t index, char **points, uint16_t lpoint, double *values, char **times, uint16_t ltime,
    char **statuses, uint16_t lstatus, char **descs, uint16_t ldesc, char **units, uint16_t lunits)
{
    enter();
    if (!find_service(service)) { leave(); return DNACLIENT_NONAME; }
    int key = point_rows(service, index);
    for (int i = 0; i < count && i < rs_rows(key); i++) {
        put(points[i], lpoint + 1, rs_cell(key, i, 0));
        values[i] = strtod(rs_cell(key, i, 1), NULL);
        put(times[i], ltime + 1, rs_cell(key, i, 2));
        put(statuses[i], lstatus + 1, rs_cell(key, i, 3));
        put(descs[i], ldesc + 1, rs_cell(key, i, 4));
        put(units[i], lunits + 1, rs_cell(key, i, 5));
    }
    rs_free(key);
    leave();
    return 0;
}

/* Fixed-width records, space padded: a field of width, followed (when sub) by the point's id part
 * in sub characters, sorted on the first field when asked. */
static int records(const char *service, char *buf, uint32_t len, uint16_t *count, size_t first, int width, int sub, int sorted)
{
    enter();
    if (!find_service(service)) { leave(); return DNACLIENT_NONAME; }
    point_t **list = malloc(sizeof *list * (size_t)(M.npoints + 1));
    int n = 0;
    for (int i = 0; i < M.npoints; i++)
        if (in_service(&M.points[i], service) && (uint32_t)((n + 1) * (width + sub)) <= len)
            list[n++] = &M.points[i];
    for (int i = 1; sorted && i < n; i++)
        for (int j = i; j > 0 && strcasecmp((char *)list[j - 1] + first, (char *)list[j] + first) > 0; j--) {
            point_t *t = list[j]; list[j] = list[j - 1]; list[j - 1] = t;
        }
    char *out = buf;
    for (int i = 0; i < n; i++) {
        char site[16], svc[16], id[16];
        out += sprintf(out, "%-*.*s", width, width, (char *)list[i] + first);
        if (sub) {
            split(list[i]->id, site, sizeof site, svc, sizeof svc, id, sizeof id);
            out += sprintf(out, "%-*.*s", sub, sub, id);
        }
    }
    *out = 0;
    *count = (uint16_t)n;
    free(list);
    leave();
    return 0;
}

/* The short ids: no main field, the id part of each point as the sub field. */
EXPORT int DNAGetRTIds(const char *service, char *buf, uint32_t len, uint16_t *count) { return records(service, buf, len, count, offsetof(point_t, id), 0, 9, 0); }

EXPORT int DNAGetRTDescriptions(const char *service, char *buf, uint32_t len, uint16_t *count) { return records(service, buf, len, count, offsetof(point_t, desc), 25, 0, 0); }

EXPORT int DNAGetRTExtIds(const char *service, char *buf, uint32_t len, uint16_t *count) { return records(service, buf, len, count, offsetof(point_t, extid), 129, 9, 0); }

EXPORT int DNAGetRTExtIdsSorted(const char *service, char *buf, uint32_t len, uint16_t *count) { return records(service, buf, len, count, offsetof(point_t, extid), 129, 9, 1); }

EXPORT int DNAGetRTExtDescriptions(const char *service, char *buf, uint32_t len, uint16_t *count) { return records(service, buf, len, count, offsetof(point_t, extdesc), 225, 0, 0); }

EXPORT int DNAGetRTExtDescriptionsSorted(const char *service, char *buf, uint32_t len, uint16_t *count) { return records(service, buf, len, count, offsetof(point_t, extdesc), 225, 0, 1); }

/* The compressed searches give the service's short ids. */
EXPORT int DnaCompressedMultiPointSearch(const char *service, uint8_t *points, int width, int max, int32_t *count)
{
    *count = 0;
    enter();
    for (int i = 0; i < M.npoints && *count < max; i++) {
        char site[16], svc[16], id[16];
        if (!in_service(&M.points[i], service))
            continue;
        split(M.points[i].id, site, sizeof site, svc, sizeof svc, id, sizeof id);
        memset(points + *count * width, 0, (size_t)width);
        memcpy(points + *count * width, id, strlen(id) < (size_t)width - 1 ? strlen(id) : (size_t)width - 1);
        (*count)++;
    }
    leave();
    return *count > 0;
}

EXPORT int DnaCompressedPointSearch(const char *service, char *point, int len)
{
    uint8_t id[16];
    int32_t count;
    if (!DnaCompressedMultiPointSearch(service, id, sizeof id, 1, &count))
        return 0;
    put(point, len, (char *)id);
    return 1;
}

/* A command to a service: STATUS, TYPE or DESCRIPTION, answered with that text. */
EXPORT int DclCall(const char *service, const uint8_t *send, uint16_t lsend, uint8_t *receive, uint16_t lreceive, uint16_t *received)
{
    char command[64];
    const char *answer = NULL;
    size_t n = lsend < sizeof command - 1 ? lsend : sizeof command - 1;
    memcpy(command, send, n);
    command[n] = 0;
    enter();
    service_t *s = find_service(service);
    if (s && !strcasecmp(command, "STATUS")) answer = s->status;
    if (s && !strcasecmp(command, "TYPE")) answer = s->type;
    if (s && !strcasecmp(command, "DESCRIPTION")) answer = s->desc;
    if (answer) {
        *received = (uint16_t)(strlen(answer) < lreceive ? strlen(answer) : lreceive);
        memcpy(receive, answer, *received);
    }
    leave();
    return !s ? DNACLIENT_NONAME : answer ? 0 : DNACLIENT_FAILED;
}

/* Point searches: each filter a pattern ('*', '?'), empty for any. */
int find_points(const char *site, const char *service, const char *shortid, const char *longid, const char *extid, const char *desc,
    const char *extdesc, const char *type, const char *units, const char **refs, int32_t number, int start, int max, int32_t *key)
{
    int found = 0;
    enter();
    *key = rs_new(20);
    for (int i = 0; i < M.npoints && (max <= 0 || rs_rows(*key) < max); i++) {
        point_t *p = &M.points[i];
        char s[64], v[64], id[64], n[16];
        split(p->id, s, sizeof s, v, sizeof v, id, sizeof id);
        int ok = matches(site, s) && matches(service, v) && matches(shortid, id) && matches(longid, p->longid) && matches(extid, p->extid)
            && matches(desc, p->desc) && matches(extdesc, p->extdesc) && matches(type, point_type(p)) && matches(units, p->units)
            && (number <= 0 || number == p->number);
        for (int r = 0; refs && r < 10; r++)
            ok = ok && matches(refs[r], p->refs[r]);
        if (!ok || found++ < start)
            continue;
        snprintf(n, sizeof n, "%d", p->number);
        const char *cells[] = { s, v, id, p->longid, p->extid, p->desc, p->extdesc, point_type(p), p->units,
            p->refs[0], p->refs[1], p->refs[2], p->refs[3], p->refs[4], p->refs[5], p->refs[6], p->refs[7], p->refs[8], p->refs[9], n };
        rs_add(*key, cells);
    }
    leave();
    return 0;
}

EXPORT int EzFindPoints(const char *site, const char *service, const char *shortid, const char *longid, const char *extid, const char *desc,
    const char *extdesc, const char *type, const char *units, int32_t *key)
{
    return find_points(site, service, shortid, longid, extid, desc, extdesc, type, units, NULL, 0, 0, 0, key);
}

EXPORT int EzSimpleFindPoints(const char *site, const char *service, const char *shortid, const char *longid, const char *extid, const char *desc,
    const char *extdesc, const char *type, const char *units, const char *r1, const char *r2, const char *r3, const char *r4, const char *r5,
    const char *r6, const char *r7, const char *r8, const char *r9, const char *r10, int32_t number, int32_t *key)
{
    const char *refs[] = { r1, r2, r3, r4, r5, r6, r7, r8, r9, r10 };
    return find_points(site, service, shortid, longid, extid, desc, extdesc, type, units, refs, number, 0, 0, key);
}

static int find_size(int32_t key)
{
    enter();
    int n = rs_rows(key);
    if (n < 0) snprintf(find_error, sizeof find_error, "No search with key %d", key);
    leave();
    return n;
}

EXPORT int EzFindPointsSize(int32_t key) { return find_size(key); }

EXPORT int EzSimpleFindPointsSize(int32_t key) { return find_size(key); }

/* Copies a found record's cells into the (buffer, length) pairs that follow. */
int find_record(int32_t key, int32_t record, int cells, char **bufs, const int32_t *lens, int32_t *number)
{
    enter();
    if (!rs_cell(key, record, 0)) {
        snprintf(find_error, sizeof find_error, "No record %d in search %d", record, key);
        leave();
        return -1;
    }
    for (int i = 0; i < cells; i++)
        put(bufs[i], lens[i], rs_cell(key, record, i));
    if (number) *number = (int32_t)strtol(rs_cell(key, record, 19), NULL, 10);
    leave();
    return 0;
}

EXPORT int EzFindPointsRec(int32_t key, int32_t record, char *b1, int32_t l1, char *b2, int32_t l2, char *b3, int32_t l3, char *b4, int32_t l4,
    char *b5, int32_t l5, char *b6, int32_t l6, char *b7, int32_t l7, char *b8, int32_t l8, char *b9, int32_t l9)
{
    char *bufs[] = { b1, b2, b3, b4, b5, b6, b7, b8, b9 };
    int32_t lens[] = { l1, l2, l3, l4, l5, l6, l7, l8, l9 };
    return find_record(key, record, 9, bufs, lens, NULL);
}

EXPORT int EzSimpleFindPointsRec(int32_t key, int32_t record, char *b1, int32_t l1, char *b2, int32_t l2, char *b3, int32_t l3, char *b4, int32_t l4,
    char *b5, int32_t l5, char *b6, int32_t l6, char *b7, int32_t l7, char *b8, int32_t l8, char *b9, int32_t l9,
    char *r1, int32_t m1, char *r2, int32_t m2, char *r3, int32_t m3, char *r4, int32_t m4, char *r5, int32_t m5,
    char *r6, int32_t m6, char *r7, int32_t m7, char *r8, int32_t m8, char *r9, int32_t m9, char *r10, int32_t m10, int32_t *number)
{
    char *bufs[] = { b1, b2, b3, b4, b5, b6, b7, b8, b9, r1, r2, r3, r4, r5, r6, r7, r8, r9, r10 };
    int32_t lens[] = { l1, l2, l3, l4, l5, l6, l7, l8, l9, m1, m2, m3, m4, m5, m6, m7, m8, m9, m10 };
    return find_record(key, record, 19, bufs, lens, number);
}

static int find_remove(int32_t key)
{
    enter();
    int rc = rs_free(key);
    if (rc) snprintf(find_error, sizeof find_error, "No search with key %d", key);
    leave();
    return rc;
}

EXPORT int EzFindPointsRemoveKey(int32_t key) { return find_remove(key); }

EXPORT int EzSimpleFindPointsRemoveKey(int32_t key) { return find_remove(key); }

static int last_error(char *buf, int len)
{
    enter();
    put(buf, len, find_error);
    leave();
    return 0;
}

EXPORT int EzFindPointsGetLastError(char *buf, int32_t len) { return last_error(buf, len); }

EXPORT int EzSimpleFindPointsGetLastError(char *buf, int32_t len) { return last_error(buf, len); }

/* The selection dialogs pick without a window: the first point or service, or all points. */
EXPORT int DnaSelectPoint(char *point, uint16_t len)
{
    enter();
    int rc = M.npoints ? 0 : -1;
    if (!rc) put(point, len, M.points[0].id);
    leave();
    return rc;
}

/* 1 when a point was picked. */
EXPORT int DnaSelectHistoryPoint(char *history, uint16_t lhistory, char *point, uint16_t lpoint)
{
    enter();
    for (int i = 0; i < M.npoints; i++) {
        if (M.points[i].history[0]) {
            put(history, lhistory, M.points[i].history);
            put(point, lpoint, M.points[i].id);
            leave();
            return 1;
        }
    }
    leave();
    return 0;
}

/* Points joined by '|' into a buffer of len; -2 with the length needed when it is too small. */
static int joined(char *buf, int32_t *len, const char *history, const char *initial, int extended, int single)
{
    size_t need = 1;
    int started = !initial || !*initial || !find_point(initial);
    char *all = calloc(1, 1);
    for (int i = 0; i < M.npoints; i++) {
        point_t *p = &M.points[i];
        started = started || !strcasecmp(p->id, initial);
        if (!started || (history && strcasecmp(p->history, history)))
            continue;
        const char *id = extended && p->extid[0] ? p->extid : p->id;
        all = realloc(all, need + strlen(id) + 1);
        if (need > 1) strcat(all, "|");
        strcat(all, id);
        need = strlen(all) + 1;
        if (single) break;
    }
    put(buf, *len, all);
    free(all);
    if ((int32_t)need > *len) {
        *len = (int32_t)need;
        return -2;
    }
    return need > 1 ? 0 : -1;
}

EXPORT int DnaSelectHistoryPoints(char *history, uint16_t lhistory, char *points, int32_t *lpoints)
{
    char first[64] = "", point[64];
    DnaSelectHistoryPoint(first, sizeof first, point, sizeof point);
    enter();
    put(history, lhistory, first);
    int rc = first[0] ? joined(points, lpoints, first, NULL, 0, 0) : -1;
    leave();
    return rc;
}

EXPORT int DnaSelectPoints(char *points, uint16_t len)
{
    int32_t size = len;
    enter();
    int rc = joined(points, &size, NULL, NULL, 0, 0);
    leave();
    return rc;
}

EXPORT int DnaSelectPointsEx(const char *initial, char *points, uint16_t len, int extended, int single)
{
    int32_t size = len;
    enter();
    int rc = joined(points, &size, NULL, initial, extended, single);
    leave();
    return rc;
}

EXPORT int DnaSelectService(const char *type, char *service, uint16_t len)
{
    enter();
    int key = service_rows(type, NULL);
    const char *name = rs_cell(key, 0, 0);
    if (name) put(service, len, name);
    rs_free(key);
    leave();
    return name ? 0 : -1;
}
