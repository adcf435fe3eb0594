/*
 * Exports through MEF a device-type group for the descriptions in WendyGroups.CardGroup. The
 * importing constructor links DisplayName to the i18n manager under key lblCard. It also builds
 * the description list once, keeping only the newest version of each device type and sorting by
 * UIOrder, highest first. Icon, Subgroups and Order never change after construction.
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
    class WendyCardGroup : BindableBase, IDeviceTypeGroup
    {
        private string _displayName;
        private readonly GlobalResourceDictionary grd = new GlobalResourceDictionary();
        /// <summary>
        /// Returned by Subgroups every time, so this group never reports child groups.
        /// </summary>
        private readonly List<IDeviceTypeGroup> _emptyList = new List<IDeviceTypeGroup>();

        [ImportingConstructor]
        public WendyCardGroup(Ii18nManager i18nManager, IDeviceManager deviceManager)
        {
            i18nManager.RegisterPropertyUpdate(this, "MelbeNia", "lblCard", x => x.DisplayName);

            // Keeps the highest Version for each DeviceType, so descriptions of one type at
            // versions 1 and 2 reduce to the version 2 entry.
            var supportedDevices = deviceManager.SuportDevices.GroupBy(x => x.DeviceType).Select(x => x.OrderByDescending(y => y.Version).First());
            // ToList makes a snapshot here, so entries added to SuportDevices later never show up
            // in this group.
            DeviceSuportDescriptions = supportedDevices
                .Where(x => x.DeviceGroup == WendyGroups.CardGroup)
                .OrderByDescending(x => x.DeviceType.UIOrder)
                .ToList();
        }

        public IEnumerable<DeviceSuportDescription> DeviceSuportDescriptions { get; }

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
                // Read from the resource dictionary on every get; the as cast gives null if the
                // entry is not an ImageSource.
                return grd["ico_card"] as ImageSource;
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
                // Fixed sort key for this group; the rack group uses 20 and the system group 10.
                return 30;
            }
        }
    }
}
