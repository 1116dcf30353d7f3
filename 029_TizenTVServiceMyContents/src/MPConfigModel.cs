/*
 * Keeps the music player's shuffle and repeat modes in a single shared instance, backed by a JSON
 * string in vconf. The constructor loads the stored values once, when the type is first used, and
 * Save writes the current values back. Values changed in memory are lost unless Save is called.
 */
using System.Text.Json;
using System.Text.Json.Nodes;
using Tizen.TV.Service.Flux.SAF;
using static Tizen.TV.System.Vconf;
namespace Tizen.TV.Service.MyContents
{
    public class MPConfigModel
    {
        /// <summary>
        /// Created eagerly by the static initializer. If the constructor throws, for example on
        /// malformed stored JSON, GetInstance surfaces a TypeInitializationException.
        /// </summary>
        private static readonly MPConfigModel instance = new MPConfigModel();
        private string key = "db/mycontents/playerInfo";

        public string ShuffleMode { get; set; }
        public string RepeatMode { get; set; }
        private MPConfigModel()
        {
            ShuffleMode = "false";
            RepeatMode = "off";

            var value = Tizen.TV.System.Vconf.GetString(key);

            MCLogger.E("value : " + value);

            // With no stored value, the defaults "false" and "off" stay. If the stored object
            // lacks a key, the cast of the missing node yields null, which replaces that default.
            if (value != null && value != "")
            {
                var obj = JsonSerializer.Deserialize<JsonObject>(value);

                if (obj != null)
                {
                    ShuffleMode = (string)obj["shuffleMode"];
                    RepeatMode = (string)obj["repeatMode"];
                }
            }
        }

        public static MPConfigModel GetInstance()
        {
            return instance;
        }

        public void Save()
        {
            // The VconfParam member names match the keys the constructor reads, so a saved value
            // loads back into the same properties.
            string value = JsonHelper.Convert2Json(new VconfParam
            {
                shuffleMode = ShuffleMode,
                repeatMode = RepeatMode
            });
            MCLogger.E("Save : [" + value + "]");
            Tizen.TV.System.Vconf.SetString(key, value);
        }
    }
}
