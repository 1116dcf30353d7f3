/* Stand-in for the signage system library (libep-system-api, called by parts 064
 * Tizen.TV.Service.Magicinfo (EPSYSTEMAPI) and 074 Tizen.TV.System.Source (SourceAPI)).
 * Every setting set is the setting later read; the resets put their group of settings back to the
 * defaults below. Calls return 0, or -1 for an argument out of range.
 * Sources: HDMI1, HDMI2, DP, MagicInfo and the URL launcher exist, HDMI1 is current on every
 * profile and is the one external source with a signal; app sources always have one. */
#include "standin.h"
#include <stdio.h>

#define MAX_TIMERS 8
#define MAX_SYNC 8
#define MAX_PROFILES 4
#define MAX_SOURCE 256
enum { SRC_HDMI1 = 0x2, SRC_HDMI2 = 0x3, SRC_DP = 0x4, SRC_MAGICINFO = 0x6, SRC_FIRST_APP = 0x64, SRC_URL_LAUNCHER = 0x66 };

struct timer { int onoff, setup, manual, external, last_used; unsigned int time, volume; };

static int mute, power_state, pc_sync[MAX_SYNC], menu_orientation, boxhd_mode, led_size_mode, fit_to_screen;
static int brightness_sensor_mode, color_temperature, panel_mute;
static unsigned int led_width = 1920, led_height = 1080, led_x, led_y;
static struct timer timers[MAX_TIMERS];
static int current_source[MAX_PROFILES] = { SRC_HDMI1, SRC_HDMI1, SRC_HDMI1, SRC_HDMI1 };
static int source_orientation[MAX_SOURCE];

static int timer_ok(int id) { return id >= 0 && id < MAX_TIMERS; }
static int sync_ok(int t) { return t >= 0 && t < MAX_SYNC; }
static int profile_ok(int p) { return p >= 0 && p < MAX_PROFILES; }

static void reset_picture(void) { led_size_mode = 0; fit_to_screen = 0; led_width = 1920; led_height = 1080; led_x = led_y = 0; color_temperature = 0; brightness_sensor_mode = 0; }
static void reset_sound(void) { mute = 0; }
static void reset_osd(void) { menu_orientation = 0; }
static void reset_system(void) { memset(timers, 0, sizeof timers); memset(pc_sync, 0, sizeof pc_sync); boxhd_mode = 0; panel_mute = 0; }

/* --- 064 EPSYSTEMAPI --- */
int ep_power_reset_on_off_timer(int type, int id) { if (!timer_ok(id)) return -1; memset(&timers[id], 0, sizeof timers[id]); return 0; }
int ep_sound_get_mute(int *on) { if (!on) return -1; *on = mute; return 0; }
int ep_sound_set_mute(int on, int banner) { mute = on ? 1 : 0; return 0; }
int ep_power_set_power_state(int state, int reason) { power_state = state; return 0; }
int ep_source_get_pc_module_power_sync(int type, int *on) { if (!sync_ok(type) || !on) return -1; *on = pc_sync[type]; return 0; }
int ep_source_set_pc_module_power_sync(int type, int on, int banner) { if (!sync_ok(type)) return -1; pc_sync[type] = on; return 0; }
int ep_picture_reset_picture(int banner) { reset_picture(); return 0; }
int ep_sound_reset_sound(int banner) { reset_sound(); return 0; }
int ep_system_reset_onscreen_display(int banner) { reset_osd(); return 0; }
int ep_system_reset_system(int banner) { reset_system(); return 0; }
int ep_system_reset_all(int banner) { reset_picture(); reset_sound(); reset_osd(); reset_system(); return 0; }

/* Wired (0) and wireless (1) network interfaces, with locally administered addresses. */
int ep_systeminfo_get_mac_address(char *buf, int conn_type)
{
    if (!buf || conn_type < 0 || conn_type > 1) return -1;
    sprintf(buf, "02:00:00:00:00:%02x", conn_type + 1);
    return 0;
}

int ep_power_set_on_off_timer(int onoff, int id, int setup, unsigned int time, int manual, int external, int banner)
{
    if (!timer_ok(id)) return -1;
    timers[id].onoff = onoff; timers[id].setup = setup; timers[id].time = time; timers[id].manual = manual; timers[id].external = external;
    return 0;
}
int ep_power_get_on_timer_setup(int id, int *v) { if (!timer_ok(id) || !v) return -1; *v = timers[id].setup; return 0; }
int ep_power_get_on_timer_time(int id, unsigned int *v) { if (!timer_ok(id) || !v) return -1; *v = timers[id].time; return 0; }
int ep_power_get_on_timer_manual(int id, int *v) { if (!timer_ok(id) || !v) return -1; *v = timers[id].manual; return 0; }
int ep_power_set_on_timer_volume(int id, unsigned int volume, int last_used) { if (!timer_ok(id) || volume > 100) return -1; timers[id].volume = volume; timers[id].last_used = last_used; return 0; }

int ep_system_get_menu_orientation(int *v) { if (!v) return -1; *v = menu_orientation; return 0; }
int ep_system_set_menu_orientation(int v, int banner, int caller) { menu_orientation = v; return 0; }
int ep_systeminfo_get_boxHD_mode(int *v) { if (!v) return -1; *v = boxhd_mode; return 0; }
int ep_systeminfo_set_boxHD_mode(int v, int banner) { boxhd_mode = v; return 0; }
int ep_source_get_led_picture_size_mode(int *v) { if (!v) return -1; *v = led_size_mode; return 0; }
int ep_source_set_led_picture_size_mode(int v, int save, int banner) { led_size_mode = v; return 0; }
int ep_source_get_led_picture_size_resolution(unsigned int *w, unsigned int *h) { if (!w || !h) return -1; *w = led_width; *h = led_height; return 0; }
int ep_source_set_led_picture_size_resolution(unsigned int w, unsigned int h, int banner) { if (!w || !h) return -1; led_width = w; led_height = h; return 0; }
int ep_source_get_led_picture_position(unsigned int *x, unsigned int *y) { if (!x || !y) return -1; *x = led_x; *y = led_y; return 0; }
int ep_source_set_led_picture_position(unsigned int x, unsigned int y, int banner) { led_x = x; led_y = y; return 0; }
int ep_source_get_led_picture_size_fit_to_screen(int *v) { if (!v) return -1; *v = fit_to_screen; return 0; }
int ep_source_set_led_picture_size_fit_to_screen(int v, int banner) { fit_to_screen = v; return 0; }
int ep_system_set_brightness_sensor_mode(int v, int save, int banner) { brightness_sensor_mode = v; return 0; }
int ep_picture_set_color_temperature(int v, int save, int banner) { color_temperature = v; return 0; }
int ep_power_set_panel_mute(int v, int reason) { panel_mute = v; return 0; }
int ep_system_kill_app(const char *app) { return app && app[0] ? 0 : -1; }

/* --- 074 SourceAPI --- */
int ep_source_check_source_existed(int src)
{
    switch (src) {
    case SRC_HDMI1: case SRC_HDMI2: case SRC_DP: case SRC_MAGICINFO: case SRC_URL_LAUNCHER: return 0;
    default: return -1;
    }
}

int ep_source_get_source(int *src, int profile, int caller) { if (!src || !profile_ok(profile)) return -1; *src = current_source[profile]; return 0; }

int ep_source_set_source(int src, int profile, int banner, int caller, const char *service_id)
{
    if (!profile_ok(profile) || ep_source_check_source_existed(src) != 0) return -1;
    current_source[profile] = src;
    return 0;
}

int ep_source_get_signal_status(int *status, int profile)
{
    if (!status || !profile_ok(profile)) return -1;
    int src = current_source[profile];
    *status = src == SRC_HDMI1 || src >= SRC_FIRST_APP ? 1 : 0;
    return 0;
}

int ep_system_get_source_orientation(int src, int *orientation)
{
    if (!orientation || ep_source_check_source_existed(src) != 0) return -1;
    *orientation = source_orientation[src];
    return 0;
}

int ep_system_set_source_orientation(int src, int orientation, int banner, int caller)
{
    if (ep_source_check_source_existed(src) != 0) return -1;
    source_orientation[src] = orientation;
    return 0;
}
