/*
 * Converts a Wendy relay card profile into a configuration for a Dixon relay card device.
 * TransferImpl creates a Dixon profile bound to the target device and copies the basic settings
 * through Transfer. It then replaces the profile's networks with those from the source config
 * block and copies the user-defined names. Finally it creates a default config and writes the
 * profile into it.
 */
using CommonDeviceInterface.Profile;
using TalraRa;
using JalbeVex.Blocks;
using TalraRa.Profile;
using WendyProfileModule;
using JalbeVex.Profile;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using CommonDeviceInterfaces.Device;

namespace BobToWendyConverterModule.Converter.DixonTransfer.RC.WendyToDixon
{
    [Export(typeof(ITransferDefinition))]
    internal class RelayCardTransferDefinition : AbstractTransferDefinition<DixonRelayCardDevice, WendyRelayCardProfile>
    {
        protected override IDeviceConfig TransferImpl(DixonRelayCardDevice targetDevice, WendyRelayCardProfile source)
        {
            DixonRelayCardProfile newProfile = new DixonRelayCardProfile
            {
                EditorDeviceContext = targetDevice
            };

            Transfer(source.BasicSetting, newProfile.BasicSetting);

            // The source block is written to bytes with GetBlockBytes and read back with
            // ParseBytes. If the first parsed block is not a ConfigBlock, configBlock is null and
            // reading Networks on the next line throws.
            ConfigBlock configBlock = (GateFactory.ParseBytes(JalbeVex.Blocks.GateFactory.GetBlockBytes(new List<JalbeVex.Blocks.AbstractGate>{source.ConfigBlock})).FirstOrDefault() as ConfigBlock);
            // The list is cleared first, so the result holds only the source's networks and none
            // that the new profile already had.
            newProfile.ConfigBlock.Networks.Clear();
            newProfile.ConfigBlock.Networks.AddRange(configBlock.Networks);

            //userdefined
            foreach (var keyValuePair in source.UserDefinedNamesModel.UserDefinedNames)
            {
                // Assigning through the indexer overwrites a name already stored under the same
                // key instead of throwing on the duplicate.
                newProfile.UserDefinedNamesModel.UserDefinedNames[keyValuePair.Key] = keyValuePair.Value;
            }

            // The config has to exist before WriteToContainer can fill it.
            var result = newProfile.CreateNewDefaultConfig();
            newProfile.WriteToContainer(result);
            return result;
        }

        #region helper
        public static void Transfer(WendyMonitorBasicViewModel src, DixonRelayBasicViewModel dst)
        {
            dst.Block = src.Block;
            dst.CardName = src.CardName;
            dst.Machine = src.Machine;
            dst.Plant = src.Plant;
        }
        #endregion

        public RelayCardTransferDefinition() : base(32)
        {
            
        }
    }
}
