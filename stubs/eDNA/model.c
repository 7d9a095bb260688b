/* Stand-in for the eDNA system behind the native client libraries: the in-memory model and the
 * data file it is loaded from. Records, one a line, fields separated by '|', '#' starts a comment:
 *   service|site.service|type|status|description|maximum records
 *   refs|site.service|security|alarm|history|config|config table|admin|syslog|aux1|aux2
 *   point|site.service.id|kind|value|time|status|units|description|long id|extended id|extended description
 *     kind: A double, F float, I int64, S string (value is the text), D digital ("code label")
 *     time: UTC seconds, with milliseconds as a fraction (1717236000.250)
 *   sample|site.service.id|time|value|status          (a history sample, time as above)
 *   history|site.service|site.service.id              (the history service that keeps a point)
 *   statusmap|site.service|code|text                  (a service's custom status text)
 *   clientuser|name                                   (the client's user id)
 *   svcdir|site.service                               (the service directory)
 *   user|name|password                                (users the client may change to)
 *   secapp|application|description                    (security applications, their users, events,
 *   secappuser|application|user|access                 event users and administrator logins)
 *   secevent|application|event|description
 *   seceventuser|application|event|user|access
 *   secadmin|user|password
 *   appserv|folder                                    (the AppServ file store: folder/service/app/file)
 *   chadserver|url, aliasserver|url                   (the servers' configured addresses; never called) */
#define _GNU_SOURCE
#include "edna.h"
#include <ctype.h>
#include <fnmatch.h>
#include <stddef.h>
#include <math.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>
#include <time.h>

model_t M;
pthread_mutex_t model_lock = PTHREAD_RECURSIVE_MUTEX_INITIALIZER_NP;
static char loaded_path[4096];
static int loaded;

#define GROW(arr, n) (arr = realloc(arr, sizeof(*(arr)) * ((n) + 1)), memset(&(arr)[n], 0, sizeof(*(arr))), &(arr)[(n)++])

static void clear_model(void)
{
    for (int i = 0; i < M.npoints; i++)
        free(M.points[i].samples);
    free(M.points);
    free(M.services);
    free(M.statusmaps);
    table_t *tables[] = { &M.users, &M.secapps, &M.secappusers, &M.secevents, &M.seceventusers, &M.secadmins };
    for (int i = 0; i < 6; i++)
        free(tables[i]->rows);
    chad_reset();
    alias_reset();
    memset(&M, 0, sizeof M);
}

static void split_time(const char *text, int32_t *secs, int32_t *ms)
{
    double t = strtod(text, NULL);
    *secs = (int32_t)floor(t);
    *ms = (int32_t)lround((t - floor(t)) * 1000);
}

static void load_line(char *line)
{
    char *f[12] = {0};
    int n = 0;
    line[strcspn(line, "\r\n")] = 0;
    if (line[0] == '#' || line[0] == 0)
        return;
    for (char *s = line; n < 12; n++) {
        f[n] = s;
        s = strchr(s, '|');
        if (!s) { n++; break; }
        *s++ = 0;
    }
    for (int i = n; i < 12; i++)
        f[i] = "";

    if (!strcmp(f[0], "service")) {
        service_t *s = GROW(M.services, M.nservices);
        put(s->name, sizeof s->name, f[1]);
        put(s->type, sizeof s->type, f[2]);
        put(s->status, sizeof s->status, f[3]);
        put(s->desc, sizeof s->desc, f[4]);
        s->maxrecords = f[5][0] ? (uint32_t)strtoul(f[5], NULL, 0) : 10000;
    } else if (!strcmp(f[0], "refs")) {
        service_t *s = find_service(f[1]);
        for (int i = 0; s && i < 9; i++)
            put(s->refs[i], sizeof s->refs[i], f[i + 2]);
    } else if (!strcmp(f[0], "point")) {
        point_t *p = make_point(f[1]);
        if (!p) return;
        p->kind = f[2][0] ? (char)toupper((unsigned char)f[2][0]) : 'A';
        if (p->kind == 'S') {
            put(p->text, sizeof p->text, f[3]);
        } else {
            char *label;
            p->value = strtod(f[3], &label);
            while (*label == ' ') label++;
            put(p->text, sizeof p->text, label);
        }
        split_time(f[4], &p->secs, &p->ms);
        p->status = (uint16_t)strtoul(f[5], NULL, 0);
        put(p->units, sizeof p->units, f[6]);
        put(p->desc, sizeof p->desc, f[7]);
        put(p->longid, sizeof p->longid, f[8]);
        put(p->extid, sizeof p->extid, f[9]);
        put(p->extdesc, sizeof p->extdesc, f[10]);
    } else if (!strcmp(f[0], "sample")) {
        point_t *p = find_point(f[1]);
        int32_t secs, ms;
        if (!p) return;
        split_time(f[2], &secs, &ms);
        add_sample(p, secs, ms, strtod(f[3], NULL), (uint16_t)strtoul(f[4], NULL, 0));
    } else if (!strcmp(f[0], "history")) {
        point_t *p = find_point(f[2]);
        if (p) put(p->history, sizeof p->history, f[1]);
    } else if (!strcmp(f[0], "statusmap")) {
        statusmap_t *m = GROW(M.statusmaps, M.nstatusmaps);
        put(m->service, sizeof m->service, f[1]);
        m->code = (uint16_t)strtoul(f[2], NULL, 0);
        put(m->text, sizeof m->text, f[3]);
    } else if (!strcmp(f[0], "clientuser")) {
        put(M.clientuser, sizeof M.clientuser, f[1]);
    } else if (!strcmp(f[0], "svcdir")) {
        put(M.svcdir, sizeof M.svcdir, f[1]);
    } else if (!strcmp(f[0], "appserv")) {
        put(M.appfolder, sizeof M.appfolder, f[1]);
    } else if (!strcmp(f[0], "chadserver")) {
        put(M.chadserver, sizeof M.chadserver, f[1]);
    } else if (!strcmp(f[0], "aliasserver")) {
        put(M.aliasserver, sizeof M.aliasserver, f[1]);
    } else {
        static const struct { const char *name; int keys, cells; size_t offset; } tables[] = {
            { "user", 1, 2, offsetof(model_t, users) }, { "secapp", 1, 2, offsetof(model_t, secapps) },
            { "secappuser", 2, 3, offsetof(model_t, secappusers) }, { "secevent", 2, 3, offsetof(model_t, secevents) },
            { "seceventuser", 3, 4, offsetof(model_t, seceventusers) }, { "secadmin", 1, 2, offsetof(model_t, secadmins) },
        };
        for (size_t i = 0; i < sizeof tables / sizeof *tables; i++)
            if (!strcmp(f[0], tables[i].name))
                table_put((table_t *)((char *)&M + tables[i].offset), tables[i].keys, (const char **)&f[1], tables[i].cells);
    }
}

void enter(void)
{
    const char *path = getenv("EDNA_DATA");
    pthread_mutex_lock(&model_lock);
    if (!path) path = "";
    if (loaded && !strcmp(path, loaded_path))
        return;
    clear_model();
    put(loaded_path, sizeof loaded_path, path);
    loaded = 1;
    FILE *file = fopen(path, "r");
    if (!file)
        return;
    char line[2048];
    while (fgets(line, sizeof line, file))
        load_line(line);
    fclose(file);
}

void leave(void)
{
    pthread_mutex_unlock(&model_lock);
}

point_t *find_point(const char *id)
{
    if (!id) return NULL;
    for (int i = 0; i < M.npoints; i++)
        if (!strcasecmp(M.points[i].id, id))
            return &M.points[i];
    return NULL;
}

service_t *find_service(const char *name)
{
    if (!name) return NULL;
    for (int i = 0; i < M.nservices; i++)
        if (!strcasecmp(M.services[i].name, name))
            return &M.services[i];
    return NULL;
}

void add_sample(point_t *p, int32_t secs, int32_t ms, double value, uint16_t status)
{
    int at = p->nsamples;
    while (at > 0 && (p->samples[at - 1].secs > secs || (p->samples[at - 1].secs == secs && p->samples[at - 1].ms > ms)))
        at--;
    if (p->nsamples == p->capsamples) {
        p->capsamples = p->capsamples ? p->capsamples * 2 : 16;
        p->samples = realloc(p->samples, sizeof *p->samples * p->capsamples);
    }
    memmove(&p->samples[at + 1], &p->samples[at], sizeof *p->samples * (p->nsamples - at));
    p->samples[at] = (sample_t){ secs, ms, value, status };
    p->nsamples++;
}

int full_id(const char *id)
{
    int dots = 0;
    for (const char *c = id ? id : ""; *c; c++)
        dots += *c == '.';
    return dots == 2;
}

point_t *make_point(const char *id)
{
    point_t *p = find_point(id);
    if (p || !full_id(id) || strlen(id) >= sizeof p->id) return p;
    p = GROW(M.points, M.npoints);
    put(p->id, sizeof p->id, id);
    p->kind = 'A';
    p->number = ++M.lastnumber;
    return p;
}

void keep_history(point_t *p)
{
    char own[64];
    service_of(p->id, own, sizeof own);
    service_t *s = find_service(own);
    const char *history = s ? s->refs[2] : "";
    for (int i = 0; !*history && i < M.nservices; i++)
        if (!strcasecmp(M.services[i].type, "HISTORY")) history = M.services[i].name;
    if (!p->history[0]) put(p->history, sizeof p->history, history);
}

void put(char *dst, int len, const char *src)
{
    if (!dst || len <= 0)
        return;
    if (!src) src = "";
    int n = (int)strlen(src);
    if (n > len - 1) n = len - 1;
    memcpy(dst, src, n);
    dst[n] = 0;
}

void format_time(int32_t secs, char *buf, int size)
{
    time_t t = secs;
    struct tm tm;
    localtime_r(&t, &tm);
    strftime(buf, size, "%m/%d/%Y %H:%M:%S", &tm);
}

static uint32_t fraction_nanos(const char *frac)
{
    uint32_t nanos = 0;
    int digits = 0;
    for (; isdigit((unsigned char)*frac) && digits < 9; frac++, digits++)
        nanos = nanos * 10 + (uint32_t)(*frac - '0');
    for (; digits < 9; digits++)
        nanos *= 10;
    return nanos;
}

int parse_time(const char *text, int32_t *secs, uint32_t *nanos)
{
    struct tm tm = {0};
    int used = 0;
    if (!text || sscanf(text, " %d/%d/%d %d:%d:%d%n", &tm.tm_mon, &tm.tm_mday, &tm.tm_year, &tm.tm_hour, &tm.tm_min, &tm.tm_sec, &used) != 6)
        return -1;
    tm.tm_mon -= 1;
    tm.tm_year -= 1900;
    tm.tm_isdst = -1;
    *secs = (int32_t)mktime(&tm);
    if (nanos)
        *nanos = text[used] == '.' ? fraction_nanos(text + used + 1) : 0;
    return 0;
}

int parse_period(const char *text, int32_t *secs, uint32_t *nanos)
{
    int days = 0, h, m, s, used = 0;
    if (!text)
        return -1;
    if (sscanf(text, " %d.%d:%d:%d%n", &days, &h, &m, &s, &used) != 4) {
        days = 0;
        if (sscanf(text, " %d:%d:%d%n", &h, &m, &s, &used) != 3)
            return -1;
    }
    *secs = ((days * 24 + h) * 60 + m) * 60 + s;
    if (nanos)
        *nanos = text[used] == '.' ? fraction_nanos(text + used + 1) : 0;
    return 0;
}

void value_text(const point_t *p, char *buf, int size)
{
    if (p->kind == 'S')
        snprintf(buf, size, "%s", p->text);
    else if (p->kind == 'D' || p->kind == 'I')
        snprintf(buf, size, "%.0f", p->value);
    else
        snprintf(buf, size, "%.3f", p->value);
}

void status_text(uint16_t status, const char *service, char *buf, int size)
{
    char text[128] = "";
    int digital = (status & RTSTAT_TYPE_MASK) == RTSTAT_DIGITAL_IN || (status & RTSTAT_TYPE_MASK) == RTSTAT_DIGITAL_OUT;

    for (int i = 0; service && i < M.nstatusmaps; i++) {
        if (!strcasecmp(M.statusmaps[i].service, service) && M.statusmaps[i].code == status) {
            put(buf, size, M.statusmaps[i].text);
            return;
        }
    }
#define WORD(cond, word) if (cond) { if (*text) strcat(text, " "); strcat(text, word); }
    WORD(!(status & RTSTAT_INITED), "NOT INIT");
    WORD(status & RTSTAT_UNRELIABLE, "UNRELIABLE");
    WORD(status & RTSTAT_OOR, "OOR");
    if (digital) {
        WORD(status & 64, "SET");
        WORD(status & 16, "CHATTER");
        WORD(status & 128, "WARNING");
    } else {
        WORD(status & RTSTAT_LL_ALARM, "LOLO");
        WORD(status & RTSTAT_L_ALARM, "LOW");
        WORD(status & RTSTAT_H_ALARM, "HIGH");
        WORD(status & RTSTAT_HH_ALARM, "HIHI");
    }
    WORD(status & RTSTAT_MANUAL, "MANUAL");
    WORD(status & RTSTAT_UNACKAL, "UNACK");
    WORD(status & RTSTAT_UNACKRST, "UNACK RST");
    WORD(status & RTSTAT_REPEAT, "REPEAT");
    WORD(!*text, "OK");
#undef WORD
    put(buf, size, text);
}

const char *client_error_text(int code)
{
    switch (code) {
    case 0: return "No error";
    case -1: return "Client not initialized";
    case -2: return "Out of memory";
    case -3: return "Not logged in";
    case -5: return "Name not found";
    case -6: return "Bad name";
    case -7: return "Table full";
    case -8: return "Version error";
    case -9: return "Service out of service";
    case -10: return "Request failed";
    case -11: return "No directory";
    case -12: return "Directory failure";
    case -13: return "Service busy";
    }
    return NULL;
}

void typed_value(char kind, double number, const char *text, uint8_t *type, uint8_t *bytes, int len)
{
    uint8_t value[16] = {0};
    switch (kind) {
    case 'S':
        *type = 0;
        strncpy((char *)value, text, sizeof value);
        break;
    case 'F': {
        float f = (float)number;
        *type = 2;
        memcpy(value, &f, sizeof f);
        break;
    }
    case 'I': {
        int64_t i = (int64_t)number;
        *type = 3;
        memcpy(value, &i, sizeof i);
        break;
    }
    case 'D': {
        uint16_t code = (uint16_t)number;
        *type = 4;
        memcpy(value, &code, sizeof code);
        strncpy((char *)value + 2, text, 4);
        break;
    }
    default:
        *type = 1;
        memcpy(value, &number, sizeof number);
    }
    if (bytes)
        memcpy(bytes, value, len < 16 ? len : 16);
}

row_t *table_find(table_t *t, int keys, const char **values)
{
    for (int i = 0; i < t->n; i++) {
        int k = 0;
        while (k < keys && !strcasecmp(t->rows[i].c[k], values[k] ? values[k] : ""))
            k++;
        if (k == keys)
            return &t->rows[i];
    }
    return NULL;
}

row_t *table_put(table_t *t, int keys, const char **values, int cells)
{
    row_t *r = table_find(t, keys, values);
    if (!r)
        r = GROW(t->rows, t->n);
    for (int i = 0; i < cells; i++)
        put(r->c[i], sizeof r->c[i], values[i]);
    return r;
}

int table_delete(table_t *t, int keys, const char **values)
{
    int removed = 0;
    row_t *r;
    while ((r = table_find(t, keys, values))) {
        memmove(r, r + 1, sizeof *r * (size_t)(t->n - (r - t->rows) - 1));
        t->n--;
        removed++;
    }
    return removed;
}

static int selected_on;

static int by_cell(const void *a, const void *b)
{
    return strcasecmp((*(row_t *const *)a)->c[selected_on], (*(row_t *const *)b)->c[selected_on]);
}

int table_select(table_t *t, int match, const char **values, const char *start, row_t ***out)
{
    int n = 0;
    *out = malloc(sizeof **out * (size_t)(t->n + 1));
    for (int i = 0; i < t->n; i++) {
        int k = 0;
        while (k < match && !strcasecmp(t->rows[i].c[k], values[k] ? values[k] : ""))
            k++;
        if (k == match && strcasecmp(t->rows[i].c[match], start ? start : "") >= 0)
            (*out)[n++] = &t->rows[i];
    }
    selected_on = match;
    qsort(*out, (size_t)n, sizeof **out, by_cell);
    return n;
}

typedef struct {
    int used, cols, rows, next;
    char **cells;
} rowset_t;

static rowset_t *rowsets;
static int nrowsets;

int rs_new(int cols)
{
    int k = 1;
    while (k < nrowsets && rowsets[k].used)
        k++;
    if (k >= nrowsets) {
        rowsets = realloc(rowsets, sizeof *rowsets * (size_t)(k + 1));
        memset(&rowsets[nrowsets], 0, sizeof *rowsets * (size_t)(k + 1 - nrowsets));
        nrowsets = k + 1;
    }
    rowsets[k] = (rowset_t){ 1, cols, 0, 0, NULL };
    return k;
}

static rowset_t *rowset(int key)
{
    return key > 0 && key < nrowsets && rowsets[key].used ? &rowsets[key] : NULL;
}

void rs_add(int key, const char **cells)
{
    rowset_t *r = rowset(key);
    r->cells = realloc(r->cells, sizeof *r->cells * (size_t)((r->rows + 1) * r->cols));
    for (int i = 0; i < r->cols; i++)
        r->cells[r->rows * r->cols + i] = strdup(cells[i] ? cells[i] : "");
    r->rows++;
}

int rs_rows(int key)
{
    rowset_t *r = rowset(key);
    return r ? r->rows : -1;
}

const char *rs_cell(int key, int row, int col)
{
    rowset_t *r = rowset(key);
    return r && row >= 0 && row < r->rows && col < r->cols ? r->cells[row * r->cols + col] : NULL;
}

int rs_next(int key)
{
    rowset_t *r = rowset(key);
    return r && r->next < r->rows ? r->next++ : -1;
}

int rs_free(int key)
{
    rowset_t *r = rowset(key);
    if (!r) return -1;
    for (int i = 0; i < r->rows * r->cols; i++)
        free(r->cells[i]);
    free(r->cells);
    memset(r, 0, sizeof *r);
    return 0;
}

int rs_size(int key) { enter(); int n = rs_rows(key); leave(); return n; }

int rs_remove(int key) { enter(); int rc = rs_free(key); leave(); return rc; }

int matches(const char *pattern, const char *text)
{
    return !pattern || !*pattern || !fnmatch(pattern, text ? text : "", FNM_CASEFOLD);
}

void service_of(const char *id, char *buf, int size)
{
    put(buf, size, id);
    char *dot = strrchr(buf, '.');
    if (dot) *dot = 0;
}

void remove_point(point_t *p)
{
    free(p->samples);
    memmove(p, p + 1, sizeof *p * (size_t)(M.npoints - (p - M.points) - 1));
    M.npoints--;
}

void apply_reading(point_t *p, int32_t secs, int32_t ms, double value, uint16_t status, const char *text)
{
    p->secs = secs;
    p->ms = ms;
    p->value = value;
    p->status = status;
    if (text && *text)
        put(p->text, sizeof p->text, text);
    if (p->history[0])
        add_sample(p, secs, ms, value, status);
}

point_t *find_short(const char *id)
{
    point_t *p = find_point(id), *found = NULL;
    for (int i = 0; !p && id && i < M.npoints; i++) {
        const char *dot = strrchr(M.points[i].id, '.');
        if (dot && !strcasecmp(dot + 1, id)) {
            if (found) return NULL;
            found = &M.points[i];
        }
    }
    return p ? p : found;
}

point_t *find_by(size_t field, const char *id)
{
    for (int i = 0; id && *id && i < M.npoints; i++)
        if (!strcasecmp((char *)&M.points[i] + field, id))
            return &M.points[i];
    return NULL;
}

/* The 2A group's alarm-limit fields: high OOR, high alarm, high warning, low warning, low alarm,
 * low OOR, each an enabled flag (Y or N) and a value. */
void cm_limits(point_t *p, const int *enabled, const double *values)
{
    static const int offsets[] = { 43, 60, 77, 94, 111, 128 };
    if (!p->hascm) {
        memset(p->cmheader, 0, sizeof p->cmheader);
        memset(p->cm2a, ' ', sizeof p->cm2a);
        p->hascm = 1;
    }
    for (int i = 0; i < 6; i++) {
        char text[32];
        p->cm2a[offsets[i]] = enabled[i] ? 'Y' : 'N';
        snprintf(text, sizeof text, "%-16.10g", values[i]);
        memcpy(p->cm2a + offsets[i] + 1, text, 16);
    }
}

int copy_file(const char *from, const char *to)
{
    FILE *in = fopen(from, "rb"), *out = in ? fopen(to, "wb") : NULL;
    char buf[8192];
    size_t n;
    while (out && (n = fread(buf, 1, sizeof buf, in)) > 0)
        fwrite(buf, 1, n, out);
    if (in) fclose(in);
    if (out) fclose(out);
    return in && out ? 0 : -1;
}

int server_url(server_t *s, const char *text)
{
    enter();
    put(s->url, sizeof s->url, text);
    leave();
    return text && *text ? 0 : -1;
}

int server_url_ip(server_t *s, const char *address, uint16_t port)
{
    char text[256];
    snprintf(text, sizeof text, "http://%s:%u/", address ? address : "", port);
    return address && *address ? server_url(s, text) : -1;
}

int server_get(server_t *s, char *buf, int len)
{
    enter();
    put(buf, len, s->url);
    leave();
    return s->url[0] ? 0 : -1;
}

int server_load(server_t *s, int on)
{
    enter();
    s->loaded = on && s->url[0];
    leave();
    return !on || s->loaded ? 0 : -1;
}
