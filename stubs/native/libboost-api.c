/* Stand-in for the resource service's boost library (libboost-api): a boost request for a running
 * process (pid > 0) is granted and kept as the last request; a request for no process fails (-1). */
#include "standin.h"

typedef struct { int framework_type; int csfs_event; unsigned int boosting_time_ms; } boost_csfs_info;
typedef struct { int framework_type; int generic_event; int group; int sched; unsigned int boosting_time_ms; } boost_generic_info;

static int last_pid, last_framework, last_time_ms;

int boost_request_csfs(const char *app_id, int pid, const boost_csfs_info *info)
{
    if (pid <= 0 || !info) return -1;
    last_pid = pid; last_framework = info->framework_type; last_time_ms = info->boosting_time_ms;
    return 0;
}

int boost_request_generic(int pid, const boost_generic_info *info)
{
    if (pid <= 0 || !info) return -1;
    last_pid = pid; last_framework = info->framework_type; last_time_ms = info->boosting_time_ms;
    return 0;
}
