// Stand-in for AdMob's Windows Phone 7 SDK (assembly Google.AdMob.Ads.WindowsPhone7), which can't be
// had: the banner control that NewsDetail.xaml places. It shows nothing and loads no ads.
using System.Windows.Controls;

namespace Google.AdMob.Ads.WindowsPhone7.WPF
{
    public class BannerAd : Control
    {
        public string AdUnitID { get; set; }
    }
}
