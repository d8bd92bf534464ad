using System;
using System.ComponentModel;
using System.Linq.Expressions;
using Dorrevia.Framework.Wpf.Extensions;

namespace Dorrevia.Framework.Wpf
{
	/// <summary>
	/// Base of the view models: tells bound views which property changed, named by a property
	/// access so that renaming the property renames the notice too.
	/// </summary>
	public abstract class ViewModelBase : INotifyPropertyChanged
	{
		public event PropertyChangedEventHandler PropertyChanged;

		protected void InvokePropertyChanged<T>(Expression<Func<T>> expression)
		{
			PropertyChangedEventHandler handler = PropertyChanged;
			if (handler != null)
			{
				handler(this, expression.CreateChangeEventArgs());
			}
		}

		/// <summary>
		/// Raises the notice only when changed is true, that is when the value really changed.
		/// </summary>
		protected void InvokePropertyChanged<T>(bool changed, Expression<Func<T>> expression)
		{
			if (changed)
			{
				InvokePropertyChanged(expression);
			}
		}
	}
}
