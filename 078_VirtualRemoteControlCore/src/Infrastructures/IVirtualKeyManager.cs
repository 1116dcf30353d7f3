using VirtualRemoteControl.Core.Shared;

namespace VirtualRemoteControl.Core.Infrastructures
{
    /// <summary>
    /// Sends the key presses of the pads to the TV as virtual keys. With ungrab, the pad's own grab
    /// of that key is released around the send.
    /// </summary>
    public interface IVirtualKeyManager
    {
        void SendVKForMenuItemId(MenuItemId menuItemId, bool ungrab = false);
        void SendVKForControlUIKey(ControlUIKeyId keyId, bool ungrab = false);
        void SendVKForLFDScreenLock();
    }
}
