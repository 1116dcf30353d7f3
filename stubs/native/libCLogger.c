/* Stand-in for the event logging client (libCLogger): an event (service, event, category,
 * description) is written as one line to standard error and handed to every verification callback.
 * The synchronous call returns the result; the asynchronous call logs the event on a worker thread
 * and, after the service's round trip (100 ms here), reports the result to the client's callback,
 * unless that callback was unregistered meanwhile.
 * Results are the logger's codes: 1 success, -1 invalid argument (no service or event name). */
#include <pthread.h>
#include <stdio.h>
#include <unistd.h>
#include "standin.h"

#define LOGGER_SUCCESS 1
#define LOGGER_INVALID_ARGUMENT -1
#define MAX_CALLBACKS 64

typedef void (*client_cb)(int error_code, void *user_data);
typedef void (*verification_cb)(const char *service, const char *event, const char *category, const char *description);

static pthread_mutex_t lock = PTHREAD_MUTEX_INITIALIZER;
static verification_cb verifiers[MAX_CALLBACKS];
static int nverifiers;
static client_cb clients[MAX_CALLBACKS];
static int nclients;

static int remove_ptr(void **list, int *n, void *p)
{
    for (int i = 0; i < *n; i++)
        if (list[i] == p) { list[i] = list[--*n]; return 1; }
    return 0;
}

static int has_ptr(void **list, int n, void *p)
{
    for (int i = 0; i < n; i++)
        if (list[i] == p) return 1;
    return 0;
}

int AddEventLogSync(const char *service, const char *event, const char *category, const char *description)
{
    if (!service || !*service || !event || !*event) return LOGGER_INVALID_ARGUMENT;
    fprintf(stderr, "EVENT service=%s event=%s category=%s description=%s\n",
            service, event, category ? category : "", description ? description : "");
    pthread_mutex_lock(&lock);
    verification_cb copy[MAX_CALLBACKS];
    int n = nverifiers;
    memcpy(copy, verifiers, sizeof(copy[0]) * n);
    pthread_mutex_unlock(&lock);
    for (int i = 0; i < n; i++)
        copy[i](service, event, category ? category : "", description ? description : "");
    return LOGGER_SUCCESS;
}

struct pending { char *s, *e, *c, *d; client_cb cb; void *user; };

static void *worker(void *arg)
{
    struct pending *p = arg;
    int ret = AddEventLogSync(p->s, p->e, p->c, p->d);
    usleep(100 * 1000);
    pthread_mutex_lock(&lock);
    int registered = p->cb && has_ptr((void **)clients, nclients, (void *)p->cb);
    pthread_mutex_unlock(&lock);
    if (registered) p->cb(ret, p->user);
    free(p->s); free(p->e); free(p->c); free(p->d); free(p);
    return NULL;
}

void AddEventLogAsync(const char *service, const char *event, const char *category, const char *description,
                      client_cb cb, void *user_data)
{
    struct pending *p = calloc(1, sizeof *p);
    p->s = standin_strdup(service); p->e = standin_strdup(event);
    p->c = standin_strdup(category); p->d = standin_strdup(description);
    p->cb = cb; p->user = user_data;
    pthread_mutex_lock(&lock);
    if (cb && !has_ptr((void **)clients, nclients, (void *)cb) && nclients < MAX_CALLBACKS) clients[nclients++] = cb;
    pthread_mutex_unlock(&lock);
    pthread_t t;
    if (pthread_create(&t, NULL, worker, p) == 0) pthread_detach(t);
    else worker(p);
}

void UnregisterClientCallback(client_cb cb)
{
    pthread_mutex_lock(&lock);
    remove_ptr((void **)clients, &nclients, (void *)cb);
    pthread_mutex_unlock(&lock);
}

void AddVerificationCallback(verification_cb cb)
{
    pthread_mutex_lock(&lock);
    if (cb && !has_ptr((void **)verifiers, nverifiers, (void *)cb) && nverifiers < MAX_CALLBACKS) verifiers[nverifiers++] = cb;
    pthread_mutex_unlock(&lock);
}

void RemoveVerificationCallback(verification_cb cb)
{
    pthread_mutex_lock(&lock);
    remove_ptr((void **)verifiers, &nverifiers, (void *)cb);
    pthread_mutex_unlock(&lock);
}
