using System;
using System.IO;
using Tizen.TV.FLUX;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.ViewPlugin;
using Xunit;

namespace ViewPlugin.Tests
{
    /// <summary>The tile host (018) loading the EPG tile plug-in (077) from the stand-in package list.</summary>
    public class TileHostTests
    {
        private class TileEntity : Entity
        {
            public TileEntity(string id, string uiJson)
            {
                ClassID = id;
                CurrentElement = new Element(this, uiJson);
            }
        }

        private static ViewPluginManager Host()
        {
            Tizen.TV.Service.ViewPlugin.ViewPlugin.Initialize("com.quavilor.tv.csfs", new System.Collections.Generic.List<string> { "org.tizen.ambientapp" });
            return Singleton<ViewPluginManager>.GetInstance();
        }

        [Fact]
        public void Create_DrawsTheGenreCardFromTheUiJson()
        {
            var view = new FluxView();
            var entity = new TileEntity("epg.genre@1", "{\"type\":\"VPEPGGenreTile\",\"title\":\"Sports\",\"genre_id\":\"7\"}");

            ViewPluginBase tile = Host().Create(null, entity, view);

            Assert.Equal("VPEPGGenreTile", tile.ClassID);
            Assert.Equal(38, view.UnitSizeWidth);
            Assert.Equal(14, view.UnitSizeHeight);
            Assert.Equal(1, (int)view.ChildCount);
        }

        [Fact]
        public void OnSelected_OnAGenreTileLaunchesTheGuideAtThatGenre()
        {
            var host = Host();
            ViewPluginBase tile = host.Create(null, new TileEntity("epg.genre@2", "{\"type\":\"VPEPGGenreTile\",\"title\":\"News\",\"genre_id\":\"3\"}"), new FluxView());
            var output = new StringWriter();
            TextWriter saved = Console.Out;
            Console.SetOut(output);
            try
            {
                host.OnSelected(tile);
            }
            finally
            {
                Console.SetOut(saved);
            }

            Assert.Contains("http://quavilor.com/tv/appcontrol/operation/epg", output.ToString());
            Assert.Contains("genre_id", output.ToString());
        }
    }
}
