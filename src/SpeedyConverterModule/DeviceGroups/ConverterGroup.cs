/*
 * Exported to MEF as the device type group that lists Speedy devices. The constructor keeps only
 * the newest version of each device type and then filters those to DeviceGroup "Speedy". It also
 * registers DisplayName with the i18n manager under "lblConverter". The group has a resource icon,
 * no subgroups and a fixed order of 40.
 */
using CommonDAVFramework.Helper;
using CommonDeviceInterface.Device;
using CommonDeviceInterfaces.Device;
using CommonServiceLocator;
using CommonUIInterface.GlobalResources;
using CommonUIInterfaces.I18n;
using Prism.Mvvm;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows.Media;

namespace SpeedyConverterModule.DeviceGroups
{
    [Export(typeof(IDeviceTypeGroup))]
    public class ConverterGroup : BindableBase, IDeviceTypeGroup
    {
        #region Fields


        IEnumerable<DeviceSuportDescription> deviceSuportDescriptions;

        private string _displayName;
        private GlobalResourceDictionary grd = new GlobalResourceDictionary();

        private List<IDeviceTypeGroup> _emtpyList = new List<IDeviceTypeGroup>();
        #endregion
        #region Construction

        [ImportingConstructor]
        public ConverterGroup(Ii18nManager i18nManager, IDeviceManager deviceManager)
        {
            i18nManager.RegisterPropertyUpdate<ConverterGroup>(this, "SpeedyConverterModule", "lblConverter", p => p.DisplayName);



            // Groups devices by DeviceType and keeps the entry with the highest Version, so
            // versions 1 and 2 leave only 2. The Speedy filter runs afterwards, which means a type
            // whose newest version is not in "Speedy" drops out entirely.
            var descs = deviceManager.SuportDevices.GroupBy(x => x.DeviceType).Select(x => x.OrderByDescending(y => y.Version).First());

            // ToList runs the query once, so SuportDevices is read only at construction.
            deviceSuportDescriptions = descs.Where(x => x.DeviceGroup == "Speedy").ToList();
        }
        #endregion
        #region IDeviceTypeGroup
        public IEnumerable<DeviceSuportDescription> DeviceSuportDescriptions
        {
            get { return deviceSuportDescriptions; }
        }

        #region DisplayName
        public string DisplayName
        {
            get { return _displayName; }
            // Raises change notification so bindings pick up a new localized name.
            protected set
            {
                _displayName = value;
                RaisePropertyChanged();
            }
        }
        #endregion

        #region Icon
        public ImageSource Icon
        {
            // Looked up on every read, and the "as" cast yields null if the entry is missing or is
            // not an ImageSource.
            get { return grd["ico_speedy"] as ImageSource; }
        }
        #endregion

        #region Subgroups
        public IEnumerable<IDeviceTypeGroup> Subgroups
        {
            // Always returns the same empty list instance.
            get { return _emtpyList; }
        }
        #endregion

        #region Order
        public int Order
        {
            get { return 40; }
        }
        #endregion


        #endregion
    }
}
