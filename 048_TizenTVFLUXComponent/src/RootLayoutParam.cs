using System;
using Tizen.NUI;
using System.Text.Json;

namespace Tizen.TV.FLUX.Component
{
    /// <summary>
    /// RootLayoutParam is used to decide layout parameters of Root Spec by the size and location of the Root Spec itself.
    /// </summary>
    public partial class RootLayoutParam : FluxLayoutParam
    {
        /// <summary>
        /// Starts as an empty Margin, so the getter returns null only if a caller assigns null
        /// through the setter.
        /// </summary>
        private Margin margin = new Margin();
        /// <summary>
        /// Create RootLayoutParam instance that can be FluxLayoutParam using for LayoutTypes.Linear
        /// </summary>
        public RootLayoutParam()
        {
        }

        /// <summary>
        /// Create RootLayoutParam instance according to type of layout decided.
        /// </summary>
        /// <param name="type">Layout Type. LayoutTypes.Linear</param>
        public RootLayoutParam(LayoutTypes type) : base(type)
        {
        }

        /// <summary>
        /// Setter/Getter property <c>Margin</c> .
        /// </summary>
        public Margin Margin
        {
            get
            {
                return margin;
            }
            set
            {
                margin = value;
            }
        }
    }
}
