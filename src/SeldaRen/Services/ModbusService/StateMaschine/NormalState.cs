/*
 * Online state of the Modbus service, which checks on each update request whether the service's
 * mappings still match the devices and the Modbus card. For each online device, it compares the
 * data hash stored in the Modbus status tree for that rack and slot with the hash the device
 * reports. It then compares the dynamic mapping hash with the checksum in the running config.
 * Mismatches are counted across calls and act only once the count passes a randomized threshold.
 * Any clean check resets the count and marks the service in sync.
 */
using System.Linq;
using DravaRia.StateMaschine;
using WendyBaseInterface.StateMachine.StateMachineEvents;
using GenericUIModule.ViewModels;
using WendyBaseInterface.StatusParser;
using System;
using System.Reflection;
using DravaRia.AtgCommunication;
using log4net;
using CommonDeviceInterface.Device;
using WendyBaseInterface;

namespace SeldaRen.Services.ModbusService.StateMaschine
{
  public class NormalState : AbstractModbusBaseState
  {
    #region Constructor &Variables


    /// <summary>
    /// Consecutive update requests that found a mismatch. It is cleared by a clean check, or when
    /// an update is started.
    /// </summary>
    private int _modbusSyncFailureCount;
    private readonly int _modbusSyncFailThreshold = 15;

    private const string HASH_NOT_FOUND = "HashNotFound";
    private static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

    public NormalState()
    {
      // randomize ModbusSync, sometimes there are miss matches to if too many devices start Modbus update at same time
      Random rand = new();
      // With the base of 15 this draws a value from 30 to 79, because Random.Next excludes its
      // upper bound. Each NormalState instance draws its own value.
      _modbusSyncFailThreshold = rand.Next((_modbusSyncFailThreshold * 2), 80);
    }

    #endregion

    #region StateMachine Interface Implementation


    public AbstractState OnDisconnection(OnDisconnectionEvent evt)
    {
      return new OfflineState();
    }

    public override AbstractState DoModbusMappingUpdate(DoModbusMappingUpdateEvent evt)
    {
      return Service.CreateUpdateMappingsState();
    }

    public AbstractState OnConfigSend(OnConfigSendEvent evt)
    {
      return new GetConfigState();
    }

    public override AbstractState OnBlockChanged(OnBlockChangedEvent evt)
    {
      var block = evt.Block;
      // A change in block component 10, index 4 restarts config reading; any other block goes to
      // the base handling.
      if ((block.Address.Component == 10) && (block.Address.Index == 4))
        return new GetConfigState();

      return base.OnBlockChanged(evt);
    }

    public AbstractState OnUpdateRequested(OnUpdateRequestedEvent evt)
    {
      // No check is made in maintenance mode or without a running config, and the failure count
      // stays as it is.
      if (Service.System.IsMaintenanceMode || Service.RunningConfig == null)
        return this;

      Log.Debug(">" + MethodBase.GetCurrentMethod().Name);

      bool SyncFail = false;

      // check known Slots
      try
      {
        var wendyDevices = Service.System.GetAllDevice()
          .OfType<IWendyDevice>()
          .Where(x => x.OnlineState == OnlineStateEnum.Normal)
          .ToList();

        foreach (var device in wendyDevices)
        {
          var StatusNodeElement = device.StatusRoot as StatusNodeElement;
          var MbStatusNodeElement = Service.MbStatusRoot as StatusNodeElement;

          // own starts as null and remote as an empty string, so a missing own hash never matches
          // and counts as a mismatch. A missing remote hash matches only an own hash that is
          // itself empty.
          string own = null;
          string remote = "";
          if (MbStatusNodeElement != null)
          {
              TextStatusValueElement ownHash = MbStatusNodeElement[GenericUIModule.WidgetDescription.UIMetaDataPaths.DataHashTable(((IRackMounted)device).RackNo, ((IRackMounted)device).SlotNo)] as TextStatusValueElement;
              if (ownHash!= null)
            { 
                own = ownHash.Value;
                Log.DebugFormat("own Hash for dev {0} (R{1}S{2:00}): {3}",  device.DisplayName, ((IRackMounted)device).RackNo, ((IRackMounted)device).SlotNo,own);
            }
            else
                Log.WarnFormat("No own hash for device {0} (R{1}S{2:00}) found!", device.DisplayName,  ((IRackMounted)device).RackNo, ((IRackMounted)device).SlotNo);
          }
          
          if (StatusNodeElement != null)
          {
              TextStatusValueElement remoteHash = StatusNodeElement["DataHash"] as TextStatusValueElement;
              if (remoteHash != null)
              {
                  remote = remoteHash.Value;
                  Log.DebugFormat("remote Hash for dev {0} (R{1}S{2:00}): {3}", device.DisplayName, ((IRackMounted)device).RackNo, ((IRackMounted)device).SlotNo, remote);
              }
              else if (device.ConfigState != ConfigStateEnum.NotAvailable)
                Log.WarnFormat("No remote hash for device {0} (R{1}S{2:00}) found!", device.DisplayName, ((IRackMounted)device).RackNo, ((IRackMounted)device).SlotNo);
          }
          Log.DebugFormat("remoteHash: {0}, ownHash: {1}", remote, own);

          // The first mismatching device settles the result, so the remaining devices are skipped.
          if (own != remote)
          {
            SyncFail = true;
            break;
          }

        }
      } catch(InvalidOperationException ex) {
        // The device check then ends with whatever SyncFail it had reached; the exception is only
        // logged.
        Log.Warn(ex);
      }

      Log.DebugFormat("found syncFail (after static mappings): {0}", SyncFail);

      // check free assignable Mappings
      var mbStatusNode = Service.MbStatusRoot as StatusNodeElement;
      string remoteHashModbus = HASH_NOT_FOUND;

      if (mbStatusNode != null)
      {
        TextStatusValueElement remoteHashModbusTSE = mbStatusNode["DynMapHash"] as TextStatusValueElement;
        if (remoteHashModbusTSE != null)
          remoteHashModbus = remoteHashModbusTSE.Value;
        else
          Log.Warn("No remote hash for dynamic mappings found!");
      }
      else
      {
              Log.Warn("No status root for dynamic mappings found!");
      }

      string ownHashModbus = Service?.RunningConfig?.ConfigBson?.GetElementValueOrFallback<string>("Modbus.UserConfiguration.ChkSum", HASH_NOT_FOUND);
      Log.DebugFormat("remoteHash1: {0}, ownHash1: {1}", remoteHashModbus, ownHashModbus);

      // A missing hash on either side counts as out of sync, even when both are missing.
      if (remoteHashModbus == HASH_NOT_FOUND || ownHashModbus == HASH_NOT_FOUND || remoteHashModbus != ownHashModbus)
        SyncFail = true;

      Log.DebugFormat("found syncFail (after free assignable mappings): {0}", SyncFail);

      // should we fire the UpdateMapping event?
      if (SyncFail)
      {
        _modbusSyncFailureCount++;
        // Example: with a threshold of 42, the 43rd consecutive failing check is the first one to
        // act.
        if (_modbusSyncFailureCount > _modbusSyncFailThreshold)
        {
          Service.SyncState = ModbusSyncState.NotInSync;

          // An update starts only with the WriteCards right plus one of these: no password
          // protection, a logged-in ComCardUserInfo user, or an FTDI connection.
          if ((Service.System.HasUserRight(UserRights.WriteCards)) &&
              ((!Service.System.IsPwdProtected ||
                  (Service.System.CurrentUser is Authentication.ComCardUserInfo {IsLoggedIn: true})) ||
               Service.System.IsConnectedViaFtdi()))
          {
            Log.DebugFormat("<{0}(!IsPwdProtected: syncFail: {1}, this.Service.SyncState: {2} modbusSyncFailCnt {3}, modbusSyncFailThreshold: {4})",
              MethodBase.GetCurrentMethod().Name, SyncFail, Service.SyncState, _modbusSyncFailureCount, _modbusSyncFailThreshold);
            // The count is reset only here. Without the rights it keeps growing, so every later
            // failing check lands in the branch below with NotInSync.
            _modbusSyncFailureCount = 0;
            return Service.CreateUpdateMappingsState();
          }
          Log.DebugFormat("<{0}(IsPwdProtected: syncFail: {1}, this.Service.SyncState: {2} modbusSyncFailCnt {3}, modbusSyncFailThreshold: {4})",
              MethodBase.GetCurrentMethod().Name, SyncFail, Service.SyncState, _modbusSyncFailureCount, _modbusSyncFailThreshold);
          return this;
        }
        Log.DebugFormat("<{0}(modbusSyncFailCnt > modbusSyncFailThreshold: syncFail: {1}, this.Service.SyncState: {2} modbusSyncFailCnt {3} > modbusSyncFailThreshold: {4}?)",
          MethodBase.GetCurrentMethod().Name, SyncFail, Service.SyncState, _modbusSyncFailureCount, _modbusSyncFailThreshold);
        return this;
      }

      _modbusSyncFailureCount = 0;
      // Reached only when both the device check and the dynamic mapping check passed.
      Service.SyncState = ModbusSyncState.InSync;
      Log.DebugFormat("<{0}(syncFail: {1}, this.Service.SyncState: {2})", MethodBase.GetCurrentMethod().Name, SyncFail, Service.SyncState);
      return this;
    }
    #endregion

    #region AbstractState implementation
    
    public override void EnterState()
    {
       Service.OnlineState = OnlineStateEnum.Normal;
    }

    #endregion
  }
}
