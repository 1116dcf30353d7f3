/* Stand-in for the touch-interaction service's library (libtouch-interactive-api): enabling auto-scale
 * or triggering a calibration starts an interaction; accepting or rejecting its result ends it, and
 * fails (-1) when no interaction is running. */
#include "standin.h"

static int running;

int tis_is_touch_interaction_running(int *result) { if (!result) return -1; *result = running; return 0; }
int tis_enable_auto_scale(void) { running = 1; return 0; }
int tis_trigger_calibration(void) { running = 1; return 0; }
int tis_accept_auto_scale_result(void) { if (!running) return -1; running = 0; return 0; }
int tis_reject_auto_scale_result(void) { if (!running) return -1; running = 0; return 0; }
