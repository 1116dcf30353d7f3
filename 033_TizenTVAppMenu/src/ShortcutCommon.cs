/*
 * Defines two small data holders for the shortcut menu. ShortcutEventArgs bundles an event type,
 * an update type, an optional tile and group and item indexes, which default to null and -1. It
 * logs each instance as it is built. ShortcutEditVconfNode pairs a string id with a visible flag,
 * turns into text as "id,flag" and compares equal by both fields.
 */
using Tizen.TV.Service.Settings;

using Tizen.TV.UIFW.UIConfig;

using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.App.Menu
{
    class ShortcutEventArgs
    {
        public ShortcutEventType eventType { get; private set; }
        public ShortcutUpdateType updateType { get; private set; }
        public NSTileViewModel Tile { get; private set; }
        public int GroupIndex { get; private set; }
        public int ItemIndex { get; private set; }
        /// <summary>
        /// Setters are private, so values stay fixed after construction; when no tile is given,
        /// tile?.MenuID logs null.
        /// </summary>
        public ShortcutEventArgs(ShortcutEventType type1, ShortcutUpdateType type2, NSTileViewModel tile = null, int groupIndex = -1, int itemIndex = -1)
        {
            this.Tile = tile;
            this.eventType = type1;
            this.updateType = type2;
            this.GroupIndex = groupIndex;
            this.ItemIndex = itemIndex;
            FSLogger.InfoC("eventType: %s1, updateType: %s2, tileID: %s3, groupIndex: %d1, itemIndex: %d2",
                            FSLogger.GetEnumName(this.eventType),
                            FSLogger.GetEnumName(this.updateType),
                            tile?.MenuID,
                            groupIndex,
                            itemIndex);
        }
    }

    class ShortcutEditVconfNode
    {
        public string id;
        public bool visible;
        public ShortcutEditVconfNode(string id, bool visible)
        {
            this.id = id;
            this.visible = visible;
        }
        /// <summary>
        /// Copy constructor; a null node throws NullReferenceException on the first field read.
        /// </summary>
        public ShortcutEditVconfNode(ShortcutEditVconfNode node)
        {
            this.id = node.id;
            this.visible = node.visible;
        }
        public override string ToString()
        {
            // For id "a" and visible true this gives "a," followed by whatever Bool2String returns
            // for true.
            return this.id + "," + CommonUtil.Bool2String(this.visible);
        }
        public override bool Equals(object obj)
        {
            ShortcutEditVconfNode node = obj as ShortcutEditVconfNode;
            // True only for another ShortcutEditVconfNode with the same id and visible; null or
            // another type gives false.
            return node != null && this.id == node.id && this.visible == node.visible;
        }
        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
    }  
}
