/*
 * Models the AV input source as a component holding a single element, and turns a source-change
 * request into one call to CompSourceCommon.ChangeSource. The constructor installs one
 * CompSourceAVElement and makes it current, so DoSourceChange can read that element's icon path
 * and prefix title. Where those are missing, it falls back to a resource lookup keyed by the
 * source type. The element refreshes its icon path before running the base update, registers a
 * current-source monitor after the base events, and names the tv-viewer app as its only interest.
 */
using Component = Tizen.TV.Service.CoBA.Core.Component;
using System;
using System.Collections.Generic;
using BPI = Tizen.TV.Service.CoBA.BPI;
namespace Tizen.Tv.App.CoBA.Components.Home
{
    using Tizen.TV.Service.CoBA.BPI;
    using Tizen.TV.Service.CoBA.Core.Manager;

    /// <summary>
    /// Source AV Class
    /// </summary>
    public class CompSourceAV : CompSourceBase
    {
        public static readonly string CLASS_ID = "s/source.layer.av";
        
        public CompSourceAV(Component parent, string instanceId, SourceInfo sourceInfo) :
            base(parent, CLASS_ID, instanceId, sourceInfo)
        {
            // Exactly one element is created and index 0 becomes current. DoSourceChange casts
            // CurrentElement back to CompSourceAVElement, so an element of another type would
            // yield null there and force the resource fallbacks.
            Elements = new Element[1]
                       {
                           new CompSourceAVElement(this)
                       };
            CurrentElement = Elements[0];
        }

        public static Component Alloc(Component parent, string instanceId)
        {
            return CompSourceBase.CreateSourceInstance(typeof(CompSourceAV), parent, instanceId);
        }

        public override void DoSourceChange()
        {
            // A missing SourceInfo is treated as fatal, because every later step reads its
            // SourceType.
            if (SourceInfo == null)
            {
                throw new Exception("Invalid Source Info : [" + ID + "]");
            }

            CompSourceAVElement element = CurrentElement as CompSourceAVElement;

            // The lookup key is the enum name of the source type. Item1 supplies the fallback
            // display name and Item2 the fallback icon path.
            ResourceSource.GetResourceInfoWithFullPath(ResourceSource.ComponentType.Source, SourceInfo.SourceType.ToString(), out Tuple<string, string, string, string, string> res);
            string instanceidValue = InstanceID;
            // When DetectedName is non-null, the name sent is the source type string. Only when
            // DetectedName is null is the resource label Item1 used.
            string nameValue = (SourceInfo.DetectedName != null) ? SourceInfo.SourceType.ToString() : res.Item1;
            // Prefers the element's own icon path; if the element is null or has no path set, the
            // resource's Item2 is used.
            string iconpath = (element?.sourceIconPath != null ?
               element.sourceIconPath : res.Item2);
            // Stays null when the element cast failed, and is passed on to ChangeSource unchanged.
            string mslayerValue = element?.prefixTitle;

            CompSourceCommon.ChangeSource(instanceidValue, new Tuple<string, string>(nameValue, iconpath), mslayerValue, IsSupportMSLayer);
        }

        public override bool HasMbrAbility()
        {
            // Without platform MBR support the answer is false, and SourceInfo is not consulted.
            if (!SourceManager.GetInstance().IsMbrSupported())
            {
                return false;
            }
            
            // A null SourceInfo makes the lifted comparison false, so only a present source whose
            // activity index is MainApplication qualifies.
            return (SourceInfo?.MbrActivityIndex == Tizen.TV.System.Mbr.ActivityIndex.MainApplication);
        }

        // for Tv-Guide
        public override bool IsEditable()
        {
            return true;
        }
    }

    /// <summary>
    /// Source AV Element
    ///     - Override for handling API and stuff..
    /// </summary>
    class CompSourceAVElement : CompSourceElementBase
    {
        public CompSourceAVElement(BPI.Entity entity) : base(entity, true)
        { }

        /// <summary>
        /// Source Update
        /// </summary>
        /// <param name="currentSourceState">Current Soruce State</param>
        /// <returns>true is Success</returns>
        override public bool Update(TV.Service.CoBA.Core.Manager.CurrentSourceState currentSourceState)
        {
            // AV는 프레임 워크에서 라벨을 쓰지 않고 있어 리소스에 있는 라벨을 넣어준다.
            UpdateIconPath();

            // 이벤트 반응하면 정상 동작하기 때문에 실행함수는 바꾸면 안된다.
            return base.Update(currentSourceState);

        }
        override public List<string> GetInterestAPPIDs()
        {
            return new List<string> { "org.tizen.tv-viewer" };
        }

        public override void RegisterEvent()
        {
            // Base registration runs first, then the current-source monitor is created with a null
            // argument.
            base.RegisterEvent();

            // current source mointor
            CreateCurrentSourceMonitor(null);
        }
    }
}
