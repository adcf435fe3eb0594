/*
 * Describes the folder device type. Both display names are filled in by the i18n manager from the
 * same resource entry and are updated by it, the order in the UI is fixed at zero, and any
 * FolderDeviceType counts as the same type.
 */
using CommonDeviceInterfaces.Device;
using CommonServiceLocator;
using CommonUIInterfaces.I18n;
using System;

namespace NavigationModule.DeviceFolder
{
    public class FolderDeviceType : IDeviceType
    {
        private string _displayName;
        private string _longDisplayName;

        public FolderDeviceType()
        {
            // ServiceLocator.Current must be configured before any FolderDevice is built, because
            // each folder creates one of these in a field initializer.
            Ii18nManager i18nmgr = ServiceLocator.Current.GetInstance<Ii18nManager>();
            i18nmgr.RegisterPropertyUpdate<FolderDeviceType>(this, "NavigationModule", "lblFolder", x => x.DisplayName);
            // Both names use the key "lblFolder", so the short and long names show the same text.
            i18nmgr.RegisterPropertyUpdate<FolderDeviceType>(this, "NavigationModule", "lblFolder", x => x.LongDisplayName);

        }
        public string DisplayName
        {
            get
            {
                return _displayName;
            }
            set
            {
                _displayName = value;
            }
        }

        public bool DeviceTypeEqual(IDeviceType deviceType)
        {
            // This is a type test, not instance equality, so separate folder type objects compare
            // equal.
            return deviceType is FolderDeviceType;
        }

        public string LongDisplayName
        {
            get
            {
                return _longDisplayName;
            }
            set
            {
                _longDisplayName = value;
            }
        }

        public decimal UIOrder
        {
            get
            {
                return Decimal.Zero;
            }
        }
    }
}
