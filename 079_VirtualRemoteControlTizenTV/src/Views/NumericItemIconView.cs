/*
 * An icon button that can carry one multi-line tooltip, 21 units wide, with its arrow on the
 * right. CreateAndAttachTooltip makes the tooltip on first use and reuses it later.
 * DetachAndDestroyTooltip hides, detaches and destroys it. Dispose calls it, so the tooltip is
 * released along with the button.
 */
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX.Component;
using VirtualRemoteControl.TizenTV.Utils;

namespace VirtualRemoteControl.TizenTV.Views
{
    internal class NumericItemIconView : ButtonBasicIcon
    {
        private Tooltip _tooltip;

        public NumericItemIconView() : base("C_ButtonBasicIcon_01", null)
        {
            UseOverlayColor = true;

            ThemeColor["PlaneColorInternal"].ColorPreset = "CP_Plane200";
        }

        protected override void Dispose(DisposeTypes type)
        {
            if (Disposed)
            {
                return;
            }

            DetachAndDestroyTooltip();
            base.Dispose(type);
        }

        /// <summary>
        /// Each call sets the label text and attaches again; an existing tooltip is reused, not
        /// replaced.
        /// </summary>
        public void CreateAndAttachTooltip(string text)
        {
            CreateTooltip();
            if (_tooltip != null)
            {
                _tooltip.Label = text;
                AttachTooltip(_tooltip, Tooltip.ArrowImagePosition.Right);
            }
        }

        public void DetachAndDestroyTooltip()
        {
            if (_tooltip != null)
            {
                _tooltip.Hide();
                DettachTooltip(_tooltip);
            }
            // Runs even when no tooltip exists; DestroyTooltip checks for null itself.
            DestroyTooltip();
        }

        private void CreateTooltip()
        {
            if (_tooltip == null)
            {
                _tooltip = new Tooltip("C_TooltipMultiLine_02", "")
                {
                    UnitSizeWidth = 21,
                    MultiLineMaxWidth = 21,
                    DrawMode = DrawModeType.Overlay2D,
                };
                // The label font size is set only if the tooltip exposes a "Label" element that is
                // a TextBox.
                if (_tooltip.GetElement("Label") is TextBox label)
                {
                    label.PointSize = Constant.T20;
                }

            }
        }

        private void DestroyTooltip()
        {
            if (_tooltip != null)
            {
                FluxDestroyUtility.DestroyView(ref _tooltip);
            }
        }
    }
}
