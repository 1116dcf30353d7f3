using System;

namespace Tizen.TV.ContextAware
{
    /// <summary>The settings-menu side of the context-aware service: item lists, selections, recommendations.</summary>
    public interface IContextAwareAPI
    {
        bool IntializeService();
        bool FinalizeService();
        bool WriteItemList(string inputJson);
        bool WriteSelectedItem(string inputJson);
        string ReadRecommendedList(string inputJson);
    }

    /// <summary>Entry to IContextAwareAPI; every call goes to the one ContextAwareImpl.</summary>
    public class ContextAwareAPI : IContextAwareAPI
    {
        private static readonly ContextAwareAPI instance = new ContextAwareAPI();

        private ContextAwareAPI()
        {
        }

        public static IContextAwareAPI GetInstance()
        {
            return instance;
        }

        public bool IntializeService()
        {
            return ContextAwareImpl.Instance.InitService();
        }

        public bool FinalizeService()
        {
            return ContextAwareImpl.Instance.FiniService();
        }

        public bool WriteItemList(string inputJson)
        {
            return ContextAwareImpl.Instance.WriteItemList(inputJson);
        }

        public bool WriteSelectedItem(string inputJson)
        {
            return ContextAwareImpl.Instance.WriteSelectedItem(inputJson);
        }

        public string ReadRecommendedList(string inputJson)
        {
            return ContextAwareImpl.Instance.ReadRecommendedList(inputJson);
        }
    }

    /// <summary>The channel side of the context-aware service: preferred channel lists and first-screen actions.</summary>
    public static class ContextAwareManager
    {
        public static event EventHandler<ChannelChangedEventArgs> ChannelChanged
        {
            add { ContextAwareImpl.Instance.ChannelChanged += value; }
            remove { ContextAwareImpl.Instance.ChannelChanged -= value; }
        }

        public static bool InitService()
        {
            return ContextAwareImpl.Instance.InitService();
        }

        public static bool FiniService()
        {
            return ContextAwareImpl.Instance.FiniService();
        }

        public static void SetFirstscreenAction(string componentId, string jsonData)
        {
            ContextAwareImpl.Instance.SetFirstscreenAction(componentId, jsonData);
        }

        public static bool SetSourceAndModel(ContextAwareSrcType srcType, ContextAwareModelType modelType)
        {
            return ContextAwareImpl.Instance.SetSourceAndModel(srcType, modelType);
        }

        public static bool GetChannelList(out string channelList, ref int elementSize)
        {
            return ContextAwareImpl.Instance.GetChannelList(out channelList, ref elementSize);
        }

        public static void RemoveChannelFromListWithServiceID(int major, int minor, string serviceID, ContextAwareSrcExtType srcExtType)
        {
            ContextAwareImpl.Instance.RemoveChannelFromListWithServiceID(major, minor, serviceID, srcExtType);
        }
    }
}
