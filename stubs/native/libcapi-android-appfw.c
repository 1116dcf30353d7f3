/* Stand-in for the companion-OS (Android) application framework library (libcapi-android-appfw, called by
 * part 042 Tizen.TV.Application.Android). An APK here is a text file of key=value lines: package,
 * versionName, versionCode, label, permissions and categories (comma lists), dataSize, cacheSize.
 * Installing reads it and keeps the package (INSTALL, or UPDATE when the package is already there);
 * uninstalling drops it; the queries answer from the kept packages or the APK file. The reply variants
 * call the event callback with START and then END, or FAIL with the error code and a message.
 * Errors are negative: -2 no such file or package, -22 bad argument, -3 storage that cannot be cleared. */
#define _GNU_SOURCE
#include "standin.h"
#include <pthread.h>
#include <stdio.h>
#include <sys/stat.h>

enum { EV_INSTALL, EV_UPDATE, EV_UNINSTALL };
enum { ST_START, ST_END, ST_FAIL };
enum { STORAGE_APP, STORAGE_DATA, STORAGE_CACHE };
#define E_NOENT -2
#define E_STORAGE -3
#define E_INVAL -22

typedef void (*package_event_cb)(const char *package, int type, int status, int error, const char *message, void *data);

struct apk { char package[256], version_name[64], label[256], permissions[1024], categories[1024]; int version_code, size[3]; struct apk *next; };

static struct apk *installed;
static pthread_mutex_t lock = PTHREAD_RECURSIVE_MUTEX_INITIALIZER_NP;

static int read_apk(const char *path, struct apk *a)
{
    memset(a, 0, sizeof *a);
    FILE *f = path ? fopen(path, "r") : NULL;
    if (!f) return E_NOENT;
    char line[2048];
    while (fgets(line, sizeof line, f)) {
        line[strcspn(line, "\r\n")] = 0;
        char *eq = strchr(line, '=');
        if (!eq) continue;
        *eq++ = 0;
        if (!strcmp(line, "package")) snprintf(a->package, sizeof a->package, "%s", eq);
        else if (!strcmp(line, "versionName")) snprintf(a->version_name, sizeof a->version_name, "%s", eq);
        else if (!strcmp(line, "versionCode")) a->version_code = atoi(eq);
        else if (!strcmp(line, "label")) snprintf(a->label, sizeof a->label, "%s", eq);
        else if (!strcmp(line, "permissions")) snprintf(a->permissions, sizeof a->permissions, "%s", eq);
        else if (!strcmp(line, "categories")) snprintf(a->categories, sizeof a->categories, "%s", eq);
        else if (!strcmp(line, "dataSize")) a->size[STORAGE_DATA] = atoi(eq);
        else if (!strcmp(line, "cacheSize")) a->size[STORAGE_CACHE] = atoi(eq);
    }
    fclose(f);
    struct stat st;
    a->size[STORAGE_APP] = stat(path, &st) == 0 ? (int)st.st_size : 0;
    return a->package[0] ? 0 : E_INVAL;
}

static struct apk *find(const char *package)
{
    for (struct apk *a = installed; package && a; a = a->next) if (!strcmp(a->package, package)) return a;
    return NULL;
}

/* 1 when name is one of the comma-separated entries of list. */
static int listed(const char *list, const char *name)
{
    size_t n = strlen(name);
    for (const char *p = list; p && *p; ) {
        const char *end = strchr(p, ',');
        size_t len = end ? (size_t)(end - p) : strlen(p);
        if (len == n && !strncmp(p, name, n)) return 1;
        p = end ? end + 1 : NULL;
    }
    return 0;
}

void *android_binder_init(int service) { int *h = malloc(sizeof *h); *h = service; return h; }
void *android_binder_destroy(void *handle) { free(handle); return NULL; }

static int install(const char *path, package_event_cb cb, void *data)
{
    struct apk a;
    int ret = read_apk(path, &a);
    pthread_mutex_lock(&lock);
    struct apk *old = ret == 0 ? find(a.package) : NULL;
    int type = old ? EV_UPDATE : EV_INSTALL;
    if (cb) cb(a.package, type, ST_START, 0, "", data);
    if (ret == 0) {
        struct apk *next = old ? old->next : installed;
        struct apk *slot = old ? old : malloc(sizeof *slot);
        *slot = a;
        slot->next = next;
        if (!old) installed = slot;
    }
    pthread_mutex_unlock(&lock);
    if (cb) cb(a.package, type, ret == 0 ? ST_END : ST_FAIL, ret, ret == 0 ? "" : "cannot read the package file", data);
    return ret;
}

static int uninstall(const char *package, package_event_cb cb, void *data)
{
    if (!package || !*package) return E_INVAL;
    if (cb) cb(package, EV_UNINSTALL, ST_START, 0, "", data);
    pthread_mutex_lock(&lock);
    int ret = E_NOENT;
    for (struct apk **p = &installed; *p; p = &(*p)->next)
        if (!strcmp((*p)->package, package)) { struct apk *a = *p; *p = a->next; free(a); ret = 0; break; }
    pthread_mutex_unlock(&lock);
    if (cb) cb(package, EV_UNINSTALL, ret == 0 ? ST_END : ST_FAIL, ret, ret == 0 ? "" : "package not installed", data);
    return ret;
}

int android_install_app(void *h, const char *path) { return install(path, NULL, NULL); }
int android_install_app_and_reply(void *h, const char *path, package_event_cb cb, void *data) { return install(path, cb, data); }
int android_uninstall_app(void *h, const char *package) { return uninstall(package, NULL, NULL); }
int android_uninstall_app_and_reply(void *h, const char *package, package_event_cb cb, void *data) { return uninstall(package, cb, data); }

char *android_get_apk_package_name(void *h, const char *path) { struct apk a; return read_apk(path, &a) == 0 ? strdup(a.package) : NULL; }
char *android_get_apk_version_name(void *h, const char *path) { struct apk a; return read_apk(path, &a) == 0 ? strdup(a.version_name) : NULL; }
int android_get_apk_version_code(void *h, const char *path) { struct apk a; int r = read_apk(path, &a); return r == 0 ? a.version_code : r; }
int android_check_apk_permission(void *h, const char *path, const char *perm)
{
    struct apk a;
    int r = read_apk(path, &a);
    return r == 0 ? listed(a.permissions, perm) : r;
}

/* The queries on installed packages, under the lock. */
#define WITH_PACKAGE(pkg, fail, expr) do { pthread_mutex_lock(&lock); struct apk *a = find(pkg); \
    __typeof__(expr) r_ = a ? (expr) : (fail); pthread_mutex_unlock(&lock); return r_; } while (0)

char *android_get_package_version_name(void *h, const char *pkg) { WITH_PACKAGE(pkg, (char *)NULL, strdup(a->version_name)); }
int android_get_package_version_code(void *h, const char *pkg) { WITH_PACKAGE(pkg, E_NOENT, a->version_code); }
char *android_get_app_label(void *h, const char *pkg) { WITH_PACKAGE(pkg, (char *)NULL, strdup(a->label)); }
int android_check_permission(void *h, const char *pkg, const char *perm) { WITH_PACKAGE(pkg, E_NOENT, listed(a->permissions, perm)); }
int android_check_category(void *h, const char *pkg, const char *category) { WITH_PACKAGE(pkg, E_NOENT, listed(a->categories, category)); }
int android_check_home_package(void *h, const char *pkg) { WITH_PACKAGE(pkg, E_NOENT, listed(a->categories, "android.intent.category.HOME")); }
int android_get_app_size(void *h, const char *pkg, int storage)
{
    if (storage < STORAGE_APP || storage > STORAGE_CACHE) return E_INVAL;
    WITH_PACKAGE(pkg, E_NOENT, a->size[storage]);
}
int android_clear_app_data(void *h, const char *pkg, int storage)
{
    if (storage == STORAGE_APP) return E_STORAGE;
    if (storage < STORAGE_APP || storage > STORAGE_CACHE) return E_INVAL;
    WITH_PACKAGE(pkg, E_NOENT, (a->size[storage] = 0));
}
