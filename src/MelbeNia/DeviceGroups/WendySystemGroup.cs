/*
 * Exports through MEF a device-type group for the descriptions in WendyGroups.System. The
 * importing constructor links DisplayName to the i18n manager under key lblSystem. It also builds
 * a description list once, keeping only the newest version of each device type. The icon, the
 * empty subgroup list and the order value never change after construction.
 */
using System.Collections.Generic;
using System.ComponentModel.Composition;
using CommonDeviceInterface.Device;
using CommonDeviceInterfaces.Device;
using CommonUIInterface.GlobalResources;
using CommonUIInterfaces.I18n;
using Prism.Mvvm;
using System.Linq;
using WendyBaseInterface;
using System.Windows;
using System.Windows.Media;

namespace MelbeNia.DeviceGroups
{
    [Export(typeof(IDeviceTypeGroup))]
    class WendySystemGroup : BindableBase, IDeviceTypeGroup
    {
        private readonly IEnumerable<DeviceSuportDescription> deviceSuportDescriptions;
        private string _displayName;
        private readonly GlobalResourceDictionary grd = new GlobalResourceDictionary();
        private readonly List<IDeviceTypeGroup> _emptyList = new List<IDeviceTypeGroup>();

        [ImportingConstructor]
        public WendySystemGroup(Ii18nManager i18nManager, IDeviceManager deviceManager)
        {
            i18nManager.RegisterPropertyUpdate(this, "MelbeNia", "lblSystem", x => x.DisplayName);
            // Groups by DeviceType and keeps the entry with the highest Version; versions 1, 2 and
            // 4 of one type leave only the version 4 entry.
            var supportedDevices = deviceManager.SuportDevices.GroupBy(x => x.DeviceType).Select(x => x.OrderByDescending(y => y.Version).First());
            // No UIOrder sort is applied, so entries keep the order in which each type first
            // appears. ToList fixes the list at construction time.
            deviceSuportDescriptions = supportedDevices.Where(x => x.DeviceGroup == WendyGroups.System).ToList();
        }

        public IEnumerable<DeviceSuportDescription> DeviceSuportDescriptions
        {
            get
            {
                return deviceSuportDescriptions;
            }
        }

        public string DisplayName
        {
            get
            {
                return _displayName;
            }
            protected set
            {
                _displayName = value;
                RaisePropertyChanged(nameof(DisplayName));
            }
        }

        public ImageSource Icon
        {
            get
            {
                // Uses the same ico_rack resource key as the rack group; the as cast gives null if
                // the entry is not an ImageSource.
                return grd["ico_rack"] as ImageSource;
            }
        }

        public IEnumerable<IDeviceTypeGroup> Subgroups
        {
            get
            {
                return _emptyList;
            }
        }

        public int Order
        {
            get
            {
                // Lowest of the three fixed group order values (10, 20, 30).
                return 10;
            }
        }
    }
}
