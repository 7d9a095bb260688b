/* Stand-in for the eDNA client's security calls (Security.cs): applications, their users, events
 * and event users, administrator logins and the users the client may change to, kept in the model.
 * Access levels rank R (read) < W (write) < A (administer). A listing's next call returns 1 after
 * the last entry. */
#include "edna.h"
#include <stdlib.h>
#include <string.h>
#include <strings.h>

#define NO_MORE 1
#define DENIED (-10)

/* Starts a listing of a table's rows matching the first match cells, from start on. */
static int start(table_t *t, int match, const char **values, const char *from, int cells, uint32_t *key)
{
    row_t **rows;
    enter();
    int n = table_select(t, match, values, from, &rows);
    *key = (uint32_t)rs_new(2);
    for (int i = 0; i < n; i++) {
        const char *pair[] = { rows[i]->c[match], cells > match + 1 ? rows[i]->c[match + 1] : "" };
        rs_add((int)*key, pair);
    }
    free(rows);
    leave();
    return 0;
}

static int next(uint32_t key, char *a, uint16_t la, char *b, uint16_t lb)
{
    enter();
    int row = rs_next((int)key);
    if (row >= 0) {
        put(a, la, rs_cell((int)key, row, 0));
        put(b, lb, rs_cell((int)key, row, 1));
    }
    leave();
    return row >= 0 ? 0 : NO_MORE;
}

/* Fills up to *count entries (arrays of strings of width la and lb) and sets *count. */
static int list(table_t *t, int match, const char **values, const char *from, int cells, uint16_t *count, char **a, uint16_t la, char **b, uint16_t lb)
{
    row_t **rows;
    enter();
    int n = table_select(t, match, values, from, &rows);
    if (n > *count) n = *count;
    for (int i = 0; i < n; i++) {
        put(a[i], la + 1, rows[i]->c[match]);
        if (b) put(b[i], lb + 1, cells > match + 1 ? rows[i]->c[match + 1] : "");
    }
    *count = (uint16_t)n;
    free(rows);
    leave();
    return 0;
}

EXPORT int DnaGetSecurityApplicationStart(const char *service, const char *from, uint32_t *key)
{ (void)service; return start(&M.secapps, 0, NULL, from, 2, key); }

EXPORT int DnaGetNextSecurityApplication(uint32_t key, char *app, uint16_t lapp, char *desc, uint16_t ldesc) { return next(key, app, lapp, desc, ldesc); }

EXPORT int DnaGetSecurityApplicationUserStart(const char *service, const char *app, const char *from, uint32_t *key)
{ const char *v[] = { app }; (void)service; return start(&M.secappusers, 1, v, from, 3, key); }

EXPORT int DnaGetNextSecurityApplicationUser(uint32_t key, char *user, uint16_t luser, char *level, uint16_t llevel) { return next(key, user, luser, level, llevel); }

EXPORT int DnaGetSecurityEventStart(const char *service, const char *app, const char *from, uint32_t *key)
{ const char *v[] = { app }; (void)service; return start(&M.secevents, 1, v, from, 3, key); }

EXPORT int DnaGetNextSecurityEvent(uint32_t key, char *event, uint16_t levent, char *desc, uint16_t ldesc) { return next(key, event, levent, desc, ldesc); }

EXPORT int DnaGetSecurityEventUserStart(const char *service, const char *app, const char *event, const char *from, uint32_t *key)
{ const char *v[] = { app, event }; (void)service; return start(&M.seceventusers, 2, v, from, 4, key); }

EXPORT int DnaGetNextSecurityEventUser(uint32_t key, char *user, uint16_t luser, char *perm, uint16_t lperm) { return next(key, user, luser, perm, lperm); }

EXPORT int DnaGetSecurityAdministratorLoginListStart(const char *service, const char *from, uint32_t *key)
{ (void)service; return start(&M.secadmins, 0, NULL, from, 2, key); }

EXPORT int DnaGetNextSecurityAdministratorLoginList(uint32_t key, char *user, uint16_t luser, char *password, uint16_t lpassword) { return next(key, user, luser, password, lpassword); }

EXPORT int DNAGetSecurityAppicationList(const char *service, const char *from, uint16_t *count, char **apps, uint16_t lapp, char **descs, uint16_t ldesc)
{ (void)service; return list(&M.secapps, 0, NULL, from, 2, count, apps, lapp, descs, ldesc); }

EXPORT int DNAGetSecurityAppicationUserList(const char *service, const char *app, const char *from, uint16_t *count, char **users, uint16_t luser, char **levels, uint16_t llevel)
{ const char *v[] = { app }; (void)service; return list(&M.secappusers, 1, v, from, 3, count, users, luser, levels, llevel); }

EXPORT int DNAGetSecurityAppicationEventList(const char *service, const char *app, const char *from, uint16_t *count, char **events, uint16_t levent, char **descs, uint16_t ldesc)
{ const char *v[] = { app }; (void)service; return list(&M.secevents, 1, v, from, 3, count, events, levent, descs, ldesc); }

EXPORT int DNAGetSecurityEventUserList(const char *service, const char *app, const char *event, const char *from, uint16_t *count, char **users, uint16_t luser, char **levels, uint16_t llevel)
{ const char *v[] = { app, event }; (void)service; return list(&M.seceventusers, 2, v, from, 4, count, users, luser, levels, llevel); }

EXPORT int DNAGetSecurityAdministratorLoginList(const char *service, const char *from, uint16_t *count, char **users, uint16_t luser, char **passwords, uint16_t lpassword)
{ (void)service; return list(&M.secadmins, 0, NULL, from, 2, count, users, luser, passwords, lpassword); }

EXPORT int DnaGetSecurityAdminUserListByIndex(const char *service, const char *from, uint16_t *count, char **users, uint16_t luser)
{ (void)service; return list(&M.secadmins, 0, NULL, from, 2, count, users, luser, NULL, 0); }

static int update(table_t *t, int keys, const char **values, int cells, int parents, table_t *parent)
{
    enter();
    int rc = parents && !table_find(parent, parents, values) ? DNACLIENT_NONAME : 0;
    if (!rc) table_put(t, keys, values, cells);
    leave();
    return rc;
}

static int delete(table_t *t, int keys, const char **values)
{
    enter();
    int removed = table_delete(t, keys, values);
    leave();
    return removed ? 0 : DNACLIENT_NONAME;
}

EXPORT int DnaAddUpdateSecurityApplication(const char *service, const char *app, const char *desc)
{ const char *v[] = { app, desc }; (void)service; return update(&M.secapps, 1, v, 2, 0, NULL); }

EXPORT int DnaAddUpdateSecurityApplicationUser(const char *service, const char *app, const char *user, char access)
{ char a[2] = { access, 0 }; const char *v[] = { app, user, a }; (void)service; return update(&M.secappusers, 2, v, 3, 1, &M.secapps); }

EXPORT int DnaAddUpdateSecurityEvent(const char *service, const char *app, const char *event, const char *desc)
{ const char *v[] = { app, event, desc }; (void)service; return update(&M.secevents, 2, v, 3, 1, &M.secapps); }

EXPORT int DnaAddUpdateSecurityEventUser(const char *service, const char *app, const char *event, const char *user, char access)
{ char a[2] = { access, 0 }; const char *v[] = { app, event, user, a }; (void)service; return update(&M.seceventusers, 3, v, 4, 2, &M.secevents); }

EXPORT int DnaAddUpdateSecurityAdministratorLoginList(const char *service, const char *user, const char *password)
{ const char *v[] = { user, password }; (void)service; return update(&M.secadmins, 1, v, 2, 0, NULL); }

/* Deleting an application or event deletes what hangs from it. */
EXPORT int DnaDeleteSecurityApplication(const char *service, const char *app)
{
    const char *v[] = { app };
    (void)service;
    int rc = delete(&M.secapps, 1, v);
    if (!rc) {
        enter();
        table_delete(&M.secappusers, 1, v);
        table_delete(&M.secevents, 1, v);
        table_delete(&M.seceventusers, 1, v);
        leave();
    }
    return rc;
}

EXPORT int DnaDeleteSecurityApplicationUser(const char *service, const char *app, const char *user)
{ const char *v[] = { app, user }; (void)service; return delete(&M.secappusers, 2, v); }

EXPORT int DnaDeleteSecurityEvent(const char *service, const char *app, const char *event)
{
    const char *v[] = { app, event };
    (void)service;
    int rc = delete(&M.secevents, 2, v);
    if (!rc) {
        enter();
        table_delete(&M.seceventusers, 2, v);
        leave();
    }
    return rc;
}

EXPORT int DnaDeleteSecurityEventUser(const char *service, const char *app, const char *event, const char *user)
{ const char *v[] = { app, event, user }; (void)service; return delete(&M.seceventusers, 3, v); }

EXPORT int DnaDeleteSecurityAdministratorLoginList(const char *service, const char *user)
{ const char *v[] = { user }; (void)service; return delete(&M.secadmins, 1, v); }

static int rank(int access)
{
    switch (access) {
    case 'R': case 'r': case '1': case 1: return 1;
    case 'W': case 'w': case '2': case 2: return 2;
    case 'A': case 'a': case '3': case 3: return 3;
    }
    return 0;
}

/* 0 when the user holds at least that access on the event (or, without an event entry, on the
 * application). */
EXPORT int DnaCheckSecurity(const char *service, const char *app, const char *event, uint16_t access, const char *user, int flash)
{
    const char *ev[] = { app, event, user }, *ap[] = { app, user };
    (void)service; (void)flash;
    enter();
    row_t *r = table_find(&M.seceventusers, 3, ev);
    int held = r ? rank(r->c[3][0]) : (r = table_find(&M.secappusers, 2, ap)) ? rank(r->c[2][0]) : 0;
    leave();
    return rank(access) > 0 && held >= rank(access) ? 0 : DENIED;
}

/* The client becomes the user when the password is the user's. */
EXPORT int DnaChangeSecurityUserId(const char *service, const char *user, const char *password)
{
    const char *v[] = { user };
    (void)service;
    enter();
    row_t *r = table_find(&M.users, 1, v);
    int rc = r && !strcmp(r->c[1], password ? password : "") ? 0 : -3;
    if (!rc) put(M.clientuser, sizeof M.clientuser, r->c[0]);
    leave();
    return rc;
}

/* The dialog picks the first user without a window. */
EXPORT int DnaChangeSecurityUserIdDlg(const char *service)
{
    (void)service;
    enter();
    int rc = M.users.n ? 0 : -3;
    if (!rc) put(M.clientuser, sizeof M.clientuser, M.users.rows[0].c[0]);
    leave();
    return rc;
}

/* The stand-in keeps no cache apart from the model itself. */
EXPORT void DnaFreeSecurityCache(void)
{
}
