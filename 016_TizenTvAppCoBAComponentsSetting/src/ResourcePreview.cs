/*
 * Describes a setting entry as a preview card: the base fields plus a nested extension object that
 * serializes as its own JSON object. The constructor sets the type tag and the background icons,
 * and it turns off animation on Tizen Lite.
 */
using Tizen.TV.Service.CoBA.Common;


namespace Tizen.Tv.App.CoBA.Components.Setting {
    public sealed class ResourcePreview : ResourceCommon
    {
        /// <summary>
        /// The field name becomes the JSON key for these options when ResourceBTDeviceList.Data
        /// serializes the object.
        /// </summary>
        public PreviewExtention extension;
        public sealed class PreviewExtention
        {
            public bool dim = false;

            public bool animation_support = true;
            public int focused_icon_animation_count = 60;
            public int focused_icon_animation_start_index = 1;
            public int focused_icon_animation_end_index = 60;
            public int unfocused_icon_index = 0;

            public bool flag_loading = false;
            public string loading_icon = null;
            public int loading_icon_animation_count = 36;

            public string second_depth_title = null;
            public string second_depth_description = null;
        }

        public ResourcePreview()
        {
            extension = new PreviewExtention();
            // On Tizen Lite the focused-icon animation is switched off, while the frame settings
            // stay as set.
            if(FSSystemProperty.IsTizenLite)
            {
                extension.animation_support = false;
            }

            type = "SettingPreview";
            focused_bg_icon = ResourceSettingHelper.BASE_PATH + "settings/eden_funtion_icon_bg_f.png";
            unfocused_bg_icon = ResourceSettingHelper.BASE_PATH + "settings/icon_circle_bg.png";
        }
    }
}
