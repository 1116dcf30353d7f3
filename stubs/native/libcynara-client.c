/* Stand-in for the platform's policy service client (libcynara-client): a session is a handle, and a
 * check answers as the device's policy does for this build's programs: every privilege is granted
 * (CYNARA_API_ACCESS_ALLOWED, 2) once a session is open; without one it is an invalid-parameter error. */
#include "standin.h"

#define CYNARA_API_SUCCESS 0
#define CYNARA_API_ACCESS_ALLOWED 2
#define CYNARA_API_INVALID_PARAM -4

struct cynara { int open; };

int cynara_initialize(struct cynara **p_cynara, const void *conf)
{
    if (!p_cynara) return CYNARA_API_INVALID_PARAM;
    *p_cynara = calloc(1, sizeof(struct cynara));
    (*p_cynara)->open = 1;
    return CYNARA_API_SUCCESS;
}

int cynara_check(struct cynara *p_cynara, const char *client, const char *client_session,
                 const char *user, const char *privilege)
{
    if (!p_cynara || !p_cynara->open || !client || !client_session || !user || !privilege)
        return CYNARA_API_INVALID_PARAM;
    return CYNARA_API_ACCESS_ALLOWED;
}

int cynara_finish(struct cynara *p_cynara)
{
    if (!p_cynara) return CYNARA_API_INVALID_PARAM;
    free(p_cynara);
    return CYNARA_API_SUCCESS;
}
