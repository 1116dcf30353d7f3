/* Stand-in for the Bluetooth settings service's library (libbt-settings-api). It keeps in memory:
 * - the last (previously connected) speakers, seeded with the two below, and the connected speakers
 *   (set by vs id, from the serialized JSON or the struct), which also become last speakers;
 *   connecting or disconnecting the last speakers sets their connected flag and the A2DP bit of the
 *   vconf key memory/bluetooth/device (the sound output moves to Bluetooth), then reports the
 *   connecting status (in progress, done); replacing the current speaker connects the last speaker
 *   with that address and disconnects the others;
 * - a volume per speaker address (0..100, default 50), controllable for a connected speaker;
 * - the "don't use" flags set per address;
 * - the paired, pairing-blocked and info-sync device lists, seeded with the fixed devices below;
 * - manufacturer data written per address. This stand-in's layout of that data: company id (2 bytes),
 *   device index (1 byte), icon index (1 byte), device id (the rest).
 * Lists are returned as GSList nodes ({data, next}, read with the system's glib); buffers are malloc'ed
 * (freed by the caller with g_free). Registered callbacks are called on the calling thread.
 * Results: 0 success, -1 failure; the manufacturer-data calls return 3 for an invalid argument. */
#include <ctype.h>
#include <stdio.h>
#include "standin.h"

#define OK 0
#define FAIL -1
#define INVALID_PARAMETER 3
#define MAX 32

typedef struct GSList { void *data; struct GSList *next; } GSList;

typedef struct { char *address, *name, *icon_type; int speaker_type; } spk_info_t;
typedef struct { char *vsid; spk_info_t info; } speaker_t;
typedef struct { int connected; spk_info_t info; } last_spk_info_t;
typedef struct {
    char *address, *name; unsigned char use, connect; int profile, device_type;
    char *service_name, *provider_name; int vid, pid;
} device_info_t;
typedef struct { char *address, *name; } info_sync_device_t;

typedef void (*speaker_cb)(speaker_t *speaker, void *user);
typedef void (*list_cb)(GSList *list, void *user);
typedef void (*status_cb)(int status, void *user);
typedef void (*volume_cb)(const char *address, int volume, void *user);
typedef int (*blocked_cb)(const char *address, const char *name, void *user);

static speaker_t connected[MAX]; static int nconnected;
static last_spk_info_t last[MAX] = {
    { 0, { "AA:BB:CC:00:00:01", "Soundbar", "soundbar", 2 } },
    { 0, { "AA:BB:CC:00:00:05", "Speaker", "bluetooth", 1 } },
};
static int nlast = 2;
static struct { char *address; int volume; } volumes[MAX]; static int nvolumes;
static device_info_t dontuse[MAX]; static int ndontuse;
static device_info_t paired[] = {
    { "AA:BB:CC:00:00:01", "Soundbar", 0, 1, 2, 2, "quavilor_speaker_sound_bt", "quavilor_speaker_sound_bt", 0x04e8, 0x1001 },
    { "AA:BB:CC:00:00:02", "Keyboard", 0, 0, 4, 1, "hid", "hid", 0x04e8, 0x2002 },
};
static info_sync_device_t blocked[MAX] = { { "AA:BB:CC:00:00:03", "Phone" } }; static int nblocked = 1;
static info_sync_device_t infosync[MAX] = { { "AA:BB:CC:00:00:04", "Smart remote" } }; static int ninfosync = 1;
static struct { char *address; int link; unsigned char *data; int len; } mdata[MAX]; static int nmdata;

static speaker_cb on_speaker; static void *on_speaker_user;
static list_cb on_last; static void *on_last_user;
static status_cb on_status; static void *on_status_user;
static volume_cb on_volume; static void *on_volume_user;

static char *dup(const char *s) { return strdup(s ? s : ""); }

static GSList *prepend(GSList *list, void *data)
{
    GSList *node = malloc(sizeof *node);
    node->data = data; node->next = list;
    return node;
}

/* A list of pointers to the n elements (of size sz) of an array, in order. */
static GSList *list_of(void *array, int n, size_t sz)
{
    GSList *list = NULL;
    for (int i = n - 1; i >= 0; i--) list = prepend(list, (char *)array + i * sz);
    return list;
}

static void free_list(GSList *list, int free_data)
{
    while (list) { GSList *next = list->next; if (free_data) free(list->data); free(list); list = next; }
}

/* ---- connected and last speakers ---- */

static void copy_info(spk_info_t *to, const spk_info_t *from)
{
    to->address = dup(from->address); to->name = dup(from->name);
    to->icon_type = dup(from->icon_type); to->speaker_type = from->speaker_type;
}

static void last_changed(void)
{
    if (!on_last) return;
    GSList *list = list_of(last, nlast, sizeof last[0]);
    on_last(list, on_last_user);
    free_list(list, 0);
}

static int set_speaker(const char *vsid, const spk_info_t *info)
{
    if (!vsid || !info || !info->address) return FAIL;
    int i = 0;
    while (i < nconnected && strcmp(connected[i].vsid, vsid) != 0) i++;
    if (i == MAX) return FAIL;
    if (i == nconnected) { nconnected++; connected[i].vsid = dup(vsid); }
    copy_info(&connected[i].info, info);
    int j = 0;
    while (j < nlast && strcmp(last[j].info.address, info->address) != 0) j++;
    if (j < MAX) {
        if (j == nlast) nlast++;
        copy_info(&last[j].info, info);
        last[j].connected = info->speaker_type != 0;
    }
    if (on_speaker) on_speaker(&connected[i], on_speaker_user);
    last_changed();
    return OK;
}

int bt_settings_set_connected_bt_speaker_info(const char *vsid, spk_info_t *info) { return set_speaker(vsid, info); }

/* The string value of "key" in a flat JSON object, or NULL. */
static char *json_string(const char *json, const char *key)
{
    char pattern[64];
    snprintf(pattern, sizeof pattern, "\"%s\"", key);
    const char *p = strstr(json, pattern);
    if (!p) return NULL;
    p += strlen(pattern);
    while (*p && (isspace((unsigned char)*p) || *p == ':')) p++;
    if (*p != '"') return NULL;
    char *out = malloc(strlen(p) + 1), *o = out;
    for (p++; *p && *p != '"'; p++) {
        if (*p != '\\') { *o++ = *p; continue; }
        p++;
        if (*p == 'n') *o++ = '\n';
        else if (*p == 't') *o++ = '\t';
        else if (*p == 'u') { unsigned v = 0; sscanf(p + 1, "%4x", &v); *o++ = v < 0x80 ? (char)v : '?'; p += 4; }
        else if (*p) *o++ = *p;
        else break;
    }
    *o = 0;
    return out;
}

int bt_settings_set_connected_bt_speaker_info_with_serialization(const char *json)
{
    if (!json) return FAIL;
    spk_info_t info = { json_string(json, "address"), json_string(json, "name"), json_string(json, "iconType"), 0 };
    char *vsid = json_string(json, "vsid");
    const char *type = strstr(json, "\"audioType\"");
    if (type) sscanf(strchr(type + 11, ':') + 1, "%d", &info.speaker_type);
    int ret = set_speaker(vsid, &info);
    free(info.address); free(info.name); free(info.icon_type); free(vsid);
    return ret;
}

int bt_settings_get_connected_bt_speaker_infos(GSList **speakers)
{
    if (!speakers) return FAIL;
    *speakers = list_of(connected, nconnected, sizeof connected[0]);
    return OK;
}

int bt_settings_free_connected_bt_spaekr_infos(GSList **speakers)
{
    if (!speakers) return FAIL;
    free_list(*speakers, 0); *speakers = NULL;
    return OK;
}

int bt_settings_register_bt_spaeker_info_changed_cb(speaker_cb cb, void *user) { on_speaker = cb; on_speaker_user = user; return cb ? OK : FAIL; }
int bt_settings_unregister_bt_spaeker_info_changed_cb(void) { on_speaker = NULL; return OK; }

int bt_settings_get_last_bluetooth_speakers(GSList **speakers)
{
    if (!speakers) return FAIL;
    *speakers = list_of(last, nlast, sizeof last[0]);
    return OK;
}

int bt_settings_free_last_bluetooth_speakers(GSList **speakers)
{
    if (!speakers) return FAIL;
    free_list(*speakers, 0); *speakers = NULL;
    return OK;
}

int bt_settings_set_last_bluetooth_speakers_changed_cb(list_cb cb, void *user) { on_last = cb; on_last_user = user; return cb ? OK : FAIL; }
int bt_settings_unset_last_bluetooth_speakers_changed_cb(void) { on_last = NULL; return OK; }
int bt_settings_set_last_bluetooth_speakers_connecting_status_changed_cb(status_cb cb, void *user) { on_status = cb; on_status_user = user; return cb ? OK : FAIL; }
int bt_settings_unset_last_bluetooth_speakers_connecting_status_changed_cb(void) { on_status = NULL; return OK; }

/* The Bluetooth stack's device state (vconf memory/bluetooth/device, in the vconf stand-in this library links
 * to): its A2DP bit is set while a speaker is connected, and the sound output follows it. */
int vconf_get_int(const char *key, int *value);
int vconf_set_int(const char *key, int value);
#define BT_DEVICE_KEY "memory/bluetooth/device"
#define BT_DEVICE_A2DP_CONNECTED 0x04

static int connect_last(const char *only, int connect)
{
    if (!nlast) return FAIL;
    if (on_status) on_status(1, on_status_user);
    int any = 0, state = 0;
    for (int i = 0; i < nlast; i++)
        any |= last[i].connected = only ? strcmp(last[i].info.address, only) == 0 : connect;
    vconf_get_int(BT_DEVICE_KEY, &state);
    vconf_set_int(BT_DEVICE_KEY, any ? state | BT_DEVICE_A2DP_CONNECTED : state & ~BT_DEVICE_A2DP_CONNECTED);
    if (on_status) on_status(2, on_status_user);
    last_changed();
    return OK;
}

int bt_settings_connect_to_last_bluetooth_speakers(int show_connecting_ui) { return connect_last(NULL, 1); }
int bt_settings_disconnect_to_last_bluetooth_speakers(void) { return connect_last(NULL, 0); }

int bt_settings_api_replace_current_speaker(const char *address)
{
    for (int i = 0; address && i < nlast; i++)
        if (strcmp(last[i].info.address, address) == 0) return connect_last(address, 1);
    return FAIL;
}

/* ---- volume ---- */

static int volume_slot(const char *address)
{
    if (!address || !*address) return -1;
    for (int i = 0; i < nvolumes; i++)
        if (strcmp(volumes[i].address, address) == 0) return i;
    if (nvolumes == MAX) return -1;
    volumes[nvolumes].address = dup(address); volumes[nvolumes].volume = 50;
    return nvolumes++;
}

int bt_settings_api_get_volume(const char *address, int *volume)
{
    int i = volume_slot(address);
    if (i < 0 || !volume) return FAIL;
    *volume = volumes[i].volume;
    return OK;
}

int bt_settings_api_set_volume(const char *address, int volume)
{
    int i = volume_slot(address);
    if (i < 0 || volume < 0 || volume > 100) return FAIL;
    volumes[i].volume = volume;
    if (on_volume) on_volume(address, volume, on_volume_user);
    return OK;
}

int bt_settings_api_get_volume_controlable(const char *address, int *controllable)
{
    if (!address || !controllable) return FAIL;
    *controllable = 0;
    for (int i = 0; i < nconnected; i++)
        if (strcmp(connected[i].info.address, address) == 0) *controllable = 1;
    return OK;
}

int bt_settings_api_set_volume_changed_callback(volume_cb cb, void *user) { on_volume = cb; on_volume_user = user; return cb ? OK : FAIL; }
int bt_settings_api_unset_volume_changed_callback(void) { on_volume = NULL; return OK; }

/* ---- device lists ---- */

int bt_settings_set_use_dontuse_status(const char *name, const char *address, int use)
{
    if (!address || !*address) return 0;
    int i = 0;
    while (i < ndontuse && strcmp(dontuse[i].address, address) != 0) i++;
    if (i == MAX) return 0;
    if (i == ndontuse) { ndontuse++; memset(&dontuse[i], 0, sizeof dontuse[i]); dontuse[i].address = dup(address); dontuse[i].device_type = 1; }
    free(dontuse[i].name); dontuse[i].name = dup(name);
    dontuse[i].use = use != 0;
    return 1;
}

int bt_settings_get_dontuse_device_list(GSList **list)
{
    if (!list) return 0;
    *list = list_of(dontuse, ndontuse, sizeof dontuse[0]);
    return 1;
}

int bt_settings_remove_use_dontuse_status(const char *address)
{
    for (int i = 0; address && i < ndontuse; i++)
        if (strcmp(dontuse[i].address, address) == 0) { dontuse[i] = dontuse[--ndontuse]; return 1; }
    return 0;
}

int bt_settings_get_paired_dev_info_list(GSList **list)
{
    if (!list) return FAIL;
    *list = list_of(paired, sizeof paired / sizeof paired[0], sizeof paired[0]);
    return OK;
}

int bt_settings_free_paired_dev_info_list(GSList *list) { free_list(list, 0); return OK; }

int bt_settings_foreach_blocked_devices(blocked_cb cb, void *user)
{
    if (!cb) return FAIL;
    for (int i = 0; i < nblocked; i++)
        if (!cb(blocked[i].address, blocked[i].name, user)) break;
    return OK;
}

static int remove_device(info_sync_device_t *list, int *n, const char *address)
{
    for (int i = 0; address && i < *n; i++)
        if (strcmp(list[i].address, address) == 0) { list[i] = list[--*n]; return OK; }
    return FAIL;
}

int bt_settings_remove_pairing_blocked_devices(const char *address) { return remove_device(blocked, &nblocked, address); }

int bt_settings_get_info_sync_devices(GSList **list)
{
    if (!list) return FAIL;
    *list = list_of(infosync, ninfosync, sizeof infosync[0]);
    return OK;
}

int bt_settings_free_info_sync_devices(GSList **list)
{
    if (!list) return FAIL;
    free_list(*list, 0); *list = NULL;
    return OK;
}

int bt_settings_remove_info_sync_device(const char *address) { return remove_device(infosync, &ninfosync, address); }

/* ---- manufacturer data ---- */

static int valid_address(const char *a)
{
    if (!a || strlen(a) != 17) return 0;
    for (int i = 0; i < 17; i++)
        if (i % 3 == 2 ? a[i] != ':' : !isxdigit((unsigned char)a[i])) return 0;
    return 1;
}

static int find_mdata(const char *address)
{
    for (int i = 0; i < nmdata; i++)
        if (strcasecmp(mdata[i].address, address) == 0) return i;
    return -1;
}

static unsigned char *copy_bytes(const unsigned char *from, int len)
{
    unsigned char *to = malloc(len ? len : 1);
    memcpy(to, from, len);
    return to;
}

int bt_settings_write_manufacturer_data(const char *address, int link, const unsigned char *data, int len)
{
    if (!valid_address(address) || !data || len <= 0) return INVALID_PARAMETER;
    int i = find_mdata(address);
    if (i < 0) { if (nmdata == MAX) return FAIL; i = nmdata++; mdata[i].address = dup(address); }
    else free(mdata[i].data);
    mdata[i].link = link; mdata[i].data = copy_bytes(data, len); mdata[i].len = len;
    return OK;
}

int bt_settings_read_manufacturer_data(const char *address, int *link, unsigned char **data, int *len)
{
    if (!valid_address(address) || !link || !data || !len) return INVALID_PARAMETER;
    int i = find_mdata(address);
    if (i < 0) return FAIL;
    *link = mdata[i].link; *data = copy_bytes(mdata[i].data, mdata[i].len); *len = mdata[i].len;
    return OK;
}

int bt_settings_parse_manufacturer_data(int link, const unsigned char *data, int len, int type, unsigned char **out, int *out_len)
{
    if (!data || !out || !out_len) return INVALID_PARAMETER;
    int from, n;
    switch (type) {
    case 0: from = 2; n = 1; break;          /* device index */
    case 1: from = 3; n = 1; break;          /* icon index */
    case 2: from = 4; n = len - 4; break;    /* device id */
    default: return INVALID_PARAMETER;
    }
    if (len < from + 1 || n <= 0) return INVALID_PARAMETER;
    *out = copy_bytes(data + from, n); *out_len = n;
    return OK;
}

int bt_settings_read_specific_manufacturer_data(const char *address, int type, unsigned char **out, int *out_len)
{
    if (!valid_address(address)) return INVALID_PARAMETER;
    int i = find_mdata(address);
    if (i < 0) return FAIL;
    return bt_settings_parse_manufacturer_data(mdata[i].link, mdata[i].data, mdata[i].len, type, out, out_len);
}
