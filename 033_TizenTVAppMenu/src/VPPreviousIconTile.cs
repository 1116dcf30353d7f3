/*
 * An icon tile that consumes every key and runs OnSelected when the key is Return.
 */
using Tizen.TV.Application.Utility;
using Tizen.TV.Service.ViewPlugin.Common;

namespace Tizen.TV.App.Menu
{
    internal class VPPreviousIconTile : VPIconTileBase
    {
        public override bool OnKey(Tizen.NUI.Key key)
        {
            if (key.KeyPressedName == "Return")
            {
                this.OnSelected();
            }
            return true;
        }
    }
}
