/*
 * Carries one control UI request as six public mutable fields with no validation; ToString renders
 * all six as comma-separated name=value pairs in declaration order.
 */
namespace VirtualRemoteControl.Core.Shared
{
    public class ControlUICommand
    {
        public CommandKind kind;
        public ShowReason showReason;
        public CallerKind caller;
        public CategoryKind category;
        public LayoutKind layout;
        public MenuItemId menuItemId;

        public override string ToString()
        {
            return $"kind={kind}, showReason={showReason}, caller={caller}, category={category}, layout={layout}, menuItemId={menuItemId}";
        }
    }
}
