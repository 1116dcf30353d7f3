namespace Tizen.TV.System.RscManCenter
{
    /// <summary>The resource policies of the multi-view resource center.</summary>
    public enum rc_rsc_policy_e { }

    /// <summary>The layout states the resource center is told of.</summary>
    public enum RCLayoutState { }
}
