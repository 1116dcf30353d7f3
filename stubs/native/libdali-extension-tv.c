/* Stand-in for libdali-extension-tv.so.0 (the TV extension library of the rendering engine): its steady
   clock, read by 049's SteadyClock (Interop.DaliExtensionTV). Monotonic time since an arbitrary start. */
#include "standin.h"
#include <stdint.h>
#include <time.h>

uint64_t CSharp_DaliExt_GetNanoseconds(void)
{
    struct timespec ts;
    clock_gettime(CLOCK_MONOTONIC, &ts);
    return (uint64_t)ts.tv_sec * 1000000000ULL + (uint64_t)ts.tv_nsec;
}

uint32_t CSharp_DaliExt_GetMilliseconds(void)
{
    return (uint32_t)(CSharp_DaliExt_GetNanoseconds() / 1000000ULL);
}
