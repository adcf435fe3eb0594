/*
 * Fills a BSON document with data-source entries, each stored under a dotted path ending in ".DS"
 * and built by BlockDataSourceHelper.CreateBlockDataSource from a block address and a lambda that
 * picks one field of a typed status block. Each public method covers one group: distance status
 * for two channels, combined distance status, combined vibration status, two speed channels, and
 * eight temperature/process blocks handed to setTempProcStatusDataHelper. The optional pathPrefix
 * is put in front of every key exactly as given, so any separator it needs must already be part of
 * it. The methods share no state and may be called in any order or combination on the same
 * document.
 */
using DravaRia.AtgCommunication;
using PelraVia.GeneratedCode;
using BsonParser;

namespace PelraVia.DefaultDataDescriptions
{
    /// <summary>
    /// Class to prefill data with data sources with default parameters related to the Dixon6
    /// Status.
    /// </summary>
    public static partial class Dixon6MonitorStatusData
    {
        /// <summary>
        /// Method to add data sources for the DistStat channels 1 and 2.
        /// </summary>
        /// <param name="bsonDoc">Container to add the data sources to.</param>
        /// <param name="pathPrefix">Path prefix for the data sources (path/path/..).</param>
        public static void AddStatusDataDistStatCh1AndCh2(BsonDocument bsonDoc, string pathPrefix = "")
        {
            // The loop runs exactly twice, and i serves both as the second BlockAddress argument
            // and as the channel number in the key path, so the two always match; for i = 2 the
            // address is (0x31, 2, 0) and the prefix becomes "Developer.Status.DistStatChannel2.".
            for (int i = 1; i <= 2; i++)
            {
                // This is the only method here that uses the three-argument BlockAddress form,
                // with 0 as the last argument; the other groups pass two arguments.
                BlockAddress adr = new BlockAddress(0x31, (byte)i, 0);
                // With the default empty pathPrefix the first key written is
                // "Developer.Status.DistStatChannel1.CurrTime.DS"; a prefix "A." would give
                // "A.Developer.Status.DistStatChannel1.CurrTime.DS".
                string      path = pathPrefix + "Developer.Status.DistStatChannel" + i + ".";

                // The second type argument must match the type of the field the lambda returns:
                // int for _CurrTime here, float for the displacement and frequency fields below.
                bsonDoc.SetElement(path + "CurrTime.DS", 
                                   BlockDataSourceHelper.CreateBlockDataSource<StatusDataStaticExt, int>(adr, blk => blk._CurrTime));

                bsonDoc.SetElement(path + "Displacement.DS", 
                                   BlockDataSourceHelper.CreateBlockDataSource<StatusDataStaticExt, float>(adr, blk => blk._Displacement));

                // The key text and the field name differ here (DisplacementMin reads _DispMin,
                // DisplacementMax reads _DispMax); consumers look values up by key, so a rename
                // must keep the key string unchanged.
                bsonDoc.SetElement(path + "DisplacementMin.DS", 
                                   BlockDataSourceHelper.CreateBlockDataSource<StatusDataStaticExt, float>(adr, blk => blk._DispMin));

                bsonDoc.SetElement(path + "DisplacementMax.DS", 
                                   BlockDataSourceHelper.CreateBlockDataSource<StatusDataStaticExt, float>(adr, blk => blk._DispMax));

                bsonDoc.SetElement(path + "Peak2Peak.DS", 
                                   BlockDataSourceHelper.CreateBlockDataSource<StatusDataStaticExt, float>(adr, blk => blk._Peak2Peak));

                bsonDoc.SetElement(path + "Zero2Peak.DS", 
                                   BlockDataSourceHelper.CreateBlockDataSource<StatusDataStaticExt, float>(adr, blk => blk._Zero2Peak));

                bsonDoc.SetElement(path + "TachoFrequency.DS", 
                                   BlockDataSourceHelper.CreateBlockDataSource<StatusDataStaticExt, float>(adr, blk => blk._TachoFrequency));

                // RestartTime is read as uint, unlike the int CurrTime of the same block.
                bsonDoc.SetElement(path + "RestartTime.DS", 
                                   BlockDataSourceHelper.CreateBlockDataSource<StatusDataStaticExt, uint>(adr, blk => blk._RestartTime));

                bsonDoc.SetElement(path + "VoltageDC.DS", 
                                   BlockDataSourceHelper.CreateBlockDataSource<StatusDataStaticExt, float>(adr, blk => blk._VoltageDC));
            }
        }

        /// <summary>
        /// Adds four entries for one combined distance-status block at address (0x27, 1), read as
        /// StatusDataCombStatic, under "Developer.Status.ChannelCombDistStat.".
        /// </summary>
        public static void AddStatusDataCombDistStatCh(BsonDocument doc, string pathPrefix = "")
        {
            BlockAddress adr  = new BlockAddress(0x27, 1);
            string       path = pathPrefix + "Developer.Status.ChannelCombDistStat.";
            
            // Unlike the per-channel version, the field names of StatusDataCombStatic match the
            // key names, for example _DisplacementMin for "DisplacementMin.DS".
            doc.SetElement(path + "CurrTime.DS", 
                           BlockDataSourceHelper.CreateBlockDataSource<StatusDataCombStatic, int>(adr, blk => blk._CurrTime));

            doc.SetElement(path + "Displacement.DS", 
                           BlockDataSourceHelper.CreateBlockDataSource<StatusDataCombStatic, float>(adr, blk => blk._Displacement));

            doc.SetElement(path + "DisplacementMin.DS", 
                           BlockDataSourceHelper.CreateBlockDataSource<StatusDataCombStatic, float>(adr, blk => blk._DisplacementMin));

            doc.SetElement(path + "DisplacementMax.DS", 
                           BlockDataSourceHelper.CreateBlockDataSource<StatusDataCombStatic, float>(adr, blk => blk._DisplacementMax));
            
        }

        /// <summary>
        /// Adds seven entries for the combined vibration block at address (0x21, 1), read as
        /// StatusDataCombVibExt, under "Developer.Status.ChannelComb.".
        /// </summary>
        public static void AddStatusDataCombCh(BsonDocument doc, string pathPrefix = "")
        {
            BlockAddress adr  = new BlockAddress(0x21, 1);
            string       path = pathPrefix + "Developer.Status.ChannelComb.";

            doc.SetElement(path + "CurrTime.DS",
                           BlockDataSourceHelper.CreateBlockDataSource<StatusDataCombVibExt, int>(adr, blk => blk._CurrTime));
            doc.SetElement(path + "Peak2PeakAbsMax.DS", 
                           BlockDataSourceHelper.CreateBlockDataSource<StatusDataCombVibExt, float>(adr, blk => blk._Peak2PeakAbsMax));
            doc.SetElement(path + "Peak2PeakSqrtMax.DS", 
                           BlockDataSourceHelper.CreateBlockDataSource<StatusDataCombVibExt, float>(adr, blk => blk._Peak2PeakSqrtMax));
            // The key "SZeroPeakVectMax.DS" reads _Zero2PeakVectMax; the key string, not the field
            // name, is what readers of the document see.
            doc.SetElement(path + "SZeroPeakVectMax.DS", 
                           BlockDataSourceHelper.CreateBlockDataSource<StatusDataCombVibExt, float>(adr, blk => blk._Zero2PeakVectMax));
            doc.SetElement(path + "Zero2PeakAdd.DS", 
                           BlockDataSourceHelper.CreateBlockDataSource<StatusDataCombVibExt, float>(adr, blk => blk._Zero2PeakAdd));
            // "PeakPeakAdd.DS" reads _Peak2PeakAdd, while the neighbouring "Zero2PeakAdd.DS" keeps
            // the field spelling.
            doc.SetElement(path + "PeakPeakAdd.DS", 
                           BlockDataSourceHelper.CreateBlockDataSource<StatusDataCombVibExt, float>(adr, blk => blk._Peak2PeakAdd));
            doc.SetElement(path + "RMSAdd.DS", 
                           BlockDataSourceHelper.CreateBlockDataSource<StatusDataCombVibExt, float>(adr, blk => blk._RMSAdd));
        }

        /// <summary>
        /// Adds the same seventeen StatusDataSpeedExt fields for two speed channels, written out
        /// twice rather than looped: channel 1 at (0x20, 1) under "SpeedChannel1." and channel 2 at
        /// (0x20, 2) under "SpeedChannel2.".
        /// </summary>
        public static void AddSpeedStatusDataCh1AndCh2(BsonDocument doc, string pathPrefix = "")
        {
            BlockAddress  adr  = new BlockAddress(0x20, 1);
            string        path = pathPrefix + "Developer.Status.SpeedChannel1.";

            #region Channel1

            // Signed int is used for Acceleration, Speed, SpeedDiff, the speed limits and the
            // DeltaRPM trigger values; the flag-like fields below are byte and the sensor and
            // trigger levels are short.
            doc.SetElement(path + "Acceleration.DS", 
                           BlockDataSourceHelper.CreateBlockDataSource<StatusDataSpeedExt, int>(adr, blk => blk._Acceleration));

            doc.SetElement(path + "CurrentTeeth.DS", 
                           BlockDataSourceHelper.CreateBlockDataSource<StatusDataSpeedExt, ushort>(adr, blk => blk._CurrentTeeth));

            // Several keys reverse the field wording: SpeedDiff reads _DiffSpeed, SpeedMin reads
            // _MinSpeed, SpeedMax reads _MaxSpeed.
            doc.SetElement(path + "SpeedDiff.DS", 
                           BlockDataSourceHelper.CreateBlockDataSource<StatusDataSpeedExt, int>(adr, blk => blk._DiffSpeed));

            doc.SetElement(path + "GapWarning.DS", 
                           BlockDataSourceHelper.CreateBlockDataSource<StatusDataSpeedExt, byte>(adr, blk => blk._GapWarning));

            doc.SetElement(path + "SpeedMin.DS", 
                           BlockDataSourceHelper.CreateBlockDataSource<StatusDataSpeedExt, int>(adr, blk => blk._MinSpeed));

            doc.SetElement(path + "SpeedMax.DS", 
                           BlockDataSourceHelper.CreateBlockDataSource<StatusDataSpeedExt, int>(adr, blk => blk._MaxSpeed));

            doc.SetElement(path + "RotDirection.DS", 
                           BlockDataSourceHelper.CreateBlockDataSource<StatusDataSpeedExt, byte>(adr, blk => blk._RotDirection));

            doc.SetElement(path + "SensMax.DS", 
                           BlockDataSourceHelper.CreateBlockDataSource<StatusDataSpeedExt, short>(adr, blk => blk._SensMax));

            doc.SetElement(path + "SensMin.DS", 
                           BlockDataSourceHelper.CreateBlockDataSource<StatusDataSpeedExt, short>(adr, blk => blk._SensMin));

            doc.SetElement(path + "SensorError.DS", 
                           BlockDataSourceHelper.CreateBlockDataSource<StatusDataSpeedExt, byte>(adr, blk => blk._SensorError));

            doc.SetElement(path + "Speed.DS", 
                           BlockDataSourceHelper.CreateBlockDataSource<StatusDataSpeedExt, int>(adr, blk => blk._Speed));

            doc.SetElement(path + "Standstill.DS", 
                           BlockDataSourceHelper.CreateBlockDataSource<StatusDataSpeedExt, byte>(adr, blk => blk._Standstill));

            doc.SetElement(path + "TriggerLevelMax.DS", 
                           BlockDataSourceHelper.CreateBlockDataSource<StatusDataSpeedExt, short>(adr, blk => blk._TriggerLevelMax));

            doc.SetElement(path + "TriggerLevelMin.DS", 
                           BlockDataSourceHelper.CreateBlockDataSource<StatusDataSpeedExt, short>(adr, blk => blk._TriggerLevelMin));

            // Overflow and CurrentTeeth are the only ushort fields in this group.
            doc.SetElement(path + "Overflow.DS", 
                           BlockDataSourceHelper.CreateBlockDataSource<StatusDataSpeedExt, ushort>(adr, blk => blk._Overflow));

            doc.SetElement(path + "DeltaRPMTriggerMax.DS", 
                           BlockDataSourceHelper.CreateBlockDataSource<StatusDataSpeedExt, int>(adr, blk => blk._DeltaRPMTriggerMax));

            doc.SetElement(path + "DeltaRPMTriggerMin.DS", 
                           BlockDataSourceHelper.CreateBlockDataSource<StatusDataSpeedExt, int>(adr, blk => blk._DeltaRPMTriggerMin));

            #endregion

            #region Channel2

            // Both path and adr must be reassigned before the channel 2 block; if only path
            // changed, channel 2 keys would read the channel 1 block, and if only adr changed,
            // channel 2 would overwrite the channel 1 keys. Earlier calls already received the
            // previous address as an argument, and the lambdas capture only blk, so the
            // reassignment does not affect entries already set.
            path = pathPrefix + "Developer.Status.SpeedChannel2.";
            adr = new BlockAddress(0x20, 2);

            // This list must be kept in step with the channel 1 list above, entry for entry, or
            // the two channels will expose different key sets.
            doc.SetElement(path + "Acceleration.DS",
                           BlockDataSourceHelper.CreateBlockDataSource<StatusDataSpeedExt, int>(adr, blk => blk._Acceleration));

            doc.SetElement(path + "CurrentTeeth.DS",
                           BlockDataSourceHelper.CreateBlockDataSource<StatusDataSpeedExt, ushort>(adr, blk => blk._CurrentTeeth));

            doc.SetElement(path + "SpeedDiff.DS",
                           BlockDataSourceHelper.CreateBlockDataSource<StatusDataSpeedExt, int>(adr, blk => blk._DiffSpeed));

            doc.SetElement(path + "GapWarning.DS",
                           BlockDataSourceHelper.CreateBlockDataSource<StatusDataSpeedExt, byte>(adr, blk => blk._GapWarning));

            doc.SetElement(path + "SpeedMin.DS",
                           BlockDataSourceHelper.CreateBlockDataSource<StatusDataSpeedExt, int>(adr, blk => blk._MinSpeed));

            doc.SetElement(path + "SpeedMax.DS",
                           BlockDataSourceHelper.CreateBlockDataSource<StatusDataSpeedExt, int>(adr, blk => blk._MaxSpeed));

            doc.SetElement(path + "RotDirection.DS",
                           BlockDataSourceHelper.CreateBlockDataSource<StatusDataSpeedExt, byte>(adr, blk => blk._RotDirection));

            doc.SetElement(path + "SensMax.DS",
                           BlockDataSourceHelper.CreateBlockDataSource<StatusDataSpeedExt, short>(adr, blk => blk._SensMax));

            doc.SetElement(path + "SensMin.DS",
                           BlockDataSourceHelper.CreateBlockDataSource<StatusDataSpeedExt, short>(adr, blk => blk._SensMin));

            doc.SetElement(path + "SensorError.DS",
                           BlockDataSourceHelper.CreateBlockDataSource<StatusDataSpeedExt, byte>(adr, blk => blk._SensorError));

            doc.SetElement(path + "Speed.DS",
                           BlockDataSourceHelper.CreateBlockDataSource<StatusDataSpeedExt, int>(adr, blk => blk._Speed));

            doc.SetElement(path + "Standstill.DS",
                           BlockDataSourceHelper.CreateBlockDataSource<StatusDataSpeedExt, byte>(adr, blk => blk._Standstill));

            doc.SetElement(path + "TriggerLevelMax.DS",
                           BlockDataSourceHelper.CreateBlockDataSource<StatusDataSpeedExt, short>(adr, blk => blk._TriggerLevelMax));

            doc.SetElement(path + "TriggerLevelMin.DS",
                           BlockDataSourceHelper.CreateBlockDataSource<StatusDataSpeedExt, short>(adr, blk => blk._TriggerLevelMin));

            doc.SetElement(path + "Overflow.DS",
                           BlockDataSourceHelper.CreateBlockDataSource<StatusDataSpeedExt, ushort>(adr, blk => blk._Overflow));

            doc.SetElement(path + "DeltaRPMTriggerMax.DS",
                           BlockDataSourceHelper.CreateBlockDataSource<StatusDataSpeedExt, int>(adr, blk => blk._DeltaRPMTriggerMax));

            doc.SetElement(path + "DeltaRPMTriggerMin.DS",
                           BlockDataSourceHelper.CreateBlockDataSource<StatusDataSpeedExt, int>(adr, blk => blk._DeltaRPMTriggerMin));

            #endregion
        }

        /// <summary>
        /// Adds temperature/process status entries for blocks 1 through 8 by calling
        /// setTempProcStatusDataHelper once per block with the same document and prefix.
        /// </summary>
        public static void AddTempProcStatusData(BsonDocument doc, string pathPrefix = "")
        {
            // A byte counter is enough here because the bound is 8; the loop makes exactly eight
            // calls, with block values 1 to 8 and never 0.
            for (byte block = 1; block <= 8; block++)
            {
                // The block number and pathPrefix are passed through unchanged, so the helper
                // decides both the addresses and the key names for each block.
                setTempProcStatusDataHelper(doc, block, pathPrefix);
            }
        }
    }
}
