/* Stand-in for the TV's content database library (libcontent-db-api), used by 062 ContentDBAPI: the preview
 * metadata (a JSON text) of each package kept in memory. A set stores the text for the package; a get returns
 * a malloc'ed copy of it (NULL when none was set), which the caller hands back to finalize_json_bytes. */
#include "standin.h"
#include <pthread.h>
#include <stdbool.h>

struct entry { char *pkg; char *json; struct entry *next; };
static struct entry *entries;
static pthread_mutex_t lock = PTHREAD_MUTEX_INITIALIZER;

char *get_preview_metadata(const char *pkg)
{
    char *r = NULL;
    pthread_mutex_lock(&lock);
    for (struct entry *e = entries; e && pkg; e = e->next)
        if (strcmp(e->pkg, pkg) == 0) { r = standin_strdup(e->json); break; }
    pthread_mutex_unlock(&lock);
    return r;
}

bool finalize_json_bytes(char *json)
{
    free(json);
    return true;
}

bool set_preview_metadata(const char *json, const char *pkg)
{
    if (!json || !pkg) return false;
    pthread_mutex_lock(&lock);
    struct entry *e = entries;
    while (e && strcmp(e->pkg, pkg) != 0) e = e->next;
    if (!e) { e = calloc(1, sizeof *e); e->pkg = strdup(pkg); e->next = entries; entries = e; }
    else free(e->json);
    e->json = strdup(json);
    pthread_mutex_unlock(&lock);
    return true;
}
