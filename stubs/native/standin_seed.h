/* Shared by the C stand-ins that answer from a key=value file shipped beside their .so (stubs/native/out):
 * a library including it defines _GNU_SOURCE before any include (for dladdr);
 * blank lines and lines starting with '#' are skipped; the value is the text after the first '='. */
#ifndef STANDIN_SEED_H
#define STANDIN_SEED_H
#include <dlfcn.h>
#include <limits.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

/* Calls add(key, value) for each line of the file `name` found in the directory of the library
 * holding `anchor` (any function of that library). */
static inline void standin_seed_read(const char *name, void *anchor, void (*add)(const char *key, const char *value))
{
    Dl_info info;
    char path[PATH_MAX];
    if (!dladdr(anchor, &info) || !info.dli_fname) return;
    snprintf(path, sizeof path, "%s", info.dli_fname);
    char *slash = strrchr(path, '/');
    if (slash) slash[1] = 0; else path[0] = 0;
    strncat(path, name, sizeof path - strlen(path) - 1);
    FILE *f = fopen(path, "r");
    if (!f) return;
    char line[4096];
    while (fgets(line, sizeof line, f)) {
        line[strcspn(line, "\r\n")] = 0;
        if (!line[0] || line[0] == '#') continue;
        char *eq = strchr(line, '=');
        if (!eq) continue;
        *eq = 0;
        add(line, eq + 1);
    }
    fclose(f);
}
#endif
