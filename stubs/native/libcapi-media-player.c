/* Stand-in for the media player C API (libcapi-media-player), as the setup wizard's background music uses it:
 * a player keeps its uri, volume and looping; prepare needs a uri (IDLE -> READY), start plays (PLAYING), stop
 * returns to READY, unprepare to IDLE; nothing is heard. Errors: -22 invalid parameter, -38 invalid state. */
#include "standin.h"

enum { NONE, IDLE, READY, PLAYING, PAUSED };

struct player {
    int state;
    char *uri;
    float left, right;
    int looping;
};

int player_create(void **out)
{
    if (!out) return -22;
    struct player *p = calloc(1, sizeof *p);
    p->state = IDLE;
    p->left = p->right = 1.0f;
    *out = p;
    return 0;
}

int player_set_uri(void *h, const char *uri)
{
    struct player *p = h;
    if (!p || !uri) return -22;
    if (p->state != IDLE) return -38;
    free(p->uri);
    p->uri = strdup(uri);
    return 0;
}

int player_set_volume(void *h, float left, float right)
{
    struct player *p = h;
    if (!p || left < 0 || right < 0) return -22;
    p->left = left;
    p->right = right;
    return 0;
}

int player_set_looping(void *h, int looping)
{
    struct player *p = h;
    if (!p) return -22;
    p->looping = looping != 0;
    return 0;
}

int player_prepare(void *h)
{
    struct player *p = h;
    if (!p) return -22;
    if (p->state != IDLE || !p->uri || !p->uri[0]) return -38;
    p->state = READY;
    return 0;
}

int player_start(void *h)
{
    struct player *p = h;
    if (!p) return -22;
    if (p->state != READY && p->state != PAUSED && p->state != PLAYING) return -38;
    p->state = PLAYING;
    return 0;
}

int player_stop(void *h)
{
    struct player *p = h;
    if (!p) return -22;
    if (p->state != PLAYING && p->state != PAUSED) return -38;
    p->state = READY;
    return 0;
}

int player_unprepare(void *h)
{
    struct player *p = h;
    if (!p) return -22;
    p->state = IDLE;
    return 0;
}

int player_destroy(void *h)
{
    struct player *p = h;
    if (!p) return -22;
    free(p->uri);
    free(p);
    return 0;
}

int player_get_state(void *h, int *state)
{
    struct player *p = h;
    if (!p || !state) return -22;
    *state = p->state;
    return 0;
}
