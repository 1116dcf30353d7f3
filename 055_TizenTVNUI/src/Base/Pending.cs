// Work in progress: types of the missing rest of Tizen.TV.NUI that are still placeholders here
// (members not yet written from their callers). The part is not in the solution until they are.
namespace Tizen.TV.NUI
{
    public class LinearBridge { public class DataChangeEventArgs : global::System.EventArgs {} }
    public class Tooltip : Control { public new class Attributes : Control.Attributes {} }
    public class Popup : Control {public Popup(string s){} public class FocusChangedEventArgs : global::System.EventArgs {} public class PopupEventArgs : global::System.EventArgs {} }
    public class FrameAnimation : Tizen.NUI.Animation {}
    public class SelectionGroup { protected virtual void SelectionHandler(Selection s){} }
    public class ProgressBar : Control { public new class Attributes : Control.Attributes {} }
    public class CheckBox : Control {}
    public class PhysicsAnimation : Tizen.NUI.Animation {}
    public class Dropdown { public enum ListPosition { Down, Up } }
    public partial class LinearView { public class Item {} public class Group {} }
}
