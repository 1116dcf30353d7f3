// Own piece of 049 (missing from the first commit): one slide of the immersive banner, built from its preset
// (C_ImmersiveBannerItem_01/02: video area, main image, and an item area made on demand with a sub image,
// a button and a pagination), written from ImmersiveBanner and ImmersiveBannerBridge.
namespace Tizen.TV.FLUX.Component.Extension.src.Pattern.ImmersiveBanner
{
    internal class ImmersiveBannerItem : Component
    {
        private UnitSize subImageUnitSize;
        private bool enablePagination = true;
        private int totalStep;
        private int currentStep;
        private Padding itemAreaPadding;

        public ImmersiveBannerItem(string presetName) : base(presetName, "ImmersiveBannerItem") { }

        private CImmersiverBannerItem01 ItemPreset => preset as CImmersiverBannerItem01;

        internal Layout VideoArea => ItemPreset?.VideoArea;

        internal ImageBox MainImage => ItemPreset?.MainImage;

        internal Layout ItemArea
        {
            get => ItemPreset?.ItemArea;
            set { if (ItemPreset != null) ItemPreset.ItemArea = value; }
        }

        internal ImageBox SubImage
        {
            get => ItemPreset?.SubImage;
            set { if (ItemPreset != null) ItemPreset.SubImage = value; }
        }

        internal ButtonBasicText Button
        {
            get => ItemPreset?.Button;
            set { if (ItemPreset != null) ItemPreset.Button = value; }
        }

        internal Component Pagination
        {
            get => ItemPreset?.Pagination;
            set { if (ItemPreset != null) ItemPreset.Pagination = value; }
        }

        internal string MainImageResource
        {
            get => MainImage?.ResourceUrl;
            set { if (MainImage != null) MainImage.ResourceUrl = value; }
        }

        /// <summary>Set before SubImageResource: the height of the sub image made for it.</summary>
        internal UnitSize SubImageUnitSize
        {
            get => subImageUnitSize;
            set => subImageUnitSize = value;
        }

        /// <summary>A url makes the item area and its sub image (once); null leaves them.</summary>
        internal string SubImageResource
        {
            get => SubImage?.ResourceUrl;
            set
            {
                if (value == null || ItemPreset == null)
                {
                    return;
                }
                if (SubImage == null)
                {
                    EnsureItemArea();
                    ItemPreset.CreateSubImageBox(value, subImageUnitSize ?? new UnitSize(0, 0));
                }
                else
                {
                    SubImage.ResourceUrl = value;
                }
            }
        }

        /// <summary>A text makes the item area and its button (once); null leaves them.</summary>
        internal string ButtonText
        {
            get => Button?.Text;
            set
            {
                if (value == null || ItemPreset == null)
                {
                    return;
                }
                if (Button == null)
                {
                    EnsureItemArea();
                    ItemPreset.CreateButton(value);
                }
                else
                {
                    Button.Text = value;
                }
            }
        }

        /// <summary>Whether the slide shows a pagination (made with the item area when steps are set).</summary>
        internal bool EnablePagination
        {
            get => enablePagination;
            set => enablePagination = value;
        }

        internal int TotalStep
        {
            get => totalStep;
            set
            {
                totalStep = value;
                UpdatePagination();
            }
        }

        internal int CurrentStep
        {
            get => currentStep;
            set
            {
                currentStep = value;
                UpdatePagination();
            }
        }

        internal Padding ItemAreaPadding
        {
            get => itemAreaPadding;
            set
            {
                itemAreaPadding = value;
                if (value != null && ItemPreset?.ItemAreaLayout != null)
                {
                    ItemPreset.ItemAreaLayout.LayoutParam.Padding = value;
                }
            }
        }

        /// <summary>Gives the button key focus (true) or takes it away (false).</summary>
        internal void SetButtonFocus(bool focus)
        {
            if (Button == null)
            {
                return;
            }
            if (focus)
            {
                Button.SetFocus();
            }
            else
            {
                Button.KillFocus();
            }
        }

        private void EnsureItemArea()
        {
            if (ItemArea == null)
            {
                ItemPreset.CreateItemArea();
            }
        }

        private void UpdatePagination()
        {
            if (!enablePagination || totalStep <= 0 || ItemPreset == null)
            {
                return;
            }
            if (Pagination == null)
            {
                EnsureItemArea();
                ItemPreset.CreatePagination();
            }
            if (Pagination is PaginationBase pagination)
            {
                pagination.TotalStep = totalStep;
                pagination.CurrentStep = currentStep;
            }
        }
    }
}
