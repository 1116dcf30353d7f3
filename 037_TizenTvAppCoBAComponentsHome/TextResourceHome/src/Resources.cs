namespace Tizen.Tv.App.CoBA.Text.Home
{
    /// <summary>
    /// The home components' text table (TextResourceHome.dll): looks up texts by string id in the
    /// embedded table res/TextResourceHome.resx (English); language tables load as satellite assemblies.
    /// </summary>
    public class Resources
    {
        private static global::System.Resources.ResourceManager resourceMan;

        internal Resources()
        {
        }

        public static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (object.ReferenceEquals(resourceMan, null))
                {
                    resourceMan = new global::System.Resources.ResourceManager("Tizen.Tv.App.CoBA.Text.Home.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }
    }
}
