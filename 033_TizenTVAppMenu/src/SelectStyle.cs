
/*
 * Holds style name strings for popups and pages as static readonly fields, which are read at run
 * time rather than copied into callers as constants would be.
 */
namespace Tizen.TV.App.Menu
{
  internal class SelectStyle
  {
    public SelectStyle()
    {
    }
    public static readonly string CtxPopop = "ctxpopup";
    public static readonly string CtxPopopBottom = "ctxpopup.bottom";
    public static readonly string CtxPopopBottomShortCut = "ctxpopup.bottom.shortcut";
    public static readonly string PageRisOptionList = "page.ris.optionlist";
    public static readonly string PageInputSignalPlus = "page.inputsignalplus";
    public static readonly string PageRemoteControl = "page.remotecontrol";
  }
}
