/* Stand-in for the system event library (libcapi-sys-event): the system and session message buses
 * (0 and 1) are ready at once (1, as the callers read it); any other bus is an invalid parameter (-22). */
#include "standin.h"

int sys_event_is_dbus_ready(int bus) { return bus == 0 || bus == 1; }
int sys_event_wait_for_dbus_ready(int bus, unsigned int timeout) { return bus == 0 || bus == 1 ? 1 : -22; }
