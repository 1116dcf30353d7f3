namespace Microsoft.CodeAnalysis
{
    //
    // Summary:
    //     Indicates that the compiler created a generated type.
    internal sealed class EmbeddedAttribute : global::System.Attribute
    {
        //
        // Summary:
        //     Initializes a new instance of the Microsoft.CodeAnalysis.EmbeddedAttribute class.
        public EmbeddedAttribute()
        {
        }
    }
}
