/*
 * Maps a command name to an ICommand: "Update" and "Initialize" are recognised, and any other name
 * yields null.
 */
namespace ReflectionEliminatorService
{
    class CommandFactory
    {
        /// <summary>
        /// Matching is exact and case-sensitive; data reaches only UpdateCommand.
        /// </summary>
        public static ICommand CreateCommand(string cmd, object data)
        {
            if ("Update" == cmd)
            {
                return new UpdateCommand(data);
            }
            else if ("Initialize" == cmd)
            {
                return new InitializeCommand();
            }
            else
            {
                return null;
            }
        }
    }
}
