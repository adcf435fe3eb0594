/*
 * Builds ribbon items for a context that is a status root, commandable and a device.
 */
using CommonDeviceInterfaces.Device;
using CommonUIInterface.Ribbon;
using System.Collections.Generic;

namespace WendyBaseInterface {
   public interface IWendyRibbonFactory {
      IEnumerable<RibbonItem> CreateRibbonItems<T>(T DeviceContext) where T : IStatusRoot, ICommandable, IDevice;
   }
}
