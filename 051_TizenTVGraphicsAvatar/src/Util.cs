/*
 * Static helpers: a logged file-existence check, a walk up a view's parents to decide whether it
 * is shown, and a Cynara privilege check that throws when the process lacks the permission.
 */
using System;
using System.IO;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.Security;
using Tizen.TV.Security.Privilege;
using static Tizen.TV.Graphics.Avatar.Log;

namespace Tizen.TV.Graphics.Avatar
{
    internal static class Util
    {
        public static bool IsFileExist(string absFilePath)
        {
            if (!File.Exists(absFilePath))
            {
                E($"{absFilePath} is not found");
                return false;
            }
            return true;
        }

        internal static bool CheckVisibilityFromViewToRoot(View startView)
        {
            try
            {
                if (!startView.Visibility)
                {
                    return false;
                }
                // Each ancestor that is a View or a Layer must be visible; a single hidden
                // ancestor makes the result false.
                for (var parent = startView.GetParent(); parent != null; parent = parent.GetParent())
                {
                    var parentView = parent as View;
                    if (parentView != null)
                    {
                        if (!parentView.Visibility)
                        {
                            return false;
                        }
                    }
                    var parentLayer = parent as Layer;
                    if (parentLayer != null)
                    {
                        if (!parentLayer.Visibility)
                        {
                            return false;
                        }
                    }
                }
                return true;
            }
            catch (Exception exception)
            {
                // Any exception, including one from a null startView, is logged and reported as
                // not visible.
                E(exception.Message.ToString());
                return false;
            }
        }

        public static void CheckPrivilege()
        {
            string permission = "http://tizen.org/privilege/internal/default/platform";
            int res = Cynara.CynaraInitialize(false);
            if (res != 0)
            {
                throw new Exception("Cynara Initialization Fail");
            }
            try
            {
                // Checks the permission for the process's own security label, read from procfs,
                // with an empty client session and the current uid.
                res = Cynara.CynaraCheck(File.ReadAllText("/proc/self/attr/current"), "",
                                Cynara.GetUid(), permission);
                // Any result other than the single accepted value is denied with a
                // MethodAccessException naming the permission.
                if (res != 2)
                {
                    throw new MethodAccessException(permission);
                }
            }
            finally
            {
                // CynaraFinish runs even when reading the label or the check throws; an
                // initialization failure throws before the try and skips it.
                Cynara.CynaraFinish();
            }
        }
    }
}
