/* Stand-in for the CHaD (class hierarchy and data) server and its client calls (CHaD.cs, in
 * ezdnaapi.dll and ednaxmlremote.dll): classes, class attributes, instances, attribute values and
 * data points kept in the model; the server URL is recorded, never called. An instance's path is
 * its ancestors' names and its own joined by '/'; an attribute path is "instance path.attribute";
 * a reference is "control:instance path.attribute". */
#include "edna.h"
#include <stdarg.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>

typedef struct { int id, parent; char name[128], server[64]; } chclass_t;
typedef struct { int id, cls, array, maxlen; char name[128], type[32], qualifier[64]; } chattr_t;
typedef struct { int id, parent, cls; char name[128], server[64]; } chinst_t;
typedef struct { int inst, attr, id; char value[256], source[64]; } chval_t;
typedef struct { int id; char source[64], point[130], shortpt[64], desc[128], server[64]; } chpoint_t;
typedef struct { int inst, point; } chlink_t;

static chclass_t *classes; static int nclasses;
static chattr_t *attrs; static int nattrs;
static chinst_t *insts; static int ninsts;
static chval_t *vals; static int nvals;
static chpoint_t *points; static int npoints;
static chlink_t *links; static int nlinks;
static int next_id = 1;
static server_t server;
static char error_text[256], effective[64];

#define ADD(arr, n) (arr = realloc(arr, sizeof *(arr) * (size_t)((n) + 1)), memset(&(arr)[n], 0, sizeof *(arr)), &(arr)[(n)++])
#define REMOVE(arr, n, i) (memmove(&(arr)[i], &(arr)[(i) + 1], sizeof *(arr) * (size_t)((n) - (i) - 1)), (n)--)

void chad_reset(void)
{
    nclasses = nattrs = ninsts = nvals = npoints = nlinks = 0;
    next_id = 1;
    memset(&server, 0, sizeof server);
    error_text[0] = effective[0] = 0;
}

static int fail(const char *text)
{
    put(error_text, sizeof error_text, text);
    leave();
    return -1;
}

static int same(const char *a, const char *b) { return !strcasecmp(a ? a : "", b ? b : ""); }

static chclass_t *class_of(const char *name, int id)
{
    for (int i = 0; i < nclasses; i++)
        if (id > 0 ? classes[i].id == id : name && *name && same(classes[i].name, name))
            return &classes[i];
    return NULL;
}

static chinst_t *inst_by_id(int id)
{
    for (int i = 0; i < ninsts; i++)
        if (insts[i].id == id) return &insts[i];
    return NULL;
}

static void path_of(const chinst_t *in, char *out, size_t size)
{
    char rest[1024];
    const chinst_t *parent = inst_by_id(in->parent);
    if (parent) {
        path_of(parent, rest, sizeof rest);
        snprintf(out, size, "%s/%s", rest, in->name);
    } else {
        snprintf(out, size, "%s", in->name);
    }
}

/* An instance by id, by path, or by name (under a parent when one is named). */
static chinst_t *inst_of(const char *parent, const char *name, int id)
{
    char path[1024];
    for (int i = 0; i < ninsts; i++) {
        chinst_t *in = &insts[i];
        chinst_t *up = inst_by_id(in->parent);
        path_of(in, path, sizeof path);
        if (id > 0 ? in->id == id : name && *name && (same(path, name) || (same(in->name, name) && (!parent || !*parent || (up && same(up->name, parent))))))
            return in;
    }
    return NULL;
}

static chattr_t *attr_of(int cls, const char *name, int id)
{
    for (const chclass_t *c = class_of(NULL, cls); c; c = class_of(NULL, c->parent))
        for (int i = 0; i < nattrs; i++)
            if (attrs[i].cls == c->id && (id > 0 ? attrs[i].id == id : same(attrs[i].name, name)))
                return &attrs[i];
    return NULL;
}

static chval_t *val_of(int inst, int attr)
{
    for (int i = 0; i < nvals; i++)
        if (vals[i].inst == inst && vals[i].attr == attr) return &vals[i];
    return NULL;
}

static chpoint_t *point_by_id(int id)
{
    for (int i = 0; i < npoints; i++)
        if (points[i].id == id) return &points[i];
    return NULL;
}

EXPORT int EzChadResolveServerUrl(void) { enter(); int rc = M.chadserver[0] ? 0 : -1; leave(); return rc ? rc : server_url(&server, M.chadserver); }

EXPORT int EzChadSetServerUrl(const char *text) { return server_url(&server, text); }

EXPORT int EzChadSetServerUrlIpPort(const char *address, uint16_t port) { return server_url_ip(&server, address, port); }

EXPORT int EzChadGetServerUrl(char *buf, uint16_t len) { return server_get(&server, buf, len); }

EXPORT int EzChadLoadServer(void) { return server_load(&server, 1); }

EXPORT int EzChadUnloadServer(void) { return server_load(&server, 0); }

EXPORT int EzChadIsServerConnected(void) { enter(); int on = server.loaded; leave(); return on; }

EXPORT int EzChadSetEffectiveDate(const char *date)
{
    enter();
    put(effective, sizeof effective, date);
    leave();
    return date && *date ? 0 : -1;
}

EXPORT int EzChadSplitInstAttribPath(const char *path, char *inst, int linst, char *attr, int lattr)
{
    const char *dot = path ? strrchr(path, '.') : NULL;
    if (!dot) return -1;
    char copy[1024];
    put(copy, (int)(dot - path + 1 < (long)sizeof copy ? dot - path + 1 : (long)sizeof copy), path);
    put(inst, linst, copy);
    put(attr, lattr, dot + 1);
    return 0;
}

EXPORT int EzChadSplitReference(const char *reference, char *control, int lcontrol, char *inst, int linst, char *attr, int lattr)
{
    const char *colon = reference ? strchr(reference, ':') : NULL;
    if (!colon) return -1;
    char copy[256];
    put(copy, (int)(colon - reference + 1 < (long)sizeof copy ? colon - reference + 1 : (long)sizeof copy), reference);
    put(control, lcontrol, copy);
    return EzChadSplitInstAttribPath(colon + 1, inst, linst, attr, lattr);
}

/* Instance queries: by parent (0), class (1), path (2) or instance (3). Rows: server, parent, parent
 * id, class, class id, path, instance, instance id. */
static int get_instances(int type, const char *server, const char *parent, int parentId, const char *cls, int classId, const char *path,
    const char *name, int id, int32_t *key)
{
    char text[1024], pid[16], cid[16], iid[16];
    enter();
    *key = rs_new(8);
    chinst_t *up = type == 0 ? inst_of(NULL, parent, parentId) : NULL;
    chclass_t *c = type == 1 ? class_of(cls, classId) : NULL;
    if ((type == 0 && ((parent && *parent) || parentId > 0) && !up) || (type == 1 && !c)) {
        rs_free(*key);
        return fail("No such parent or class");
    }
    for (int i = 0; i < ninsts; i++) {
        chinst_t *in = &insts[i];
        path_of(in, text, sizeof text);
        int ok = (!server || !*server || same(server, in->server))
            && (type == 0 ? in->parent == (up ? up->id : 0) : type == 1 ? in->cls == c->id : type == 2 ? same(text, path)
                : id > 0 ? in->id == id : same(in->name, name));
        if (!ok) continue;
        chinst_t *p = inst_by_id(in->parent);
        chclass_t *k = class_of(NULL, in->cls);
        snprintf(pid, sizeof pid, "%d", p ? p->id : -1);
        snprintf(cid, sizeof cid, "%d", k ? k->id : -1);
        snprintf(iid, sizeof iid, "%d", in->id);
        const char *cells[] = { in->server, p ? p->name : "", pid, k ? k->name : "", cid, text, in->name, iid };
        rs_add(*key, cells);
    }
    leave();
    return 0;
}

EXPORT int EzChadGetInstance(int type, const char *server, const char *parent, int parentId, const char *cls, int classId, const char *path,
    const char *name, int id, int32_t *key)
{ return get_instances(type, server, parent, parentId, cls, classId, path, name, id, key); }

EXPORT int GetChadInstanceVB(const char *server_url, int type, const char *server, const char *parent, int parentId, const char *cls, int classId,
    const char *path, const char *name, int id, int32_t *key)
{ (void)server_url; return get_instances(type, server, parent, parentId, cls, classId, path, name, id, key); }

EXPORT int GetChadInstanceByAttributeVB(const char *server_url, const char *cls, const char *attr, const char *value, int32_t *key)
{
    char text[1024], pid[16], cid[16], iid[16];
    (void)server_url;
    enter();
    chclass_t *c = class_of(cls, 0);
    if (!c) return fail("No such class");
    *key = rs_new(8);
    for (int i = 0; i < ninsts; i++) {
        chinst_t *in = &insts[i];
        chattr_t *a = attr_of(in->cls, attr, 0);
        chval_t *v = a ? val_of(in->id, a->id) : NULL;
        if (in->cls != c->id || !v || !same(v->value, value)) continue;
        chinst_t *p = inst_by_id(in->parent);
        path_of(in, text, sizeof text);
        snprintf(pid, sizeof pid, "%d", p ? p->id : -1);
        snprintf(cid, sizeof cid, "%d", c->id);
        snprintf(iid, sizeof iid, "%d", in->id);
        const char *cells[] = { in->server, p ? p->name : "", pid, c->name, cid, text, in->name, iid };
        rs_add(*key, cells);
    }
    leave();
    return 0;
}

/* Copies a record's cells as the layout says: s a text into a (buffer, length) pair, i an int,
 * u an unsigned short, d a double, - a cell skipped. */
static int record(int32_t key, int32_t row, const char *layout, ...)
{
    va_list args;
    enter();
    if (!rs_cell(key, row, 0))
        return fail("No such record");
    va_start(args, layout);
    for (int col = 0; layout[col]; col++) {
        const char *cell = rs_cell(key, row, col);
        if (layout[col] == 's') {
            char *buf = va_arg(args, char *);
            int len = va_arg(args, int);
            put(buf, len, cell);
        } else if (layout[col] == 'i') {
            *va_arg(args, int32_t *) = (int32_t)strtol(cell, NULL, 10);
        } else if (layout[col] == 'u') {
            *va_arg(args, uint16_t *) = (uint16_t)strtol(cell, NULL, 10);
        } else if (layout[col] == 'd') {
            *va_arg(args, double *) = strtod(cell, NULL);
        }
    }
    va_end(args);
    leave();
    return 0;
}

#define INSTANCE_REC(Name) \
    EXPORT int Name(int32_t key, int32_t row, char *s, int ls, char *p, int lp, int32_t *pid, char *c, int lc, int32_t *cid, char *pa, int lpa, char *n, int ln, int32_t *id) \
    { return record(key, row, "ssisissi", s, ls, p, lp, pid, c, lc, cid, pa, lpa, n, ln, id); }

INSTANCE_REC(EzChadGetInstanceRec) INSTANCE_REC(GetChadInstanceVBRec)

EXPORT int EzChadGetInstanceSize(int32_t key) { return rs_size(key); }
EXPORT int GetChadInstanceVBSize(int32_t key) { return rs_size(key); }
EXPORT int EzChadGetInstanceRemoveKey(int32_t key) { return rs_remove(key); }
EXPORT int GetChadInstanceVBRemoveKey(int32_t key) { return rs_remove(key); }

/* Attributes of an instance (its class's and the inherited ones), with each value and, when the
 * value names an eDNA point, that point's current reading. Rows: server, parent, parent id,
 * instance, instance id, attribute, attribute id, path, type, array flag, value, data source,
 * point value text, point value, time text, time, status text, status, description, units, result. */
static int get_attributes(const char *server, const char *parent, const char *name, int id, const char *attr, int attrId, const char *path, int32_t *key)
{
    char text[1024], cells_num[6][32], inst[1024], named[128];
    enter();
    chinst_t *in = path && *path ? NULL : inst_of(parent, name, id);
    if (path && *path) {
        if (!EzChadSplitInstAttribPath(path, inst, sizeof inst, named, sizeof named)) { in = inst_of(NULL, inst, 0); attr = named; }
        else in = inst_of(NULL, path, 0);
    }
    if (!in || (server && *server && !same(server, in->server))) return fail("No such instance");
    *key = rs_new(21);
    path_of(in, text, sizeof text);
    chinst_t *up = inst_by_id(in->parent);
    for (const chclass_t *c = class_of(NULL, in->cls); c; c = class_of(NULL, c->parent)) {
        for (int i = 0; i < nattrs; i++) {
            chattr_t *a = &attrs[i];
            if (a->cls != c->id || (attrId > 0 ? a->id != attrId : attr && *attr && !same(a->name, attr)))
                continue;
            chval_t *v = val_of(in->id, a->id);
            point_t *p = v ? find_point(v->value) : NULL;
            char value[64] = "", time[64] = "", status[128] = "", full[1100];
            if (p) {
                value_text(p, value, sizeof value);
                format_time(p->secs, time, sizeof time);
                char service[64];
                service_of(p->id, service, sizeof service);
                status_text(p->status, service, status, sizeof status);
            }
            snprintf(full, sizeof full, "%s.%s", text, a->name);
            snprintf(cells_num[0], 32, "%d", up ? up->id : -1);
            snprintf(cells_num[1], 32, "%d", in->id);
            snprintf(cells_num[2], 32, "%d", a->id);
            snprintf(cells_num[3], 32, "%d", a->array);
            snprintf(cells_num[4], 32, "%.17g", p ? p->value : 0);
            snprintf(cells_num[5], 32, "%d", p ? p->secs : 0);
            char st[16], rc[16];
            snprintf(st, sizeof st, "%d", p ? p->status : 0);
            snprintf(rc, sizeof rc, "%d", p ? 0 : DNACLIENT_NONAME);
            const char *cells[] = { in->server, up ? up->name : "", cells_num[0], in->name, cells_num[1], a->name, cells_num[2], full, a->type,
                cells_num[3], v ? v->value : "", v ? v->source : "", value, cells_num[4], time, cells_num[5], status, st,
                p ? p->desc : "", p ? p->units : "", rc };
            rs_add(*key, cells);
        }
    }
    leave();
    return 0;
}

EXPORT int EzChadGetInstAttribute(int type, int full, const char *server, const char *parent, const char *name, int id, const char *attr, int attrId,
    const char *path, int32_t *key)
{ (void)type; (void)full; return get_attributes(server, parent, name, id, attr, attrId, path, key); }

EXPORT int GetChadInstAttributeVB(const char *server_url, int type, int full, const char *server, const char *parent, const char *name, int id,
    const char *attr, int attrId, const char *path, int32_t *key)
{ (void)server_url; (void)type; (void)full; return get_attributes(server, parent, name, id, attr, attrId, path, key); }

#define BASE_ARGS char *s, int ls, char *p, int lp, int32_t *pid, char *n, int ln, int32_t *iid, char *a, int la, int32_t *aid, char *pa, int lpa, \
    char *t, int lt, int32_t *arr, char *v, int lv, char *ds, int lds
#define BASE_LAYOUT "ssisisississ"
#define BASE_VALUES s, ls, p, lp, pid, n, ln, iid, a, la, aid, pa, lpa, t, lt, arr, v, lv, ds, lds

EXPORT int EzChadGetInstAttributeRec(int32_t key, int32_t row, BASE_ARGS, char *vs, int lvs, double *val, char *ts, int lts, int32_t *time,
    char *ss, int lss, uint16_t *status, char *d, int ld, char *u, int lu, int32_t *result)
{ return record(key, row, BASE_LAYOUT "sdsisussi", BASE_VALUES, vs, lvs, val, ts, lts, time, ss, lss, status, d, ld, u, lu, result); }

EXPORT int GetChadInstAttributeVBRec(int32_t key, int32_t row, BASE_ARGS, char *vs, int lvs, double *val, char *ts, int lts, int32_t *time,
    char *ss, int lss, int32_t *status, char *d, int ld, char *u, int lu, int32_t *result)
{ return record(key, row, BASE_LAYOUT "sdsisissi", BASE_VALUES, vs, lvs, val, ts, lts, time, ss, lss, status, d, ld, u, lu, result); }

/* The base record leaves out the data point; its result is always 0. */
static int base_record(int32_t key, int32_t row, BASE_ARGS, int32_t *result)
{
    int rc = record(key, row, BASE_LAYOUT, BASE_VALUES);
    if (!rc) *result = 0;
    return rc;
}

EXPORT int EzChadGetInstAttributeRecBase(int32_t key, int32_t row, BASE_ARGS, int32_t *result) { return base_record(key, row, BASE_VALUES, result); }

EXPORT int GetChadInstAttributeVBRecBase(int32_t key, int32_t row, BASE_ARGS, int32_t *result) { return base_record(key, row, BASE_VALUES, result); }

/* The data-point part alone: the record's cells after the base ones. */
static int point_data(int32_t key, int32_t row, char *vs, int lvs, double *val, char *ts, int lts, int32_t *time, char *ss, int lss,
    void *status, int wide, char *d, int ld, char *u, int lu, int32_t *result)
{
    return record(key, row, wide ? "------------sdsisissi" : "------------sdsisussi", vs, lvs, val, ts, lts, time, ss, lss, status, d, ld, u, lu, result);
}

EXPORT int EzChadGetInstAttributeRecPtData(int32_t key, int32_t row, char *vs, int lvs, double *val, char *ts, int lts, int32_t *time, char *ss, int lss,
    uint16_t *status, char *d, int ld, char *u, int lu, int32_t *result)
{ return point_data(key, row, vs, lvs, val, ts, lts, time, ss, lss, status, 0, d, ld, u, lu, result); }

EXPORT int GetChadInstAttributeVBRecPtData(int32_t key, int32_t row, char *vs, int lvs, double *val, char *ts, int lts, int32_t *time, char *ss, int lss,
    int32_t *status, char *d, int ld, char *u, int lu, int32_t *result)
{ return point_data(key, row, vs, lvs, val, ts, lts, time, ss, lss, status, 1, d, ld, u, lu, result); }

EXPORT int EzChadGetInstAttributeSize(int32_t key) { return rs_size(key); }
EXPORT int GetChadInstAttributeVBSize(int32_t key) { return rs_size(key); }
EXPORT int EzChadGetInstAttributeRemoveKey(int32_t key) { return rs_remove(key); }
EXPORT int GetChadInstAttributeVBRemoveKey(int32_t key) { return rs_remove(key); }

/* Data point queries: by instance (0), point (1), description (2), attribute (3) or class (4),
 * names as patterns. Rows: server, point, description, point id, class, class id, attribute,
 * attribute id, path, data source, source type. */
static int get_points(int type, const char *server, const char *parent, const char *name, int id, const char *attr, const char *cls, const char *point,
    const char *desc, const char *source, int32_t *key)
{
    enter();
    *key = rs_new(11);
    for (int i = 0; i < npoints; i++) {
        chpoint_t *pt = &points[i];
        chinst_t *in = NULL;
        chattr_t *a = NULL;
        for (int l = 0; l < nlinks && !in; l++)
            if (links[l].point == pt->id) in = inst_by_id(links[l].inst);
        for (int v = 0; v < nvals && !a; v++) {
            if (!same(vals[v].value, pt->point)) continue;
            for (int k = 0; k < nattrs; k++)
                if (attrs[k].id == vals[v].attr) a = &attrs[k];
            if (!in) in = inst_by_id(vals[v].inst);
        }
        chclass_t *c = in ? class_of(NULL, in->cls) : NULL;
        chinst_t *target = type == 0 ? inst_of(parent, name, id) : NULL;
        int ok = (!server || !*server || same(server, pt->server)) && (!source || !*source || same(source, pt->source))
            && (type == 0 ? target && in == target : type == 1 ? matches(point, pt->point) : type == 2 ? matches(desc, pt->desc)
                : type == 3 ? a && matches(attr, a->name) : c && matches(cls, c->name));
        if (!ok) continue;
        char path[1024] = "", pid[16], cid[16], aid[16];
        if (in) path_of(in, path, sizeof path);
        snprintf(pid, sizeof pid, "%d", pt->id);
        snprintf(cid, sizeof cid, "%d", c ? c->id : -1);
        snprintf(aid, sizeof aid, "%d", a ? a->id : -1);
        const char *cells[] = { pt->server, pt->point, pt->desc, pid, c ? c->name : "", cid, a ? a->name : "", aid, path, pt->source,
            find_point(pt->point) ? "eDNA" : "" };
        rs_add(*key, cells);
    }
    leave();
    return 0;
}

EXPORT int EzGetChadPointEx(int type, const char *server, const char *parent, const char *name, int id, const char *attr, const char *cls,
    const char *point, const char *desc, const char *source, const char *sourceType, int32_t *key)
{ (void)sourceType; return get_points(type, server, parent, name, id, attr, cls, point, desc, source, key); }

EXPORT int GetChadPointVB(const char *server_url, int type, const char *server, const char *parent, const char *name, int id, const char *attr,
    const char *cls, const char *point, const char *desc, const char *source, int32_t *key)
{ (void)server_url; return get_points(type, server, parent, name, id, attr, cls, point, desc, source, key); }

EXPORT int GetChadPointExVB(const char *server_url, int type, const char *server, const char *parent, const char *name, int id, const char *attr,
    const char *cls, const char *point, const char *desc, const char *source, const char *sourceType, int32_t *key)
{ (void)server_url; (void)sourceType; return get_points(type, server, parent, name, id, attr, cls, point, desc, source, key); }

#define POINT_ARGS char *s, int ls, char *p, int lp, char *d, int ld, int32_t *pid, char *c, int lc, int32_t *cid, char *a, int la, int32_t *aid, \
    char *pa, int lpa, char *ds, int lds
#define POINT_VALUES s, ls, p, lp, d, ld, pid, c, lc, cid, a, la, aid, pa, lpa, ds, lds

EXPORT int EzGetChadPointExRec(int32_t key, int32_t row, POINT_ARGS, char *st, int lst) { return record(key, row, "sssisisiss" "s", POINT_VALUES, st, lst); }
EXPORT int GetChadPointExVBRec(int32_t key, int32_t row, POINT_ARGS, char *st, int lst) { return record(key, row, "sssisisiss" "s", POINT_VALUES, st, lst); }
EXPORT int GetChadPointVBRec(int32_t key, int32_t row, POINT_ARGS) { return record(key, row, "sssisisiss", POINT_VALUES); }

EXPORT int EzGetChadPointExSize(int32_t key) { return rs_size(key); }
EXPORT int GetChadPointVBSize(int32_t key) { return rs_size(key); }
EXPORT int GetChadPointExVBSize(int32_t key) { return rs_size(key); }
EXPORT int EzGetChadPointExRemoveKey(int32_t key) { return rs_remove(key); }
EXPORT int GetChadPointVBRemoveKey(int32_t key) { return rs_remove(key); }
EXPORT int GetChadPointExVBRemoveKey(int32_t key) { return rs_remove(key); }

/* Classes: under a parent class (0), or one by name or id (1). Rows: server, parent, parent id,
 * class, class id. */
EXPORT int GetChadClassVB(const char *server_url, int type, const char *server, const char *parent, int parentId, const char *cls, int classId, int32_t *key)
{
    (void)server_url;
    enter();
    chclass_t *up = type == 0 ? class_of(parent, parentId) : NULL;
    *key = rs_new(5);
    for (int i = 0; i < nclasses; i++) {
        chclass_t *c = &classes[i];
        int ok = (!server || !*server || same(server, c->server))
            && (type == 0 ? c->parent == (up ? up->id : 0) : classId > 0 ? c->id == classId : matches(cls, c->name));
        if (!ok) continue;
        chclass_t *p = class_of(NULL, c->parent);
        char pid[16], id[16];
        snprintf(pid, sizeof pid, "%d", p ? p->id : -1);
        snprintf(id, sizeof id, "%d", c->id);
        const char *cells[] = { c->server, p ? p->name : "", pid, c->name, id };
        rs_add(*key, cells);
    }
    leave();
    return 0;
}

EXPORT int GetChadClassVBRec(int32_t key, int32_t row, char *s, int ls, char *p, int lp, int32_t *pid, char *c, int lc, int32_t *cid)
{ return record(key, row, "ssisi", s, ls, p, lp, pid, c, lc, cid); }
EXPORT int GetChadClassVBSize(int32_t key) { return rs_size(key); }
EXPORT int GetChadClassVBRemoveKey(int32_t key) { return rs_remove(key); }

/* A class's attributes, its own and inherited. Rows: server, class, class id, attribute, attribute
 * id, type, inherited, array flag, maximum array length, array qualifier. */
EXPORT int GetChadClassAttributeVB(const char *server_url, const char *server, const char *cls, int classId, int32_t *key)
{
    (void)server_url; (void)server;
    enter();
    chclass_t *own = class_of(cls, classId);
    if (!own) return fail("No such class");
    *key = rs_new(10);
    for (chclass_t *c = own; c; c = class_of(NULL, c->parent)) {
        for (int i = 0; i < nattrs; i++) {
            chattr_t *a = &attrs[i];
            if (a->cls != c->id) continue;
            char cid[16], aid[16], inh[4], arr[4], max[16];
            snprintf(cid, sizeof cid, "%d", own->id);
            snprintf(aid, sizeof aid, "%d", a->id);
            snprintf(inh, sizeof inh, "%d", c != own);
            snprintf(arr, sizeof arr, "%d", a->array);
            snprintf(max, sizeof max, "%d", a->maxlen);
            const char *cells[] = { own->server, own->name, cid, a->name, aid, a->type, inh, arr, max, a->qualifier };
            rs_add(*key, cells);
        }
    }
    leave();
    return 0;
}

EXPORT int GetChadClassAttributeVBRec(int32_t key, int32_t row, char *s, int ls, char *c, int lc, int32_t *cid, char *a, int la, int32_t *aid,
    char *t, int lt, int32_t *inherited, int32_t *array, int32_t *max, char *q, int lq)
{ return record(key, row, "ssisisiiis", s, ls, c, lc, cid, a, la, aid, t, lt, inherited, array, max, q, lq); }
EXPORT int GetChadClassAttributeVBSize(int32_t key) { return rs_size(key); }
EXPORT int GetChadClassAttributeVBRemoveKey(int32_t key) { return rs_remove(key); }

/* Edits: each Add returns its new id. */
EXPORT int AddChadClassVB(const char *server_url, const char *server, const char *parent, int parentId, const char *name, int32_t *id)
{
    (void)server_url;
    enter();
    chclass_t *up = class_of(parent, parentId);
    if (((parent && *parent) || parentId > 0) && !up) return fail("No such parent class");
    if (!name || !*name || class_of(name, 0)) return fail("A class needs a new name");
    int parentClass = up ? up->id : 0;
    chclass_t *c = ADD(classes, nclasses);
    c->id = *id = next_id++;
    c->parent = parentClass;
    put(c->name, sizeof c->name, name);
    put(c->server, sizeof c->server, server);
    leave();
    return 0;
}

EXPORT int AddChadClassAttributeVB(const char *server_url, const char *server, const char *cls, int classId, const char *name, const char *type,
    int array, int maxlen, const char *qualifier, int32_t *id)
{
    (void)server_url; (void)server;
    enter();
    chclass_t *c = class_of(cls, classId);
    if (!c) return fail("No such class");
    if (!name || !*name || attr_of(c->id, name, 0)) return fail("An attribute needs a new name");
    chattr_t *a = ADD(attrs, nattrs);
    a->id = *id = next_id++;
    a->cls = c->id;
    a->array = array;
    a->maxlen = maxlen;
    put(a->name, sizeof a->name, name);
    put(a->type, sizeof a->type, type);
    put(a->qualifier, sizeof a->qualifier, qualifier);
    leave();
    return 0;
}

EXPORT int AddChadInstanceVB(const char *server_url, const char *server, const char *parent, int parentId, const char *cls, int classId, const char *name, int32_t *id)
{
    (void)server_url;
    enter();
    chinst_t *up = inst_of(NULL, parent, parentId);
    chclass_t *c = class_of(cls, classId);
    if (((parent && *parent) || parentId > 0) && !up) return fail("No such parent instance");
    if (!c) return fail("No such class");
    int parentInstance = up ? up->id : 0;
    for (int i = 0; name && i < ninsts; i++)
        if (insts[i].parent == parentInstance && same(insts[i].name, name)) return fail("An instance needs a new name under its parent");
    if (!name || !*name) return fail("An instance needs a name");
    chinst_t *in = ADD(insts, ninsts);
    in->id = *id = next_id++;
    in->parent = parentInstance;
    in->cls = c->id;
    put(in->name, sizeof in->name, name);
    put(in->server, sizeof in->server, server);
    leave();
    return 0;
}

static int set_value(const char *parent, const char *name, int id, const char *attr, int attrId, const char *value, const char *source, int update)
{
    enter();
    chinst_t *in = inst_of(parent, name, id);
    chattr_t *a = in ? attr_of(in->cls, attr, attrId) : NULL;
    if (!in || !a) return fail("No such instance or attribute");
    chval_t *v = val_of(in->id, a->id);
    if (update != (v != NULL)) return fail(update ? "The attribute has no value" : "The attribute has a value");
    if (!v) {
        v = ADD(vals, nvals);
        v->inst = in->id;
        v->attr = a->id;
        v->id = next_id++;
    }
    put(v->value, sizeof v->value, value);
    put(v->source, sizeof v->source, source);
    leave();
    return 0;
}

EXPORT int AddChadInstanceAttribValVB(const char *server_url, const char *server, const char *parent, const char *name, int id, const char *attr, int attrId,
    const char *value, int valueId, const char *source)
{ (void)server_url; (void)server; (void)valueId; return set_value(parent, name, id, attr, attrId, value, source, 0); }

EXPORT int UpdateChadInstanceAttribValVB(const char *server_url, const char *server, const char *parent, const char *name, int id, const char *attr, int attrId,
    const char *value, int valueId, const char *source)
{ (void)server_url; (void)server; (void)valueId; return set_value(parent, name, id, attr, attrId, value, source, 1); }

static int add_point(const char *server, const char *source, const char *point, const char *shortpt, const char *desc, int32_t *id)
{
    enter();
    if (!point || !*point) return fail("A data point needs a name");
    chpoint_t *p = ADD(points, npoints);
    p->id = *id = next_id++;
    put(p->server, sizeof p->server, server);
    put(p->source, sizeof p->source, source);
    put(p->point, sizeof p->point, point);
    put(p->shortpt, sizeof p->shortpt, shortpt);
    put(p->desc, sizeof p->desc, desc);
    leave();
    return 0;
}

EXPORT int AddChadDataPointVB(const char *server_url, const char *server, const char *source, const char *point, const char *shortpt, const char *desc, int32_t *id)
{ (void)server_url; return add_point(server, source, point, shortpt, desc, id); }

/* An eDNA data point must name a point of the model. */
EXPORT int AddChadeDnaDataPointVB(const char *server_url, const char *server, const char *point, const char *shortpt, const char *desc, int32_t *id)
{
    (void)server_url;
    enter();
    int known = find_point(point) != NULL;
    if (!known) return fail("No such eDNA point");
    leave();
    return add_point(server, "eDNA", point, shortpt, desc, id);
}

EXPORT int AddChadInstanceDataPointVB(const char *server_url, const char *server, int instId, int pointId)
{
    (void)server_url; (void)server;
    enter();
    if (!inst_by_id(instId) || !point_by_id(pointId)) return fail("No such instance or data point");
    chlink_t *l = ADD(links, nlinks);
    l->inst = instId;
    l->point = pointId;
    leave();
    return 0;
}

EXPORT int DeleteChadInstanceDataPointVB(const char *server_url, const char *server, int instId, int pointId)
{
    (void)server_url; (void)server;
    enter();
    for (int i = 0; i < nlinks; i++)
        if (links[i].inst == instId && links[i].point == pointId) {
            REMOVE(links, nlinks, i);
            leave();
            return 0;
        }
    return fail("No such link");
}

EXPORT int DeleteChadInstanceAttribValVB(const char *server_url, const char *server, const char *parent, const char *name, int id, const char *attr, int attrId)
{
    (void)server_url; (void)server;
    enter();
    chinst_t *in = inst_of(parent, name, id);
    chattr_t *a = in ? attr_of(in->cls, attr, attrId) : NULL;
    chval_t *v = in && a ? val_of(in->id, a->id) : NULL;
    if (!v) return fail("No such attribute value");
    REMOVE(vals, nvals, v - vals);
    leave();
    return 0;
}

/* Deleting an instance deletes its values and links; one with child instances is refused. */
EXPORT int DeleteChadInstanceVB(const char *server_url, const char *server, const char *parent, const char *name, int id)
{
    (void)server_url; (void)server;
    enter();
    chinst_t *in = inst_of(parent, name, id);
    if (!in) return fail("No such instance");
    for (int i = 0; i < ninsts; i++)
        if (insts[i].parent == in->id) return fail("The instance has child instances");
    int gone = in->id;
    for (int i = nvals - 1; i >= 0; i--) if (vals[i].inst == gone) REMOVE(vals, nvals, i);
    for (int i = nlinks - 1; i >= 0; i--) if (links[i].inst == gone) REMOVE(links, nlinks, i);
    REMOVE(insts, ninsts, in - insts);
    leave();
    return 0;
}

EXPORT int DeleteChadClassAttributeVB(const char *server_url, const char *server, const char *cls, int classId, const char *name, int attrId)
{
    (void)server_url; (void)server;
    enter();
    chclass_t *c = class_of(cls, classId);
    for (int i = 0; c && i < nattrs; i++) {
        if (attrs[i].cls != c->id || (attrId > 0 ? attrs[i].id != attrId : !same(attrs[i].name, name))) continue;
        int gone = attrs[i].id;
        for (int v = nvals - 1; v >= 0; v--) if (vals[v].attr == gone) REMOVE(vals, nvals, v);
        REMOVE(attrs, nattrs, i);
        leave();
        return 0;
    }
    return fail("No such class attribute");
}

/* A class that instances or subclasses use is refused. */
EXPORT int DeleteChadClassVB(const char *server_url, const char *server, const char *cls, int classId)
{
    (void)server_url; (void)server;
    enter();
    chclass_t *c = class_of(cls, classId);
    if (!c) return fail("No such class");
    for (int i = 0; i < ninsts; i++) if (insts[i].cls == c->id) return fail("Instances use the class");
    for (int i = 0; i < nclasses; i++) if (classes[i].parent == c->id) return fail("Classes derive from the class");
    for (int i = nattrs - 1; i >= 0; i--) if (attrs[i].cls == c->id) REMOVE(attrs, nattrs, i);
    REMOVE(classes, nclasses, c - classes);
    leave();
    return 0;
}

EXPORT int GetLastChadErrorVB(char *buf, int len) { enter(); put(buf, len, error_text); leave(); return 0; }

/* eDNA point queries through the CHaD server: the model's point search, with paging. */
#define DNA_FILTERS const char *site, const char *service, const char *shortid, const char *longid, const char *extid, const char *desc, \
    const char *extdesc, const char *type, const char *unit, const char *r1, const char *r2, const char *r3, const char *r4, const char *r5, \
    const char *r6, const char *r7, const char *r8, const char *r9, const char *r10, int id

EXPORT int GetDnaPointsVB(const char *server_url, DNA_FILTERS, int start, int max, int32_t *key)
{
    const char *refs[] = { r1, r2, r3, r4, r5, r6, r7, r8, r9, r10 };
    (void)server_url;
    return find_points(site, service, shortid, longid, extid, desc, extdesc, type, unit, refs, id, start, max, key);
}

EXPORT int SearchDnaPointVB(const char *server_url, DNA_FILTERS, int32_t *total)
{
    const char *refs[] = { r1, r2, r3, r4, r5, r6, r7, r8, r9, r10 };
    int32_t key;
    (void)server_url;
    find_points(site, service, shortid, longid, extid, desc, extdesc, type, unit, refs, id, 0, 0, &key);
    *total = rs_size(key);
    rs_remove(key);
    return 0;
}

EXPORT int GetDnaPointsVBRec(int32_t key, int32_t row, char *b1, int l1, char *b2, int l2, char *b3, int l3, char *b4, int l4, char *b5, int l5,
    char *b6, int l6, char *b7, int l7, char *b8, int l8, char *b9, int l9, char *r1, int m1, char *r2, int m2, char *r3, int m3, char *r4, int m4,
    char *r5, int m5, char *r6, int m6, char *r7, int m7, char *r8, int m8, char *r9, int m9, char *r10, int m10, int32_t *id)
{
    char *bufs[] = { b1, b2, b3, b4, b5, b6, b7, b8, b9, r1, r2, r3, r4, r5, r6, r7, r8, r9, r10 };
    int32_t lens[] = { l1, l2, l3, l4, l5, l6, l7, l8, l9, m1, m2, m3, m4, m5, m6, m7, m8, m9, m10 };
    return find_record(key, row, 19, bufs, lens, id);
}

EXPORT int GetDnaPointsVBSize(int32_t key) { return rs_size(key); }
EXPORT int GetDnaPointsVBRemoveKey(int32_t key) { return rs_remove(key); }
