/*
 * Exposes a relay card profile's basic settings as named "Basic.*" parameters and turns a relay
 * device configuration into a byte image. InitParameter pairs each name with a getter and a setter
 * on the profile's BasicSetting. GetConfigContainerBytes copies a metadata block from the meta
 * container into the config container before serializing it, so the returned bytes include that
 * block.
 */
using DravaRia.AtgCommunication;
using CommonDeviceInterfaces.ComponentsDatabase;
using CommonDeviceInterfaces.Device;
using TalraRa.Profile;
using System;
using System.Linq;
using WendyBaseInterface.Config;

namespace RemotingModule.ProfileWrappers
{
    public class DixonRelayProfileWrapper : AbstractProfileWrapper<DixonRelayCardProfile, BaseComponent>
    {
        public DixonRelayProfileWrapper(DixonRelayCardProfile profile) : base(profile)
        {
        }

        protected override void InitParameter()
        {
            AddParam("Basic.Block", p => p.BasicSetting.Block, (p, v) => p.BasicSetting.Block = v);
            AddParam("Basic.CardName", p => p.BasicSetting.CardName, (p, v) => p.BasicSetting.CardName = v);
            // The chained assignment stores the value in the profile and in the inherited
            // ConfigLastChanged member, as the Basic.User setter does with ConfigUser.
            AddParam("Basic.LastChange", p => p.BasicSetting.LastChange, (p, v) => p.BasicSetting.LastChange = ConfigLastChanged = v);
            AddParam("Basic.Machine", p => p.BasicSetting.Machine, (p, v) => p.BasicSetting.Machine = v);
            AddParam("Basic.Plant", p => p.BasicSetting.Plant, (p, v) => p.BasicSetting.Plant = v);
            AddParam("Basic.User", p => p.BasicSetting.User, (p, v) => p.BasicSetting.User = ConfigUser = v);
            AddParam("Basic.EnableMarkerEvents", p => p.BasicSetting.EnableMarkerEvents, (p, v) => p.BasicSetting.EnableMarkerEvents = v);
        }

        protected override void SetDefaults(DixonRelayCardProfile profile)
        {
        }

        public override byte[] GetConfigContainerBytes(IDeviceConfig conf)
        {
            if (!(conf is WendyRelayConfig dConfig))
                throw new Exception("Unknown configuration type");

            // First throws if no block has exactly this type, and subclasses of it do not match.
            AbstractBlock metaData = dConfig.MetaContainer.AllBlocks.First(x => x.Item2.GetType() == typeof(PelraVia.GeneratedCode.MetaDataZip16k)).Item2;
            dConfig.ConfigContainer.SetBlock(metaData.Address, metaData);
            return dConfig.ConfigContainer.GetBytes();
        }
    }
}
