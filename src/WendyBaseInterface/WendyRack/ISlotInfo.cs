/*
 * A slot enumerates its pins and says whether it is the primary CC slot.
 */
using System.Collections.Generic;
using CommonDeviceInterfaces.Device;

namespace WendyBaseInterface.WendyRack {
   public interface ISlotInfo : IEnumerable<IPinInfo> {
      bool IsPrimaryCCSlot { get; }
   }
}
