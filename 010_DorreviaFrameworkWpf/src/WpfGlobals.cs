using System.ComponentModel;
using System.Windows;

namespace Dorrevia.Framework.Wpf
{
	/// <summary>
	/// Facts about the WPF environment the code runs in.
	/// </summary>
	public static class WpfGlobals
	{
		/// <summary>
		/// True when the code runs inside a XAML designer rather than in the program.
		/// </summary>
		public static bool IsInDesignMode
		{
			get { return DesignerProperties.GetIsInDesignMode(new DependencyObject()); }
		}
	}
}
