/*
 * MEF-exported factory that offers this card as one supported device description. It builds
 * WendyTempProcDevice instances either for manual placement or for a card detected in a rack. The
 * description-based CreateDevice and GetDeviceType answer only for the description held in
 * bobMonitor and return null for any other. For detected hardware, CanCreateDevice accepts a key
 * of module type Wendytempproccard, subtype 0, only if the Info block reports interface version
 * 0.1.4.3. The socket-based CreateDevice then creates the device with the rack, slot, key and
 * socket passed in, marked as auto-detected.
 */
using DravaRia;
using DravaRia.AtgCommunication;
using PelraVia.GeneratedCode;
using CommonDeviceInterface.Device;
using CommonDeviceInterfaces.Device;
using CommonProjectInterface.Project;
using CommonUIInterface.MainViewLayout;
using CommonUIInterface.Navigation;
using CommonUIInterfaces.I18n;
using GenericUIModule;
using GenericUIModule.ViewModels;
using GenericUIModule.Views;
using log4net;
using Microsoft.Win32;
using Prism.Events;
using Prism.Ioc;
using Prism.Modularity;
using WendyBaseInterface;
using WendyBaseInterface.Config;
using WendyBaseInterface.StateMachine.StateMachineEvents;
using WendyBaseInterface.StatusParser;
using WendyBaseInterface.WendyProtocol.EnhancedCommandExecutionProtocol;
using WendyBaseInterface.WendyProtocol.EnhancedDataExechangeProtocol;
using WendyProfileModule;
using WendyProfileModule.BasicMetaData;

namespace LanviVia {
    using System;
    using System.Collections.Generic;
    using System.ComponentModel.Composition;
    using CommonDeviceInterface.Device;
    using WendyBaseInterface.StateMachine.StateMachineEvents;
    using GenericUIModule.ViewModels;
    using DevStatus = GenericUIModule.ViewModels;
    using GenericUIModule;
    using GenericUIModule.Views;
    using Prism.Modularity;
    using CommonUIInterface.MainViewLayout;
    using WendyProfileModule;
    using CommonDeviceInterfaces.Device;
    using DravaRia.AtgCommunication;
    using WendyBaseInterface;
    using DravaRia;
    using System.Xml.Serialization;
    using CommonDAVFramework;
    using BsonParser;
    using CommonUIInterfaces.I18n;
    using CommonUIInterface.GlobalResources;
    using CommonUIInterface.UiTaskHandler;
    using CommonUIInterface.Navigation;
    using System.Windows;
    


    [Export(typeof(IDeviceFactory)), Export(typeof(IWendyDeviceFactory))]
    public class WendyTempProcDeviceFactory : IDeviceFactory, IWendyDeviceFactory {
        /// <summary>
        /// A single static ModuleTypes instance supplies the module type values used in both key
        /// checks and key creation.
        /// </summary>
        private static readonly ModuleTypes ModuleTypes = new ModuleTypes();
        
        /// <summary>
        /// The only supported description, placed in the Obsolete group with value 1 and icon key
        /// ico_card. It is also the value compared in CreateDevice and GetDeviceType.
        /// </summary>
        private readonly DeviceSuportDescription bobMonitor = new DeviceSuportDescription(new WendyTempProcDeviceType(), WendyGroups.Obsolete, 1, "ico_card");

        /// <summary>
        /// Filled once in the constructor, so SupportedDevices always yields exactly one entry.
        /// </summary>
        private readonly List<DeviceSuportDescription> _supportedDevices = new List<DeviceSuportDescription>();

        public WendyTempProcDeviceFactory() {
            _supportedDevices.Add(bobMonitor);
        }

        public IEnumerable<DeviceSuportDescription> SupportedDevices {
            get { return _supportedDevices; }
        }

        public IDevice CreateDevice(DeviceSuportDescription supportDescription) {
            if (supportDescription.Equals(bobMonitor))
            {
                // A manually created device gets a key of Tempproccard with subtype 0, and no
                // rack, slot or socket.
                return new WendyTempProcDevice {Key = new AtgDeviceKey(ModuleTypes.Tempproccard, 0)};
            }
            return null;
        }

        public Type GetDeviceType(DeviceSuportDescription supportDescription) {
            if (supportDescription.Equals(bobMonitor))
            {
                return typeof (WendyTempProcDevice);
            }
            return null;
        }


        
        public bool CanCreateDevice(IAtgSocket bobSocket, byte rack, byte slot, IDeviceKey key,
            AbstractBlock abstractInfo) {
            
            
            var atgKey = key as AtgDeviceKey;
            // Any other key type, module type or subtype returns false without looking at the Info
            // block. The rack, slot and socket arguments play no part in the decision.
            if (atgKey != null && atgKey.Modultype == ModuleTypes.Wendytempproccard && atgKey.Subtype == 0) {
                var info = abstractInfo as Info;
                if (info != null && info.Interfaceversion.Major == 0 && info.Interfaceversion.Minor == 1 && info.Interfaceversion.Build == 4 && info.Interfaceversion.Revision == 3)
                    return true;
                return false;
            }
            return false;
        }

        /// <summary>
        /// No key or version check happens here; the given key and socket are stored on the new
        /// device as they are.
        /// </summary>
        public IWendyDevice CreateDevice(IAtgSocket atgSocket, byte rack, byte slot, IDeviceKey key)
        {
            // PositionQuality AutoDetected marks a device created from a detected rack and slot.
            return new WendyTempProcDevice {RackNo = rack, SlotNo = slot, Key = key, AtgSocket = atgSocket, PositionQuality = PositionQualityEnum.AutoDetected};
        }
    }
}
