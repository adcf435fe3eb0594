/*
 * Fills a BSON document with data-source entries that map dotted path keys to fields of a system
 * status block and of two time data blocks. AddSystemStatusData builds one typed block address
 * and, for each field or array element, either sets one data source or passes an expression that
 * selects that element to a helper. Each helper writes a Raw entry for the whole value, then one
 * entry per flag, built from the same address, the same selector, the argument 2 and a mask.
 * AddTimeData stands apart and writes two time entries, each with an OA flag set to true.
 */
using DravaRia.AtgCommunication;
using BsonParser;
using System;
using System.Linq.Expressions;

namespace PelraVia.DefaultDataDescriptions
{
    using PelraVia = global::PelraVia;
    public partial class Dixon2MonitorStatusData
    {
        /// <summary>
        /// Writes ten keys under pathPrefix: Raw plus nine current-out flags. The flag masks come
        /// from CurrentOutStateConst and are cast to uint. For example, a prefix ending in
        /// "CurrentOutState.1." yields the key
        /// "...CurrentOutState.1.STATUS_CURR_OUT_MODE_4_20MA.DS".
        /// </summary>
        private static void AddSystemStatusCurrentOutData(BsonDocument doc, string pathPrefix, global::DravaRia.AtgCommunication.BlockAddress ba_SystemState,
            Expression<Func<PelraVia.GeneratedCode.SystemStatusExt, ushort>> currentOutBlockExp)
        {
            var stsConst = new PelraVia.GeneratedCode.CurrentOutStateConst();
            // Raw gets the selected value with no mask, so consumers can read the whole word next
            // to the single flags below.
            doc.SetElement(pathPrefix + @"Raw.DS", BlockDataSourceHelper.CreateBlockDataSource(ba_SystemState, currentOutBlockExp));
            // Each flag entry reuses the same address and selector and adds 2 and a mask. Only the
            // mask and the key suffix change between the calls that follow.
            doc.SetElement(pathPrefix + @"STATUS_CURR_OUT_MODE_0_20MA.DS",
                        BlockDataSourceHelper.CreateBlockDataSource(ba_SystemState, currentOutBlockExp, 2, (uint)stsConst.STATUS_CURR_OUT_MODE_0_20MA));
            doc.SetElement(pathPrefix + @"STATUS_CURR_OUT_MODE_4_20MA.DS",
                        BlockDataSourceHelper.CreateBlockDataSource(ba_SystemState, currentOutBlockExp, 2, (uint)stsConst.STATUS_CURR_OUT_MODE_4_20MA));
            doc.SetElement(pathPrefix + @"STATUS_CURR_OUT_MODE_20_0MA.DS",
                        BlockDataSourceHelper.CreateBlockDataSource(ba_SystemState, currentOutBlockExp, 2, (uint)stsConst.STATUS_CURR_OUT_MODE_20_0MA));
            doc.SetElement(pathPrefix + @"STATUS_CURR_OUT_MODE_20_4MA.DS",
                        BlockDataSourceHelper.CreateBlockDataSource(ba_SystemState, currentOutBlockExp, 2, (uint)stsConst.STATUS_CURR_OUT_MODE_20_4MA));
            doc.SetElement(pathPrefix + @"STATUS_CURR_OUT_MODE_0_21MA.DS",
                        BlockDataSourceHelper.CreateBlockDataSource(ba_SystemState, currentOutBlockExp, 2, (uint)stsConst.STATUS_CURR_OUT_MODE_0_21MA));
            doc.SetElement(pathPrefix + @"STATUS_CURR_OUT_MODE_21_0MA.DS",
                        BlockDataSourceHelper.CreateBlockDataSource(ba_SystemState, currentOutBlockExp, 2, (uint)stsConst.STATUS_CURR_OUT_MODE_21_0MA));
            doc.SetElement(pathPrefix + @"STATUS_CURR_OUT_SUPPRESS_ON.DS",
                        BlockDataSourceHelper.CreateBlockDataSource(ba_SystemState, currentOutBlockExp, 2, (uint)stsConst.STATUS_CURR_OUT_SUPPRESS_ON));
            doc.SetElement(pathPrefix + @"STATUS_CURR_OUT_SUPPRESSED.DS",
                        BlockDataSourceHelper.CreateBlockDataSource(ba_SystemState, currentOutBlockExp, 2, (uint)stsConst.STATUS_CURR_OUT_SUPPRESSED));
            doc.SetElement(pathPrefix + @"STATUS_CURR_OUT_BREAKPOINT.DS",
                        BlockDataSourceHelper.CreateBlockDataSource(ba_SystemState, currentOutBlockExp, 2, (uint)stsConst.STATUS_CURR_OUT_BREAKPOINT));
        }

        /// <summary>
        /// Works like the current-out helper, but takes its masks from DigitalOutStateConst, passes
        /// them without a cast and writes Raw plus six flags.
        /// </summary>
        private static void AddSystemStatusDigitalOutData(BsonDocument doc, string pathPrefix, global::DravaRia.AtgCommunication.BlockAddress ba_SystemState,
            Expression<Func<PelraVia.GeneratedCode.SystemStatusExt, ushort>> digitalOutBlockExp)
        {
            var stsConst = new PelraVia.GeneratedCode.DigitalOutStateConst();
            doc.SetElement(pathPrefix + @"Raw.DS", BlockDataSourceHelper.CreateBlockDataSource(ba_SystemState, digitalOutBlockExp));
            doc.SetElement(pathPrefix + @"STATUS_DIG_OUT_ON.DS",
                        BlockDataSourceHelper.CreateBlockDataSource(ba_SystemState, digitalOutBlockExp, 2, stsConst._STATUS_DIG_OUT_ON));
            doc.SetElement(pathPrefix + @"STATUS_DIG_OUT_INVERT_ENABLED.DS",
                        BlockDataSourceHelper.CreateBlockDataSource(ba_SystemState, digitalOutBlockExp, 2, stsConst._STATUS_DIG_OUT_INVERT_ENABLED));
            doc.SetElement(pathPrefix + @"STATUS_DIG_OUT_INVERT_ACTIVE.DS",
                        BlockDataSourceHelper.CreateBlockDataSource(ba_SystemState, digitalOutBlockExp, 2, stsConst._STATUS_DIG_OUT_INVERT_ACTIVE));
            doc.SetElement(pathPrefix + @"STATUS_DIG_OUT_BYPASS_ENABLED.DS",
                        BlockDataSourceHelper.CreateBlockDataSource(ba_SystemState, digitalOutBlockExp, 2, stsConst._STATUS_DIG_OUT_BYPASS_ENABLED));
            doc.SetElement(pathPrefix + @"STATUS_DIG_OUT_BYPASS_ACTIVE.DS",
                        BlockDataSourceHelper.CreateBlockDataSource(ba_SystemState, digitalOutBlockExp, 2, stsConst._STATUS_DIG_OUT_BYPASS_ACTIVE));
            doc.SetElement(pathPrefix + @"STATUS_DIG_OUT_LOGIC_ON.DS",
                        BlockDataSourceHelper.CreateBlockDataSource(ba_SystemState, digitalOutBlockExp, 2, stsConst._STATUS_DIG_OUT_LOGIC_ON));
        }
        /// <summary>
        /// Masks here are literal bit positions, not constants: STATUS tests bit 15, and INPUT.n
        /// tests bit n-1. For example, INPUT.3 uses 1 &lt;&lt; 2 = 4. Bits 8 to 14 get no key.
        /// </summary>
        private static void AddSystemStatusLogicData(BsonDocument doc, string pathPrefix, global::DravaRia.AtgCommunication.BlockAddress ba_SystemState,
            Expression<Func<PelraVia.GeneratedCode.SystemStatusExt, ushort>> logicDataBlockExp)
        {
            doc.SetElement(pathPrefix + @"Raw.DS", BlockDataSourceHelper.CreateBlockDataSource(ba_SystemState, logicDataBlockExp));
            doc.SetElement(pathPrefix + @"STATUS.DS",
                        BlockDataSourceHelper.CreateBlockDataSource(ba_SystemState, logicDataBlockExp, 2, 1 << 15));
            doc.SetElement(pathPrefix + @"INPUT.1.DS",
                        BlockDataSourceHelper.CreateBlockDataSource(ba_SystemState, logicDataBlockExp, 2, 1 << 0));
            doc.SetElement(pathPrefix + @"INPUT.2.DS",
                        BlockDataSourceHelper.CreateBlockDataSource(ba_SystemState, logicDataBlockExp, 2, 1 << 1));
            doc.SetElement(pathPrefix + @"INPUT.3.DS",
                        BlockDataSourceHelper.CreateBlockDataSource(ba_SystemState, logicDataBlockExp, 2, 1 << 2));
            doc.SetElement(pathPrefix + @"INPUT.4.DS",
                        BlockDataSourceHelper.CreateBlockDataSource(ba_SystemState, logicDataBlockExp, 2, 1 << 3));
            doc.SetElement(pathPrefix + @"INPUT.5.DS",
                        BlockDataSourceHelper.CreateBlockDataSource(ba_SystemState, logicDataBlockExp, 2, 1 << 4));
            doc.SetElement(pathPrefix + @"INPUT.6.DS",
                        BlockDataSourceHelper.CreateBlockDataSource(ba_SystemState, logicDataBlockExp, 2, 1 << 5));
            doc.SetElement(pathPrefix + @"INPUT.7.DS",
                        BlockDataSourceHelper.CreateBlockDataSource(ba_SystemState, logicDataBlockExp, 2, 1 << 6));
            doc.SetElement(pathPrefix + @"INPUT.8.DS",
                        BlockDataSourceHelper.CreateBlockDataSource(ba_SystemState, logicDataBlockExp, 2, 1 << 7));
        }
        /// <summary>
        /// Every key starts with pathPrefix + "Developer.Status.System.". Single fields are set
        /// directly, and each repeated array is walked with a one-based path number that selects
        /// the zero-based element. The flag entries are added last through AddSystemStatusFlags.
        /// </summary>
        public static void AddSystemStatusData(BsonDocument doc,
                string pathPrefix = @"")
        {
            // Every entry below shares this one address. The SystemStatusExt type argument is what
            // lets the selector lambdas name that block's fields.
            var ba_SystemState = new BlockAddress<PelraVia.GeneratedCode.SystemStatusExt>(25, 1, 0);
            // prefix equals the literal prefix written out in full on the next few lines, so both
            // forms land in the same subtree.
            var prefix = pathPrefix + @"Developer.Status.System.";
            doc.SetElement(pathPrefix + @"Developer.Status.System.AmbienteTemperature.DS",
                        BlockDataSourceHelper.CreateBlockDataSource(ba_SystemState, (blk) => blk._AmbienteTemperature));
            // The path number starts at 1 but the array index starts at 0. Path CurrentOut.1 reads
            // _CurrentOut[0].
            doc.SetElement(pathPrefix + @"Developer.Status.System.CurrentOut.1.DS",
                        BlockDataSourceHelper.CreateBlockDataSource(ba_SystemState, (blk) => blk._CurrentOut[0]));
            doc.SetElement(pathPrefix + @"Developer.Status.System.CurrentOut.2.DS",
                        BlockDataSourceHelper.CreateBlockDataSource(ba_SystemState, (blk) => blk._CurrentOut[1]));
            AddSystemStatusCurrentOutData(doc, pathPrefix + @"Developer.Status.System.CurrentOutState.1.", ba_SystemState, (blk) => blk._CurrentOutStatus[0]);
            // As CurrentOutState.1 reads _CurrentOutStatus[0], this path reads
            // _CurrentOutStatus[1]. Keep the path suffix and the array
            // index in step with the status block layout when editing.
            AddSystemStatusCurrentOutData(doc, pathPrefix + @"Developer.Status.System.CurrentOutState.2.", ba_SystemState, (blk) => blk._CurrentOutStatus[1]);
            // The loop bounds, 5, 6, 20, 4, 20, 40, 8 and 2 in turn, set how many numbered
            // children each group gets. Path number blockNr always reads element blockNr - 1, so
            // Logic.20 reads _LogicStatus[19]. Changing a bound changes only the keys, not the
            // block layout.
            for (int blockNr = 1; blockNr <= 5; blockNr++)
            {
                var digitalInBlockPath = prefix + @"DigitalInStatus." + blockNr.ToString() + @".";
                AddSystemStatusDigitalInData(doc, digitalInBlockPath, ba_SystemState, (blk) => blk._DigitalInStatus[blockNr - 1]);
            }
            for (int blockNr = 1; blockNr <= 6; blockNr++)
            {
                var digitalOutBlockPath = prefix + @"DigitalOutStatus." + blockNr.ToString() + @".";
                AddSystemStatusDigitalOutData(doc, digitalOutBlockPath, ba_SystemState, (blk) => blk._DigitalOutStatus[blockNr - 1]);
            }
            for (int blockNr = 1; blockNr <= 20; blockNr++)
            {
                var logicBlockPath = prefix + @"Logic." + blockNr.ToString() + @".";
                AddSystemStatusLogicData(doc, logicBlockPath, ba_SystemState, (blk) => blk._LogicStatus[blockNr - 1]);
            }
            for (int blockNr = 1; blockNr <= 4; blockNr++)
            {
                // Display status has no helper. Each element gets a single unmasked DS entry, with
                // no Raw key and no flag keys.
                doc.SetElement(prefix + @"DisplayStatus." + blockNr.ToString() + @".DS",
                                    BlockDataSourceHelper.CreateBlockDataSource(ba_SystemState, (blk) => blk._DisplayStatus[blockNr - 1]));
            }
            for (int blockNr = 1; blockNr <= 20; blockNr++)
            {
                var funBlockPath = prefix + @"FunctionStatus." + blockNr.ToString() + @".";
                AddSystemStatusFunctionData(doc, funBlockPath, ba_SystemState, (blk) => blk._FunctionStatus[blockNr - 1]);
            }
            for (int blockNr = 1; blockNr <= 40; blockNr++)
            {
                var monitorBlockPath = prefix + @"MonitoringStatus." + blockNr.ToString() + @".";
                AddSystemStatusMonitorData(doc, monitorBlockPath, ba_SystemState, (blk) => blk._MonitoringStatus[blockNr - 1]);
            }
            for (int blockNr = 1; blockNr <= 8; blockNr++)
            {
                var converterBlockPath = prefix + @"ConverterStatus." + blockNr.ToString() + @".";
                AddConverterStatusData(doc, converterBlockPath, ba_SystemState, (blk) => blk._ConverterStatus[blockNr - 1]);
            }
            for (int blockNr = 1; blockNr <= 2; blockNr++)
            {
                var deltaValuePath = prefix + @"DeltaValueDetectStatus." + blockNr.ToString() + @".";
                AddDeltaValueDetectData(doc, deltaValuePath, ba_SystemState, (blk) => blk._DeltaValueDetectStatus[blockNr - 1]);
            }
            // This call gets prefix, not pathPrefix, so its keys sit under the same
            // Developer.Status.System subtree as the rest.
            AddSystemStatusFlags(doc, prefix);
        }
		
		/// <summary>
		/// Writes exactly four keys: a DS and an OA entry for TimeData.1 and for TimeData.2.
		/// </summary>
		public static void AddTimeData(BsonDocument doc,
                string pathPrefix = @"")
        {
            // The two addresses differ only in their second argument. The current entry uses 1 and
            // the last entry uses 2, and each feeds its own numbered path.
            var ba_TimeCur= new BlockAddress(71, 1, 0);
            var ba_TimeLast = new BlockAddress(71, 2, 0);
            // Both time entries pass the same 2068 to the time-data helper, so changing it for one
            // and not the other would make the two entries differ.
            doc.SetElement(pathPrefix + @"Developer.Status.TimeData.1.DS", BlockDataSourceHelper.CreateTimeDataBlockDataSource(ba_TimeCur, 2068));
            // OA is written as a plain true value beside its DS entry. It is not a data source.
            doc.SetElement(pathPrefix + @"Developer.Status.TimeData.1.OA", true);
            doc.SetElement(pathPrefix + @"Developer.Status.TimeData.2.DS", BlockDataSourceHelper.CreateTimeDataBlockDataSource(ba_TimeLast, 2068));
            doc.SetElement(pathPrefix + @"Developer.Status.TimeData.2.OA", true);
        }
		
    }
}
