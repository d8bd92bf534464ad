using System;
using System.Windows.Input;

namespace Dorrevia.Framework.Wpf
{
	/// <summary>
	/// Command that runs the Action it is given; it can always execute.
	/// </summary>
	public class ViewModelCommand : ICommand
	{
		public Action Action { get; set; }

		public event EventHandler CanExecuteChanged;

		public bool CanExecute(object parameter)
		{
			return true;
		}

		/// <summary>
		/// Does nothing while no Action is set.
		/// </summary>
		public void Execute(object parameter)
		{
			if (Action != null)
			{
				Action();
			}
		}
	}
}
