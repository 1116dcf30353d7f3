using VirtualRemoteControl.Core.Shared;
using VirtualRemoteControl.Core.Infrastructures;
using Tizen.TV.Application.Window;
using Tizen.TV.FLUX;
using Tizen.NUI;

namespace VirtualRemoteControl.TizenTV.Infrastructures;

/// <summary>
/// Sends the simulated remote key presses for on-screen pad buttons and playback controls through a
/// single virtual key device. Create must run before any Send method, and Destroy only after
/// Create, because _vk is null until then.
/// </summary>
public class TizenTVVirtualKeyManager : IVirtualKeyManager
{
    public const string DeviceName = "virtual key device";
    /// <summary>
    /// Raw key code used for the numeric pad's back button, kept beside the library's KeyCode
    /// values.
    /// </summary>
    const uint KeyBackSpace = 22;
    /// <summary>
    /// Raw key code sent for the Option control key, kept beside the library's KeyCode values.
    /// </summary>
    const uint KeyVirtualOption = 579;

    private ILogger _logger;

    private VirtualKey _vk;
    private Dictionary<MenuItemId, uint> _menuItemIdToKeyCodeMap = new Dictionary<MenuItemId, uint>();
    private Dictionary<ControlUIKeyId, uint> _keyIdToKeyCodeMap = new Dictionary<ControlUIKeyId, uint>();

    public TizenTVVirtualKeyManager(ILogger logger)
    {
        _logger = logger;
    }

    /// <summary>
    /// Dictionary.Add throws on a duplicate key, so calling this twice on the same instance throws
    /// while filling the maps.
    /// </summary>
    public void Create()
    {
        _logger.TraceBegin();

        _vk = new VirtualKey(DeviceName);
        InitializeNumericPadKeyCodeMap();
        InitializeOptionPadKeyCodeMap();
        InitializeColorPadKeyCodeMap();
        InitializeKeyIdToCodeMap();

        _logger.TraceEnd();
    }

    public void Destroy()
    {
        _vk.Dispose();
    }

    /// <summary>
    /// Unmapped key ids are ignored without logging. With ungrab set, the exclusive grab on that
    /// key is dropped before sending so the injected press can reach whoever handles it, then taken
    /// again.
    /// </summary>
    public void SendVKForControlUIKey(ControlUIKeyId keyId, bool ungrab = false)
    {
        if(_keyIdToKeyCodeMap.TryGetValue(keyId, out var keyCode))
        {
            if (ungrab)
            {
                var keyName = KeyCode.Instance().GetKeyName(keyCode);
                _logger.Info($"keyName={keyName} for keyCode={keyCode}");
                TVWindow.UnGrabKey(Window.Instance, keyName, TVKeyGrabModes.Exclusive);
            }

            _vk.Send(keyCode, ActionType.Click);

            _logger.Info($"sent keycode={keyCode} for keyId={keyId}");

            if (ungrab)
            {
                var keyName = KeyCode.Instance().GetKeyName(keyCode);
                _logger.Info($"keyName={keyName} for keyCode={keyCode}");
                TVWindow.GrabKey(Window.Instance, keyName, TVKeyGrabModes.Exclusive);
            }
        }
    }
    /// <summary>
    /// Same flow as SendVKForControlUIKey, except that unmapped ids log a warning and regrabbing
    /// waits 20 ms after the send.
    /// </summary>
    public void SendVKForMenuItemId(MenuItemId menuItemId, bool ungrab)
    {
        if ( _menuItemIdToKeyCodeMap.TryGetValue(menuItemId, out var keyCode) )
        {
            if (ungrab)
            {
                var keyName = KeyCode.Instance().GetKeyName(keyCode);
                _logger.Info($"keyName={keyName} for keyCode={keyCode}");
                TVWindow.UnGrabKey(Window.Instance, keyName, TVKeyGrabModes.Exclusive);
            }

            _vk.Send(keyCode, ActionType.Click);
            _logger.Info($"sent keycode={keyCode} for menuItem={menuItemId}");

            if (ungrab)
            {
                // Waits 20 ms before grabbing the key again, so the click is delivered while the
                // key is still released.
                System.Threading.Thread.Sleep(20);
                var keyName = KeyCode.Instance().GetKeyName(keyCode);
                _logger.Info($"keyName={keyName} for keyCode={keyCode}");
                TVWindow.GrabKey(Window.Instance, keyName, TVKeyGrabModes.Exclusive);
            }
        } else
        {
            _logger.Warn($"not found keycode for menuItem={menuItemId}");
        }
    }
    public void SendVKForLFDScreenLock()
    {
        _vk.Send(KeyCode.KeyLFDScreenLock, ActionType.Click);
        _logger.Info($"sent keycode={KeyCode.KeyLFDScreenLock}");
    }

    private void InitializeNumericPadKeyCodeMap()
    {
        _menuItemIdToKeyCodeMap.Add(MenuItemId.NumpadFuncTTXMixButton, KeyCode.KeyTTXMIX);
        _menuItemIdToKeyCodeMap.Add(MenuItemId.Button0, KeyCode.Key0);
        _menuItemIdToKeyCodeMap.Add(MenuItemId.Button1, KeyCode.Key1);
        _menuItemIdToKeyCodeMap.Add(MenuItemId.Button2, KeyCode.Key2);
        _menuItemIdToKeyCodeMap.Add(MenuItemId.Button3, KeyCode.Key3);
        _menuItemIdToKeyCodeMap.Add(MenuItemId.Button4, KeyCode.Key4);
        _menuItemIdToKeyCodeMap.Add(MenuItemId.Button5, KeyCode.Key5);
        _menuItemIdToKeyCodeMap.Add(MenuItemId.Button6, KeyCode.Key6);
        _menuItemIdToKeyCodeMap.Add(MenuItemId.Button7, KeyCode.Key7);
        _menuItemIdToKeyCodeMap.Add(MenuItemId.Button8, KeyCode.Key8);
        _menuItemIdToKeyCodeMap.Add(MenuItemId.Button9, KeyCode.Key9);
        _menuItemIdToKeyCodeMap.Add(MenuItemId.ButtonBack, KeyBackSpace);
        _menuItemIdToKeyCodeMap.Add(MenuItemId.ButtonRatioLeft, KeyCode.KeyLeft);
        _menuItemIdToKeyCodeMap.Add(MenuItemId.ButtonRatioRight, KeyCode.KeyRight);
        _menuItemIdToKeyCodeMap.Add(MenuItemId.ButtonMinus, KeyCode.KeyMinus);
        _menuItemIdToKeyCodeMap.Add(MenuItemId.ButtonEnter, KeyCode.KeyOK);
    }
    /// <summary>
    /// The colour and function buttons deliberately share KeyRed to KeyBlue codes; only the menu
    /// item ids must be unique.
    /// </summary>
    private void InitializeOptionPadKeyCodeMap()
    {
        _menuItemIdToKeyCodeMap.Add(MenuItemId.PortraitOptionColorButtonRed, KeyCode.KeyRed);
        _menuItemIdToKeyCodeMap.Add(MenuItemId.PortraitOptionColorButtonGreen, KeyCode.KeyGreen);
        _menuItemIdToKeyCodeMap.Add(MenuItemId.PortraitOptionColorButtonYellow, KeyCode.KeyYellow);
        _menuItemIdToKeyCodeMap.Add(MenuItemId.PortraitOptionColorButtonBlue, KeyCode.KeyBlue);
        _menuItemIdToKeyCodeMap.Add(MenuItemId.PortraitOptionFuncButtonRed, KeyCode.KeyRed);
        _menuItemIdToKeyCodeMap.Add(MenuItemId.PortraitOptionFuncButtonGreen, KeyCode.KeyGreen);
        _menuItemIdToKeyCodeMap.Add(MenuItemId.PortraitOptionFuncButtonYellow, KeyCode.KeyYellow);
        _menuItemIdToKeyCodeMap.Add(MenuItemId.PortraitOptionFuncButtonBlue, KeyCode.KeyBlue);
        _menuItemIdToKeyCodeMap.Add(MenuItemId.PortraitOptionFuncButtonInformation, KeyCode.KeyInfo);
        _menuItemIdToKeyCodeMap.Add(MenuItemId.PortraitOptionFuncButtonApps, KeyCode.KeyApps);
        _menuItemIdToKeyCodeMap.Add(MenuItemId.PortraitOptionFuncButtonRecord, KeyCode.KeyRecord);
        _menuItemIdToKeyCodeMap.Add(MenuItemId.PortraitOptionFuncButtonPlayback, KeyCode.KeyPlayBack);
        _menuItemIdToKeyCodeMap.Add(MenuItemId.PortraitOptionFuncButtonStop, KeyCode.KeyStop);
    }
    private void InitializeColorPadKeyCodeMap()
    {
        _menuItemIdToKeyCodeMap.Add(MenuItemId.ColorPadColorButtonRed, KeyCode.KeyRed);
        _menuItemIdToKeyCodeMap.Add(MenuItemId.ColorPadColorButtonGreen, KeyCode.KeyGreen);
        _menuItemIdToKeyCodeMap.Add(MenuItemId.ColorPadColorButtonYellow, KeyCode.KeyYellow);
        _menuItemIdToKeyCodeMap.Add(MenuItemId.ColorPadColorButtonBlue, KeyCode.KeyBlue);
    }

    private void InitializeKeyIdToCodeMap()
    {
        _keyIdToKeyCodeMap.Add(ControlUIKeyId.Play, KeyCode.KeyAudioPlay);
        _keyIdToKeyCodeMap.Add(ControlUIKeyId.Pause, KeyCode.KeyAudioPause);
        _keyIdToKeyCodeMap.Add(ControlUIKeyId.Stop, KeyCode.KeyStop);
        _keyIdToKeyCodeMap.Add(ControlUIKeyId.Next, KeyCode.KeyAudioNext);
        // Previous maps to KeyRewind and Rewind maps to KeyPreviousChapter (likewise for
        // FastForward). Check how the receiver interprets these codes before reordering them.
        _keyIdToKeyCodeMap.Add(ControlUIKeyId.Previous, KeyCode.KeyRewind);
        _keyIdToKeyCodeMap.Add(ControlUIKeyId.Rewind, KeyCode.KeyPreviousChapter);
        _keyIdToKeyCodeMap.Add(ControlUIKeyId.FastForward, KeyCode.KeyNextChapter);
        _keyIdToKeyCodeMap.Add(ControlUIKeyId.Exit, KeyCode.KeyExit);
        _keyIdToKeyCodeMap.Add(ControlUIKeyId.Option, KeyVirtualOption);
        _keyIdToKeyCodeMap.Add(ControlUIKeyId.More, KeyCode.KeyMore);
        _keyIdToKeyCodeMap.Add(ControlUIKeyId.Enter, KeyCode.KeyOK);
    }
}
