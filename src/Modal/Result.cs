/*
 * Holds one feed reply: its items and whether more exist, both raising PropertyChanged when
 * replaced. It also holds the title and address the page stamps on after download, so a saved copy
 * can be reloaded under the same feed.
 */
using System.Collections.Generic;
using System.ComponentModel;

namespace DorvaZo.Modal
{
    public class Result : INotifyPropertyChanged
    {
        private bool m_has_more;

        public bool has_more
        {
            get { return m_has_more; }
            set
            {
                m_has_more = value;
                this.OnPropertyChanged("has_more");
            }
        }

        private List<Item> m_list;

        public List<Item> list
        {
            get { return m_list; }
            set
            {
                m_list = value; 
                this.OnPropertyChanged("list");
            }
        }

        public string title;
        public string url;

        #region Implementation of INotifyPropertyChanged

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Checks for subscribers first, because invoking a null event delegate would throw a
        /// NullReferenceException.
        /// </summary>
        private void OnPropertyChanged(string propertyName)
        {
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        #endregion
    }
}
