/* Stand-in for the platform Bluetooth library (libcapi-network-bluetooth) with the TV product
 * extensions the product Bluetooth API (part 053) binds to. Plain state in memory:
 * - the adapter is on at start; bt_adapter_disable/enable switch it, and every call answers
 *   NOT_ENABLED while it is off;
 * - three bonded devices (a smart remote connected over HID, a soundbar and headphones); audio and HID
 *   connect/disconnect change their profile state and fire the registered state callbacks;
 * - product audio: initialize, role, stream, source profile and streaming state (stop without start
 *   fails); the connected-audio query reports the device connected over A2DP;
 * - smart remote: commands go only to the connected remote (a command send reports its status to the
 *   registered callback, an MBR command is echoed back as the MBR return); a firmware update raises
 *   the version and reports 100% to the registered callback; voice sending must be started before it
 *   is extended or stopped;
 * - headless device database: entries added, updated, listed and deleted as asked;
 * - every other callback slot (AVRCP, sensor, voice data ...) is kept until unset. */
#include "standin.h"
#include <stdbool.h>
#include <stdio.h>

#define BT_ERROR_NONE 0
#define BT_ERROR_INVALID_PARAMETER -22
#define BT_ERROR_OPERATION_FAILED (-0x01C00000 | 0x0101)
#define BT_ERROR_NOT_ENABLED (-0x01C00000 | 0x0103)

/* ---- adapter and bonded devices ---- */
typedef struct { int major_device_class, minor_device_class, major_service_class_mask; } bt_class_s;
typedef struct {
    char *remote_address; char *remote_name; bt_class_s bt_class;
    int service_count; char **service_uuid;
    bool is_bonded, is_connected, is_authorized;
    int manufacturer_data_len; char *manufacturer_data;
} bt_device_info_s;

/* service_mask: the services of the device (HID 0x200000, A2DP 0x040000), as bt_device_get_service_mask answers. */
struct dev { const char *addr, *name; int major, minor, service_mask; const char *uuid;
             bool a2dp, hid; unsigned short vid, pid; };
static struct dev devs[] = {
    { "AA:BB:CC:00:00:01", "Smart Remote", 0x0500, 0x0C, 0x200000, "00001124-0000-1000-8000-00805F9B34FB", false, true, 0x1234, 0x0001 },
    { "AA:BB:CC:00:00:02", "Soundbar", 0x0400, 0x14, 0x240000, "0000110B-0000-1000-8000-00805F9B34FB", false, false, 0x1234, 0x0002 },
    { "AA:BB:CC:00:00:03", "Headphones", 0x0400, 0x18, 0x240000, "0000110B-0000-1000-8000-00805F9B34FB", false, false, 0x5678, 0x0003 },
};
#define NDEVS (int)(sizeof(devs) / sizeof(devs[0]))
static int enabled = 1;

static struct dev *find_dev(const char *addr)
{
    if (!addr) return NULL;
    for (int i = 0; i < NDEVS; i++) if (strcmp(devs[i].addr, addr) == 0) return &devs[i];
    return NULL;
}
#define NEED_ON() do { if (!enabled) return BT_ERROR_NOT_ENABLED; } while (0)

int bt_initialize(void) { return BT_ERROR_NONE; }
int bt_deinitialize(void) { return BT_ERROR_NONE; }
int bt_adapter_enable(void) { enabled = 1; return BT_ERROR_NONE; }
int bt_adapter_disable(void) { NEED_ON(); enabled = 0; return BT_ERROR_NONE; }
int bt_adapter_get_state(int *state) { if (!state) return BT_ERROR_INVALID_PARAMETER; *state = enabled; return BT_ERROR_NONE; }
int bt_adapter_get_address(char **address)
{
    if (!address) return BT_ERROR_INVALID_PARAMETER;
    NEED_ON();
    *address = standin_strdup("AA:BB:CC:DD:EE:FF");
    return BT_ERROR_NONE;
}

static bt_device_info_s *make_info(const struct dev *d)
{
    bt_device_info_s *info = calloc(1, sizeof(*info));
    info->remote_address = strdup(d->addr);
    info->remote_name = strdup(d->name);
    info->bt_class.major_device_class = d->major;
    info->bt_class.minor_device_class = d->minor;
    info->bt_class.major_service_class_mask = d->service_mask;
    info->service_count = 1;
    info->service_uuid = calloc(1, sizeof(char *));
    info->service_uuid[0] = strdup(d->uuid);
    info->is_bonded = true;
    info->is_connected = d->a2dp || d->hid;
    info->is_authorized = true;
    return info;
}

int bt_adapter_free_device_info(bt_device_info_s *info)
{
    if (!info) return BT_ERROR_INVALID_PARAMETER;
    for (int i = 0; i < info->service_count; i++) free(info->service_uuid[i]);
    free(info->service_uuid); free(info->remote_address); free(info->remote_name); free(info);
    return BT_ERROR_NONE;
}

typedef bool (*bt_adapter_bonded_device_cb)(bt_device_info_s *info, void *user_data);
int bt_adapter_foreach_bonded_device(bt_adapter_bonded_device_cb cb, void *user_data)
{
    if (!cb) return BT_ERROR_INVALID_PARAMETER;
    NEED_ON();
    for (int i = 0; i < NDEVS; i++) {
        bt_device_info_s *info = make_info(&devs[i]);
        bool more = cb(info, user_data);
        bt_adapter_free_device_info(info);
        if (!more) break;
    }
    return BT_ERROR_NONE;
}

int bt_adapter_get_bonded_device_info(const char *addr, bt_device_info_s **info)
{
    if (!addr || !info) return BT_ERROR_INVALID_PARAMETER;
    NEED_ON();
    struct dev *d = find_dev(addr);
    if (!d) { *info = NULL; return BT_ERROR_OPERATION_FAILED; }
    *info = make_info(d);
    return BT_ERROR_NONE;
}

int bt_device_is_profile_connected(const char *addr, int profile, bool *connected)
{
    struct dev *d = find_dev(addr);
    if (!d || !connected) return BT_ERROR_INVALID_PARAMETER;
    NEED_ON();
    *connected = profile == 0x02 ? d->a2dp : profile == 0x08 ? d->hid : false;
    return BT_ERROR_NONE;
}

typedef void (*audio_conn_cb)(int result, bool connected, const char *addr, int type, void *user);
static audio_conn_cb audio_cb; static void *audio_cb_user;
int bt_audio_set_connection_state_changed_cb(audio_conn_cb cb, void *user) { if (!cb) return BT_ERROR_INVALID_PARAMETER; audio_cb = cb; audio_cb_user = user; return BT_ERROR_NONE; }
int bt_audio_unset_connection_state_changed_cb(void) { audio_cb = NULL; return BT_ERROR_NONE; }

static int audio_set(const char *addr, int type, bool on)
{
    struct dev *d = find_dev(addr);
    if (!d || d->major != 0x0400) return BT_ERROR_INVALID_PARAMETER;
    NEED_ON();
    if (d->a2dp == on) return BT_ERROR_OPERATION_FAILED;
    d->a2dp = on;
    if (audio_cb) audio_cb(BT_ERROR_NONE, on, d->addr, type, audio_cb_user);
    return BT_ERROR_NONE;
}
int bt_audio_connect(const char *addr, int type) { return audio_set(addr, type, true); }
int bt_audio_disconnect(const char *addr, int type) { return audio_set(addr, type, false); }

typedef void (*hid_conn_cb)(int result, bool connected, const char *addr, void *user);
static hid_conn_cb hid_cb; static void *hid_cb_user;
int bt_hid_host_initialize(hid_conn_cb cb, void *user) { if (!cb) return BT_ERROR_INVALID_PARAMETER; hid_cb = cb; hid_cb_user = user; return BT_ERROR_NONE; }
int bt_hid_host_deinitialize(void) { hid_cb = NULL; return BT_ERROR_NONE; }
static int hid_set(const char *addr, bool on)
{
    struct dev *d = find_dev(addr);
    if (!d || d->major != 0x0500) return BT_ERROR_INVALID_PARAMETER;
    NEED_ON();
    if (d->hid == on) return BT_ERROR_OPERATION_FAILED;
    d->hid = on;
    if (hid_cb) hid_cb(BT_ERROR_NONE, on, d->addr, hid_cb_user);
    return BT_ERROR_NONE;
}
int bt_hid_host_disconnect(const char *addr) { return hid_set(addr, false); }

/* ---- product: device details ---- */
int bt_device_get_remote_vid_pid(const char *addr, unsigned short *vid, unsigned short *pid)
{
    struct dev *d = find_dev(addr);
    if (!d || !vid || !pid) return BT_ERROR_INVALID_PARAMETER;
    NEED_ON();
    *vid = d->vid; *pid = d->pid;
    return BT_ERROR_NONE;
}
int bt_device_get_service_mask(const char *addr, unsigned int *mask)
{
    struct dev *d = find_dev(addr);
    if (!d || !mask) return BT_ERROR_INVALID_PARAMETER;
    NEED_ON();
    *mask = (unsigned int)d->service_mask;
    return BT_ERROR_NONE;
}

/* ---- product: callback slots ---- */
#define CB_SLOT(slot, set, unset) \
    static void *slot##_fn, *slot##_user; \
    int set(void *cb, void *user) { if (!cb) return BT_ERROR_INVALID_PARAMETER; NEED_ON(); slot##_fn = cb; slot##_user = user; return BT_ERROR_NONE; } \
    int unset(void) { slot##_fn = NULL; slot##_user = NULL; return BT_ERROR_NONE; }
CB_SLOT(audio_data_receive_callback, bt_set_audio_data_receive_callback, bt_unset_audio_data_receive_callback)
CB_SLOT(a2dp_sink_audio_state_changed_callback, bt_set_a2dp_sink_audio_state_changed_callback, bt_unset_a2dp_sink_audio_state_changed_callback)
CB_SLOT(a2dp_sink_connection_state_changed_callback, bt_set_a2dp_sink_connection_state_changed_callback, bt_unset_a2dp_sink_connection_state_changed_callback)
CB_SLOT(audio_sco_state_changed_cb, bt_audio_set_sco_state_changed_cb, bt_audio_unset_sco_state_changed_cb)
CB_SLOT(hid_audio_data_receive_cb, bt_hid_set_audio_data_receive_cb, bt_hid_unset_audio_data_receive_cb)
CB_SLOT(hid_smart_rc_connection_cb, bt_hid_set_smart_rc_connection_cb, bt_hid_unset_smart_rc_connection_cb)
CB_SLOT(hid_specific_bonded_dev_info_cb, bt_hid_set_hid_specific_bonded_dev_info_cb, bt_hid_unset_hid_sepcific_bonded_dev_info_cb)
CB_SLOT(hid_mobile_rc_data_receive_cb, bt_hid_set_mobile_rc_data_receive_cb, bt_hid_unset_mobile_rc_data_receive_cb)
CB_SLOT(hid_notify_battery_status_received_cb, bt_hid_set_battery_status_receive_cb, bt_hid_unset_battery_status_receive_cb)
CB_SLOT(hid_smart_rc_fw_update_status_cb, bt_hid_set_smart_rc_fw_update_status_cb, bt_hid_unset_smart_rc_fw_update_status_cb)
CB_SLOT(hid_mbr_return_receive_cb, bt_hid_set_mbr_return_receive_cb, bt_hid_unset_mbr_return_receive_cb)
CB_SLOT(hid_sensor_data_receive_cb, bt_hid_set_sensor_data_receive_cb, bt_hid_unset_sensor_data_receive_cb)
CB_SLOT(hid_notify_smart_rc_send_cmd_status_cb, bt_hid_set_smart_rc_send_cmd_status_cb, bt_hid_unset_smart_rc_send_cmd_status_cb)
CB_SLOT(hid_smart_rc_tput_mode_cb, bt_hid_set_smart_rc_tput_mode_cb, bt_hid_unset_smart_rc_tput_mode_cb)
CB_SLOT(hid_far_field_voice_data_recieve_cb, bt_hid_set_far_field_voice_data_receive_cb, bt_hid_unset_far_field_voice_data_receive_cb)
CB_SLOT(hid_ble_voice_info_recieve_cb, bt_hid_set_ble_voice_info_receive_cb, bt_hid_unset_ble_voice_info_receive_cb)
CB_SLOT(hid_smart_rc_grip_sensor_state_changed_cb, bt_hid_set_smart_rc_grip_sensor_state_changed_cb, bt_hid_unset_smart_rc_grip_sensor_state_changed_cb)
CB_SLOT(avrcp_ct_get_media_info_callback, bt_avrcp_ct_set_get_media_info_callback, bt_avrcp_ct_unset_get_media_info_callback)
CB_SLOT(avrcp_remote_features_callback, bt_avrcp_set_remote_features_callback, bt_avrcp_unset_remote_features_callback)
CB_SLOT(avrcp_mute_status_changed_callback, bt_avrcp_set_mute_state_changed_callback, bt_avrcp_unset_mute_state_changed_callback)
CB_SLOT(avrcp_key_event_received_callback, bt_avrcp_set_key_event_received_callback, bt_avrcp_unset_key_event_received_callback)
CB_SLOT(avrcp_ct_track_changed_cb, bt_avrcp_ct_set_track_changed_cb, bt_avrcp_ct_unset_track_changed_cb)
CB_SLOT(avrcp_ct_play_pos_changed_cb, bt_avrcp_ct_set_play_pos_changed_cb, bt_avrcp_ct_unset_play_pos_changed_cb)
CB_SLOT(avrcp_ct_play_status_changed_cb, bt_avrcp_ct_set_play_status_changed_cb, bt_avrcp_ct_unset_play_status_changed_cb)
CB_SLOT(avrcp_volume_changed_callback, bt_avrcp_set_volume_changed_cb, bt_avrcp_unset_volume_changed_cb)
CB_SLOT(avrcp_ct_volume_changed_callback, bt_avrcp_ct_set_volume_changed_cb, bt_avrcp_ct_unset_volume_changed_cb)
CB_SLOT(avrcp_volume_notified_callback, bt_avrcp_set_volume_notify_cb, bt_avrcp_unset_volume_notify_cb)

/* ---- product: audio ---- */
static int audio_initialized, role, stream, streaming;
static char *service_name, *provider_name;

int bt_audio_initialize(void) { NEED_ON(); audio_initialized = 1; return BT_ERROR_NONE; }
int bt_audio_select_role(int r) { NEED_ON(); if (r < 0 || r > 1) return BT_ERROR_INVALID_PARAMETER; if (!audio_initialized) return BT_ERROR_OPERATION_FAILED; role = r; return BT_ERROR_NONE; }
int bt_audio_select_stream(int s) { NEED_ON(); if (s < 0 || s > 1) return BT_ERROR_INVALID_PARAMETER; if (!audio_initialized) return BT_ERROR_OPERATION_FAILED; stream = s; return BT_ERROR_NONE; }
int bt_audio_src_profile_init(const char *service, const char *provider)
{
    NEED_ON();
    if (!service || !provider) return BT_ERROR_INVALID_PARAMETER;
    if (!audio_initialized || role != 0) return BT_ERROR_OPERATION_FAILED;
    free(service_name); free(provider_name);
    service_name = strdup(service); provider_name = strdup(provider);
    return BT_ERROR_NONE;
}
int bt_audio_start_streaming(void) { NEED_ON(); if (!service_name || streaming) return BT_ERROR_OPERATION_FAILED; streaming = 1; return BT_ERROR_NONE; }
int bt_audio_stop_streaming(void) { NEED_ON(); if (!streaming) return BT_ERROR_OPERATION_FAILED; streaming = 0; return BT_ERROR_NONE; }
int bt_audio_read_audio_drop_count(unsigned int *hrtimer, unsigned int *quota) { NEED_ON(); if (!hrtimer || !quota) return BT_ERROR_INVALID_PARAMETER; *hrtimer = 0; *quota = 0; return BT_ERROR_NONE; }
int bt_audio_is_sco_opened(bool *opened) { NEED_ON(); if (!opened) return BT_ERROR_INVALID_PARAMETER; *opened = false; return BT_ERROR_NONE; }

typedef struct { char *remote_address; char *remote_name; int type; bool is_connected; } connect_info_s;
static connect_info_s connect_info;
int bt_audio_get_connected_info(int type, connect_info_s **info)
{
    if (!info) return BT_ERROR_INVALID_PARAMETER;
    *info = NULL;
    NEED_ON();
    for (int i = 0; i < NDEVS; i++) {
        if (devs[i].a2dp && (type == 0 || type == 2)) {
            free(connect_info.remote_address); free(connect_info.remote_name);
            connect_info.remote_address = strdup(devs[i].addr);
            connect_info.remote_name = strdup(devs[i].name);
            connect_info.type = 2;
            connect_info.is_connected = true;
            *info = &connect_info;
            return BT_ERROR_NONE;
        }
    }
    return BT_ERROR_OPERATION_FAILED;
}
/* The connected info is kept by this library; the copy passed back needs no release. */
int bt_audio_free_connected_info(connect_info_s info) { NEED_ON(); return BT_ERROR_NONE; }

typedef struct { int codec_type, sample_rate, channels; } sink_audio_info_s;
int bt_a2dp_sink_get_audio_info(const char *addr, sink_audio_info_s **info)
{
    NEED_ON();
    struct dev *d = find_dev(addr);
    if (!d || !info) return BT_ERROR_INVALID_PARAMETER;
    if (!d->a2dp) return BT_ERROR_OPERATION_FAILED;
    *info = calloc(1, sizeof(sink_audio_info_s));
    (*info)->sample_rate = 44100; (*info)->channels = 2;
    return BT_ERROR_NONE;
}
int bt_a2dp_sink_free_audio_info(sink_audio_info_s *info) { NEED_ON(); if (!info) return BT_ERROR_INVALID_PARAMETER; free(info); return BT_ERROR_NONE; }

/* ---- product: smart remote (HID) ---- */
static int fw_version = 1000, battery = 80, no_latency, calibration_enabled, calibration_mode, voice_on;

/* The remote a command goes to: a bonded HID device that is connected now. */
static int remote_ok(const char *addr)
{
    if (!enabled) return BT_ERROR_NOT_ENABLED;
    struct dev *d = find_dev(addr);
    if (!d || d->major != 0x0500) return BT_ERROR_INVALID_PARAMETER;
    return d->hid ? BT_ERROR_NONE : BT_ERROR_OPERATION_FAILED;
}
static struct dev *smart_rc(void) { return devs[0].hid ? &devs[0] : NULL; }

int bt_hid_send_rc_command(const char *addr, const unsigned char *data, short length)
{
    int ret = remote_ok(addr);
    if (ret == BT_ERROR_NONE && (!data || length <= 0)) ret = BT_ERROR_INVALID_PARAMETER;
    if (ret == BT_ERROR_NONE && hid_notify_smart_rc_send_cmd_status_cb_fn)
        ((void (*)(int, void *))hid_notify_smart_rc_send_cmd_status_cb_fn)(BT_ERROR_NONE, hid_notify_smart_rc_send_cmd_status_cb_user);
    return ret;
}
int bt_hid_send_device_command(const char *addr, char device_type, char device_cmd) { return remote_ok(addr); }
int bt_hid_get_smart_remote_conn_status(bool *connected) { NEED_ON(); if (!connected) return BT_ERROR_INVALID_PARAMETER; *connected = smart_rc() != NULL; return BT_ERROR_NONE; }
int bt_hid_get_smart_rc_battery_status(int *status) { NEED_ON(); if (!status) return BT_ERROR_INVALID_PARAMETER; if (!smart_rc()) return BT_ERROR_OPERATION_FAILED; *status = battery; return BT_ERROR_NONE; }
int bt_hid_set_conn_no_latency(const char *addr, bool on) { int ret = remote_ok(addr); if (ret == BT_ERROR_NONE) no_latency = on; return ret; }
int bt_hid_update_smart_rc_fw(const char *addr, const char *path)
{
    int ret = remote_ok(addr);
    if (ret != BT_ERROR_NONE) return ret;
    if (!path || !*path) return BT_ERROR_INVALID_PARAMETER;
    fw_version++;
    if (hid_smart_rc_fw_update_status_cb_fn)
        ((void (*)(int, unsigned char, void *))hid_smart_rc_fw_update_status_cb_fn)(BT_ERROR_NONE, 100, hid_smart_rc_fw_update_status_cb_user);
    return BT_ERROR_NONE;
}
int bt_hid_get_smart_rc_fw_version(const char *addr, int *version) { int ret = remote_ok(addr); if (ret == BT_ERROR_NONE) { if (!version) return BT_ERROR_INVALID_PARAMETER; *version = fw_version; } return ret; }
int bt_hid_get_smart_rc_device_type(int *type) { NEED_ON(); if (!type) return BT_ERROR_INVALID_PARAMETER; *type = smart_rc() ? 1 : 0; return BT_ERROR_NONE; }
int bt_hid_rc_start_sending_voice(const char *addr) { int ret = remote_ok(addr); if (ret == BT_ERROR_NONE) voice_on = 1; return ret; }
int bt_hid_rc_extend_sending_voice(const char *addr) { int ret = remote_ok(addr); if (ret == BT_ERROR_NONE && !voice_on) ret = BT_ERROR_OPERATION_FAILED; return ret; }
int bt_hid_rc_stop_sending_voice(const char *addr) { int ret = remote_ok(addr); if (ret == BT_ERROR_NONE) { if (!voice_on) return BT_ERROR_OPERATION_FAILED; voice_on = 0; } return ret; }
int bt_hid_rc_get_smart_rc_address(char **addr)
{
    if (!addr) return BT_ERROR_INVALID_PARAMETER;
    *addr = NULL;
    NEED_ON();
    if (!smart_rc()) return BT_ERROR_OPERATION_FAILED;
    *addr = standin_strdup(smart_rc()->addr);
    return BT_ERROR_NONE;
}
int bt_hid_send_haptic_command(unsigned char data, bool force, int voltages) { NEED_ON(); return smart_rc() ? BT_ERROR_NONE : BT_ERROR_OPERATION_FAILED; }
static int send_data(const char *addr, const unsigned char *data, unsigned short length)
{
    int ret = remote_ok(addr);
    if (ret == BT_ERROR_NONE && (!data || length == 0)) ret = BT_ERROR_INVALID_PARAMETER;
    return ret;
}
int bt_hid_send_haptic_data(const char *addr, const unsigned char *data, unsigned short length) { return send_data(addr, data, length); }
int bt_hid_send_mbr_data(const char *addr, const unsigned char *data, unsigned short length) { return send_data(addr, data, length); }
int bt_hid_send_mobile_rc_string_data(const char *addr, const unsigned char *data, unsigned short length) { return send_data(addr, data, length); }
int bt_hid_send_mbr_command(const char *addr, const unsigned char *data, unsigned short length)
{
    int ret = send_data(addr, data, length);
    if (ret == BT_ERROR_NONE && hid_mbr_return_receive_cb_fn) {
        struct { const unsigned char *data; unsigned short length; } mbr_return = { data, length };
        ((void (*)(void *, void *))hid_mbr_return_receive_cb_fn)(&mbr_return, hid_mbr_return_receive_cb_user);
    }
    return ret;
}
int bt_hid_set_calibration_mode(bool enable, int mode) { NEED_ON(); calibration_enabled = enable; calibration_mode = mode; return BT_ERROR_NONE; }

/* ---- product: headless device database ---- */
typedef struct { char *remote_address; char *dev_type; bool permission; } headless_info_s;
struct entry { char addr[32]; char type[32]; bool permission; bool mobile; bool used; };
#define NENTRIES 32
static struct entry db_entries[NENTRIES];
static int db_token;

static struct entry *db_find(const char *addr, bool mobile)
{
    for (int i = 0; i < NENTRIES; i++)
        if (db_entries[i].used && db_entries[i].mobile == mobile && strcmp(db_entries[i].addr, addr) == 0) return &db_entries[i];
    return NULL;
}
static int db_put(void *db, const char *addr, const char *type, bool permission, bool mobile)
{
    NEED_ON();
    if (!db || !addr || !*addr || !type) return BT_ERROR_INVALID_PARAMETER;
    struct entry *e = db_find(addr, mobile);
    for (int i = 0; !e && i < NENTRIES; i++) if (!db_entries[i].used) e = &db_entries[i];
    if (!e) return BT_ERROR_OPERATION_FAILED;
    snprintf(e->addr, sizeof e->addr, "%s", addr);
    snprintf(e->type, sizeof e->type, "%s", type);
    e->permission = permission; e->mobile = mobile; e->used = true;
    return BT_ERROR_NONE;
}
int bt_headless_open_db(void **db) { NEED_ON(); if (!db) return BT_ERROR_INVALID_PARAMETER; *db = &db_token; return BT_ERROR_NONE; }
int bt_headless_close_db(void **db) { NEED_ON(); if (!db || *db != &db_token) return BT_ERROR_INVALID_PARAMETER; *db = NULL; return BT_ERROR_NONE; }
int bt_add_headless_mobile_in_db(void *db, const char *addr) { return db_put(db, addr, "mobile", true, true); }
int bt_add_headless_device_in_db(void *db, const char *addr, const char *type) { return db_put(db, addr, type, false, false); }
int bt_add_headless_device_with_permission_in_db(void *db, const char *addr, const char *type, bool permission) { return db_put(db, addr, type, permission, false); }
int bt_update_headless_device_permission_in_db(void *db, const char *addr, const char *type, bool permission)
{
    NEED_ON();
    if (!db || !addr || !type) return BT_ERROR_INVALID_PARAMETER;
    struct entry *e = db_find(addr, false);
    if (!e) return BT_ERROR_OPERATION_FAILED;
    snprintf(e->type, sizeof e->type, "%s", type);
    e->permission = permission;
    return BT_ERROR_NONE;
}
int bt_delete_headless_mobile_in_db(void *db, const char *addr)
{
    NEED_ON();
    if (!db || !addr) return BT_ERROR_INVALID_PARAMETER;
    struct entry *e = db_find(addr, true);
    if (!e) return BT_ERROR_OPERATION_FAILED;
    e->used = false;
    return BT_ERROR_NONE;
}
int bt_delete_all_headless_mobile_in_db(void *db)
{
    NEED_ON();
    if (!db) return BT_ERROR_INVALID_PARAMETER;
    for (int i = 0; i < NENTRIES; i++) if (db_entries[i].mobile) db_entries[i].used = false;
    return BT_ERROR_NONE;
}
/* A NULL-terminated array of malloc'ed entries (each released with bt_free_headless_device_info). */
static int db_list(void *db, void ***list, bool mobile)
{
    NEED_ON();
    if (!db || !list) return BT_ERROR_INVALID_PARAMETER;
    int n = 0;
    void **out = calloc(NENTRIES + 1, sizeof(void *));
    for (int i = 0; i < NENTRIES; i++) {
        if (!db_entries[i].used || db_entries[i].mobile != mobile) continue;
        headless_info_s *info = calloc(1, sizeof(*info));
        info->remote_address = strdup(db_entries[i].addr);
        info->dev_type = strdup(db_entries[i].type);
        info->permission = db_entries[i].permission;
        out[n++] = info;
    }
    *list = out;
    return BT_ERROR_NONE;
}
int bt_get_all_headless_mobile_in_db(void *db, void ***list) { return db_list(db, list, true); }
int bt_get_all_headless_device_in_db(void *db, void ***list) { return db_list(db, list, false); }
/* A NULL-terminated array of the addresses of the (non-mobile) devices. */
int bt_get_all_headless_device_in_db_by_address(void *db, char ***list)
{
    NEED_ON();
    if (!db || !list) return BT_ERROR_INVALID_PARAMETER;
    int n = 0;
    char **out = calloc(NENTRIES + 1, sizeof(char *));
    for (int i = 0; i < NENTRIES; i++)
        if (db_entries[i].used && !db_entries[i].mobile) out[n++] = strdup(db_entries[i].addr);
    *list = out;
    return BT_ERROR_NONE;
}
int bt_free_headless_device_info(headless_info_s *info)
{
    NEED_ON();
    if (!info) return BT_ERROR_INVALID_PARAMETER;
    free(info->remote_address); free(info->dev_type);
    info->remote_address = NULL; info->dev_type = NULL;
    return BT_ERROR_NONE;
}
