/*
 * Converts raw TV key codes into the app's ControlUIKeyId values using one fixed lookup table, and
 * TryConvert is the only way in.
 */
using System.Collections.Generic;
using Tizen.TV.Application.Window;
using VirtualRemoteControl.Core.Shared;

namespace VirtualRemoteControl.TizenTV.Utils;

public static class ControlUIKeyIdConverter
{
    /// <summary>
    /// Code 595 has no KeyCode constant in this class, so it is kept here and added to the table
    /// like the other entries.
    /// </summary>
    private const uint KeyAndroidMenu = 595;

    /// <summary>
    /// A code that isn't in the table returns false and sets keyId to its default value.
    /// </summary>
    public static bool TryConvert(uint keyCode, out ControlUIKeyId keyId)
    {
        return ControlUIKeyCodeToIdDictionary.TryGetValue(keyCode, out keyId);
    }
    /// <summary>
    /// The table is built once, when the type is initialized. A duplicate key would throw at that
    /// point and leave the whole class unusable.
    /// </summary>
    private static readonly Dictionary<uint, ControlUIKeyId> ControlUIKeyCodeToIdDictionary = new Dictionary<uint, ControlUIKeyId>
    {
        { KeyCode.KeyDown, ControlUIKeyId.kKeyDown },
        { KeyCode.KeyUp, ControlUIKeyId.kKeyUp },
        { KeyCode.KeyLeft, ControlUIKeyId.kKeyLeft},
        { KeyCode.KeyRight, ControlUIKeyId.kKeyRight},
        { KeyCode.KeyOK, ControlUIKeyId.kKeyOK},
        { KeyCode.KeyReturn, ControlUIKeyId.kKeyReturn},
        { KeyCode.KeyExit, ControlUIKeyId.kKeyExit},
        { KeyCode.KeyPlayBack, ControlUIKeyId.kKeyPlayBack},
        { KeyAndroidMenu, ControlUIKeyId.kKeyAndoridMenu},
        { KeyCode.KeyMore, ControlUIKeyId.kKeyMore},
        { KeyCode.KeyHome, ControlUIKeyId.kKeyHome}
    };
}
