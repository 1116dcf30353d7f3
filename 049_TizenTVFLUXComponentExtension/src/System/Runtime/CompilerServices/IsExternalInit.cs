/*
 * Declares the two attributes C# uses to record nullable reference annotations. NullableAttribute
 * carries an array of flags, and NullableContextAttribute carries a single flag. Both are
 * internal, sealed and not inherited, and each is marked with the Embedded attribute.
 */
using System;

namespace System.Runtime.CompilerServices
{
  [AttributeUsage(AttributeTargets.Class
                  | AttributeTargets.Property
                  | AttributeTargets.Field
                  | AttributeTargets.Event
                  | AttributeTargets.Parameter
                  | AttributeTargets.ReturnValue
                  | AttributeTargets.GenericParameter,
                  AllowMultiple = false, Inherited = false)]
  [global::Microsoft.CodeAnalysis.Embedded]
  internal sealed class NullableAttribute : Attribute
  {
    public readonly byte[] NullableFlags;

    /// <summary>
    /// The single-byte form is wrapped in a one-element array; the array form keeps the caller's
    /// array reference without copying it.
    /// </summary>
    public NullableAttribute(byte d) => this.NullableFlags = new byte[] { d};
    public NullableAttribute(byte[] d) => this.NullableFlags = d;
  }

  [AttributeUsage(AttributeTargets.Class
                  | AttributeTargets.Struct
                  | AttributeTargets.Method
                  | AttributeTargets.Interface
                  | AttributeTargets.Delegate,
                  AllowMultiple = false, Inherited = false)]
  [global::Microsoft.CodeAnalysis.Embedded]
  internal sealed class NullableContextAttribute : Attribute
  {
    public readonly byte Flag;

    public NullableContextAttribute(byte d) => this.Flag = d;
  }
}
