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
/// Zalmevan2MonitorDeviceFactoryに関係するクラス群を定義します
/// </summary>
namespace Zalmevan2MonitorModule
{
    /// <summary>
    /// DeviceSuportDescriptionとBsonMetaに従ってZalmevan2MonitorDeviceを作成する
    /// </summary>
    [Export(typeof(IDeviceFactory))]
    [Export(typeof(IWendyDeviceFactory))]
    public class Zalmevan2MonitorDevice_Factory : IDeviceFactory, IWendyDeviceFactory
    {
        /// <summary>
        /// モジュールタイプ
        /// </summary>
        ModuleTypes moduleTypes = new ModuleTypes();

        /// <summary>
        /// zalmevan2Monitor
        /// </summary>
        private DeviceSuportDescription zalmevan2Monitor = new DeviceSuportDescription(new Zalmevan2MonitorDeviceType(), WendyGroups.Obsolete, 1, "ico_card");

        /// <summary>
        /// サポートされているデバイス
        /// </summary>
        List<DeviceSuportDescription> _supportedDevices = new List<DeviceSuportDescription>();

        /// <summary>
        /// Initializes a new instance of the Zalmevan2MonitorDevice_Factory class.
        /// </summary>
        public Zalmevan2MonitorDevice_Factory()
        {
            // Single description in the Obsolete group with the "ico_card" icon.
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
            // Only this factory's own description creates a device; anything else returns null.
            if (deviceSuportDescription.Equals(this.zalmevan2Monitor))
            {
                // 作成
                Zalmevan2MonitorDevice device = new Zalmevan2MonitorDevice();
                // Offline devices get Monitorcard subtype 0, while scanned keys are matched
                // against Wendymonitorcard.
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
            // Null for any description this factory does not own.
            if (deviceSuportDescription.Equals(this.zalmevan2Monitor))
            {
                return typeof(Zalmevan2MonitorDevice);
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
            AtgDeviceKey atgdeviceKey = key as AtgDeviceKey;

            // Keys of any other kind are refused before any type check.
            if (atgdeviceKey is null)
            {
                return false;
            }
            else
            {
                // Only Wendymonitorcard with subtype 0 is considered.
                if ((atgdeviceKey.Modultype == moduleTypes.Wendymonitorcard) && (atgdeviceKey.Subtype == 0))
                {
                    Info infoData = abstractInfo as Info;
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
                // HW7以下
                if (info.Hardwareversion < 8)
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
            // Scan values are used as passed, with no range checks.
            Zalmevan2MonitorDevice device = new Zalmevan2MonitorDevice();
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
