/* Stand-in for the TV's registered-device library libcapi-register-device.so (rdm_init, rdm_deinit,
 * rdm_get_list2, called by the settings menu, part 033, to see whether a registered device is connected).
 * No device is registered here: the list is the text "null" of size 0. The list string is malloc'ed; the
 * caller frees it. */
#include "standin.h"

static int inited;

void *rdm_init(void) { inited = 1; return (void *)1; }

void *rdm_deinit(void) { inited = 0; return (void *)1; }

/* Returns non-null on success; the list is JSON text (here "null") and its size the number of devices. */
void *rdm_get_list2(char **json_device_list, long *size)
{
    *json_device_list = standin_strdup("null");
    *size = 0;
    return (void *)1;
}
