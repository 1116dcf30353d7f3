/* Stand-in for the TV's native menu helper libmenu-util.so.0.1.0 (the CSharp* functions the settings menu,
 * part 033, calls through Tizen.TV.App.Menu.Interop.SettingsCSharpAPI): sound output speakers, Q-Symphony,
 * picture position and zoom, the video player refresh flag, time format, AirPlay launch, the slider update flag.
 * Values set are the values read back; actions return success. */
#include <stdio.h>
#include <pthread.h>
#include "standin.h"

typedef int BOOL; /* the managed side marshals bool as a 4-byte BOOL */

static pthread_mutex_t lock = PTHREAD_MUTEX_INITIALIZER;

/* Speakers: type, name, icons; the selected one is marked. */
static const struct { int type; const char *name; } speakers[] = {
    { 0, "TV Speaker" },
    { 1, "Optical" },
    { 2, "Bluetooth Speaker List" },
};
#define SPEAKER_COUNT (int)(sizeof speakers / sizeof speakers[0])
static int selected_speaker;

/* Picture position (vertical, horizontal) and zoom (vertical, horizontal), for TV and media (MM) separately. */
typedef struct { int pos_v, pos_h, zoom_v, zoom_h; } pos_zoom;
static pos_zoom tv_pz, mm_pz;
static int need_refresh, update_slider;

#define POS_LIMIT 20
#define ZOOM_LIMIT 20

static int clamp(int v, int limit) { return v < -limit ? -limit : v > limit ? limit : v; }

/* Moves or zooms by the direction of POSTION_AND_ZOOM_HANDLE_DIRECTION (down, up, left, right, zoom v out/in,
 * zoom h out/in, zoom all out/in). */
static BOOL adjust(pos_zoom *pz, int direction)
{
    pthread_mutex_lock(&lock);
    switch (direction) {
    case 0: pz->pos_v = clamp(pz->pos_v + 1, POS_LIMIT); break;
    case 1: pz->pos_v = clamp(pz->pos_v - 1, POS_LIMIT); break;
    case 2: pz->pos_h = clamp(pz->pos_h - 1, POS_LIMIT); break;
    case 3: pz->pos_h = clamp(pz->pos_h + 1, POS_LIMIT); break;
    case 4: pz->zoom_v = clamp(pz->zoom_v + 1, ZOOM_LIMIT); break;
    case 5: pz->zoom_v = clamp(pz->zoom_v - 1, ZOOM_LIMIT); break;
    case 6: pz->zoom_h = clamp(pz->zoom_h + 1, ZOOM_LIMIT); break;
    case 7: pz->zoom_h = clamp(pz->zoom_h - 1, ZOOM_LIMIT); break;
    case 8: pz->zoom_v = clamp(pz->zoom_v + 1, ZOOM_LIMIT); pz->zoom_h = clamp(pz->zoom_h + 1, ZOOM_LIMIT); break;
    case 9: pz->zoom_v = clamp(pz->zoom_v - 1, ZOOM_LIMIT); pz->zoom_h = clamp(pz->zoom_h - 1, ZOOM_LIMIT); break;
    default: pthread_mutex_unlock(&lock); return 0;
    }
    pthread_mutex_unlock(&lock);
    return 1;
}

static char *format(const pos_zoom *pz)
{
    char buf[64];
    snprintf(buf, sizeof buf, "%d,%d,%d,%d", pz->pos_v, pz->pos_h, pz->zoom_v, pz->zoom_h);
    return standin_strdup(buf);
}

BOOL CSharpSetSpeakerSelection(int value)
{
    if (value < 0 || value >= SPEAKER_COUNT) return 0;
    selected_speaker = value;
    return 1;
}

/* "type[##]name[##]unfocused icon[##]icon[##]True|False" records joined by "[@@]". */
char *CSharpGetSpeakerList(void)
{
    char buf[1024] = "";
    for (int i = 0; i < SPEAKER_COUNT; i++) {
        char rec[256];
        snprintf(rec, sizeof rec, "%s%d[##]%s[##][##][##]%s", i ? "[@@]" : "", speakers[i].type, speakers[i].name,
                 i == selected_speaker ? "True" : "False");
        strncat(buf, rec, sizeof buf - strlen(buf) - 1);
    }
    return standin_strdup(buf);
}

BOOL CSharpUpdateSpeaker(int type) { return CSharpSetSpeakerSelection(type); }
char *CSharpQSymButtonDisplayName(void) { return standin_strdup("Q-Symphony"); }
BOOL CSharpQSymButtonVisible(void) { return 0; }
char *CSharpGetQSymphonyDeviceInfo(void) { return standin_strdup(""); }
char *CSharpGetPositionAndZoomInfo(void) { return format(&tv_pz); }
char *CSharpGetPositionAndZoomMMInfo(void) { return format(&mm_pz); }
BOOL CSharpAdjustPositionAndZoomHandle(int direction, int win_v, int win_h) { return adjust(&tv_pz, direction); }
BOOL CSharpAdjustPositionAndZoomMMHandle(int direction) { return adjust(&mm_pz, direction); }

BOOL CSharpResetPositionAndZoom(void)
{
    pos_zoom zero = { 0, 0, 0, 0 };
    tv_pz = zero;
    return 1;
}

BOOL CSharpResetPositionAndZoomMM(void)
{
    pos_zoom zero = { 0, 0, 0, 0 };
    mm_pz = zero;
    return 1;
}

void CSharpSetNeedRefreshVideoPlayer(BOOL refresh) { need_refresh = refresh; }
void CSharpFreshSpeakerType(void) { }
void CSharpFreshSpeakerList(void) { }
/* 0: 12-hour, 1: 24-hour. */
int CSharpGetTimeFormatType(void) { return 0; }
void CSharpLaunchAirPlay(void) { printf("launch airplay\n"); fflush(stdout); }
/* 0: the TV picture's position and zoom, 1: the media player's (MM). */
int CSharpGetPositionAndZoomType(void) { return 0; }
void CSharpSetUpdateSlider(BOOL update) { update_slider = update; }
BOOL CSharpGetUpdateSlider(void) { return update_slider; }
