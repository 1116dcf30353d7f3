/* Stand-in for the signage system manager interface (libep-system-manager-interface): the USB-C
 * preference type is kept in memory (starting 0); a set stores it and a get answers it (0 on success). */
#include "standin.h"

static int usb_preference;

int ep_get_usb_preference(int *type) { if (!type) return -1; *type = usb_preference; return 0; }
int ep_set_usb_preference(int type) { if (type < 0) return -1; usb_preference = type; return 0; }
