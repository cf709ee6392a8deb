/*
 * Shows one article or star gallery in a web browser control. Navigating here with a selectedItem
 * address either reuses App.detail, when it already came from that address, or starts a background
 * fetch. The response callback builds a Detail, stores it through Repository and in App.detail,
 * and the result is then bound on the UI thread. lastUri ties these steps together: each step
 * compares against it to decide what is current.
 */
using System;
using System.Linq;
using System.Net;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using Microsoft.Phone.Controls;
using System.ComponentModel;
using System.IO;
using DorvaZo.Modal;
using DorvaZo.Test;
using System.Text;

namespace DorvaZo.Views
{
    public partial class NewsDetail : PhoneApplicationPage
    {
        private BackgroundWorker wokers = new BackgroundWorker();
        /// <summary>
        /// Address of the item currently shown. The worker and the response callback read it off
        /// the UI thread.
        /// </summary>
        string lastUri = "";
        public NewsDetail()
        {
            InitializeComponent();
            wokers.DoWork += new DoWorkEventHandler(wokers_DoWork);
        }

        /// <summary>
        /// Runs on a worker thread, so the progress bar is shown through the dispatcher.
        /// BeginGetResponse returns at once, so the worker finishes before the response arrives,
        /// and IsBusy guards only this short start-up.
        /// </summary>
        void wokers_DoWork(object sender, DoWorkEventArgs e)
        {
            this.Dispatcher.BeginInvoke(delegate()
            {
                this.progress.Visibility = Visibility.Visible;
            });
            HttpWebRequest request = Test.Utility.BuildRequest(lastUri);
            request.BeginGetResponse(new AsyncCallback(ResponseCallback), request);
        }

        void ResponseCallback(IAsyncResult result)
        {
            HttpWebRequest myRequest = (HttpWebRequest)result.AsyncState;
            Detail detail = null;
            try
            {
                WebResponse response = myRequest.EndGetResponse(result);
                using (Stream responseStream = response.GetResponseStream())
                {
                    StringBuilder content = new StringBuilder();
                    StreamReader sr = new StreamReader(responseStream, Encoding.UTF8);
                    // ReadLine drops line breaks, so the lines are joined without separators.
                    while (sr.Peek() != -1)
                    {
                        content.Append(sr.ReadLine());
                    }
                    // Responses of 100 characters or fewer are treated as failures and leave
                    // App.detail unchanged.
                    if (content.Length>100)
                    {
                        detail = new Detail();
                        // Type is set before Body because the Body setter parses the content
                        // according to Type. FormatBodyUrl runs last so that it works on the
                        // stored body.
                        if (lastUri!=null && lastUri.ToLower().Contains("star_detail_api"))
                        {
                            detail.Type = Detail.ResultType.Lists;
                        }
                        else
                        {
                            detail.Type = Detail.ResultType.String;
                        }

                        detail.BodyUrl = lastUri;                        
                        detail.Body = content.ToString();
                        detail.FormatBodyUrl();
                        Repository.SaveObject<Detail>(detail);
                        App.detail = detail;
                    }
                }
            }
            catch
            {

            }
            // Exceptions are swallowed above, so binding always runs. It shows an error message
            // when App.detail does not match lastUri.
            this.Dispatcher.BeginInvoke(delegate()
            {
                BindTheResultToUI();
            });
        }
        protected override void OnNavigatedTo(System.Windows.Navigation.NavigationEventArgs e)
        {
            string newModel = "";
            // Navigating back to the address already shown does nothing, which keeps the browser
            // content as it is.
            if (NavigationContext.QueryString.TryGetValue("selectedItem",out newModel) && newModel!=null && !newModel.Equals(lastUri))
            {
                 lastUri = newModel;
                LoadDataCacheOrRemoteAndBind();
            }
        }
        private void LoadDataCacheOrRemoteAndBind()
        {
            if (App.detail == null || !App.detail.BodyUrl.Equals(lastUri))
            {
                LoadContentFromtheIntenet();
            }
            else
            {
                BindTheResultToUI();
            }
        }

        private void BindTheResultToUI()
        {
            this.progress.Visibility = Visibility.Collapsed;
            if (App.detail != null && App.detail.Body!=null && App.detail.BodyUrl == lastUri)
            {
                // Non-ASCII text is turned into character references before NavigateToString
                // renders it.
                browser.NavigateToString(Test.Utility.ConvertExtendedASCII(App.detail.Body));
            }
            else
            {
                MessageBox.Show("對不起無法加載，有可能網絡忙或者伺服器正在維護，稍候重試");
            }
        }

        private void LoadContentFromtheIntenet()
        {
            if (!wokers.IsBusy)
            {
                wokers.RunWorkerAsync();
            }
        }

    }
}
