/* Stand-in for the eDNA LinkMX data connection (LinkMX.cs): connections are recorded, not opened.
 * Records and configuration records reach the model's points when sent: single records at once
 * while connected (queued while not, when queueing is on), blocks when flushed. */
#include "edna.h"
#include <stddef.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <unistd.h>

/* LinkMXReturnStatus */
#define ERROR_NO_POINT_ID (-100)
#define ERROR_NO_TIME (-101)
#define ERROR_NO_LONG_ID (-102)
#define ERROR_NO_EXT_ID (-103)
#define ERROR_NO_KEYS_AVAILABLE (-114)
#define ERROR_CONNECTION_UNAVAILABLE (-116)
#define ERROR_COPY_CACHE_FILE (-118)
#define ERROR_DEL_CACHE_FILE (-119)

typedef struct {
    int type, idkind;
    char id[130];
    int32_t secs, ms;
    int16_t status;
    double value;
    char text[32];
} mxrec_t;

typedef struct {
    int used, ack, queue, cache, connected, encryption, heartbeat;
    int32_t maxcache, maxbuffer;
    char cachefile[256], cachedir[256];
    char address[64], altaddress[64];
    uint16_t port, altport;
    char pointid[130], longid[130], extid[130];
    int32_t secs, ms;
    int sent, errors, naks;
    mxrec_t *pending;
    int npending;
} mxconn_t;

static mxconn_t conns[64];
static uint16_t queue_size = 1000;

static mxconn_t *conn(uint32_t key) { return key > 0 && key < 64 && conns[key].used ? &conns[key] : NULL; }

EXPORT int eDnaMxUniversalInitialize(uint32_t *key, int ack, int queue, int cache, int32_t maxcache, const char *cachefile, const char *cachedir, int32_t maxbuffer)
{
    enter();
    uint32_t k = 1;
    while (k < 64 && conns[k].used)
        k++;
    if (k == 64) { leave(); return ERROR_NO_KEYS_AVAILABLE; }
    mxconn_t *c = &conns[k];
    memset(c, 0, sizeof *c);
    *c = (mxconn_t){ .used = 1, .ack = ack, .queue = queue, .cache = cache, .maxcache = maxcache, .maxbuffer = maxbuffer };
    put(c->cachefile, sizeof c->cachefile, cachefile);
    put(c->cachedir, sizeof c->cachedir, cachedir);
    *key = k;
    leave();
    return 0;
}

static int connect_to(uint32_t key, const char *address, uint16_t port, const char *alt, uint16_t altport)
{
    enter();
    mxconn_t *c = conn(key);
    if (!c) { leave(); return ERROR_CONNECTION_UNAVAILABLE; }
    put(c->address, sizeof c->address, address);
    put(c->altaddress, sizeof c->altaddress, alt);
    c->port = port;
    c->altport = altport;
    c->connected = 1;
    leave();
    return 0;
}

EXPORT int eDnaMxUniversalDataConnect(uint32_t key, const char *address, uint16_t port, const char *alt, uint16_t altport)
{ return connect_to(key, address, port, alt, altport); }

EXPORT int eDnaMxUniversalDataConnectEx(uint32_t key, const char *address, uint16_t port, const char *alt, uint16_t altport,
    const char *client, uint16_t clientport, const char *clientalt, uint16_t clientaltport)
{ (void)client; (void)clientport; (void)clientalt; (void)clientaltport; return connect_to(key, address, port, alt, altport); }

EXPORT int eDnaMxUniversalIPandPortChange(uint32_t key, const char *address, uint16_t port, const char *alt, uint16_t altport)
{ return connect_to(key, address, port, alt, altport); }

EXPORT int SetConnectionToDataSource(uint32_t key, int on)
{
    enter();
    mxconn_t *c = conn(key);
    if (c) c->connected = on != 0;
    leave();
    return c ? 0 : ERROR_CONNECTION_UNAVAILABLE;
}

EXPORT void eDnaMxUniversalCloseSocket(uint32_t key)
{
    enter();
    mxconn_t *c = conn(key);
    if (c) {
        free(c->pending);
        memset(c, 0, sizeof *c);
    }
    leave();
}

/* A soft close keeps the connection's settings and queue. */
EXPORT void eDnaMxUniversalCloseSocketSoft(uint32_t key)
{
    enter();
    mxconn_t *c = conn(key);
    if (c) c->connected = 0;
    leave();
}

EXPORT int ISeDnaMxUniversalConnected(uint32_t key)
{
    enter();
    mxconn_t *c = conn(key);
    int connected = c && c->connected;
    leave();
    return connected;
}

/* The connection's own counters and settings, as LinkMXInternalStatus orders them. */
typedef struct {
    char id[25];
    char desc[50];
    int32_t idata;
    char data[20];
} perf_t;

static void pad(char *dst, int size, const char *src)
{
    memset(dst, ' ', (size_t)size);
    memcpy(dst, src, strlen(src) < (size_t)size ? strlen(src) : (size_t)size);
}

EXPORT int eDnaMxGetPerformanceInformation(uint32_t key, perf_t *records, int32_t *count)
{
    enter();
    mxconn_t *c = conn(key);
    if (!c) { leave(); return ERROR_CONNECTION_UNAVAILABLE; }
    int queued = 0;
    for (int i = 0; i < c->npending; i++)
        queued += c->pending[i].type == 0;
    struct { const char *id, *desc; int value; } perf[] = {
        { "SEND_COUNT", "Records sent", c->sent }, { "SEND_QUEUE_FULL", "Queue full", queued >= queue_size },
        { "SEND_QUEUE_COUNT", "Records waiting in the send queue", queued }, { "SEND_ERROR_COUNT", "Records refused", c->errors },
        { "NAK_COUNT", "Negative acknowledgements", c->naks }, { "QUEUING_DATA", "Queueing data", queued > 0 },
        { "ACK_ENABLED", "Acknowledgement enabled", c->ack }, { "QUEUE_ENABLED", "Queue enabled", c->queue },
        { "CACHE_ENABLED", "Cache enabled", c->cache }, { "CURRENT_CONNECTION", "Connected", c->connected },
        { "PRIMARY_CONNECTION", "Primary connection", c->connected }, { "SECONDARY_CONNECTION", "Secondary connection", 0 },
        { "QUEUE_COUNT", "Records in blocks waiting for a flush", c->npending - queued },
    };
    int n = 0;
    for (; n < 13 && n < *count; n++) {
        char text[24];
        snprintf(text, sizeof text, "%d", perf[n].value);
        pad(records[n].id, sizeof records[n].id, perf[n].id);
        pad(records[n].desc, sizeof records[n].desc, perf[n].desc);
        records[n].idata = perf[n].value;
        pad(records[n].data, sizeof records[n].data, text);
    }
    *count = n;
    leave();
    return 0;
}

/* Sends a record to its point; an empty id or time takes the connection's set id and time. */
static int send_record(mxconn_t *c, mxrec_t *r)
{
    static const size_t fields[] = { 0, offsetof(point_t, longid), offsetof(point_t, extid) };
    static const int missing[] = { ERROR_NO_POINT_ID, ERROR_NO_LONG_ID, ERROR_NO_EXT_ID };
    point_t *p = r->idkind == 0 ? find_short(r->id) : find_by(fields[r->idkind], r->id);
    if (!p) { c->errors++; return missing[r->idkind]; }
    apply_reading(p, r->secs, r->ms, r->text[0] ? strtod(r->text, NULL) : r->value, (uint16_t)r->status, r->text);
    c->sent++;
    return 0;
}

/* type 0 marks a single record waiting for the connection; others wait for a flush of that type. */
static int add(uint32_t key, int type, int block, int idkind, const char *id, int32_t time, uint16_t ms, int16_t status, double value, const char *text)
{
    enter();
    mxconn_t *c = conn(key);
    if (!c) { leave(); return ERROR_CONNECTION_UNAVAILABLE; }
    mxrec_t r = { block ? type : 0, idkind, "", time, ms, status, value, "" };
    const char *set = idkind == 0 ? c->pointid : idkind == 1 ? c->longid : c->extid;
    put(r.id, sizeof r.id, id && *id ? id : set);
    if (!time) { r.secs = c->secs; r.ms = c->ms; }
    put(r.text, sizeof r.text, text);
    int rc = !r.id[0] ? (idkind == 0 ? ERROR_NO_POINT_ID : idkind == 1 ? ERROR_NO_LONG_ID : ERROR_NO_EXT_ID) : !r.secs ? ERROR_NO_TIME : 0;
    if (!rc && !block && c->connected)
        rc = send_record(c, &r);
    else if (!rc && (block || c->queue)) {
        c->pending = realloc(c->pending, sizeof *c->pending * (size_t)(c->npending + 1));
        c->pending[c->npending++] = r;
    } else if (!rc)
        rc = ERROR_CONNECTION_UNAVAILABLE;
    leave();
    return rc;
}

#define ADD(Name, type, block, idkind) \
    EXPORT int Name(uint32_t key, const char *id, int32_t time, uint16_t ms, int16_t status, double value) \
    { return add(key, type, block, idkind, id, time, ms, status, value, NULL); }
#define ADD_ASCII(Name, type, idkind) \
    EXPORT int Name(uint32_t key, const char *id, int32_t time, uint16_t ms, int16_t status, const char *value) \
    { return add(key, type, 0, idkind, id, time, ms, status, 0, value); }

ADD(eDnaMxAddRec, 1, 0, 0) ADD(eDnaMxAddLongIdRec, 6, 0, 1) ADD(eDnaMxAddExtIdRec, 15, 0, 2)
ADD_ASCII(eDnaMxAddAsciiRec, 11, 0) ADD_ASCII(eDnaMxAddLongIdAsciiRec, 12, 1) ADD_ASCII(eDnaMxAddExtIdAsciiRec, 18, 2)
ADD(eDnaMxAddBlockRecByPointId, 2, 1, 0) ADD(eDnaMxAddLongIdBlockRecByLongId, 7, 1, 1) ADD(eDnaMxAddExtIdBlockRecByExtId, 16, 1, 2)
ADD(eDnaMxAddBlockRecByTime, 3, 1, 0) ADD(eDnaMxAddLongIdRecByTime, 8, 1, 1) ADD(eDnaMxAddExtIdRecByTime, 17, 1, 2)

/* Sends the records waiting for that request type (single records wait under type 0). */
EXPORT int eDnaMxFlushUniversalRecord(uint32_t key, int type)
{
    int rc = 0;
    enter();
    mxconn_t *c = conn(key);
    if (!c || !c->connected) { leave(); return ERROR_CONNECTION_UNAVAILABLE; }
    for (int i = 0; i < c->npending; i++) {
        if (c->pending[i].type != type && c->pending[i].type != 0)
            continue;
        int r = send_record(c, &c->pending[i]);
        if (r && !rc) rc = r;
        memmove(&c->pending[i], &c->pending[i + 1], sizeof *c->pending * (size_t)(c->npending - i - 1));
        c->npending--;
        i--;
    }
    leave();
    return rc;
}

EXPORT void eDnaMxSetPointId(uint32_t key, const char *id) { enter(); mxconn_t *c = conn(key); if (c) put(c->pointid, sizeof c->pointid, id); leave(); }

EXPORT void eDnaMxSetLongId(uint32_t key, const char *id) { enter(); mxconn_t *c = conn(key); if (c) put(c->longid, sizeof c->longid, id); leave(); }

EXPORT void eDnaMxSetExtId(uint32_t key, const char *id) { enter(); mxconn_t *c = conn(key); if (c) put(c->extid, sizeof c->extid, id); leave(); }

EXPORT void eDnaMxSetTime(uint32_t key, int32_t time, uint16_t ms) { enter(); mxconn_t *c = conn(key); if (c) { c->secs = time; c->ms = ms; } leave(); }

EXPORT int eDnaMxSetHeartBeat(uint32_t key, int period)
{
    enter();
    mxconn_t *c = conn(key);
    if (c) c->heartbeat = period;
    leave();
    return c ? 0 : ERROR_CONNECTION_UNAVAILABLE;
}

EXPORT int SetEncryption(uint32_t key, int on)
{
    enter();
    mxconn_t *c = conn(key);
    if (c) c->encryption = on != 0;
    leave();
    return c ? 0 : ERROR_CONNECTION_UNAVAILABLE;
}

EXPORT int GetEncryption(uint32_t key)
{
    enter();
    mxconn_t *c = conn(key);
    int on = c && c->encryption;
    leave();
    return on;
}

EXPORT void SetQueueSize(uint16_t size) { enter(); queue_size = size; leave(); }

EXPORT uint16_t GetQueueSize(void) { return queue_size; }

EXPORT const char *GetVersionString(void) { return "eDNA LinkMX stand-in 1.0"; }

/* Configuration records add or change the point the id names (a full id to add one). */
static int configure(uint32_t key, const char *pointid, const char *longid, const char *desc, const char *units, const char *type,
    const int *enabled, const double *values, const char *extid, const char *extdesc, const char **refs, int history)
{
    enter();
    mxconn_t *c = conn(key);
    if (!c || !c->connected) { leave(); return ERROR_CONNECTION_UNAVAILABLE; }
    point_t *p = find_short(pointid);
    if (!p && !(p = make_point(pointid))) { c->errors++; leave(); return ERROR_NO_POINT_ID; }
    if (history) keep_history(p);
    if (longid && *longid) put(p->longid, sizeof p->longid, longid);
    if (desc) put(p->desc, sizeof p->desc, desc);
    if (units) put(p->units, sizeof p->units, units);
    if (type && *type) p->kind = (type[0] == 'D' || type[0] == 'd') ? 'D' : p->kind == 'D' ? 'A' : p->kind;
    if (extid && *extid) put(p->extid, sizeof p->extid, extid);
    if (extdesc && *extdesc) put(p->extdesc, sizeof p->extdesc, extdesc);
    if (enabled) cm_limits(p, enabled, values);
    for (int i = 0; refs && i < 10; i++)
        put(p->refs[i], sizeof p->refs[i], refs[i]);
    c->sent++;
    leave();
    return 0;
}

/* Joins the 32-character segments that an extended id or description travels in. */
static void joined(char *out, size_t size, const char **segments, int n)
{
    out[0] = 0;
    for (int i = 0; i < n; i++)
        if (segments[i]) strncat(out, segments[i], size - strlen(out) - 1);
}

#define LIMITS int ra, int prio, const char *das, const char *dns, int hoorOn, double hoor, int haOn, double ha, int hwOn, double hw, \
    int lwOn, double lw, int laOn, double la, int loorOn, double loor, int rh, int rfh, int fp, int mp, int hed, double hdb, int32_t group
#define LIMIT_VALUES int enabled[] = { hoorOn, haOn, hwOn, lwOn, laOn, loorOn }; double values[] = { hoor, ha, hw, lw, la, loor }; \
    (void)ra; (void)prio; (void)das; (void)dns; (void)rfh; (void)fp; (void)mp; (void)hed; (void)hdb; (void)group;

EXPORT int eDnaMxAddConfigRec(uint32_t key, const char *id, const char *longid, const char *desc, const char *units, const char *type, LIMITS,
    const char *extid, const char *extdesc)
{ LIMIT_VALUES return configure(key, id, longid, desc, units, type, enabled, values, extid, extdesc, NULL, rh); }

EXPORT int eDnaMxAddConfigRecChannelNum(uint32_t key, int32_t channel, const char *id, const char *longid, const char *desc, const char *units,
    const char *type, LIMITS, const char *extid, const char *extdesc)
{ LIMIT_VALUES (void)channel; return configure(key, id, longid, desc, units, type, enabled, values, extid, extdesc, NULL, rh); }

#define SPARES9 const char *s1, const char *s2, const char *s3, const char *s4, const char *s5, const char *s6, const char *s7, const char *s8, const char *s9

EXPORT int eDnaMxAddConfigExtendedRec(uint32_t key, const char *id, const char *longid, const char *desc, const char *units, const char *type, LIMITS,
    const char *extid, const char *extdesc, SPARES9)
{
    LIMIT_VALUES
    (void)s1; (void)s2; (void)s3; (void)s4; (void)s5; (void)s6; (void)s7; (void)s8; (void)s9;
    return configure(key, id, longid, desc, units, type, enabled, values, extid, extdesc, NULL, rh);
}

EXPORT int eDnaMxAddConfigExtendedRecChannelNum(uint32_t key, int32_t channel, const char *id, const char *longid, const char *desc,
    const char *units, const char *type, LIMITS, const char *extid, const char *extdesc, SPARES9)
{
    LIMIT_VALUES
    (void)channel; (void)s1; (void)s2; (void)s3; (void)s4; (void)s5; (void)s6; (void)s7; (void)s8; (void)s9;
    return configure(key, id, longid, desc, units, type, enabled, values, extid, extdesc, NULL, rh);
}

/* Spares 10 to 13 carry the extended id, 14 to 20 the extended description, 32 characters each. */
EXPORT int eDnaMxAddConfigRecEx(uint32_t key, const char *id, const char *longid, const char *desc, const char *units, const char *type,
    int ra, int prio, const char *das, const char *dns, int invert, int hoorOn, double hoor, int haOn, double ha, int hwOn, double hw,
    int lwOn, double lw, int laOn, double la, int loorOn, double loor, int rh, int rfh, int fp, int mp, int hed, double hdb, int32_t group,
    SPARES9, const char *s10, const char *s11, const char *s12, const char *s13, const char *s14, const char *s15, const char *s16,
    const char *s17, const char *s18, const char *s19, const char *s20)
{
    LIMIT_VALUES
    (void)invert; (void)s1; (void)s2; (void)s3; (void)s4; (void)s5; (void)s6; (void)s7; (void)s8; (void)s9;
    const char *idparts[] = { s10, s11, s12, s13 }, *descparts[] = { s14, s15, s16, s17, s18, s19, s20 };
    char extid[130], extdesc[230];
    joined(extid, sizeof extid, idparts, 4);
    joined(extdesc, sizeof extdesc, descparts, 7);
    return configure(key, id, longid, desc, units, type, enabled, values, extid, extdesc, NULL, rh);
}

EXPORT int eDnaMxAddConfigReferenceFields(uint32_t key, const char *id, const char *longid, const char *extid, const char *r1, const char *r2,
    const char *r3, const char *r4, const char *r5, const char *r6, const char *r7, const char *r8, const char *r9, const char *r10)
{
    const char *refs[] = { r1, r2, r3, r4, r5, r6, r7, r8, r9, r10 };
    enter();
    point_t *p = id && *id ? find_short(id) : longid && *longid ? find_by(offsetof(point_t, longid), longid) : find_by(offsetof(point_t, extid), extid);
    int rc = p ? configure(key, p->id, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL, refs, 0) : ERROR_NO_POINT_ID;
    leave();
    return rc;
}

static int delete_config(uint32_t key, point_t *p, int missing)
{
    enter();
    mxconn_t *c = conn(key);
    int rc = !c || !c->connected ? ERROR_CONNECTION_UNAVAILABLE : !p ? missing : 0;
    if (!rc) {
        remove_point(p);
        c->sent++;
    }
    leave();
    return rc;
}

EXPORT int eDnaMxDeleteConfigurationRec(uint32_t key, const char *id) { enter(); int rc = delete_config(key, find_short(id), ERROR_NO_POINT_ID); leave(); return rc; }

EXPORT int eDnaMxDeleteLongIdConfigurationRec(uint32_t key, const char *id)
{ enter(); int rc = delete_config(key, find_by(offsetof(point_t, longid), id), ERROR_NO_LONG_ID); leave(); return rc; }

EXPORT int eDnaMxDeleteExtIdConfigurationRec(uint32_t key, const char *id)
{ enter(); int rc = delete_config(key, find_by(offsetof(point_t, extid), id), ERROR_NO_EXT_ID); leave(); return rc; }

/* The cache file is cachedir/cachefile. */
EXPORT int eDnaMxCopyCacheFiles(uint32_t key, const char *path)
{
    char from[600], to[1024];
    enter();
    mxconn_t *c = conn(key);
    if (!c) { leave(); return ERROR_COPY_CACHE_FILE; }
    snprintf(from, sizeof from, "%s/%s", c->cachedir, c->cachefile);
    snprintf(to, sizeof to, "%s/%s", path, c->cachefile);
    leave();
    return copy_file(from, to) ? ERROR_COPY_CACHE_FILE : 0;
}

EXPORT int eDnaMxDeleteCacheFiles(uint32_t key)
{
    char path[600];
    enter();
    mxconn_t *c = conn(key);
    if (c) snprintf(path, sizeof path, "%s/%s", c->cachedir, c->cachefile);
    leave();
    return c && !unlink(path) ? 0 : ERROR_DEL_CACHE_FILE;
}
