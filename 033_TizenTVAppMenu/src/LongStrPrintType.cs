/*
 * Three log levels, debug, info and error, numbered from zero.
 */
namespace Tizen.TV.App.Menu
{
    public enum LongStrPrintType
    {
        Debug,
        Info,
        Error
    }
}
