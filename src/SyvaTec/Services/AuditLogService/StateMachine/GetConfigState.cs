/*
 * Loads the service config whenever a connection is made or the config may have changed.
 * EnterState marks the service Pending and requests the config container asynchronously;
 * OnContainerReceived turns the outcome into an event posted back to the context. On success the
 * config becomes RunningConfig and a status tree is built, then RegisterForBlockChangesState
 * follows; a failed read or a disconnection leads to OfflineState.
 */
using System;
using CommonDeviceInterface.Device;
using log4net;
using BsonParser;
using DravaRia.AtgCommunication;
using DravaRia.StateMaschine;
using GarnoTor;
using CommonUIInterface.Properties;
using DeviceUtilityConfigureModule.Helper;
using AtgContainer = DravaRia.AtgCommunication.AtgContainer;

using WendyBaseInterface.Config;
using WendyBaseInterface.StatusParser;
using WendyBaseInterface.StateMachine.StateMachineEvents;
using SyvaTec.Services.AuditLogService.Profile;

namespace SyvaTec.Services.AuditLogService.StateMachine
{
  internal class GetConfigState : AbstractAuditLogBaseState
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
      Service.RunningConfig = evt.Cfg;
      // A null or unconfigured config gets a placeholder tree instead.
      if (evt.Cfg != null && !evt.Cfg.IsUnconfigured) { 
        var uiNode = evt.Cfg.ConfigBson.GetElement("UI") as BsonNode;
        // Without a UI node the previous StatusRoot is kept.
        if (uiNode != null) {
          var parser = new WendyStatusParser();
          Service.StatusRoot = parser.GetStatusTree("root", uiNode.Elements);
        }
      }
      else {
        var doc = new BsonDocument();
        AuditLogServiceProfile.WriteServiceInfos(doc);
        ServiceMetadataHelper.WriteStandardServiceHeader(doc, "lblAuditLog", null, null, null, new MyAssemblyInfo().InformationalVersion);
        // Produces key "UI.GUI.Notification.Config.Configuration.State.1.State.C" set to true.
        doc.SetElement("UI." + String.Format("GUI.Notification.Config.{0}.State.{1}.State", "Configuration", 1) + ".C", true);
        // Produces key "UI.GUI.Notification.Config.Configuration.Text.TT" holding
        // "msgUnconfiguredService".
        doc.SetElement("UI." + String.Format("GUI.Notification.Config.{0}.Text", "Configuration") + ".TT", "msgUnconfiguredService");

        var n = doc.GetElement("UI") as BsonNode;
        var parser = new WendyStatusParser();
        Service.StatusRoot = parser.GetStatusTree("root", n.Elements);
      }

      return new RegisterForBlockChangesState();
    }
    public override void EnterState()
    {
      Service.EnhancedDataExechange.GetContainerAsync(ComCardProContainerIDs.ConfigContainer, OnContainerReceived);
      Service.OnlineState = OnlineStateEnum.Pending;
    }

    private void OnContainerReceived(Exception ex, AtgContainer container)
    {
      // Results go back through Context as events, so state changes happen only in the event
      // handlers.
      if (ex != null) {
        Context.OnStateMachineEvent(new OnServiceConfigRecvFailedEvent(ex));
        return;
      }

      var info = AbstractServiceConfig.CreateServiceConfig(container, AuditLogServiceImpl.SERVICE_NAME, Service.AdminMetaDataHelper);
      Context.OnStateMachineEvent(new OnServiceConfigRecvEvent(info));
    }
  }
}
