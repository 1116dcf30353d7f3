/* Stand-in for the device itself, preloaded (LD_PRELOAD) into the programs and tests run here:
 * - the device's native libraries are opened by absolute paths (/usr/lib/lib*.so.N) that do not exist
 *   here: dlopen of such a path, or of a bare name, opens the C stand-in of the same name built beside
 *   this file (stubs/native/out), with or without its version suffix;
 *   a system library named by a device path that does not exist here opens this system's copy;
 * - /proc/self/attr/current holds the process's security label on the device; here the kernel has no
 *   security module, so it is read from out/attr-current;
 * - a device library path (/usr/lib/lib*.so*) checked for presence (stat, lstat) answers with its
 *   C stand-in's file where one is built. */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <fcntl.h>
#include <limits.h>
#include <stdarg.h>
#include <stdio.h>
#include <string.h>
#include <unistd.h>

static char standin_dir[PATH_MAX];

static const char *dir(void)
{
    if (!standin_dir[0]) {
        Dl_info info;
        if (dladdr((void *)dir, &info) && info.dli_fname) {
            strncpy(standin_dir, info.dli_fname, PATH_MAX - 1);
            char *slash = strrchr(standin_dir, '/');
            if (slash) *slash = 0; else strcpy(standin_dir, ".");
        }
    }
    return standin_dir;
}

static const char *label_path(const char *path, char *buf)
{
    if (path && (strcmp(path, "/proc/self/attr/current") == 0 || strcmp(path, "/proc/thread-self/attr/current") == 0)) {
        snprintf(buf, PATH_MAX, "%s/attr-current", dir());
        return buf;
    }
    return path;
}

/* The stand-in that serves a library name, or NULL where none is built. */
static const char *standin_for(const char *file, char *buf)
{
    if (!file) return NULL;
    if (file[0] == '/' && access(file, F_OK) == 0) return NULL;
    const char *base = strrchr(file, '/');
    base = base ? base + 1 : file;
    snprintf(buf, PATH_MAX, "%s/%s", dir(), base);
    for (;;) {
        if (access(buf, F_OK) == 0) return buf;
        char *so = strstr(buf, ".so.");
        if (!so) break;
        char *dot = strrchr(buf, '.');
        if (dot <= so + 2) break;
        *dot = 0;
    }
    char *so = strstr(buf + strlen(dir()), ".so");
    if (!so) {
        strncat(buf, ".so", PATH_MAX - strlen(buf) - 1);
        if (access(buf, F_OK) == 0) return buf;
    }
    return NULL;
}

void *dlopen(const char *file, int mode)
{
    static void *(*real)(const char *, int);
    if (!real) real = (void *(*)(const char *, int))dlsym(RTLD_NEXT, "dlopen");
    char buf[PATH_MAX];
    const char *mapped = standin_for(file, buf);
    if (mapped) return real(mapped, mode);
    void *handle = real(file, mode);
    /* A system library named by the device's path (/usr/lib/libc.so.6): the one this system has. */
    if (!handle && file && file[0] == '/' && access(file, F_OK) != 0)
        handle = real(strrchr(file, '/') + 1, mode);
    return handle;
}

static int mode_of(int flags, va_list ap)
{
    return (flags & (O_CREAT | O_TMPFILE)) ? va_arg(ap, int) : 0;
}

int open(const char *path, int flags, ...)
{
    static int (*real)(const char *, int, ...);
    if (!real) real = (int (*)(const char *, int, ...))dlsym(RTLD_NEXT, "open");
    va_list ap; va_start(ap, flags); int mode = mode_of(flags, ap); va_end(ap);
    char buf[PATH_MAX];
    return real(label_path(path, buf), flags, mode);
}

int open64(const char *path, int flags, ...)
{
    static int (*real)(const char *, int, ...);
    if (!real) real = (int (*)(const char *, int, ...))dlsym(RTLD_NEXT, "open64");
    va_list ap; va_start(ap, flags); int mode = mode_of(flags, ap); va_end(ap);
    char buf[PATH_MAX];
    return real(label_path(path, buf), flags, mode);
}

int openat(int dirfd, const char *path, int flags, ...)
{
    static int (*real)(int, const char *, int, ...);
    if (!real) real = (int (*)(int, const char *, int, ...))dlsym(RTLD_NEXT, "openat");
    va_list ap; va_start(ap, flags); int mode = mode_of(flags, ap); va_end(ap);
    char buf[PATH_MAX];
    return real(dirfd, label_path(path, buf), flags, mode);
}

int openat64(int dirfd, const char *path, int flags, ...)
{
    static int (*real)(int, const char *, int, ...);
    if (!real) real = (int (*)(int, const char *, int, ...))dlsym(RTLD_NEXT, "openat64");
    va_list ap; va_start(ap, flags); int mode = mode_of(flags, ap); va_end(ap);
    char buf[PATH_MAX];
    return real(dirfd, label_path(path, buf), flags, mode);
}

/* A device library path whose presence is checked: the stand-in's file where one is built. */
static const char *library_path(const char *path, char *buf)
{
    if (path && strncmp(path, "/usr/lib/", 9) == 0 && strstr(path, ".so")) {
        const char *mapped = standin_for(path, buf);
        if (mapped) return mapped;
    }
    return path;
}

int __xstat64(int ver, const char *path, void *st)
{
    static int (*real)(int, const char *, void *);
    if (!real) real = (int (*)(int, const char *, void *))dlsym(RTLD_NEXT, "__xstat64");
    char buf[PATH_MAX];
    return real(ver, library_path(path, buf), st);
}

int stat64(const char *path, void *st)
{
    static int (*real)(const char *, void *);
    if (!real) real = (int (*)(const char *, void *))dlsym(RTLD_NEXT, "stat64");
    char buf[PATH_MAX];
    return real(library_path(path, buf), st);
}

int __lxstat64(int ver, const char *path, void *st)
{
    static int (*real)(int, const char *, void *);
    if (!real) real = (int (*)(int, const char *, void *))dlsym(RTLD_NEXT, "__lxstat64");
    char buf[PATH_MAX];
    return real(ver, library_path(path, buf), st);
}
