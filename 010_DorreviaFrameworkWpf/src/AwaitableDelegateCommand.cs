using System;
using System.Threading.Tasks;
using System.Windows.Input;

namespace Dorrevia.Framework.Wpf
{
	/// <summary>
	/// An awaitable command that takes no parameter.
	/// </summary>
	public interface IAsyncCommand : IAsyncCommand<object>
	{
	}

	/// <summary>
	/// Command over an asynchronous method: bound controls run it through ICommand, code can await
	/// it through ExecuteAsync.
	/// </summary>
	public class AwaitableDelegateCommand : IAsyncCommand, ICommand
	{
		private readonly Func<Task> _executeMethod;

		public AwaitableDelegateCommand(Func<Task> executeMethod)
		{
			if (executeMethod == null)
			{
				throw new ArgumentNullException("executeMethod");
			}

			_executeMethod = executeMethod;
		}

		public event EventHandler CanExecuteChanged;

		public ICommand Command
		{
			get { return this; }
		}

		public Task ExecuteAsync(object obj)
		{
			return _executeMethod();
		}

		public bool CanExecute(object obj)
		{
			return true;
		}

		public void RaiseCanExecuteChanged()
		{
			EventHandler handler = CanExecuteChanged;
			if (handler != null)
			{
				handler(this, EventArgs.Empty);
			}
		}

		/// <summary>
		/// Runs the method without waiting; an exception it throws surfaces on the dispatcher.
		/// </summary>
		async void ICommand.Execute(object parameter)
		{
			await ExecuteAsync(parameter);
		}
	}
}
