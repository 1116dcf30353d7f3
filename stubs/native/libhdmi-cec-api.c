/* Stand-in for the HDMI-CEC service library (libhdmi-cec-api, called by part 021 Tizen.TV.System.Hdmicec).
 * The CEC bus holds two devices: a receiver (soundbar, logical address 5) on HDMI 1 and a player
 * (logical address 4) on HDMI 2. State set through the calls is the state later read: CEC on/off,
 * receiver power, the active source, pressed keys, the MBR second-depth ports.
 * Signals: 14 fires when the receiver's power changes, 15 when the active source changes; the
 * handler gets the signal id as text. Calls fail with -1 while CEC is disabled or for a device
 * that is not there; queries answer 1/0. */
#include "standin.h"
#include <stdio.h>

typedef void (*cec_signal_handler_cb)(void *signal_message, void *user_data);

struct device { const char *name; const char *type; int port; int logical_address; int vendor; int receiver; int power; };
static struct device devices[] = {
    { "Soundbar", "Audio System", 1, 5, 0x0000F0, 1, 0 },
    { "Blu-ray Player", "Playback Device", 2, 4, 0x0000F0, 0, 1 },
};
#define NDEV ((int)(sizeof devices / sizeof devices[0]))
#define MAX_SIGNALS 32
#define SIGNAL_RECEIVER_POWER 14
#define SIGNAL_ACTIVE_SOURCE 15

static int proxy, enabled = 1, searching, active = -1 /* device index, -1: the TV itself */;
static int pressed_key = -1, sound_mode, second_first, second_second;
static struct { cec_signal_handler_cb cb; void *user; } signals[MAX_SIGNALS];

static void fire(int id)
{
    if (id < 0 || id >= MAX_SIGNALS || !signals[id].cb) return;
    char msg[16];
    snprintf(msg, sizeof msg, "%d", id);
    signals[id].cb(msg, signals[id].user);
}

int cec_is_volume_control_enable(void);
static int receiver(void) { for (int i = 0; i < NDEV; i++) if (devices[i].receiver) return i; return -1; }
static int by_port(int port) { for (int i = 0; i < NDEV; i++) if (devices[i].port == port) return i; return -1; }
static int valid(int i) { return i >= 0 && i < NDEV; }

static int set_receiver_power(int on)
{
    int r = receiver();
    if (!enabled || r < 0) return -1;
    if (devices[r].power != on) { devices[r].power = on; fire(SIGNAL_RECEIVER_POWER); }
    return 0;
}

static int set_active(int index)
{
    if (!enabled) return -1;
    if (active != index) { active = index; fire(SIGNAL_ACTIVE_SOURCE); }
    return 0;
}

void cec_init_proxy(void) { proxy = 1; }
void cec_close_proxy(void) { proxy = 0; for (int i = 0; i < MAX_SIGNALS; i++) signals[i].cb = NULL; }

int cec_subscribe_signal(int signal_id, cec_signal_handler_cb cb, void *user_data)
{
    if (!proxy || signal_id < 0 || signal_id >= MAX_SIGNALS || !cb) return -1;
    signals[signal_id].cb = cb;
    signals[signal_id].user = user_data;
    return 0;
}

int cec_unsubscribe_signal(int signal_id)
{
    if (signal_id < 0 || signal_id >= MAX_SIGNALS || !signals[signal_id].cb) return -1;
    signals[signal_id].cb = NULL;
    return 0;
}

int cec_is_enable(void) { return enabled; }
int cec_set_enable(int is_enable) { enabled = is_enable; return 0; }
int cec_check_status(int status) { return enabled == status ? 1 : 0; }
int cec_determine(void) { return enabled ? 0 : -1; }
int cec_factory_test_start(void) { return enabled ? 0 : -1; }

int cec_send_key_to_hdmicec(int key)
{
    if (!enabled || (active < 0 && receiver() < 0)) return -1;
    pressed_key = key;
    return 0;
}

int cec_release_key_to_hdmicec(int key)
{
    if (!enabled || pressed_key != key) return -1;
    pressed_key = -1;
    return 0;
}

/* Volume and mute keys go to the receiver over CEC while it is on. */
int cec_check_remocon_key(const char *key_name)
{
    if (!key_name || !cec_is_volume_control_enable()) return 0;
    return strcmp(key_name, "XF86AudioRaiseVolume") == 0 || strcmp(key_name, "XF86AudioLowerVolume") == 0
        || strcmp(key_name, "XF86AudioMute") == 0;
}

int cec_get_device_count(int is_receiver_included, int *device_count)
{
    if (!enabled || !device_count) return -1;
    int n = 0;
    for (int i = 0; i < NDEV; i++) if (is_receiver_included || !devices[i].receiver) n++;
    *device_count = n;
    return 0;
}

int cec_get_device_name(int index, char **name)
{
    if (!enabled || !valid(index) || !name) return -1;
    *name = standin_strdup(devices[index].name);
    return 0;
}

int cec_get_device_port_num(int index, int *port)
{
    if (!enabled || !valid(index) || !port) return -1;
    *port = devices[index].port;
    return 0;
}

int cec_get_device_type(int index, char **type)
{
    if (!enabled || !valid(index) || !type) return -1;
    *type = standin_strdup(devices[index].type);
    return 0;
}

int cec_get_active_device_name(char **name)
{
    if (!enabled || !valid(active) || !name) return -1;
    *name = standin_strdup(devices[active].name);
    return 0;
}

int cec_get_device_name_by_logical_address(int logical_address, char **name)
{
    for (int i = 0; i < NDEV && enabled && name; i++)
        if (devices[i].logical_address == logical_address) { *name = standin_strdup(devices[i].name); return 0; }
    return -1;
}

int cec_get_device_info_by_hdmi_port(int port, char **name, int *logical_address, int *vendor)
{
    int i = by_port(port);
    if (!enabled || i < 0 || !name || !logical_address || !vendor) return -1;
    *name = standin_strdup(devices[i].name);
    *logical_address = devices[i].logical_address;
    *vendor = devices[i].vendor;
    return 0;
}

int cec_get_device_power_status_by_hdmi_port(int port) { int i = by_port(port); return enabled && i >= 0 ? devices[i].power : -1; }
int cec_start_device_searching(void) { if (!enabled) return -1; searching = 1; return 0; }
int cec_stop_device_searching(void) { if (!searching) return -1; searching = 0; return 0; }
int cec_give_osd_name(void) { return enabled ? 0 : -1; }
int cec_is_tuner_device(void) { return 0; }
int cec_has_tuner(void) { return 0; }
int cec_get_tuner_device_port(void) { return -1; }

int cec_is_active_source(int index) { return enabled && valid(index) && active == index; }
int cec_has_active_source(void) { return enabled && active >= 0; }
int cec_set_active_source(void) { return set_active(-1); }
int cec_set_device_stream_path_by_hdmi_port(int port) { int i = by_port(port); return i < 0 ? -1 : set_active(i); }

int cec_send_routing_change(int from_source, int to_source)
{
    int i = by_port(to_source);
    if (i < 0 || (active >= 0 && devices[active].port != from_source)) return -1;
    return set_active(i);
}

int cec_is_receiver_available(void) { return enabled && receiver() >= 0; }
int cec_is_only_receiver_connected(int port) { int i = by_port(port); return enabled && i >= 0 && devices[i].receiver; }
int cec_is_receiver_same_vender(void) { return cec_is_receiver_available(); }
int cec_get_receiver_power_status(void) { int r = receiver(); return enabled && r >= 0 ? devices[r].power : -1; }
int cec_set_receiver_on(void) { return set_receiver_power(1); }
int cec_set_receiver_off(void) { return set_receiver_power(0); }
int cec_set_receiver_power_onoff(int onoff) { return set_receiver_power(onoff ? 1 : 0); }
int cec_toggle_receiver(void) { int p = cec_get_receiver_power_status(); return p < 0 ? -1 : set_receiver_power(!p); }
int cec_is_volume_control_enable(void) { return cec_get_receiver_power_status() == 1; }
int cec_set_sound_mode(int mode) { if (cec_get_receiver_power_status() != 1) return -1; sound_mode = mode; return 0; }
int cec_send_receiver_option_data(int p1, int p2, int p3, int p4, int p5, int size) { return cec_get_receiver_power_status() == 1 && size >= 0 ? 0 : -1; }

int cec_get_receiver_info_data(char **model_name, char **icon_path)
{
    int r = receiver();
    if (!enabled || r < 0 || !model_name || !icon_path) return -1;
    *model_name = standin_strdup(devices[r].name);
    *icon_path = standin_strdup("/usr/share/hdmicec/icon_receiver.png");
    return 0;
}

int cec_set_receiver_on_in_multi_view(const char *vs_id) { return vs_id ? set_receiver_power(1) : -1; }
int cec_set_receiver_off_in_multi_view(const char *vs_id) { return vs_id ? set_receiver_power(0) : -1; }
int cec_check_receiver_availability_in_multiview(const char *vs_id) { return vs_id ? cec_is_receiver_available() : -1; }

int cec_set_mbr_second_depth_device_port_info(int first_port, int second_port)
{
    if (by_port(first_port) < 0) return -1;
    second_first = first_port;
    second_second = second_port;
    return 0;
}

int cec_is_second_depth_available(void) { return enabled && second_second > 0; }
