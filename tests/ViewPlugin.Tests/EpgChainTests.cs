using System.Collections.Generic;
using System.IO;
using Tizen.TV.FLUX;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.ViewPlugin;
using Tizen.TV.Service.ViewPlugin.Page;
using Xunit;

namespace ViewPlugin.Tests
{
    /// <summary>
    /// The EPG launcher tile from the home's start to the guide's launch: the tile host loaded as 005's
    /// ViewPluginDataController does, the tile entity mirrored into the page model as 005's ImplNUI.AddItem does
    /// (069 marks it as a view-plugin tile by its type), the plug-in created from the tile and OK on it.
    /// </summary>
    [Collection("Page model")]
    public class EpgChainTests
    {
        private class EpgEntity : Entity
        {
            public EpgEntity(string id, string uiJson)
            {
                ClassID = id;
                CurrentElement = new Element(this, uiJson);
            }
        }

        [Fact]
        public void LauncherTileOfTheHomeModelIsAViewPluginTileWhoseOkLaunchesTheGuide()
        {
            Tizen.TV.Service.ViewPlugin.ViewPlugin.Initialize("com.quavilor.tv.csfs", new List<string> { "com.quavilor.ep.hotelfs", "org.tizen.ambientapp" });
            var model = NewPageModel.GetInstance();
            var root = new EpgEntity("s/firstscreen", "{\"type\":\"Root\"}");
            var row = new EpgEntity("s/live.layer@EPG", "{\"type\":\"Row\",\"title\":\"\"}");
            model.AddItem(null, root);
            model.AddItem(root, row);
            // The UI JSON that 008's CompGenreTileElement writes for the launcher (genre filter off).
            Tile tile = model.AddItem(row, new EpgEntity("s/epg.genre@epg_launcher", "{\"type\":\"VPEPGLauncherOnlyTile\",\"title\":\"Guide\",\"focused_bg_icon\":\"\",\"focused_icon\":\"\"}"));

            var host = Singleton<ViewPluginManager>.GetInstance();
            ViewPluginBase plugin = host.Create(null, tile.ViewPluginEntity, new FluxView());
            var output = new StringWriter();
            TextWriter saved = System.Console.Out;
            System.Console.SetOut(output);
            try
            {
                host.OnSelected(plugin);
            }
            finally
            {
                System.Console.SetOut(saved);
            }

            Assert.True(tile.CurrentElement.SupportVP);
            Assert.Equal("VPEPGLauncherOnlyTile", plugin.ClassID);
            Assert.Contains("launch: ", output.ToString());
            Assert.Contains("http://quavilor.com/tv/appcontrol/operation/epg", output.ToString());
            Assert.Contains("called_app=com.quavilor.tv.coba.epg", output.ToString());
        }
    }
}
