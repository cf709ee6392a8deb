/*
 * Popup picker that lists feeds of one kind, hot-news topics or columnists, and reports the chosen
 * feed's address and title. Setting Column loads any list stored under that column's name. When
 * the control loads without one, it downloads the list, parses and binds it on the UI thread, and
 * stores it under the same name. Picking a row builds a feed address and raises
 * SettingDoneEventHandler; the close button raises it with null.
 */
using System;
using System.IO;
using System.Net;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using Newtonsoft.Json;
namespace DorvaZo.Views.uc
{
    public partial class Setting : UserControl
    {
        /// <summary>
        /// This popup's list; setting Column reloads it from that column's cache.
        /// </summary>
        private DorvaZo.Modal.Result result;


        public enum SettingColumnType
        {
            HotNews,Column
        }
        private SettingColumnType m_Column;

        /// <summary>
        /// Must be set before the control loads, because LayoutRoot_Loaded picks its cache check
        /// and download address from it. Each set replaces result with what the service returns for
        /// this column's name, which BindingToListBox also uses as its save key.
        /// </summary>
        public SettingColumnType Column
        {
            get { return m_Column; }
            set { m_Column = value;
            result = Repository.GetFromPhoneApplicationService<Modal.Result>(Column.ToString());
            }
        }

        /// <summary>
        /// Write-only, and writes straight into the header text block, so it only works after
        /// InitializeComponent has run.
        /// </summary>
        public string TopicTitle
        {
            set
            {
                title.Text = value;
            }
        }

        private WebClient wc = new WebClient();
        

        public Setting()
        {
            InitializeComponent();
            wc.Headers["user-agent"] = "Mozilla/5.0 (iPhone; U; CPU like Mac OS X; en) AppleWebKit/420+ (KHTML, like Gecko) Version/3.0 Mobile/1A543a Safari/419.3";
            wc.DownloadStringCompleted += wc_DownloadStringCompleted;
        }

        #region 專欄
        /// <summary>
        /// Raw JSON from this popup's download, which BindingToListBox parses.
        /// </summary>
        private string sb = null;
        #endregion

        public event EventHandler<Utility.ForumEventArgs> SettingDoneEventHandler;

        /// <summary>
        /// A stored list binds at once. Otherwise the progress bar shows and the column's list
        /// downloads as UTF-8 text, finishing in wc_DownloadStringCompleted.
        /// </summary>
        private void LayoutRoot_Loaded(object sender, RoutedEventArgs e)
        {
            if (result == null)
            {
                this.Dispatcher.BeginInvoke(() =>progressbar.Visibility = Visibility.Visible);
                var wait = new AutoResetEvent(false);
                wc.Encoding = System.Text.Encoding.UTF8;
                switch (Column)
                {
                    case SettingColumnType.HotNews:
                        wc.DownloadStringAsync(new Uri("http://mob.magazine.example/api/focus_home_api/"),wait);
                        break;
                    case SettingColumnType.Column:
                        wc.DownloadStringAsync(new Uri("http://mob.magazine.example/api/column_api/"), wait);
                        break;
                    default:
                        throw new ArgumentOutOfRangeException();
                }
                
            }
            else
            {
                topics.ItemsSource = result.list;
            }
        }

        /// <summary>
        /// Runs on the UI thread. A parse failure is swallowed and leaves result unchanged. A
        /// missing or empty list leaves the box unbound and nothing stored.
        /// </summary>
        private void BindingToListBox()
        {
            this.Dispatcher.BeginInvoke(() =>
            {
                if (progressbar.Visibility == Visibility.Visible) progressbar.Visibility = Visibility.Collapsed;
            });

                JsonSerializer ser = new JsonSerializer();
                JsonTextReader reader = new JsonTextReader(new StringReader(sb));
                try
                {
                    result= ser.Deserialize<Modal.Result>(reader);
                }
                catch
                {
                }
                if (result != null && result.list != null && result.list.Count > 0)
                {
                    if (Column == SettingColumnType.HotNews)
                    {
                        // Hot-news lists get one extra row typed mystery, added before saving, so
                        // a stored list already carries it.
                        result.list.Add(new Modal.Item(){type = "mystery",title = "玄機"});
                    }
                    topics.ItemsSource = result.list;
                    Repository.SaveToPhoneApplicationService(result,Column.ToString());
                }
        }


        /// <summary>
        /// On error it hides the progress bar and shows a message. Otherwise it keeps the text in
        /// sb and queues parsing on the UI thread.
        /// </summary>
        private void wc_DownloadStringCompleted(object sender, DownloadStringCompletedEventArgs e)
        {
            var wait = (AutoResetEvent)e.UserState;
            if (e.Error != null)
            {
                this.Dispatcher.BeginInvoke(() =>
                {
                    this.progressbar.Visibility = Visibility.Collapsed;
                    MessageBox.Show("無法加載，請稍候");
                });
                wait.Set();
                return;
            }
            sb = e.Result;

            this.Dispatcher.BeginInvoke(() => BindingToListBox());
            wait.Set();
        }

        private void topics_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Ignores the -1 index a list box reports when its selection clears.
            if (SettingDoneEventHandler != null  && topics.SelectedIndex!=-1)
            {
                var args = getCurrentForumArgs(topics.SelectedIndex);
                this.SettingDoneEventHandler(this, args);
            }
        }

        /// <summary>
        /// Appends the row's type for hot news or its id for columns to the matching base address.
        /// For example, the added mystery row yields the subpage address ending in type=mystery.
        /// Returns null when no list is loaded.
        /// </summary>
        private Utility.ForumEventArgs getCurrentForumArgs(int selectedIndex )
        {
            if (result != null && result.list != null && result.list.Count + 1 > selectedIndex)
            {
                #region
                if (Column == SettingColumnType.HotNews)
                {
                    string uri =
                        "http://mob.magazine.example/api/focus_subpage_api/?type=" +
                        result.list[selectedIndex].type;
                    return new Utility.ForumEventArgs(uri, result.list[selectedIndex].title);

                }
                else if (Column == SettingColumnType.Column)
                {
                    string uri = "http://mob.magazine.example/api/column_article_list_api/?id=" +
                                 result.list[selectedIndex].id;
                    return new Utility.ForumEventArgs(uri, result.list[selectedIndex].title);
                }
                #endregion
            }
            return null;
        }

        private void progressbar_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {

        }

        private void button1_Click(object sender, RoutedEventArgs e)
        {
            // Null arguments tell the page to just close the popup.
            if (this.SettingDoneEventHandler != null) this.SettingDoneEventHandler(this, null);
        }
    }
}
