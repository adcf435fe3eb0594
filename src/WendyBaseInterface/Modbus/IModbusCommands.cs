/*
 * WPF commands for adding, deleting, retitling, compressing and shifting Modbus user configuration
 * groups, and for deleting Muces.
 */
using GenericUIModule.WidgetDescription;
using System.Windows.Input;

namespace WendyBaseInterface.Modbus {
   public interface IModbusCommands {
      ICommand AddModbusUserConfigurationGroup { get; }
      ICommand DeleteModbusUserConfigGroup { get; }
      ICommand DeleteMuces { get; }
      ICommand EditGroupTitle { get; }
      ICommand CompressModbusGroups { get; }
      ICommand ShiftModbusGroup { get; }
   }
}
