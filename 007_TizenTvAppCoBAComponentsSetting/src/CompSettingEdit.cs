/*
 * Provides the quick-settings edit accelerator, whose single element takes its UI JSON from
 * ResourceEdit. When it is selected, it finds the last visible child among the sibling layers of
 * its own layer, requests a menu for that child's node and records a KPI select. A hint toast is
 * shown on selection while a stored counter is above zero. The counter is read from a file in the
 * constructor, then decremented and written back on a parallel task each time the toast appears.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;

namespace Tizen.Tv.App.CoBA.Components.Setting
{
    public class CompSettingEditElement : SettingAcceleratorElementBase
    {
        public CompSettingEditElement(Entity parent, string json = null)
            : base(parent)
        {
        }

        /// <summary>
        /// UIJson is reloaded from ResourceEdit before the base update runs, so each update works
        /// from the current resource data.
        /// </summary>
        public override void Update()
        {
            UIJson = ResourceEdit.Data();
            base.Update();
        }
    }

    public class CompSettingEdit : Component
    {
        public static readonly string CLASS_ID = "s/setting.layer.edit";
        /// <summary>
        /// Number of selections that still show the hint toast. ReadCount sets it during
        /// construction, and OnSelected counts it down.
        /// </summary>
        private int popupCount = 0;
        /// <summary>
        /// Single-line text file under DB.PATH_DATA that keeps popupCount across instances.
        /// </summary>
        private readonly string COUNT_PATH = DB.PATH_DATA + ".countCache";

        public CompSettingEdit(Component parent, string instanceId)
            : base(parent, CLASS_ID, instanceId)
        {
            FSLogger.DebugC();

            LaunchAppOnSelect = false;
            m_control = new ComponentControl(this);

            Elements = new Element[] { new CompSettingEditElement(this) };
            CurrentElement = Elements[0];

            // Runs last in the constructor, so popupCount holds the stored or default value before
            // any selection can happen.
            ReadCount();
        }

        ~CompSettingEdit()
        {
        }

        public static Component Alloc(Component parent, string instanceId)
        {
            return new CompSettingEdit(parent, instanceId);
        }

        public override void OnExit()
        {
            base.OnExit();
        }

        public override void Run(int syncCount = 0)
        {
            base.Run(syncCount);
        }

        public override void OnShow()
        {
            FSLogger.DebugC("CompEdit OnShow");
            base.OnShow();
        }

        public override void OnPrepare()
        {
            FSLogger.DebugC("CompEdit OnPrepare");
            base.OnPrepare();
        }

        public override void OnSelected(Element element)
        {
            base.OnSelected(element);

            FSLogger.ErrorC("%s1 Selected", ID);

            // The grandparent's children are the layers to search. Without a parent chain or
            // without layers, the method ends before any menu, toast or KPI.
            var parentNodes = this.Parent?.Parent?.ChildAll();
            if (parentNodes == null || parentNodes.Count == 0)
            {
                FSLogger.ErrorC("Fail to get layer");
                return;
            }

            List<Component> itemComponents = new List<Component>();
            foreach (var item in parentNodes)
            {
                // Skips this component's own layer, so only children of the other layers are
                // candidates.
                if (item.ID == (this.Parent?.ID ?? CompSettingEditLayer.CLASS_ID))
                {
                    continue;
                }
                itemComponents.AddRange(item.ChildAll());
            }

            if (itemComponents == null || itemComponents.Count == 0)
            {
                FSLogger.ErrorC("No child");
                return;
            }
            // After reversing, the first visible entry is the last visible child in layer order.
            // For children A, B and C with C hidden, the reversed list is C, B, A, so C is skipped
            // and B is chosen.
            itemComponents.Reverse();
            Component selectItem = null;
            foreach (var item in itemComponents)
            {
                FSLogger.Debug(item.ID ?? "");
                if (!item.Visible)
                {
                    FSLogger.ErrorC("%s1 visible false", item.ID);
                    continue;
                }

                selectItem = item;
                break;
            }

            if (selectItem == null)
            {
                FSLogger.ErrorC("No visible item");
                return;
            }

            FSLogger.DebugC("%d1", popupCount);

            // At the default of 5, the first five selections show the toast, and after that 0 is
            // stored. The decrement happens before the save is queued, so the task writes the
            // already reduced value.
            if (popupCount > 0)
            {
                popupCount--;
                FSParallelThread.Task(o =>
                {
                    SaveCount();
                    return null;
                }, null, false, 5000);


                ToastPopup toast = new ToastPopup(ResourceSettingHelper.Text("TV_SID_HOME_CCJAN_EDIT_LIST_PRESS_HOLD_SELECT_BUTTON"),
                    ToastPopup.Type.Information, ToastPopup.Position.Bottom, 5000);
                toast.Show();
            }

            FSLogger.ErrorC(selectItem.ID);
            // If GetExtInstance returns null, no menu is requested, but the KPI lines below still
            // run.
            BPIFactory.GetExtInstance()?.RequestMenu(selectItem.Node);

            // The extra reference is set before SendSelect, so this select event is tagged as
            // coming from the edit button.
            Singleton<KPILogger>.GetInstance().SetExtraReference("editbutton");
            KPIManager.SendSelect(this);
        }

        public override string AcceleratorInfo()
        {
            return "Edit";
        }

        public override string ContentType()
        {
            return "settings";
        }

        public override string AcceleratorSectionInfo()
        {
            return "Quick Settings";
        }

        public override string AcceleratorType()
        {
            return "function";
        }

        /// <summary>
        /// Parses the first line with invariant culture and NumberStyles.Any. Any exception, such
        /// as a missing file, a null line or non-numeric text, sets popupCount to 5.
        /// </summary>
        private void ReadCount()
        {
            try
            {
                using (var file = new FSStreamReader(COUNT_PATH))
                {
                    popupCount = Int32.Parse(file.ReadLine(), NumberStyles.Any, CultureInfo.InvariantCulture);
                }
            }
            catch (Exception e)
            {
                popupCount = 5;
                FSLogger.DebugC("Exception :%s1", e.Message);
            }
        }

        /// <summary>
        /// Writes the count as decimal text. Failures are only logged, so the in-memory count stays
        /// decremented while the file may keep the older value for the next ReadCount.
        /// </summary>
        private void SaveCount()
        {
            try
            {
                using (var file = new FSStreamWriter((COUNT_PATH)))
                {
                    file.WriteLine(popupCount.ToString());
                }

            }
            catch (Exception e)
            {
                FSLogger.DebugC("Exception :%s1", e.Message);
            }
        }
    }
}
