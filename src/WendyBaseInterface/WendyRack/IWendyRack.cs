/*
 * A rack device and device container with a settable rack ID that returns slot information per
 * slot number.
 */
using CommonDeviceInterface.Device;
using CommonDeviceInterfaces.Device;

namespace WendyBaseInterface.WendyRack {
   public interface IWendyRack : IRackDevice, IDeviceContainer, ICleanUp {
      byte RackId { get; set; }
      ISlotInfo GetSlotInfo(int slotId);
   }
}
