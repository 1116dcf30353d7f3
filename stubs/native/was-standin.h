/* Shared by the C stand-ins of the web-app service's libraries (libwas_manager_api, libwas_db_api,
 * libwas_launcher_api): the one table of store apps, held by libwas_manager_api.so, which the other two
 * link to and find beside them. */
#ifndef WAS_STANDIN_H
#define WAS_STANDIN_H
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

/* Callback event numbers (the C# Interop.CallBackType). */
enum {
    WAS_EVENT_INSTALL_START = 100, WAS_EVENT_DOWNLOAD_PROGRESS = 101, WAS_EVENT_DOWNLOAD_SUCCESS = 102,
    WAS_EVENT_DOWNLOAD_FAILED = 103, WAS_EVENT_INSTALL_PROGRESS = 109, WAS_EVENT_INSTALL_SUCCESS = 110,
    WAS_EVENT_INSTALL_FAILED = 111, WAS_EVENT_UNINSTALL_START = 120, WAS_EVENT_UNINSTALL_PROGRESS = 121,
    WAS_EVENT_UNINSTALL_SUCCESS = 122, WAS_EVENT_UNINSTALL_FAILED = 123, WAS_EVENT_DOWNLOAD_CANCELED_SUCCESS = 130,
    WAS_EVENT_DOWNLOAD_CANCELED_FAILED = 131, WAS_EVENT_MULTI_UNINSTALL_START = 140,
    WAS_EVENT_MULTI_UNINSTALL_PROGRESS = 141, WAS_EVENT_MULTI_UNINSTALL_COMPLETE = 143,
    WAS_EVENT_CANCEL_MULTI_UNINSTALL_COMPLETE = 144, WAS_EVENT_APP_SYNC_COMPLETED = 150,
    WAS_EVENT_APP_SYNC_INSTALL_COMPLETED = 152, WAS_EVENT_APP_AUTO_UPDATE_COMPLETE = 155,
    WAS_EVENT_LAUNCH_START = 200, WAS_EVENT_LAUNCHED = 201, WAS_EVENT_SHOWED = 202, WAS_EVENT_LAUNCH_FAILED = 203,
    WAS_EVENT_RESUME = 204, WAS_EVENT_BUILTIN_APP_SERVICE_RESET_START = 500,
    WAS_EVENT_BUILTIN_APP_SERVICE_RESET_PROGRESS = 501, WAS_EVENT_BUILTIN_APP_SERVICE_RESET_END = 502
};

/* Error codes (the C# AppManager.ErrorCodeEnum / AppLaunch.LaunchedErrCode). */
enum {
    WAS_ERR_FILE_NOT_EXIST = 16, WAS_ERR_NOT_SUPPORT = 27, WAS_ERR_REQUEST_APP_DLD_INFO = 52,
    WAS_ERR_APP_VERSION_NOT_CHANGED = 117, WAS_ERR_APP_NOT_REMOVABLE = 131, WAS_ERR_APP_IS_NOT_INSTALLED = 132,
    WAS_LAUNCH_ERR_NOT_EXIST = 400
};

typedef void (*was_app_notify_cb)(const char *app_id, int type, int progress, int result, void *user_data);

/* A store app: one of the store's catalogue (seeded from was-apps.ini), installed or not. */
struct was_app {
    char store_id[64], app_id[128], package[128], title[128], runtitle[128], version[32], server_version[32];
    char type[32], native_id[128], icon_dir[256], icon_path[256], drm[32];
    int apps_type, featured, size, need_update, need_uninstall, usb, locked, removable, hidden;
    int installed, installing, running, skip_update_popup;
    was_app_notify_cb monitor; void *monitor_data;
};

int was_standin_count(void);
struct was_app *was_standin_at(int i);
/* The app whose store id, app id or package name is id (installed or not), or NULL. */
struct was_app *was_standin_find(const char *id);
struct was_app *was_standin_find_runtitle(const char *runtitle);
/* 1 once the app database is synced (seed key db_sync=done, or after an app sync); a reset clears it. */
int was_standin_db_ready(void);
/* The id of the web app on screen, or "" (set by the launcher). */
char *was_standin_showing(void);

/* The value of `key` in an app control handle (the block of key=value lines), copied into buf; 0 if absent. */
static inline int was_handle_value(const void *handle, const char *key, char *buf, size_t size)
{
    const char *p = handle;
    size_t n = strlen(key);
    while (p && *p) {
        const char *end = strchr(p, '\n');
        if (!end) end = p + strlen(p);
        if ((size_t)(end - p) > n && strncmp(p, key, n) == 0 && p[n] == '=') {
            size_t len = (size_t)(end - p) - n - 1;
            if (len >= size) len = size - 1;
            memcpy(buf, p + n + 1, len);
            buf[len] = 0;
            return 1;
        }
        p = *end ? end + 1 : end;
    }
    buf[0] = 0;
    return 0;
}

static inline char *was_dup_or_null(const char *s) { return s && *s ? strdup(s) : NULL; }
#endif
