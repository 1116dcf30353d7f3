#pragma warning disable SA1402

namespace Tizen.TV.Service.ViewPlugin.Common
{
    using global::System;
    using global::System.Linq;
    using Tizen.TV.Service.CoBA.BPI;
    using FSLogger = Tizen.TV.Service.CoBA.Common.FSLogger;

    /// <summary>
    /// Component for UI
    /// </summary>
    public class CompCSFS : CoBA.Core.Component
    {
        /// <summary>
        /// Gets or sets UID of this tile which is managed by server. (Usually this is same UID with provider.)
        /// </summary>
        public string UID { get; set; } = null;

        /// <summary>
        /// Gets or sets BPID of this CP. (Usually this is same packageName with provider.)
        /// </summary>
        public string BPID { get; set; } = null;

        /// <summary>
        /// Gets or sets current element index.
        /// </summary>
        public int ElementIndex { get; set; } = 0;

        /// <summary>
        /// Gets or sets a value indicating whether this tile's UI needs to update.
        /// </summary>
        public bool NeedToUpdate { get; set; } = false;

        /// <summary>
        /// Initializes a new instance of the <see cref="CompCSFS"/> class.
        /// </summary>
        /// <param name="parent">Parent component.</param>
        /// <param name="classId">Class id of this component.</param>
        /// <param name="instanceId">Instance id of this component.</param>
        public CompCSFS(CoBA.Core.Component parent, string classId, string instanceId)
            : base(parent, classId, instanceId)
        {
            FSLogger.DebugC("Create Component {0}@{1}", classId, instanceId);
            // The component starts with exactly one placeholder element, so Elements[0] and
            // CurrentElement are never null before the first Update.
            Elements = new CoBA.BPI.Element[]
            {
                new CompPoCElement(this),
            };

            CurrentElement = Elements[0];
        }

        /// <summary>
        /// Finalizes an instance of the <see cref="CompCSFS"/> class.
        /// </summary>
        ~CompCSFS()
        {
        }

        /// <summary>
        /// Update only layout json. This is for PoC purpose.
        /// </summary>
        /// <param name="tileUIJson">A dummy.</param>
        public void Update(string tileUIJson)
        {
            // Elements[0] and CurrentElement may be different objects after
            // Update(PresentationDataBase) has run, so both are set to keep them in step.
            if (Elements.Length > 0)
            {
                Elements[0].UIJson = tileUIJson;
            }

            CurrentElement.UIJson = tileUIJson;
        }

        /// <summary>
        /// Update tile UI.
        /// </summary>
        /// <param name="tile">Tile UI.</param>
        public void Update(PresentationDataBase tile)
        {
            // ID is compared with the full componentID, but only the part after the first '@' is
            // kept as the instance id. If there is no '@', GetInstanceID returns null and
            // InstanceID becomes null.
            if (ID != tile.componentID)
            {
                string instanceID = tile.GetInstanceID();
                FSLogger.InfoC("InstanceID is updated. [{0}] -> [{1}]", InstanceID, instanceID);
                InstanceID = instanceID;
            }

            Visible = tile.Visible;

            // Try to update
            int idx;
            // The whole element array is rebuilt on each update. An empty tile.Elements leaves a
            // zero-length array, and CurrentElement then still points at the previous object.
            Elements = new CompPoCElement[tile.Elements.Count];
            idx = 0;
            foreach (var element in tile.Elements)
            {
                Elements[idx] = new CompPoCElement(this)
                    {
                        UIJson = element.UIJson,
                        Menu = element.Menu?.ConvertAll(x => (MenuItem)x),
                    };

                if (element.IsCurrentElement == true)
                {
                    // The old JSON and index are saved first because the new current element may
                    // arrive without UIJson. In that case it takes over the old layout and the
                    // index is rolled back.
                    string currentElementJson = CurrentElement.UIJson;
                    int currentIdx = ElementIndex;
                    CurrentElement = Elements[idx];
                    ElementIndex = idx;
                    if (CurrentElement.UIJson == null)
                    {
                        CurrentElement.UIJson = currentElementJson;
                        ElementIndex = currentIdx;
                    }
                }

                idx++;
            }

            UID = tile.UID.ToString();
            // BPID comes from the first path segment of the database path that contains the
            // package prefix. If no segment matches, it is an empty string, not null.
            BPID = GetBPID(CoBA.Common.CCDB.PATH);

            NeedToUpdate = true;
        }

        private string GetBPID(string dbPath)
        {
            var elements = dbPath.Split('/');
            return elements.FirstOrDefault(x => x.Contains("com.quavilor.")) ?? string.Empty;
        }
    }
}
