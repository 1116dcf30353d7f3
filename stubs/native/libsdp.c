/* Stand-in for the device's secure download package installer (/usr/lib/libsdp.so.0), the functions part
 * 056 calls (Tizen.TV.Security.SDP.API): a package, read from its file or given as a buffer, is kept as
 * the installed package; a file that cannot be read or an empty package fails (-1). */
#include <stdio.h>
#include "standin.h"

static unsigned char *installed;
static unsigned installed_size;

static int install(const unsigned char *data, unsigned size)
{
    if (!data || !size) return -1;
    free(installed);
    installed = malloc(size);
    memcpy(installed, data, size);
    installed_size = size;
    return 0;
}

int sdp_install_from_file(const char *path, unsigned options, void *key)
{
    FILE *f = path ? fopen(path, "rb") : NULL;
    if (!f) return -1;
    fseek(f, 0, SEEK_END);
    long size = ftell(f);
    rewind(f);
    unsigned char *buf = malloc(size > 0 ? size : 1);
    int ret = size > 0 && buf && fread(buf, 1, size, f) == (size_t)size ? install(buf, (unsigned)size) : -1;
    fclose(f);
    free(buf);
    return ret;
}

int sdp_install_from_buffer(const unsigned char *buffer, unsigned size, unsigned options, void *key)
{
    return install(buffer, size);
}
