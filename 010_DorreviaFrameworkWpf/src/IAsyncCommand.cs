/*
 * An asynchronous command that takes a typed argument and exposes an ICommand for binding.
 */
using System.Threading.Tasks;
using System.Windows.Input;

namespace Dorrevia.Framework.Wpf
{
	public interface IAsyncCommand<in T> : IRaiseCanExecuteChanged
	{
		Task ExecuteAsync(T obj);

		bool CanExecute(object obj);

		ICommand Command { get; }
	}
}
