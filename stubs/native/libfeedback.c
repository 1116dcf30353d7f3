/* Stand-in for the feedback library (libfeedback), sounds of user actions: playing needs an initialized
 * session (else -22); a play or stop is otherwise done (0). */
#include "standin.h"

static int initialized;

int feedback_initialize(void) { initialized = 1; return 0; }
int feedback_deinitialize(void) { if (!initialized) return -22; initialized = 0; return 0; }
int feedback_play(int pattern) { return initialized ? 0 : -22; }
int feedback_play_type(int type, int pattern) { return initialized ? 0 : -22; }
int feedback_stop(void) { return initialized ? 0 : -22; }
