/* Stand-in for the context-aware service's bridge library (libcontextaware-bridge, called by part 046
 * Tizen.TV.ContextAware). The service holds a preferred-channel list of the tuner (four channels, ranked);
 * CS_GetChannelList answers it as JSON for the source set by CS_SetSourceAndModel (external inputs have
 * none), and removing a channel drops it and reports ListChanged to the registered channel callback.
 * Subjects are a key-value store: a write stores the JSON and passes it to the subject's subscribers,
 * a read answers what was stored (NULL if nothing), a request answers it later from another thread.
 * The item list written by CS_WriteItemList is the recommended list read back; the reset subject clears
 * the store. Strings returned are malloc'ed (the caller frees them). */
#define _GNU_SOURCE
#include "standin.h"
#include <pthread.h>
#include <stdio.h>
#include <unistd.h>

typedef void (*channel_cb)(int event_type, const char *data, int size, void *user);
typedef void (*subject_cb)(const char *subject, const char *data, void *user);

enum { SRC_TV = 0, SRC_EXT_INPUT = 1 };
enum { EXT_AIR = 0, EXT_CABLE = 1, EXT_SATELLITE = 2 };
enum { EVENT_LIST_CHANGED = 0 };

struct channel { int major, minor; const char *name; const char *service_id; int ext; int removed; };
static struct channel channels[] = {
    { 7, 1, "WABC-HD", "1001", EXT_AIR, 0 },
    { 5, 1, "KSTD-DT", "1002", EXT_AIR, 0 },
    { 24, 0, "Cable One", "2001", EXT_CABLE, 0 },
    { 101, 0, "Sat News", "3001", EXT_SATELLITE, 0 },
};
#define NCH ((int)(sizeof channels / sizeof channels[0]))
static const char *ext_names[] = { "AIR", "CABLE", "SATELLITE" };

struct entry { char *subject; char *json; struct entry *next; };
struct sub { char *subject; subject_cb cb; void *user; struct sub *next; };

static pthread_mutex_t lock = PTHREAD_RECURSIVE_MUTEX_INITIALIZER_NP;
static struct entry *store;
static struct sub *subs;
static int running, src_type = SRC_TV, model_type;
static channel_cb on_channel;
static void *on_channel_user;

static struct entry *find(const char *subject)
{
    for (struct entry *e = store; e; e = e->next) if (strcmp(e->subject, subject) == 0) return e;
    return NULL;
}

static void put(const char *subject, const char *json)
{
    struct entry *e = find(subject);
    if (!e) { e = calloc(1, sizeof *e); e->subject = strdup(subject); e->next = store; store = e; }
    else free(e->json);
    e->json = strdup(json ? json : "");
}

static char *get(const char *subject)
{
    pthread_mutex_lock(&lock);
    struct entry *e = find(subject);
    char *r = e ? strdup(e->json) : NULL;
    pthread_mutex_unlock(&lock);
    return r;
}

static void clear(void)
{
    while (store) { struct entry *e = store; store = e->next; free(e->subject); free(e->json); free(e); }
}

int CS_InitService(void) { running = 1; return 1; }
int CS_FiniService(void) { running = 0; return 1; }

int CS_SetSourceAndModel(int src, int model) { if (src < 0) return 0; src_type = src; model_type = model; return 1; }
int CS_GetSourceAndModel(int *src, int *model) { if (!src || !model) return 0; *src = src_type; *model = model_type; return 1; }

static int channel_json(char *out, size_t n, const struct channel *c)
{
    return snprintf(out, n, "{\"ChMajor\":%d,\"ChMinor\":%d,\"ChName\":\"%s\",\"IsDigital\":1,\"ServiceID\":\"%s\",\"Source\":\"%s\",\"SrcType\":\"TV\"}",
                    c->major, c->minor, c->name, c->service_id, ext_names[c->ext]);
}

char *CS_GetChannelList(int *element_size)
{
    char buf[4096], item[512];
    int count = 0;
    size_t len = snprintf(buf, sizeof buf, "{\"Model\":\"%s\",\"Status\":\"Success\",\"ChList\":[", model_type == 0 ? "POST_VERSION" : "OTHER");
    pthread_mutex_lock(&lock);
    for (int i = 0; src_type == SRC_TV && i < NCH; i++) {
        if (channels[i].removed) continue;
        channel_json(item, sizeof item, &channels[i]);
        len += snprintf(buf + len, sizeof buf - len, "%s%s", count ? "," : "", item);
        count++;
    }
    pthread_mutex_unlock(&lock);
    snprintf(buf + len, sizeof buf - len, "]}");
    if (element_size) *element_size = count;
    return strdup(buf);
}

/* The channel watched now: the top-ranked one still in the list. */
char *CS_GetCurrentChannelInfo(void)
{
    char item[512];
    for (int i = 0; i < NCH; i++)
        if (!channels[i].removed) { channel_json(item, sizeof item, &channels[i]); return strdup(item); }
    return NULL;
}

static int remove_channel(int major, int minor, const char *service_id, int ext)
{
    char item[512];
    int found = -1;
    pthread_mutex_lock(&lock);
    for (int i = 0; i < NCH && found < 0; i++)
        if (!channels[i].removed && channels[i].major == major && channels[i].minor == minor && channels[i].ext == ext
            && (!service_id || strcmp(service_id, channels[i].service_id) == 0)) { channels[i].removed = 1; found = i; }
    channel_cb cb = on_channel;
    void *user = on_channel_user;
    pthread_mutex_unlock(&lock);
    if (found < 0) return 0;
    channel_json(item, sizeof item, &channels[found]);
    if (cb) cb(EVENT_LIST_CHANGED, item, (int)strlen(item), user);
    return 1;
}

int CS_RemoveChannelFromList(int major, int minor, int ext) { return remove_channel(major, minor, NULL, ext); }
int CS_RemoveChannelFromListWithServiceID(int major, int minor, const char *service_id, int ext)
{
    return service_id ? remove_channel(major, minor, service_id, ext) : 0;
}

int CS_RegisterChannelCallback(channel_cb cb, void *user)
{
    if (!cb) return 0;
    pthread_mutex_lock(&lock); on_channel = cb; on_channel_user = user; pthread_mutex_unlock(&lock);
    return 1;
}

int CS_UnRegisterChannelCallback(void)
{
    pthread_mutex_lock(&lock); on_channel = NULL; on_channel_user = NULL; pthread_mutex_unlock(&lock);
    return 1;
}

int CS_ContextAware_Write(const char *subject, const char *json)
{
    if (!subject) return 0;
    pthread_mutex_lock(&lock);
    if (strcmp(subject, "W/ContextAware/ResetData") == 0) clear();
    else put(subject, json);
    for (struct sub *s = subs; s; s = s->next)
        if (strcmp(s->subject, subject) == 0) s->cb(subject, json, s->user);
    pthread_mutex_unlock(&lock);
    return 1;
}

char *CS_ContextAware_Read(const char *subject, const char *json) { return subject ? get(subject) : NULL; }

int CS_WriteItemList(const char *json) { return CS_ContextAware_Write("Data/Setting/Recommended/List", json); }

int CS_SetFirstscreenAction(const char *component_id, const char *json)
{
    char subject[512];
    if (!component_id) return 0;
    snprintf(subject, sizeof subject, "Firstscreen/Action/%s", component_id);
    return CS_ContextAware_Write(subject, json);
}

char *CS_ContextAware_ReadHintList(const char *requester, const char *json)
{
    char subject[512];
    if (!requester) return NULL;
    snprintf(subject, sizeof subject, "Hint/List/%s", requester);
    return get(subject);
}

struct reply { char *subject; subject_cb cb; void *user; };

static void *answer(void *arg)
{
    struct reply *r = arg;
    usleep(10000);
    char *data = get(r->subject);
    r->cb(r->subject, data ? data : "{}", r->user);
    free(data); free(r->subject); free(r);
    return NULL;
}

int CS_ContextAware_Request(const char *subject, const char *json, subject_cb cb, void *user)
{
    pthread_t t;
    if (!subject || !cb) return 0;
    struct reply *r = malloc(sizeof *r);
    r->subject = strdup(subject); r->cb = cb; r->user = user;
    if (pthread_create(&t, NULL, answer, r) != 0) { free(r->subject); free(r); return 0; }
    pthread_detach(t);
    return 1;
}

int CS_ContextAware_Subscribe(const char *subject, subject_cb cb, void *user)
{
    if (!subject || !cb) return 0;
    struct sub *s = calloc(1, sizeof *s);
    s->subject = strdup(subject); s->cb = cb; s->user = user;
    pthread_mutex_lock(&lock); s->next = subs; subs = s; pthread_mutex_unlock(&lock);
    return 1;
}

int CS_ContextAware_Unsubscribe(const char *subject, subject_cb cb, void *user)
{
    int found = 0;
    if (!subject) return 0;
    pthread_mutex_lock(&lock);
    for (struct sub **p = &subs; *p; p = &(*p)->next)
        if (strcmp((*p)->subject, subject) == 0 && (*p)->cb == cb && (*p)->user == user) {
            struct sub *s = *p; *p = s->next; free(s->subject); free(s); found = 1; break;
        }
    pthread_mutex_unlock(&lock);
    return found;
}
