// Stand-in for the toolkit's gadget manager (Tizen.NUI.NUIGadget*): gadgets are views made from a class
// the program can load by name; the manager keeps them with their lifecycle state and app controls.
using System;
using System.Collections.Generic;
using System.Linq;
using Tizen.Applications;
using Tizen.NUI.BaseComponents;

namespace Tizen.NUI
{
    public enum NUIGadgetLifecycleState { Initialized, Created, Resumed, Paused, Destroyed }

    public enum NUIGadgetType { Normal, Widget }

    public class NUIGadgetInfo
    {
        internal NUIGadgetInfo(string resourceType) { ResourceType = resourceType; PackageId = resourceType; }
        public string PackageId { get; }
        public string ResourceType { get; }
        public string ResourcePath { get; } = AppContext.BaseDirectory;
    }

    public class NUIGadget
    {
        public NUIGadget() { }

        public NUIGadgetInfo NUIGadgetInfo { get; internal set; }
        public string ClassName { get; internal set; }
        public NUIGadgetType Type { get; }
        public View MainView { get; private set; }
        public NUIGadgetLifecycleState State { get; internal set; } = NUIGadgetLifecycleState.Initialized;

        protected virtual View OnCreate() => new View();
        protected virtual void OnAppControlReceived(AppControlReceivedEventArgs e) { }
        protected virtual void OnResume() { }
        protected virtual void OnPause() { }
        protected virtual void OnDestroy() { }

        internal void Create() { MainView = OnCreate(); State = NUIGadgetLifecycleState.Created; }
        internal void Resume() { OnResume(); State = NUIGadgetLifecycleState.Resumed; }
        internal void Pause() { OnPause(); State = NUIGadgetLifecycleState.Paused; }
        internal void Destroy() { OnDestroy(); State = NUIGadgetLifecycleState.Destroyed; }
        internal void Receive(AppControl appControl) => OnAppControlReceived(new AppControlReceivedEventArgs(appControl as ReceivedAppControl ?? new ReceivedAppControl()));
    }

    public class NUIGadgetLifecycleChangedEventArgs : EventArgs
    {
        public NUIGadget Gadget { get; internal set; }
        public NUIGadgetLifecycleState State { get; internal set; }
    }

    public static class NUIGadgetManager
    {
        private static readonly List<NUIGadget> gadgets = new List<NUIGadget>();
        private static readonly HashSet<string> loaded = new HashSet<string>();

        public static event EventHandler<NUIGadgetLifecycleChangedEventArgs> NUIGadgetLifecycleChanged;

        public static IEnumerable<NUIGadget> GetGadgets() => gadgets.ToList();

        public static void Load(string resourceType) => loaded.Add(resourceType);

        /// <summary>Creates the gadget class named className (from the program's loaded assemblies, else a plain gadget).</summary>
        public static NUIGadget Add(string resourceType, string className)
        {
            Load(resourceType);
            Type type = AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(className)).FirstOrDefault(t => t != null && typeof(NUIGadget).IsAssignableFrom(t));
            NUIGadget gadget = type != null ? (NUIGadget)Activator.CreateInstance(type) : new NUIGadget();
            gadget.NUIGadgetInfo = new NUIGadgetInfo(resourceType);
            gadget.ClassName = className;
            gadget.Create();
            gadgets.Add(gadget);
            Changed(gadget);
            return gadget;
        }

        public static void Remove(NUIGadget gadget)
        {
            if (gadget != null && gadgets.Remove(gadget))
            {
                gadget.Destroy();
                Changed(gadget);
            }
        }

        public static void RemoveAll()
        {
            foreach (var gadget in gadgets.ToList())
            {
                Remove(gadget);
            }
        }

        public static void Resume(NUIGadget gadget)
        {
            gadget?.Resume();
            Changed(gadget);
        }

        public static void Pause(NUIGadget gadget)
        {
            gadget?.Pause();
            Changed(gadget);
        }

        public static void SendAppControl(NUIGadget gadget, AppControl appControl) => gadget?.Receive(appControl);

        private static void Changed(NUIGadget gadget)
        {
            if (gadget != null)
            {
                NUIGadgetLifecycleChanged?.Invoke(null, new NUIGadgetLifecycleChangedEventArgs { Gadget = gadget, State = gadget.State });
            }
        }
    }
}
