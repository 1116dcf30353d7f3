/* Stand-in for the system settings library (libcapi-system-system-settings): values by key number
 * (int, bool or string) kept in memory; a key never set is an I/O error (-5). Setting a value calls the
 * one callback set for that key. Values the device has from the start (the language...) are seeded at first
 * use from system-settings.ini beside this library: lines "N=str:text", "N=int:5" or "N=bool:1", N the key number. */
#define _GNU_SOURCE
#include "standin.h"
#include "standin_seed.h"
#include <pthread.h>

#define KEYS 256
enum { NONE, INT, BOOL, STR };
typedef void (*changed_cb)(int key, void *data);
struct value { int type; int i; char *s; changed_cb cb; void *data; };
static struct value values[KEYS];
static pthread_mutex_t lock = PTHREAD_MUTEX_INITIALIZER;

static int set(int key, int type, int i, const char *s)
{
    if (key < 0 || key >= KEYS || (type == STR && !s)) return -22;
    pthread_mutex_lock(&lock);
    struct value *v = &values[key];
    if (v->type == STR) free(v->s);
    v->type = type; v->i = i; v->s = type == STR ? strdup(s) : NULL;
    changed_cb cb = v->cb; void *data = v->data;
    pthread_mutex_unlock(&lock);
    if (cb) cb(key, data);
    return 0;
}

static void seed_one(const char *key, const char *value)
{
    int k = atoi(key);
    if (k < 0 || k >= KEYS || values[k].type != NONE) return;
    if (strncmp(value, "int:", 4) == 0) { values[k].type = INT; values[k].i = atoi(value + 4); }
    else if (strncmp(value, "bool:", 5) == 0) { values[k].type = BOOL; values[k].i = atoi(value + 5) != 0; }
    else { values[k].type = STR; values[k].s = strdup(strncmp(value, "str:", 4) == 0 ? value + 4 : value); }
}

static struct value *get(int key, int type)
{
    static int seeded;
    if (!seeded) { seeded = 1; standin_seed_read("system-settings.ini", (void *)seed_one, seed_one); }
    return key >= 0 && key < KEYS && values[key].type == type ? &values[key] : NULL;
}

int system_settings_set_value_int(int key, int value) { return set(key, INT, value, NULL); }
int system_settings_set_value_bool(int key, int value) { return set(key, BOOL, value != 0, NULL); }
int system_settings_set_value_string(int key, const char *value) { return set(key, STR, 0, value); }

int system_settings_get_value_int(int key, int *value)
{
    pthread_mutex_lock(&lock);
    struct value *v = get(key, INT);
    if (v && value) *value = v->i;
    pthread_mutex_unlock(&lock);
    return v ? 0 : -5;
}

int system_settings_get_value_bool(int key, int *value)
{
    pthread_mutex_lock(&lock);
    struct value *v = get(key, BOOL);
    if (v && value) *value = v->i;
    pthread_mutex_unlock(&lock);
    return v ? 0 : -5;
}

int system_settings_get_value_string(int key, char **value)
{
    pthread_mutex_lock(&lock);
    struct value *v = get(key, STR);
    if (v && value) *value = strdup(v->s);
    pthread_mutex_unlock(&lock);
    return v ? 0 : -5;
}

int system_settings_set_changed_cb(int key, changed_cb cb, void *data)
{
    if (key < 0 || key >= KEYS || !cb) return -22;
    pthread_mutex_lock(&lock);
    values[key].cb = cb; values[key].data = data;
    pthread_mutex_unlock(&lock);
    return 0;
}

int system_settings_unset_changed_cb(int key)
{
    if (key < 0 || key >= KEYS) return -22;
    pthread_mutex_lock(&lock);
    values[key].cb = NULL;
    pthread_mutex_unlock(&lock);
    return 0;
}
