using System;
using System.Windows.Input;
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.ManagementTool.ViewModels
{
	/// <summary>
	/// A command class that instead of using a UI trigger, relies entirely upon the
	/// view model. This is useful when the operation that the command executes is dependent
	/// upon an asynchronous method on the model.
	/// </summary>
	internal sealed class ViewModelRelayCommand : ICommand
	{
		private readonly Action action;
		private readonly Func<bool> canExecute;

		/// <summary>
		/// Create a view model relay command.
		/// </summary>
		/// <param name="action">The action that this command will execute when executed.</param>
		public ViewModelRelayCommand(Action action)
			: this(action, null)
		{
		}

		/// <summary>
		/// Create a view model relay command.
		/// </summary>
		/// <param name="action">The action that this command will execute when executed.</param>
		/// <param name="canExecuteFunc">Function that determines whether this command can execute.</param>
		public ViewModelRelayCommand(Action action, Func<bool> canExecuteFunc)
		{
			AssertionHelper.NotNull(action, "action");

			this.action = action;
			this.canExecute = canExecuteFunc;
		}

		public event EventHandler CanExecuteChanged
		{
			// Delegates to CommandManager.RequerySuggested, so WPF re-queries CanExecute on its
			// own input events. The command never raises this event itself.
			add { CommandManager.RequerySuggested += value; }
			remove { CommandManager.RequerySuggested -= value; }
		}

		public void Execute(object parameter)
		{
			// The command parameter is ignored.
			this.action();
		}

		public bool CanExecute(object parameter)
		{
			// With no predicate the command can always execute.
			return this.canExecute == null || this.canExecute();
		}
	}
}
