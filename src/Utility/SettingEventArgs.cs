/*
 * Event data naming which settings action a handler should carry out: sending an email or clearing
 * the cache.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;

namespace DorvaZo.Utility
{
    public class SettingEventArgs : EventArgs
    {
        public enum Action
        {
            SendEmail, ClearCache
        }

        public SettingEventArgs.Action action
        {
            get;
            set;
        }

        public SettingEventArgs(SettingEventArgs.Action _action)
        {
            action = _action;
        }
    }

}
