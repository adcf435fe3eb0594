/*
 * Abstract base for device types that pairs a type name, used for equality, with localized display
 * names. The constructor registers both display names with the i18n manager resolved from the
 * service locator, which fills them through the private setters. Each setter raises
 * PropertyChanged so that bound views refresh. Subclasses supply a sort order and a base type
 * enum, and set TypeNo and SubTypeNo after calling the base constructor.
 */
using CommonDeviceInterface.Device;
using Prism.Mvvm;

namespace GarnoTor
{
    public abstract class TelterenDeviceType : BindableBase, CommonDeviceInterfaces.Device.IDeviceType, CommonDeviceInterface.Device.IDowngradeableDeviceType
    {
        private string typeName;

        /// <summary>
        /// The service locator must already be configured before any subclass is built, because the
        /// i18n manager is resolved here.
        /// </summary>
        public TelterenDeviceType(string typeName, string displayNameId, string longDisplayNameId)
        {
            this.typeName = typeName;

            var i18nManager = CommonServiceLocator.ServiceLocator.Current.GetInstance<CommonUIInterfaces.I18n.Ii18nManager>();
            i18nManager.RegisterPropertyUpdate(this, "SharedDictionaries_Gobal", displayNameId,
                x => x.DisplayName);
            i18nManager.RegisterPropertyUpdate(this, "SharedDictionaries_Gobal", longDisplayNameId,
                x => x.LongDisplayName);
        }

        public short TypeNo { get; set; }

        public short SubTypeNo { get; set; }

        public abstract decimal UIOrder { get; }

        public bool DeviceTypeEqual(CommonDeviceInterfaces.Device.IDeviceType deviceType)
        {
            // Only typeName is compared, so TypeNo, SubTypeNo and the display texts are ignored,
            // and any other IDeviceType or null gives false.
            return deviceType is TelterenDeviceType && ((TelterenDeviceType)deviceType).typeName == typeName;
        }

        private string _displayName;
        public string DisplayName
        {
            get
            {
                return _displayName;
            }

            private set
            {
                _displayName = value;
                this.RaisePropertyChanged("DisplayName");
            }
        }

        private string _longDisplayName;
        public string LongDisplayName
        {
            get
            {
                return _longDisplayName;
            }

            private set
            {
                _longDisplayName = value;
                this.RaisePropertyChanged("LongDisplayName");
            }
        }

        public abstract CommonDeviceInterface.Device.BaseDeviceTypeEnum BaseType { get; }

        /// <summary>
        /// One key is used for both display texts, so DisplayName and LongDisplayName receive the
        /// same text, and TypeNo and SubTypeNo stay at 0.
        /// </summary>
        public class TelterenSystemType : TelterenDeviceType
        {
            public TelterenSystemType() : base("A6500-SYSB", "lblATGSystemCP", "lblATGSystemCP")
            {
            }

            public override decimal UIOrder => new decimal(5000001);

            public override BaseDeviceTypeEnum BaseType => BaseDeviceTypeEnum.NO_CARD_DEVICETYPE;
        }
    }
}
