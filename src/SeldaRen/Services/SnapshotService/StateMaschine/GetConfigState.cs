/*
 * Fetches the snapshot service configuration from the device and turns it into the service's
 * status tree. EnterState requests container 1 asynchronously, and OnContainerReceived raises
 * either a failure event or a received event, first writing a fresh default profile config when
 * none is usable. OnServiceConfigRecv stores the config, builds the UI status tree and always
 * moves on to RegisterForBlockChangesState. A disconnect or a failed receive falls back to
 * OfflineState.
 */
using DravaRia.AtgCommunication;
using DravaRia.StateMaschine;
using PelraVia.DefaultDataDescriptions;
using PelraVia.GeneratedCode;
using CommonUIInterface.UiTaskHandler;
using System;
using WendyBaseInterface.Config;
using WendyBaseInterface.StateMachine.StateMachineEvents;
using WendyBaseInterface.StatusParser;
using SeldaRen.Services.SnapshotService.Profile.TeaserProfile;

namespace SeldaRen.Services.SnapshotService.StateMaschine;

public class GetConfigState : AbstractSnapshotBaseState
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
        // Stored before the null check, so a null config also replaces the running config.
        Service.RunningConfig = evt.Cfg;
        if (evt.Cfg != null)
        {
            var parser = new WendyStatusParser();
            var uiDocument = evt.Cfg.ConfigBson.GetSubDocument("UI");
            // Data source reading _IsValid from the block at 0x04, 0x03, 0, the same address
            // RegisterForBlockChangesState always adds to its registration list.
            var licenseDataSource = BlockDataSourceHelper.CreateBlockDataSource<LicenseStatusBlock, byte>(
                new BlockAddress(0x04, 0x03, 0),
                blk => blk._IsValid,
                (ushort)1,
                255u);

            if (uiDocument != null)
            {
                // Injected before parsing so the status tree includes the license helper; when the
                // config has no UI sub-document, StatusRoot keeps its previous value.
                uiDocument.SetElement("Helper.HasValidLicense.DS", licenseDataSource);
                var statusRoot = parser.GetStatusTree("root", uiDocument.Elements);
                UiTaskHandler.DoInGUISync(() =>
                {
                    Service.StatusRoot = statusRoot;
                });
            }
        }
        else
        {
            Service.StatusRoot = UpdateConfigStateHelper.GenerateUpdatedStatus("lblSnapshotService", evt.Cfg, Service.ConfigState);
        }

        return new RegisterForBlockChangesState();
    }

    public override void EnterState()
    {
        Service.EnhancedDataExechange.GetContainerAsync(1, new Action<Exception, AtgContainer>(OnContainerReceived));
        Service.OnlineState = CommonDeviceInterface.Device.OnlineStateEnum.Online;
    }

    private void OnContainerReceived(Exception ex, AtgContainer container)
    {
        if (ex != null)
        {
            base.Context.OnStateMachineEvent(new OnServiceConfigRecvFailedEvent(ex));
            return;
        }

        var config = AbstractServiceConfig.CreateServiceConfig(container, "SnapshotService", null);
        // A missing profile name reads as "Empty" through the fallback, so both an absent name and
        // a literal "Empty" lead to the default profile.
        if (config == null || config.ConfigBson.GetElementValueOrFallback<string>("Info.Profile.Name", "Empty") == "Empty")
        {
            var profile = new TeaserSnapshotProfile();
            config = profile.CreateNewDefaultConfig() as AbstractServiceConfig;
            config.LastChangeDate = DateTime.UtcNow;
            profile.WriteToContainer(config);
        }

        base.Context.OnStateMachineEvent(new OnServiceConfigRecvEvent(config));
    }
}
