using Tizen.NUI;
using Tizen.NUI.BaseComponents;

namespace Tizen.TV.FLUX.Component
{
    /// <summary>Plays a series of images on an attached image view; here playing shows the last image at once.</summary>
    public class FrameAnimation : Animation
    {
        private ImageView target;

        public string[] ImageArray { get; set; }

        public int FPS { get; set; } = 60;

        public States AnimationState => State;

        public void Attach(ImageView view) => target = view;

        public void Detach() => target = null;

        public new void Play()
        {
            if (target != null && ImageArray != null && ImageArray.Length > 0)
            {
                target.ResourceUrl = ImageArray[ImageArray.Length - 1];
            }
            base.Play();
        }
    }
}
