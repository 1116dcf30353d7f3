/* Stand-in for the conditional-access (operator) library of the TV, libsecurity-ca.so, called by
 * Tizen.TV.Security.CA (part 015). It holds two installed operator profiles; removing one changes the
 * list and sends TVKeyOperatorCallback to the subscribers; the next source steps through the profiles. */
#include <stdint.h>
#include <pthread.h>
#include <stdio.h>
#include "standin.h"

typedef struct { int antennaMode, serviceMode; } tv_mode;

typedef struct {
    uint8_t profileId;
    int profileType;
    uint8_t *name;
    int name_length;
    int supportedAntennaModes[8];
    int numberOfSupportedAntennaModes;
    int antennaMode, serviceMode;
    uint8_t slotId;
    tv_mode tvMode;
    int launcher_position;
    char *launcher_logo_path, *guide_logo_path, *source_logo_path;
    int active;
    char *UUID;
} profile_data;

typedef struct { char *applicationURL; uint8_t mustBeConnected; } app_info;

typedef struct { uint8_t id; const char *name, *uuid, *logo; int antenna, mode; int installed; } profile;
/* antenna: Types.AntennaMode (3 satellite, 2 cable); mode: a Types.ServiceMode number */
static profile profiles[] = {
    { 1, "Sat Operator", "uuid-op-1", "/opt/usr/ca/op1_logo.png", 3, 5, 1 },
    { 2, "Cable Operator", "uuid-op-2", "/opt/usr/ca/op2_logo.png", 2, 6, 1 },
};
#define NPROFILES ((int)(sizeof profiles / sizeof *profiles))
static int next_source = -1;
static pthread_mutex_t lock = PTHREAD_MUTEX_INITIALIZER;

typedef int (*signal_cb)(int type, int profile, unsigned short screen, long long value, void *user);
typedef struct { int type, profile; unsigned short screen; signal_cb cb; void *user; } subscription;
static subscription subs[64];
static int nsubs;

static void emit(int type, long long value)
{
    subscription copy[64];
    pthread_mutex_lock(&lock);
    int n = nsubs;
    memcpy(copy, subs, sizeof subs);
    pthread_mutex_unlock(&lock);
    for (int i = 0; i < n; i++)
        if (copy[i].type == type) copy[i].cb(type, copy[i].profile, copy[i].screen, value, copy[i].user);
}

int ca_signal_subscribe(int type, int profile, unsigned short screen, signal_cb cb, void *user)
{
    pthread_mutex_lock(&lock);
    int ok = cb && nsubs < 64;
    if (ok) subs[nsubs++] = (subscription){ type, profile, screen, cb, user };
    pthread_mutex_unlock(&lock);
    return ok;
}

void ca_signal_unsubscribe_all(signal_cb cb)
{
    pthread_mutex_lock(&lock);
    int m = 0;
    for (int i = 0; i < nsubs; i++) if (subs[i].cb != cb) subs[m++] = subs[i];
    nsubs = m;
    pthread_mutex_unlock(&lock);
}

int ca_general_send_ask_release(void) { return 1; }

static int launched = -1;
void ca_op_app_try_launch(int type) { launched = type; }

int ca_op_app_get_info(int type, app_info *info)
{
    char url[64];
    snprintf(url, sizeof url, "https://operator.invalid/app/%d", type);
    info->applicationURL = type > 0 ? strdup(url) : NULL;
    info->mustBeConnected = type > 0;
    return type > 0;
}

void ca_op_app_release_info_mem(app_info info) { free(info.applicationURL); }

static int installed_count(void)
{
    int n = 0;
    for (int i = 0; i < NPROFILES; i++) n += profiles[i].installed;
    return n;
}

/* The first installed profile's logo. */
int ca_op_profile_get_logo(int type, char **path, char **name)
{
    *path = *name = NULL;
    for (int i = 0; i < NPROFILES; i++)
        if (profiles[i].installed) {
            *path = strdup(profiles[i].logo);
            *name = strdup(profiles[i].name);
            return 1;
        }
    return 0;
}

void ca_op_profile_release_logo_mem(char *path, char *name) { free(path); free(name); }

/* Steps to the next installed profile's source. */
int ca_op_profile_select_next_source(char **path, char **name)
{
    *path = *name = NULL;
    for (int k = 1; k <= NPROFILES; k++) {
        int i = (next_source + k) % NPROFILES;
        if (profiles[i].installed) {
            next_source = i;
            *path = strdup(profiles[i].logo);
            *name = strdup(profiles[i].name);
            return 1;
        }
    }
    return 0;
}

void ca_op_profile_release_next_source_mem(char *path, char *name) { free(path); free(name); }

int ca_op_profile_remove_profile(int antenna, int mode)
{
    int removed = 0;
    for (int i = 0; i < NPROFILES; i++)
        if (profiles[i].installed && profiles[i].antenna == antenna && profiles[i].mode == mode) {
            profiles[i].installed = 0;
            removed = 1;
        }
    if (removed) emit(0, installed_count());
    return removed;
}

int ca_op_profile_get_installed_operator_profiles_v2(profile_data **out, int *count)
{
    int n = installed_count(), k = 0;
    profile_data *arr = calloc(n ? n : 1, sizeof *arr);
    for (int i = 0; i < NPROFILES; i++) {
        if (!profiles[i].installed) continue;
        profile_data *d = &arr[k++];
        const char *s = profiles[i].name;
        int len = (int)strlen(s);
        d->name = malloc(2 * len);
        for (int j = 0; j < len; j++) { d->name[2 * j] = 0; d->name[2 * j + 1] = (uint8_t)s[j]; }
        d->name_length = len;
        d->profileId = profiles[i].id;
        d->supportedAntennaModes[0] = profiles[i].antenna;
        d->numberOfSupportedAntennaModes = 1;
        d->antennaMode = profiles[i].antenna;
        d->serviceMode = profiles[i].mode;
        d->slotId = 0;
        d->tvMode = (tv_mode){ profiles[i].antenna, profiles[i].mode };
        d->launcher_position = k;
        d->launcher_logo_path = strdup(profiles[i].logo);
        d->guide_logo_path = strdup(profiles[i].logo);
        d->source_logo_path = strdup(profiles[i].logo);
        d->active = k == 1;
        d->UUID = strdup(profiles[i].uuid);
    }
    *out = arr;
    *count = n;
    return 1;
}

void ca_op_profile_release_installed_operator_profiles_mem_v2(profile_data *arr, int count)
{
    for (int i = 0; i < count; i++) {
        free(arr[i].name); free(arr[i].launcher_logo_path); free(arr[i].guide_logo_path);
        free(arr[i].source_logo_path); free(arr[i].UUID);
    }
    free(arr);
}
