/*
 * Declares an internal marker attribute, applicable to any target, that tags embedded support
 * types.
 */
using System;

namespace Microsoft.CodeAnalysis
{
    [AttributeUsage(AttributeTargets.All, AllowMultiple = false)]
  internal sealed class EmbeddedAttribute : Attribute
  {
  }
}
