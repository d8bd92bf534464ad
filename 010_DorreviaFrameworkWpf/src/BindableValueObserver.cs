using System;
using System.Windows;
using System.Windows.Data;

namespace Dorrevia.Framework.Wpf
{
	/// <summary>
	/// Watches the value of a binding and raises ValueChanged whenever it changes.
	/// </summary>
	/// <typeparam name="T">The type of the watched value.</typeparam>
	public class BindableValueObserver<T> : DependencyObject
	{
		public static readonly DependencyProperty ValueProperty =
			DependencyProperty.Register("Value", typeof(T), typeof(BindableValueObserver<T>), new PropertyMetadata(default(T), OnValueChanged));

		public event EventHandler ValueChanged;

		public T Value
		{
			get { return (T)this.GetValue(ValueProperty); }
		}

		/// <summary>
		/// The binding needs its own Source, since the observer has no data context.
		/// </summary>
		public void SetValueBinding(Binding binding)
		{
			BindingOperations.SetBinding(this, ValueProperty, binding);
		}

		private static void OnValueChanged(DependencyObject o, DependencyPropertyChangedEventArgs e)
		{
			BindableValueObserver<T> observer = (BindableValueObserver<T>)o;
			if (observer.ValueChanged != null)
			{
				observer.ValueChanged(observer, EventArgs.Empty);
			}
		}
	}
}
