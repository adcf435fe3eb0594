#region Using Directives

using DravaRia.AtgCommunication;
using DravaRia.StateMaschine;
using CommonDeviceInterface.Device;
using WendyBaseInterface.Config;
using WendyBaseInterface.StateMachine.StateMachineEvents;

#endregion

namespace SeldaRen.Services.ModbusService.StateMaschine
{
  /// <summary>
  /// Modbus register mapping update event.
  /// </summary>
  public class DoModbusMappingUpdateEvent : IStateMachineEvent
  {
    #region ctors

    /// <summary>
    /// Initializes a new instance of the <see cref="DoModbusMappingUpdateEvent"/> class.
    /// </summary>
    public DoModbusMappingUpdateEvent()
    {
    }

    #endregion
  }
}
