/*
 * A device factory first answers whether it can build a device from a socket, rack, slot, key and
 * an info block, then creates it. The manager creates devices without the info block.
 */
using CommonDeviceInterfaces.Device;
using CommonDeviceInterface.Device;
using DravaRia.AtgCommunication;

namespace WendyBaseInterface {
   public interface IWendyDeviceFactory {
      bool CanCreateDevice(IAtgSocket bobSocket, byte rack, byte slot, IDeviceKey key, AbstractBlock abstractInfo);
      IWendyDevice CreateDevice(IAtgSocket atgSocket, byte rack, byte slot, IDeviceKey key);
   }

   public interface IWendyDeviceFactoryManager {
      IWendyDevice CreateDevice(IAtgSocket bobSocket, byte rack, byte slot, IDeviceKey key);
   }
}
