/* Stand-in for the signage (LFD) micom library's panel-key lock (name chosen here: liblfd-micom.so): the
 * lock state set is the state read back; it starts from the setting LFD_PANEL_LOCK (1 = locked). */
#include "standin.h"
#include <stdlib.h>

static int lock_state = -1;

static int current(void)
{
    if (lock_state < 0) {
        const char *v = getenv("LFD_PANEL_LOCK");
        lock_state = (v && v[0] == '1') ? 1 : 0;
    }
    return lock_state;
}

int lfd_micom_get_panel_lock(int *locked) { if (!locked) return -1; *locked = current(); return 0; }
int lfd_micom_set_panel_lock(int locked) { lock_state = locked ? 1 : 0; return 0; }
