namespace System.Runtime.CompilerServices
{
    /// <summary>
    /// Indicates that the attributed element may be <see langword="null"/>, even if the element type is non-nullable.
    /// </summary>
    /// <remarks>
    /// This is similar to how the compiler emits metadata for declarations in C# 8.0
    /// and higher when nullable reference types are enabled.
    ///
    /// We define our own copy of the attribute to avoid consumer assemblies needing to
    /// duplicate the attribute.
    /// </remarks>
    [global::System.AttributeUsage(
        global::System.AttributeTargets.Class |
        global::System.AttributeTargets.Event |
        global::System.AttributeTargets.Field |
        global::System.AttributeTargets.GenericParameter |
        global::System.AttributeTargets.Parameter |
        global::System.AttributeTargets.Property |
        global::System.AttributeTargets.ReturnValue,
        AllowMultiple = false,
        Inherited = false)]
    internal sealed partial class NullableAttribute : global::System.Attribute
    {
        /// <summary>Initializes the attribute with a single byte.</summary>
        public NullableAttribute(byte flag) => NullableFlags = new byte[] { flag };

        /// <summary>Initializes the attribute with the specified array of bytes.</summary>
        public NullableAttribute(byte[] flags) => NullableFlags = flags;
    }
}
