/*
 * Gives access to a command executor and checks whether the current user may run a given set of
 * dynamic command IDs.
 */
using System.Collections.Generic;
using DravaRia;
using GenericUIModule.ViewModels;
using CommonUIInterface.Navigation;
using CommonDeviceInterfaces.Device;
using CommonDeviceInterface.Device;
using WendyBaseInterface.WendyProtocol.EnhancedCommandExecutionProtocol;
using CommonDeviceInterface.DeviceFunctions;

namespace WendyBaseInterface
{
   public interface ICommandable {
      IEnhancedCommandExecution CommandExecution { get; }

      bool IsUserAllowedToExecuteDynamicCommands (IEnumerable<ushort> cmdIds);
   }
}
