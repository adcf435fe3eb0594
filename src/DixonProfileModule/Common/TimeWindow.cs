/*
 * A fixed duration in milliseconds paired with a localized display name; the i18n manager keeps
 * the name current, and each change raises a notification so bound views refresh.
 */
using CommonServiceLocator;
using CommonUIInterfaces.I18n;
using Prism.Mvvm;
using System;
using DixonProfileModule;
using DixonProfileModule.Common;

namespace DixonProfileModule.Common
{
    public class TimeWindow : BindableBase
    {
        private int _timeInMs;
        public TimeWindow(String moduleId, string displayNameId, int timeInMs)
        {
            _timeInMs = timeInMs;
            // Resolved through the global service locator, so the locator must be configured
            // before any window is built.
            var i18n = ServiceLocator.Current.GetInstance<Ii18nManager>();
            i18n.RegisterPropertyUpdate(this, moduleId, displayNameId, x => x.DisplayName);
        }

        public int TimeInMs
        {
            get
            {
                return _timeInMs;
            }
        }

        private string _displayName;
        public string DisplayName
        {
            get
            {
                return _displayName;
            }
            set
            {
                _displayName = value;
                RaisePropertyChanged();
            }
        }

    }

}
