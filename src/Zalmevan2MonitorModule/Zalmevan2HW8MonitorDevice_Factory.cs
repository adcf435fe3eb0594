using System.ComponentModel.Composition;
using System.Collections.Generic;
using CommonDeviceInterfaces;
using WendyBaseInterface;
using PelraVia.GeneratedCode;
using CommonDeviceInterfaces.Device;
using ZalmevanBaseInterface;
using DravaRia;
using DravaRia.AtgCommunication;
using System;

/// <summary>
/// Zalmevan2HW8MonitorDeviceFactoryに関係するクラス群を定義します
/// </summary>
namespace Zalmevan2MonitorModule
{
    /// <summary>
    /// DeviceSuportDescriptionとBsonMetaに従ってZalmevan2HW8MonitorDeviceを作成する
    /// </summary>
    [Export(typeof(IDeviceFactory))]
    [Export(typeof(IWendyDeviceFactory))]
    public class Zalmevan2HW8MonitorDevice_Factory : IDeviceFactory, IWendyDeviceFactory
    {
        /// <summary>
        /// モジュールタイプ
        /// </summary>
        private readonly ModuleTypes moduleTypes = new ModuleTypes();

        /// <summary>
        /// zalmevan2Monitor
        /// </summary>
        private readonly DeviceSuportDescription zalmevan2Monitor = new DeviceSuportDescription(new Zalmevan2HW8MonitorDeviceType(), WendyGroups.Obsolete, 1, "ico_card");

        /// <summary>
        /// サポートされているデバイス
        /// </summary>
        private readonly List<DeviceSuportDescription> _supportedDevices = new List<DeviceSuportDescription>();

        /// <summary>
        /// Initializes a new instance of the Zalmevan2HW8MonitorDevice_Factory class.
        /// </summary>
        public Zalmevan2HW8MonitorDevice_Factory()
        {
            // This factory offers just one description, in the Obsolete group with the "ico_card"
            // icon.
            _supportedDevices.Add(zalmevan2Monitor);
        }

        /// <summary>
        /// Gets supported zalmevan2Monitor
        /// </summary>
        public IEnumerable<DeviceSuportDescription> SupportedDevices { get { return _supportedDevices; } }

        /// <summary>
        /// Create IDevice based on the passed class of zalmevan2Monitor
        /// </summary>
        /// <param name="deviceSuportDescription">Passed DeviceSuport description to create device from</param>
        /// <returns>Returns generated device</returns>
        public IDevice CreateDevice(DeviceSuportDescription deviceSuportDescription)
        {
            // Creation by description works only for this factory's own instance; a description
            // for the older card type returns null, so another factory can handle it.
            if (deviceSuportDescription.Equals(this.zalmevan2Monitor))
            {
                // 作成
                Zalmevan2HW8MonitorDevice device = new Zalmevan2HW8MonitorDevice();
                // Offline devices get the Monitorcard module type with subtype 0, while
                // CanCreateDevice matches scanned keys against Wendymonitorcard.
                device.Key = new DravaRia.AtgDeviceKey(this.moduleTypes.Monitorcard, (byte)0);
                return device;
            }
            return null;
        }

        /// <summary>
        /// Get type of the passed DeviceSuportDescription
        /// </summary>
        /// <param name="deviceSuportDescription">Passed DeviceSuport description to create device from</param>
        /// <returns>Returns generated type</returns>
        public Type GetDeviceType(DeviceSuportDescription deviceSuportDescription)
        {
            // Returns null for any description not owned by this factory.
            if (deviceSuportDescription.Equals(this.zalmevan2Monitor))
            {
                return typeof(Zalmevan2HW8MonitorDevice);
            }
            return null;
        }
        
        /// <summary>
        /// Check if BOB able to create this module.
        /// </summary>
        /// <param name="bobSocket">The BOB socket.</param>
        /// <param name="rack">The rack.</param>
        /// <param name="slot">The slot.</param>
        /// <param name="key">The device key.</param>
        /// <param name="abstractInfo">The info meta structure.</param>
        /// <returns>Returns TRUE if BOB able to create this module.</returns>
        public bool CanCreateDevice(IAtgSocket bobSocket, byte rack, byte slot, IDeviceKey key, AbstractBlock abstractInfo)
        {
            // Keys that are not AtgDeviceKey are refused, so other key kinds never reach the type
            // checks.
            AtgDeviceKey atgdeviceKey = key as AtgDeviceKey;

            if (atgdeviceKey is null)
            {
                return false;
            }
            else
            {
                // Only subtype 0 of the Wendymonitorcard module type is handled here.
                if ((atgdeviceKey.Modultype == moduleTypes.Wendymonitorcard) && (atgdeviceKey.Subtype == 0))
                {
                    Info infoData = abstractInfo as Info;
                    // Both the hardware and the interface version must match; missing Info data
                    // refuses creation.
                    if ((infoData is not null) && CheckHWRevision(infoData) && CheckVersion(infoData))
                    {
                        return true;
                    }
                    return false;
                }
                return false;
            }
        }

        /// <summary>
        /// 取得したバージョンをチェックして、このクラスを作成するか
        /// </summary>
        /// <param name="info">info構造体</param>
        /// <returns>このクラスを作成したい場合はTRUE、違う場合はFALSE</returns>
        private bool CheckVersion(Info info)
        {
            if (info is not null)
            {
                if (info.Interfaceversion.Major == 1
                 && info.Interfaceversion.Minor == 2
                 && info.Interfaceversion.Build == 0
                 && info.Interfaceversion.Revision == 0)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// HWリビジョンをチェックして、このクラスを作成するか
        /// </summary>
        /// <param name="info">info構造体</param>
        /// <returns>このクラスを作成したい場合はTRUE、違う場合はFALSE</returns>
        private bool CheckHWRevision(Info info)
        {
            if (info is not null)
            {
                // HW8以上
                if (info.Hardwareversion >= 8)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Create IWendyDevice based on the passed class of zalmevan2Monitor
        /// </summary>
        /// <param name="bobSocket">Passed socket for device communication</param>
        /// <param name="rack">Passed device rack no</param>
        /// <param name="slot">Passed device slot no</param>
        /// <param name="key">Passed device key</param>
        /// <returns>Create main device instance</returns>
        public IWendyDevice CreateDevice(IAtgSocket bobSocket, byte rack, byte slot, IDeviceKey key)
        {
            // Rack, slot, key and socket come from the scan as given; no check is made on them
            // here.
            Zalmevan2HW8MonitorDevice device = new Zalmevan2HW8MonitorDevice();
            // 作成
            device.RackNo = rack;
            device.SlotNo = slot;

            device.Key = key;
            device.AtgSocket = bobSocket;
            // 通信状態を正常に設定
            device.PositionQuality = CommonDeviceInterface.Device.PositionQualityEnum.AutoDetected;
            return device;
        }
    }
}
