/* Stand-in for the web-app service's app database library (libwas_db_api): reads the installed apps of the
 * service's one app table (held by libwas_manager_api.so, see was-standin.h). An app is found by store id,
 * app id or package name; one not installed is -1; while the database is not ready (before the first app
 * sync, or after a built-in service reset) every lookup is -2. Strings and arrays handed back are malloc'ed. */
#include "standin.h"
#include "was-standin.h"

#define WAS_DB_NOT_READY -2

typedef struct {
    char *store_id, *app_id, *package_name, *title, *runtitle, *version, *type;
    int apps_type;
    char *native_id, *firstscreen_icon_dir, *firstscreen_icon_path;
    int is_need_update, is_need_uninstall, is_usb_app, is_locked;
} was_app_info_s;

static void fill(was_app_info_s *info, const struct was_app *a)
{
    info->store_id = strdup(a->store_id);
    info->app_id = strdup(a->app_id);
    info->package_name = strdup(a->package);
    info->title = strdup(a->title);
    info->runtitle = strdup(a->runtitle);
    info->version = strdup(a->version);
    info->type = strdup(a->type);
    info->apps_type = a->apps_type;
    info->native_id = was_dup_or_null(a->native_id);
    info->firstscreen_icon_dir = strdup(a->icon_dir);
    info->firstscreen_icon_path = strdup(a->icon_path);
    info->is_need_update = a->need_update;
    info->is_need_uninstall = a->need_uninstall;
    info->is_usb_app = a->usb;
    info->is_locked = a->locked;
}

static int installed(const char *id, struct was_app **out)
{
    if (!was_standin_db_ready()) return WAS_DB_NOT_READY;
    struct was_app *a = was_standin_find(id);
    if (!a || !a->installed) return -1;
    *out = a;
    return 0;
}

int was_db_get_app_info(const char *id, was_app_info_s *info)
{
    struct was_app *a;
    if (!info) return -1;
    int ret = installed(id, &a);
    if (ret == 0) fill(info, a);
    return ret;
}

/* Every installed app; the feature and view filters are the service's own and are not kept here. */
int was_db_get_app_list(int feature, int view_mode, was_app_info_s **out, int *count)
{
    if (!out || !count) return -1;
    if (!was_standin_db_ready()) return WAS_DB_NOT_READY;
    int n = 0, total = was_standin_count();
    *out = calloc(total ? total : 1, sizeof **out);
    for (int i = 0; i < total; i++)
        if (was_standin_at(i)->installed) fill(&(*out)[n++], was_standin_at(i));
    *count = n;
    return 0;
}

int was_db_get_sync_state(int *state)
{
    if (!state) return -1;
    *state = was_standin_db_ready();
    return 0;
}

int was_db_get_app_id(const char *store_id, char **app_id)
{
    struct was_app *a;
    if (!app_id) return -1;
    int ret = installed(store_id, &a);
    if (ret == 0) *app_id = strdup(a->app_id);
    return ret;
}

static void append(char **buf, size_t *len, size_t *cap, const char *s)
{
    size_t n = strlen(s);
    if (*len + n + 1 > *cap) { *cap = (*len + n + 1) * 2; *buf = realloc(*buf, *cap); }
    memcpy(*buf + *len, s, n + 1);
    *len += n;
}

static void append_string(char **buf, size_t *len, size_t *cap, const char *key, const char *value, int last)
{
    append(buf, len, cap, "\"");
    append(buf, len, cap, key);
    append(buf, len, cap, "\":\"");
    for (const char *p = value; *p; p++) {
        char c[3] = {*p, 0, 0};
        if (*p == '"' || *p == '\\') { c[0] = '\\'; c[1] = *p; }
        append(buf, len, cap, c);
    }
    append(buf, len, cap, last ? "\"" : "\",");
}

/* {"appList":[{"StoreId","PackageName","Title","RunTitle","AppVersion","IsNeedUpdate":"0|1","AppDRM"}...]}
 * of the installed apps whose featured flags meet the request's app_featured mask (absent: every app). */
int was_db_get_app_list_json(const void *handle, char **json)
{
    if (!json) return -1;
    if (!was_standin_db_ready()) return WAS_DB_NOT_READY;
    char mask_text[32];
    long mask = was_handle_value(handle, "app_featured", mask_text, sizeof mask_text) ? strtol(mask_text, NULL, 10) : -1;
    size_t len = 0, cap = 256;
    char *buf = malloc(cap);
    buf[0] = 0;
    append(&buf, &len, &cap, "{\"appList\":[");
    int first = 1;
    for (int i = 0; i < was_standin_count(); i++) {
        struct was_app *a = was_standin_at(i);
        if (!a->installed || !(a->featured & mask)) continue;
        append(&buf, &len, &cap, first ? "{" : ",{");
        first = 0;
        append_string(&buf, &len, &cap, "StoreId", a->store_id, 0);
        append_string(&buf, &len, &cap, "PackageName", a->package, 0);
        append_string(&buf, &len, &cap, "Title", a->title, 0);
        append_string(&buf, &len, &cap, "RunTitle", a->runtitle, 0);
        append_string(&buf, &len, &cap, "AppVersion", a->version, 0);
        append_string(&buf, &len, &cap, "IsNeedUpdate", a->need_update ? "1" : "0", 0);
        append_string(&buf, &len, &cap, "AppDRM", a->drm, 1);
        append(&buf, &len, &cap, "}");
    }
    append(&buf, &len, &cap, "]}");
    *json = buf;
    return 0;
}

int was_db_check_app_is_installing(const char *id, int *installing)
{
    if (!id || !installing) return -1;
    struct was_app *a = was_standin_find(id);
    *installing = a && a->installing;
    return 0;
}

/* The service's inner configuration table (key -> value). Nothing is configured in the stand-in: every key
 * reads as the empty string (so the built-in app list, RESERVED_15, comes from the store server). */
int was_inner_config_db_api(const char *key, char **value)
{
    if (!key || !value) return -1;
    *value = standin_strdup("");
    return 0;
}

/* Every store app of the table as XML: <apps><app id=".." app_id=".." title=".." version=".." installed="0|1"/>...</apps>. */
int was_write_all_app_info_to_xml(char **xml)
{
    if (!xml) return -1;
    size_t len = 0, cap = 256;
    char *buf = malloc(cap);
    buf[0] = 0;
    append(&buf, &len, &cap, "<apps>");
    for (int i = 0; i < was_standin_count(); i++) {
        const struct was_app *a = was_standin_at(i);
        char line[1024];
        snprintf(line, sizeof line, "<app id=\"%s\" app_id=\"%s\" title=\"%s\" version=\"%s\" installed=\"%d\"/>",
                 a->store_id, a->app_id, a->title, a->version, a->installed);
        append(&buf, &len, &cap, line);
    }
    append(&buf, &len, &cap, "</apps>");
    *xml = buf;
    return 0;
}
