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
    sample_t *samples;      /* in time order */
    int nsamples, capsamples;
    int cached;             /* in the EzSvc cache */
} point_t;

typedef struct {
    char service[64];
    uint16_t code;
    char text[64];
} statusmap_t;

typedef struct {
    service_t *services; int nservices;
    point_t *points; int npoints;
    statusmap_t *statusmaps; int nstatusmaps;
    char clientuser[64];
} model_t;

extern model_t M;
extern pthread_mutex_t model_lock;

/* Locks the model, loading it first if EDNA_DATA names another file than the one loaded. */
void enter(void);
void leave(void);

point_t *find_point(const char *id);
service_t *find_service(const char *name);
void add_sample(point_t *p, int32_t secs, int32_t ms, double value, uint16_t status);
/* Adds a point of kind A with no value, or returns the one of that id. */
point_t *make_point(const char *id);
/* The typed value (UberDataTypeEnum and 16 bytes) of a value of a point's kind. */
void typed_value(char kind, double number, const char *text, uint8_t *type, uint8_t *bytes, int len);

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
