/* Stand-in for the USB device library (libcapi-system-usbdevice): one USB stick (mass storage,
 * mounted at /opt/media/USBDriveA1) is connected. Mounting or unmounting it calls the connected
 * callbacks (set and registered) with the device and "mounted" / "unmounted". */
#include "standin.h"

typedef struct usb_device {
    int cls, bus, address, number, vendor, product;
    const char *manufacturer, *product_name, *devname, *devpath, *mountpath, *serial, *partlabel, *model, *device_id;
    int mounted;
} usb_device;

static usb_device stick = {
    8, 1, 2, 1, 0x1234, 0x5678,
    "Generic", "USB Flash Drive", "sda1", "/devices/platform/usb/1-1/1-1:1.0", "/opt/media/USBDriveA1",
    "0123456789AB", "USBSTICK", "Flash Drive", "usb-1234-5678-0123456789AB", 1,
};

typedef void (*connected_cb)(usb_device *device, const char *action, void *user_data);
#define MAX_CBS 16
static connected_cb set_cb; static void *set_data;
static connected_cb cbs[MAX_CBS]; static void *cb_data[MAX_CBS];

static void notify(usb_device *d, const char *action)
{
    if (set_cb) set_cb(d, action, set_data);
    for (int i = 0; i < MAX_CBS; i++) if (cbs[i]) cbs[i](d, action, cb_data[i]);
}

int usb_device_init(void) { return 0; }
void usb_device_fini(void) {}
void free_usb_device_h(usb_device *d) {}
void usb_set_connected_cb(connected_cb cb, void *data) { set_cb = cb; set_data = data; }
void usb_unset_connected_cb(void) { set_cb = NULL; }
void usb_register_connected_cb(connected_cb cb, void *data)
{
    for (int i = 0; i < MAX_CBS; i++) if (!cbs[i]) { cbs[i] = cb; cb_data[i] = data; return; }
}
void usb_unregister_connected_cb(connected_cb cb)
{
    for (int i = 0; i < MAX_CBS; i++) if (cbs[i] == cb) cbs[i] = NULL;
}

int usb_mass_storage_mount(usb_device *d) { if (!d) return -1; d->mounted = 1; notify(d, "mounted"); return 0; }
int usb_mass_storage_unmount(usb_device *d) { if (!d) return -1; d->mounted = 0; notify(d, "unmounted"); return 0; }
int usb_mass_storage_state(usb_device *d) { return d ? d->mounted : -1; }
int usb_mass_storage_get_filesystem_type(usb_device *d) { return 0; }
int usb_mass_storage_get_disk_type(usb_device *d) { return 0; }

int usb_device_get_class(usb_device *d) { return d ? d->cls : -1; }
int usb_device_get_bus(usb_device *d) { return d ? d->bus : -1; }
int usb_device_get_address(usb_device *d) { return d ? d->address : -1; }
int usb_device_get_number(usb_device *d) { return d ? d->number : -1; }
int usb_device_get_vendor_id(usb_device *d) { return d ? d->vendor : -1; }
int usb_device_get_product_id(usb_device *d) { return d ? d->product : -1; }
const char *usb_device_get_manufacturer(usb_device *d) { return d ? d->manufacturer : NULL; }
const char *usb_device_get_product(usb_device *d) { return d ? d->product_name : NULL; }
const char *usb_device_get_devname(usb_device *d) { return d ? d->devname : NULL; }
const char *usb_device_get_devpath(usb_device *d) { return d ? d->devpath : NULL; }
const char *usb_device_get_mountpath(usb_device *d) { return d && d->mounted ? d->mountpath : NULL; }
const char *usb_device_get_serial(usb_device *d) { return d ? d->serial : NULL; }
const char *usb_device_get_partlabel(usb_device *d) { return d ? d->partlabel : NULL; }
const char *usb_device_get_model(usb_device *d) { return d ? d->model : NULL; }
const char *usb_device_get_device_id(usb_device *d) { return d ? d->device_id : NULL; }

/* Class 0 lists every device. */
static int matches(int cls) { return cls == 0 || cls == stick.cls; }
int usb_get_connected_device_number(int cls) { return matches(cls) ? 1 : 0; }

typedef struct usb_list { int count, pos; } usb_list;
int usb_device_get_device_list(int cls, usb_list **list)
{
    if (!list) return -1;
    *list = calloc(1, sizeof **list);
    (*list)->count = matches(cls) ? 1 : 0;
    return 0;
}
void usb_device_free_device_list(usb_list *list) { free(list); }
int usb_device_list_get_count(usb_list *list) { return list ? list->count : 0; }
static int at(usb_list *list, int pos, usb_device **device)
{
    if (!list || !device || pos < 0 || pos >= list->count) return -1;
    list->pos = pos;
    *device = &stick;
    return 0;
}
int usb_device_list_get_first(usb_list *list, usb_device **device) { return at(list, 0, device); }
int usb_device_list_get_last(usb_list *list, usb_device **device) { return list ? at(list, list->count - 1, device) : -1; }
int usb_device_list_get_next(usb_list *list, usb_device **device) { return list ? at(list, list->pos + 1, device) : -1; }
int usb_device_list_get_prev(usb_list *list, usb_device **device) { return list ? at(list, list->pos - 1, device) : -1; }
