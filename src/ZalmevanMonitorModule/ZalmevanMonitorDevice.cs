/*
 * Defines a monitor card device for the Zalmevan card type, a MEF-exported factory that creates
 * it, and a Prism module that gives the device its icon. The factory's CanCreateDevice accepts a
 * key only when its module type is the Wendy monitor card with subtype 0 and the block is an Info
 * with one of two accepted interface versions. The socket-based CreateDevice then builds an
 * auto-detected device from the socket, rack, slot and key. The device and the factory each keep
 * their own copy of the accepted version list. OnInitialized loads the shared dictionary and
 * registers the card brush as the icon for ZalmevanMonitorDevice.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using DravaRia;
using DravaRia.AtgCommunication;
using ZalmevanBaseInterface;
using PelraVia.GeneratedCode;
using CommonDeviceInterfaces.Device;
using CommonUIInterface.GlobalResources;
using CommonUIInterface.Navigation;
using CommonUIInterfaces.I18n;
using Prism.Ioc;
using Prism.Modularity;
using WendyBaseInterface;
using WendyMonitorModule;

namespace ZalmevanMonitorModule
{
    /// <summary>
    /// Monitor card device that reports the Zalmevan card type and accepts only the two interface
    /// versions listed in CheckInterfaceVersion.
    /// </summary>
    public class ZalmevanMonitorDevice : WendyMonitorDevice
    {
        public override DeviceTypeVersionPriority RunningConfigVersion => DeviceTypeVersionPriority.Zalmevan;

        public ZalmevanMonitorDevice()
            : base()
        {
            // Sets the Zalmevan type on the device; the factory's support description is built
            // from the same type class.
            DeviceType = new ZalmevanMonitorDeviceType();
        }


        public override IDevice CreateVirtualClone()
        {
            {
                // The clone gets a fresh key built from XmlKey's module type and subtype, and
                // rack, slot, socket and other instance values are not set here.
                var clone =
                    new ZalmevanMonitorDevice
                    {
                        Key = new AtgDeviceKey(XmlKey.Modultype, XmlKey.Subtype)
                    };

                // Skipped when there is no running config, so Clone is never called on null.
                if (RunningConfigGen != null)
                {
                    clone.RunningConfigGen = RunningConfigGen.Clone();
                }


                return clone;
            }
        }

        public override bool CheckInterfaceVersion(short major, ushort minor, ushort build, ushort revision)
        {
            // Version 0.1.4.4 (xz1.p1.7.0 beta)
            if (major == 0  && minor == 1 && build == 4 && revision == 4)
            {
                return true;
            }
            // Version 1.1.0.0 (initial part 2)
            else if (major == 1 && minor == 1 && build == 0 && revision == 0)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
    }

    [Export(typeof(IDeviceFactory))]
    [Export(typeof(IWendyDeviceFactory))]
    public class ZalmevanMonitorDevice_Factory : IDeviceFactory, IWendyDeviceFactory
    {
        private readonly ModuleTypes moduleTypes = new ModuleTypes();

        /// <summary>
        /// The only entry in SupportedDevices; CreateDevice and GetDeviceType match a description
        /// against it with Equals.
        /// </summary>
        private readonly DeviceSuportDescription zalmevanMonitor =
            new DeviceSuportDescription(
                new ZalmevanMonitorDeviceType(),
                WendyGroups.Obsolete,
                1,
                "ico_card");

        private readonly List<DeviceSuportDescription> _supportedDevices = new List<DeviceSuportDescription>();

        public ZalmevanMonitorDevice_Factory()
        {
            this._supportedDevices.Add(zalmevanMonitor);
        }

        public IEnumerable<DeviceSuportDescription> SupportedDevices
        {
            get { return this._supportedDevices; }
        }

        public IDevice CreateDevice(DeviceSuportDescription deviceSuportDescription)
        {
            if (deviceSuportDescription.Equals(this.zalmevanMonitor))
            {
                // The key uses the Monitorcard module type with subtype 0, while CanCreateDevice
                // tests for Wendymonitorcard.
                return new ZalmevanMonitorDevice()
                       {
                           Key = new AtgDeviceKey(this.moduleTypes.Monitorcard, 0)
                       };
            }
            else
            {
                return null;
            }
        }

        public Type GetDeviceType(DeviceSuportDescription deviceSuportDescription)
        {
            if (deviceSuportDescription.Equals(zalmevanMonitor))
            {
                return typeof(ZalmevanMonitorDevice);
            }
            else
            {
                return null;
            }
        }

        public bool CanCreateDevice(IAtgSocket bobSocket, byte rack, byte slot, IDeviceKey key, AbstractBlock abstractInfo)
        {
            // A null key or one that is not an AtgDeviceKey fails the pattern match and gives
            // false.
            if (key is AtgDeviceKey atgDeviceKey
                && atgDeviceKey.Modultype == moduleTypes.Wendymonitorcard &&
                atgDeviceKey.Subtype == 0)
            {

                // A null block or one that is not an Info is rejected along with an unlisted
                // version.
                if (abstractInfo is Info info && CheckVersion(info))
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            else
            {
                return false;
            }
        }
        
        /// <summary>
        /// Must stay in step with ZalmevanMonitorDevice.CheckInterfaceVersion, which lists the same
        /// two versions.
        /// </summary>
        private bool CheckVersion(Info info)
        {
            if (info != null)
            {
                if (
                    // Version 0.1.4.4 (xz1.p1.7.0 beta)
                    info.Interfaceversion.Major == 0 && info.Interfaceversion.Minor == 1 && info.Interfaceversion.Build == 4 &&
                    info.Interfaceversion.Revision == 4
                    ||
                    // Version 1.1.0.0 (initial part 2)
                    info.Interfaceversion.Major == 1 && info.Interfaceversion.Minor == 1 && info.Interfaceversion.Build == 0 &&
                    info.Interfaceversion.Revision == 0)
                {
                    return true;
                }
                return false;
            }
            else
            {
                return false;
            }
        }

        public IWendyDevice CreateDevice(IAtgSocket atgSocket, byte rack, byte slot, IDeviceKey key)
        {
            // No key or version check is done here, unlike CanCreateDevice; the arguments are used
            // as given.
            return new ZalmevanMonitorDevice
                   {
                       RackNo = rack,
                       SlotNo = slot,
                       Key = key,
                       AtgSocket = atgSocket,
                       PositionQuality = CommonDeviceInterface.Device.PositionQualityEnum.AutoDetected
                   };
        }
    }

    [Export(typeof(IModule))]
    [Export(typeof(ZalmevanMonitorModule))]
    public class ZalmevanMonitorModule : IModule
    {
        private GlobalResourceDictionary grd = new GlobalResourceDictionary();
        private System.Windows.Media.Brush _brush_card;

        [Import]
        private Ii18nManager _i18nManager;

        [Import]
        private INavigationManager _navigationManager;

        public const string ModuleKey = "ZalmevanMonitorModule";

        public void RegisterTypes(IContainerRegistry containerRegistry)
        {
        }

        public void OnInitialized(IContainerProvider containerProvider)
        {
            this._i18nManager.AddSharedDictionary(ModuleKey, "SharedDictionaries_Gobal");
            // If the entry is not a Brush, the as-cast yields null and the icon handler returns
            // null.
            _brush_card = grd["brush_card"] as System.Windows.Media.Brush;
            // The lambda ignores its argument and reads the field when called, so every Zalmevan
            // device gets the same brush.
            this._navigationManager.AddGetIconHandle<ZalmevanMonitorDevice>((x) => {return this._brush_card; });
        }
    }
}
