/*
 * Options for PAM: a user priority list, whether to force taking a resource, a target window, and
 * whether to use transitions. By default the list and window are null, force is true and
 * transition is false.
 */
using System.Collections.Generic;
using Tizen.NUI;

namespace Tizen.TV.System.PAM
{
	 public struct PAMAttribute
    {
        public List<PAMResource> UserPriorityList;
        public bool ForceTakeResource;
        public bool UseTransition;
        public Window window;

        public PAMAttribute(List<PAMResource> _userPriorityList = null,bool _forceTakeResource = true,Window _window = null,bool _useTransition = false)
        {
            UserPriorityList = _userPriorityList;
            ForceTakeResource = _forceTakeResource;
            window = _window;
            UseTransition = _useTransition;
        }
    }
}
