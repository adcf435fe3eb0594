/*
 * Decides whether a new OPC service configuration can be applied without a restart, and applies
 * it. CheckTunableChanges treats a config as tunable-only when its port equals the running port
 * and the running login type is 0. InnerSendConfig embeds the config into a clone of the running
 * container and sets that clone as the new container. It then reboots all com cards when the port
 * changed or the running login type is 1. Both methods read the login type from the running
 * container, not from the incoming config.
 */
using DravaRia.AtgCommunication;
using DravaRia.TunableParameters;
using PelraVia.GeneratedCode;
using CommonDeviceInterfaces.Device;
using WendyBaseInterface.Config;
using WendyBaseInterface.WendySystem;
using SeldaRen.Services.OPCService.Default;

namespace SeldaRen.Services.OPCService.Dixon6
{
    public class Dixon6OPCServiceImpl : OPCServiceImpl
    {
        public Dixon6OPCServiceImpl(IWendySystem system) : base(system)
        {
        }

        public override TunableCheckResult CheckTunableChanges(IDeviceConfig config)
        {
            // With no running config, or while it is unconfigured, any change counts as
            // non-tunable.
            if (null == RunningConfig || RunningConfig.IsUnconfigured) 
                return TunableCheckResult.NonTunableChanges;

            AbstractServiceConfig serviceConfig = config as AbstractServiceConfig;
            if (null != serviceConfig)
            {
                AtgContainer running = EnhancedDataExechange.GetContainer(1);
                NetworkServiceCfg NetworkservicerunningConfig =
                running.GetBlock<NetworkServiceCfg>(_ba_ServiceConfig);

                ComCardOpcConfiguration OpcConfigurationConfig =
                running.GetBlock<ComCardOpcConfiguration>(_ba_OpcConfig);

                NetworkServiceCfg NetworkserviceConfig =
                serviceConfig.ConfigContainer.GetBlock<NetworkServiceCfg>(_ba_ServiceConfig);


                // Only the port of the incoming config is compared, so with the same port and a
                // running login type of 0 every other difference still counts as tunable.
                if (NetworkservicerunningConfig.Port == NetworkserviceConfig.Port && OpcConfigurationConfig.Logintype == 0)
                {
                    return TunableCheckResult.TunableChangesOnly;
                }
            }

            // A config that is not an AbstractServiceConfig also lands here.
            return TunableCheckResult.NonTunableChanges;
        }

        protected override void InnerSendConfig(IDeviceConfig config)
        {
            AbstractServiceConfig serviceConfig = config as AbstractServiceConfig;

            if (null != serviceConfig)
            {
                AtgContainer running = EnhancedDataExechange.GetContainer(1);
                // The edits go into the clone, so the container held in running keeps the prior
                // settings for the comparison below.
                AtgContainer updated = (AtgContainer)running.Clone();
                AbstractServiceConfig.EmbedServiceConfig(updated, serviceConfig, null);

                // Revisions are merged before they are incremented; swapping these two calls
                // changes the revisions that are sent.
                running.MergeBlockRevision(updated);
                updated.IncrementAllBlockRevision();
                EnhancedDataExechange.SetContainer(updated);

                // running still refers to the container fetched before SetContainer, so the port
                // check compares the prior value with the incoming one.
                NetworkServiceCfg NetworkservicerunningConfig =
                running.GetBlock<NetworkServiceCfg>(_ba_ServiceConfig);

                ComCardOpcConfiguration OpcConfigurationConfig =
                running.GetBlock<ComCardOpcConfiguration>(_ba_OpcConfig);

                NetworkServiceCfg NetworkserviceConfig =
                serviceConfig.ConfigContainer.GetBlock<NetworkServiceCfg>(_ba_ServiceConfig);


                // With equal ports and a running login type of 0, the new container is set without
                // a reboot.
                if (NetworkservicerunningConfig.Port != NetworkserviceConfig.Port || OpcConfigurationConfig.Logintype == 1)
                {
                    RebootAllComCardsInSystem();
                } 

            }
        }
    }
}
