/*
 * Builds a tree of named data sources in a BsonDocument for the device's status values, with
 * dotted keys ending in ".DS". Each source comes from BlockDataSourceHelper.CreateBlockDataSource,
 * given a BlockAddress and a lambda that picks one field from a typed status block. The
 * per-channel helper covers the fields of one StatusDataTempProc block.
 * AddTempProcSystemStatusData fills the SystemStatusExt subtree under "Developer.Status.System.".
 * It writes some leaf keys itself and passes dot-terminated prefixes, the same address and element
 * selectors to the class's other AddSystemStatus methods.
 */
using DravaRia.AtgCommunication;
using PelraVia.GeneratedCode;
using System;
using BsonParser;

namespace PelraVia.DefaultDataDescriptions
{
    /// <summary>
    /// Hilfsklasse zum erzeugen dataSource-Bäumen für TempProcBlock-Statuswerten
    /// </summary>
    public partial class Zalmevan2MonitorStatusData
    {
        /// <summary>
        /// Writes sixteen entries for one channel. With an empty pathPrefix and channelNo 3, the
        /// first key is "Developer.Status.TempProc3.CurrTime.DS". The channel number goes into both
        /// the key and the block address, so each channel gets its own subtree bound to its own
        /// block.
        /// </summary>
        private static void setTempProcStatusDataHelper(BsonDocument doc, byte channelNo, string pathPrefix)
        {
            // All entries below share this one address and differ only in the field their selector
            // reads from the StatusDataTempProc block.
            var blockAddress = new BlockAddress(36, channelNo, 0);

            // CurrTime is the only field read as uint; the rest are float. The second type
            // argument has to match the selected field's type for the lambda to compile.
            doc.SetElement(pathPrefix + "Developer.Status.TempProc" + channelNo + ".CurrTime.DS",
                BlockDataSourceHelper.CreateBlockDataSource<StatusDataTempProc, uint>(blockAddress, blk => blk._CurrTime));

            // The remaining fifteen keys form Min/current/Max triples for voltage, current,
            // resistor, temperature and process value. Each key name repeats the field name
            // without its leading underscore.
            doc.SetElement(pathPrefix + "Developer.Status.TempProc" + channelNo + ".MinVoltageValue.DS",
                BlockDataSourceHelper.CreateBlockDataSource<StatusDataTempProc, float>(blockAddress, blk => blk._MinVoltageValue));

            doc.SetElement(pathPrefix + "Developer.Status.TempProc" + channelNo + ".VoltageValue.DS",
                BlockDataSourceHelper.CreateBlockDataSource<StatusDataTempProc, float>(blockAddress, blk => blk._VoltageValue));

            doc.SetElement(pathPrefix + "Developer.Status.TempProc" + channelNo + ".MaxVoltageValue.DS",
                BlockDataSourceHelper.CreateBlockDataSource<StatusDataTempProc, float>(blockAddress, blk => blk._MaxVoltageValue));

            doc.SetElement(pathPrefix + "Developer.Status.TempProc" + channelNo + ".MinCurrentValue.DS",
                BlockDataSourceHelper.CreateBlockDataSource<StatusDataTempProc, float>(blockAddress, blk => blk._MinCurrentValue));

            doc.SetElement(pathPrefix + "Developer.Status.TempProc" + channelNo + ".CurrentValue.DS",
                BlockDataSourceHelper.CreateBlockDataSource<StatusDataTempProc, float>(blockAddress, blk => blk._CurrentValue));

            doc.SetElement(pathPrefix + "Developer.Status.TempProc" + channelNo + ".MaxCurrentValue.DS",
                BlockDataSourceHelper.CreateBlockDataSource<StatusDataTempProc, float>(blockAddress, blk => blk._MaxCurrentValue));

            doc.SetElement(pathPrefix + "Developer.Status.TempProc" + channelNo + ".MinResistorValue.DS",
                BlockDataSourceHelper.CreateBlockDataSource<StatusDataTempProc, float>(blockAddress, blk => blk._MinResistorValue));

            doc.SetElement(pathPrefix + "Developer.Status.TempProc" + channelNo + ".ResistorValue.DS",
                BlockDataSourceHelper.CreateBlockDataSource<StatusDataTempProc, float>(blockAddress, blk => blk._ResistorValue));

            doc.SetElement(pathPrefix + "Developer.Status.TempProc" + channelNo + ".MaxResistorValue.DS",
                BlockDataSourceHelper.CreateBlockDataSource<StatusDataTempProc, float>(blockAddress, blk => blk._MaxResistorValue));

            doc.SetElement(pathPrefix + "Developer.Status.TempProc" + channelNo + ".MinTemperatureValue.DS",
                BlockDataSourceHelper.CreateBlockDataSource<StatusDataTempProc, float>(blockAddress, blk => blk._MinTemperatureValue));

            doc.SetElement(pathPrefix + "Developer.Status.TempProc" + channelNo + ".TemperatureValue.DS",
                BlockDataSourceHelper.CreateBlockDataSource<StatusDataTempProc, float>(blockAddress, blk => blk._TemperatureValue));

            doc.SetElement(pathPrefix + "Developer.Status.TempProc" + channelNo + ".MaxTemperatureValue.DS",
                BlockDataSourceHelper.CreateBlockDataSource<StatusDataTempProc, float>(blockAddress, blk => blk._MaxTemperatureValue));

            doc.SetElement(pathPrefix + "Developer.Status.TempProc" + channelNo + ".MinProcessValue.DS",
                BlockDataSourceHelper.CreateBlockDataSource<StatusDataTempProc, float>(blockAddress, blk => blk._MinProcessValue));

            doc.SetElement(pathPrefix + "Developer.Status.TempProc" + channelNo + ".ProcessValue.DS",
                BlockDataSourceHelper.CreateBlockDataSource<StatusDataTempProc, float>(blockAddress, blk => blk._ProcessValue));

            doc.SetElement(pathPrefix + "Developer.Status.TempProc" + channelNo + ".MaxProcessValue.DS",
                BlockDataSourceHelper.CreateBlockDataSource<StatusDataTempProc, float>(blockAddress, blk => blk._MaxProcessValue));
        }

        /// <summary>
        /// Erzeugt die dataSource-Bäume für das SystemStatus-Modul
        /// </summary>
        /// <param name="doc">Containerdokument für dataSources</param>
        /// <param name="pathPrefix">Pfadprefix (in der Regel nicht benötigt)</param>
        public static void AddTempProcSystemStatusData(BsonDocument doc, string pathPrefix = "")
        {
            // Every entry in this method reads from this single address as a SystemStatusExt
            // block. The nested helper calls receive the same address.
            BlockAddress blockAddress = new BlockAddress(25, 1, 0);

            // rootPath ends in a dot so that appended segments form dotted keys. The statements up
            // to the CurrentOutState calls spell the same prefix out inline, so a change to the
            // root has to be made in both places.
            String rootPath = pathPrefix + "Developer.Status.System.";

            doc.SetElement(pathPrefix + "Developer.Status.System." + "AmbienteTemperature" + ".DS",
                BlockDataSourceHelper.CreateBlockDataSource<SystemStatusExt, float>(blockAddress, blk => blk._AmbienteTemperature));

            // Key numbers start at 1 while array indices start at 0. "CurrentOut.1.DS" reads
            // _CurrentOut[0], and so on up to "CurrentOut.4.DS", which reads index 3.
            doc.SetElement(pathPrefix + "Developer.Status.System." + "CurrentOut" + "." + "1" + ".DS",
                BlockDataSourceHelper.CreateBlockDataSource<SystemStatusExt, UInt16>(blockAddress, blk => blk._CurrentOut[0]));
            doc.SetElement(pathPrefix + "Developer.Status.System." + "CurrentOut" + "." + "2" + ".DS",
                BlockDataSourceHelper.CreateBlockDataSource<SystemStatusExt, UInt16>(blockAddress, blk => blk._CurrentOut[1]));
            doc.SetElement(pathPrefix + "Developer.Status.System." + "CurrentOut" + "." + "3" + ".DS",
                BlockDataSourceHelper.CreateBlockDataSource<SystemStatusExt, UInt16>(blockAddress, blk => blk._CurrentOut[2]));
            doc.SetElement(pathPrefix + "Developer.Status.System." + "CurrentOut" + "." + "4" + ".DS",
                BlockDataSourceHelper.CreateBlockDataSource<SystemStatusExt, UInt16>(blockAddress, blk => blk._CurrentOut[3]));

            // Unlike the CurrentOut lines, this passes a prefix ending in a dot instead of a full
            // ".DS" key, for example "Developer.Status.System.CurrentOutState.1.", together with
            // the selector for one status element.
            AddSystemStatusCurrentOutData(doc, pathPrefix + "Developer.Status.System." + "CurrentOutState" + "." + "1" + ".", blockAddress, blk => blk._CurrentOutStatus[0]);
            AddSystemStatusCurrentOutData(doc, pathPrefix + "Developer.Status.System." + "CurrentOutState" + "." + "2" + ".", blockAddress, blk => blk._CurrentOutStatus[1]);
            AddSystemStatusCurrentOutData(doc, pathPrefix + "Developer.Status.System." + "CurrentOutState" + "." + "3" + ".", blockAddress, blk => blk._CurrentOutStatus[2]);
            AddSystemStatusCurrentOutData(doc, pathPrefix + "Developer.Status.System." + "CurrentOutState" + "." + "4" + ".", blockAddress, blk => blk._CurrentOutStatus[3]);


            // The loops create numbered groups starting at 1: 2 DigitalInStatus, 6
            // DigitalOutStatus, 5 DisplayStatus, 20 Logic, 6 FunctionStatus and 40
            // MonitoringStatus. With blockNr 2, this loop's path is
            // "Developer.Status.System.DigitalInStatus.2.".
            for (int blockNr = 1; blockNr <= 2; blockNr++)
            {
                var path = rootPath + "DigitalInStatus." + blockNr + ".";
                AddSystemStatusDigitalInData(doc, path, blockAddress, blk => blk._DigitalInStatus[blockNr - 1]);
            }

            for (int blockNr = 1; blockNr <= 6; blockNr++)
            {
                var path = rootPath + "DigitalOutStatus." + blockNr + ".";
                AddSystemStatusDigitalOutData(doc, path, blockAddress, blk => blk._DigitalOutStatus[blockNr - 1]);
            }

            for (int blockNr = 1; blockNr <= 5; blockNr++)
            {
                // DisplayStatus entries are written here directly as UInt16 leaf keys ending in
                // ".DS", for example "Developer.Status.System.DisplayStatus.5.DS". The other
                // looped groups are passed to helper methods instead.
                doc.SetElement(rootPath + "DisplayStatus" + "." + blockNr + ".DS",
                    BlockDataSourceHelper.CreateBlockDataSource<SystemStatusExt, UInt16>(
                        blockAddress, blk => blk._DisplayStatus[blockNr - 1]));
            }

            for (int blockNr = 1; blockNr <= 20; blockNr++)
            {
                var path = rootPath + "Logic." + blockNr + ".";
                AddSystemStatusLogicData(doc, path, blockAddress, blk => blk._LogicStatus[blockNr - 1]);
            }

            for (int blockNr = 1; blockNr <= 6; blockNr++)
            {
                var path = rootPath + "FunctionStatus." + blockNr + ".";
                AddSystemStatusFunctionData(doc, path, blockAddress, blk => blk._FunctionStatus[blockNr - 1]);
            }

            // This loop yields the prefixes "MonitoringStatus.1." through "MonitoringStatus.40."
            // under rootPath.
            for (int blockNr = 1; blockNr <= 40; blockNr++)
            {
                var path = rootPath + "MonitoringStatus." + blockNr + ".";
                AddSystemStatusMonitorData(doc, path, blockAddress, blk => blk._MonitoringStatus[blockNr - 1]);
            }

            // The flags are added last, under the same rootPath; unlike the other helpers, this
            // call is given no block address or selector.
            AddSystemStatusFlags(doc, rootPath);
        }
    }
}
