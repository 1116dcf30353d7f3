/* Stand-in for the panel health monitor (libcapi-phm-tv): the records of a mode are returned as one
 * string "mode:<mode>;extra:<extra>;records:<n>" (malloc'ed, freed by the caller); the known modes are
 * "all" and "daily". Success is 0; a missing or unknown mode is EINVAL (22). */
#include <errno.h>
#include <stdio.h>
#include "standin.h"

int CS_PHM_GET_RECORDS(const char *mode, const char *extra, char **value)
{
    if (!value) return EINVAL;
    *value = NULL;
    if (!mode) return EINVAL;
    int records;
    if (strcmp(mode, "all") == 0) records = 2;
    else if (strcmp(mode, "daily") == 0) records = 1;
    else return EINVAL;
    char buf[512];
    snprintf(buf, sizeof buf, "mode:%s;extra:%s;records:%d", mode, extra ? extra : "", records);
    *value = standin_strdup(buf);
    return 0;
}
