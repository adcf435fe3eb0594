/*
 * Fills a BsonDocument with data-source entries that map dotted path strings to fields of a
 * SystemStatusExt block or to time-data blocks. AddSystemStatusData builds each path from the
 * caller's prefix plus "Developer.Status.System.". It pairs each path with a BlockDataSourceHelper
 * source built from one shared BlockAddress and an expression that selects a field. Scalar fields
 * get a direct ".DS" entry, while array fields are walked in loops and passed to helpers for each
 * kind. AddTimeData separately writes two time-data sources, each with an "OA" entry.
 */
using BsonParser;
using System;
using System.Linq.Expressions;
using DravaRia.AtgCommunication;
using PelraVia.GeneratedCode;
namespace PelraVia.DefaultDataDescriptions
{
    public static partial class Dixon6MonitorStatusData
    {
        /// <summary>
        /// Every system-status entry added here uses one block address, so all of these paths read
        /// from the same block. An empty pathPrefix makes the keys start directly at "Developer.".
        /// </summary>
        public static void AddSystemStatusData(BsonDocument doc, String pathPrefix = "")
        {

            BlockAddress ba_SystemState = new BlockAddress(25, 1);

            // This matches the literal prefix written out in the first SetElement calls, so both
            // forms produce identical keys.
            string pathPrefixSubMenu = pathPrefix + "Developer.Status.System.";

            doc.SetElement(pathPrefix + "Developer.Status.System.AmbienteTemperature.DS",
                BlockDataSourceHelper.CreateBlockDataSource<SystemStatusExt, float>(ba_SystemState, blk => blk._AmbienteTemperature));

            doc.SetElement(pathPrefix + "Developer.Status.System.CurrentOut.1.DS",
                BlockDataSourceHelper.CreateBlockDataSource<SystemStatusExt, ushort>(ba_SystemState, blk => blk._CurrentOut[0]));
            doc.SetElement(pathPrefix + "Developer.Status.System.CurrentOut.2.DS",
                BlockDataSourceHelper.CreateBlockDataSource<SystemStatusExt, ushort>(ba_SystemState, blk => blk._CurrentOut[1]));

            // The state helpers receive a prefix ending in a dot and add their own key suffixes
            // after it.
            AddSystemStatusCurrentOutData(doc, pathPrefix + "Developer.Status.System.CurrentOutState.1.", ba_SystemState, blk => blk._CurrentOutStatus[0]);
            AddSystemStatusCurrentOutData(doc, pathPrefix + "Developer.Status.System.CurrentOutState.2.", ba_SystemState, blk => blk._CurrentOutStatus[1]);

            for(int blockNr = 1; blockNr <= 5; ++blockNr)
            {
                var path = pathPrefixSubMenu + "DigitalInStatus." + blockNr + ".";
                // Paths are numbered from 1, while the selector indexes the array from 0. So
                // "DigitalInStatus.1." reads _DigitalInStatus[0] and "DigitalInStatus.5." reads
                // _DigitalInStatus[4]. The same offset holds in every loop below.
                AddSystemStatusDigitalInData(doc, path, ba_SystemState, blk => blk._DigitalInStatus[blockNr - 1]);
            }

            for (int blockNr = 1; blockNr <= 6; ++blockNr)
            {
                var path = pathPrefixSubMenu + "DigitalOutStatus." + blockNr + ".";
                AddSystemStatusDigitalOutData(doc, path, ba_SystemState, blk => blk._DigitalOutStatus[blockNr - 1]);
            }

            for (int blockNr = 1; blockNr <= 20; ++blockNr)
            {
                var path = pathPrefixSubMenu + "Logic." + blockNr + ".";
                AddSystemStatusLogicData(doc, path, ba_SystemState, blk => blk._LogicStatus[blockNr - 1]);
            }

            for (int blockNr = 1; blockNr <= 4; ++blockNr)
            {
                // Unlike the other loops, display status writes its ".DS" key here directly
                // instead of going through a helper.
                string p = pathPrefixSubMenu + "DisplayStatus." + blockNr + ".DS";
                doc.SetElement(p,
                    BlockDataSourceHelper.CreateBlockDataSource<SystemStatusExt, ushort>(ba_SystemState, blk => blk._DisplayStatus[blockNr - 1]));
            }

            for (int blockNr = 1; blockNr <= 20; ++blockNr)
            {
                var path = pathPrefixSubMenu + "FunctionStatus." + blockNr + ".";
                AddSystemStatusFunctionData(doc, path, ba_SystemState, blk => blk._FunctionStatus[blockNr - 1]);
            }

            for (int blockNr = 1; blockNr <= 40; ++blockNr)
            {
                var path = pathPrefixSubMenu + "MonitoringStatus." + blockNr + ".";
                AddSystemStatusMonitorData(doc, path, ba_SystemState, blk => blk._MonitoringStatus[blockNr - 1]);
            }

            for (int blockNr = 1; blockNr <= 8; ++blockNr)
            {
                var path = pathPrefixSubMenu + "ConverterStatus." + blockNr + ".";
                AddConverterStatusData(doc, path, ba_SystemState, blk => blk._ConverterStatus[blockNr - 1]);
            }

            for (int blockNr = 1; blockNr <= 2; ++blockNr)
            {
                var path = pathPrefixSubMenu + "DeltaValueDetectStatus." + blockNr + ".";
                AddDeltaValueDetectData(doc, path, ba_SystemState, blk => blk._DeltaValueDetectStatus[blockNr - 1]);
            }

            // Flags are added under the submenu prefix rather than the bare pathPrefix.
            AddSystemStatusFlags(doc, pathPrefixSubMenu);
        }

        /// <summary>
        /// The generic arguments of CreateBlockDataSource are inferred from the expression type,
        /// here SystemStatusExt and ushort. One "Raw.DS" entry is written under the given prefix.
        /// </summary>
        private static void AddDeltaValueDetectData(BsonDocument doc, String pathPrefix, BlockAddress ba_SystemState, Expression<Func<SystemStatusExt, ushort>> deltaValueBlockExp)
        {
            doc.SetElement(pathPrefix + "Raw.DS", BlockDataSourceHelper.CreateBlockDataSource(ba_SystemState, deltaValueBlockExp));
        }

        /// <summary>
        /// This has the same shape as the delta-value helper: a single "Raw.DS" entry under the
        /// prefix, using the caller's selector unchanged.
        /// </summary>
        private static void AddConverterStatusData(BsonDocument doc, String pathPrefix, BlockAddress ba_SystemState, Expression<Func<SystemStatusExt, ushort>> converterBlockExp)
        {
            doc.SetElement(pathPrefix + "Raw.DS", BlockDataSourceHelper.CreateBlockDataSource(ba_SystemState, converterBlockExp));
        }

        public static void AddTimeData(BsonDocument doc, String pathPrefix = "")
        {
            BlockAddress timeBlockAddress = new BlockAddress(71, 1);
            // Both addresses share the first value 71 and differ only in the second, one for each
            // numbered TimeData entry below.
            BlockAddress timeBlockAddress2 = new BlockAddress(71, 2);

            doc.SetElement(pathPrefix + "Developer.Status.TimeData.1.DS", BlockDataSourceHelper.CreateTimeDataBlockDataSource(timeBlockAddress, 2068));
            // Each time-data source is paired with an "OA" entry set to true under the same
            // numbered path.
            doc.SetElement(pathPrefix + "Developer.Status.TimeData.1.OA", true);

            doc.SetElement(pathPrefix + "Developer.Status.TimeData.2.DS", BlockDataSourceHelper.CreateTimeDataBlockDataSource(timeBlockAddress2, 2068));
            doc.SetElement(pathPrefix + "Developer.Status.TimeData.2.OA", true);
        }
    }
}
