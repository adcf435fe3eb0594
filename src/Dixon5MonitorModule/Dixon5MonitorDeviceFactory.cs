/*
 * Exports one factory under both device-factory interfaces for the Dixon5 monitor device below
 * hardware revision 8. It advertises a single support description. It creates or types a device
 * only for that exact description and returns null otherwise. CanCreateDevice checks the key, then
 * the hardware revision, then the interface version, before the positional CreateDevice builds an
 * auto-detected device.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using DravaRia;
using DravaRia.AtgCommunication;
using PelraVia.GeneratedCode;
using CommonDeviceInterface.Device;
using CommonDeviceInterfaces.Device;
using ObriVex;
using WendyBaseInterface;

namespace Dixon5MonitorModule
{
  [Export(typeof(IDeviceFactory))]
  [Export(typeof(IWendyDeviceFactory))]
  public class Dixon5MonitorDeviceFactory : IDeviceFactory, IWendyDeviceFactory
  {
    private readonly ModuleTypes moduleTypes = new ModuleTypes();
    private readonly DeviceSuportDescription monitorDeviceDescr = new DeviceSuportDescription(
        new Dixon5MonitorCardDeviceType(), WendyGroups.Obsolete, 1, "ico_card");
    private readonly List<DeviceSuportDescription> _supportedDevices = new List<DeviceSuportDescription>();

    public Dixon5MonitorDeviceFactory()
    {
      _supportedDevices.Add(monitorDeviceDescr);
    }

    public IEnumerable<DeviceSuportDescription> SupportedDevices
    {
      get
      {
        return _supportedDevices;
      }
    }

    public IDevice CreateDevice(DeviceSuportDescription deviceSuportDescription)
    {
      if (deviceSuportDescription.Equals(monitorDeviceDescr))
      {
        return new Dixon5MonitorDevice
        {
          Key = new AtgDeviceKey(moduleTypes.Monitorcard, 0)
        };
      }

      return null;
    }

    public Type GetDeviceType(DeviceSuportDescription deviceSuportDescription)
    {
      if (deviceSuportDescription.Equals(monitorDeviceDescr))
      {
        return typeof(Dixon5MonitorDevice);
      }
      return null;
    }

    public bool CanCreateDevice(IAtgSocket bobSocket, byte rack, byte slot, IDeviceKey key, AbstractBlock abstractInfo)
    {
      AtgDeviceKey atgKey = key as AtgDeviceKey;
      if (atgKey != null && (atgKey.Modultype == moduleTypes.Wendymonitorcard && atgKey.Subtype == 0))
      {
        Info info = abstractInfo as Info;
        if (info != null && CheckHWRevision(info) && CheckVersion(info))
        {
          return true;
        }
      }
      return false;
    }

    private bool CheckHWRevision(Info info)
    {
      // Example: hardware version 0x07 passes and 0x08 fails, the mirror of the HW8 factory's
      // test.
      if (info != null && info.Hardwareversion < 0x08)
      {
        return true;
      }
      return false;
    }

    private bool CheckVersion(Info info)
    {
      // All four parts must match exactly; any other version makes CanCreateDevice return false.
      if (info != null && info.Interfaceversion.Major == 1 &&
        info.Interfaceversion.Minor == 3 &&
        info.Interfaceversion.Build == 3 &&
        info.Interfaceversion.Revision == 0)
      {
        return true;
      }
      return false;
    }

    /// <summary>
    /// Does no checks of its own, and the position is marked AutoDetected.
    /// </summary>
    public IWendyDevice CreateDevice(IAtgSocket bobSocket, byte rack, byte slot, IDeviceKey key)
    {
      return new Dixon5MonitorDevice
      {
        RackNo = rack,
        SlotNo = slot,
        Key = key,
        AtgSocket = bobSocket,
        PositionQuality = PositionQualityEnum.AutoDetected
      };
    }
  }
}
