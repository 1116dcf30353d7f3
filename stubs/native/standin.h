/* Shared helpers of the C stand-ins for the device's native libraries (stubs/native). */
#ifndef STANDIN_H
#define STANDIN_H
#include <stdlib.h>
#include <string.h>

/* A string the managed marshaller frees with free(): returned strings must come from malloc. */
static inline char *standin_strdup(const char *s) { return s ? strdup(s) : NULL; }

#endif
