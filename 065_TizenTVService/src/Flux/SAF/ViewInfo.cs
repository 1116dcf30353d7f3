/*
 * Plain data holders passed along with navigation. CurrentViewInfo holds a focus widget and a
 * parameter. When a ViewInfo reaches RouterBase.Navigate, the FocusWidget found through its
 * currentViewInfo is logged. NavigateViewInfo describes how the next view is opened: whether it
 * replaces history, its parent layout, whether a view is destroyed, its ViewType, a parameter, an
 * ID and a widget to focus. Every property is a plain get/set over a private field, with no
 * checks.
 */
using System.Reflection.Metadata;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;


namespace Tizen.TV.Service.Flux.SAF
{
    public class CurrentViewInfo
    {
        /// <summary>
        /// This public ID field is separate from FocusWidget, and nothing here keeps the two in
        /// step.
        /// </summary>
        public string focusWidgetID;

        FluxView focusWidget;
        object parameter;


        public CurrentViewInfo()
        {
            focusWidget = null;
            parameter = null;
        }

        public FluxView FocusWidget { 
            get {
                return focusWidget;
            }
            set {
                focusWidget = value;
            }
        }

        public object Parameter {
            get {
                return parameter;
            }
            set {
                parameter = value;
            }
        }

    };


    public class NavigateViewInfo {

        bool isReplaceHistory;
        FLUX.Component.Layout parentView;
        bool isDestroyView;
        ViewType viewType;
        object parameter;
        string viewID;

        FluxView focusWidget;

        /// <summary>
        /// With these defaults there is no history replacement and no destroy, the type is
        /// ViewType.DEFAULT, and the other fields are null, so callers set only what differs.
        /// </summary>
        public NavigateViewInfo()
        {
            this.isReplaceHistory = false;
            this.viewType = ViewType.DEFAULT;
            this.isDestroyView = false;
            this.parentView = null;
            this.parameter = null;
            // ViewID starts as an empty string rather than null.
            this.viewID = "";
            this.focusWidget = null;
        }

        public bool IsReplaceHistory {
            get {
                return isReplaceHistory;
            }
            set {
                isReplaceHistory = value;
            }
        }

        public FLUX.Component.Layout ParentView {
            get {
                return parentView;
            }
            set {
                parentView = value;
            }
        }

        public bool IsDestroyView {
            get {
                return isDestroyView;
            }
            set {
                isDestroyView = value;
            }
        }

        public ViewType ViewType {
            get {
                return viewType;
            }
            set {
                viewType = value;
            }
        }

        public object Parameter {
            get {
                return parameter;
            }
            set {
                parameter = value;
            }
        }

        public string ViewID {
            get {
                return viewID;
            }
            set {
                viewID = value;
            }
        }

        public FluxView FocusWidget { 
            get {
                return focusWidget;
            }
            set {
                focusWidget = value;
            }
        }
    };
}
