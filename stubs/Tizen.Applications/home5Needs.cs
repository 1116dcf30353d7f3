// Stand-in for Tizen.Applications.AppControl.ExtraDataCollection: the generic TryGet the home app (005) calls
// (true and the value when the key holds a value of that type).
namespace Tizen.Applications
{
    public partial class AppControl
    {
        public partial class ExtraDataCollection
        {
            public bool TryGet<T>(string key, out T value)
            {
                bool found = data.TryGetValue(key, out object v) && v is T;
                value = found ? (T)v : default(T);
                return found;
            }
        }
    }
}
