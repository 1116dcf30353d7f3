using Tizen.NUI.BaseComponents;

namespace Tizen.TV.NUI
{
    public partial class Slider : Control
    {
        /// <summary>
        /// Creates a new instance of a Slider.
        /// @since_tizen 6
        /// </summary>
        /// <param name="attrs">The slider attributes</param>
        /// <since_tizen> 6 </since_tizen>
        public Slider(Attributes attrs = null) : base(attrs, "Slider")
        {
            // Base constructor runs first and may already have filled sliderAttrs through
            // OnUpdate.
            TNLog.D("Create with attributes");

            // Falls back to an empty attribute set so later reads of sliderAttrs members never hit
            // null.
            if (sliderAttrs == null)
            {
                // init
                sliderAttrs = new Attributes();
            }
            // Builds the child views; it runs after the base constructor, so any OnUpdate from the
            // base that reaches ApplyComponents runs before these views exist.
            Initialize();
        }

        /// <summary>
        /// Creates a new instance of a Slider.
        /// @since_tizen 6
        /// </summary>
        /// <param name="style">The style name</param>
        /// <since_tizen> 6 </since_tizen>
        public Slider(string style) : base(style, "Slider")
        {
            // The style name is resolved by the base class, which may call OnUpdate with the
            // matching attributes.
            TNLog.D("Create with sytle, style = " + style);

            // Same fallback as in the attribute constructor.
            if (sliderAttrs == null)
            {
                // init
                sliderAttrs = new Attributes();
            }
            Initialize();
        }
    }
}
