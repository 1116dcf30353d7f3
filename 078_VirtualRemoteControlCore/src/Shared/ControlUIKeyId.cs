namespace VirtualRemoteControl.Core.Shared
{
    /// <summary>
    /// Keys of the remote: keys the pads receive (UpKey ..., kKeyUp ... in the key-code converter)
    /// and keys the pads send as virtual keys (Play ..., KeyPlay ... in the playback view model).
    /// Names of two generations for one key are aliases.
    /// </summary>
    public enum ControlUIKeyId
    {
        UpKey = 0,
        DownKey,
        LeftKey,
        RightKey,
        OkKey,
        ReturnKey,
        ExitKey,
        PlaybackKey,
        InfoKey,
        BackKey,
        DSRKey,
        VoiceKey,
        VirtualBackKey,
        kKeyAndoridMenu,
        kKeyMore,
        kKeyHome,

        Play,
        Pause,
        Stop,
        Next,
        Previous,
        Rewind,
        FastForward,
        Exit,
        Option,
        More,
        Enter,

        // Other names of the values above.
        kKeyUp = UpKey,
        kKeyDown = DownKey,
        kKeyLeft = LeftKey,
        kKeyRight = RightKey,
        kKeyOK = OkKey,
        kKeyReturn = ReturnKey,
        kKeyExit = ExitKey,
        kKeyPlayBack = PlaybackKey,
        KeyPlay = Play,
        KeyPause = Pause,
        KeySkipForward = Next,
        KeySkipBack = Previous,
        KeyRewind = Rewind,
        KeyFastForward = FastForward,
    }
}
