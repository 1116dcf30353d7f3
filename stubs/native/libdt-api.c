/* Stand-in for the device tracker's usage-tracking library (libdt-api): a scenario is started by id
 * and its operations (plain, with an int, with a string) are recorded against it; each call is logged
 * to standard error. Success is 0; a missing id is EINVAL (22) and an operation on a scenario that
 * was never started is ENOENT (2), both positive errno codes as the API returns them. */
#include <errno.h>
#include <stdio.h>
#include "standin.h"

#define MAX_SCENARIOS 64
static char *started[MAX_SCENARIOS];
static int nstarted;

static int is_started(const char *id)
{
    for (int i = 0; i < nstarted; i++)
        if (strcmp(started[i], id) == 0) return 1;
    return 0;
}

int CS_ST_START_CALL(const char *id, int sctype)
{
    if (!id || !*id) return EINVAL;
    if (!is_started(id) && nstarted < MAX_SCENARIOS) started[nstarted++] = strdup(id);
    fprintf(stderr, "ST start %s (type %d)\n", id, sctype);
    return 0;
}

static int operation(const char *id, int sctype, const char *what)
{
    if (!id || !*id) return EINVAL;
    if (!is_started(id)) return ENOENT;
    fprintf(stderr, "ST operation %s (type %d)%s\n", id, sctype, what);
    return 0;
}

int CS_ST_OPERATION_CALL(const char *id, int sctype) { return operation(id, sctype, ""); }

int CS_ST_OPERATION_CALL_INT(const char *id, int param, int sctype)
{
    char what[32];
    snprintf(what, sizeof what, " = %d", param);
    return operation(id, sctype, what);
}

int CS_ST_OPERATION_CALL_STRING(const char *id, const char *param, int sctype)
{
    if (!param) return EINVAL;
    char what[256];
    snprintf(what, sizeof what, " = \"%s\"", param);
    return operation(id, sctype, what);
}
