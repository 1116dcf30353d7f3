/* Stand-in for the web-app service's launcher library (libwas_launcher_api): a launch request for an
 * installed app is printed as one line ("launch: <store id> <operation> key=value ...") and answered as
 * launched and shown (an app already running is resumed); one for an app not installed fails with
 * "not exist" (400). The launched app is the one on screen and runs until terminated. Uses the service's
 * one app table (libwas_manager_api.so, see was-standin.h). */
#include "standin.h"
#include "was-standin.h"

int was_launch_app_exten(const void *handle, was_app_notify_cb cb, void *data)
{
    char id[128];
    if (!handle || !was_handle_value(handle, "app_id", id, sizeof id)) return -1;
    struct was_app *a = was_standin_find(id);
    if (!a || !a->installed) {
        if (cb) cb(id, WAS_EVENT_LAUNCH_FAILED, 0, WAS_LAUNCH_ERR_NOT_EXIST, data);
        return 0;
    }
    /* One line: the store id, the operation, then the extra data as key=value words. */
    printf("launch: %s ", id);
    const char *p = handle;
    while (*p) {
        const char *end = strchr(p, '\n');
        if (!end) end = p + strlen(p);
        if (strncmp(p, "operation=", 10) == 0) printf("%.*s", (int)(end - p - 10), p + 10);
        else if (strncmp(p, "app_id=", 7) != 0) printf(" %.*s", (int)(end - p), p);
        p = *end ? end + 1 : end;
    }
    printf("\n");
    fflush(stdout);
    char *showing = was_standin_showing();
    snprintf(showing, 64, "%s", a->store_id);
    if (a->running) {
        if (cb) cb(a->store_id, WAS_EVENT_RESUME, 100, 0, data);
        return 0;
    }
    a->running = 1;
    if (cb) cb(a->store_id, WAS_EVENT_LAUNCH_START, 0, 0, data);
    if (cb) cb(a->store_id, WAS_EVENT_LAUNCHED, 100, 0, data);
    if (cb) cb(a->store_id, WAS_EVENT_SHOWED, 100, 0, data);
    return 0;
}

static int terminate(struct was_app *a)
{
    if (!a || !a->running) return -1;
    a->running = 0;
    char *showing = was_standin_showing();
    if (!strcmp(showing, a->store_id)) showing[0] = 0;
    return 0;
}

int was_terminate_app(const char *id) { return terminate(was_standin_find(id)); }
int was_terminate_app_with_preload(const char *id) { return terminate(was_standin_find(id)); }
int was_terminate_app_by_runtitle(const char *runtitle) { return terminate(was_standin_find_runtitle(runtitle)); }

/* 0 stopped, 1 running; an app not installed is an error. */
int was_get_app_status(const char *id, int *status)
{
    struct was_app *a = was_standin_find(id);
    if (!a || !a->installed || !status) return -1;
    *status = a->running;
    return 0;
}

/* The app on screen, or NULL when no web app is showing. */
int was_get_current_showing_app(char **id)
{
    if (!id) return -1;
    char *showing = was_standin_showing();
    *id = showing[0] ? strdup(showing) : NULL;
    return 0;
}
