/*
 * One-way binding converter that turns a bound image address into whatever
 * ImageCacher.GetCacheImage returns for it.
 */
using System;
using System.Windows.Data;
using DorvaZo.Utility;
namespace DorvaZo.ValueConverter
{
    public class ImageCacheConverter:IValueConverter
    {
        #region Implementation of IValueConverter

        public object Convert(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
           // Calls ToString on the value directly, so a null bound value raises
           // NullReferenceException.
           return ImageCacher.GetCacheImage(value.ToString());
        }

        

        public object ConvertBack(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        #endregion
    }
}
