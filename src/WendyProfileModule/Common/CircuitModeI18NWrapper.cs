/*
 * Wraps one CircuitMode value for binding, pairing its enum name with a translated display name.
 * The constructor resolves the i18n manager from the service locator and registers the wrapper
 * with it, keyed by the module key and the text id that PropertyHelper derives from the enum
 * value.
 */
using PelraVia.GeneratedCode;
using CommonDAVFramework.Helper;
using System;
using Prism.Mvvm;
using CommonServiceLocator;
using System.Windows;
using CommonUIInterfaces.I18n;

namespace WendyProfileModule.Common
{
    public class CircuitModeI18NWrapper : BindableBase
    {
        private string moduleKey;
        private string _displayName;

        public CircuitModeI18NWrapper(CircuitMode entry, string _moduleKey)
        {
            moduleKey = _moduleKey;
            EnumEntry = entry;

            var i18nManager = ServiceLocator.Current.GetInstance<Ii18nManager>();
            // EnumEntry must be assigned first, because the text id passed here is built from it.
            i18nManager.RegisterPropertyUpdate(this, moduleKey, PropertyHelper.GetEnumItemDisplayName(EnumEntry), x => x.DisplayName);
        }

        public string Name { get { return System.Enum.GetName(typeof(CircuitMode), EnumEntry); } }

        public string DisplayName {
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

        public CircuitMode EnumEntry { get; private set; }
    }
}
