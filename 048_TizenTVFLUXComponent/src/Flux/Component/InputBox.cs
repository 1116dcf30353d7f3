namespace Tizen.TV.FLUX.Component
{
    /// <summary>The input-box settings of an input field (InputFieldWide).</summary>
    public static class InputBox
    {
        /// <summary>The kind of keyboard the input panel shows.</summary>
        public enum InputMethodTypes
        {
            Normal,
            Number,
            Password,
            Email,
            Url,
        }

        /// <summary>The letter-case values under the names the home app uses.</summary>
        public static class AutoCapitalTypes
        {
            public const Tizen.TV.FLUX.Component.AutoCapitalTypes None = Tizen.TV.FLUX.Component.AutoCapitalTypes.NONE;
        }
    }
}
