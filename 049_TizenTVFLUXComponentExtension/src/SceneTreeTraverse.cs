/*
 * Depth-first search of a view subtree for a view with the given ID. It checks each node before
 * its children, in child order, and stops at the first match. A null view returns false, and null
 * children are skipped. Recursion depth grows with tree depth.
 */
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;

namespace Tizen.TV.FLUX.Component.Extension {

    internal class SceneTreeTraverse {

        internal static bool TraverseToFindID(Tizen.NUI.BaseComponents.View view, uint ID) {
            if (view == null) {
                return false;
            } else if (view.ID == ID) {
                FluxExLogger.DebugP("[%d1] Find %d2, %s1", ID, view.ID, 9999999L, 9999999L, 9999999L, view.GetType()?.Name);
                return true;
            } else {
                for (uint i = 0; i < view.ChildCount; i++) {

                    Tizen.NUI.BaseComponents.View tmpView = view.GetChildAt(i);
                    bool ret;
                    if (tmpView != null) {
                        ret = TraverseToFindID(tmpView, ID);
                        if (ret == true) {
                            return true;
                        }
                    }
                }
                return false;
            }
        }
    }
}
