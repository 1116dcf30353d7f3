using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
namespace Tizen.Tv.App.CoBA.Components.Home
{
    // this class operate as a member of AppsLauncherEntity
    class AppsLauncherElement : Element
    {
        public AppsLauncherElement(Entity parent) : base(parent)
        {
        }

        public override void Update()
        {
            // The JSON is rebuilt on every Update, so the resource data can change between calls.
            UIJson = UIData(); //in case of changing json string depending on some value.
            JsonMap pars = new JsonMap();
            // Parsing and then serializing again makes UIJson come out in JsonMap's own format.
            pars.Parse(UIJson);
            UIJson = JsonMap.Serialize(pars);
            // The map is disposed here explicitly because it holds resources.
            pars.Dispose();
        }

        private string UIData()
        {
            return ResourceApps.Data(ResourceApps.UIType.APPLIST_AppsLauncher, 0);
        }
    }
}
