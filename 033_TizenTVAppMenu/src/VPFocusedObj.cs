/*
 * Three states, OnFocused, OnUnfocused and OnSelected, valued 0 to 2 in order.
 */
namespace Tizen.TV.App.Menu
{
    public enum VPFocusedObj
    {
        OnFocused,
        OnUnfocused,
        OnSelected,
    }
}
