/* Stand-in for the device daemon's client library (libdeviced): the set's power state (starting Normal,
 * 1), its ambient mode (off) and wake-up reason (unknown), and the display's OLED and QD requests. Setting
 * a power state stores it and tells the state-change subscribers {previous, current, previous ambient
 * mode, current ambient mode}; setting Standby (3) also tells the standby subscribers {reason 0, type 0,
 * not in active mode}. No burn-in protection runs; an EL-sensing request is accepted (0). */
#include "standin.h"
#include <pthread.h>

#define POWER_NORMAL 1
#define POWER_STANDBY 3
#define MAX_SUBS 16

typedef int (*info_cb)(void *info, void *data);
struct sub { info_cb cb; void *data; };
struct state_info { int prev_state, cur_state, prev_mode, cur_mode; };
struct off_info { int reason, type, in_active_mode; };

static int power_state = POWER_NORMAL;
static int ambient_mode;
static int wakeup_reason;
static struct sub state_subs[MAX_SUBS], standby_subs[MAX_SUBS];
static pthread_mutex_t lock = PTHREAD_MUTEX_INITIALIZER;

static int subscribe(struct sub *subs, info_cb cb, void *data)
{
    if (!cb) return -22;
    pthread_mutex_lock(&lock);
    for (int i = 0; i < MAX_SUBS; i++) {
        if (!subs[i].cb) { subs[i].cb = cb; subs[i].data = data; pthread_mutex_unlock(&lock); return 0; }
    }
    pthread_mutex_unlock(&lock);
    return -12;
}

static int unsubscribe(struct sub *subs, info_cb cb)
{
    pthread_mutex_lock(&lock);
    for (int i = 0; i < MAX_SUBS; i++) {
        if (subs[i].cb == cb) { subs[i].cb = NULL; pthread_mutex_unlock(&lock); return 0; }
    }
    pthread_mutex_unlock(&lock);
    return -22;
}

static void tell(struct sub *subs, void *info)
{
    struct sub copy[MAX_SUBS];
    pthread_mutex_lock(&lock);
    memcpy(copy, subs, sizeof copy);
    pthread_mutex_unlock(&lock);
    for (int i = 0; i < MAX_SUBS; i++)
        if (copy[i].cb) copy[i].cb(info, copy[i].data);
}

int device_power_subscribe_state_changed_event(info_cb cb, void *data) { return subscribe(state_subs, cb, data); }
int device_power_unsubscribe_state_changed_event(info_cb cb) { return unsubscribe(state_subs, cb); }
int device_power_subscribe_standby_event(info_cb cb, void *data) { return subscribe(standby_subs, cb, data); }
int device_power_unsubscribe_standby_event(info_cb cb) { return unsubscribe(standby_subs, cb); }

int device_power_set_state(int state, int force)
{
    if (state < POWER_NORMAL || state > 7) return -22;
    struct state_info info = { power_state, state, ambient_mode, ambient_mode };
    power_state = state;
    tell(state_subs, &info);
    if (state == POWER_STANDBY) {
        struct off_info off = { 0, 0, 0 };
        tell(standby_subs, &off);
    }
    return 0;
}

int device_power_get_state(void) { return power_state; }
int device_power_get_ambient_mode(void) { return ambient_mode; }
int device_power_get_ambient_mode_type(void) { return 0; }
int device_power_get_ambient_type(void) { return 0; }
int device_power_get_wakeup_reason(void) { return wakeup_reason; }
int device_power_set_wakeup_reason(int reason) { wakeup_reason = reason; return 0; }

int oled_is_burn_in_protection_in_progress(void) { return 0; }
int qd_display_request_el_sensing(int mode) { return mode == 0 || mode == 1 ? 0 : -22; }
