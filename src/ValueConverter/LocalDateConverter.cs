using System;
using System.Windows.Data;
using DorvaZo.Test;

namespace DorvaZo.ValueConverter
{
    /// <summary>
    /// Turns the date string from the feed into a short local date for display.
    /// </summary>
    public class LocalDateConverter : IValueConverter
    {
        #region Implementation of IValueConverter

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            DateTime xdate = Test.Utility.ParseFromHkString(value);
            // A parsed year of 2008 is treated as a marker that parsing gave no real date, so the
            // raw value is shown unchanged.
            if (xdate.Year == 2008)
            {
                return value;
            }

            return xdate.ToShortDateString();
        }

        /// <summary>
        /// One-way binding only; nothing is converted back.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }

        #endregion
    }
}
