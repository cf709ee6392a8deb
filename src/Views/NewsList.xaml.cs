/*
 * Shows one news feed in a list and lets the user switch feeds, refresh, open an article, clear
 * the cache or send feedback. The current feed lives in App.result, which App also fills on launch
 * and activation; on arrival the page binds it if present and downloads otherwise. A download goes
 * worker start, then async HTTP request, then ResponseCallback parsing and saving, then binding
 * back on the UI thread. Every feed switch sets the title and uri fields before loading, because
 * the callback stamps those fields onto the reply it saves. One shared popup hosts either picker
 * or the preference panel.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.IO.IsolatedStorage;
using System.Net;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using System.Windows.Navigation;
using DorvaZo.Modal;
using DorvaZo.Test;
using DorvaZo.Utility;
using DorvaZo.Views.uc;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Tasks;
using Newtonsoft.Json;
using System.Threading;

namespace DorvaZo.Views
{
    public partial class NewsList : PhoneApplicationPage
    {
        private Popup _popup = new Popup();
        private Modal.Result modal;
        /// <summary>
        /// Hooks the worker once; every later load only restarts it.
        /// </summary>
        public NewsList()
        {
            InitializeComponent();
            wokers.DoWork += wokers_DoWork;
        }
 
        protected override void OnNavigatedFrom(NavigationEventArgs e)
        {
            base.OnNavigatedFrom(e);
        }

    

        /// <summary>
        /// Runs on each arrival, including the return from an article, so a loaded feed is rebound
        /// rather than fetched again.
        /// </summary>
        protected override void OnNavigatedTo(NavigationEventArgs e)
        {
            LoadDataCacheOrRemoteAndBind();
        }

        private void LoadDataCacheOrRemoteAndBind()
        {
            // With no current feed the page downloads one; otherwise it shows App.result without
            // touching the network.
            if (App.result == null)
            {
                LoadContentFromtheIntenet();
            }
            else
            {
                BindTheResultToUI();
            }
        }
        #region member
        private BackgroundWorker wokers = new BackgroundWorker();
        /// <summary>
        /// Start-up feed, replaced by a picker choice, a menu item, or the address saved with the
        /// last feed.
        /// </summary>
        private string uri = "http://mob.magazine.example/api/focus_subpage_api/?type=hot";
        private string title = "網上熱播";
        #endregion

        private void LoadContentFromtheIntenet()
        {
            // A load requested while the worker is still in DoWork is dropped. The worker finishes
            // once the HTTP request has started, not when its reply arrives.
            if (!wokers.IsBusy)
            {
                wokers.RunWorkerAsync();
            }
        }

        /// <summary>
        /// Runs on the UI thread after a load. It swaps the progress bar for the list, or shows an
        /// apology message when there is no feed at all.
        /// </summary>
        private void BindTheResultToUI()
        {
            progressbar.Visibility = Visibility.Collapsed;
            MainListBox.Visibility = Visibility.Visible;
            if (App.result != null)
            {
                PageTitle.Text = App.result.title;
                // Brings the remembered feed title and address back, so refresh reloads the same
                // feed under its own title after a restart.
                title = App.result.title;
                uri = App.result.url;
                MainListBox.ItemsSource = App.result.list;
            }
            else
            {
                MessageBox.Show("對不起無法加載，有可能網絡忙或者伺服器正在維護，稍候重試");
            }
        }

        /// <summary>
        /// Runs on a background thread when the HTTP reply arrives. Network and JSON errors are
        /// swallowed, leaving App.result as it was, but the UI is rebound either way so the
        /// progress bar goes away.
        /// </summary>
        private void ResponseCallback(IAsyncResult result)
        {
            var request = (HttpWebRequest)result.AsyncState;
            Modal.Result modal = null;
            try
            {
                WebResponse response = request.EndGetResponse(result);
                using (Stream responseStream = response.GetResponseStream())
                {
                    JsonSerializer ser = new JsonSerializer();
                    // Reads the body as UTF-8 JSON straight into a Result.
                    JsonTextReader reader = new JsonTextReader(new StreamReader(responseStream, System.Text.Encoding.UTF8));
                    modal = ser.Deserialize<Modal.Result>(reader);
                    if (modal != null && modal.list !=null)
                    {
                        // Stamped before saving; BindTheResultToUI reads these two values back
                        // into the page's fields.
                        modal.title = title;
                        modal.url = uri;
                        Repository.SaveObject(modal);
                        App.result = modal;
                    }
                }
            }
            catch
            {
            }
            // A reply that parsed but has no list is still stamped, saved and made current, so an
            // empty feed replaces the old one.
            if (modal != null && modal.list==null)
            {
                modal.title = title;
                modal.url = uri;
                Repository.SaveObject(modal);
                App.result = modal;
            }
            this.Dispatcher.BeginInvoke(() =>
                                            {
                                                BindTheResultToUI();
                                            });
        }

        /// <summary>
        /// Runs on a worker thread, so the progress-bar switch is queued to the UI thread. The
        /// request itself is async, so this method returns at once.
        /// </summary>
        private void wokers_DoWork(object sender, DoWorkEventArgs e)
        {
            this.Dispatcher.BeginInvoke(() =>
            {
                progressbar.Visibility = Visibility.Visible;
                MainListBox.Visibility = Visibility.Collapsed;
            });
            if (uri != null)
            {
                // The request is passed as AsyncState so ResponseCallback can call EndGetResponse
                // on the same object.
                var request = Test.Utility.BuildRequest(uri);
                request.BeginGetResponse(new AsyncCallback(ResponseCallback), request);   
            }
        }

        private void ApplicationBarMenuItem_Click(object sender, EventArgs e)
        {
            LoadContentFromtheIntenet();
        }


        private void MainListBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Resetting the selection to -1 below fires this handler again, and that second call
            // returns here.
            if (MainListBox.SelectedIndex == -1)
            {
                return;
            }
            // The index matches App.result.list because that list is the list box's ItemsSource.
            // The item's content address goes into the query string of the short relative detail
            // address, which passes through the frame's UriMapper set in App.
            var selectedItem = App.result.list[MainListBox.SelectedIndex].GetContentUrl();
            this.NavigationService.Navigate(new Uri("detail?selectedItem=" + selectedItem, UriKind.Relative));
            // Clearing the selection lets the same row be tapped again after coming back.
            MainListBox.SelectedIndex = -1;
        }

        /// <summary>
        /// Opens the hot-news picker in the shared popup. A pick sets the feed title and address
        /// and reloads; a null pick just closes the popup.
        /// </summary>
        private void LoadHotNewsAndScaryList(object sender, EventArgs e)
        {
            #region 加載熱點新聞
            if (_popup != null)
            {
                var setting = new DorvaZo.Views.uc.Setting()
                {
                    Column = Setting.SettingColumnType.HotNews,
                    TopicTitle = "熱點新聞/玄機列表"
                };
                // A new picker and handler are made on each open, so handlers from earlier opens
                // stay on discarded pickers instead of stacking.
                setting.SettingDoneEventHandler += (x, args) =>
                {
                    if (_popup.IsOpen) _popup.IsOpen = false;
                    if (args == null) return;
                    title = args.title;
                    PageTitle.Text = title;
                    uri = args.url;
                    LoadContentFromtheIntenet();
                };
                _popup.HorizontalOffset = 40;
                _popup.VerticalOffset = 40;
                _popup.Child = setting;
                _popup.IsOpen = true;

            }
            #endregion
        }

        /// <summary>
        /// Fixed feed switch: title and uri are set before loading so ResponseCallback stamps the
        /// right ones.
        /// </summary>
        private void ApplicationBarMenuItem_Click_1(object sender, EventArgs e)
        {
            title = "名星匯";
            PageTitle.Text = title;
            uri = "http://mob.magazine.example/api/star_home_api/";
            LoadContentFromtheIntenet();
        }

        /// <summary>
        /// Returns to the start-up feed the same way.
        /// </summary>
        private void ApplicationBarMenuItem_Click_2(object sender, EventArgs e)
        {
            title = "網上熱播";
            PageTitle.Text = title;
            uri = "http://mob.magazine.example/api/focus_subpage_api/?type=hot";
            LoadContentFromtheIntenet();
        }

        /// <summary>
        /// Same flow as the hot-news picker, but it lists columnists, and a pick leads to a
        /// column's article list.
        /// </summary>
        private void LoadColumnList(object sender, EventArgs e)
        {
            if (_popup != null)
            {
                var setting = new DorvaZo.Views.uc.Setting()
                {
                    Column = Setting.SettingColumnType.Column,
                    TopicTitle = "專欄作家"
                };
                setting.SettingDoneEventHandler += (x, args) =>
                {
                    if (_popup.IsOpen) _popup.IsOpen = false;
                    if (args == null) return;
                    title = args.title;
                    PageTitle.Text = title;
                    uri = args.url;
                    LoadContentFromtheIntenet();
                };
                _popup.HorizontalOffset = 40;
                _popup.VerticalOffset = 40;
                _popup.Child = setting;
                _popup.IsOpen = true;

            }
        }

        /// <summary>
        /// Opens the preference panel. Its event closes the popup and then sends feedback or clears
        /// the cache; null arguments mean cancel.
        /// </summary>
        private void Preference_Click(object sender, EventArgs e)
        {
            #region 設定項目
            if (_popup != null)
            {
                var setting = new uc.Preference()
                {
                };
                setting.PreferenceChangedEventHandler += (x, args) =>
                {
                    if (_popup.IsOpen) _popup.IsOpen = false;
                    if (args == null) return;
                    switch (args.action)
                    {
                        case SettingEventArgs.Action.SendEmail:
                            this.SendEmailToAuthor();
                            break;
                        case SettingEventArgs.Action.ClearCache:
                            this.ClearCache();
                            break;
                        default:
                            throw new ArgumentOutOfRangeException();
                    }
                };
                _popup.HorizontalOffset = 40;
                _popup.VerticalOffset = 40;
                _popup.Child = setting;
                _popup.IsOpen = true;

            }
            #endregion
        }
        /// <summary>
        /// Deletes on a pool thread so the file work doesn't block the UI. Only the files inside
        /// the two folders are removed, not the folders, and any storage error is dropped without a
        /// message. App.result in memory is untouched, so the current list keeps showing.
        /// </summary>
        private void ClearCache()
        {
            // Removes the lists and articles that Repository saves and the images that
            // ImageCacher keeps, then confirms.
            System.Threading.ThreadPool.QueueUserWorkItem((b) =>
                                                              {
                                                                  try
                                                                  {
                                                                      IsolatedStorageFile userStore = IsolatedStorageFile.GetUserStoreForApplication();
                                                                      foreach (string folder in new[] { "data", ImageCacher.CacheFolder })
                                                                      {
                                                                          if (!userStore.DirectoryExists(folder)) continue;
                                                                          foreach (string file in userStore.GetFileNames(Path.Combine(folder, "*")))
                                                                          {
                                                                              userStore.DeleteFile(Path.Combine(folder, file));
                                                                          }
                                                                      }
                                                                      this.Dispatcher.BeginInvoke(() =>
                                                                                                      {
                                                                                                          MessageBox.Show("緩存成功清除");
                                                                                                      });
                                                                  }
                                                                  catch
                                                                  {}
                                                              });
        }

        /// <summary>
        /// Opens the platform mail composer with subject, body and recipient filled in; the user
        /// still sends it.
        /// </summary>
        private void SendEmailToAuthor()
        {
            var task = new EmailComposeTask();
            task.Subject = "Feedback on Dorvazo windows app";
            task.Body = "Here is my Feedback, ";
            task.To = "feedback@app-support.example";
            task.Show();
        }

        /// <summary>
        /// Back closes an open popup instead of leaving the page.
        /// </summary>
        private void PhoneApplicationPage_BackKeyPress(object sender, System.ComponentModel.CancelEventArgs e)
        {
             if (_popup != null && _popup.IsOpen)
            {
                _popup.IsOpen = false;
                e.Cancel = true;
            }
        }
 

       
    }
}
