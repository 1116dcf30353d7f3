// Stand-in for Tizen.NUI's ReturnTypeEventHandler: the handler of an event that answers (Window.InterceptTouchEvent,
// which the home app, 005, subscribes with this type).
namespace Tizen.NUI
{
    public delegate TResult ReturnTypeEventHandler<in TSource, in TEvent, out TResult>(TSource source, TEvent e);
}
