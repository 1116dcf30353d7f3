using System;
using System.ComponentModel;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;

namespace Tizen.TV.FLUX.Component
{
    /// <summary>
    ///  Pagination
    /// </summary>
    public class Pagination : PaginationBase
    {
        /// <summary>
        /// Set in Initialize and cleared on dispose. Every method that reads it needs a live
        /// instance.
        /// </summary>
        PaginationPresetBase paginationPreset = null;
        /// <summary>
        /// Null until a theme or caller sets it. Dots created later also receive this value.
        /// </summary>
        Color pageOverlayColor = null;

        /// <summary>
        /// Theme ColorFlag for ActiveOverlayColor
        /// </summary>
        public const string PageOverlayThemeColor = "PageOverlayColorInternal";

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="preset">Type of preset to create</param>
        public Pagination(string preset = "C_Pagination_01") : base(preset)
        {
            // Throws ArgumentNullException when the base preset is not a PaginationPresetBase.
            Initialize();
        }

        /// <summary>
        /// Set color by property for internal use.<br />
        ///    This protected node will not be exposed in the <see cref="FLUX">UIConfig</see>.
        /// </summary>
        /// <param name="property">Property name</param>
        /// <param name="color">Specific color to update</param>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public override bool SetColorByPropertyInternal(string property, Color color)
        {
            // Returns true when this class or the base handled the property, and false for an
            // unknown name.
            switch (property)
            {
                case PageOverlayThemeColor:
                    PageOverlayColorInternal = color;
                    return true;
                default:
                    if (base.SetColorByPropertyInternal(property, color))
                    {
                        return true;
                    }
                    break;
            }
            return false;
        }

        /// <summary>
        /// Called when it is in the process of disposing.
        /// </summary>
        /// <param name="type">Dispose types</param>
        protected override void Dispose(DisposeTypes type)
        {
            // Repeated dispose calls return early.
            if (disposed)
            {
                return;
            }

            if(type == DisposeTypes.Explicit)
            {
                //Called by User
                //Release your own managed resources here.
                //You should release all of your own disposable objects here.
            }

            base.Dispose(type);
            // Cleared after base disposal, so step or image updates must not run after this.
            paginationPreset = null;
        }

        /// <summary>
        /// Grows or shrinks the dots to match TotalStep, then relays out.
        /// </summary>
        internal override void UpdatePageImages()
        {
            if (paginationPreset.Steps.Count == TotalStep)
            {
                // Do Nothing;
            }
            else if (paginationPreset.Steps.Count < TotalStep)
            {
                for (int i = paginationPreset.Steps.Count; i < TotalStep; i++)
                {
                    FrameImageBox image = paginationPreset.CreateStep() as FrameImageBox;
                    // Only FrameImageBox steps receive the dot size and overlay colour.
                    if (image != null)
                    {
                        if (DotSize != null)
                        {
                            image.UnitSize = DotSize;
                        }

                        image.OverlayColor = pageOverlayColor;
                    }
                }
            }
            else
            {
                // The current step is clamped before dots are removed, so it never points past the
                // last remaining dot. With TotalStep 0 it becomes -1.
                if (CurrentStep >= TotalStep)
                {
                    CurrentStep = TotalStep - 1;
                }
                // Each dot is unparented before disposal, then all surplus entries are removed
                // from the list in one range.
                for (int i = TotalStep; i < paginationPreset.Steps.Count; i++)
                {
                    paginationPreset.Steps[i].Unparent();
                    paginationPreset.Steps[i].Dispose();
                }
                paginationPreset.Steps.RemoveRange(TotalStep, paginationPreset.Steps.Count - TotalStep);
            }

            UpdateLayout();

            if (paginationPreset.Steps.Count == 0)
            {
                // With no dots there is nothing to reset, so -1 stops the next UpdateStep from
                // touching a removed index.
                previousStep = -1;
            }
        }

        internal override void UpdateStep()
        {
            if (previousStep == CurrentStep)
            {
                //Do Nothing;
            }
            else
            {
                if (CheckStepValue(CurrentStep))
                {
                    // These bounds checks keep the index inside Steps, which can be shorter than
                    // the step range.
                    if (CurrentStep < paginationPreset.Steps.Count)
                    {
                        paginationPreset.SetFocused(paginationPreset.Steps[CurrentStep]);
                    }
                }

                if (CheckStepValue(previousStep))
                {
                    if (previousStep < paginationPreset.Steps.Count)
                    {
                        paginationPreset.SetNormal(paginationPreset.Steps[previousStep]);
                    }
                }

                // Recorded even when no dot was focused, so the next change resets only an index
                // that was checked.
                previousStep = CurrentStep;
            }
        }

        /// <summary>
        /// Setting the colour recolours every existing dot at once.
        /// </summary>
        internal Color PageOverlayColorInternal
        {
            get => pageOverlayColor;
            set
            {
                pageOverlayColor = value;
                UpdatePageOverlayColor();
            }
        }

        void Initialize()
        {
            paginationPreset = preset as PaginationPresetBase;
            if (paginationPreset == null)
            {
                throw new ArgumentNullException($"preset was wrong : {preset}");
            }
        }

        void UpdatePageOverlayColor()
        {
            // Only FrameImageBox steps receive the overlay colour; steps of any other type are
            // skipped.
            foreach (var step in paginationPreset.Steps)
            {
                if (step is FrameImageBox image)
                {
                    image.OverlayColor = pageOverlayColor;
                }
            }
        }

        /// <summary>
        /// This is the identifier of a Color that is defined in system color themes.
        /// </summary>
        [Obsolete("ThemeOverlayColorPreset is deprecated. Please use pagination.ThemeColor[Pagination.PageOverlayThemeColor].ColorPreset = CP_Point5100")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public string ThemeOverlayColorPreset
        {
            // This obsolete wrapper reads and writes the same ThemeColor entry used for the
            // overlay colour.
            get => ThemeColor[PageOverlayThemeColor].ColorPreset;
            set => ThemeColor[PageOverlayThemeColor].ColorPreset = value;
        }

        /// <summary>
        /// This is the identifier of a Color that is defined in system color themes.
        /// </summary>
        [Obsolete("ThemeOverlayColorChip is deprecated. Please use pagination.ThemeColor[Pagination.PageOverlayThemeColor].ColorChip = CC_Basic2100")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public string ThemeOverlayColorChip
        {
            get => ThemeColor[PageOverlayThemeColor].ColorChip;
            set => ThemeColor[PageOverlayThemeColor].ColorChip = value;
        }
    }
}
