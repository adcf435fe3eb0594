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
  /// Device list changed event.
  /// </summary>
  public class DeviceListChangeEvent : IStateMachineEvent
  {
    #region ctors

    /// <summary>
    /// Initializes a new instance of the <see cref="DeviceListChangeEvent"/> class.
    /// </summary>
    public DeviceListChangeEvent()
    {
    }

    #endregion
  }
}
