using Tizen.NUI;
using Tizen.NUI.BaseComponents;

namespace Tizen.TV.Service.MyContents
{
    /// <summary>
    /// The arrow shown beside the music player on wheel remotes: turning the wheel left or right shows the
    /// matching arrow (player_arrow_l / player_arrow_r) on a layer of its own above the player.
    /// InitState is true until the wheel is first turned (the arrow shown at start).
    /// </summary>
    public sealed class MPArkWheelView
    {
        public static MPArkWheelView Instance { get; } = new MPArkWheelView();

        private Layer layer;
        private ImageView arrow;

        private MPArkWheelView() { }

        public bool InitState { get; set; } = true;

        /// <summary>Shows the arrow of the direction ("left" or "right").</summary>
        public void ShowView(string direction)
        {
            if (layer == null)
            {
                layer = new Layer();
                arrow = new ImageView { Name = MCCommonDefine.VIEW_ARK_WHEEL };
                layer.Add(arrow);
                Tizen.NUI.Window.Instance.AddLayer(layer);
                layer.RaiseToTop();
            }
            arrow.ResourceUrl = MCResourceController.GetMyContentsResourcePath(direction == "left" ? "player_arrow_l.png" : "player_arrow_r.png");
            arrow.Show();
        }

        public void DestroyView()
        {
            if (layer == null)
            {
                return;
            }
            layer.Remove(arrow);
            Tizen.NUI.Window.Instance.RemoveLayer(layer);
            arrow.Dispose();
            arrow = null;
            layer = null;
            InitState = true;
        }
    }
}
