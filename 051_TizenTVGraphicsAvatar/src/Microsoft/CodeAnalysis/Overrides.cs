/*
 * Declares internal attribute types under the Microsoft.CodeAnalysis and
 * System.Runtime.CompilerServices namespaces, so references to these names resolve inside this
 * assembly. The two nullable attributes only record the byte flags passed to their constructors.
 */
namespace Microsoft.CodeAnalysis
{
    internal sealed class EmbeddedAttribute : global::System.Attribute { }
}

namespace System.Runtime.CompilerServices
{
    // emit by .net5.0 / .net6.0 compiler for the purpose of code analysis
    [global::System.AttributeUsage(global::System.AttributeTargets.Class | global::System.AttributeTargets.Struct | global::System.AttributeTargets.Method |
                                   global::System.AttributeTargets.Interface | global::System.AttributeTargets.Delegate, AllowMultiple = false, Inherited = false)]
    internal sealed class NullableContextAttribute : global::System.Attribute
    {
        public readonly byte Flag;

        public NullableContextAttribute(byte f) => Flag = f;
    }

    // emit by .net5.0 / .net6.0 compiler for the purpose of code analysis
    [global::System.AttributeUsage(global::System.AttributeTargets.Class | global::System.AttributeTargets.Property | global::System.AttributeTargets.Field |
                                   global::System.AttributeTargets.Event | global::System.AttributeTargets.Parameter | global::System.AttributeTargets.ReturnValue | global::System.AttributeTargets.GenericParameter, AllowMultiple = false, Inherited = false)]
    internal sealed class NullableAttribute : global::System.Attribute
    {
        public readonly byte[] NullableFlags;

        /// <summary>
        /// Wraps the single flag in a one-element array, so both constructors expose NullableFlags
        /// in the same shape; for example, 1 becomes { 1 }.
        /// </summary>
        public NullableAttribute(byte f) => NullableFlags = new byte[] { f };

        /// <summary>
        /// The caller's array is stored by reference, so later changes to it show through
        /// NullableFlags.
        /// </summary>
        public NullableAttribute(byte[] f) => NullableFlags = f;
    }
}
