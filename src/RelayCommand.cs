using System;
using System.Windows.Input;

public sealed class RelayCommand<T> : ICommand
{
  private readonly Action<T> execute;

  public RelayCommand(Action<T> execute)
  {
    this.execute = execute;
  }

  public bool CanExecute(object parameter) => true;

  public void Execute(object parameter)
  {
    this.execute?.Invoke((T) parameter);
  }

  public event EventHandler CanExecuteChanged
  {
    add
    {
    }
    remove
    {
    }
  }
}
