/*
 * Popup panel that reports the user's choice through one event. It sends a SettingEventArgs with a
 * send-email or clear-cache action, or null for cancel. The hosting page subscribes to this event,
 * closes the popup and acts on the action.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace DorvaZo.Views.uc
{
    public partial class Preference : UserControl
    {
    
        public Preference()
        {
            InitializeComponent();
        }

        public event EventHandler<Utility.SettingEventArgs> PreferenceChangedEventHandler;

        private void SendEmail_Click(object sender, RoutedEventArgs e)
        {
            this.TriggerEvent(new Utility.SettingEventArgs(Utility.SettingEventArgs.Action.SendEmail));
        }

        private void LayoutRoot_Loaded(object sender, RoutedEventArgs e)
        {
        }

        private void ClearCache_Click(object sender, RoutedEventArgs e)
        {
            this.TriggerEvent(new Utility.SettingEventArgs(Utility.SettingEventArgs.Action.ClearCache));
        }

        /// <summary>
        /// Skips raising when nobody has subscribed. A null argument is passed through unchanged,
        /// and listeners treat it as cancel.
        /// </summary>
        private void TriggerEvent(Utility.SettingEventArgs e)
        {
            if (this.PreferenceChangedEventHandler != null)
            {
                this.PreferenceChangedEventHandler(this, e);
            }
        }

        private void Cancel_Click(object sender, RoutedEventArgs e)
        {
             TriggerEvent(null);
        }
    }
}
