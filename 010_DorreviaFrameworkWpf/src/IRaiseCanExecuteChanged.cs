/*
 * Lets callers ask an object to raise its CanExecuteChanged notification.
 */
namespace Dorrevia.Framework.Wpf
{
	public interface IRaiseCanExecuteChanged
	{
		void RaiseCanExecuteChanged();
	}
}
