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
            // A missing value, or a parsed year of 2008 (the marker that parsing gave no real
            // date), shows the raw value unchanged.
            if (value == null || xdate.Year == 2008)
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
