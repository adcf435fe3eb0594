/*
 * Reads the service config asynchronously on entry. The callback only turns the result into a
 * success or failure event, so the handling runs in the state machine's own event routine. A
 * failure or disconnect leads to OfflineState. A received config becomes RunningConfig, a status
 * tree is built from it, and the machine moves on to register for block changes.
 */
using DravaRia.AtgCommunication;
using DravaRia.StateMaschine;
using BsonParser;
using CommonDeviceInterface.Device;
using GenericUIModule.ViewModels;
using System;
using System.Linq;
using WendyBaseInterface.Config;
using WendyBaseInterface.StateMachine.StateMachineEvents;
using WendyBaseInterface.StatusParser;

namespace SeldaRen.Services.SNTPService.StateMaschine
{
  public class GetConfigState : AbstractSNTPBaseState
  {
    public AbstractState OnDisconnection(OnDisconnectionEvent evt)
    {
      return new OfflineState();
    }

    public AbstractState OnServiceConfigRecvFailed(OnServiceConfigRecvFailedEvent evt)
    {
      return new OfflineState();
    }

    public AbstractState OnServiceConfigRecv(OnServiceConfigRecvEvent evt)
    {
      // Stored even when null, so the force-update command then stays disabled.
      Service.RunningConfig = evt.Cfg; //store config from device

      if (evt.Cfg != null) //should always not be null!
      {
        WendyStatusParser wsp = new WendyStatusParser();
        BSonElement ele = evt.Cfg.ConfigBson.GetElement("UI");
        if (ele is BsonNode)
        {
          // A UI node in the config defines the status tree from its child elements.
          Service.StatusRoot = wsp.GetStatusTree("root", ((BsonNode)ele).Elements);
          return new RegisterForBlockChangesState();
        }
      }
      // Reached when the config is null or has no UI node; a generated status tree labelled
      // lblSNTPClient is used instead.
      Service.StatusRoot = UpdateConfigStateHelper.GenerateUpdatedStatus("lblSNTPClient", evt.Cfg, Service.ConfigState);
      return new RegisterForBlockChangesState();
    }

    public override void EnterState()
    {
      Service.EnhancedDataExechange.GetContainerAsync(1, OnContainerReceived);
      // Pending stays set through block registration, until NormalState sets Online.
      Service.OnlineState = OnlineStateEnum.Pending;
    }

    private void OnContainerReceived(Exception ex, AtgContainer container)
    {
      //we are in a call back, dont do much here, just create events and hand over to statemachine
      //this ensures it is handled in state machines main routine
      if (ex != null)
      {
        Context.OnStateMachineEvent(new OnServiceConfigRecvFailedEvent(ex));
      }
      else
      {
        // get config
        AbstractServiceConfig ret = AbstractServiceConfig.CreateServiceConfig(container, SNTPServiceImpl.ServiceName);
        OnServiceConfigRecvEvent evtret = new OnServiceConfigRecvEvent(ret);
        Context.OnStateMachineEvent(evtret);
      }
    }
  }
}
