/* Stand-in for the alias server and its client calls (Alias.cs, in ezdnaapi.dll and
 * ednaxmlremote.dll): aliases of original names, and the history of their changes, kept in the
 * model; the server URL is recorded, never called. */
#include "edna.h"
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>
#include <time.h>

typedef struct {
    int id, type, status;
    char server[64], alias[128], orig[256], notes[256];
} alias_t;

typedef struct {
    alias_t a;
    int32_t when;
    char by[64];
} change_t;

static alias_t *aliases; static int naliases;
static change_t *changes; static int nchanges;
static int next_id = 1;
static server_t server;
static char error_text[256];

void alias_reset(void)
{
    naliases = nchanges = 0;
    next_id = 1;
    memset(&server, 0, sizeof server);
    error_text[0] = 0;
}

static int fail(const char *text)
{
    put(error_text, sizeof error_text, text);
    leave();
    return -1;
}

static void record_change(const alias_t *a)
{
    changes = realloc(changes, sizeof *changes * (size_t)(nchanges + 1));
    change_t *c = &changes[nchanges++];
    c->a = *a;
    c->when = (int32_t)time(NULL);
    put(c->by, sizeof c->by, M.clientuser);
}

static alias_t *find_alias(const char *server, int type, const char *name, int id)
{
    for (int i = 0; i < naliases; i++)
        if (id > 0 ? aliases[i].id == id : !strcasecmp(aliases[i].alias, name ? name : "") && aliases[i].type == type
                && !strcasecmp(aliases[i].server, server ? server : ""))
            return &aliases[i];
    return NULL;
}

EXPORT int EzAliasResolveServerUrl(void) { enter(); int rc = M.aliasserver[0] ? 0 : -1; leave(); return rc ? rc : server_url(&server, M.aliasserver); }

EXPORT int EzAliasSetServerUrl(const char *text) { return server_url(&server, text); }

EXPORT int EzAliasSetServerUrlIpPort(const char *address, uint16_t port) { return server_url_ip(&server, address, port); }

EXPORT int EzAliasGetServerUrl(char *buf, uint16_t len) { return server_get(&server, buf, len); }

EXPORT int EzAliasLoadServer(void) { return server_load(&server, 1); }

EXPORT int EzAliasUnloadServer(void) { return server_load(&server, 0); }

EXPORT int AddAliasVB(const char *server_url, const char *server, int type, const char *name, const char *orig, int status, const char *notes, int32_t *id)
{
    (void)server_url;
    enter();
    if (!name || !*name || !orig || !*orig) return fail("An alias needs a name and an original");
    if (find_alias(server, type, name, 0)) return fail("The alias exists");
    aliases = realloc(aliases, sizeof *aliases * (size_t)(naliases + 1));
    alias_t *a = &aliases[naliases++];
    memset(a, 0, sizeof *a);
    a->id = *id = next_id++;
    a->type = type;
    a->status = status;
    put(a->server, sizeof a->server, server);
    put(a->alias, sizeof a->alias, name);
    put(a->orig, sizeof a->orig, orig);
    put(a->notes, sizeof a->notes, notes);
    record_change(a);
    leave();
    return 0;
}

EXPORT int UpdateAliasVB(const char *server_url, const char *server, int type, const char *name, int id, const char *orig, int status, const char *notes)
{
    (void)server_url;
    enter();
    alias_t *a = find_alias(server, type, name, id);
    if (!a) return fail("No such alias");
    put(a->orig, sizeof a->orig, orig);
    a->status = status;
    put(a->notes, sizeof a->notes, notes);
    record_change(a);
    leave();
    return 0;
}

EXPORT int DeleteAliasVB(const char *server_url, const char *server, int type, const char *name, int id)
{
    (void)server_url;
    enter();
    alias_t *a = find_alias(server, type, name, id);
    if (!a) return fail("No such alias");
    memmove(a, a + 1, sizeof *a * (size_t)(naliases - (a - aliases) - 1));
    naliases--;
    leave();
    return 0;
}

EXPORT int GetLastAliasErrorVB(char *buf, int len) { enter(); put(buf, len, error_text); leave(); return 0; }

/* Rows: server, type, alias, id, original, status, notes, update time text, update time, updated by. */
static void add_row(int key, const alias_t *a, int32_t when, const char *by)
{
    char type[16], id[16], status[16], time[64] = "", secs[16];
    snprintf(type, sizeof type, "%d", a->type);
    snprintf(id, sizeof id, "%d", a->id);
    snprintf(status, sizeof status, "%d", a->status);
    snprintf(secs, sizeof secs, "%d", when);
    if (when) format_time(when, time, sizeof time);
    const char *cells[] = { a->server, type, a->alias, id, a->orig, status, a->notes, time, secs, by };
    rs_add(key, cells);
}

/* Aliases by server, type, name (a pattern) and id; empty, negative or 0 for any. */
EXPORT int GetAliasVB(const char *server_url, const char *server, int type, const char *name, int id, int32_t *key)
{
    (void)server_url;
    enter();
    *key = rs_new(10);
    for (int i = 0; i < naliases; i++) {
        alias_t *a = &aliases[i];
        if ((!server || !*server || !strcasecmp(server, a->server)) && (type < 0 || type == a->type) && matches(name, a->alias) && (id <= 0 || id == a->id))
            add_row(*key, a, 0, "");
    }
    leave();
    return 0;
}

/* The changes of the aliases of an original name, oldest first. */
EXPORT int GetAliasHistoryVB(const char *server_url, const char *server, int type, const char *orig, int32_t *key)
{
    (void)server_url;
    enter();
    *key = rs_new(10);
    for (int i = 0; i < nchanges; i++) {
        change_t *c = &changes[i];
        if ((!server || !*server || !strcasecmp(server, c->a.server)) && (type < 0 || type == c->a.type) && matches(orig, c->a.orig))
            add_row(*key, &c->a, c->when, c->by);
    }
    leave();
    return 0;
}

static int copy_cells(int32_t key, int32_t row, int n, char **texts, const int *lens, int32_t **ints)
{
    enter();
    if (!rs_cell(key, row, 0)) return fail("No such record");
    for (int col = 0, t = 0, i = 0; col < n; col++) {
        if (lens[col] >= 0) { put(texts[t], lens[col], rs_cell(key, row, col)); t++; }
        else *ints[i++] = (int32_t)strtol(rs_cell(key, row, col), NULL, 10);
    }
    leave();
    return 0;
}

EXPORT int GetAliasVBRec(int32_t key, int32_t row, char *server, int ls, int32_t *type, char *name, int la, int32_t *id, char *orig, int lo,
    int32_t *status, int32_t *result)
{
    char *texts[] = { server, name, orig };
    int lens[] = { ls, -1, la, -1, lo, -1 };
    int32_t *ints[] = { type, id, status };
    int rc = copy_cells(key, row, 6, texts, lens, ints);
    if (!rc) *result = 0;
    return rc;
}

EXPORT int GetAliasHistoryVBRec(int32_t key, int32_t row, char *server, int ls, int32_t *type, char *name, int la, int32_t *id, char *orig, int lo,
    int32_t *status, char *notes, int ln, char *when, int lw, int32_t *secs, char *by, int lb)
{
    char *texts[] = { server, name, orig, notes, when, by };
    int lens[] = { ls, -1, la, -1, lo, -1, ln, lw, -1, lb };
    int32_t *ints[] = { type, id, status, secs };
    return copy_cells(key, row, 10, texts, lens, ints);
}

EXPORT int GetAliasVBSize(int32_t key) { return rs_size(key); }
EXPORT int GetAliasHistoryVBSize(int32_t key) { return rs_size(key); }
EXPORT int GetAliasVBRemoveKey(int32_t key) { return rs_remove(key); }
EXPORT int GetAliasHistoryVBRemoveKey(int32_t key) { return rs_remove(key); }
