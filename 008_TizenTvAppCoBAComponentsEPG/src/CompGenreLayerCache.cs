/*
 * Supplies the genre layer's child list. Each call rebuilds the genre data and turns each genre
 * key into a genre tile component ID. When genre filtering is unsupported it returns an empty list
 * and still reports success.
 */
using System.Collections.Generic;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;

namespace Tizen.Tv.App.CoBA.Components.EPG
{
    internal class CompGenreLayerCache : ComponentCache
    {
        public CompGenreLayerCache(Component component) : base(component)
        {
            FSLogger.Info(Const.LOG_TAG + "CompGenreLayerCache Constructor");
        }

        public override bool GetItems(out string[] items)
        {
            List<string> values = new List<string>();

            GenreManager.Instance.SetGenreData();

            if (GenreManager.Instance.GenreFilterSupport)
            {
                foreach (KeyValuePair<string, GenreData> genre in GenreManager.Instance.GetGenreDatas())
                {
                    values.Add(Component.ComponentID(CompGenreTile.CLASS_ID, genre.Key));
                }
            }

            items = values.ToArray();
            return true;
        }
    }
}
