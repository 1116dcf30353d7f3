/*
 * Wraps the NUI FocusManager for FluxView widgets: it stores directional focus rules, moves and
 * clears focus, and relays focus events to its own subscribers. The directional rules live on each
 * view's Left, Right, Up and DownFocusableView properties, so SetNextItemRule, GetNextItemRule and
 * ClearNextItemRule only read and write those properties. A single shared instance is created when
 * the type is first used, and its construction attaches handlers to the FocusManager's
 * PreFocusChange, FocusChanged and FocusGroupChanged events. curFocusedView records the last view
 * this class saw gain focus, while GetFocus asks FocusManager directly.
 */
using Tizen.NUI.BaseComponents;
using static Tizen.NUI.FocusManager;
using Tizen.TV.FLUX;
using Tizen.TV.Service.Flux.SAF;

namespace Tizen.TV.Service.Flux.SAF;

public class SAFFocusMgr
{
    public event SAFEventHandler<FocusChangedEventArgs> FocusChanged;

    public event SAFEventHandler<FocusedViewActivatedEventArgs> FocusedKeyPressed;

    public event SAFEventHandler<FocusGroupChangedEventArgs> FocusGroupChanged;

    public event SAFEventHandler<PreFocusChangeEventArgs> PreFocusChanged;

    /// <summary>
    /// Static initialization runs the constructor once for this shared instance; each further call
    /// to the public constructor attaches another set of FocusManager handlers.
    /// </summary>
    private static readonly SAFFocusMgr Instance = new SAFFocusMgr();
    /// <summary>
    /// Static, so the deactivated view is shared by every instance rather than kept per instance.
    /// </summary>
    private static FluxView deactiveFocus = null;

    private FluxView curFocusedView = null;

    public SAFFocusMgr()
    {
        Tizen.NUI.FocusManager.Instance.PreFocusChange += Instance_PreFocusChange;
        Tizen.NUI.FocusManager.Instance.FocusChanged += Instance_FocusChanged;
        Tizen.NUI.FocusManager.Instance.FocusGroupChanged += Instance_FocusGroupChanged;
    }

    public static SAFFocusMgr GetInstance()
    {
        return Instance;
    }

    public FluxView DeactiveFocusedView
    {
        get => deactiveFocus;

        set => deactiveFocus = value;
    }

    /// <summary>
    /// Forwards a group change to FocusGroupChanged subscribers, and only logs when there are none.
    /// </summary>
    private void OnRaiseFocusGroupChanged(object sender, FocusGroupChangedEventArgs e)
    {
        if (FocusGroupChanged != null)
            FocusGroupChanged(sender, e);
        else
            SAFLogger.Log($"this.FocusGroupChanged is null, Do nothing ");
    }

    /// <summary>
    /// Forwards an activated-view key press to FocusedKeyPressed subscribers, and only logs when
    /// there are none.
    /// </summary>
    private void OnRaiseFocusedViewKeyPressed(object sender, FocusedViewActivatedEventArgs e)
    {
        if (FocusedKeyPressed != null)
            FocusedKeyPressed(sender, e);
        else
            SAFLogger.Log($"this.FocusedKeyPressed is null, Do nothing ");
    }

    private void OnRaiseFocusChanged(object sender, FocusChangedEventArgs e)
    {
        // A null argument is dropped entirely, so subscribers are not called.
        if (e == null)
        {
            return;
        }

        SAFLogger.Log($"CurrentView:{e.CurrentView?.Name} NextView:{e.NextView?.Name }");
        if (e.CurrentView != null && !string.IsNullOrEmpty(e.CurrentView.Name))
        {
            SAFLogger.Log($"this.FocusChanged, source = {e.CurrentView.Name}");
        }

        if (e.NextView != null)
        {
            // When focus moves into a view with this name, curFocusedView is left unchanged and
            // keeps the previously tracked view; subscribers are still notified below.
            if (e.NextView.Name != "InputField.SinglelineText")
            {
                SAFLogger.Log($"target = {e.NextView.Name}");
                // If the next view is not a FluxView, the cast yields null and the tracked view is
                // cleared.
                curFocusedView = e.NextView as FluxView;

            }
            else
            {
                SAFLogger.Log($"exception : target is InputField.SinglelineText");
            }
        }

        if (FocusChanged != null)
        {
            FocusChanged(sender, e);
        }
        else
            SAFLogger.Log($"this.FocusChanged is null, Do nothing ");
    }

    // source = current view
    private FluxView OnPreFocusChange(object source, PreFocusChangeEventArgs e)
    {
        if (source is null || e is null)
        {
            SAFLogger.Log("source or FocusManager.PreFocusChangeEventArgs is null");
            return null;

        }

        SAFLogger.Log($"OnPreFocusChange source={e.CurrentView}");
        try
        {
            // The application's PreFocusChanged handlers run before the stored-rule lookup, so any
            // rule they set on the current view during this call is the one used.
            if (PreFocusChanged != null)
            {
                SAFLogger.Log($"will invoke application's CB");
                PreFocusChanged(source, e);
            }

            if (null == e.CurrentView)
            {
                SAFLogger.Log($"e.Current view is null, skip");
                return null;
            }
            // A current view that is not a FluxView becomes null here, and getNextItemRule then
            // returns null.
            var current = e.CurrentView as FluxView;
            if (!string.IsNullOrEmpty(current?.Name))
            {
                SAFLogger.Log($"e.CurrentView = {current?.Name}");
            }

            FluxView next = null;

            next = getNextItemRule(current, e.Direction);

            if (next != null)
            {
                SAFLogger.Log($"nextView name = {next.Name}");
                curFocusedView = next;
            }
            else
            {
                SAFLogger.Log($"next view is null");
            }

            // A null result means no stored rule exists for this direction; any exception thrown
            // above also ends in null.
            return next;
        }
        catch (Exception exce)
        {
            SAFLogger.Log($"there is Exception:{exce.Message}");
            return null;

        }
    }

    public void SetFocus(FluxView view)
    {
        SAFLogger.Log($"Set focus to {view}");

        // A null view changes nothing; otherwise curFocusedView is updated before FocusManager is
        // asked to move focus.
        if (view == null)
        {
            SAFLogger.Log($"The target widget is null");
        }
        else
        {
            curFocusedView = view;
            Tizen.NUI.FocusManager.Instance.SetCurrentFocusView(view);
        }
    }

    public void ClearFocus()
    {
        SAFLogger.Log($"clear all of focus effect");
        Tizen.NUI.FocusManager.Instance.ClearFocus();
        SAFLogger.Log($"clear focus 1");
        curFocusedView = null;

        SAFLogger.Log($"clear focus end");
    }

    public FluxView GetFocus()
    {
        // Reads the FocusManager's current view rather than curFocusedView, so a focused view that
        // is not a FluxView gives null.
        return Tizen.NUI.FocusManager.Instance.GetCurrentFocusView() as FluxView;
    }

    public void SetNextItemRule(FluxView source, View.FocusDirection direction, FluxView target, bool bSetReverseRule = false)
    {
        SAFLogger.Log("bSetReverseRule = " + bSetReverseRule);
        if (source == null)
        {
            SAFLogger.Log($"source is null");
            return;
        }

        if (target == null)
        {
            SAFLogger.Log($"target is null");
            return;
        }
        // Any direction other than Left, Right, Up or Down matches no case and sets no rule.
        switch (direction)
        {
            case View.FocusDirection.Left:
                source.LeftFocusableView = target;
                break;
            case View.FocusDirection.Right:
                source.RightFocusableView = target;
                break;
            case View.FocusDirection.Up:
                source.UpFocusableView = target;
                break;
            case View.FocusDirection.Down:
                source.DownFocusableView = target;
                break;
        }

        // The reverse rule points back the opposite way: Left from source to target also sets
        // target's Right to source, so pressing Right on target returns to source.
        if (bSetReverseRule)
        {
            SAFLogger.Log($"bSetReverseRule={bSetReverseRule}");
            switch (direction)
            {
                case View.FocusDirection.Left:
                    target.RightFocusableView = source;
                    break;
                case View.FocusDirection.Right:
                    target.LeftFocusableView = source;
                    break;
                case View.FocusDirection.Up:
                    target.DownFocusableView = source;
                    break;
                case View.FocusDirection.Down:
                    target.UpFocusableView = source;
                    break;
            }
        }
    }

    /// <summary>
    /// Public, null-checked entry point that delegates the lookup to getNextItemRule.
    /// </summary>
    public FluxView GetNextItemRule(FluxView source, View.FocusDirection direction)
    {
        SAFLogger.Log($"GetNextItemRule, source = {source}");
        if (null == source)
        {
            SAFLogger.Log($"Source is null, return ");
            return null;
        }

        SAFLogger.Log($"source is not null");

        FluxView next = null;
        next = getNextItemRule(source, direction);
        return next;
    }

    private void clearNextItemRule(FluxView source, View.FocusDirection direction)
    {
        if (source == null)
        {
            SAFLogger.Log($"source is null, return. Plz check in client. ");
            return;
        }

        SAFLogger.Log($"clear Next Item rule :{direction}");
        switch (direction)
        {
            case View.FocusDirection.Left:
                source.LeftFocusableView = null;
                break;
            case View.FocusDirection.Right:
                source.RightFocusableView = null;
                break;
            case View.FocusDirection.Up:
                source.UpFocusableView = null;
                break;
            case View.FocusDirection.Down:
                source.DownFocusableView = null;
                break;
        }
    }

    public void ClearNextItemRule(FluxView source, View.FocusDirection direction)
    {
        clearNextItemRule(source, direction);
    }

    public void ClearNextItemRule(FluxView source)
    {
        // Clears all four directions at once, unlike the overload that clears a single direction.
        if (source == null)
        {
            SAFLogger.Log($"source is null, return");
            return;
        }

        //no direction --Clear all
        source.RightFocusableView = null;
        source.LeftFocusableView = null;
        source.DownFocusableView = null;
        source.UpFocusableView = null;
    }

    /// <summary>
    /// A neighbor stored as a view that is not a FluxView comes back as null, as does any direction
    /// outside the four handled cases.
    /// </summary>
    private FluxView getNextItemRule(FluxView source, View.FocusDirection direction)
    {
        FluxView next = null;
        if (source == null)
        {
            SAFLogger.Log($"source is null, return");
            return null;
        }

        switch (direction)
        {
            case View.FocusDirection.Left:
                next = source.LeftFocusableView as FluxView;
                break;
            case View.FocusDirection.Right:
                next = source.RightFocusableView as FluxView;
                break;
            case View.FocusDirection.Up:
                next = source.UpFocusableView as FluxView;
                break;
            case View.FocusDirection.Down:
                next = source.DownFocusableView as FluxView;
                break;
            default:
                break;
        }

        return next;
    }
    /// <summary>
    /// The handlers attached in the constructor have empty bodies, so FocusManager events reach
    /// this class without any effect.
    /// </summary>
    private void Instance_FocusGroupChanged(object sender, FocusGroupChangedEventArgs e)
    {
    }

    private void Instance_FocusChanged(object sender, FocusChangedEventArgs e)
    {

    }

    /// <summary>
    /// Returns null for every pre-focus request.
    /// </summary>
    private FluxView Instance_PreFocusChange(object source, PreFocusChangeEventArgs e)
    {
        return null;
    }
}
