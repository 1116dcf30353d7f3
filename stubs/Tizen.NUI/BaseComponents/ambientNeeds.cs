// Stand-in for Tizen.NUI's View.RotateBy (part of the toolkit's View): turns the view by an angle about an axis.
// The stand-in keeps one axis-angle orientation, so turns about the same axis add up.
namespace Tizen.NUI.BaseComponents
{
    public partial class View
    {
        public void RotateBy(Degree angle, Vector3 axis)
        {
            Orientation = new Rotation(new Radian(Orientation.Angle + new Radian(angle).Value), axis);
        }
    }
}
