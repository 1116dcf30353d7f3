/* Stand-in for the TV service client library libtvs-api.so: the message buffers every call of the
 * C# client (Tizen.TV.Broadcast.TVService) is written into and read from, and the service-name and
 * terminated queries. Service names come from the channel database of libtvs-api-lite.so (the
 * stand-in of the TV service). */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <limits.h>
#include <stdio.h>
#include "standin.h"
#include "tvs-standin.h"

void *TCMessageBuffer_Create(void) { return calloc(1, sizeof(tvs_buffer)); }

void TCMessageBuffer_Destroy(void *h)
{
    tvs_buffer *b = h;
    if (!b) return;
    free(b->data);
    free(b);
}

int TCMessageBuffer_PushConcatenated(void *h, uint32_t size, const unsigned char *data)
{
    if (!h) return 0;
    tvs_buf_put(h, data, size);
    return 1;
}

int TCMessageBuffer_WriteConcatenated(void *h, uint32_t size, const unsigned char *data, int32_t offset)
{
    tvs_buffer *b = h;
    if (!b || offset < 0 || (uint32_t)offset > b->size) return 0;
    uint32_t keep = b->size;
    b->size = (uint32_t)offset;
    tvs_buf_put(b, data, size);
    if (b->size < keep) b->size = keep;
    return 1;
}

void TCMessageBuffer_ReadConcatenated(void *h, uint32_t size, unsigned char *data, uint32_t offset)
{
    tvs_buffer *b = h;
    if (!b || offset >= b->size) return;
    if (size > b->size - offset) size = b->size - offset;
    memcpy(data, b->data + offset, size);
}

uint32_t TCMessageBuffer_GetFullBufferSize(void *h) { return h ? ((tvs_buffer *)h)->size : 0; }

uint32_t TCMessageBuffer_Print(void *h)
{
    tvs_buffer *b = h;
    if (!b) return 0;
    for (uint32_t i = 0; i < b->size; i++) fprintf(stderr, "%02X%s", b->data[i], (i % 32 == 31) ? "\n" : " ");
    fprintf(stderr, "\n");
    return b->size;
}

/* The TV service (libtvs-api-lite.so beside this library) answers the name queries. */
static void *lite(const char *name)
{
    static void *handle;
    if (!handle) {
        Dl_info info;
        char path[PATH_MAX];
        if (!dladdr((void *)lite, &info) || !info.dli_fname) return NULL;
        snprintf(path, sizeof path, "%s", info.dli_fname);
        char *slash = strrchr(path, '/');
        snprintf(slash ? slash + 1 : path, sizeof path - (slash ? (size_t)(slash + 1 - path) : 0), "libtvs-api-lite.so");
        handle = dlopen(path, RTLD_NOW);
        if (!handle) return NULL;
    }
    return dlsym(handle, name);
}

void TCServiceUtility_IsTvsTerminated(int *terminated) { *terminated = 0; }

/* Writes the name as UTF-16BE into data; *size is the buffer size in bytes on entry and the
 * name's length in characters on return. */
static int put_name(const char *name, uint32_t *size, unsigned char *data)
{
    uint32_t cap = *size / 2, n = 0;
    for (const unsigned char *s = (const unsigned char *)name; *s && n < cap;) {
        uint32_t c = *s++;
        if (c >= 0xC0) {
            int more = c >= 0xF0 ? 3 : c >= 0xE0 ? 2 : 1;
            c &= 0x3F >> more;
            while (more-- && (*s & 0xC0) == 0x80) c = (c << 6) | (*s++ & 0x3F);
        }
        if (c > 0xFFFF) c = '?';
        data[2 * n] = (unsigned char)(c >> 8);
        data[2 * n + 1] = (unsigned char)c;
        n++;
    }
    *size = n;
    return 1;
}

int TCServiceDataUtility_GetServiceName(uint64_t serviceId, uint32_t *size, unsigned char *data, int remembered)
{
    const char *(*name_of)(uint64_t) = (const char *(*)(uint64_t))lite("tvs_standin_service_name");
    const char *name = name_of ? name_of(serviceId) : NULL;
    if (!name) { *size = 0; return 0; }
    return put_name(name, size, data);
}

/* The input is a list holding one serialized service record; its name field (tag 9) is used. */
int TCServiceDataUtility_GetMultilanguageServiceName(void *input, uint32_t *size, unsigned char *data, int preferLang)
{
    tvs_buffer *b = input;
    tvs_node list, rec, field;
    uint32_t pos = 0, end = b ? b->size : 0;
    if (!b || !tvs_next(b->data, &pos, end, &list)) { *size = 0; return 0; }
    uint32_t lp = (uint32_t)(list.p - b->data), le = lp + (uint32_t)list.len;
    if (!tvs_next(b->data, &lp, le, &rec)) { *size = 0; return 0; }
    uint32_t rp = (uint32_t)(rec.p - b->data), re = rp + (uint32_t)rec.len;
    while (tvs_next(b->data, &rp, re, &field)) {
        if (field.tag == 9 && field.len >= 1 && field.p[0] == 2) {
            char name[256];
            int n = field.len - 1 < 255 ? field.len - 1 : 255;
            memcpy(name, field.p + 1, n);
            name[n] = 0;
            return put_name(name, size, data);
        }
    }
    *size = 0;
    return 0;
}
