/*
 * Fetches the service configuration when the state is entered. It requests container 1
 * asynchronously and sets the service to Pending. The callback stores the Modbus metadata and
 * sends either a failure event or a config-received event to the state machine. The config handler
 * stores the running config, builds StatusRoot, and moves on to RegisterForBlockChangesState. A
 * disconnection or a failed fetch leads back to OfflineState.
 */
using System;
using DravaRia.AtgCommunication;
using DravaRia.StateMaschine;
using WendyBaseInterface.Config;
using WendyBaseInterface.StateMachine.StateMachineEvents;
using WendyBaseInterface.MetaDataHelper;
using WendyBaseInterface.StatusParser;
using BsonParser;
using log4net;
using CommonServiceLocator;
using CommonDeviceInterface.Device;

namespace SeldaRen.Services.ModbusService.StateMaschine
{
  public class GetConfigState : AbstractModbusBaseState
  {
    private static object _metaDataHelperMutex = new object();
    private static IWendyMetaDataHelper _metaDataHelper = null;
    public static IWendyMetaDataHelper MetaDataHelper
    {
      get
      {
        // Double-checked locking means the helper is resolved once and then shared by all
        // instances. The second null check stops two threads that both passed the first check from
        // resolving it twice.
        if (_metaDataHelper == null)
        {
          lock (_metaDataHelperMutex)
          {
            if (_metaDataHelper == null)
            {
              _metaDataHelper = ServiceLocator.Current.GetInstance<IWendyMetaDataHelper>();
            }
          }
        }
        return _metaDataHelper;
      }
    }


    #region AbstractModbusBaseState implementation

    public AbstractState OnDisconnection(OnDisconnectionEvent evt)
    {
      // back to default offline
      return new OfflineState();
    }

    /// <summary>
    /// Failed to fetch service configuration classes
    /// </summary>
    /// <param name="evt"></param>
    /// <returns></returns>
    public AbstractState OnServiceConfigRecvFailed(OnServiceConfigRecvFailedEvent evt)
    {
      return new OfflineState();
    }
    
    public AbstractState OnServiceConfigRecv(OnServiceConfigRecvEvent evt)
    {
      // The config is stored even when it is null. In that case, StatusRoot is built by the
      // fallback helper below.
      Service.RunningConfig = evt.Cfg;

      if (evt.Cfg != null)
      {
        var parser = new WendyStatusParser();
        var configUiNode = evt.Cfg.ConfigBson.GetSubDocument("UI");
        if (configUiNode != null)
        {
          // The format gives the key "GUI.Notification.Info.ModbusNotInSync.State.1.State.C". That
          // flag is set to false before the UI elements are parsed into the status tree.
          configUiNode.SetElement(String.Format("GUI.Notification.Info.{0}.State.{1}.State", "ModbusNotInSync", 1) + ".C", false);
          configUiNode.SetElement(String.Format("GUI.Notification.Info.{0}.Text", "ModbusNotInSync") + ".TT", "lblModbusNotInSyncMessageCC");
          Service.StatusRoot = parser.GetStatusTree("root", configUiNode.Elements);
          return new RegisterForBlockChangesState();
        }
      }

      // This is reached when there is no config or no UI subdocument; StatusRoot is then generated
      // from the service's ConfigState.
      Service.StatusRoot = UpdateConfigStateHelper.GenerateUpdatedStatus("lblModbusService", evt.Cfg, Service.ConfigState);

      return new RegisterForBlockChangesState();
    }

    #endregion
    public override void EnterState()
    {
      // get complete config container via service independent access path
      Service.EnhancedDataExechange.GetContainerAsync((UInt16)1, OnContainerReceived);

      // enter online state
      Service.OnlineState = OnlineStateEnum.Pending;
    }

    /// <summary>
    /// This callback doesn't switch state itself. It reports the outcome to the context as an
    /// event.
    /// </summary>
    private void OnContainerReceived(Exception ex, AtgContainer container)
    {
      if (ex != null)
      {
        Context.OnStateMachineEvent(new OnServiceConfigRecvFailedEvent(ex));
      }
      else
      {
        Service.ModbusBsonRoot = MetaDataHelper.GetModbusMetaData(container);

        OnServiceConfigRecvEvent configEvt = new OnServiceConfigRecvEvent(
          AbstractServiceConfig.CreateServiceConfig(container, Service.ServiceName, null));

        Context.OnStateMachineEvent(configEvt);
      }
    }
  }
}
