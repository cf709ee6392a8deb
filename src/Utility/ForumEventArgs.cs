/*
 * Carries the feed address and display title that a picker popup hands to its page.
 */
using System;

namespace DorvaZo.Utility
{
    public class ForumEventArgs:EventArgs
    {
        public string url, title;

        public ForumEventArgs(string _url, string _title)
        {
            this.url = _url;
            this.title = _title;
        }
    }      
}
