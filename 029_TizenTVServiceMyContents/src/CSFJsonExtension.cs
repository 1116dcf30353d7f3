/*
 * Defines a data holder with eight string lists, one per media category. Its members are public
 * fields rather than properties, so System.Text.Json reads or writes them only when IncludeFields
 * is enabled, as MCSerializationHelper's options do.
 */
using Tizen.TV.Service.MyContents;
using System.Collections.Generic;

namespace Tizen.TV.Service.MyContents
{
    public class CSFJsonExtension
    {
        public List<string> param_media_extension_image;
        public List<string> param_media_extension_apk;
        public List<string> param_media_extension_music;
        public List<string> param_media_extension_video;
        public List<string> param_media_extension_pvr;
        public List<string> param_media_extension_uhd;
        public List<string> param_media_extension_scsa;
        public List<string> param_media_extension_doc;
    }
}
