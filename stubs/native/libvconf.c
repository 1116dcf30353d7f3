/* Stand-in for the platform's key-value settings store (libvconf): keys live in memory, seeded at first
 * use from vconf.ini beside this library (lines "key=int:5", "key=bool:1", "key=dbl:0.5", "key=str:text",
 * or "key=text" for a string). A set stores the value and calls every callback registered for the key
 * with the key node; the async sets store and then call the response callback. A key never set or seeded
 * is an error (-1) for the getters, and vconf_get_str answers NULL. The setting TV_VCONF overrides seeds. */
#define _GNU_SOURCE
#include "standin.h"
#include "standin_seed.h"
#include <pthread.h>

enum { VCONF_TYPE_NONE = 0, VCONF_TYPE_STRING = 40, VCONF_TYPE_INT = 41, VCONF_TYPE_DOUBLE = 42, VCONF_TYPE_BOOL = 43 };

/* keynode_t as callbacks read it: name, type, then the value in one place. */
typedef struct keynode {
    char *keyname;
    int type;
    union { int i; int b; double d; char *s; } value;
    struct keynode *next;
} keynode_t;

typedef void (*vconf_callback_fn)(keynode_t *node, void *user_data);

struct watch { char *key; vconf_callback_fn cb; void *data; struct watch *next; };

static keynode_t *keys;
static struct watch *watches;
static pthread_mutex_t lock = PTHREAD_RECURSIVE_MUTEX_INITIALIZER_NP;
static int seeded;

static keynode_t *find(const char *key, int create)
{
    for (keynode_t *n = keys; n; n = n->next)
        if (strcmp(n->keyname, key) == 0) return n;
    if (!create) return NULL;
    keynode_t *n = calloc(1, sizeof *n);
    n->keyname = strdup(key);
    n->next = keys;
    keys = n;
    return n;
}

static void store(keynode_t *n, int type, int i, double d, const char *s)
{
    if (n->type == VCONF_TYPE_STRING) free(n->value.s);
    n->type = type;
    if (type == VCONF_TYPE_STRING) n->value.s = strdup(s ? s : "");
    else if (type == VCONF_TYPE_DOUBLE) n->value.d = d;
    else n->value.i = i;
}

static void seed_one(const char *key, const char *value)
{
    keynode_t *n = find(key, 1);
    if (strncmp(value, "int:", 4) == 0) store(n, VCONF_TYPE_INT, atoi(value + 4), 0, NULL);
    else if (strncmp(value, "bool:", 5) == 0) store(n, VCONF_TYPE_BOOL, atoi(value + 5) != 0, 0, NULL);
    else if (strncmp(value, "dbl:", 4) == 0) store(n, VCONF_TYPE_DOUBLE, 0, atof(value + 4), NULL);
    else if (strncmp(value, "str:", 4) == 0) store(n, VCONF_TYPE_STRING, 0, 0, value + 4);
    else store(n, VCONF_TYPE_STRING, 0, 0, value);
}

static void seed(void)
{
    if (seeded) return;
    seeded = 1;
    standin_seed_read("vconf.ini", (void *)seed, seed_one);
    /* The setting TV_VCONF ("key=int:1;key=str:text") seeds keys after the file for one program run. */
    char *copy = getenv("TV_VCONF") ? strdup(getenv("TV_VCONF")) : NULL, *save = NULL;
    for (char *item = copy ? strtok_r(copy, ";", &save) : NULL; item; item = strtok_r(NULL, ";", &save)) {
        char *eq = strchr(item, '=');
        if (eq) { *eq = 0; seed_one(item, eq + 1); }
    }
    free(copy);
}

static void notify(keynode_t *n)
{
    for (struct watch *w = watches; w; w = w->next)
        if (strcmp(w->key, n->keyname) == 0) w->cb(n, w->data);
}

static int set(const char *key, int type, int i, double d, const char *s)
{
    if (!key) return -1;
    pthread_mutex_lock(&lock);
    seed();
    keynode_t *n = find(key, 1);
    store(n, type, i, d, s);
    notify(n);
    pthread_mutex_unlock(&lock);
    return 0;
}

static keynode_t *get(const char *key, int type)
{
    if (!key) return NULL;
    seed();
    keynode_t *n = find(key, 0);
    return n && n->type == type ? n : NULL;
}

int vconf_set_int(const char *key, int v) { return set(key, VCONF_TYPE_INT, v, 0, NULL); }
int vconf_set_bool(const char *key, int v) { return set(key, VCONF_TYPE_BOOL, v != 0, 0, NULL); }
int vconf_set_dbl(const char *key, double v) { return set(key, VCONF_TYPE_DOUBLE, 0, v, NULL); }
int vconf_set_str(const char *key, const char *v) { return set(key, VCONF_TYPE_STRING, 0, 0, v); }

int vconf_get_int(const char *key, int *v)
{
    pthread_mutex_lock(&lock);
    keynode_t *n = get(key, VCONF_TYPE_INT);
    if (n && v) *v = n->value.i;
    pthread_mutex_unlock(&lock);
    return n ? 0 : -1;
}

int vconf_get_bool(const char *key, int *v)
{
    pthread_mutex_lock(&lock);
    keynode_t *n = get(key, VCONF_TYPE_BOOL);
    if (n && v) *v = n->value.b;
    pthread_mutex_unlock(&lock);
    return n ? 0 : -1;
}

int vconf_get_dbl(const char *key, double *v)
{
    pthread_mutex_lock(&lock);
    keynode_t *n = get(key, VCONF_TYPE_DOUBLE);
    if (n && v) *v = n->value.d;
    pthread_mutex_unlock(&lock);
    return n ? 0 : -1;
}

char *vconf_get_str(const char *key)
{
    pthread_mutex_lock(&lock);
    keynode_t *n = get(key, VCONF_TYPE_STRING);
    char *s = n ? strdup(n->value.s) : NULL;
    pthread_mutex_unlock(&lock);
    return s;
}

typedef void (*vconf_response_fn)(keynode_t *node, void *user_data);

static int respond(const char *key, int ret, vconf_response_fn cb, void *data)
{
    if (ret == 0 && cb) {
        pthread_mutex_lock(&lock);
        keynode_t *n = find(key, 0);
        pthread_mutex_unlock(&lock);
        cb(n, data);
    }
    return ret;
}

int vconf_set_int_async(const char *key, int v, vconf_response_fn cb, void *d) { return respond(key, vconf_set_int(key, v), cb, d); }
int vconf_set_bool_async(const char *key, int v, vconf_response_fn cb, void *d) { return respond(key, vconf_set_bool(key, v), cb, d); }
int vconf_set_dbl_async(const char *key, double v, vconf_response_fn cb, void *d) { return respond(key, vconf_set_dbl(key, v), cb, d); }
int vconf_set_str_async(const char *key, const char *v, vconf_response_fn cb, void *d) { return respond(key, vconf_set_str(key, v), cb, d); }

int vconf_notify_key_changed(const char *key, vconf_callback_fn cb, void *data)
{
    if (!key || !cb) return -1;
    struct watch *w = calloc(1, sizeof *w);
    w->key = strdup(key);
    w->cb = cb;
    w->data = data;
    pthread_mutex_lock(&lock);
    w->next = watches;
    watches = w;
    pthread_mutex_unlock(&lock);
    return 0;
}

int vconf_ignore_key_changed(const char *key, vconf_callback_fn cb)
{
    int ret = -1;
    pthread_mutex_lock(&lock);
    for (struct watch **p = &watches; *p; p = &(*p)->next) {
        if (strcmp((*p)->key, key) == 0 && (*p)->cb == cb) {
            struct watch *w = *p;
            *p = w->next;
            free(w->key);
            free(w);
            ret = 0;
            break;
        }
    }
    pthread_mutex_unlock(&lock);
    return ret;
}
