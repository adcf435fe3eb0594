/*
 * Reports a profile type and parses one channel's Modbus mapping set into a status node.
 */
using CommonDeviceInterfaces.Device;

namespace WendyBaseInterface.Modbus {
   public interface IWendyProfileModbusParser {
      ushort ProfileType { get; }

      void Parse(int channel, WendyModbusMappingSet set, GenericUIModule.ViewModels.StatusNodeElement node);
   }
}
