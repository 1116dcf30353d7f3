/* Stand-in for the sign-language avatar service's library (libsignlanguage-api): the avatar's model,
 * visibility, activity and window are kept here; the model catalogue is a fixed list, and downloading a
 * model marks it downloaded (update events STARTED then COMPLETED, or FAILED for an unknown id). Saying
 * text needs an active avatar (else ERROR_CLIENT_NO_MENU_ACTIVE). Completion callbacks run before the
 * call returns. */
#include "standin.h"
#include <stdint.h>

#define SL_SUCCESS 0
#define SL_ERROR_CLIENT -1
#define SL_ERROR_CLIENT_NO_MENU_ACTIVE -13
#define EVT_STARTED 0
#define EVT_COMPLETED 1
#define EVT_FAILED 2
#define TYPE_MODELS 1

typedef void (*async_cb)(int code, void *user_data);
typedef void (*update_cb)(unsigned evt, unsigned type, void *user_data);

struct model { unsigned id; unsigned downloaded; const char *name; const char *image_name; };
static struct model models[] = {
    { 1, 1, "Anna", "avatar_anna.png" },
    { 2, 0, "Ben", "avatar_ben.png" },
};
#define MODEL_COUNT ((int)(sizeof(models) / sizeof(models[0])))

static unsigned model_id;
static int model_set;
static int visible;
static unsigned active;
static unsigned position = 4; /* CENTER */
static unsigned size = 1;     /* NORMAL */
static char *preview_image;
static char *last_said;

#define MAX_CB 16
static struct { update_cb cb; void *user_data; intptr_t id; } update_cbs[MAX_CB];
static intptr_t next_cb_id = 1;

static void done(async_cb cb, void *user_data, int code) { if (cb) cb(code, user_data); }

int signlanguage_preview_set_image(const char *image, async_cb cb, void *user_data)
{
    free(preview_image);
    preview_image = standin_strdup(image);
    done(cb, user_data, SL_SUCCESS);
    return SL_SUCCESS;
}

int signlanguage_style_set_model_id(unsigned id) { model_id = id; model_set = 1; return SL_SUCCESS; }
int signlanguage_style_get_model_id(unsigned *id) { if (!id) return SL_ERROR_CLIENT; if (model_set) *id = model_id; return SL_SUCCESS; }
int signlanguage_style_sync_set_visible(int v) { visible = v; return SL_SUCCESS; }
int signlanguage_style_get_visible(int *v) { if (!v) return SL_ERROR_CLIENT; *v = visible; return SL_SUCCESS; }

int signlanguage_style_async_set_visible(int v, async_cb cb, void *user_data)
{
    visible = v;
    done(cb, user_data, SL_SUCCESS);
    return SL_SUCCESS;
}

int signlanguage_async_set_active(unsigned status, async_cb cb, void *user_data)
{
    active = status;
    done(cb, user_data, SL_SUCCESS);
    return SL_SUCCESS;
}

int signlanguage_style_set_window_params(unsigned pos, unsigned sz, async_cb cb, void *user_data)
{
    position = pos;
    size = sz;
    done(cb, user_data, SL_SUCCESS);
    return SL_SUCCESS;
}

int signlanguage_style_get_window_params(unsigned *pos, unsigned *sz)
{
    if (!pos || !sz) return SL_ERROR_CLIENT;
    *pos = position;
    *sz = size;
    return SL_SUCCESS;
}

/* The iterator is the index of the next model. */
int signlanguage_resource_acquire_models_iterator(int **iterator, int *count)
{
    if (!iterator || !count) return SL_ERROR_CLIENT;
    *iterator = calloc(1, sizeof(int));
    *count = MODEL_COUNT;
    return SL_SUCCESS;
}

int signlanguage_resource_get_next_model(int *iterator, struct model *out)
{
    if (!iterator || !out || *iterator >= MODEL_COUNT) return SL_ERROR_CLIENT;
    *out = models[(*iterator)++];
    return SL_SUCCESS;
}

int signlanguage_resource_release_models_iterator(int *iterator) { free(iterator); return SL_SUCCESS; }

int signlanguage_resource_register_update_event_callback(update_cb cb, void *user_data, intptr_t *id)
{
    if (!cb || !id) return SL_ERROR_CLIENT;
    for (int i = 0; i < MAX_CB; i++) {
        if (!update_cbs[i].cb) {
            update_cbs[i].cb = cb;
            update_cbs[i].user_data = user_data;
            update_cbs[i].id = *id = next_cb_id++;
            return SL_SUCCESS;
        }
    }
    return SL_ERROR_CLIENT;
}

int signlanguage_resource_unregister_update_event_callback(intptr_t id)
{
    for (int i = 0; i < MAX_CB; i++)
        if (update_cbs[i].cb && update_cbs[i].id == id) { update_cbs[i].cb = NULL; return SL_SUCCESS; }
    return SL_ERROR_CLIENT;
}

static struct model *find_model(unsigned id)
{
    for (int i = 0; i < MODEL_COUNT; i++) if (models[i].id == id) return &models[i];
    return NULL;
}

/* Sends one event to every registered callback; a callback may unregister itself meanwhile. */
static void notify(unsigned evt)
{
    for (int i = 0; i < MAX_CB; i++) {
        update_cb cb = update_cbs[i].cb;
        if (cb) cb(evt, TYPE_MODELS, update_cbs[i].user_data);
    }
}

int signlanguage_resource_download_model_sync(unsigned id)
{
    struct model *m = find_model(id);
    if (!m) return SL_ERROR_CLIENT;
    m->downloaded = 1;
    return SL_SUCCESS;
}

int signlanguage_resource_download_model_async(unsigned id)
{
    struct model *m = find_model(id);
    notify(EVT_STARTED);
    if (!m) { notify(EVT_FAILED); return SL_ERROR_CLIENT; }
    m->downloaded = 1;
    notify(EVT_COMPLETED);
    return SL_SUCCESS;
}

int signlanguage_talk_async_abort(async_cb cb, void *user_data)
{
    done(cb, user_data, SL_SUCCESS);
    return SL_SUCCESS;
}

int signlanguage_async_say(const char *text, int delay_ms, async_cb cb, void *user_data)
{
    if (!active) { done(cb, user_data, SL_ERROR_CLIENT_NO_MENU_ACTIVE); return SL_ERROR_CLIENT_NO_MENU_ACTIVE; }
    free(last_said);
    last_said = standin_strdup(text);
    done(cb, user_data, SL_SUCCESS);
    return SL_SUCCESS;
}
