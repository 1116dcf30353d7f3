/* Stand-in for the device's secure storage client (/usr/lib/libsecurestorage-client.so), the functions
 * part 056 calls (Tizen.TV.Security.SecureStorage.API): the data written under a name is kept in memory
 * and read back whole under that name until it is deleted; credentials are filled from the module's
 * values; the security parameters are accepted when the certificate and signature files can be read. */
#include <stdint.h>
#include <pthread.h>
#include <unistd.h>
#include "standin.h"

#define SS_OK 0
#define SS_ERROR -1
#define SS_RV_SIGNED_CERT_ERROR -253

typedef struct { struct { uint32_t major, minor; } version; uint32_t module_id; uint64_t uuid1, uuid2; } ss_credential_s;
typedef struct entry { char *name; unsigned char *data; unsigned size; struct entry *next; } entry;

static entry *entries;
static pthread_mutex_t lock = PTHREAD_MUTEX_INITIALIZER;

static entry **find(const char *name)
{
    entry **e = &entries;
    while (*e && strcmp((*e)->name, name)) e = &(*e)->next;
    return e;
}

int ss_init_credential(ss_credential_s *creds, unsigned module_id, uint64_t a, uint64_t b, unsigned major, unsigned minor)
{
    if (!creds) return SS_ERROR;
    *creds = (ss_credential_s){ { major, minor }, module_id, a, b };
    return SS_OK;
}

int ss_write(const unsigned char *data, unsigned size, unsigned offset, const char *base, const char *name, ss_credential_s *creds, unsigned options)
{
    if (!data || !name) return SS_ERROR;
    pthread_mutex_lock(&lock);
    entry **e = find(name);
    if (!*e) *e = calloc(1, sizeof **e), (*e)->name = strdup(name);
    free((*e)->data);
    (*e)->data = malloc(size ? size : 1);
    memcpy((*e)->data, data, size);
    (*e)->size = size;
    pthread_mutex_unlock(&lock);
    return SS_OK;
}

int ss_read(unsigned char **result, unsigned *size, unsigned offset, const char *base, const char *name, ss_credential_s *creds, unsigned options)
{
    if (!name) return SS_ERROR;
    pthread_mutex_lock(&lock);
    entry *e = *find(name);
    if (e) {
        *result = malloc(e->size ? e->size : 1);
        memcpy(*result, e->data, e->size);
        *size = e->size;
    }
    pthread_mutex_unlock(&lock);
    return e ? SS_OK : SS_ERROR;
}

int ss_delete(const char *base, const char *name, ss_credential_s *creds, unsigned options)
{
    if (!name) return SS_ERROR;
    pthread_mutex_lock(&lock);
    entry **p = find(name), *e = *p;
    if (e) *p = e->next, free(e->name), free(e->data), free(e);
    pthread_mutex_unlock(&lock);
    return e ? SS_OK : SS_ERROR;
}

int ss_free_buffer(unsigned char *buffer) { free(buffer); return SS_OK; }

int ss_set_security_param(const char *certfile, const char *signfile, ss_credential_s *creds)
{
    return certfile && signfile && access(certfile, R_OK) == 0 && access(signfile, R_OK) == 0 ? SS_OK : SS_RV_SIGNED_CERT_ERROR;
}

int ss_validate(const char *base, const char *name, ss_credential_s *creds, unsigned options)
{
    if (!name) return SS_ERROR;
    pthread_mutex_lock(&lock);
    int found = *find(name) != NULL;
    pthread_mutex_unlock(&lock);
    return found ? SS_OK : SS_ERROR;
}
