/* Stand-in for the TV hardware resource manager library (libtv-resource-manager): the resources
 * (device id, categories, max resolution, overlay support, max sampling format, state) come from
 * rm.ini beside this library. A list for a category holds the resources of that category. The
 * consumer side (a player taking or giving back a resource) is played through
 * rm_standin_allocate / rm_standin_release: allocating a released resource makes it acquired and
 * calls the state-change subscribers of its categories; allocating one held by another app first
 * calls the conflict subscribers with the holder (consumer id, app id, zone) and the requester's
 * zone, then hands it over; releasing makes it released and calls the subscribers again. A resource
 * seeded as not available cannot be allocated. */
#define _GNU_SOURCE
#include "standin.h"
#include "standin_seed.h"

enum { RELEASED = 0, ACQUIRED = 1, NOT_AVAILABLE = 2 };
#define MAX_CATS 8
typedef struct rm_resource {
    int device_id, cats[MAX_CATS], ncats, max_resolution, overlay, sampling_format, state;
    int consumer_id, zone_id; char app_id[256];
} rm_resource;

#define MAX_RSC 32
static rm_resource rscs[MAX_RSC];
static int count, loaded, next_consumer = 1;

static void add(const char *key, const char *value)
{
    if (strcmp(key, "resource") != 0 || count >= MAX_RSC) return;
    char buf[512], *rest = buf, *f[6] = {0};
    snprintf(buf, sizeof buf, "%s", value);
    int n = 0;
    for (char *t; n < 6 && (t = strsep(&rest, "|")); ) f[n++] = t;
    if (n < 6) return;
    rm_resource *r = &rscs[count++];
    r->device_id = atoi(f[0]);
    for (char *c = f[1], *t; r->ncats < MAX_CATS && (t = strsep(&c, ",")); ) if (*t) r->cats[r->ncats++] = atoi(t);
    r->max_resolution = atoi(f[2]);
    r->overlay = atoi(f[3]);
    r->sampling_format = atoi(f[4]);
    r->state = atoi(f[5]);
}

static void load(void)
{
    if (loaded) return;
    loaded = 1;
    standin_seed_read("rm.ini", (void *)load, add);
}

static rm_resource *find(int device_id)
{
    load();
    for (int i = 0; i < count; i++) if (rscs[i].device_id == device_id) return &rscs[i];
    return NULL;
}

static int in_category(rm_resource *r, int category)
{
    for (int i = 0; i < r->ncats; i++) if (r->cats[i] == category) return 1;
    return 0;
}

/* State-change subscriptions: a callback per category. */
typedef struct rm_state { int category, device_id, state; } rm_state;
typedef void (*state_cb)(rm_state *state, void *user_data);
#define MAX_SUBS 16
static struct { int used, category; state_cb cb; void *data; } subs[MAX_SUBS];

static void tell_state(rm_resource *r)
{
    for (int i = 0; i < MAX_SUBS; i++) {
        if (!subs[i].used || !in_category(r, subs[i].category)) continue;
        rm_state s = { subs[i].category, r->device_id, r->state };
        subs[i].cb(&s, subs[i].data);
    }
}

int rm_get_resource_state(int rsc_id, int *state)
{
    rm_resource *r = find(rsc_id);
    if (!r || !state) return -1;
    *state = r->state;
    return 0;
}

int rm_subscribe_resource_state_change(int category, state_cb cb, void *user_data)
{
    for (int i = 0; cb && i < MAX_SUBS; i++)
        if (!subs[i].used) { subs[i].used = 1; subs[i].category = category; subs[i].cb = cb; subs[i].data = user_data; return 0; }
    return -1;
}

int rm_unsubscribe_resource_state_change(int category, state_cb cb)
{
    for (int i = 0; i < MAX_SUBS; i++)
        if (subs[i].used && subs[i].category == category && subs[i].cb == cb) { subs[i].used = 0; return 0; }
    return -1;
}

int rm_rsc_state_get_category(rm_state *s) { return s ? s->category : -1; }
int rm_rsc_state_get_device_id(rm_state *s) { return s ? s->device_id : -1; }
int rm_rsc_state_get_state(rm_state *s) { return s ? s->state : -1; }

/* Resource lists: the matching resources, walked with a cursor. */
typedef struct rm_list { int n, pos; rm_resource *items[MAX_RSC]; } rm_list;

int rm_get_resource_list(int category, rm_list **list)
{
    if (!list) return -1;
    load();
    rm_list *l = calloc(1, sizeof *l);
    for (int i = 0; i < count; i++) if (in_category(&rscs[i], category)) l->items[l->n++] = &rscs[i];
    *list = l;
    return 0;
}
void rm_free_resource_list(rm_list *list) { free(list); }
rm_resource *rm_resource_list_get_first(rm_list *list)
{
    if (!list || list->n == 0) return NULL;
    list->pos = 0;
    return list->items[0];
}
rm_resource *rm_resource_list_get_next(rm_list *list)
{
    if (!list || list->pos + 1 >= list->n) return NULL;
    return list->items[++list->pos];
}
int rm_resource_get_id(rm_resource *r) { return r ? r->device_id : -1; }
int rm_resource_get_max_resolution(rm_resource *r) { return r ? r->max_resolution : -1; }
int rm_resource_support_overlay(rm_resource *r) { return r ? r->overlay : 0; }
int rm_resource_get_max_sampling_format(rm_resource *r) { return r ? r->sampling_format : -1; }

/* Conflicts: the data is valid while the conflict callbacks run. */
typedef struct rm_conflict {
    int category, device_id, consumer_id, zone_consumer, zone_requester; const char *app_id;
} rm_conflict;
typedef void (*conflict_cb)(rm_conflict *conflict, void *user_data);
static conflict_cb conflict_cbs[MAX_SUBS]; static void *conflict_data[MAX_SUBS];

int rm_subscribe_resource_conflict_event(conflict_cb cb, void *user_data)
{
    for (int i = 0; cb && i < MAX_SUBS; i++) if (!conflict_cbs[i]) { conflict_cbs[i] = cb; conflict_data[i] = user_data; return 0; }
    return -1;
}
int rm_unsubscribe_resource_conflict_event(conflict_cb cb)
{
    for (int i = 0; i < MAX_SUBS; i++) if (conflict_cbs[i] == cb) { conflict_cbs[i] = NULL; return 0; }
    return -1;
}
int rm_conflict_get_category_id(rm_conflict *c) { return c ? c->category : -1; }
int rm_conflict_get_device_id(rm_conflict *c) { return c ? c->device_id : -1; }
int rm_conflict_get_consumer_id(rm_conflict *c) { return c ? c->consumer_id : -1; }
int rm_conflict_get_multiview_zone_id_consumer(rm_conflict *c) { return c ? c->zone_consumer : -1; }
int rm_conflict_get_multiview_zone_id_requester(rm_conflict *c) { return c ? c->zone_requester : -1; }
const char *rm_conflict_get_app_id(rm_conflict *c) { return c ? c->app_id : NULL; }

/* The consumer side: returns the new consumer id, or -1 when the resource cannot be had. */
int rm_standin_allocate(int device_id, const char *app_id, int zone_id)
{
    rm_resource *r = find(device_id);
    if (!r || !app_id || r->state == NOT_AVAILABLE) return -1;
    if (r->state == ACQUIRED) {
        rm_conflict c = { r->ncats ? r->cats[0] : -1, r->device_id, r->consumer_id, r->zone_id, zone_id, r->app_id };
        for (int i = 0; i < MAX_SUBS; i++) if (conflict_cbs[i]) conflict_cbs[i](&c, conflict_data[i]);
    }
    int was = r->state;
    r->state = ACQUIRED;
    r->consumer_id = next_consumer++;
    r->zone_id = zone_id;
    snprintf(r->app_id, sizeof r->app_id, "%s", app_id);
    if (was != ACQUIRED) tell_state(r);
    return r->consumer_id;
}

int rm_standin_release(int device_id)
{
    rm_resource *r = find(device_id);
    if (!r || r->state != ACQUIRED) return -1;
    r->state = RELEASED;
    r->consumer_id = 0;
    r->app_id[0] = 0;
    tell_state(r);
    return 0;
}
