namespace Tizen.TV.System
{
    /// <summary>The kinds of key lock that the key-lock interop sets and reads.</summary>
    public class KeyLockControlMan
    {
        public enum KeyLockType_k { }
    }
}
