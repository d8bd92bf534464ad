using System;
using System.Globalization;
using System.Windows.Data;

namespace Dorrevia.Framework.Wpf.Converters
{
    /// <summary>
    /// Converts an enumerator to a Boolean telling whether it matches the one specified in converter parameter, and back
    /// </summary>
    public class BooleanToEnumConverter : IValueConverter
    {
        /// <summary>
        /// Parameter must be a string naming a member of the bound enum type, so one enum property
        /// can drive a group of radio buttons or checkboxes.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter,
                              CultureInfo culture)
        {
            // check whether the parameter is valid
            string parameterValue = parameter as string;

            if (parameterValue == null || value == null)
                return System.Windows.DependencyProperty.UnsetValue;

            // check whether the value is a defined enumerator
            if (!Enum.IsDefined(value.GetType(), value))
                return System.Windows.DependencyProperty.UnsetValue;

            // Throws if the parameter names no member of the value's enum type.
            object parameterValueTarget = Enum.Parse(value.GetType(), parameterValue);

            return parameterValueTarget.Equals(value);
        }

        public object ConvertBack(object value, Type targetType, object parameter,
                                  CultureInfo culture)
        {
            string parameterValue = parameter as string;
            // Throws if the bound value is not a Boolean.
            bool producesTargetValue = (bool)value;

            if (parameterValue == null || !producesTargetValue)
            {
                try
                {
                    // Unchecking or a missing parameter yields the enum member whose value is
                    // zero; types without such a value give UnsetValue instead.
                    return Enum.Parse(targetType, "0");
                }
                catch (Exception)
                {
                    return System.Windows.DependencyProperty.UnsetValue;
                }
            }

            return Enum.Parse(targetType, parameterValue); 
        }
    }
}
