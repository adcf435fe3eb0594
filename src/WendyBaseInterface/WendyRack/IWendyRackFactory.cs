/*
 * Rack factories report rack and device types, test whether a rack matches, and create real or
 * virtual racks. The manager works by rack type.
 */
using CommonDeviceInterfaces.Device;

namespace WendyBaseInterface.WendyRack {
   public interface IWendyRackFactory {
      int RackType { get; }
      bool CheckRackType(IWendyRack rack);
      IWendyRack CreateRack(bool isVirtual);
      IDeviceType DeviceType { get; }
   }

   public interface IWendyRackManager {
      int GetRackType(IWendyRack rack);
      IWendyRack CreateRack(int rackType, bool isVirtual);
   }
}
