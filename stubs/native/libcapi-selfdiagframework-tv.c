/* Stand-in for the self-diagnosis framework (libcapi-selfdiagframework-tv): an item exists once a
 * result has been set for it; an existing item is visible and enabled, and running its diagnosis
 * returns the result last set for it. An unknown item is invisible, disabled and not run (false).
 * Copying the diagnosis database succeeds. */
#include <stdio.h>
#include "standin.h"

#define MAX_ITEMS 128
static struct { char *name; int result; } items[MAX_ITEMS];
static int nitems;

static int find(const char *name)
{
    if (!name) return -1;
    for (int i = 0; i < nitems; i++)
        if (strcmp(items[i].name, name) == 0) return i;
    return -1;
}

int CS_SD_ItemResult(const char *name, int result)
{
    if (!name || !*name) return 0;
    int i = find(name);
    if (i < 0) {
        if (nitems == MAX_ITEMS) return 0;
        i = nitems++;
        items[i].name = strdup(name);
    }
    items[i].result = result != 0;
    fprintf(stderr, "SD item %s = %s\n", name, items[i].result ? "pass" : "fail");
    return 1;
}

int CheckVisible(const char *name) { return find(name) >= 0; }
int CheckEnable(const char *name) { return find(name) >= 0; }

int RunSDItemDiagnosis(const char *name)
{
    int i = find(name);
    return i >= 0 && items[i].result;
}

int TVDC_CopyFiles(void) { return 1; }
