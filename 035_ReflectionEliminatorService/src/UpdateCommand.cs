/*
 * Accepts data but ignores it, and Execute does nothing.
 */
namespace ReflectionEliminatorService
{
    public class UpdateCommand : ICommand
    {
        public UpdateCommand(object data)
        {
        }

        public void Execute()
        {
        }
    }
}
