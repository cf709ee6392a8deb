// Stand-in for the few Windows Phone 7.1 platform types that the app's non-XAML code touches, so
// that code builds and is tested here with dotnet. It is not the phone's implementation and is
// never part of the phone app's build.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace Microsoft.Phone.Shell
{
    /// <summary>
    /// The app's lifetime object: constructing it makes it Current, as App.xaml's does on the phone.
    /// </summary>
    public class PhoneApplicationService
    {
        public PhoneApplicationService()
        {
            State = new Dictionary<string, object>();
            Current = this;
        }

        public static PhoneApplicationService Current { get; private set; }

        public IDictionary<string, object> State { get; private set; }
    }
}

namespace System.Windows.Data
{
    public interface IValueConverter
    {
        object Convert(object value, Type targetType, object parameter, CultureInfo culture);

        object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture);
    }
}

namespace System.Windows.Media.Imaging
{
    /// <summary>
    /// Keeps the bytes it was given as the image's content; nothing is decoded.
    /// </summary>
    public class BitmapImage
    {
        public byte[] Content { get; private set; }

        public void SetSource(Stream streamSource)
        {
            var buffer = new MemoryStream();
            streamSource.CopyTo(buffer);
            Content = buffer.ToArray();
        }
    }
}

// Namespaces that the app's files import but use nothing from.
namespace System.Windows { }
namespace System.Windows.Controls { }
namespace System.Windows.Ink { }
namespace System.Windows.Media.Animation { }
namespace System.Windows.Resources { }
