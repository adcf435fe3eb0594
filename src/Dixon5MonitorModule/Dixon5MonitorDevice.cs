/*
 * Monitor device for the Dixon5 card, built on the Dixon4 monitor device. It sets its own device
 * type and accepts only interface version 1.3.3.0.
 */
using DravaRia;
using DravaRia.AtgCommunication;
using CommonDeviceInterfaces.Device;
using Dixon4MonitorModule;
using ObriVex;
using WendyBaseInterface;

namespace Dixon5MonitorModule
{
  public class Dixon5MonitorDevice : Dixon4MonitorDevice
  {
    public Dixon5MonitorDevice()
    {
      DeviceType = new Dixon5MonitorCardDeviceType();
    }

    public override bool CheckInterfaceVersion(short major, ushort minor, ushort build, ushort revision)
    {
      if (major == 1 && minor == 3 && build == 3 && revision == 0)
      {
        return true;
      }
      return false;
    }

    public override IDevice CreateVirtualClone()
    {
      // Only the key and, when present, a cloned running configuration are set on the new
      // instance.
      Dixon5MonitorDevice clone = new Dixon5MonitorDevice { Key = new AtgDeviceKey(XmlKey.Modultype, XmlKey.Subtype) };

      if (RunningConfigGen != null)
      {
        clone.RunningConfigGen = RunningConfigGen.Clone();
      }
      return clone;
    }
  }
}
