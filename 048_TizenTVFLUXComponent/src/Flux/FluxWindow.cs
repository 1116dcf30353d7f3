namespace Tizen.TV.FLUX
{
    /// <summary>Imported with "using static" by 029's option view; it uses none of its members.</summary>
    public class FluxWindow { }
}
