namespace System.Runtime.CompilerServices
{
    // The other half of NullableAttribute.cs: the flags its constructors set, which make this assembly's copy
    // complete (the compiler uses it in place of its own).
    internal sealed partial class NullableAttribute
    {
        /// <summary>Flags specifying metadata related to nullable reference types.</summary>
        public readonly byte[] NullableFlags;
    }
}
