/*
 * Registers data-source entries in a BsonDocument, each keyed by a dotted path ending in ".DS" and
 * created by BlockDataSourceHelper from a block address plus a lambda that picks one field of a
 * generated block type. AddTempProcSystemStatusData maps the system status block, read with the
 * SystemStatusExt layout: some fields are set directly, and the repeated status groups go through
 * per-group helpers defined elsewhere in the partial class. setTempProcStatusDataHelper does the
 * same for one channel of StatusDataTempProc. An optional pathPrefix is put in front of every key,
 * so the same tree can be placed under different roots.
 */
using System;
using DravaRia.AtgCommunication;
using PelraVia.GeneratedCode;
using BsonParser;

namespace PelraVia.DefaultDataDescriptions
{
    /// <summary>
    /// G1 data with development status data.
    /// </summary>
    public partial class Dixon2MonitorStatusData
    {
        /// <summary>
        /// Adds sixteen entries under
        /// "&lt;pathPrefix&gt;Developer.Status.TempProc&lt;channelNo&gt;.", one per field of
        /// StatusDataTempProc. The first is the uint current time, followed by Min, current and Max
        /// triples of voltage, current, resistor, temperature and process values as Single. For
        /// channelNo 2 and an empty prefix, the first key is
        /// "Developer.Status.TempProc2.CurrTime.DS".
        /// </summary>
        private static void setTempProcStatusDataHelper(BsonDocument doc, byte channelNo, string pathPrefix)
        {
            // The channel number is both the middle part of the block address and the number in
            // the key, so each channel's entries read their own block.
            BlockAddress blockAddress = new BlockAddress(36, channelNo, 0);
            // Concatenating the byte channelNo writes it as decimal digits, so channel 3 gives
            // "TempProc3".
            doc.SetElement(pathPrefix + "Developer.Status.TempProc" + channelNo + ".CurrTime.DS",
                BlockDataSourceHelper.CreateBlockDataSource<StatusDataTempProc, uint>(blockAddress, blk => blk._CurrTime));
            doc.SetElement(pathPrefix + "Developer.Status.TempProc" + channelNo + ".MinVoltageValue.DS",
                BlockDataSourceHelper.CreateBlockDataSource<StatusDataTempProc, Single>(blockAddress, blk => blk._MinVoltageValue));
            doc.SetElement(pathPrefix + "Developer.Status.TempProc" + channelNo + ".VoltageValue.DS",
                BlockDataSourceHelper.CreateBlockDataSource<StatusDataTempProc, Single>(blockAddress, blk => blk._VoltageValue));
            doc.SetElement(pathPrefix + "Developer.Status.TempProc" + channelNo + ".MaxVoltageValue.DS",
                BlockDataSourceHelper.CreateBlockDataSource<StatusDataTempProc, Single>(blockAddress, blk => blk._MaxVoltageValue));
            doc.SetElement(pathPrefix + "Developer.Status.TempProc" + channelNo + ".MinCurrentValue.DS",
                BlockDataSourceHelper.CreateBlockDataSource<StatusDataTempProc, Single>(blockAddress, blk => blk._MinCurrentValue));
            doc.SetElement(pathPrefix + "Developer.Status.TempProc" + channelNo + ".CurrentValue.DS",
                BlockDataSourceHelper.CreateBlockDataSource<StatusDataTempProc, Single>(blockAddress, blk => blk._CurrentValue));
            doc.SetElement(pathPrefix + "Developer.Status.TempProc" + channelNo + ".MaxCurrentValue.DS",
                BlockDataSourceHelper.CreateBlockDataSource<StatusDataTempProc, Single>(blockAddress, blk => blk._MaxCurrentValue));
            doc.SetElement(pathPrefix + "Developer.Status.TempProc" + channelNo + ".MinResistorValue.DS",
                BlockDataSourceHelper.CreateBlockDataSource<StatusDataTempProc, Single>(blockAddress, blk => blk._MinResistorValue));
            doc.SetElement(pathPrefix + "Developer.Status.TempProc" + channelNo + ".ResistorValue.DS",
                BlockDataSourceHelper.CreateBlockDataSource<StatusDataTempProc, Single>(blockAddress, blk => blk._ResistorValue));
            doc.SetElement(pathPrefix + "Developer.Status.TempProc" + channelNo + ".MaxResistorValue.DS",
                BlockDataSourceHelper.CreateBlockDataSource<StatusDataTempProc, Single>(blockAddress, blk => blk._MaxResistorValue));
            doc.SetElement(pathPrefix + "Developer.Status.TempProc" + channelNo + ".MinTemperatureValue.DS",
                BlockDataSourceHelper.CreateBlockDataSource<StatusDataTempProc, Single>(blockAddress, blk => blk._MinTemperatureValue));
            doc.SetElement(pathPrefix + "Developer.Status.TempProc" + channelNo + ".TemperatureValue.DS",
                BlockDataSourceHelper.CreateBlockDataSource<StatusDataTempProc, Single>(blockAddress, blk => blk._TemperatureValue));
            doc.SetElement(pathPrefix + "Developer.Status.TempProc" + channelNo + ".MaxTemperatureValue.DS",
                BlockDataSourceHelper.CreateBlockDataSource<StatusDataTempProc, Single>(blockAddress, blk => blk._MaxTemperatureValue));
            doc.SetElement(pathPrefix + "Developer.Status.TempProc" + channelNo + ".MinProcessValue.DS",
                BlockDataSourceHelper.CreateBlockDataSource<StatusDataTempProc, Single>(blockAddress, blk => blk._MinProcessValue));
            doc.SetElement(pathPrefix + "Developer.Status.TempProc" + channelNo + ".ProcessValue.DS",
                BlockDataSourceHelper.CreateBlockDataSource<StatusDataTempProc, Single>(blockAddress, blk => blk._ProcessValue));
            // All sixteen entries share the blockAddress built at the top, so changing the address
            // there moves every field of the channel together.
            doc.SetElement(pathPrefix + "Developer.Status.TempProc" + channelNo + ".MaxProcessValue.DS",
                BlockDataSourceHelper.CreateBlockDataSource<StatusDataTempProc, Single>(blockAddress, blk => blk._MaxProcessValue));
        }

        /// <summary>
        /// Add the Development status Data for the System.
        /// </summary>
        /// <param name="doc"></param>
        /// <param name="pathPrefix"></param>
        public static void AddTempProcSystemStatusData(BsonDocument doc, string pathPrefix = "")
        {
            // Every entry this method adds, including those made by the group helpers, reads from
            // this one block address with SystemStatusExt as its layout.
            BlockAddress blockAddress = new BlockAddress(25, 1, 0);
            // This prefix already contains pathPrefix. Paths built from rootPath must not add pathPrefix
            // again, or the prefix would appear twice.
            var rootPath = pathPrefix + "Developer.Status.System.";

            // This literal path equals rootPath + "AmbienteTemperature.DS". Keep it consistent with rootPath if
            // the base path changes.
            doc.SetElement(pathPrefix + "Developer.Status.System.AmbienteTemperature.DS",
                BlockDataSourceHelper.CreateBlockDataSource<SystemStatusExt, float>(blockAddress, x => x._AmbienteTemperature));

            // Key numbers are 1-based while array indices are 0-based, so CurrentOut.1 reads
            // _CurrentOut[0] and CurrentOut.4 reads _CurrentOut[3].
            doc.SetElement(pathPrefix + "Developer.Status.System.CurrentOut.1.DS",
                BlockDataSourceHelper.CreateBlockDataSource<SystemStatusExt, UInt16>(blockAddress, x => x._CurrentOut[0]));

            doc.SetElement(pathPrefix + "Developer.Status.System.CurrentOut.2.DS",
                BlockDataSourceHelper.CreateBlockDataSource<SystemStatusExt, UInt16>(blockAddress, x => x._CurrentOut[1]));

            doc.SetElement(pathPrefix + "Developer.Status.System.CurrentOut.3.DS",
                BlockDataSourceHelper.CreateBlockDataSource<SystemStatusExt, UInt16>(blockAddress, x => x._CurrentOut[2]));

            doc.SetElement(pathPrefix + "Developer.Status.System.CurrentOut.4.DS",
                BlockDataSourceHelper.CreateBlockDataSource<SystemStatusExt, UInt16>(blockAddress, x => x._CurrentOut[3]));


            // Each prefix ends with a dot, so the helper can add its own member names below
            // CurrentOutState.N. The lambda hands it the element of _CurrentOutStatus for that
            // output.
            AddSystemStatusCurrentOutData(doc, pathPrefix + "Developer.Status.System.CurrentOutState.1.", blockAddress,
                x => x._CurrentOutStatus[0]);

            AddSystemStatusCurrentOutData(doc, pathPrefix + "Developer.Status.System.CurrentOutState.2.", blockAddress,
                x => x._CurrentOutStatus[1]);

            AddSystemStatusCurrentOutData(doc, pathPrefix + "Developer.Status.System.CurrentOutState.3.", blockAddress,
                x => x._CurrentOutStatus[2]);

            AddSystemStatusCurrentOutData(doc, pathPrefix + "Developer.Status.System.CurrentOutState.4.", blockAddress,
                x => x._CurrentOutStatus[3]);


            // The loops below write 1-based group numbers into the keys: 2 digital input groups, 6
            // digital output groups, 5 display values, 20 logic groups, 6 function groups and 40
            // monitoring groups.
            for (int blockNr = 1; blockNr <= 2; blockNr++)
            {
                // rootPath already carries pathPrefix and ends with a dot, so with an empty prefix
                // the first key here is "Developer.Status.System.DigitalInStatus.1.".
                var path = rootPath + "DigitalInStatus." + blockNr + ".";
                AddSystemStatusDigitalInData(doc, path, blockAddress, x => x._DigitalInStatus[blockNr - 1]);
            }

            for (int blockNr = 1; blockNr <= 6; blockNr++)
            {
                var path = rootPath + "DigitalOutStatus." + blockNr + ".";
                AddSystemStatusDigitalOutData(doc, path, blockAddress, x => x._DigitalOutStatus[blockNr - 1]);
            }

            for (int blockNr = 1; blockNr <= 5; blockNr++)
            {
                // Display status is a single UInt16 value per number, so, unlike the other loops,
                // the key ends in ".DS" and the entry is set directly instead of through a helper.
                var path = rootPath + "DisplayStatus." + blockNr + ".DS";
                doc.SetElement(path, BlockDataSourceHelper.CreateBlockDataSource<SystemStatusExt, UInt16>(blockAddress, x => x._DisplayStatus[blockNr - 1]));
            }

            for (int blockNr = 1; blockNr <= 20; blockNr++)
            {
                var path = rootPath + "Logic." + blockNr + ".";
                // The key segment here is "Logic" while the field read is _LogicStatus, so the
                // paths run from "Logic.1." to "Logic.20.".
                AddSystemStatusLogicData(doc, path, blockAddress, x => x._LogicStatus[blockNr - 1]);
            }

            for (int blockNr = 1; blockNr <= 6; blockNr++)
            {
                var path = rootPath + "FunctionStatus." + blockNr + ".";
                AddSystemStatusFunctionData(doc, path, blockAddress, x => x._FunctionStatus[blockNr - 1]);
            }

            for (int blockNr = 1; blockNr <= 40; blockNr++)
            {
                var path = rootPath + "MonitoringStatus." + blockNr + ".";
                // Monitoring groups produce keys "MonitoringStatus.1." through
                // "MonitoringStatus.40.". After this loop, the flags are added directly under
                // rootPath.
                AddSystemStatusMonitorData(doc, path, blockAddress, x => x._MonitoringStatus[blockNr - 1]);
            }

            // Flags
            AddSystemStatusFlags(doc, rootPath);
        }
    }
}
