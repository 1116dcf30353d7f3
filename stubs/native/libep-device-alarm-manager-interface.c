/* Stand-in for the signage device manager interface (libep-device-alarm-manager-interface): the USB
 * path switch takes mode 0 or 1 (0 on success, -1 for any other mode). */
#include "standin.h"

static int usb_path;

int ep_set_usb_path(int mode) { if (mode != 0 && mode != 1) return -1; usb_path = mode; return 0; }
