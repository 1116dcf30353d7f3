/*
 * Delegate signatures comparing two DotNetApp entries, one per sort direction.
 */
namespace AppInfoViewer
{
    public delegate int CompareAscendingDelegate(DotNetApp dotNetApp1, DotNetApp dotNetApp2);
    public delegate int CompareDescendingDelegate(DotNetApp dotNetApp1, DotNetApp dotNetApp2);
}
