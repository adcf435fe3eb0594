/*
 * Classifies how a new block container differs from the running one, block by block, and manages
 * block revision numbers. Blocks in the two containers are paired by their short key. The changed
 * blocks returned by CheckTunableChanges can be sent with SendTuningConfigBlocks or passed to
 * IncrementBlockRevisions. CopyBlockRevisions carries the running revisions into a new config.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DravaRia.AtgCommunication;
using DravaRia.TunableParameters;
using DixonBaseInterface.DixonProtocol.EnhancedDataExechangeProtocol;
using CommonDeviceInterfaces.Device;
using WendyBaseInterface.Config;

namespace FenbeRio.ConfigDifference
{
    public class ConfigUpdateHelper
    {
        /// <summary>
        /// If both containers are null the result is AllTunableChanges, and if one is null or the
        /// block counts differ it is NoTunableChanges, each with a null list. Example: keys 1 and 2
        /// reporting SomeTunableChanges and AllTunableChanges yield AllTunableChanges with both new
        /// blocks, while all pairs reporting NoChanges yield NoChanges with an empty list.
        /// </summary>
        public static Tuple<TunableCheckResult, IEnumerable<Tuple<short, AbstractBlock>>> CheckTunableChanges(
            AtgContainer currentRunningCon, AtgContainer newCon, List<IWhiteListEntry> whiteList)
        {
            if (currentRunningCon == null && newCon == null)
                return new Tuple<TunableCheckResult, IEnumerable<Tuple<short, AbstractBlock>>>(TunableCheckResult.AllTunableChanges, null);

            if (currentRunningCon == null || newCon == null || currentRunningCon.AllBlocks.Count() != newCon.AllBlocks.Count())
                return new Tuple<TunableCheckResult, IEnumerable<Tuple<short, AbstractBlock>>>(TunableCheckResult.NoTunableChanges, null);

            TunableCheckResult retResult = TunableCheckResult.NoChanges;

            List<Tuple<short, AbstractBlock>> tunableChanges = new List<Tuple<short, AbstractBlock>>();

            try
            {
                foreach (var currentBlock in currentRunningCon.AllBlocks)
                {
                    // First throws when no white-list entry can check the block, and the catch
                    // below turns that into NoTunableChanges.
                    var check = whiteList.First(x => x.CanCheck(currentBlock.Item2));

                    // Pairing is by key, so block order in the containers does not matter.
                    var other = newCon.AllBlocks.FirstOrDefault(x => x.Item1 == currentBlock.Item1);
                    if (other == null)
                        return new Tuple<TunableCheckResult, IEnumerable<Tuple<short, AbstractBlock>>>(TunableCheckResult.NoTunableChanges, null);


                    switch (check.CheckTunableChanges(currentBlock.Item2, other.Item2))
                    {
                        // A single block that cannot be tuned makes the whole update non-tunable
                        // and discards the blocks already collected.
                        case TunableCheckResult.NoTunableChanges:
                            return new Tuple<TunableCheckResult, IEnumerable<Tuple<short, AbstractBlock>>>(TunableCheckResult.NoTunableChanges, null);

                        case TunableCheckResult.SomeTunableChanges:
                            tunableChanges.Add(other);
                            break;

                        // Only this verdict raises the overall result, and nothing lowers it
                        // afterwards.
                        case TunableCheckResult.AllTunableChanges:
                            retResult = TunableCheckResult.AllTunableChanges;
                            tunableChanges.Add(other);
                            break;

                    }

                }
            }
            catch
            {
                return new Tuple<TunableCheckResult, IEnumerable<Tuple<short, AbstractBlock>>>(TunableCheckResult.NoTunableChanges, null);

            }


            return new Tuple<TunableCheckResult, IEnumerable<Tuple<short, AbstractBlock>>>(retResult, tunableChanges);

        }


        /// <summary>
        /// Each block's revision is raised by one before the whole set goes out in a single
        /// SetMultiBlocks call.
        /// </summary>
        public static void SendTuningConfigBlocks(IDixonDataExechange enhancedDataExechange, IEnumerable<AbstractBlock> tunableBlocksToSend)
        {
            foreach(var block in tunableBlocksToSend)
            {
                block.Revision++;
            }

            enhancedDataExechange.SetMultiBlocks(tunableBlocksToSend.ToArray());
        }


        public static void CopyBlockRevisions(IDeviceConfig currentConfig, IDeviceConfig newConfig)
        {
            // Both configs must be WendyConfig instances or the casts throw, and new blocks with
            // no key match keep their own revision.
            var oldContainer = ((WendyConfig)currentConfig).ConfigContainer;

            foreach (var newBlock in ((WendyConfig)newConfig).ConfigContainer.AllBlocks)
            {
                var oldBlock = oldContainer.AllBlocks.FirstOrDefault(x => x.Item1 == newBlock.Item1);
                if (oldBlock != null)
                    newBlock.Item2.Revision = oldBlock.Item2.Revision;
            }
        }

        public static void IncrementBlockRevisions(IDeviceConfig config, IEnumerable<Tuple<short, AbstractBlock>> blocksToIncrement)
        {
            if (blocksToIncrement == null)
                return;

            foreach (var configBlock in ((WendyConfig)config).ConfigContainer.AllBlocks)
            {
                // The revision raised is the one on the block in blocksToIncrement, once for each
                // config block that shares its key.
                var blockToIncrement = blocksToIncrement.FirstOrDefault(x => x.Item1 == configBlock.Item1);
                if (blockToIncrement != null)
                    blockToIncrement.Item2.Revision++;
            }
        }
    }
}
