/* Stand-in for the web-app service's manager library (libwas_manager_api): a store of web apps seeded at
 * first use from was-apps.ini beside this library ("<store id>.<field>=value"; an app with installed=1 is
 * installed, the others are the store's catalogue). Requests are carried out at once and reported through
 * their callbacks before the call returns:
 * - install (by store id, run title or app control): an id not in the catalogue fails to download (52);
 *   a package file given that does not exist fails to install (16); else start, download and install
 *   progress, then success, and the app is installed. Events also go to a monitor of that app.
 * - update: not installed fails (132), no newer version fails (117); else the server version is installed.
 * - uninstall: not installed fails (132), a non-removable app fails (131) unless forced; else it is removed.
 * - cancel download: succeeds only for an app being downloaded (installing=1), which then stops.
 * - app sync: the list of installed apps, then "sync completed"; the app database is ready from then on.
 * - auto update: every installed app needing an update is updated, then the list of them and "complete".
 * - built-in app service reset: start, progress, end; the app database is not ready until the next sync.
 * Strings and arrays handed back are malloc'ed. */
#define _GNU_SOURCE
#include "standin.h"
#include "standin_seed.h"
#include "was-standin.h"
#include <unistd.h>

#define MAX_APPS 64

static struct was_app apps[MAX_APPS];
static int napps = -1;
static int db_ready;
static int sync_status;        /* was_apps_sync_status_e: 0 init, 2 complete */
static int auto_update_status; /* was_auto_update_status_e: 0 init, 1 start, 2 complete */
static char showing[64];
typedef void (*was_app_list_cb)(void *user_data, int result, void *apps, unsigned int count);
static was_app_list_cb auto_list_cb;
static was_app_notify_cb auto_result_cb;
static void *auto_data;

static void copy(char *dst, size_t size, const char *src) { snprintf(dst, size, "%s", src); }

static void seed_line(const char *key, const char *value)
{
    if (strcmp(key, "db_sync") == 0) { db_ready = strcmp(value, "done") == 0; sync_status = db_ready ? 2 : 0; return; }
    const char *dot = strchr(key, '.');
    if (!dot || dot == key) return;
    char id[64];
    snprintf(id, sizeof id, "%.*s", (int)(dot - key), key);
    struct was_app *a = NULL;
    for (int i = 0; i < napps; i++)
        if (strcmp(apps[i].store_id, id) == 0) a = &apps[i];
    if (!a) {
        if (napps >= MAX_APPS) return;
        a = &apps[napps++];
        memset(a, 0, sizeof *a);
        copy(a->store_id, sizeof a->store_id, id);
        a->removable = 1;
    }
    const char *f = dot + 1;
    int n = atoi(value);
    if (!strcmp(f, "app_id")) copy(a->app_id, sizeof a->app_id, value);
    else if (!strcmp(f, "package")) copy(a->package, sizeof a->package, value);
    else if (!strcmp(f, "title")) copy(a->title, sizeof a->title, value);
    else if (!strcmp(f, "runtitle")) copy(a->runtitle, sizeof a->runtitle, value);
    else if (!strcmp(f, "version")) copy(a->version, sizeof a->version, value);
    else if (!strcmp(f, "server_version")) copy(a->server_version, sizeof a->server_version, value);
    else if (!strcmp(f, "type")) copy(a->type, sizeof a->type, value);
    else if (!strcmp(f, "native_id")) copy(a->native_id, sizeof a->native_id, value);
    else if (!strcmp(f, "icon_dir")) copy(a->icon_dir, sizeof a->icon_dir, value);
    else if (!strcmp(f, "icon_path")) copy(a->icon_path, sizeof a->icon_path, value);
    else if (!strcmp(f, "drm")) copy(a->drm, sizeof a->drm, value);
    else if (!strcmp(f, "apps_type")) a->apps_type = n;
    else if (!strcmp(f, "featured")) a->featured = n;
    else if (!strcmp(f, "size")) a->size = n;
    else if (!strcmp(f, "need_uninstall")) a->need_uninstall = n;
    else if (!strcmp(f, "usb")) a->usb = n;
    else if (!strcmp(f, "locked")) a->locked = n;
    else if (!strcmp(f, "removable")) a->removable = n;
    else if (!strcmp(f, "hidden")) a->hidden = n;
    else if (!strcmp(f, "installed")) a->installed = n;
    else if (!strcmp(f, "installing")) a->installing = n;
}

static void seed(void)
{
    if (napps >= 0) return;
    napps = 0;
    standin_seed_read("was-apps.ini", (void *)seed, seed_line);
    for (int i = 0; i < napps; i++)
        apps[i].need_update = apps[i].server_version[0] && strcmp(apps[i].server_version, apps[i].version) != 0;
}

int was_standin_count(void) { seed(); return napps; }
struct was_app *was_standin_at(int i) { seed(); return i >= 0 && i < napps ? &apps[i] : NULL; }
int was_standin_db_ready(void) { seed(); return db_ready; }
char *was_standin_showing(void) { return showing; }

struct was_app *was_standin_find(const char *id)
{
    seed();
    if (!id || !*id) return NULL;
    for (int i = 0; i < napps; i++)
        if (!strcmp(apps[i].store_id, id) || !strcmp(apps[i].app_id, id) || !strcmp(apps[i].package, id)) return &apps[i];
    return NULL;
}

struct was_app *was_standin_find_runtitle(const char *runtitle)
{
    seed();
    if (!runtitle || !*runtitle) return NULL;
    for (int i = 0; i < napps; i++)
        if (!strcmp(apps[i].runtitle, runtitle)) return &apps[i];
    return NULL;
}

typedef struct { const char *id; int type; } was_app_id_s;

static struct was_app *resolve(was_app_id_s app)
{
    return app.type == 1 ? was_standin_find_runtitle(app.id) : was_standin_find(app.id);
}

/* Reports an event to the requester and to a monitor of the app. */
static void notify(struct was_app *a, const char *id, was_app_notify_cb cb, void *data, int type, int progress, int result)
{
    if (cb) cb(id, type, progress, result, data);
    if (a && a->monitor && (a->monitor != cb || a->monitor_data != data)) a->monitor(id, type, progress, result, a->monitor_data);
}

static int install(struct was_app *a, const char *id, const char *pkg_path, was_app_notify_cb cb, void *data)
{
    if (!a) { notify(NULL, id, cb, data, WAS_EVENT_DOWNLOAD_FAILED, 0, WAS_ERR_REQUEST_APP_DLD_INFO); return 0; }
    id = a->store_id;
    notify(a, id, cb, data, WAS_EVENT_INSTALL_START, 0, 0);
    if (pkg_path && *pkg_path) {
        if (access(pkg_path, R_OK) != 0) { notify(a, id, cb, data, WAS_EVENT_INSTALL_FAILED, 0, WAS_ERR_FILE_NOT_EXIST); return 0; }
    } else {
        a->installing = 1;
        notify(a, id, cb, data, WAS_EVENT_DOWNLOAD_PROGRESS, 50, 0);
        notify(a, id, cb, data, WAS_EVENT_DOWNLOAD_PROGRESS, 100, 0);
        notify(a, id, cb, data, WAS_EVENT_DOWNLOAD_SUCCESS, 100, 0);
    }
    notify(a, id, cb, data, WAS_EVENT_INSTALL_PROGRESS, 100, 0);
    a->installing = 0;
    a->installed = 1;
    if (a->server_version[0]) copy(a->version, sizeof a->version, a->server_version);
    a->need_update = 0;
    notify(a, id, cb, data, WAS_EVENT_INSTALL_SUCCESS, 100, 0);
    return 0;
}

static int uninstall(struct was_app *a, const char *id, int forced, was_app_notify_cb cb, void *data)
{
    if (!a || !a->installed) { notify(a, id, cb, data, WAS_EVENT_UNINSTALL_FAILED, 0, WAS_ERR_APP_IS_NOT_INSTALLED); return 0; }
    if (!a->removable && !forced) { notify(a, id, cb, data, WAS_EVENT_UNINSTALL_FAILED, 0, WAS_ERR_APP_NOT_REMOVABLE); return 0; }
    notify(a, a->store_id, cb, data, WAS_EVENT_UNINSTALL_START, 0, 0);
    notify(a, a->store_id, cb, data, WAS_EVENT_UNINSTALL_PROGRESS, 100, 0);
    a->installed = 0;
    a->running = 0;
    if (!strcmp(showing, a->store_id)) showing[0] = 0;
    notify(a, a->store_id, cb, data, WAS_EVENT_UNINSTALL_SUCCESS, 100, 0);
    return 0;
}

int was_install_webapp(was_app_id_s app, const char *pkg_path, const char *install_path, was_app_notify_cb cb, void *data)
{
    if (!app.id) return -1;
    return install(resolve(app), app.id, pkg_path, cb, data);
}

int was_install_app(const void *handle, was_app_notify_cb cb, void *data)
{
    char id[128];
    if (!was_handle_value(handle, "app_id", id, sizeof id)) return -1;
    return install(was_standin_find(id), id, NULL, cb, data);
}

int was_cancel_install_webapp(was_app_id_s app, was_app_notify_cb cb, void *data)
{
    struct was_app *a = resolve(app);
    if (!a || !a->installing) { notify(a, app.id, cb, data, WAS_EVENT_DOWNLOAD_CANCELED_FAILED, 0, 0); return 0; }
    a->installing = 0;
    notify(a, a->store_id, cb, data, WAS_EVENT_DOWNLOAD_CANCELED_SUCCESS, 0, 0);
    return 0;
}

int was_uninstall_webapp(was_app_id_s app, was_app_notify_cb cb, void *data) { return app.id ? uninstall(resolve(app), app.id, 0, cb, data) : -1; }
int was_force_uninstall_webapp(was_app_id_s app, was_app_notify_cb cb, void *data) { return app.id ? uninstall(resolve(app), app.id, 1, cb, data) : -1; }

int was_uninstall_app(const void *handle, was_app_notify_cb cb, void *data)
{
    char id[128];
    if (!was_handle_value(handle, "app_id", id, sizeof id)) return -1;
    return uninstall(was_standin_find(id), id, 0, cb, data);
}

int was_update_webapp(was_app_id_s app, was_app_notify_cb cb, void *data)
{
    struct was_app *a = resolve(app);
    if (!app.id) return -1;
    if (!a || !a->installed) { notify(a, app.id, cb, data, WAS_EVENT_INSTALL_FAILED, 0, WAS_ERR_APP_IS_NOT_INSTALLED); return 0; }
    if (!a->need_update) { notify(a, a->store_id, cb, data, WAS_EVENT_INSTALL_FAILED, 0, WAS_ERR_APP_VERSION_NOT_CHANGED); return 0; }
    return install(a, a->store_id, NULL, cb, data);
}

int was_multi_uninstall_webapp(const char **ids, int count, was_app_notify_cb cb, void *data)
{
    if (!ids || count <= 0) return -1;
    if (cb) cb("", WAS_EVENT_MULTI_UNINSTALL_START, 0, 0, data);
    for (int i = 0; i < count; i++) {
        struct was_app *a = was_standin_find(ids[i]);
        int result = !a || !a->installed ? WAS_ERR_APP_IS_NOT_INSTALLED : !a->removable ? WAS_ERR_APP_NOT_REMOVABLE : 0;
        if (!result) { a->installed = 0; a->running = 0; }
        if (cb) cb(ids[i], WAS_EVENT_MULTI_UNINSTALL_PROGRESS, (i + 1) * 100 / count, result, data);
    }
    if (cb) cb("", WAS_EVENT_MULTI_UNINSTALL_COMPLETE, 100, 0, data);
    return 0;
}

int was_cancel_multi_uninstall_webapp(was_app_notify_cb cb, void *data)
{
    /* A multi-uninstall here has finished before its call returned: nothing is left to cancel. */
    if (cb) cb("", WAS_EVENT_CANCEL_MULTI_UNINSTALL_COMPLETE, 0, 0, data);
    return 0;
}

int was_monitor_webapp_install_status(was_app_id_s app, was_app_notify_cb cb, void *data)
{
    struct was_app *a = resolve(app);
    if (!a || !cb) return -1;
    a->monitor = cb;
    a->monitor_data = data;
    return 0;
}

int was_unmonitor_webapp_install_status(was_app_id_s app)
{
    struct was_app *a = resolve(app);
    if (!a || !a->monitor) return -1;
    a->monitor = NULL;
    return 0;
}

typedef struct { char *app_id; char *app_title; int is_hidden_install; } was_installing_app_s;

int was_get_installing_apps(was_installing_app_s **out, int *count)
{
    if (!out || !count) return -1;
    int n = 0;
    for (int i = 0; i < was_standin_count(); i++) n += apps[i].installing;
    *count = n;
    *out = n ? calloc(n, sizeof **out) : NULL;
    for (int i = 0, k = 0; i < napps; i++)
        if (apps[i].installing) {
            (*out)[k].app_id = strdup(apps[i].store_id);
            (*out)[k].app_title = strdup(apps[i].title);
            (*out)[k].is_hidden_install = apps[i].hidden;
            k++;
        }
    return 0;
}

typedef struct { char *device_path; char *need_memory; } was_device_need_memory_s;

/* The one internal device needs the size of what the operation would install: the catalogue apps not
 * installed (sync), or the installed apps with an update (the update operations). */
int was_get_device_need_memory_for_operation(int type, was_device_need_memory_s **out, int *count)
{
    if (!out || !count || type < 0 || type > 4) return -1;
    long need = 0;
    for (int i = 0; i < was_standin_count(); i++)
        if (type == 0 ? !apps[i].installed : apps[i].installed && apps[i].need_update) need += apps[i].size;
    char buf[32];
    snprintf(buf, sizeof buf, "%ld", need);
    *out = calloc(1, sizeof **out);
    (*out)->device_path = strdup("/opt/usr/apps");
    (*out)->need_memory = strdup(buf);
    *count = 1;
    return 0;
}

typedef struct {
    char *app_id; int state; char *title, *icon, *panel_icon, *firstscreen_icon, *version, *update_date;
    long size; int featured; char *icon_color_pick, *font_color_pick; int is_display; char *firstscreen_icon_dir;
    int is_hidden_install;
} AppSyncListData;

/* Lists the installed apps (only those just updated when `updated` is set) to cb, then frees the list. */
static void send_list(was_app_list_cb cb, void *data, const int *updated)
{
    if (!cb) return;
    AppSyncListData *list = calloc(MAX_APPS, sizeof *list);
    unsigned n = 0;
    for (int i = 0; i < was_standin_count(); i++) {
        struct was_app *a = &apps[i];
        if (!a->installed || (updated && !updated[i])) continue;
        AppSyncListData *d = &list[n++];
        d->app_id = strdup(a->store_id);
        d->state = a->installed;
        d->title = strdup(a->title);
        d->icon = strdup(a->icon_path);
        d->panel_icon = strdup(a->icon_path);
        d->firstscreen_icon = strdup(a->icon_path);
        d->version = strdup(a->version);
        d->update_date = strdup("");
        d->size = a->size;
        d->featured = a->featured;
        d->icon_color_pick = strdup("");
        d->font_color_pick = strdup("");
        d->is_display = !a->hidden;
        d->firstscreen_icon_dir = strdup(a->icon_dir);
        d->is_hidden_install = a->hidden;
    }
    cb(data, 0, n ? list : NULL, n);
    for (unsigned i = 0; i < n; i++) {
        AppSyncListData *d = &list[i];
        free(d->app_id); free(d->title); free(d->icon); free(d->panel_icon); free(d->firstscreen_icon);
        free(d->version); free(d->update_date); free(d->icon_color_pick); free(d->font_color_pick);
        free(d->firstscreen_icon_dir);
    }
    free(list);
}

int was_app_sync(was_app_list_cb list_cb, was_app_notify_cb result_cb, void *data)
{
    seed();
    sync_status = 1;
    send_list(list_cb, data, NULL);
    db_ready = 1;
    sync_status = 2;
    if (result_cb) result_cb("", WAS_EVENT_APP_SYNC_COMPLETED, 100, 0, data);
    return 0;
}

int was_get_apps_sync_status(int *status) { if (!status) return -1; seed(); *status = sync_status; return 0; }
int was_get_app_auto_update_status(int *status) { if (!status) return -1; *status = auto_update_status; return 0; }

int was_monitor_app_auto_update(was_app_list_cb list_cb, was_app_notify_cb result_cb, void *data)
{
    auto_list_cb = list_cb;
    auto_result_cb = result_cb;
    auto_data = data;
    return 0;
}

int was_app_auto_update(void)
{
    int updated[MAX_APPS] = {0};
    auto_update_status = 1;
    for (int i = 0; i < was_standin_count(); i++) {
        struct was_app *a = &apps[i];
        if (!a->installed || !a->need_update) continue;
        install(a, a->store_id, NULL, auto_result_cb, auto_data);
        updated[i] = 1;
    }
    send_list(auto_list_cb, auto_data, updated);
    auto_update_status = 2;
    if (auto_result_cb) auto_result_cb("", WAS_EVENT_APP_AUTO_UPDATE_COMPLETE, 100, 0, auto_data);
    return 0;
}

int was_sct_guide_message_string(char **message)
{
    if (!message) return -1;
    *message = strdup(was_standin_db_ready() ? "Apps are ready." : "Apps are being prepared. Please try again after the app sync.");
    return 0;
}

int was_sct_diagnose_string(char **message, int *result)
{
    if (!message || !result) return -1;
    int n = 0;
    for (int i = 0; i < was_standin_count(); i++) n += apps[i].installed;
    char buf[128];
    snprintf(buf, sizeof buf, "apps db %s, %d apps installed", db_ready ? "ready" : "not ready", n);
    *message = strdup(buf);
    *result = db_ready ? 0 : 1;
    return 0;
}

typedef struct {
    char *apps_db_status, *networks_status, *hubsite_status, *sync_status, *server_type, *duid, *country,
         *model_id, *mac_addr, *firmware_version, *sef_version, *wp_baseline, *local_time, *product_type,
         *category_type, *chip_info, *lineup_model, *local_set, *wrt_db, *webapp_launchfail;
} was_debug_info_s;

int was_get_debug_info(was_debug_info_s *info)
{
    static const char *sync_names[] = {"init", "start", "complete", "fail other", "fail memory full"};
    if (!info) return -1;
    seed();
    info->apps_db_status = strdup(db_ready ? "ready" : "not ready");
    info->networks_status = strdup("connected");
    info->hubsite_status = strdup("ok");
    info->sync_status = strdup(sync_names[sync_status]);
    info->server_type = strdup("operating");
    info->duid = strdup("STANDIN-DUID-0001");
    info->country = strdup("US");
    info->model_id = strdup("STANDIN-TV");
    info->mac_addr = strdup("00:00:00:00:00:00");
    info->firmware_version = strdup("T-STANDIN-1000");
    info->sef_version = strdup("1.0");
    info->wp_baseline = strdup("1.0");
    info->local_time = strdup("1970-01-01 00:00:00");
    info->product_type = strdup("TV");
    info->category_type = strdup("TV");
    info->chip_info = strdup("standin");
    info->lineup_model = strdup("STANDIN-TV");
    info->local_set = strdup("US");
    info->wrt_db = strdup("ok");
    info->webapp_launchfail = strdup("");
    return 0;
}

typedef void (*was_app_id_notify_cb)(const char *store_id, int status, const char *etag, void *user_data);

/* Answers the store id of a run title: installed (0), in the catalogue only (1), unknown (3). */
int was_request_appid_by_runtitle(const char *runtitle, const char *etag, was_app_id_notify_cb cb, void *data)
{
    if (!runtitle || !cb) return -1;
    struct was_app *a = was_standin_find_runtitle(runtitle);
    cb(a ? a->store_id : "", a ? (a->installed ? 0 : 1) : 3, etag, data);
    return 0;
}

typedef void (*was_builtin_app_service_reset_cb)(int type, int progress, void *user_data);

int was_builtin_app_service_reset(was_builtin_app_service_reset_cb cb, void *data)
{
    seed();
    if (cb) cb(WAS_EVENT_BUILTIN_APP_SERVICE_RESET_START, 0, data);
    db_ready = 0;
    sync_status = 0;
    if (cb) cb(WAS_EVENT_BUILTIN_APP_SERVICE_RESET_PROGRESS, 50, data);
    if (cb) cb(WAS_EVENT_BUILTIN_APP_SERVICE_RESET_END, 100, data);
    return 0;
}

int was_skip_update_popup(const char *id)
{
    struct was_app *a = was_standin_find(id);
    if (!a || !a->installed) return -1;
    a->skip_update_popup = 1;
    return 0;
}

typedef void (*was_app_install_status_cb)(const char *store_id, int status, void *user_data);

/* 0: the app will be installed (it is being downloaded); 1: any other state. */
int was_check_app_install_status(const char *id, int *status)
{
    if (!id || !status) return -1;
    struct was_app *a = was_standin_find(id);
    *status = a && a->installing ? 0 : 1;
    return 0;
}

int was_request_app_install_status(const char *id, was_app_install_status_cb cb, void *data)
{
    int status;
    if (!cb || was_check_app_install_status(id, &status) != 0) return -1;
    cb(id, status, data);
    return 0;
}

typedef struct { long app_size, data_size, cache_size; } was_app_package_size_info_s;

int was_get_app_package_size_info(const char *id, was_app_package_size_info_s *size)
{
    struct was_app *a = was_standin_find(id);
    if (!a || !a->installed || !size) return -1;
    size->app_size = a->size;
    size->data_size = a->size / 10;
    size->cache_size = 0;
    return 0;
}

typedef void (*was_remove_app_user_data_cb)(const char *store_id, int result, void *user_data);

int was_request_remove_app_user_data(const char *id, was_remove_app_user_data_cb cb, void *data)
{
    if (!id || !cb) return -1;
    struct was_app *a = was_standin_find(id);
    cb(id, a && a->installed ? 0 : -1, data);
    return 0;
}

typedef void (*was_app_support_notify_cb)(const char *store_id, int state, const char *version, int result, void *user_data);

int was_check_app_support(const char *id, was_app_support_notify_cb cb, void *data)
{
    if (!id || !cb) return -1;
    struct was_app *a = was_standin_find(id);
    if (a) cb(id, 0, a->server_version[0] ? a->server_version : a->version, 0, data);
    else cb(id, 1, "", WAS_ERR_NOT_SUPPORT, data);
    return 0;
}

typedef void (*was_android_info_cb)(int result, const char *response, void *user_data);

/* No Android app layer stands behind this service: every query is answered "not supported". */
int was_request_android_info(int code, const char *param, was_android_info_cb cb, void *data)
{
    if (!cb) return -1;
    cb(WAS_ERR_NOT_SUPPORT, "", data);
    return 0;
}

/* Copies an app's folder for the OS update (cp -a src dst); 0 when the copy succeeded. */
int was_copy_for_osu(const char *src, const char *dst)
{
    if (!src || !dst) return -1;
    char cmd[1024];
    snprintf(cmd, sizeof cmd, "mkdir -p '%s' && cp -a '%s' '%s'", dst, src, dst);
    return system(cmd) == 0 ? 0 : -1;
}
