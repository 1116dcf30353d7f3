/* Stand-in for the system settings library (libcapi-system-system-settings): values by key number
 * (int, bool or string) kept in memory; a key never set is an I/O error (-5). Setting a value calls the
 * one callback set for that key. */
#include "standin.h"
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

static struct value *get(int key, int type)
{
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
