// Stand-in for the TV platform's Tizen.TV.UIFW.UIConfig.XamlResourceUtility: the XAML markup extension that turns an
// image file name into its path, "{uic:XamlResourceUtility FileName=x.svg, IsAppResource=True}". An application
// image is under the application's res/images folder; a common image is where ResourceUtility keeps common images.
using System;
using System.IO;
using Tizen.NUI.Xaml;

namespace Tizen.TV.UIFW.UIConfig
{
    public class XamlResourceUtility : IMarkupExtension<string>
    {
        public string FileName { get; set; }

        public bool IsAppResource { get; set; }

        public string ProvideValue(IServiceProvider serviceProvider)
        {
            if (!IsAppResource)
            {
                return ResourceUtility.GetCommonResourcePath(FileName);
            }
            string resource = Tizen.Applications.Application.Current?.DirectoryInfo.Resource
                ?? Path.Combine(AppContext.BaseDirectory, "res") + Path.DirectorySeparatorChar;
            return Path.Combine(resource, "images", FileName ?? string.Empty);
        }

        object IMarkupExtension.ProvideValue(IServiceProvider serviceProvider) => ProvideValue(serviceProvider);
    }
}
