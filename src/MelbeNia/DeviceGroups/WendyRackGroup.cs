/*
 * Exports through MEF a device-type group for the descriptions in WendyGroups.RackGroup. The
 * importing constructor links DisplayName to the i18n manager under key lblRack. It also builds
 * the description list once, keeping only the newest version of each device type. Icon, Subgroups
 * and Order never change after construction, and the group never has children.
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
    class WendyRackGroup : BindableBase, IDeviceTypeGroup
    {
        private IEnumerable<DeviceSuportDescription> deviceSuportDescriptions;
        private string _displayName;
        private GlobalResourceDictionary grd = new GlobalResourceDictionary();
        private List<IDeviceTypeGroup> _emptyList = new List<IDeviceTypeGroup>();

        [ImportingConstructor]
        public WendyRackGroup(Ii18nManager i18nManager, IDeviceManager deviceManager)
        {
            i18nManager.RegisterPropertyUpdate(this, "MelbeNia", "lblRack", x => x.DisplayName);
            // Keeps the highest Version for each DeviceType; for example, versions 3 and 5 of one
            // type leave only the version 5 entry.
            var supportedDevices = deviceManager.SuportDevices.GroupBy(x => x.DeviceType).Select(x => x.OrderByDescending(y => y.Version).First());
            // Takes no UIOrder sort, unlike the card group, so entries keep the order GroupBy
            // gives them, which is the order each type first appears. ToList makes a snapshot.
            deviceSuportDescriptions = supportedDevices.Where(x => x.DeviceGroup == WendyGroups.RackGroup).ToList();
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
                // Looked up on each read; the as cast gives null if the resource is not an
                // ImageSource.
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
                // Fixed sort key for this group, placed between the system group (10) and the card
                // group (30).
                return 20;
            }
        }
    }
}
