/* Stand-in for the AV output control library (libavoc), the picture and sound settings of the set:
 * each setting keeps the value last set (per display) and answers it back; a setting never set answers
 * 0, but the picture mode starts as Standard (65537), the sound mode as Standard (1), the audio format as
 * Auto (8), the balance at the centre (10 of 0..20) and each equalizer band flat (50 of 0..100). Setting the
 * picture mode, sound mode, game mode, AI illumination, AI audio scene or screen scale raises the
 * library's signal ("picture-mode-changed", "sound-mode-changed", "game-item-changed",
 * "ai-illumination-changed", "ai-audio-scene-based-changed", "screen-scale-changed") to the callbacks
 * registered for it, with the new value. Checks answer every mode as available (1 = enabled for a colour tone
 * or a sound mode; a picture-mode group check: every mode but those of the multiview, HDR and PC groups); the
 * set's HDR, graphic card and ezcal state read 0 (none/off). */
#include "standin.h"
#include <pthread.h>

enum { PICTURE_MODE, SOUND_MODE, BACKLIGHT, CONTRAST, SHARPNESS, GAME_MODE, GAME_BOOST, COLOR_TONE, COLOR_SPACE,
       DYNAMIC_CONTRAST, AUTO_MOTION, ENERGY_SAVING, COLOR_STRENGTH, COLOR_TINT, BALANCE, EQ7 /* 7 bands */,
       AI_ILLUMINATION = EQ7 + 7, AI_AUDIO_SCENE, PANEL_MUTE, NEW_HOME, FOCUS_MODE, SCALE, AUDIO_FORMAT, SETTINGS };
#define DESKTOPS 4

static int values[DESKTOPS][SETTINGS];

#define PICTURE_MODE_STANDARD 65537
#define SOUND_MODE_STANDARD 1
#define AUDIO_FORMAT_AUTO 8
#define BALANCE_CENTRE 10
#define EQ_BAND_FLAT 50

__attribute__((constructor)) static void defaults(void)
{
    for (int d = 0; d < DESKTOPS; d++) values[d][PICTURE_MODE] = PICTURE_MODE_STANDARD;
    values[0][SOUND_MODE] = SOUND_MODE_STANDARD;
    values[0][AUDIO_FORMAT] = AUDIO_FORMAT_AUTO;
    values[0][BALANCE] = BALANCE_CENTRE;
    for (int b = 0; b < 7; b++) values[0][EQ7 + b] = EQ_BAND_FLAT;
}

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

int avoc_set_game_mode(int desktop, int save_type, int mode)
{
    int ret = set(desktop, GAME_MODE, mode);
    if (ret == 0) raise_signal("game-item-changed", mode);
    return ret;
}
int avoc_get_game_mode(int desktop, int save_type, int *mode) { return get(desktop, GAME_MODE, mode); }

/* A setting of the main display only, with its getter. */
#define BYTE_SETTING(name, SLOT) \
    int avoc_set_##name(int desktop, unsigned char value, int save_type) { return set(desktop, SLOT, value); } \
    int avoc_get_##name(int desktop, unsigned char *value, int save_type) \
    { int v, ret = get(desktop, SLOT, &v); if (ret == 0 && value) *value = (unsigned char)v; return value ? ret : -1; }
BYTE_SETTING(color_strength, COLOR_STRENGTH)
BYTE_SETTING(color_tint, COLOR_TINT)

int avoc_set_game_boost(int on_off, int save_type) { return set(0, GAME_BOOST, on_off); }
int avoc_get_game_boost(int *on_off) { return get(0, GAME_BOOST, on_off); }

int avoc_set_color_tone_mode(int desktop, int mode, int save_type) { return set(desktop, COLOR_TONE, mode); }
int avoc_get_color_tone_mode(int desktop, int *mode, int save_type) { return get(desktop, COLOR_TONE, mode); }
int avoc_check_color_tone_mode(int desktop, int mode) { return 1; }
int avoc_set_color_space(int desktop, int space, int save_type) { return set(desktop, COLOR_SPACE, space); }
int avoc_get_color_space(int desktop, int *space, int save_type) { return get(desktop, COLOR_SPACE, space); }
int avoc_set_dynamic_contrast(int desktop, int value, int save_type) { return set(desktop, DYNAMIC_CONTRAST, value); }
int avoc_get_dynamic_contrast(int desktop, int *value, int save_type) { return get(desktop, DYNAMIC_CONTRAST, value); }
int avoc_set_auto_motion_plus(int desktop, int value, int save_type) { return set(desktop, AUTO_MOTION, value); }
int avoc_get_auto_motion_plus(int desktop, int *value, int save_type) { return get(desktop, AUTO_MOTION, value); }
int avoc_set_energy_saving(int desktop, int save_type, int value) { return set(desktop, ENERGY_SAVING, value); }
int avoc_get_energy_saving(int desktop, int save_type, int *value) { return get(desktop, ENERGY_SAVING, value); }

int avoc_set_balance(unsigned int value, int save_type) { return set(0, BALANCE, (int)value); }
int avoc_get_balance(unsigned int *value, int save_type) { return get(0, BALANCE, (int *)value); }
int avoc_set_7band_equalizer(int band, unsigned int value, int save_type)
{
    return band >= 0 && band < 7 ? set(0, EQ7 + band, (int)value) : -1;
}
int avoc_get_7band_equalizer(int band, unsigned int *value, int save_type)
{
    return band >= 0 && band < 7 ? get(0, EQ7 + band, (int *)value) : -1;
}

int avoc_set_ai_illumination(int status, int save_type)
{
    int ret = set(0, AI_ILLUMINATION, status);
    if (ret == 0) raise_signal("ai-illumination-changed", status);
    return ret;
}
int avoc_get_ai_illumination(int *status) { return get(0, AI_ILLUMINATION, status); }
int avoc_set_ai_audio_scene_based(int on_off, int save_type)
{
    int ret = set(0, AI_AUDIO_SCENE, on_off);
    if (ret == 0) raise_signal("ai-audio-scene-based-changed", on_off);
    return ret;
}
int avoc_get_ai_audio_scene_based(int *on_off) { return get(0, AI_AUDIO_SCENE, on_off); }

int avoc_set_panel_mute(int on_off) { return set(0, PANEL_MUTE, on_off); }
int avoc_get_panel_mute_case_status(int *on_off) { return get(0, PANEL_MUTE, on_off); }
int avoc_set_new_home(int value) { return set(0, NEW_HOME, value); }
int avoc_set_focus_mode(int mode) { return set(0, FOCUS_MODE, mode); }
int avoc_set_scale(int size)
{
    int ret = set(0, SCALE, size);
    if (ret == 0) raise_signal("screen-scale-changed", size);
    return ret;
}
int avoc_get_scale(int *size) { return get(0, SCALE, size); }
int avoc_exit_osd(void) { return 0; }

int avoc_check_sound_mode_by_mode(int mode) { return 1; }
int avoc_check_picture_mode_by_mode(int desktop, int mode) { return 0; }
int avoc_check_picture_mode_by_group(int desktop, const int *modes, int *visibility, int n)
{
    if (n < 0 || (n && (!modes || !visibility))) return -1;
    /* the set shows a plain SDR picture, not in multiview or PC mode: the modes of the multiview/retail (5), HDR (6)
     * and PC (7) groups (mode = group * 65536 + n) are hidden, the others shown */
    for (int i = 0; i < n; i++) visibility[i] = modes[i] >> 16 < 5 || modes[i] >> 16 > 7;
    return 0;
}
int avoc_get_ezcal_status_by_pmode_group(const int *modes, int *ezcal, int n)
{
    if (n < 0 || (n && (!modes || !ezcal))) return -1;
    for (int i = 0; i < n; i++) ezcal[i] = 0;
    return 0;
}
static int read_zero(int *v) { if (!v) return -1; *v = 0; return 0; }
int avoc_get_hdr_status(int *on_off) { return read_zero(on_off); }
int avoc_get_hdr_type(int *type) { return read_zero(type); }
int avoc_get_graphic_card_type(int *type) { return read_zero(type); }

/* The digital audio output format: every format is available (0 = OK), the one set is the one read. */
int avoc_check_audio_format(int format) { return 0; }
int avoc_set_audio_format(int format) { return set(0, AUDIO_FORMAT, format); }
int avoc_get_audio_format(int *format) { return get(0, AUDIO_FORMAT, format); }
