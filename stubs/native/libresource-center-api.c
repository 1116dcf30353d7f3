/* Stand-in for the multi-view resource center library (libresource-center-api): keeps the zone table
 * (zone id -> app id, set one by one, as removable, as pre-assigned, or by a policy's app list), the
 * resource policy, the audio-focus zone and the best-quality zone, and calls the registered callbacks
 * when they change. The best-quality zone is the lowest zone in use until it is switched; restore
 * returns it to the zone it had before the first switch. A layout state tells each app registered
 * for max video resolution its new maximum: 3840x2160@60 in the single view (layout 0) and for the
 * app in the best-quality zone, 1920x1080@60 for the other zones. */
#include "standin.h"
#include <stdio.h>

#define MAX_ZONES 16
typedef struct rc_zone { int id, used, removable, pre_assigned; char app_id[256]; } rc_zone;
static rc_zone zones[MAX_ZONES];
static int policy, layout, audio_focus = -1, best_zone = -1, saved_best_zone = -1;

typedef void (*focus_cb)(int zone_id, void *user_data);
typedef void (*best_cb)(int prev_zone_id, int cur_zone_id, int result, void *user_data);
typedef void (*res_cb)(const char *app_id, int width, int height, int framerate);
#define MAX_CBS 8
static focus_cb focus_cbs[MAX_CBS]; static void *focus_data[MAX_CBS];
static best_cb best_cbs[MAX_CBS]; static void *best_data[MAX_CBS];
static res_cb res_cbs[MAX_CBS]; static char res_apps[MAX_CBS][256];

static rc_zone *find(int zone_id)
{
    for (int i = 0; i < MAX_ZONES; i++) if (zones[i].used && zones[i].id == zone_id) return &zones[i];
    return NULL;
}

static int set_zone(const char *app_id, int zone_id, int removable, int pre_assigned)
{
    if (!app_id || zone_id < 0) return -1;
    rc_zone *z = find(zone_id);
    for (int i = 0; !z && i < MAX_ZONES; i++) if (!zones[i].used) z = &zones[i];
    if (!z) return -1;
    z->id = zone_id; z->used = 1; z->removable = removable; z->pre_assigned = pre_assigned;
    snprintf(z->app_id, sizeof z->app_id, "%s", app_id);
    return 0;
}

static int lowest_zone(void)
{
    int lo = -1;
    for (int i = 0; i < MAX_ZONES; i++) if (zones[i].used && (lo < 0 || zones[i].id < lo)) lo = zones[i].id;
    return lo;
}

static int current_best_zone(void) { return best_zone >= 0 ? best_zone : lowest_zone(); }

static void tell_max_resolution(void)
{
    int best = current_best_zone();
    for (int i = 0; i < MAX_CBS; i++) {
        if (!res_cbs[i]) continue;
        int full = layout == 0;
        for (int j = 0; !full && j < MAX_ZONES; j++)
            if (zones[j].used && zones[j].id == best && strcmp(zones[j].app_id, res_apps[i]) == 0) full = 1;
        res_cbs[i](res_apps[i], full ? 3840 : 1920, full ? 2160 : 1080, 60);
    }
}

static void tell_best_zone(int prev, int cur)
{
    for (int i = 0; i < MAX_CBS; i++) if (best_cbs[i]) best_cbs[i](prev, cur, 0, best_data[i]);
    tell_max_resolution();
}

int rc_set_resource_policy_internal(int p) { policy = p; return 0; }

int rc_set_audio_focus(int zone_id)
{
    if (zone_id < 0) return -1;
    if (zone_id == audio_focus) return 0;
    audio_focus = zone_id;
    for (int i = 0; i < MAX_CBS; i++) if (focus_cbs[i]) focus_cbs[i](zone_id, focus_data[i]);
    return 0;
}

int rc_get_audio_focus(int *zone_id) { if (!zone_id) return -1; *zone_id = audio_focus; return 0; }

/* A zone list is a copy of the zones in use, in ascending zone id order, walked with a cursor. */
typedef struct rc_zone_list { int count, pos; rc_zone items[MAX_ZONES]; } rc_zone_list;

int rc_get_multiview_zone_list(rc_zone_list **zone_list)
{
    if (!zone_list) return -1;
    rc_zone_list *l = calloc(1, sizeof *l);
    for (int i = 0; i < MAX_ZONES; i++) {
        if (!zones[i].used) continue;
        int at = l->count++;
        while (at > 0 && l->items[at - 1].id > zones[i].id) { l->items[at] = l->items[at - 1]; at--; }
        l->items[at] = zones[i];
    }
    *zone_list = l;
    return 0;
}

int rc_get_next_zone(rc_zone_list *zone_list, rc_zone **zone)
{
    if (!zone_list || !zone || zone_list->pos >= zone_list->count) return -1;
    *zone = &zone_list->items[zone_list->pos++];
    return 0;
}

int rc_get_zone_id(rc_zone *zone, int *zone_id) { if (!zone || !zone_id) return -1; *zone_id = zone->id; return 0; }
int rc_free_zone_list(rc_zone_list *zone_list) { free(zone_list); return 0; }
const char *rc_zone_get_app_id(rc_zone *zone) { return zone ? zone->app_id : NULL; }

int rc_set_app_zone_info(const char *app_id, int zone_id) { return set_zone(app_id, zone_id, 0, 0); }
int rc_set_removable_app_zone_info(const char *app_id, int zone_id) { return set_zone(app_id, zone_id, 1, 0); }
int rc_set_pre_assigned_app_zone_info(const char *app_id, int zone_id) { return set_zone(app_id, zone_id, 0, 1); }

int rc_clear_removable_app_zone_info(void)
{
    for (int i = 0; i < MAX_ZONES; i++) if (zones[i].used && zones[i].removable) zones[i].used = 0;
    return 0;
}

/* Only the app set in the zone can be removed from it. */
int rc_remove_app_zone_info(const char *app_id, int zone_id)
{
    rc_zone *z = find(zone_id);
    if (!z || !app_id || strcmp(z->app_id, app_id) != 0) return -1;
    z->used = 0;
    return 0;
}

int rc_register_audio_focus_changed_callback(focus_cb cb, void *user_data)
{
    for (int i = 0; cb && i < MAX_CBS; i++) if (!focus_cbs[i]) { focus_cbs[i] = cb; focus_data[i] = user_data; return 0; }
    return -1;
}
int rc_unregister_audio_focus_changed_callback(focus_cb cb)
{
    for (int i = 0; i < MAX_CBS; i++) if (focus_cbs[i] == cb) { focus_cbs[i] = NULL; return 0; }
    return -1;
}

/* The switch starts from the zone that holds best quality now; any other zone is refused. */
int rc_switch_best_quality_zone(int cur_zone_id, int next_zone_id)
{
    int best = current_best_zone();
    if (cur_zone_id != best || !find(next_zone_id)) return -1;
    if (saved_best_zone < 0) saved_best_zone = best;
    best_zone = next_zone_id;
    tell_best_zone(cur_zone_id, next_zone_id);
    return 0;
}

int rc_restore_best_quality_zone(void)
{
    if (saved_best_zone < 0) return 0;
    int prev = current_best_zone();
    best_zone = saved_best_zone;
    saved_best_zone = -1;
    tell_best_zone(prev, best_zone);
    return 0;
}

int rc_register_best_quality_zone_switched_callback(best_cb cb, void *user_data)
{
    for (int i = 0; cb && i < MAX_CBS; i++) if (!best_cbs[i]) { best_cbs[i] = cb; best_data[i] = user_data; return 0; }
    return -1;
}
int rc_unregister_best_quality_zone_switched_callback(best_cb cb)
{
    for (int i = 0; i < MAX_CBS; i++) if (best_cbs[i] == cb) { best_cbs[i] = NULL; return 0; }
    return -1;
}

int rc_notify_layout_state(int state) { layout = state; tell_max_resolution(); return 0; }

/* An app list keeps its head in place: rc_app_list_add returns the same handle it was given. */
typedef struct rc_app_list { int count; int zone_ids[MAX_ZONES]; char app_ids[MAX_ZONES][256]; } rc_app_list;

rc_app_list *rc_app_list_create_new(void) { return calloc(1, sizeof(rc_app_list)); }

rc_app_list *rc_app_list_add(rc_app_list *list, int zone_id, const char *app_id)
{
    if (!list || !app_id || list->count >= MAX_ZONES) return list;
    list->zone_ids[list->count] = zone_id;
    snprintf(list->app_ids[list->count], sizeof list->app_ids[0], "%s", app_id);
    list->count++;
    return list;
}

void rc_app_list_free(rc_app_list *list) { free(list); }

/* A policy given with its app list sets the whole zone table to that list. */
int rc_set_resource_policy_app_zone_info(int p, rc_app_list *list)
{
    if (!list) return -1;
    policy = p;
    memset(zones, 0, sizeof zones);
    for (int i = 0; i < list->count; i++) set_zone(list->app_ids[i], list->zone_ids[i], 0, 0);
    return 0;
}

int rc_set_pre_assigned_app_list(rc_app_list *list)
{
    if (!list) return -1;
    for (int i = 0; i < list->count; i++) set_zone(list->app_ids[i], list->zone_ids[i], 0, 1);
    return 0;
}

int rc_register_max_video_resolution_changed_callback(const char *app_id, res_cb cb, void *user_data)
{
    for (int i = 0; app_id && cb && i < MAX_CBS; i++)
        if (!res_cbs[i]) { res_cbs[i] = cb; snprintf(res_apps[i], sizeof res_apps[i], "%s", app_id); return 0; }
    return -1;
}
int rc_unregister_max_video_resolution_changed_callback(const char *app_id, res_cb cb)
{
    for (int i = 0; app_id && i < MAX_CBS; i++)
        if (res_cbs[i] == cb && strcmp(res_apps[i], app_id) == 0) { res_cbs[i] = NULL; return 0; }
    return -1;
}
