/*
 * Online state: entering it marks the service Online. A config send, a changed service config
 * block or its removal returns to GetConfigState, a disconnection leads to OfflineState, and other
 * block changes go to the status tree through the base class.
 */
using CommonDeviceInterface.Device;
using DravaRia.StateMaschine;

using WendyBaseInterface.StateMachine.StateMachineEvents;

namespace SyvaTec.Services.AuditLogService.StateMachine
{
  internal class NormalState : AbstractAuditLogBaseState
  {
    public AbstractState OnDisconnection(OnDisconnectionEvent evt)
    {
      return new OfflineState();
    }

    public AbstractState OnConfigSend(OnConfigSendEvent evt)
    {
      return new GetConfigState();
    }

    public override void EnterState()
    {
      Service.OnlineState = OnlineStateEnum.Online;
    }

    public override AbstractState OnBlockChanged(OnBlockChangedEvent evt)
    {
      var blk = evt.Block;
      // Matches on component and index only; with running revision 4 and event revision 5 the
      // config is reloaded, while equal revisions fall through to the status tree.
      if (blk.ComponentAddr == _serviceConfigBlockAddr.Component &&
          blk.Index == _serviceConfigBlockAddr.Index &&
          (Service?.RunningConfig == null ||
             Service.RunningConfig.ConfigContainer.GetBlock<PelraVia.GeneratedCode.SyslogCfg>(_serviceConfigBlockAddr).Revision != blk.Revision)) {
        return new GetConfigState();
      }
      else {
        return base.OnBlockChanged(evt);
      }
    }

    public AbstractState OnBlockRemoved(OnBlockRemovedEvent evt)
    {
      if (evt.Component == _serviceConfigBlockAddr.Component &&
          evt.Index == _serviceConfigBlockAddr.Index) {
        return new GetConfigState();
      }

      return this;
    }
  }
}
