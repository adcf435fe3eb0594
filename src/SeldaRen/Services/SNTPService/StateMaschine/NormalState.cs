using DravaRia.StateMaschine;
using CommonDeviceInterface.Device;
using System;
using System.Linq;
using WendyBaseInterface.Config;
using WendyBaseInterface.StateMachine.StateMachineEvents;

namespace SeldaRen.Services.SNTPService.StateMaschine
{
  public class NormalState : AbstractSNTPBaseState
  {
    public AbstractState OnDisconnection(OnDisconnectionEvent evt)
    {
      return new OfflineState();
    }

    public AbstractState OnConfigSend(OnConfigSendEvent evt)
    {
      return new GetConfigState();
    }

    public override AbstractState OnBlockChanged(OnBlockChangedEvent evt)
    {
      var block = evt.Block;
      // reload the config if the config block was changed and its
      // revision differs from the one of the running config
      if (block.ComponentAddr == serviceConfigBlockAddr.Component &&
          block.Index == serviceConfigBlockAddr.Index)
      {
        // If there is no running config, the config is always read again.
        if (Service?.RunningConfig == null ||
            Service.RunningConfig.ConfigContainer.GetBlock < PelraVia.GeneratedCode.SNTPCfg>(serviceConfigBlockAddr)
            .Revision != block.Revision)

          return new GetConfigState();
      }
      return base.OnBlockChanged(evt);
    }

    public AbstractState OnBlockRemoved(OnBlockRemovedEvent evt)
    {
      // Removing the config block also starts a new read of the config.
      if (evt.Component == serviceConfigBlockAddr.Component && evt.Index == serviceConfigBlockAddr.Index)
      {
        // service config should only be removed, if a service is deleted, but then this state shoud not longer be reached...
        return new GetConfigState();
      }
      else
      {
        return this;
      }
    }

    public override void EnterState()
    {
      Service.OnlineState = OnlineStateEnum.Online;
    }

    public AbstractState OnUpdateRequested(OnUpdateRequestedEvent evt)
    {
      //no reaction to that here...
      return this;
    }
  }
}
