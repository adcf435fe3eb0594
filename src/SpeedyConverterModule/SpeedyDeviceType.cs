/*
 * Describes the Speedy device type for project views. Identity rests on the type name alone, while
 * both display names are filled in and kept current by the i18n manager. The constructor registers
 * each property with a resource id from the shared global dictionary. From then on the manager
 * writes localized text through the setters, which raise change notifications for bound views.
 */
using System.Linq.Expressions;
using CommonDeviceInterfaces.Device;
using CommonUIInterfaces.I18n;
using Prism.Mvvm;
using CommonServiceLocator;

namespace SpeedyConverterModule
{
    /// <summary>
    /// Class to store all properties of a device-type implemented by this Module.
    /// This object is used to show devices in different project-views
    /// </summary>
    public class SpeedyDeviceType : BindableBase, IDeviceType
    {
        private readonly string typeName;

        /// <summary>
        /// Needs the service locator already configured, because it fetches the i18n manager here.
        /// </summary>
        public SpeedyDeviceType(string typeName, string displayNameId, string longDisplayNameId)
        {
            this.typeName = typeName;

            // Registering for I18n Events
            Ii18nManager i18nMng = ServiceLocator.Current.GetInstance<Ii18nManager>();
            // Each registration pairs a resource id with a property selector, so the manager knows
            // which setter receives which text.
            i18nMng.RegisterPropertyUpdate(this, "SharedDictionaries_Gobal",
                displayNameId, (SpeedyDeviceType x) => x.DisplayName);
            i18nMng.RegisterPropertyUpdate(this, "SharedDictionaries_Gobal",
                longDisplayNameId, (SpeedyDeviceType x) => x.LongDisplayName);
        }

        #region Implement IDeviceType

        public bool DeviceTypeEqual(IDeviceType deviceType)
        {

            // Display names play no part; two instances with the same type name count as equal
            // even when their localized texts differ.
            return (deviceType is SpeedyDeviceType) &&
                ((SpeedyDeviceType) deviceType).typeName == this.typeName;
        }

        private string _displayName;

        public string DisplayName
        {
            get { return _displayName; }
            set
            {
                _displayName = value;
                RaisePropertyChanged("DisplayName");
            }
        }

        private string _longDisplayName;

        public string LongDisplayName
        {
            get { return _longDisplayName; }
            set
            {
                _longDisplayName = value;
                RaisePropertyChanged("LongDisplayName");
            }
        }

        public decimal UIOrder => 1000000; // Order is bigger then BobDevices

        #endregion

    }

}
