using System;
using System.Collections.Generic;
using System.Text.Json;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.Service.ViewPlugin.Page
{
    /// <summary>
    /// The element of a tile: what the home screen draws, read from the entity element's UI JSON (JsonParser.Parse).
    /// </summary>
    public class TileElement : Element
    {
        public TileElement(Entity parent, string json = null) : base(parent, json)
        {
        }

        public string Title { get; set; }
        public string Subtitle { get; set; }
        public string Subtitle2 { get; set; }
        public string Description { get; set; }
        public string Type { get; set; }
        /// <summary>True when a tile view plug-in (018) is registered for Type.</summary>
        public bool SupportVP { get; set; }
        public bool ItemSeparator { get; set; }
        public int GroupGap { get; set; } = -1;
        public bool KeepView { get; set; }
        public bool FixedPosition { get; set; }
        public bool TileFocusable { get; set; } = true;
        public bool DefaultFocus { get; set; }
        public string BgColor { get; set; }
        public string ExpireTime { get; set; }
        public bool HidesExpiredItem { get; set; }
        public bool Playable { get; set; }
        /// <summary>Image URLs not yet downloaded when the element was read.</summary>
        public List<string> UnloadedUrls { get; set; }
        public int Priority { get; set; }
        public int OnSelectLoadingTime { get; set; }
        public bool OnSelectLoadingVisible { get; set; }
        /// <summary>The "ui_extension" object of the UI JSON as JSON text (null when there is none).</summary>
        public string UiExtensionObject { get; set; }
    }

    /// <summary>
    /// A node of the home screen's tile tree, mirrored from a presentation entity (FillTile).
    /// </summary>
    public partial class Tile
    {
        /// <param name="onImageExistError">the model's handler of a missing image; nothing here finds an image missing, so it is not kept</param>
        public Tile(Action<Tile> onImageExistError)
        {
        }

        public string ID { get; set; }

        /// <summary>The class ID of the tile's entity: its ID before "@".</summary>
        public string ClassID
        {
            get
            {
                int at = ID?.IndexOf('@') ?? -1;
                return at < 0 ? ID : ID.Substring(0, at);
            }
        }

        public TileElement CurrentElement { get; set; }

        /// <summary>The entity the tile was filled from.</summary>
        public Entity ViewPluginEntity { get; set; }

        /// <summary>The parent entity of a placeholder tile.</summary>
        public Entity Parent { get; set; }

        public bool Visible { get; set; } = true;

        public bool LoadError { get; set; }

        public bool NoImage { get; set; }

        /// <summary>A placeholder for a child that is not loaded yet.</summary>
        public bool Dummy { get; set; }

        /// <summary>Raised up by each FillTile, so a view model can tell that the content changed.</summary>
        public int Version { get; private set; }

        /// <summary>Subscribers of the tile's child list: a child entity removed, a child moved (from, to).</summary>
        public Action<Entity> Remove { get; set; }

        public Action<int, int> Move { get; set; }

        /// <summary>Called when the tile is clicked (the model's OnItemClick).</summary>
        public Action Selected { get; set; }

        public bool IsVisible()
        {
            return Visible && (ViewPluginEntity?.Visible ?? true);
        }

        /// <summary>Drops the tile's content and subscribers.</summary>
        public void Clear()
        {
            CurrentElement = null;
            ViewPluginEntity = null;
            Parent = null;
            Remove = null;
            Move = null;
            Selected = null;
        }

        /// <summary>
        /// Fills the tile from the entity: its ID, the entity, and a new element read from the entity's current
        /// element UI JSON. The image URLs not yet downloaded are handed to registerUnloadedUrl.
        /// </summary>
        public static void FillTile(Tile tile, Entity entity, Action<Entity, List<string>> registerUnloadedUrl)
        {
            if (tile == null || entity == null)
            {
                return;
            }

            tile.ID = entity.ID;
            tile.ViewPluginEntity = entity;
            tile.Visible = entity.Visible;
            tile.Version++;
            // A click on the tile selects its entity: the component's OnSelected with its current element, on a toggle
            // tile (UI JSON actionType "toggle", the quick settings) with the next one, so each click steps the value.
            tile.Selected = () => entity.OnSelected(ToggleTarget(entity));

            var element = new TileElement(entity, entity.CurrentElement?.UIJson);
            if (entity.CurrentElement != null && JsonParser.Parse(entity.CurrentElement, element))
            {
                element.ElementID = entity.CurrentElement.ElementID;
                element.Focusable = entity.CurrentElement.Focusable && element.TileFocusable;
                element.UiExtensionObject = ReadUiExtension(entity.CurrentElement.UIJson);
                tile.LoadError = false;
                tile.NoImage = element.UnloadedUrls?.Count > 0;
                if (element.UnloadedUrls?.Count > 0)
                {
                    registerUnloadedUrl?.Invoke(entity, element.UnloadedUrls);
                }
            }
            else
            {
                tile.LoadError = true;
            }

            tile.CurrentElement = element;
        }

        private static Element ToggleTarget(Entity entity)
        {
            Element current = entity.CurrentElement;
            int index = Array.IndexOf(entity.Elements ?? new Element[0], current);
            try
            {
                using (var doc = JsonDocument.Parse(current?.UIJson ?? "{}"))
                {
                    if (index < 0 || doc.RootElement.ValueKind != JsonValueKind.Object || !doc.RootElement.TryGetProperty("actionType", out var action) || action.ValueKind != JsonValueKind.String || action.GetString() != "toggle")
                    {
                        return current;
                    }
                }
            }
            catch (JsonException)
            {
                return current;
            }
            return entity.Elements[(index + 1) % entity.Elements.Length];
        }

        private static string ReadUiExtension(string uiJson)
        {
            try
            {
                using (var doc = JsonDocument.Parse(uiJson))
                {
                    if (doc.RootElement.ValueKind == JsonValueKind.Object && doc.RootElement.TryGetProperty("extension", out var ext))
                    {
                        return ext.ValueKind == JsonValueKind.String ? ext.GetString() : ext.GetRawText();
                    }
                }
            }
            catch (JsonException e)
            {
                FSLogger.Error($"extension: {e.Message}");
            }

            return null;
        }

        public override string ToString()
        {
            return ID;
        }
    }

    /// <summary>A tile as a list shows it: the tile and the version of its content when the list was built.</summary>
    public partial class TileViewModel
    {
        public TileViewModel(Tile tile)
        {
            Tile = tile;
            Version = tile?.Version ?? 0;
        }

        public Tile Tile { get; }

        public int Version { get; }

        public TileElement CurrentElement => Tile?.CurrentElement;

        /// <summary>The type of the tile's current element (a view-plugin class ID or a view type).</summary>
        public string Type => CurrentElement?.Type;

        /// <summary>The view plug-in made for this tile, when its view is one.</summary>
        public ViewPluginBase ViewPlugObj { get; set; }

        public bool SameTile(TileViewModel that)
        {
            return that != null && Tile == that.Tile;
        }

        /// <summary>The same tile with content of the same version.</summary>
        public bool HasSameVersion(TileViewModel that)
        {
            return SameTile(that) && Version == that.Version;
        }

        public override string ToString()
        {
            return $"{Tile?.ID}:{Version}";
        }
    }
}
