namespace VirtualRemoteControl.Core.Shared
{
    /// <summary>
    /// Kind of pad. The parser's names (kNumericPadSolo ...), the page factory's names
    /// (NumericPad ...) and the state writer's names (NUMBER, written as "number" ...) are aliases
    /// where they name the same pad.
    /// </summary>
    public enum CategoryKind
    {
        kUnknown = 0,
        kNumericPadSolo,
        kColorPadSolo,
        kPlaybackPad,
        // The secure pad.
        SECURITY,
        MBRNUMBER,
        TTX,
        MBRTTX,
        QTT_SELECTION,

        // Other names of the values above.
        NONE = kUnknown,
        NumericPad = kNumericPadSolo,
        NUMBER = kNumericPadSolo,
        ColorPad = kColorPadSolo,
        QTT_ONE_TOUCH = kColorPadSolo,
        PlaybackPad = kPlaybackPad,
        CONTROL = kPlaybackPad,
        MBRPLAYER_CONTROL = kPlaybackPad,
        Tool = SECURITY,
    }
}
