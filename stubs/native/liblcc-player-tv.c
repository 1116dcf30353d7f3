/* Stand-in for the GL effect player library (liblcc-player-tv): no drawing. It keeps the player's state
 * (initialization data, scene script, time, time scale, pause, key, country, window angle, frames drawn),
 * the objects made with lcc_player_create_obj (IDs from 1) and the pixel buffers handed to it (copied,
 * IDs from 1), and answers requests as JSON. The scripts run on an object's animations end them at once:
 * on a DynamicBG object Show/StartRippleAnimation/Hide send the signal "DynamicBGObjAnimationEnd" with
 * the end type (0 Show, 1 Ripple, 2 Hide); on a KeywordVisualizationText object EventGLObj sends
 * "KeywordVisualizationTextObjAnimation" ShowBegin (2) then ShowEnd (0). Signals go to the remote
 * function registered as "signal_callback" as (msg, {"id":N,"args":[values]}). */
#include "standin.h"
#include <stdio.h>

#define MAX_OBJS 256
#define MAX_BUFS 64

typedef char *(*remote_fn)(const char *msg, const char *data);

static struct { int used; int parent; char type[64]; char last_script[512]; } objs[MAX_OBJS];
static struct { unsigned char *pixels; int width, height, channel; } bufs[MAX_BUFS];
static int next_obj = 1;
static remote_fn signal_fn;
static double cur_time, time_scale = 1.0;
static int paused, initialized, finalized, last_key, orientation, frames, updates;
static char init_data[1024], script_path[512], resource_path[512], country[16];
static char *script_buffer;
static char reply[1024];

void lcc_player_version(int *major, int *minor, int *release) { *major = 2; *minor = 0; *release = 30; }

void lcc_player_initialize_with_json_data(const char *data)
{
    snprintf(init_data, sizeof init_data, "%s", data ? data : "");
    initialized = 1;
    finalized = 0;
}

void lcc_player_start_pending_dispatch_queue(void) {}
void lcc_player_finalize(void) { initialized = 0; finalized = 1; }
void lcc_player_set_remote_function(const char *name, remote_fn fn)
{
    if (name && strcmp(name, "signal_callback") == 0) signal_fn = fn;
}
void lcc_player_render(void) { if (initialized) frames++; }
void lcc_player_render_with_swapbuffer(int display, int surface) { lcc_player_render(); }
void lcc_player_enable_command_listener(void) {}
void lcc_player_main_thread_update(void) { updates++; }
void lcc_player_main_thread_update_finalize(void) {}
void lcc_player_main_thread_update_pre_finalize(void) {}

/* The string value of "key" in a flat JSON object (quotes of the value dropped), or NULL. */
static const char *json_value(const char *json, const char *key, char *out, size_t size)
{
    char pattern[64];
    snprintf(pattern, sizeof pattern, "\"%s\":", key);
    const char *p = json ? strstr(json, pattern) : NULL;
    if (!p) return NULL;
    p += strlen(pattern);
    size_t n = 0;
    if (*p == '"') {
        for (p++; *p && *p != '"' && n + 1 < size; p++) {
            if (*p == '\\' && p[1]) p++;
            out[n++] = *p;
        }
    } else {
        while (*p && *p != ',' && *p != '}' && n + 1 < size) out[n++] = *p++;
    }
    out[n] = 0;
    return out;
}

const char *lcc_player_request(const char *msg, const char *data)
{
    char v[512];
    if (!msg) return NULL;
    if (strcmp(msg, "get_time") == 0) {
        snprintf(reply, sizeof reply, "{\"time\":%g}", cur_time);
        return reply;
    }
    if (strcmp(msg, "set_time") == 0 && json_value(data, "time", v, sizeof v)) cur_time = atof(v);
    else if (strcmp(msg, "set_timescale") == 0 && json_value(data, "scale", v, sizeof v)) time_scale = atof(v);
    else if (strcmp(msg, "pause") == 0) paused = 1;
    else if (strcmp(msg, "resume") == 0) paused = 0;
    else if (strcmp(msg, "key") == 0 && json_value(data, "keyCode", v, sizeof v)) last_key = atoi(v);
    else if (strcmp(msg, "set_country_code") == 0 && json_value(data, "code", v, sizeof v)) snprintf(country, sizeof country, "%.15s", v);
    else if (strcmp(msg, "set_window_orientation_angle") == 0 && json_value(data, "angle", v, sizeof v)) orientation = atoi(v);
    else if ((strcmp(msg, "set_script_path") == 0 || strcmp(msg, "update_script_path") == 0) && json_value(data, "path", v, sizeof v)) snprintf(script_path, sizeof script_path, "%s", v);
    else if (strcmp(msg, "set_resource_path") == 0 && json_value(data, "path", v, sizeof v)) snprintf(resource_path, sizeof resource_path, "%s", v);
    else if (strcmp(msg, "set_script_buffer") == 0) { free(script_buffer); script_buffer = standin_strdup(data); }
    return "null";
}

int lcc_player_create_obj(int parent, const char *type, const char *props)
{
    if (next_obj >= MAX_OBJS || !type) return 0;
    int id = next_obj++;
    objs[id].used = 1;
    objs[id].parent = parent;
    snprintf(objs[id].type, sizeof objs[id].type, "%s", type);
    return id;
}

void lcc_player_destroy_obj(int id)
{
    if (id > 0 && id < MAX_OBJS) objs[id].used = 0;
}

static void send_signal(int id, const char *msg, int value)
{
    char data[160];
    if (!signal_fn) return;
    snprintf(data, sizeof data, "{\"id\":%d,\"args\":[{\"meta\":{\"type\":\"Int\",\"dimension\":1},\"value\":%d}]}", id, value);
    char *answer = signal_fn(msg, data);
    free(answer);
}

static int starts(const char *s, const char *name) { return strncmp(s, name, strlen(name)) == 0 && s[strlen(name)] == '('; }

void lcc_player_run_obj_lua_script(int id, const char *script)
{
    if (id <= 0 || id >= MAX_OBJS || !objs[id].used || !script) return;
    snprintf(objs[id].last_script, sizeof objs[id].last_script, "%s", script);
    if (strcmp(objs[id].type, "DynamicBG") == 0) {
        if (starts(script, "Show")) send_signal(id, "DynamicBGObjAnimationEnd", 0);
        else if (starts(script, "StartRippleAnimation")) send_signal(id, "DynamicBGObjAnimationEnd", 1);
        else if (starts(script, "Hide")) send_signal(id, "DynamicBGObjAnimationEnd", 2);
    } else if (strcmp(objs[id].type, "KeywordVisualizationText") == 0 && starts(script, "EventGLObj")) {
        send_signal(id, "KeywordVisualizationTextObjAnimation", 2);
        send_signal(id, "KeywordVisualizationTextObjAnimation", 0);
    }
}

void lcc_player_run_obj_lua_script_with_name(const char *name, const char *script)
{
    for (int id = 1; id < next_obj; id++) {
        if (objs[id].used && name && strstr(objs[id].type, name) == objs[id].type) {
            lcc_player_run_obj_lua_script(id, script);
            return;
        }
    }
}

int lcc_player_create_buffer(const unsigned char *pixels, int width, int height, int channel)
{
    if (!pixels || width < 1 || height < 1 || channel < 1) return 0;
    for (int id = 1; id < MAX_BUFS; id++) {
        if (!bufs[id].pixels) {
            size_t size = (size_t)width * height * channel;
            bufs[id].pixels = malloc(size);
            memcpy(bufs[id].pixels, pixels, size);
            bufs[id].width = width;
            bufs[id].height = height;
            bufs[id].channel = channel;
            return id;
        }
    }
    return 0;
}

int lcc_player_release_buffer(int id)
{
    if (id <= 0 || id >= MAX_BUFS || !bufs[id].pixels) return 0;
    free(bufs[id].pixels);
    bufs[id].pixels = NULL;
    return 1;
}
