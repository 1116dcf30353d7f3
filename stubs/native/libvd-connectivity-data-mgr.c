/* Stand-in for the connectivity data manager's library (libvd-connectivity-data-mgr, called by part 044
 * Tizen.TV.Connectivity.Datamgr): an in-memory typed key/value store. A value set is the value later
 * read; reading a missing key or a key of another type fails (-1, or NULL for strings). Setting a key
 * calls the listeners registered for that key with its node. The BLE extras hand out this device's
 * shared key (made once per process) and the remote-less pairing URL that carries it; they return 1
 * on success. */
#include "standin.h"
#include <stdio.h>
#include <time.h>
#include <unistd.h>

enum { TYPE_STRING = 40, TYPE_INT = 41, TYPE_BOOL = 43 };

struct node { char *keyname; int type; union { int i; int b; double d; char *s; } value; };
typedef void (*key_callback)(struct node *node, void *user_data);

#define MAX_KEYS 128
#define MAX_LISTENERS 64
static struct node store[MAX_KEYS];
static int nkeys;
static struct { char *key; key_callback cb; void *user; } listeners[MAX_LISTENERS];

static struct node *find(const char *key, int create)
{
    if (!key) return NULL;
    for (int i = 0; i < nkeys; i++) if (strcmp(store[i].keyname, key) == 0) return &store[i];
    if (!create || nkeys == MAX_KEYS) return NULL;
    store[nkeys].keyname = strdup(key);
    return &store[nkeys++];
}

static void notify(struct node *n)
{
    for (int i = 0; i < MAX_LISTENERS; i++)
        if (listeners[i].cb && strcmp(listeners[i].key, n->keyname) == 0) listeners[i].cb(n, listeners[i].user);
}

static struct node *prepare(const char *key, int type)
{
    struct node *n = find(key, 1);
    if (!n) return NULL;
    if (n->type == TYPE_STRING) free(n->value.s);
    n->type = type;
    return n;
}

int datamgr_set_int(const char *key, int val) { struct node *n = prepare(key, TYPE_INT); if (!n) return -1; n->value.i = val; notify(n); return 0; }
int datamgr_set_bool(const char *key, int val) { struct node *n = prepare(key, TYPE_BOOL); if (!n) return -1; n->value.b = val ? 1 : 0; notify(n); return 0; }

int datamgr_set_string(const char *key, const char *val, int len)
{
    if (!val) return -1;
    struct node *n = prepare(key, TYPE_STRING);
    if (!n) return -1;
    n->value.s = strdup(val);
    notify(n);
    return 0;
}

int datamgr_get_int(const char *key, int *val)
{
    struct node *n = find(key, 0);
    if (!n || n->type != TYPE_INT || !val) return -1;
    *val = n->value.i;
    return 0;
}

int datamgr_get_bool(const char *key, int *val)
{
    struct node *n = find(key, 0);
    if (!n || n->type != TYPE_BOOL || !val) return -1;
    *val = n->value.b;
    return 0;
}

char *datamgr_get_string(const char *key)
{
    struct node *n = find(key, 0);
    return n && n->type == TYPE_STRING ? standin_strdup(n->value.s) : NULL;
}

int datamgr_set_key_status_changed_cb(const char *key, key_callback cb, void *user_data)
{
    if (!key || !cb) return -1;
    for (int i = 0; i < MAX_LISTENERS; i++)
        if (!listeners[i].cb) { listeners[i].key = strdup(key); listeners[i].cb = cb; listeners[i].user = user_data; return 0; }
    return -1;
}

int datamgr_unset_key_status_changed_cb(const char *key, key_callback cb)
{
    for (int i = 0; i < MAX_LISTENERS; i++)
        if (listeners[i].cb == cb && key && strcmp(listeners[i].key, key) == 0) {
            free(listeners[i].key);
            listeners[i].key = NULL;
            listeners[i].cb = NULL;
            return 0;
        }
    return -1;
}

static const char *shared_key(void)
{
    static char key[33];
    if (!key[0]) {
        srand((unsigned)time(NULL) ^ (unsigned)getpid());
        for (int i = 0; i < 32; i++) key[i] = "0123456789abcdef"[rand() % 16];
    }
    return key;
}

int ble_extended_get_shared_key(char **key)
{
    if (!key) return 0;
    *key = standin_strdup(shared_key());
    return 1;
}

int ble_extended_get_remoteless_qr_url(char **url)
{
    if (!url) return 0;
    char buf[96];
    snprintf(buf, sizeof buf, "remoteless://pair?key=%s", shared_key());
    *url = standin_strdup(buf);
    return 1;
}
