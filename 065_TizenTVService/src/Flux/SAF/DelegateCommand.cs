using Tizen.NUI.BaseComponents;

namespace Tizen.TV.Service.Flux.SAF;

/// <summary>
/// Carries the optional key event and an optional parameter to a command's delegates.
/// </summary>
public class CommandEventArgs
{
    private object parameter;

    private global::Tizen.NUI.BaseComponents.View.KeyEventArgs keyEv;

    /// <summary>
    /// With a single argument, a KeyEventArgs or null binds here and any other object binds to the
    /// overload below.
    /// </summary>
    public CommandEventArgs(global::Tizen.NUI.BaseComponents.View.KeyEventArgs e = null, object para = null)
    {
        parameter = para;
        keyEv = e;
    }

    public CommandEventArgs(object para)
    {
        parameter = para;
        keyEv = null;
    }

    public global::Tizen.NUI.BaseComponents.View.KeyEventArgs KeyEv
    {
        get => keyEv;

        set => keyEv = value;
    }

    public virtual object Parameter => parameter;
}

/// <summary>
/// An ICommand that wraps delegates. With no execute delegate it does nothing, and with no
/// CanExecuteFunc it always reports true.
/// </summary>
public class DelegateCommand : ICommand
{
    /// <summary>
    ///     A delegate which determines
    ///     if the command can be executed or not.
    /// </summary>
    private Func<object, bool> canExecute;

    /// <summary>
    ///     A delegate which executes the command itself.
    /// </summary>
    private Action<object, CommandEventArgs> execute;

    /// <summary>
    ///     Constructor. Create a simple command which always
    ///     executes.
    /// </summary>
    public DelegateCommand()
    {
    }

    /// <summary>
    ///     Constructor. Create a command with a delegate for
    ///     executing the command.
    /// </summary>
    /// <param name = "_execute" >
    ///     The execution delegate.
    /// </param >
    public DelegateCommand(Action<object, CommandEventArgs> _execute)
    {
        execute = _execute;
    }

    /// <summary>
    ///     Test if the command can be executed.
    /// </summary>
    /// <param name = "sender" >
    ///     The source object.
    /// </param >
    public bool CanExecute(object sender, CommandEventArgs args)
    {
        // CanExecuteFunc receives args, not sender.
        if (null == CanExecuteFunc)
            return true;

        return CanExecuteFunc(args);
    }

    /// <summary>
    ///     Implement the Can Execute change as
    ///     in Button.IsEnabled.
    /// </summary>
    public event EventHandler CanExecuteChanged;

    /// <summary>
    ///     Execute the command.
    ///     Causes the delegate to be invoked.
    /// </summary>
    /// <param name = "sender" >
    ///     Source object.
    /// </param >
    public void Execute(object sender, CommandEventArgs args)
    {
        // Execute does not consult CanExecute. Callers that need the check must call CanExecute
        // first.
        if (null == execute)
            return;

        // Call the delegate.
        execute(sender, args);
    }

    /// <summary>
    ///     Gets or sets the delegate which executes the command.
    /// </summary>
    public Action<object, CommandEventArgs> ExecuteAction
    {
        get => execute;

        set => execute = value;
    }

    /// <summary>
    ///     Gets or sets a boolean value whether command can be executed or not.
    /// </summary>
    public Func<object, bool> CanExecuteFunc { get; set; }

    /// <summary>
    /// Nothing here raises CanExecuteChanged on its own. Call this after anything CanExecuteFunc
    /// reads has changed.
    /// </summary>
    public void RaiseCanExecuteChanged()
    {
        if (CanExecuteChanged != null) CanExecuteChanged(this, EventArgs.Empty);
    }
}
