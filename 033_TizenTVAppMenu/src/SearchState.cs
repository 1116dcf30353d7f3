/*
 * Three search states, start, pause and stop, numbered from zero.
 */
namespace Tizen.TV.App.Menu
{
    internal enum SearchState
    {
        Start,
        Pause,
        Stop,
    }
}
