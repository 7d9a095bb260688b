/* Stand-in for the eDNA historian's native client libraries (ezdnaapi.dll, ezDNAapi.dll,
 * ednaxmlremote.dll, ezdnaservapi.dll) and the eDNA system behind them, which cannot be had here.
 * One shared object answers under all four names from an in-memory model of an eDNA system,
 * loaded from the data file that the environment variable EDNA_DATA names (one record a line,
 * fields separated by '|'; see model.c). No network traffic: connections are only recorded. */
#ifndef EDNA_STANDIN_H
#define EDNA_STANDIN_H

#include <stdint.h>
#include <pthread.h>

#define EXPORT __attribute__((visibility("default")))

/* DNAClientReturnStatus */
#define DNACLIENT_OK 0
#define DNACLIENT_UNINITED (-1)
#define DNACLIENT_NONAME (-5)
#define DNACLIENT_FAILED (-10)

/* DNAStatusFlags */
#define RTSTAT_INITED 1
#define RTSTAT_UNRELIABLE 4
#define RTSTAT_OOR 8
#define RTSTAT_LL_ALARM 16
#define RTSTAT_L_ALARM 32
#define RTSTAT_H_ALARM 64
#define RTSTAT_HH_ALARM 128
#define RTSTAT_MANUAL 256
#define RTSTAT_UNACKRST 512
#define RTSTAT_UNACKAL 1024
#define RTSTAT_REPEAT 2048
#define RTSTAT_TYPE_MASK 61440
#define RTSTAT_DIGITAL_IN 4096
#define RTSTAT_DIGITAL_OUT 12288
#define ANALOG_ALARM_MASK 252
#define DIGITAL_ALARM_MASK 212

typedef struct {
    char name[64];          /* site.service */
    char type[16];
    char status[24];
    char desc[64];
    uint32_t maxrecords;
    int connected;
    char refs[9][64];       /* security, alarm, history, config, config table, admin, syslog, aux1, aux2 */
} service_t;

typedef struct {
    int32_t secs;
    int32_t ms;
    double value;
    uint16_t status;
} sample_t;

typedef struct {
    char id[64];            /* site.service.id */
    char kind;              /* A double, F float, I int64, S string, D digital (multi-state) */
    double value;
    char text[32];          /* S: the value; D: the state label */
    int32_t secs;
    int32_t ms;
    uint16_t status;
    char units[16];
    char desc[64];
    char longid[64];
    char extid[130];
    char history[64];       /* the history service that keeps its samples */
    char extdesc[230];
    char refs[10][252];     /* reference fields */
    uint8_t cmheader[144];  /* the CM records as last written */
    uint8_t cm2a[908];
    int hascm;
    sample_t *samples;      /* in time order */
    int nsamples, capsamples;
    int cached;             /* in the EzSvc cache */
    int32_t number;         /* given when loaded or added, kept for the point's life */
} point_t;

typedef struct {
    char service[64];
    uint16_t code;
    char text[64];
} statusmap_t;

/* A row of up to four text cells, for the security and other plain tables. */
typedef struct {
    char c[4][72];
} row_t;

typedef struct {
    row_t *rows;
    int n;
} table_t;

typedef struct {
    service_t *services; int nservices;
    point_t *points; int npoints;
    statusmap_t *statusmaps; int nstatusmaps;
    char clientuser[64];
    char svcdir[64];
    char appfolder[1024];
    char chadserver[256], aliasserver[256];
    int32_t lastnumber;
    table_t users, secapps, secappusers, secevents, seceventusers, secadmins;
} model_t;

extern model_t M;
extern pthread_mutex_t model_lock;

/* Locks the model, loading it first if EDNA_DATA names another file than the one loaded. */
void enter(void);
void leave(void);

point_t *find_point(const char *id);
service_t *find_service(const char *name);
void add_sample(point_t *p, int32_t secs, int32_t ms, double value, uint16_t status);
/* Adds a point of kind A with no value, or returns the one of that id; NULL for an id that is
 * not site.service.id or too long to keep. */
point_t *make_point(const char *id);
/* Whether the id is site.service.id. */
int full_id(const char *id);
/* Has the point's later values kept by its service's history reference, else the first HISTORY
 * service, when no history service keeps it yet. */
void keep_history(point_t *p);
/* The typed value (UberDataTypeEnum and 16 bytes) of a value of a point's kind. */
void typed_value(char kind, double number, const char *text, uint8_t *type, uint8_t *bytes, int len);

/* The row whose first keys cells equal these (case-insensitively), or NULL. */
row_t *table_find(table_t *t, int keys, const char **values);
/* Adds the row, or updates the one with the same first keys cells. */
row_t *table_put(table_t *t, int keys, const char **values, int cells);
/* Deletes the rows whose first keys cells equal these; returns how many. */
int table_delete(table_t *t, int keys, const char **values);
/* Rows whose first match cells equal these and whose next cell is at or after start, sorted on that cell. */
int table_select(table_t *t, int match, const char **values, const char *start, row_t ***out);

/* Result sets of text rows under keys from one key space, read by record or in turn. */
int rs_new(int cols);
void rs_add(int key, const char **cells);
int rs_rows(int key);
const char *rs_cell(int key, int row, int col);
/* The next row's index, advancing, or -1 at the end or for an unknown key. */
int rs_next(int key);
int rs_free(int key);
/* rs_rows and rs_free for callers that do not hold the model. */
int rs_size(int key);
int rs_remove(int key);

/* Case-insensitive match with '*' and '?'; an empty or NULL pattern matches anything. */
int matches(const char *pattern, const char *text);
/* The "site.service" part of a point id. */
void service_of(const char *id, char *buf, int size);
void remove_point(point_t *p);
/* Writes a reading to a point: its current value and, when it has a history, a history sample. */
void apply_reading(point_t *p, int32_t secs, int32_t ms, double value, uint16_t status, const char *text);
/* The point of an id: a full id, or the id part of one point's full id. */
point_t *find_short(const char *id);
point_t *find_by(size_t field, const char *id);
/* Evaluates an expression of numbers, point ids and + - * / ^ ( ) at a time (0: now). */
int evaluate(const char *expression, int32_t at, double *result);
/* Point searches (config.c): a result set of 20 cells a row (site, service, id, long id, extended id,
 * description, extended description, type, units, ten reference fields, number), from the start-th
 * match, at most max rows (0: all); and a row's first cells copied out. */
int find_points(const char *site, const char *service, const char *shortid, const char *longid, const char *extid, const char *desc,
    const char *extdesc, const char *type, const char *units, const char **refs, int32_t number, int start, int max, int32_t *key);
int find_record(int32_t key, int32_t record, int cells, char **bufs, const int32_t *lens, int32_t *number);
/* A server's address, recorded and never called, and whether it is loaded. */
typedef struct {
    char url[256];
    int loaded;
} server_t;

int server_url(server_t *s, const char *text);
int server_url_ip(server_t *s, const char *address, uint16_t port);
int server_get(server_t *s, char *buf, int len);
/* Loads (on) or unloads the server; loading needs an address. */
int server_load(server_t *s, int on);

/* Clears the CHaD and alias stores when the model is loaded anew. */
void chad_reset(void);
void alias_reset(void);
/* Copies a file; 0 or -1. */
int copy_file(const char *from, const char *to);
/* Writes alarm limits into a CM 2A group as text. */
void cm_limits(point_t *p, const int *enabled, const double *values);

/* Copies src into a buffer of len bytes (terminator counted), truncating. */
void put(char *dst, int len, const char *src);
/* "MM/dd/yyyy HH:mm:ss" in local time. */
void format_time(int32_t secs, char *buf, int size);
/* Parses "MM/dd/yyyy HH:mm:ss[.fffffffff]" (local time); nanos may be NULL. 0 or -1. */
int parse_time(const char *text, int32_t *secs, uint32_t *nanos);
/* Parses "[d.]hh:mm:ss[.fffffffff]" with hours past 23 allowed. 0 or -1. */
int parse_period(const char *text, int32_t *secs, uint32_t *nanos);
void value_text(const point_t *p, char *buf, int size);
void status_text(uint16_t status, const char *service, char *buf, int size);
const char *client_error_text(int code);

#endif
