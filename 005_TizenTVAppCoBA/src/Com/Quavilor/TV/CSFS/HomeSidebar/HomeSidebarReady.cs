// The namespace CompFirstScreen.cs imports; the HomeSidebarReady it reads is the one in Components/Home.
namespace Com.Quavilor.TV.CSFS.HomeSidebar
{
}
