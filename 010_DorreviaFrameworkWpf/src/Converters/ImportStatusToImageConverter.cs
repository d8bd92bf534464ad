/*
 * Maps a CSV import status to the path of an icon file under the application's base directory, so
 * a WPF binding can show it; a null status gives no image.
 */
using System;
using System.Windows.Data;
using System.Globalization;
using Dorrevia.MiniScada.Interface;
using System.IO;

namespace Dorrevia.Framework.Wpf.Converters
{
	/// <summary>
	/// Converts a CSV import status to the path of the image showing it.
	/// </summary>
	public class ImportStatusToImageConverter : IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			CSVImportStatus? state = (CSVImportStatus?)value;

			if (!state.HasValue)
			{
				return null;
			}

			if (state == CSVImportStatus.OK)
			{
				return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "./Lib/Images/CSVImport/checked-32.png");
			}

			if (state == CSVImportStatus.ERROR)
			{
				return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "./Lib/Images/CSVImport/error-32.png");
			}

			// Any status other than OK and ERROR gets the warning icon.
			return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "./Lib/Images/CSVImport/warning-32.png");
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			return false;
		}
	}
}
