namespace Tizen.TV.System.PAM
{
    /// <summary>
    /// An engine that draws on a display plane; the image engines are display engines.
    /// </summary>
    internal interface DisplayEngine
    {
    }
}
