/*
 * Represents one entry in a list of articles or star galleries. It raises PropertyChanged when
 * url, description, thumbnail or title is set to a different value. The public fields are assigned
 * directly and raise no notifications; Detail reads caption and image from them after JSON
 * deserialization. When id is set, the item is treated as a star entry: url is built from id, and
 * description falls back to date. GetContentUrl turns a stored article detail address into the
 * matching content address.
 */
using System;
using System.Linq;
using System.ComponentModel;
using System.Text.RegularExpressions;

namespace DorvaZo.Modal
{
    public class Item : INotifyPropertyChanged
    {
        private string m_url;
        private string m_description;
        private string m_thumbnail;
        private string m_title;

        public string caption;
        public string image;
        public string id;
        public string date;
        public string type;


        /// <summary>
        /// If no address was stored, this returns the url property, which is the id-based address
        /// or null. Otherwise the numeric id must be followed by an ampersand to match. For
        /// example, an address containing focus_article_detail_api/?id=42&amp;p=1 yields the focus
        /// article content endpoint with id 42. A matching address of any other kind returns an
        /// empty string, and an address without the pattern is returned unchanged.
        /// </summary>
        public string GetContentUrl()
        {
            if (m_url == null)
            {
                return this.url;
            }
            Regex MatchExpression = new Regex("id=([\\d]+)&");
            if (MatchExpression.IsMatch(m_url))
            {
                if (m_url.ToLower().Contains("focus_article_detail_ap"))
                {
                    return "http://mob.weeklymagazine.example/api/focus_article_content_api/?id=" + MatchExpression.Match(m_url).Groups[1].Value;
                }
                else if (m_url.ToLower().Contains("column_article_detail_api"))
                {
                    return "http://mob.weeklymagazine.example/api/column_article_content_api/?id=" + MatchExpression.Match(m_url).Groups[1].Value;
                }
                else
                    return "";
            }
            return m_url;
        }
        public string url
        {
            get
            {
                // A non-null id takes precedence over any stored address, so setting url has no
                // visible effect while id is set.
                if (this.id != null)
                {
                    return "http://mob.weeklymagazine.example/api/star_detail_api/?id=" + this.id;
                }
                return m_url;
            }
            set
            {
                if (m_url != value)
                {
                    m_url = value;
                    OnPropertyChanged("url");
                }
            }
        }

        public string description
        {
            get
            {
                // For star entries, date replaces the stored description whenever date is present.
                if (this.id != null)
                {
                    return this.date == null ? m_description : this.date;
                }
                return m_description;
            }
            set
            {
                if (m_description != value)
                {
                    m_description = value;
                    OnPropertyChanged("description");
                }
            }
        }


        public string thumbnail
        {
            get
            {
                return m_thumbnail;
            }

            set
            {
                if (m_thumbnail != value)
                {
                    m_thumbnail = value;
                    OnPropertyChanged("thumbnail");
                }
            }
        }


        public string title
        {
            get
            {
                return m_title;
            }

            set
            {
                if (title != value)
                {
                    m_title = value;
                    OnPropertyChanged("title");
                }
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// The null check covers the case where no handler is subscribed.
        /// </summary>
        private void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }


    }
}
