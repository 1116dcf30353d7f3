/*
 * Three callback contracts: a timer-driven update that returns a bool, a notice that layer order
 * changed, and a change to a keyed on/off value.
 */
using System.Runtime.CompilerServices;

namespace Tizen.Tv.App.CoBA.Components.Setting
{
    internal interface IUpdateByTimer
    {
        public bool UpdateByTimer();
    }
    public interface ILayerChanged
    {
        public void OnOrderChanged();
    }
    public interface IEnableListener
    {
        public void OnChange(string key, bool changedValue);
    }
}
