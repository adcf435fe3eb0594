/*
 * Reports an analysis type and parses one channel's Modbus mapping set into a status node.
 */
using CommonDeviceInterfaces.Device;

namespace WendyBaseInterface.Modbus {
   public interface IWendyAnalyseModbusParser {
      ushort AnalyseType { get; }

      void Parse(int channel, WendyModbusMappingSet set, GenericUIModule.ViewModels.StatusNodeElement node);
   }
}
