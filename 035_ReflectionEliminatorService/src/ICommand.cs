/*
 * A unit of work that CommandMgr queues and runs on its background runner.
 */
namespace ReflectionEliminatorService
{
    public interface ICommand
    {
        public void Execute();
    }
}
