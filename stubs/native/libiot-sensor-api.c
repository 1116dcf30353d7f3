/* Stand-in for the IoT sensor service library (libiot-sensor-api, called by part 063
 * Tizen.TV.Service.IoT.Sensor). Three sensors (light, sound, camera) are switched on and off; a change
 * calls the activation callbacks with (sensor, on, user data). The ambient-info settings are the flat
 * JSON object the service keeps in vconf db/ambient_info/setting (read from the settings store at first
 * use): a set stores the value there ("on"/"off" for on/off settings, numbers, strings) through the vconf
 * stand-in and calls the ambient-info callbacks with the whole object. Results: 1 = done, 0 = failed. */
#define _GNU_SOURCE
#include "standin.h"
#include <dlfcn.h>
#include <pthread.h>
#include <stdio.h>

#define SETTING_KEY "db/ambient_info/setting"
#define MAX_CB 16
#define MAX_SETTINGS 32

typedef void (*activation_cb)(int sensor, int on, void *user);
typedef void (*ambient_cb)(const char *settings, void *user);

static pthread_mutex_t lock = PTHREAD_RECURSIVE_MUTEX_INITIALIZER_NP;
static int active[3];
static struct { activation_cb cb; void *user; } act_cbs[MAX_CB];
static struct { ambient_cb cb; void *user; } amb_cbs[MAX_CB];
static struct setting { char *key; int is_num; int num; char *str; } settings[MAX_SETTINGS];
static int nsettings, loaded;

static void *vconf_fn(const char *name)
{
    static void *lib;
    if (!lib) lib = dlopen("libvconf.so.0", RTLD_NOW);
    return lib ? dlsym(lib, name) : NULL;
}

static struct setting *find(const char *key, int create)
{
    for (int i = 0; i < nsettings; i++) if (strcmp(settings[i].key, key) == 0) return &settings[i];
    if (!create || nsettings == MAX_SETTINGS) return NULL;
    struct setting *s = &settings[nsettings++];
    s->key = strdup(key);
    return s;
}

static void put_num(const char *key, int n) { struct setting *s = find(key, 1); if (!s) return; free(s->str); s->str = NULL; s->is_num = 1; s->num = n; }
static void put_str(const char *key, const char *v) { struct setting *s = find(key, 1); if (!s) return; free(s->str); s->str = strdup(v ? v : ""); s->is_num = 0; }

/* Reads a JSON string at p (just after its opening quote) into out; returns the position after the closing quote. */
static const char *read_string(const char *p, char *out, size_t n)
{
    size_t len = 0;
    while (*p && *p != '"') {
        if (*p == '\\' && p[1]) p++;
        if (len + 1 < n) out[len++] = *p;
        p++;
    }
    out[len] = 0;
    return *p ? p + 1 : p;
}

/* The settings as the service last stored them: a flat object of string and integer values. */
static void load(void)
{
    if (loaded) return;
    loaded = 1;
    char *(*get_str)(const char *) = vconf_fn("vconf_get_str");
    char *json = get_str ? get_str(SETTING_KEY) : NULL;
    if (!json) return;
    char key[256], val[1024];
    for (const char *p = strchr(json, '{'); p && *p; ) {
        p = strchr(p, '"');
        if (!p) break;
        p = read_string(p + 1, key, sizeof key);
        p = strchr(p, ':');
        if (!p) break;
        p++;
        while (*p == ' ') p++;
        if (*p == '"') { p = read_string(p + 1, val, sizeof val); put_str(key, val); }
        else { put_num(key, atoi(p)); while (*p && *p != ',' && *p != '}') p++; }
    }
    free(json);
}

static char *serialize(void)
{
    size_t cap = 64;
    for (int i = 0; i < nsettings; i++) cap += strlen(settings[i].key) * 2 + (settings[i].str ? strlen(settings[i].str) * 2 : 0) + 32;
    char *out = malloc(cap), *w = out;
    *w++ = '{';
    for (int i = 0; i < nsettings; i++) {
        w += sprintf(w, "%s\"%s\":", i ? "," : "", settings[i].key);
        if (settings[i].is_num) { w += sprintf(w, "%d", settings[i].num); continue; }
        *w++ = '"';
        for (const char *s = settings[i].str; *s; s++) { if (*s == '"' || *s == '\\') *w++ = '\\'; *w++ = *s; }
        *w++ = '"';
    }
    strcpy(w, "}");
    return out;
}

/* Stores the settings in vconf and tells the ambient-info callbacks. */
static int commit(void)
{
    int (*set_str)(const char *, const char *) = vconf_fn("vconf_set_str");
    char *json = serialize();
    int ok = set_str && set_str(SETTING_KEY, json) == 0;
    for (int i = 0; ok && i < MAX_CB; i++) if (amb_cbs[i].cb) amb_cbs[i].cb(json, amb_cbs[i].user);
    free(json);
    return ok;
}

static int set_num(const char *key, int n) { pthread_mutex_lock(&lock); load(); put_num(key, n); int r = commit(); pthread_mutex_unlock(&lock); return r; }
static int set_str(const char *key, const char *v) { pthread_mutex_lock(&lock); load(); put_str(key, v); int r = commit(); pthread_mutex_unlock(&lock); return r; }

int iot_sensor_get_active_value(int sensor) { return sensor >= 0 && sensor < 3 && active[sensor]; }

int iot_sensor_set_active_value(int sensor, int on)
{
    if (sensor < 0 || sensor >= 3) return 0;
    pthread_mutex_lock(&lock);
    on = on != 0;
    if (active[sensor] != on) {
        active[sensor] = on;
        for (int i = 0; i < MAX_CB; i++) if (act_cbs[i].cb) act_cbs[i].cb(sensor, on, act_cbs[i].user);
    }
    pthread_mutex_unlock(&lock);
    return 1;
}

int iot_sensor_register_activation_cb(activation_cb cb, void *user)
{
    int ok = 0;
    pthread_mutex_lock(&lock);
    for (int i = 0; cb && i < MAX_CB && !ok; i++) if (!act_cbs[i].cb) { act_cbs[i].cb = cb; act_cbs[i].user = user; ok = 1; }
    pthread_mutex_unlock(&lock);
    return ok;
}

int iot_sensor_unregister_activation_cb(activation_cb cb)
{
    int ok = 0;
    pthread_mutex_lock(&lock);
    for (int i = 0; cb && i < MAX_CB; i++) if (act_cbs[i].cb == cb) { act_cbs[i].cb = NULL; ok = 1; }
    pthread_mutex_unlock(&lock);
    return ok;
}

int iot_sensor_register_ambient_info_cb(ambient_cb cb, void *user)
{
    int ok = 0;
    pthread_mutex_lock(&lock);
    for (int i = 0; cb && i < MAX_CB && !ok; i++) if (!amb_cbs[i].cb) { amb_cbs[i].cb = cb; amb_cbs[i].user = user; ok = 1; }
    pthread_mutex_unlock(&lock);
    return ok;
}

int iot_sensor_unregister_ambient_info_cb(ambient_cb cb)
{
    int ok = 0;
    pthread_mutex_lock(&lock);
    for (int i = 0; cb && i < MAX_CB; i++) if (amb_cbs[i].cb == cb) { amb_cbs[i].cb = NULL; ok = 1; }
    pthread_mutex_unlock(&lock);
    return ok;
}

int iot_sensor_set_ambient_info_setting_value(const char *type, int on) { return type && *type ? set_str(type, on ? "on" : "off") : 0; }
int iot_sensor_set_ambient_info_sensitivity_level(int level) { return set_num("sensitivity", level); }
int iot_sensor_set_ambient_info_display_time(int sec) { return set_num("display_time", sec); }
int iot_sensor_set_ambient_info_message(const char *msg) { return set_str("last_message", msg); }
int iot_sensor_set_ambient_info_background_content(const char *name) { return set_str("bg_content_name", name); }
int iot_sensor_set_ambient_info_slide_time(int sec) { return set_num("slide_time", sec); }
int iot_sensor_set_ambient_info_widget_order(const char *order) { return set_str("widget_order", order); }
