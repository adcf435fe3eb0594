using System.Collections.Generic;
using System.ComponentModel.Composition;
using WendyBaseInterface.WendySystem;
using DravaRia.AtgCommunication;
using CommonDeviceInterfaces.Device;
using PelraVia.GeneratedCode;

namespace SeldaRen
{
  [Export(typeof(IWendySystemFactory))]
  [Export(typeof(IDeviceFactory))]
  public class WendySystemDeviceFactory : IWendySystemFactory, IDeviceFactory
  {
    private readonly ModuleTypes moduleTypes = new ModuleTypes();

    private readonly DeviceSuportDescription supportDescription = new DeviceSuportDescription(new WendyBaseInterface.WendySystemType(), WendyBaseInterface.WendyGroups.System, 1, "ico_rack");

    public bool CanCreateDevice(IAtgComInterface atgComInterface, AbstractBlock abstractInfo)
    {
      if ((abstractInfo as Info) is Info info && info.Moduletype == moduleTypes.Comcard && info.Interfaceversion?.Major == 1 && info.Interfaceversion.Minor >= 0 && info.Interfaceversion.Minor <= 5 && info.Interfaceversion.Build == 0 && info.Interfaceversion.Revision == 0)
      {
        return true;
      }
      return false;
    }

    public IWendySystem CreateDevice(IAtgComInterface atgComInterface)
    {
      // Real device: it is marked not virtual and then connected to the interface it was detected
      // on.
      WendySystemDevice wendySystemDevice = new WendySystemDevice();
      wendySystemDevice.Key4Xml = new VirtualDeviceKey();
      wendySystemDevice.Key4Xml.IsVirtual = false;
      wendySystemDevice.Connect(atgComInterface);
      return wendySystemDevice;
    }

    public IEnumerable<DeviceSuportDescription> SupportedDevices
    {
      get
      {
        // Lists only the one stored description, which the two methods below compare against.
        return new List<DeviceSuportDescription> { supportDescription };
      }
    }

    public IDevice CreateDevice(DeviceSuportDescription Device)
    {
      // Only a description equal to the stored one yields a device; any other input returns null.
      if (Device == supportDescription)
      {
        return new WendySystemDevice
        {
          Key4Xml = new VirtualDeviceKey
          {
            IsVirtual = true
          },
          InterfaceVersion = new VersionInfo
          {
            Major = 1,
            Minor = 5,
            Build = 0,
            Revision = 0
          }
        };
      }
      return null;
    }

    public System.Type GetDeviceType(DeviceSuportDescription Device)
    {
      if (Device == supportDescription)
      {
        return typeof(WendySystemDevice);
      }
      return null;
    }
  }
}
