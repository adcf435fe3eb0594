/*
 * Reports a card type and parses a Modbus mapping set into a status node, with no channel.
 */
using CommonDeviceInterfaces.Device;

namespace WendyBaseInterface.Modbus {
   public interface IWendyCardModbusParser {
      ushort CardType { get; }

      void Parse(WendyModbusMappingSet set, GenericUIModule.ViewModels.StatusNodeElement node);
   }
}
