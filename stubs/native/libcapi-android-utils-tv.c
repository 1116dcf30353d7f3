/* Stand-in for the companion-OS (Android) utility library (libcapi-android-utils-tv) behind part 027:
 * - start-service / broadcast / custom-action / set-home requests are accepted when their arguments
 *   are present (the home package is kept);
 * - the multiview allow-list is a fixed list of two packages;
 * - an app-management channel is a handle; services started on it are "package/service" entries
 *   that stop removes; a started service is running and its binder service ready; publishing needs
 *   a running service; the companion OS is ready. A registered event callback is called on each
 *   start (code 1) and stop (code 2) with a request that holds the service name, read with the
 *   binder reader calls (au_gbinder_remote_request_init_reader / au_gbinder_reader_read_*). */
#include "standin.h"
#include <errno.h>
#include <stdbool.h>
#include <stdio.h>

/* ---- requests without a channel ---- */
static char android_home[256];
int au_start_service(const char *json) { return (json && *json) ? 0 : -EINVAL; }
int au_send_broadcast(const char *json) { return (json && *json) ? 0 : -EINVAL; }
int au_media_session_send_custom_action(const char *action, const char *extras) { return (action && *action) ? 0 : -EINVAL; }
int au_set_android_home(const char *pkg)
{
    if (!pkg || !*pkg) return -EINVAL;
    snprintf(android_home, sizeof android_home, "%s", pkg);
    return 0;
}

/* ---- multiview allow-list ---- */
typedef struct { char package_name[128]; } au_multiview_app_info_s;
static const char *multiview_apps[] = { "com.example.videoplayer", "com.example.sportsapp" };
#define NMULTI (int)(sizeof(multiview_apps) / sizeof(multiview_apps[0]))
int au_get_android_multiview_support_apps(au_multiview_app_info_s **list, int *count)
{
    if (!list || !count) return -EINVAL;
    *list = calloc(NMULTI, sizeof(au_multiview_app_info_s));
    for (int i = 0; i < NMULTI; i++) snprintf((*list)[i].package_name, 128, "%s", multiview_apps[i]);
    *count = NMULTI;
    return 0;
}
int au_free_multiview_app_info(au_multiview_app_info_s *list) { free(list); return 0; }
int au_is_multiview_support_android_app(const char *appid)
{
    if (!appid) return -EINVAL;
    for (int i = 0; i < NMULTI; i++) if (strcmp(multiview_apps[i], appid) == 0) return 1;
    return 0;
}

/* ---- binder request and reader (the event path) ---- */
typedef struct { int code; char name[256]; } request_s;
typedef struct { const request_s *req; long pos; void *pad[4]; } reader_s;
void au_gbinder_remote_request_init_reader(const request_s *req, reader_s *reader)
{
    memset(reader, 0, sizeof(*reader));
    reader->req = req;
}
bool au_gbinder_reader_read_int32(reader_s *reader, int *value)
{
    if (!reader || !reader->req || reader->pos != 0 || !value) return false;
    *value = reader->req->code;
    reader->pos = 1;
    return true;
}
char *au_gbinder_reader_read_string16(reader_s *reader)
{
    if (!reader || !reader->req || reader->pos > 1) return NULL;
    reader->pos = 2;
    return standin_strdup(reader->req->name);
}

/* ---- app-management channel ---- */
typedef void *(*transact_cb)(void *obj, void *req, unsigned int code, unsigned int flags, int *status, void *user);
#define NSERVICES 16
typedef struct { char services[NSERVICES][256]; transact_cb cb; void *cb_user; } channel_s;

void *au_app_mgt_channel_init(void) { return calloc(1, sizeof(channel_s)); }
void au_app_mgt_channel_destroy(channel_s *ch) { free(ch); }

static int find_service(channel_s *ch, const char *name)
{
    for (int i = 0; i < NSERVICES; i++) if (ch->services[i][0] && strcmp(ch->services[i], name) == 0) return i;
    return -1;
}
static void fire(channel_s *ch, int code, const char *name)
{
    if (!ch->cb) return;
    request_s req = { code, "" };
    snprintf(req.name, sizeof req.name, "%s", name);
    int status = 0;
    ch->cb(ch, &req, (unsigned int)code, 0, &status, ch->cb_user);
}
int au_android_start_service(channel_s *ch, const char *pkg, const char *svc, int fg)
{
    if (!ch || !pkg || !svc) return -EINVAL;
    char name[256];
    snprintf(name, sizeof name, "%s/%s", pkg, svc);
    if (find_service(ch, name) >= 0) return 0;
    for (int i = 0; i < NSERVICES; i++) {
        if (!ch->services[i][0]) {
            snprintf(ch->services[i], 256, "%s", name);
            fire(ch, 1, name);
            return 0;
        }
    }
    return -ENOMEM;
}
int au_android_stop_service(channel_s *ch, const char *pkg, const char *svc)
{
    if (!ch || !pkg || !svc) return -EINVAL;
    char name[256];
    snprintf(name, sizeof name, "%s/%s", pkg, svc);
    int i = find_service(ch, name);
    if (i < 0) return -ENOENT;
    ch->services[i][0] = 0;
    fire(ch, 2, name);
    return 0;
}
int au_android_is_service_running(channel_s *ch, const char *name) { if (!ch || !name) return -EINVAL; return find_service(ch, name) >= 0; }
int au_android_is_binder_service_ready(channel_s *ch, const char *name) { return au_android_is_service_running(ch, name); }
int au_android_publish_binder_service(channel_s *ch, const char *pkg, const char *svc, const char *publish)
{
    if (!ch || !pkg || !svc || !publish) return -EINVAL;
    char name[256];
    snprintf(name, sizeof name, "%s/%s", pkg, svc);
    return find_service(ch, name) >= 0 ? 0 : -ENOENT;
}
int au_android_is_ready(channel_s *ch) { return ch ? 1 : -EINVAL; }
int au_android_register_event_callback(channel_s *ch, transact_cb cb, void *user)
{
    if (!ch || !cb) return -EINVAL;
    ch->cb = cb; ch->cb_user = user;
    return 0;
}
int au_android_unregister_event_callback(channel_s *ch)
{
    if (!ch) return -EINVAL;
    if (!ch->cb) return -ENOENT;
    ch->cb = NULL;
    return 0;
}
