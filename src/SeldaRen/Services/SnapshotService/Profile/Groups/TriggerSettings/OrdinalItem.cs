/*
 * Pairs a fixed byte value with a bindable display name. The constructor hands this item, the
 * module id, nameId and a DisplayName selector to the i18n manager's RegisterPropertyUpdate, and
 * each set of DisplayName raises a change notification.
 */
using CommonServiceLocator;
using CommonUIInterfaces.I18n;
using Prism.Mvvm;
using System.Linq.Expressions;

namespace SeldaRen.Services.SnapshotService.Profile.Groups.TriggerSettings
{
    public class OrdinalItem : BindableBase
    {
        private Ii18nManager i18nMgr = null;
        private byte _value;
        private string _displayName;

        public OrdinalItem(Ii18nManager i18nMgr, string nameId, byte value)
        {
            this._value = value;
            this.i18nMgr = i18nMgr;

            // No text lookup happens in this class, so _displayName stays null until something
            // assigns DisplayName.
            this.i18nMgr.RegisterPropertyUpdate<OrdinalItem>(this, "WendyProfileModule", nameId, x => x.DisplayName);
        }

        /// <summary>
        /// Read-only; the value is fixed at construction.
        /// </summary>
        public byte Value
        {
            get { return _value; }
        }

        public string DisplayName
        {
            get { return _displayName; }
            set
            {
                _displayName = value;
                RaisePropertyChanged("DisplayName");
            }
        }
    }
}
