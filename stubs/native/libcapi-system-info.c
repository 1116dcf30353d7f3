/* Stand-in for the platform's system information library (libcapi-system-info): every answer comes from
 * the feature file system-info.ini beside this library. Platform and custom keys are looked up by their
 * name (http://tizen.org/feature/..., com.quavilor/featureconf/...); keys asked by number (the
 * SystemInfoKeye values) are the lines "value.N=...". Booleans are true/false (or 1/0), int arrays are
 * comma-separated. A key the file does not list is answered with SYSTEM_INFO_ERROR_IO_ERROR (-5) and the
 * value left unset, so callers see the feature as absent. The setting TV_SYSTEM_INFO overrides keys. */
#define _GNU_SOURCE
#include "standin.h"
#include "standin_seed.h"
#include <pthread.h>

#define SYSTEM_INFO_ERROR_NONE 0
#define SYSTEM_INFO_ERROR_INVALID_PARAMETER -22
#define SYSTEM_INFO_ERROR_IO_ERROR -5

struct entry { char *key; char *value; struct entry *next; };
static struct entry *entries;
static pthread_once_t once = PTHREAD_ONCE_INIT;

static void add(const char *key, const char *value)
{
    struct entry *e = calloc(1, sizeof *e);
    e->key = strdup(key);
    e->value = strdup(value);
    e->next = entries;
    entries = e;
}

/* The setting TV_SYSTEM_INFO ("key=value;key=value") answers before the file: one program run can be
 * another model (e.g. a panel-key type) without changing the device file. */
static void load_setting(void)
{
    const char *setting = getenv("TV_SYSTEM_INFO");
    if (!setting) return;
    char *copy = strdup(setting), *save = NULL;
    for (char *item = strtok_r(copy, ";", &save); item; item = strtok_r(NULL, ";", &save)) {
        char *eq = strchr(item, '=');
        if (eq) { *eq = 0; add(item, eq + 1); }
    }
    free(copy);
}

static void load(void) { standin_seed_read("system-info.ini", (void *)load, add); load_setting(); }

static const char *lookup(const char *key)
{
    pthread_once(&once, load);
    for (struct entry *e = entries; e; e = e->next)
        if (strcmp(e->key, key) == 0) return e->value;
    return NULL;
}

static const char *lookup_value(int key)
{
    char name[32];
    snprintf(name, sizeof name, "value.%d", key);
    return lookup(name);
}

static int answer_bool(const char *v, int *out)
{
    if (!out) return SYSTEM_INFO_ERROR_INVALID_PARAMETER;
    if (!v) return SYSTEM_INFO_ERROR_IO_ERROR;
    *out = strcmp(v, "true") == 0 || strcmp(v, "1") == 0;
    return SYSTEM_INFO_ERROR_NONE;
}

static int answer_int(const char *v, int *out)
{
    if (!out) return SYSTEM_INFO_ERROR_INVALID_PARAMETER;
    if (!v) return SYSTEM_INFO_ERROR_IO_ERROR;
    *out = atoi(v);
    return SYSTEM_INFO_ERROR_NONE;
}

static int answer_double(const char *v, double *out)
{
    if (!out) return SYSTEM_INFO_ERROR_INVALID_PARAMETER;
    if (!v) return SYSTEM_INFO_ERROR_IO_ERROR;
    *out = atof(v);
    return SYSTEM_INFO_ERROR_NONE;
}

static int answer_string(const char *v, char **out)
{
    if (!out) return SYSTEM_INFO_ERROR_INVALID_PARAMETER;
    if (!v) return SYSTEM_INFO_ERROR_IO_ERROR;
    *out = standin_strdup(v);
    return SYSTEM_INFO_ERROR_NONE;
}

#define BY_NAME(kind, type, answer) \
    int system_info_get_platform_##kind(const char *key, type *value) { return key ? answer(lookup(key), value) : SYSTEM_INFO_ERROR_INVALID_PARAMETER; } \
    int system_info_get_custom_##kind(const char *key, type *value) { return key ? answer(lookup(key), value) : SYSTEM_INFO_ERROR_INVALID_PARAMETER; } \
    int system_info_get_value_##kind(int key, type *value) { return answer(lookup_value(key), value); }

BY_NAME(bool, int, answer_bool)
BY_NAME(int, int, answer_int)
BY_NAME(double, double, answer_double)
BY_NAME(string, char *, answer_string)

typedef struct { int value_num; int *values; } system_info_value_array;

int system_info_get_value_int_array(int key, system_info_value_array *array)
{
    if (!array) return SYSTEM_INFO_ERROR_INVALID_PARAMETER;
    const char *v = lookup_value(key);
    if (!v) return SYSTEM_INFO_ERROR_IO_ERROR;
    int n = 1;
    for (const char *p = v; *p; p++) if (*p == ',') n++;
    array->values = calloc(n, sizeof(int));
    array->value_num = 0;
    for (const char *p = v; *p; ) {
        array->values[array->value_num++] = atoi(p);
        p = strchr(p, ',');
        if (!p) break;
        p++;
    }
    return SYSTEM_INFO_ERROR_NONE;
}

void system_info_debug(void) {}
