/* Stand-in for the WOC (wireless connection box) connection manager's library (libwoc-conn-mgr, called
 * by part 045 Tizen.TV.Connectivity.WocConManager). One box is in range. A scan discovers it and sets
 * the state to Scanning until it is stopped; connecting pairs and connects it, disconnecting keeps it
 * paired, removing unpairs it. Each change calls the connected callback (box, connected) and the
 * connection-state callback. Lists and the status are malloc'ed and released with woc_free; the
 * status is that of the connected box, blank when none is connected. */
#include "standin.h"

enum { UNPAIRED = 0, PAIRING, CONNECTED, DISCONNECTED, SCANNING, CONNECTING, WAITING_HW, NOT_READY };

typedef struct { char id[20]; char name[50]; char display_id[20]; int is_connected; int pairable; int woc_type; } woc_t;
typedef struct { char firmware[50]; char ipv4[20]; char ipv6[50]; int display_rx_rssi; } woc_status_t;
typedef void (*connected_cb)(woc_t *woc, int is_connected);
typedef void (*state_cb)(int state, void *user_data);
typedef void (*led_cb)(woc_t *woc, int on);

static woc_t box = { "WOC0001", "Wireless One Connect", "DISP0001", 0, 1, 1 };
static int discovered, paired, led_on, state = UNPAIRED;
static connected_cb on_connected;
static state_cb on_state;
static void *state_user;
static led_cb on_led;

static void set_state(int s) { state = s; if (on_state) on_state(s, state_user); }
static int is_box(const char *id) { return id && strcmp(id, box.id) == 0; }

static void *list(int include, int *count)
{
    woc_t *out = calloc(1, sizeof(woc_t));
    if (include) *out = box;
    if (count) *count = include ? 1 : 0;
    return out;
}

void woc_register_connected_cb(connected_cb cb) { on_connected = cb; }
void woc_register_conn_state_changed_cb(state_cb cb, void *user_data) { on_state = cb; state_user = user_data; }
void woc_register_led_status_cb(led_cb cb) { on_led = cb; }

void woc_start_scan(unsigned int sec) { discovered = 1; set_state(SCANNING); }
void woc_stop_scan(void) { if (state == SCANNING) set_state(box.is_connected ? CONNECTED : paired ? DISCONNECTED : UNPAIRED); }

void *woc_get_discovered_wocs(int *count) { return list(discovered, count); }
void *woc_get_paired_wocs(int *count) { return list(paired, count); }
void *woc_get_connected_wocs(int *count) { return list(box.is_connected, count); }
int woc_get_conn_status(void) { return state; }

void *woc_get_status(void)
{
    woc_status_t *s = calloc(1, sizeof(woc_status_t));
    if (box.is_connected) {
        strcpy(s->firmware, "WOC-FW-1.0.0");
        strcpy(s->ipv4, "127.0.0.1");
        strcpy(s->ipv6, "::1");
        s->display_rx_rssi = -42;
    }
    return s;
}

void woc_connect(const char *id)
{
    if (!is_box(id) || (!discovered && !paired) || box.is_connected) return;
    paired = 1;
    box.is_connected = 1;
    if (on_connected) on_connected(&box, 1);
    set_state(CONNECTED);
}

void woc_disconnect(const char *id)
{
    if (!is_box(id) || !box.is_connected) return;
    box.is_connected = 0;
    if (on_connected) on_connected(&box, 0);
    set_state(DISCONNECTED);
}

void woc_remove(const char *id)
{
    if (!is_box(id) || !paired) return;
    woc_disconnect(id);
    paired = 0;
    set_state(UNPAIRED);
}

void woc_control_led(const char *id, int on)
{
    if (!is_box(id)) return;
    led_on = on;
    if (on_led) on_led(&box, on);
}

void woc_free(void *data) { free(data); }
