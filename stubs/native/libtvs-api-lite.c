/* Stand-in for libtvs-api-lite.so, the IPC side of the TV service client (Tizen.TV.Broadcast.TVService):
 * instead of calling the TV service daemon, TCIPCConnection_Call answers the requests itself from a
 * small channel database held here: channels (id, number, name, types, favourite lists, lock, hidden,
 * deleted), the current channel, the current source and the TV mode. The calls read and change it, and
 * changes are sent as signals to the subscribers (match rules and callback of the connection).
 * The database is seeded from the file named by TVS_CHANNELS_FILE, else tvs-channels.txt beside this
 * library; an empty or missing file gives an empty database (the "no channel" case). When the variable
 * names another file than the one read (set, changed or unset in the process), the next call reads that
 * file afresh: the database starts again from its seed.
 * A request is a branch tagged with the function code holding its in-arguments as nodes; the reply is a
 * branch holding the out-values (the return code first). Calls it does not model succeed (return 1). */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <limits.h>
#include <pthread.h>
#include <stdio.h>
#include "standin.h"
#include "tvs-standin.h"

/* Service record field numbers (Types.ServiceDataTag) */
enum {
    F_SERVICE_TYPE = 1, F_NUMBER = 2, F_MINOR = 3, F_ID = 4, F_CHANNEL_TYPE = 5, F_SERVICE_MODE = 6,
    F_SOURCE_ID = 7, F_SATELLITE = 8, F_NAME = 9, F_ORIGINAL_NAME = 10, F_FAVORITES = 11, F_IS_FAVORITE = 12,
    F_HIDDEN = 25, F_REMEMBERED = 26, F_DELETED = 28, F_LOCKED = 29, F_LOCKED_TIME_START = 30, F_LOCKED_TIME_END = 31,
    F_MODIFIED = 32, F_SCRAMBLED = 33, F_DYNAMIC_STATUS = 34, F_EMBEDDED_A3 = 35, F_A3_UNSAFE_NUMBER = 36, F_KIDS_RESTORE = 37
};
/* Clauses of a criteria (Types.CriteriaHelper.Clause) */
enum { C_FETCH = 1, C_WHERE, C_WHERE_NOT, C_WHERE_IN, C_ORDER_BY, C_GROUP_BY, C_WHERE_BIT };
/* Signals sent (Types.SignalType) */
enum { SIG_CHANNEL_CHANGED = 0, SIG_SERVICE_LIST_UPDATED = 1, SIG_SIGNAL_CHANNEL_CHANGED = 2, SIG_SOURCE_STATE_CHANGED = 3 };

typedef struct channel {
    uint64_t id;
    int number, minor, channel_type, service_type, service_mode, source_id, favorites, locked, hidden, deleted, modified;
    int favpos[5];                      /* place in favourite list n+1 (1, 2, ...), 0 when not in it */
    char name[128];
} channel;

static pthread_mutex_t lock = PTHREAD_RECURSIVE_MUTEX_INITIALIZER_NP;
static channel *chans;
static int nchans, capchans, loaded;
static uint64_t current_id;
static int current_source;              /* Types.Source.Tv */
static int antenna_mode = 1;            /* Types.AntennaMode.Air */
static int service_mode = 2;            /* Types.ServiceMode.DVB */

static const char *here(const char *file, char *buf)
{
    Dl_info info;
    if (!dladdr((void *)here, &info) || !info.dli_fname) return file;
    snprintf(buf, PATH_MAX, "%s", info.dli_fname);
    char *slash = strrchr(buf, '/');
    snprintf(slash ? slash + 1 : buf, PATH_MAX - (slash ? (size_t)(slash + 1 - buf) : 0), "%s", file);
    return buf;
}

static channel *add_channel(void)
{
    if (nchans == capchans) {
        capchans = capchans ? capchans * 2 : 16;
        chans = realloc(chans, capchans * sizeof(channel));
    }
    channel *c = &chans[nchans++];
    memset(c, 0, sizeof *c);
    c->service_type = 1;
    return c;
}

static void list_updated(void);

/* Line format: id|number|minor|name|channel type|service type|favourite lists (bit n-1 = list n)|locked */
static void load(void)
{
    static char loaded_path[PATH_MAX];
    char buf[PATH_MAX];
    const char *path = getenv("TVS_CHANNELS_FILE");
    path = path && *path ? path : here("tvs-channels.txt", buf);
    if (loaded && strcmp(path, loaded_path) == 0) return;
    /* first call, or TVS_CHANNELS_FILE named another file since: the database is that file's */
    int reload = loaded;
    loaded = 1;
    snprintf(loaded_path, sizeof loaded_path, "%s", path);
    nchans = 0;
    current_id = 0;
    FILE *f = fopen(path, "r");
    if (!f) { if (reload) list_updated(); return; }
    char line[512];
    while (fgets(line, sizeof line, f)) {
        if (line[0] == '#' || line[0] == '\n') continue;
        line[strcspn(line, "\r\n")] = 0;
        char *field[8] = { 0 };
        int n = 0;
        for (char *s = line, *p; n < 8 && (p = strsep(&s, "|")); ) field[n++] = p;
        if (n < 4) continue;
        channel *c = add_channel();
        c->id = strtoull(field[0], NULL, 10);
        c->number = atoi(field[1]);
        c->minor = atoi(field[2]);
        snprintf(c->name, sizeof c->name, "%s", field[3]);
        if (n > 4) c->channel_type = atoi(field[4]);
        if (n > 5) c->service_type = atoi(field[5]);
        if (n > 6) c->favorites = atoi(field[6]);
        for (int l = 0; l < 5; l++) if (c->favorites & (1 << l)) c->favpos[l] = nchans; /* the file's order */
        if (n > 7) c->locked = atoi(field[7]);
    }
    fclose(f);
    if (nchans) current_id = chans[0].id;
    if (reload) list_updated();
}

static channel *find(uint64_t id)
{
    for (int i = 0; i < nchans; i++) if (chans[i].id == id) return &chans[i];
    return NULL;
}

static int64_t field_int(const channel *c, int f)
{
    switch (f) {
    case F_SERVICE_TYPE: return c->service_type;
    case F_NUMBER: case 13: return c->number;
    case F_MINOR: return c->minor;
    case F_ID: return (int64_t)c->id;
    case F_CHANNEL_TYPE: return c->channel_type;
    case F_SERVICE_MODE: return c->service_mode;
    case F_SOURCE_ID: return c->source_id;
    case F_FAVORITES: return c->favorites;
    case F_IS_FAVORITE: return c->favorites != 0;
    case F_HIDDEN: return c->hidden;
    case F_DELETED: return c->deleted;
    case F_REMEMBERED: return !c->deleted; /* a channel is remembered (memorised) until it is deleted */
    case F_LOCKED: return c->locked;
    case F_MODIFIED: return c->modified;
    default: return 0; /* time lock, scrambled, dynamic status, ATSC 3.0 flags: none in the stand-in */
    }
}

static void set_field(channel *c, int f, int64_t v, const char *text)
{
    switch (f) {
    case F_SERVICE_TYPE: c->service_type = (int)v; break;
    case F_NUMBER: case 13: c->number = (int)v; break;
    case F_MINOR: c->minor = (int)v; break;
    case F_CHANNEL_TYPE: c->channel_type = (int)v; break;
    case F_SERVICE_MODE: c->service_mode = (int)v; break;
    case F_SOURCE_ID: c->source_id = (int)v; break;
    case F_NAME: case F_ORIGINAL_NAME: if (text) snprintf(c->name, sizeof c->name, "%s", text); break;
    case F_FAVORITES: c->favorites = (int)v; break;
    case F_HIDDEN: c->hidden = (int)v; break;
    case F_DELETED: c->deleted = (int)v; break;
    case F_KIDS_RESTORE: c->deleted = !v; break; /* the restore flag the channel manager sends: 1 restores a deleted channel, 0 deletes it */
    case F_LOCKED: c->locked = (int)v; break;
    case F_MODIFIED: c->modified = (int)v; break;
    }
}

/* ---- criteria ---- */
typedef struct clause { int kind, field, arg, count; const unsigned char *values; } clause;
typedef struct criteria { clause c[64]; int n; int fetch_all; } criteria;

static void parse_criteria(const tvs_node *node, criteria *cr)
{
    uint32_t pos = 0;
    tvs_node leaf;
    cr->n = 0;
    cr->fetch_all = 1;
    while (cr->n < 64 && tvs_next(node->p, &pos, (uint32_t)node->len, &leaf)) {
        if (leaf.len < 12) continue;
        clause *c = &cr->c[cr->n++];
        c->kind = leaf.tag;
        memcpy(&c->field, leaf.p, 4);
        memcpy(&c->arg, leaf.p + 4, 4);
        memcpy(&c->count, leaf.p + 8, 4);
        c->values = leaf.p + 12;
        if (c->arg == 1 && (c->kind == C_WHERE || c->kind == C_WHERE_NOT)) c->count = leaf.len - 12; /* text length */
        if (c->kind == C_FETCH) cr->fetch_all = 0;
    }
}

static int text_eq(const clause *cl, const char *s)
{
    return (int)strlen(s) == cl->count && memcmp(s, cl->values, cl->count) == 0;
}

static int value_in(const clause *cl, int64_t v)
{
    for (int i = 0; i < cl->count; i++) {
        int64_t x;
        memcpy(&x, cl->values + 8 * i, 8);
        if (x == v) return 1;
    }
    return 0;
}

static int matches(const criteria *cr, const channel *ch)
{
    for (int i = 0; i < cr->n; i++) {
        const clause *cl = &cr->c[i];
        int is_text = cl->field == F_NAME || cl->field == F_ORIGINAL_NAME;
        switch (cl->kind) {
        case C_WHERE:
        case C_WHERE_NOT: {
            int eq = (cl->arg == 1 || is_text) ? (cl->arg == 1 && text_eq(cl, ch->name)) : value_in(cl, field_int(ch, cl->field));
            if (eq != (cl->kind == C_WHERE)) return 0;
            break;
        }
        case C_WHERE_IN: if (!value_in(cl, field_int(ch, cl->field))) return 0; break;
        case C_WHERE_BIT: {
            int64_t bit;
            memcpy(&bit, cl->values, 8);
            if (!(field_int(ch, cl->field) & bit)) return 0;
            break;
        }
        }
    }
    return 1;
}

/* The favourite list (0-4) a criteria selects with a one-bit WhereBit on the favourite flags, or -1. */
static int one_list(const criteria *cr)
{
    for (int i = 0; i < cr->n; i++) {
        int64_t bit;
        if (cr->c[i].kind != C_WHERE_BIT || cr->c[i].field != F_FAVORITES) continue;
        memcpy(&bit, cr->c[i].values, 8);
        for (int l = 0; l < 5; l++) if (bit == (1 << l)) return l;
    }
    return -1;
}

static const criteria *sort_by;
static int compare(const void *a, const void *b)
{
    const channel *x = *(channel *const *)a, *y = *(channel *const *)b;
    int list = one_list(sort_by);
    for (int i = 0; i < sort_by->n; i++) {
        const clause *cl = &sort_by->c[i];
        if (cl->kind != C_ORDER_BY) continue;
        int r;
        if (cl->field == F_NAME || cl->field == F_ORIGINAL_NAME) r = strcmp(x->name, y->name);
        /* in a query of one favourite list, the favourite field orders by the list's own order */
        else if (cl->field == F_FAVORITES && list >= 0) r = (x->favpos[list] > y->favpos[list]) - (x->favpos[list] < y->favpos[list]);
        else { int64_t u = field_int(x, cl->field), v = field_int(y, cl->field); r = (u > v) - (u < v); }
        if (r) return cl->arg == 1 ? -r : r;
    }
    return (x > y) - (x < y);
}

/* The channels the criteria select, in its order, one per group. */
/* Grouped by the favourite field, a row stands for one favourite list (the list's number in that field, as the
   service's favourite table gives it); row_list holds it per row, 0 for other queries. */
static int row_list[6 * 1024];

static int select_channels(const criteria *cr, channel **out)
{
    int n = 0;
    memset(row_list, 0, sizeof row_list);
    for (int i = 0; i < nchans; i++) if (matches(cr, &chans[i])) out[n++] = &chans[i];
    sort_by = cr;
    qsort(out, n, sizeof *out, compare);
    for (int g = 0; g < cr->n; g++) {
        if (cr->c[g].kind != C_GROUP_BY) continue;
        int m = 0;
        if (cr->c[g].field == F_FAVORITES) {
            channel **rows = malloc((n + 1) * 5 * sizeof *rows);
            for (int l = 0; l < 5; l++)
                for (int i = 0; i < n; i++)
                    if (out[i]->favorites & (1 << l)) { rows[m] = out[i]; row_list[m++] = l + 1; break; }
            memcpy(out, rows, m * sizeof *out);
            free(rows);
            n = m;
            continue;
        }
        for (int i = 0; i < n; i++) {
            int seen = 0;
            for (int j = 0; j < m && !seen; j++) seen = field_int(out[j], cr->c[g].field) == field_int(out[i], cr->c[g].field);
            if (!seen) out[m++] = out[i];
        }
        n = m;
    }
    return n;
}

/* A record carries the fetched fields, and always its id and status fields (channel type, favourite, hidden,
   remembered, deleted, lock, time lock, scrambled, dynamic status, ATSC 3.0 flags): the channel apps read these
   of services fetched with shorter lists, as the service daemon gives them. */
static int fetched(const criteria *cr, int f)
{
    if (!cr || cr->fetch_all || f == F_ID || f == F_CHANNEL_TYPE || f == F_IS_FAVORITE
        || (f >= F_HIDDEN && f <= F_A3_UNSAFE_NUMBER && f != F_MODIFIED)) return 1;
    for (int i = 0; i < cr->n; i++) if (cr->c[i].kind == C_FETCH && cr->c[i].field == f) return 1;
    return 0;
}

/* A service record: a branch of leaves (kind byte 0 int, 1 id, 2 text, then the value). */
static void put_int_field(tvs_buffer *b, int tag, int32_t v)
{
    uint32_t at = tvs_begin(b, TVS_LEAF, tag);
    unsigned char kind = 0;
    tvs_buf_put(b, &kind, 1);
    tvs_buf_put(b, &v, 4);
    tvs_end(b, at);
}

static void put_record_of(tvs_buffer *b, const channel *c, const criteria *cr, int list);
static void put_record(tvs_buffer *b, const channel *c, const criteria *cr) { put_record_of(b, c, cr, 0); }

/* list: the favourite list a grouped row stands for (its favourite field), or 0 */
static void put_record_of(tvs_buffer *b, const channel *c, const criteria *cr, int list)
{
    static const int ints[] = { F_SERVICE_TYPE, F_NUMBER, F_MINOR, F_CHANNEL_TYPE, F_SERVICE_MODE, F_SOURCE_ID,
                                F_FAVORITES, F_IS_FAVORITE, 13, F_HIDDEN, F_REMEMBERED, F_DELETED, F_LOCKED,
                                F_LOCKED_TIME_START, F_LOCKED_TIME_END, F_MODIFIED, F_SCRAMBLED, F_DYNAMIC_STATUS,
                                F_EMBEDDED_A3, F_A3_UNSAFE_NUMBER };
    uint32_t at = tvs_begin(b, TVS_BRANCH, 0);
    uint32_t leaf = tvs_begin(b, TVS_LEAF, F_ID);
    unsigned char kind = 1;
    tvs_buf_put(b, &kind, 1);
    tvs_buf_put(b, &c->id, 8);
    tvs_end(b, leaf);
    for (size_t i = 0; i < sizeof ints / sizeof *ints; i++)
        if (fetched(cr, ints[i])) put_int_field(b, ints[i], list && ints[i] == F_FAVORITES ? list : (int32_t)field_int(c, ints[i]));
    if (fetched(cr, F_NAME) || fetched(cr, F_ORIGINAL_NAME)) {
        leaf = tvs_begin(b, TVS_LEAF, F_NAME);
        kind = 2;
        tvs_buf_put(b, &kind, 1);
        tvs_buf_put(b, c->name, (uint32_t)strlen(c->name));
        tvs_end(b, leaf);
    }
    tvs_end(b, at);
}

/* Applies a sent service record to the database: updates the channel with its id, or adds it. */
static void apply_record(const tvs_node *rec, int insert)
{
    uint32_t pos = 0;
    tvs_node f;
    uint64_t id = 0;
    while (tvs_next(rec->p, &pos, (uint32_t)rec->len, &f))
        if (f.tag == F_ID && f.len >= 9) memcpy(&id, f.p + 1, 8);
    channel *c = find(id);
    if (!c) {
        if (!insert) return;
        c = add_channel();
        c->id = id;
    }
    pos = 0;
    while (tvs_next(rec->p, &pos, (uint32_t)rec->len, &f)) {
        if (f.len < 1 || f.tag == F_ID || f.tag == F_IS_FAVORITE || f.tag == 13) continue; /* derived fields */
        if (f.p[0] == 2) {
            char text[128];
            int n = f.len - 1 < 127 ? f.len - 1 : 127;
            memcpy(text, f.p + 1, n);
            text[n] = 0;
            set_field(c, f.tag, 0, text);
        } else if (f.len >= 5) {
            int32_t v;
            memcpy(&v, f.p + 1, 4);
            set_field(c, f.tag, v, NULL);
        }
    }
}

/* ---- connection, match rules and signals ---- */
typedef void (*ipc_callback)(int messageid, void *data);
typedef struct rule { int type, id, profile, screen; } rule;
static rule rules[256];
static int nrules;
static ipc_callback signal_cb;

static void emit(int signal, int profile, int screen, int64_t value)
{
    ipc_callback cb = signal_cb;
    int subscribed = 0;
    for (int i = 0; i < nrules; i++)
        if (rules[i].type == 0 && rules[i].id == signal && rules[i].profile == profile && rules[i].screen == screen) subscribed = 1;
    if (!cb || !subscribed) return;
    tvs_buffer *msg = calloc(1, sizeof *msg);
    uint32_t at = tvs_begin(msg, TVS_BRANCH, 0);
    int32_t p = profile, s = screen;
    tvs_leaf(msg, 0, &p, 4);
    tvs_leaf(msg, 0, &s, 4);
    tvs_leaf(msg, 0, &value, 8);
    tvs_end(msg, at);
    cb(signal, msg);
    free(msg->data);
    free(msg);
}

void *TCIPCConnection_Create(const char *signal_iface, const char *signal_object, int main_loop)
{
    return calloc(1, 1);
}

void TCIPCConnection_Destroy(void *h) { free(h); }

int TCIPCConnection_WaitForCreateInterface(void *h, const char *iface) { return 1; }

int TCIPCConnection_AddMatchRule(void *h, int type, int id, int profile, unsigned short screen)
{
    pthread_mutex_lock(&lock);
    int ok = nrules < 256;
    if (ok) rules[nrules++] = (rule){ type, id, profile, screen };
    pthread_mutex_unlock(&lock);
    return ok;
}

int TCIPCConnection_RemoveMatchRule(void *h, int type, int id, int profile, unsigned short screen)
{
    pthread_mutex_lock(&lock);
    int found = 0;
    for (int i = 0; i < nrules && !found; i++)
        if (rules[i].type == type && rules[i].id == id && rules[i].profile == profile && rules[i].screen == screen) {
            rules[i] = rules[--nrules];
            found = 1;
        }
    pthread_mutex_unlock(&lock);
    return found;
}

void TCPIConnection_SetCallbackFunction(void *h, int type, ipc_callback cb) { if (type == 0) signal_cb = cb; }

void TCPIConnection_UnsetCallbackFunction(void *h, int type, ipc_callback cb) { if (type == 0 && signal_cb == cb) signal_cb = NULL; }

int TCIPCConnection_CallAsync(void *h, const char *iface, short code, void *input) { return 1; }

/* ---- the calls ---- */
typedef struct request { tvs_node arg[16]; int n; int profile, screen; } request;

static void parse_request(tvs_buffer *in, request *r, int profiled)
{
    tvs_node top;
    uint32_t pos = 0;
    r->n = 0;
    r->profile = r->screen = 0;
    if (!in || !tvs_next(in->data, &pos, in->size, &top)) return;
    uint32_t p = 0;
    while (r->n < 16 && tvs_next(top.p, &p, (uint32_t)top.len, &r->arg[r->n])) r->n++;
    if (profiled && r->n >= 2) {
        r->profile = (int)tvs_int(&r->arg[0]);
        r->screen = (int)tvs_int(&r->arg[1]);
        memmove(r->arg, r->arg + 2, (r->n - 2) * sizeof(tvs_node));
        r->n -= 2;
    }
}

static void put_i32(tvs_buffer *b, int32_t v) { tvs_leaf(b, 0, &v, 4); }

static void reply_list(tvs_buffer *out, const criteria *cr)
{
    channel **sel = malloc((nchans + 1) * 5 * sizeof *sel);
    int n = select_channels(cr, sel);
    uint32_t at = tvs_begin(out, TVS_BRANCH, 0);
    for (int i = 0; i < n; i++) put_record_of(out, sel[i], cr, row_list[i]);
    tvs_end(out, at);
    free(sel);
}

static int count_of(const criteria *cr)
{
    channel **sel = malloc((nchans + 1) * 5 * sizeof *sel);
    int n = select_channels(cr, sel);
    free(sel);
    return n;
}

static void tune(uint64_t id, int profile, int screen)
{
    current_id = id;
    current_source = 0;
    emit(SIG_CHANNEL_CHANGED, profile, screen, (int64_t)id);
    emit(SIG_SIGNAL_CHANNEL_CHANGED, profile, screen, (int64_t)id);
}

static void list_updated(void) { emit(SIG_SERVICE_LIST_UPDATED, 0, 0, 0); }

static int last_favpos(int l)
{
    int last = 0;
    for (int i = 0; i < nchans; i++) if (chans[i].favpos[l] > last) last = chans[i].favpos[l];
    return last;
}

/* IService (no profile in the request) */
static int service_call(int code, request *r, tvs_buffer *out)
{
    criteria cr;
    switch (code) {
    case 0: /* FindServiceList(criteria) -> rtn, list */
        parse_criteria(&r->arg[0], &cr);
        put_i32(out, 1);
        reply_list(out, &cr);
        return 1;
    case 1: { /* FindService(criteria, onlyStored) -> rtn, service */
        parse_criteria(&r->arg[0], &cr);
        channel **sel = malloc((nchans + 1) * 5 * sizeof *sel);
        int n = select_channels(&cr, sel);
        put_i32(out, n > 0 ? 1 : -1);
        if (n > 0) put_record(out, sel[0], &cr);
        free(sel);
        return 1;
    }
    case 2: /* GetServiceCount(criteria) -> rtn, count */
        parse_criteria(&r->arg[0], &cr);
        put_i32(out, 1);
        put_i32(out, count_of(&cr));
        return 1;
    case 4: case 5: { /* UpdateServiceList / InsertServiceList(list) */
        uint32_t p = 0;
        tvs_node rec;
        while (r->n > 0 && tvs_next(r->arg[0].p, &p, (uint32_t)r->arg[0].len, &rec)) apply_record(&rec, code == 5);
        put_i32(out, 1);
        list_updated();
        return 1;
    }
    case 6: { /* GetFavorites(serviceId) -> rtn, {list number: member} */
        channel *c = r->n > 0 ? find((uint64_t)tvs_int(&r->arg[0])) : NULL;
        put_i32(out, c ? 1 : -1);
        uint32_t at = tvs_begin(out, TVS_BRANCH, 0);
        for (unsigned char fav = 1; c && fav <= 5; fav++) {
            unsigned char member = (c->favorites >> (fav - 1)) & 1;
            tvs_leaf(out, 0, &fav, 1);
            tvs_leaf(out, 0, &member, 1);
        }
        tvs_end(out, at);
        return 1;
    }
    case 7: { /* UpdateFavorites([(serviceId, add)], list number) */
        int fav = r->n > 1 ? (int)tvs_int(&r->arg[1]) : 0;
        if (fav < 1 || fav > 5) { put_i32(out, -1); return 1; }
        uint32_t p = 0;
        tvs_node t;
        while (tvs_next(r->arg[0].p, &p, (uint32_t)r->arg[0].len, &t)) {
            if (t.len < 9) continue;
            uint64_t id;
            memcpy(&id, t.p, 8);
            channel *c = find(id);
            if (!c) continue;
            if (t.p[8] && !c->favpos[fav - 1]) c->favpos[fav - 1] = last_favpos(fav - 1) + 1; /* added at the end */
            if (!t.p[8]) c->favpos[fav - 1] = 0;
            if (t.p[8]) c->favorites |= 1 << (fav - 1); else c->favorites &= ~(1 << (fav - 1));
        }
        put_i32(out, 1);
        list_updated();
        return 1;
    }
    case 8: { /* MoveFavorites(service ids, target position, list number, tv mode): the moved services stand
                 together at the target position (0 = first) of the list, the others keep their order */
        int fav = r->n > 2 ? (int)tvs_int(&r->arg[2]) : 0;
        if (fav < 1 || fav > 5) { put_i32(out, -1); return 1; }
        int l = fav - 1, target = (int)tvs_int(&r->arg[1]), n = 0, m = 0;
        channel **order = malloc((nchans + 1) * sizeof *order), **moved = malloc((nchans + 1) * sizeof *moved);
        uint32_t p = 0;
        tvs_node t;
        while (tvs_next(r->arg[0].p, &p, (uint32_t)r->arg[0].len, &t)) {
            uint64_t id = 0;
            memcpy(&id, t.p, t.len < 8 ? (size_t)t.len : 8);
            channel *c = find(id);
            if (c && c->favpos[l]) moved[m++] = c;
        }
        for (int pos = 1, more = 1; more; pos++) { /* the others, in list order */
            more = 0;
            for (int i = 0; i < nchans; i++) {
                if (chans[i].favpos[l] > pos) more = 1;
                if (chans[i].favpos[l] != pos) continue;
                int is_moved = 0;
                for (int j = 0; j < m; j++) is_moved |= moved[j] == &chans[i];
                if (!is_moved) order[n++] = &chans[i];
            }
        }
        if (target > n) target = n;
        int next = 1;
        for (int i = 0; i < target; i++) order[i]->favpos[l] = next++;
        for (int j = 0; j < m; j++) moved[j]->favpos[l] = next++;
        for (int i = target; i < n; i++) order[i]->favpos[l] = next++;
        free(order);
        free(moved);
        put_i32(out, 1);
        list_updated();
        return 1;
    }
    case 11: { /* DeleteServiceList(criteria, force): the channels stay, deleted: out of the lists that ask for Deleted 0, in those asking for 1 */
        parse_criteria(&r->arg[0], &cr);
        for (int i = 0; i < nchans; i++)
            if (matches(&cr, &chans[i])) { chans[i].deleted = 1; if (chans[i].id == current_id) current_id = 0; }
        put_i32(out, 1);
        list_updated();
        return 1;
    }
    }
    return 0;
}

/* IServiceNavigation (profile and screen first) */
static int navigation_call(int code, request *r, tvs_buffer *out)
{
    criteria cr;
    switch (code) {
    case 0: { /* SetService(serviceId, direction, cacheOnly, appId) */
        channel *c = r->n > 0 ? find((uint64_t)tvs_int(&r->arg[0])) : NULL;
        if (c) tune(c->id, r->profile, r->screen);
        put_i32(out, c ? 1 : -1);
        return 1;
    }
    case 4: /* GetTVMode2 -> rtn, antenna, service mode */
        put_i32(out, 1);
        put_i32(out, antenna_mode);
        put_i32(out, service_mode);
        return 1;
    case 5: case 54: case 6: /* SetTVMode(antenna, mode, ...) / SetTVModeInfo */
        if (r->n >= 2) { antenna_mode = (int)tvs_int(&r->arg[0]); service_mode = (int)tvs_int(&r->arg[1]); }
        put_i32(out, 1);
        return 1;
    case 11: case 36: { /* GetCurrentServiceInfo([antenna, mode,] fetch) -> rtn, service */
        parse_criteria(&r->arg[code == 11 ? 2 : 0], &cr);
        channel *c = find(current_id);
        put_i32(out, c ? 1 : -1);
        if (c) put_record(out, c, &cr);
        return 1;
    }
    case 31: /* GetServiceList(criteria, antenna, mode, list type, default) -> rtn, list */
        parse_criteria(&r->arg[0], &cr);
        put_i32(out, 1);
        reply_list(out, &cr);
        return 1;
    case 33: /* GetServiceCount(criteria, tvMode, list type) -> rtn, count */
        parse_criteria(&r->arg[0], &cr);
        put_i32(out, 1);
        put_i32(out, count_of(&cr));
        return 1;
    case 30: case 49: { /* GetStartService -> rtn, id, source / GetLatestRFService -> rtn, id */
        put_i32(out, current_id ? 1 : -1);
        tvs_leaf(out, 0, &current_id, 8);
        if (code == 30) put_i32(out, current_source);
        return 1;
    }
    }
    return 0;
}

/* ISourceControl (profile and screen first) */
static int source_call(int code, request *r, tvs_buffer *out)
{
    switch (code) {
    case 0: case 1: /* SetSource(source[, serviceId], appId) */
        if (r->n > 0) current_source = (int)tvs_int(&r->arg[0]);
        if (code == 1 && r->n > 1 && find((uint64_t)tvs_int(&r->arg[1]))) current_id = (uint64_t)tvs_int(&r->arg[1]);
        put_i32(out, 1);
        emit(SIG_SOURCE_STATE_CHANGED, r->profile, r->screen, current_source);
        return 1;
    case 4: /* GetCurrentSourceInfo -> rtn, source */
        put_i32(out, 1);
        put_i32(out, current_source);
        return 1;
    }
    return 0;
}

/* IUtil: the channel numbers may be edited (CheckRCNEditable, 6) and channels deleted (CheckServiceDeleteSupport, 15). */
static int util_call(short code, tvs_buffer *out)
{
    if (code != 6 && code != 15) return 0;
    unsigned char yes = 1;
    put_i32(out, 1);
    tvs_leaf(out, 0, &yes, 1);
    return 1;
}

/* ISOSpecApp.Get(profile, sub id, tag) -> found, value: the operator spec of the stand-in lets the user edit channel
   numbers (SOSPEC_TAG_EDIT_CHANNEL_NUMBER 1 -> 0, always supported); other tags are 0 (not supported). */
static int sospec_call(short code, const request *r, tvs_buffer *out)
{
    if (code != 0) return 0;
    unsigned char found = 1;
    int32_t value = 0;
    (void)r;
    tvs_leaf(out, 0, &found, 1);
    put_i32(out, value);
    return 1;
}

int TCIPCConnection_Call(void *h, const char *iface, short code, void *input, void *output)
{
    tvs_buffer *out = output;
    request r;
    if (!out) return 0;
    pthread_mutex_lock(&lock);
    load();
    out->size = 0;
    uint32_t at = tvs_begin(out, TVS_BRANCH, 0);
    int done = 0;
    if (strcmp(iface, "com.quavilor.IService") == 0) {
        parse_request(input, &r, 0);
        done = service_call(code, &r, out);
    } else if (strcmp(iface, "com.quavilor.IServiceNavigation") == 0) {
        parse_request(input, &r, 1);
        done = navigation_call(code, &r, out);
    } else if (strcmp(iface, "com.quavilor.ISourceControl") == 0) {
        parse_request(input, &r, 1);
        done = source_call(code, &r, out);
    } else if (strcmp(iface, "com.quavilor.IUtil") == 0) {
        done = util_call(code, out);
    } else if (strcmp(iface, "com.quavilor.ISOSpecApp") == 0) {
        parse_request(input, &r, 1);
        done = sospec_call(code, &r, out);
    }
    if (!done) {
        /* Other calls: success. The operator-spec Get calls return a one-byte bool. */
        int one_byte = strncmp(iface, "com.quavilor.ISOSpecApp", 23) == 0;
        int32_t ok = 1;
        tvs_leaf(out, 0, &ok, one_byte ? 1 : 4);
    }
    tvs_end(out, at);
    pthread_mutex_unlock(&lock);
    return 1;
}

/* ---- shared cache: TV mode (100) and current source (103) ---- */
void *IPCCache_CreateReader(const char *name) { return calloc(1, 1); }

int IPCCache_Destroy(void *h) { free(h); return 1; }

int IPCCache_GetData(void *h, const char *name, unsigned int key, void **data, unsigned int *size)
{
    *data = NULL;
    pthread_mutex_lock(&lock);
    tvs_buffer b = { 0 };
    if (strcmp(name, "TVSIPCCache_100") == 0) {
        uint32_t at = tvs_begin(&b, TVS_BRANCH, 0);
        int32_t a = antenna_mode, m = service_mode;
        tvs_leaf(&b, 0, &a, 4);
        tvs_leaf(&b, 1, &m, 4);
        tvs_end(&b, at);
    } else if (strcmp(name, "TVSIPCCache_103") == 0) {
        int32_t s = current_source;
        tvs_buf_put(&b, &s, 4);
    }
    pthread_mutex_unlock(&lock);
    if (!b.size) return 0;
    *data = b.data;
    *size = b.size;
    return 1;
}

int TCFreeMemory(void *p) { free(p); return 1; }

/* ---- sessions ---- */
static int sessions;
int SessionControl__Open(void) { __sync_add_and_fetch(&sessions, 1); return 0; }
int SessionControl__Close(void) { __sync_sub_and_fetch(&sessions, 1); return 0; }
int SessionControl__OpenDebugTrace(long long trace, void *info) { return 0; }
int SessionControl__CloseDebugTrace(long long trace) { return 0; }

/* For libtvs-api.so: the name of a channel, or NULL. */
const char *tvs_standin_service_name(uint64_t id)
{
    pthread_mutex_lock(&lock);
    load();
    channel *c = find(id);
    const char *name = c ? c->name : NULL;
    pthread_mutex_unlock(&lock);
    return name;
}
