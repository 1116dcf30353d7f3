/* Stand-in for the AV output control library (libavoc), the picture and sound settings of the set:
 * each setting keeps the value last set (per display) and answers it back; a setting never set answers
 * 0. Setting the picture or sound mode raises the library's signal ("picture-mode-changed",
 * "sound-mode-changed") to the callbacks registered for it, with the new value. */
#include "standin.h"
#include <pthread.h>

enum { PICTURE_MODE, SOUND_MODE, BACKLIGHT, CONTRAST, SHARPNESS, GAME_MODE, SETTINGS };
#define DESKTOPS 4

static int values[DESKTOPS][SETTINGS];

typedef void (*avoc_callback)(void *element, int value, void *data);
struct reg { long id; char *signal; avoc_callback cb; void *data; struct reg *next; };
static struct reg *regs;
static long next_id = 1;
static pthread_mutex_t lock = PTHREAD_MUTEX_INITIALIZER;

static int *slot(int desktop, int setting)
{
    return desktop >= 0 && desktop < DESKTOPS ? &values[desktop][setting] : NULL;
}

static void raise_signal(const char *signal, int value)
{
    pthread_mutex_lock(&lock);
    struct reg *r = regs;
    pthread_mutex_unlock(&lock);
    for (; r; r = r->next)
        if (strcmp(r->signal, signal) == 0) r->cb(NULL, value, r->data);
}

static int set(int desktop, int setting, int value)
{
    int *s = slot(desktop, setting);
    if (!s) return -1;
    *s = value;
    return 0;
}

static int get(int desktop, int setting, int *value)
{
    int *s = slot(desktop, setting);
    if (!s || !value) return -1;
    *value = *s;
    return 0;
}

long avoc_register_callback_id(const char *signal, avoc_callback cb, void *data)
{
    if (!signal || !cb) return 0;
    struct reg *r = calloc(1, sizeof *r);
    r->signal = strdup(signal);
    r->cb = cb;
    r->data = data;
    pthread_mutex_lock(&lock);
    r->id = next_id++;
    r->next = regs;
    regs = r;
    pthread_mutex_unlock(&lock);
    return r->id;
}

long avoc_register_callback(const char *signal, avoc_callback cb, void *data) { return avoc_register_callback_id(signal, cb, data); }

void avoc_unregister_callback_id(long id)
{
    pthread_mutex_lock(&lock);
    for (struct reg **p = &regs; *p; p = &(*p)->next) {
        if ((*p)->id == id) {
            struct reg *r = *p;
            *p = r->next;
            free(r->signal);
            free(r);
            break;
        }
    }
    pthread_mutex_unlock(&lock);
}

int avoc_set_picture_mode(int desktop, int mode, int save_type)
{
    int ret = set(desktop, PICTURE_MODE, mode);
    if (ret == 0) raise_signal("picture-mode-changed", mode);
    return ret;
}
int avoc_get_picture_mode(int desktop, int *mode, int save_type) { return get(desktop, PICTURE_MODE, mode); }

int avoc_set_sound_mode(int mode, int save_type)
{
    int ret = set(0, SOUND_MODE, mode);
    if (ret == 0) raise_signal("sound-mode-changed", mode);
    return ret;
}
int avoc_get_sound_mode(int *mode, int save_type) { return get(0, SOUND_MODE, mode); }

int avoc_set_backlight(int desktop, int value, int save_type) { return set(desktop, BACKLIGHT, value); }
int avoc_get_backlight(int desktop, int *value, int save_type) { return get(desktop, BACKLIGHT, value); }

int avoc_set_contrast(int desktop, unsigned char value, int save_type) { return set(desktop, CONTRAST, value); }
int avoc_get_contrast(int desktop, unsigned char *value, int save_type)
{
    int v, ret = get(desktop, CONTRAST, &v);
    if (ret == 0 && value) *value = (unsigned char)v;
    return value ? ret : -1;
}

int avoc_set_sharpness(int desktop, unsigned char value, int save_type) { return set(desktop, SHARPNESS, value); }
int avoc_get_sharpness(int desktop, unsigned char *value, int save_type)
{
    int v, ret = get(desktop, SHARPNESS, &v);
    if (ret == 0 && value) *value = (unsigned char)v;
    return value ? ret : -1;
}

int avoc_set_game_mode(int desktop, int save_type, int mode) { return set(desktop, GAME_MODE, mode); }
int avoc_get_game_mode(int desktop, int save_type, int *mode) { return get(desktop, GAME_MODE, mode); }
