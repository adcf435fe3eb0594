/*
 * Abstract base for the Dixon card device types. It holds the type name, the numeric type and
 * sub-type, and localized display names kept current through the i18n manager. Derived classes
 * pass the name and label ids to the constructor and set TypeNo and SubTypeNo afterwards.
 */
using CommonDeviceInterface.Device;
using CommonDeviceInterfaces.Device;
using CommonServiceLocator;
using CommonUIInterfaces.I18n;
using Prism.Mvvm;

namespace DixonBaseInterface
{
    public abstract class DixonDeviceType : BindableBase, IDeviceType, IDowngradeableDeviceType
    {
        public DixonDeviceType(string typeName, string displayNameId, string longDisplayNameId)
        {
            this.typeName = typeName;
            // Binds both label ids from the shared global dictionary to DisplayName and
            // LongDisplayName, whose private setters raise PropertyChanged.
            var i18nManager = ServiceLocator.Current.GetInstance<Ii18nManager>();
            i18nManager.RegisterPropertyUpdate(this, "SharedDictionaries_Gobal", displayNameId, (DixonDeviceType x) => x.DisplayName);
            i18nManager.RegisterPropertyUpdate(this, "SharedDictionaries_Gobal", longDisplayNameId, (DixonDeviceType x) => x.LongDisplayName);
        }

        private string typeName;
        private short _typeNo;
        private short _subTypeNo;

        public short TypeNo
        {
            get { return _typeNo; }
            set { _typeNo = value; }
        }

        public short SubTypeNo
        {
            get { return _subTypeNo; }
            set { _subTypeNo = value; }
        }

        public bool DeviceTypeEqual(IDeviceType deviceType)
        {
            // Only the type name is compared, so the two monitor card types differ even though
            // they share TypeNo and SubTypeNo. A null argument yields false.
            return deviceType is DixonDeviceType && ((DixonDeviceType)deviceType).typeName == typeName;
        }

        public abstract decimal UIOrder { get; }

        public abstract BaseDeviceTypeEnum BaseType { get; }

        private string _displayName;
        public string DisplayName 
        {
            get { return _displayName; }
            private set
            {
                _displayName = value;
                RaisePropertyChanged(nameof(DisplayName));
            }
        }

        private string _longDisplayName;
        public string LongDisplayName
        {
            get { return _longDisplayName; }
            private set
            {
                _longDisplayName = value;
                RaisePropertyChanged(nameof(LongDisplayName));
            }
        }

    }
}
