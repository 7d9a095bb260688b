/* Stand-in for the eDNA client's AppServ calls (AppServ.cs): the application file store is the
 * model's folder (appserv record), laid out folder/service/application/file. The dialogs pick
 * without a window: the first matching file, or the first service and application. */
#define _GNU_SOURCE
#include "edna.h"
#include <dirent.h>
#include <fnmatch.h>
#include <libgen.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <sys/stat.h>

static char listed[1024][129], files[1024][129];
static int nlisted, nfiles;

static int by_name(const void *a, const void *b) { return strcmp((const char *)a, (const char *)b); }

/* Lists the entries of folder/service[/app] of one kind (directories or files) into listed. */
static int list(const char *service, const char *app, int directories)
{
    char path[2048];
    struct dirent *e;
    snprintf(path, sizeof path, "%s/%s%s%s", M.appfolder, service ? service : "", app ? "/" : "", app ? app : "");
    nlisted = 0;
    DIR *dir = M.appfolder[0] ? opendir(path) : NULL;
    if (!dir) return -1;
    while ((e = readdir(dir)) && nlisted < 1024) {
        char full[4096];
        struct stat st;
        snprintf(full, sizeof full, "%s/%s", path, e->d_name);
        if (e->d_name[0] != '.' && !stat(full, &st) && (S_ISDIR(st.st_mode) != 0) == directories)
            put(listed[nlisted++], 129, e->d_name);
    }
    closedir(dir);
    qsort(listed, (size_t)nlisted, sizeof *listed, by_name);
    return 0;
}

EXPORT int AppServGetAppName(const char *service, int index, int32_t *total, char *app, int len)
{
    enter();
    int rc = list(service, NULL, 1);
    *total = rc ? 0 : nlisted;
    rc = rc ? rc : index >= 0 && index < nlisted ? 0 : DNACLIENT_NONAME;
    if (!rc) put(app, len, listed[index]);
    leave();
    return rc;
}

EXPORT int AppServGetFileName(const char *service, const char *app, int index, int32_t *total, char *file, int len)
{
    enter();
    int rc = list(service, app, 0);
    memcpy(files, listed, sizeof *files * (size_t)nlisted);
    nfiles = rc ? 0 : nlisted;
    *total = nfiles;
    rc = rc ? rc : index >= 0 && index < nlisted ? 0 : DNACLIENT_NONAME;
    if (!rc) put(file, len, listed[index]);
    leave();
    return rc;
}

/* A file of the listing that the last AppServGetFileName made, kept apart from other listings. */
EXPORT int AppServGetNextFileName(int index, char *file, int len)
{
    enter();
    int rc = index >= 0 && index < nfiles ? 0 : DNACLIENT_NONAME;
    if (!rc) put(file, len, files[index]);
    leave();
    return rc;
}

/* Copies a stored file to the path (into it, when the path is a folder). */
EXPORT int AppServReadFileToPath(const char *service, const char *app, const char *name, const char *path, int silent)
{
    char from[2048], to[2048];
    struct stat st;
    (void)silent;
    enter();
    snprintf(from, sizeof from, "%s/%s/%s/%s", M.appfolder, service, app, name);
    int stored = !stat(from, &st) && S_ISREG(st.st_mode);
    snprintf(to, sizeof to, !stat(path, &st) && S_ISDIR(st.st_mode) ? "%s/%s" : "%s", path, name);
    int rc = M.appfolder[0] && stored && !copy_file(from, to) ? 0 : DNACLIENT_NONAME;
    leave();
    return rc;
}

EXPORT int AppServWriteFileFromPath(const char *service, const char *app, const char *name, const char *path)
{
    char to[2048];
    struct stat st;
    enter();
    if (!M.appfolder[0] || stat(path, &st) || !S_ISREG(st.st_mode)) { leave(); return DNACLIENT_FAILED; }
    snprintf(to, sizeof to, "%s/%s", M.appfolder, service);
    mkdir(to, 0777);
    snprintf(to + strlen(to), sizeof to - strlen(to), "/%s", app);
    mkdir(to, 0777);
    snprintf(to + strlen(to), sizeof to - strlen(to), "/%s", name);
    int rc = !copy_file(path, to) ? 0 : DNACLIENT_FAILED;
    leave();
    return rc;
}

/* Picks the first stored file whose name matches the filter and copies it to the path. */
EXPORT int AppServDlgReadFileToPath(const char *path, const char *filter, char *service, int lservice, char *app, int lapp, char *file, int lfile, int silent)
{
    char services[64][129], apps[64][129];
    enter();
    int ns = 0;
    if (!list(NULL, NULL, 1))
        for (ns = 0; ns < nlisted && ns < 64; ns++) memcpy(services[ns], listed[ns], 129);
    for (int s = 0; s < ns; s++) {
        int na = 0;
        if (!list(services[s], NULL, 1))
            for (na = 0; na < nlisted && na < 64; na++) memcpy(apps[na], listed[na], 129);
        for (int a = 0; a < na; a++) {
            if (list(services[s], apps[a], 0)) continue;
            for (int f = 0; f < nlisted; f++) {
                if (filter && *filter && fnmatch(filter, listed[f], FNM_CASEFOLD)) continue;
                put(service, lservice, services[s]);
                put(app, lapp, apps[a]);
                put(file, lfile, listed[f]);
                char name[129];
                memcpy(name, listed[f], sizeof name);
                leave();
                return AppServReadFileToPath(services[s], apps[a], name, path, silent);
            }
        }
    }
    leave();
    return DNACLIENT_NONAME;
}

/* Stores the file under its own name in the first service and application of the store. */
EXPORT int AppServDlgWriteFileFromPath(const char *path, const char *filter, const char *type, char *service, int lservice, char *app, int lapp, char *file, int lfile)
{
    char first[129], copyPath[2048];
    (void)filter; (void)type;
    enter();
    if (list(NULL, NULL, 1) || !nlisted) { leave(); return DNACLIENT_NONAME; }
    memcpy(first, listed[0], sizeof first);
    if (list(first, NULL, 1) || !nlisted) { leave(); return DNACLIENT_NONAME; }
    put(service, lservice, first);
    put(app, lapp, listed[0]);
    put(copyPath, sizeof copyPath, path);
    put(file, lfile, basename(copyPath));
    int rc = AppServWriteFileFromPath(first, listed[0], basename(copyPath), path);
    leave();
    return rc;
}
