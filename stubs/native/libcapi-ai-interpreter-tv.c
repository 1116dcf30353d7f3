/* Stand-in for the AI subtitle interpretation service client (libcapi-ai-interpreter-tv). Languages:
 * 1 English, 2 Korean, 3 Spanish. Initialize tells the event callback INITIALIZED; Prepare with two
 * different known languages tells the UI-control callback PREPARE then READY and the event callback
 * PREPARED then READY, else the event PREPARE_ERROR_LANGUAGE_NOTSUPPORTED and false. Once prepared,
 * Interpret answers the text tagged with its languages ("[en>ko] text"), and a fed data stream is
 * interpreted the same way and handed to the UI-data callback. SetLanguage changes the pair and tells
 * LANGAUGE_CHNAGED. Without Initialize or Prepare the calls fail (false, or NULL text). */
#include "standin.h"
#include <stdio.h>

enum { EV_INITIALIZED = 1, EV_PREPARED = 2, EV_PREPARE_ERROR_LANGUAGE_NOTSUPPORTED = 4, EV_READY = 6, EV_LANGUAGE_CHANGED = 8 };
enum { UI_PREPARE = 4, UI_READY = 5 };

typedef void (*event_cb)(int event, void *data);
typedef void (*ui_control_cb)(int event, const char *message, void *data);
typedef struct { int name; void *data; int length; } ui_data_stream;
typedef void (*ui_data_cb)(ui_data_stream stream, void *data);
typedef struct { int type; int channel_id; int start_time; int end_time; const char *data; int length; } data_stream;

static const char *names[] = { "none", "en", "ko", "es" };
static int initialized, prepared, mode, from, to, source;
static event_cb on_event; static void *event_data;
static ui_control_cb on_ui_control; static void *ui_control_data;
static ui_data_cb on_ui_data; static void *ui_data_data;

static int known(int lang) { return lang >= 1 && lang <= 3; }
static void tell(int event) { if (on_event) on_event(event, event_data); }

static char *interpret(const char *text)
{
    size_t n = strlen(text) + 16;
    char *out = malloc(n);
    snprintf(out, n, "[%s>%s] %s", names[from], names[to], text);
    return out;
}

int AIS_Initialize(void) { initialized = 1; tell(EV_INITIALIZED); return 1; }
int AIS_Finalize(void) { int was = initialized; initialized = prepared = 0; return was; }

int AIS_RegisterEventCallback(event_cb cb, void *data) { on_event = cb; event_data = data; return cb != NULL; }
int AIS_RegisterUIControlEventCallback(ui_control_cb cb, void *data) { on_ui_control = cb; ui_control_data = data; return cb != NULL; }
int AIS_RegisterUIDataEventCallback(ui_data_cb cb, void *data) { on_ui_data = cb; ui_data_data = data; return cb != NULL; }

int AIS_Prepare(int mode_type, int from_lang, int to_lang)
{
    if (!initialized) return 0;
    if (!known(from_lang) || !known(to_lang) || from_lang == to_lang) {
        tell(EV_PREPARE_ERROR_LANGUAGE_NOTSUPPORTED);
        return 0;
    }
    mode = mode_type; from = from_lang; to = to_lang; prepared = 1;
    if (on_ui_control) on_ui_control(UI_PREPARE, "prepare", ui_control_data);
    tell(EV_PREPARED);
    if (on_ui_control) on_ui_control(UI_READY, "ready", ui_control_data);
    tell(EV_READY);
    return 1;
}

int AIS_Unprepare(void) { int was = prepared; prepared = 0; return was; }
int AIS_SetSource(int src) { if (!initialized) return 0; source = src; return 1; }

int AIS_DataFeed(data_stream stream)
{
    if (!prepared || !stream.data) return 0;
    char *text = interpret(stream.data);
    if (on_ui_data) {
        ui_data_stream out = { stream.type, text, (int)strlen(text) };
        on_ui_data(out, ui_data_data);
    }
    free(text);
    return 1;
}

char *AIS_Interpret(const char *text) { return prepared && text ? interpret(text) : NULL; }

int AIS_SetLanguage(int from_lang, int to_lang)
{
    if (!prepared || !known(from_lang) || !known(to_lang) || from_lang == to_lang) return 0;
    from = from_lang; to = to_lang;
    tell(EV_LANGUAGE_CHANGED);
    return 1;
}

int AIS_GetServiceInfo(char **info)
{
    if (!info || !initialized) return 0;
    char buf[128];
    snprintf(buf, sizeof buf, "mode=%d from=%s to=%s source=%d prepared=%d", mode, names[from], names[to], source, prepared);
    *info = strdup(buf);
    return 1;
}
