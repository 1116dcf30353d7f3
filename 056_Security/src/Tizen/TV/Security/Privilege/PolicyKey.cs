/*
 * Groups a Smack label, a user id and a privilege, all held as strings, into one policy key value.
 */
using System.Runtime.CompilerServices;
using Tizen.TV.Security.Interop;

namespace Tizen.TV.Security.Privilege
{
    internal struct PolicyKey
    {
        internal string policy_key_smacklabel;
        internal string policy_key_uid;
        internal string policy_key_privilege;
    }
}
