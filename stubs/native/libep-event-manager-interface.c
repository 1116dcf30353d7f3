/* Stand-in for the signage event manager's storage interface (libep-event-manager-interface, called by
 * part 064 Tizen.TV.Service.Magicinfo EPStorageAPI). One USB stick is plugged in: id "usb-0001",
 * name "USB Drive", partition 1, mounted at /opt/media/USBDriveA1; it is the selected USB. Unmounting
 * a stick removes it and sends a USB-disconnected event to every subscriber. An ID path stands for a
 * mounted path with "/usbid/<id>" in place of the mount path. Strings the caller frees are malloc'ed;
 * strings read from a USB object belong to that object. */
#include "standin.h"
#include <stdio.h>

enum { EV_UNKNOWN, EV_USB_DISCONNECTED, EV_USB_CONNECTED, EV_SELECTED_USB_CHANGED, EV_DISPLAY_NAME_CHANGED };
#define MAX_USB 4
#define MAX_SUBS 16
#define ID_PREFIX "/usbid/"

typedef struct { char id[32]; char name[64]; char path[128]; int partition; } usb_t;
typedef struct { usb_t items[MAX_USB]; int count, pos; } usb_list_t;
typedef struct { int type; usb_t usb; } event_t;
typedef void (*storage_cb)(void *event_data, void *user_data);
typedef struct { storage_cb cb; void *user; } sub_t;

static usb_t usbs[MAX_USB] = { { "usb-0001", "USB Drive", "/opt/media/USBDriveA1", 1 } };
static int nusb = 1, selected = 0;
static sub_t *subs[MAX_SUBS];

static int find_id(const char *id) { for (int i = 0; id && i < nusb; i++) if (strcmp(usbs[i].id, id) == 0) return i; return -1; }

/* The stick whose mount path is path or a prefix directory of it. */
static int find_path(const char *path)
{
    for (int i = 0; path && i < nusb; i++) {
        size_t n = strlen(usbs[i].path);
        if (strncmp(path, usbs[i].path, n) == 0 && (path[n] == 0 || path[n] == '/')) return i;
    }
    return -1;
}

/* The stick named by an ID path, and where the rest of the path starts. */
static int find_id_path(const char *path, const char **rest)
{
    if (!path || strncmp(path, ID_PREFIX, strlen(ID_PREFIX)) != 0) return -1;
    const char *id = path + strlen(ID_PREFIX);
    for (int i = 0; i < nusb; i++) {
        size_t n = strlen(usbs[i].id);
        if (strncmp(id, usbs[i].id, n) == 0 && (id[n] == 0 || id[n] == '/')) { if (rest) *rest = id + n; return i; }
    }
    return -1;
}

static usb_t *copy(int i) { usb_t *u = malloc(sizeof *u); *u = usbs[i]; return u; }

int ep_storage_api_support(void) { return 1; }
int ep_storage_is_usb_ready(void) { return nusb > 0; }
unsigned int ep_storage_get_usb_count(void) { return (unsigned int)nusb; }

void *ep_storage_subscribe_event(storage_cb cb, void *user_data)
{
    if (!cb) return NULL;
    for (int i = 0; i < MAX_SUBS; i++)
        if (!subs[i]) { subs[i] = malloc(sizeof(sub_t)); subs[i]->cb = cb; subs[i]->user = user_data; return subs[i]; }
    return NULL;
}

void ep_storage_unsubscribe_event(void **handle)
{
    if (!handle || !*handle) return;
    for (int i = 0; i < MAX_SUBS; i++) if (subs[i] == *handle) { free(subs[i]); subs[i] = NULL; }
    *handle = NULL;
}

void ep_storage_umount_by_usb_id(const char *id)
{
    int i = find_id(id);
    if (i < 0) return;
    event_t ev = { EV_USB_DISCONNECTED, usbs[i] };
    memmove(&usbs[i], &usbs[i + 1], (size_t)(nusb - i - 1) * sizeof(usb_t));
    nusb--;
    if (selected == i) selected = nusb > 0 ? 0 : -1; else if (selected > i) selected--;
    for (int s = 0; s < MAX_SUBS; s++) if (subs[s]) subs[s]->cb(&ev, subs[s]->user);
}

void *ep_storage_get_usb_by_path(const char *path) { int i = find_path(path); return i < 0 ? NULL : copy(i); }
char *ep_storage_get_path_by_usb_id(const char *id) { int i = find_id(id); return i < 0 ? NULL : standin_strdup(usbs[i].path); }
char *ep_storage_get_usb_id_by_path(const char *path) { int i = find_path(path); return i < 0 ? NULL : standin_strdup(usbs[i].id); }
void *ep_storage_get_selected_usb(void) { return selected >= 0 && selected < nusb ? &usbs[selected] : NULL; }

char *ep_storage_replace_path_to_usb_id(const char *path)
{
    int i = find_path(path);
    if (i < 0) return NULL;
    char buf[512];
    snprintf(buf, sizeof buf, ID_PREFIX "%s%s", usbs[i].id, path + strlen(usbs[i].path));
    return standin_strdup(buf);
}

char *ep_storage_replace_usb_id_to_path(const char *id_path)
{
    const char *rest;
    int i = find_id_path(id_path, &rest);
    if (i < 0) return NULL;
    char buf[512];
    snprintf(buf, sizeof buf, "%s%s", usbs[i].path, rest);
    return standin_strdup(buf);
}

int ep_storage_is_same_usb_device(usb_t *l, usb_t *r) { return l && r && strcmp(l->id, r->id) == 0 && l->partition == r->partition; }
int ep_storage_is_usb_id_path(const char *path) { return find_id_path(path, NULL) >= 0; }
int ep_storage_is_usb_device_path(const char *path) { return find_path(path) >= 0; }

const char *ep_storage_get_usb_path(usb_t *u) { return u ? u->path : NULL; }
const char *ep_storage_get_usb_id(usb_t *u) { return u ? u->id : NULL; }
const char *ep_storage_get_usb_name(usb_t *u) { return u ? u->name : NULL; }
int ep_storage_get_usb_partition_id(usb_t *u) { return u ? u->partition : -1; }
void ep_storage_destroy_usb(void **u) { if (u) { free(*u); *u = NULL; } }

void *ep_storage_get_usb_list(void)
{
    usb_list_t *l = calloc(1, sizeof *l);
    memcpy(l->items, usbs, sizeof usbs);
    l->count = nusb;
    return l;
}

void *ep_storage_get_usb_info_first(usb_list_t *l) { if (!l) return NULL; l->pos = 0; return l->count > 0 ? &l->items[l->pos++] : NULL; }
void *ep_storage_get_usb_info_next(usb_list_t *l) { return l && l->pos < l->count ? &l->items[l->pos++] : NULL; }
void ep_storage_destroy_usb_list(void **l) { if (l) { free(*l); *l = NULL; } }

void *ep_storage_get_event_usb(event_t *ev) { return ev && ev->type != EV_UNKNOWN ? &ev->usb : NULL; }
int ep_storage_get_event_type(event_t *ev) { return ev ? ev->type : EV_UNKNOWN; }
