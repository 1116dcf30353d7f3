namespace Tizen.TV.Service.CoBA2.BPI
{
    /// <summary>What the CoBA 2 presentation asks Core for (Add...Cancel) or asks its own model for (GET...GET_UI_FIRST).</summary>
    public enum RequestType
    {
        Add,
        PriorityAdd,
        Destroy,
        Cancel,
        GET,
        DEL,
        CLEAR,
        UPDATE,
        DOWNLOAD,
        GET_UI_FIRST,
    }
}
