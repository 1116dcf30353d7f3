/* Shared by the C stand-ins of the TV service client libraries (libtvs-api.c, libtvs-api-lite.c):
 * the message buffer both hand to each other, and the node format of the messages
 * (a node is a 2-byte little-endian header: node type << 10 | tag, a 4-byte length, the payload). */
#ifndef TVS_STANDIN_H
#define TVS_STANDIN_H
#include <stdint.h>
#include <stdlib.h>
#include <string.h>

typedef struct tvs_buffer {
    unsigned char *data;
    uint32_t size;
    uint32_t cap;
} tvs_buffer;

enum { TVS_LEAF = 1, TVS_BRANCH = 2 };

static inline void tvs_buf_put(tvs_buffer *b, const void *p, uint32_t n)
{
    if (b->size + n > b->cap) {
        uint32_t cap = b->cap ? b->cap : 256;
        while (cap < b->size + n) cap *= 2;
        b->data = realloc(b->data, cap);
        b->cap = cap;
    }
    memcpy(b->data + b->size, p, n);
    b->size += n;
}

/* Starts a node and returns where its length goes; tvs_end fills it in. */
static inline uint32_t tvs_begin(tvs_buffer *b, int type, int tag)
{
    uint16_t h = (uint16_t)((type << 10) | (tag & 0x3ff));
    int32_t zero = 0;
    tvs_buf_put(b, &h, 2);
    uint32_t at = b->size;
    tvs_buf_put(b, &zero, 4);
    return at;
}

static inline void tvs_end(tvs_buffer *b, uint32_t at)
{
    int32_t len = (int32_t)(b->size - at - 4);
    memcpy(b->data + at, &len, 4);
}

static inline void tvs_leaf(tvs_buffer *b, int tag, const void *p, uint32_t n)
{
    uint32_t at = tvs_begin(b, TVS_LEAF, tag);
    tvs_buf_put(b, p, n);
    tvs_end(b, at);
}

/* A node read from a message. */
typedef struct tvs_node {
    int type, tag;
    const unsigned char *p;
    int32_t len;
} tvs_node;

/* Reads the node at *pos (within end); returns 0 past the end. */
static inline int tvs_next(const unsigned char *base, uint32_t *pos, uint32_t end, tvs_node *n)
{
    if (*pos + 6 > end) return 0;
    uint16_t h;
    memcpy(&h, base + *pos, 2);
    memcpy(&n->len, base + *pos + 2, 4);
    n->type = h >> 10;
    n->tag = h & 0x3ff;
    n->p = base + *pos + 6;
    if (n->len < 0 || *pos + 6 + (uint32_t)n->len > end) return 0;
    *pos += 6 + (uint32_t)n->len;
    return 1;
}

static inline int64_t tvs_int(const tvs_node *n)
{
    int64_t v = 0;
    if (n->len >= 8) { memcpy(&v, n->p, 8); return v; }
    if (n->len >= 4) { int32_t i; memcpy(&i, n->p, 4); return i; }
    if (n->len >= 2) { int16_t s; memcpy(&s, n->p, 2); return s; }
    if (n->len >= 1) return n->p[0];
    return 0;
}
#endif
