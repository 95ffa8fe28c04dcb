/*
 * ICommand that runs a parameterless action, with an optional predicate that decides whether it
 * can run.
 */
using System;
using System.Windows.Input;

public sealed class RelayCommand2 : ICommand
{
  private readonly Action execute;
  private readonly Func<bool> canExecute;

  public RelayCommand2(Action execute) : this(execute, null)
  {
  }

  public RelayCommand2(Action execute, Func<bool> canExecute = null)
  {
    this.execute = execute;
    this.canExecute = canExecute;
  }

  /// <summary>
  /// Without a predicate the command is always enabled, and the parameter is ignored.
  /// </summary>
  public bool CanExecute(object parameter) => this.canExecute?.Invoke() ?? true;

  public void Execute(object parameter)
  {
    this.execute?.Invoke();
  }

  public event EventHandler CanExecuteChanged
  {
    add
    {
      // Only commands with a predicate subscribe to RequerySuggested, since the others never
      // change state.
      if (this.canExecute != null)
        CommandManager.RequerySuggested += value;
    }
    remove
    {
      if (this.canExecute != null)
        CommandManager.RequerySuggested -= value;
    }
  }
}
