/* Stand-in for the platform's ahead-of-time compiler library (libdotnet_tv_aot.so, used by 035):
 * there is no native image compiler here; precompiling a DLL that exists succeeds and leaves it as it is. */
#include "standin.h"
#include <unistd.h>

int aot_dll_by_path(const char *path)
{
    return path && access(path, R_OK) == 0 ? 0 : -1;
}
