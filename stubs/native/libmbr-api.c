/* Stand-in for the multi-brand remote service library (libmbr-api): the activities set up on the
 * inputs come from mbr.ini beside this library (one "activity=index|name|videoSource|mode|
 * firstDevice|firstBrand|secondDevice|secondBrand|keyMapFirst|keyMapSecond" line each); the
 * current activity index is the one last set (-1, none, at start); power sync, keys and channel
 * numbers sent to a device answer success. */
#define _GNU_SOURCE
#include "standin.h"
#include "standin_seed.h"
#include <stdint.h>

typedef struct {
    int video_source, activity_index, activity_mode;
    char activity_name[64];
    int first_device_type, second_device_type;
    char first_brand[64], second_brand[64];
    uint64_t key_map_first, key_map_second;
} mbr_unit;

#define MAX_UNITS 16
static mbr_unit units[MAX_UNITS];
static int count, loaded, current_index = -1;

typedef void (*mbr_event_cb)(int modify_type, const char *source, const char *old_source, void *user_data);
#define MAX_CBS 8
static mbr_event_cb cbs[MAX_CBS]; static void *cb_data[MAX_CBS];

static void add(const char *key, const char *value)
{
    if (strcmp(key, "activity") != 0 || count >= MAX_UNITS) return;
    char buf[512], *rest = buf, *f[10] = {0};
    snprintf(buf, sizeof buf, "%s", value);
    int n = 0;
    for (char *t; n < 10 && (t = strsep(&rest, "|")); ) f[n++] = t; /* empty fields kept */
    if (n < 8) return;
    mbr_unit *u = &units[count++];
    u->activity_index = atoi(f[0]);
    snprintf(u->activity_name, sizeof u->activity_name, "%s", f[1]);
    u->video_source = atoi(f[2]);
    u->activity_mode = atoi(f[3]);
    u->first_device_type = atoi(f[4]);
    snprintf(u->first_brand, sizeof u->first_brand, "%s", f[5]);
    u->second_device_type = atoi(f[6]);
    snprintf(u->second_brand, sizeof u->second_brand, "%s", f[7]);
    u->key_map_first = n > 8 ? strtoull(f[8], NULL, 0) : 0;
    u->key_map_second = n > 9 ? strtoull(f[9], NULL, 0) : 0;
}

static void load(void)
{
    if (loaded) return;
    loaded = 1;
    standin_seed_read("mbr.ini", (void *)load, add);
}

int mbr_is_supported(void) { return 1; }
int mbr_get_activity_index(void) { return current_index; }
int mbr_set_activity_index(int index) { current_index = index; return 0; }
int mbr_powersync(int source_type) { return 0; }
int mbr_send_key_index(int key_index, int device_type, int long_press) { return device_type > 0 ? 0 : -1; }
int mbr_send_channel_number(int major, int minor, int source_type) { return major >= 0 && minor >= 0 ? 0 : -1; }
int mbr_get_activity_count(void) { load(); return count; }
int mbr_get_activity_unit(int position, mbr_unit *unit)
{
    load();
    if (!unit || position < 0 || position >= count) return -1;
    *unit = units[position];
    return 0;
}
int mbr_register_event_cb(mbr_event_cb cb, void *user_data, int receive_type)
{
    for (int i = 0; i < MAX_CBS; i++) if (!cbs[i]) { cbs[i] = cb; cb_data[i] = user_data; return 0; }
    return -1;
}
int mbr_unregister_event_cb(mbr_event_cb cb, void *user_data)
{
    for (int i = 0; i < MAX_CBS; i++) if (cbs[i] == cb && cb_data[i] == user_data) { cbs[i] = NULL; return 0; }
    return -1;
}
