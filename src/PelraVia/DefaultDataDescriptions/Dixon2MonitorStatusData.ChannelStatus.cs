/*
 * Fills a caller-supplied BSON document with data sources that read status values out of numbered
 * device blocks, each stored under a dotted key built from pathPrefix plus a "Developer.Status..."
 * path ending in ".DS". Every method follows the same pattern: build a BlockAddress, then for each
 * field call BlockDataSourceHelper.CreateBlockDataSource with a block type, a value type, the
 * address and a lambda that picks one field from the block, and store the result with SetElement.
 * The methods keep no state of their own and only write into the document they are given. None of
 * the explicitly written keys repeats across the shown methods, and pathPrefix lets the whole set
 * be rooted under another path.
 */
using DravaRia.AtgCommunication;
using PelraVia.GeneratedCode;
using BsonParser;

namespace PelraVia.DefaultDataDescriptions
{
    public partial class Dixon2MonitorStatusData
    {
        /// <summary>
        /// Registers nine sources for each of two channels, eighteen in all, all read from
        /// StatusDataStaticExt blocks; the two channels differ only in the address and the key
        /// segment.
        /// </summary>
        public static void AddStatusDataDistStatCh1AndCh2(BsonDocument bsonDoc, string pathPrefix = "")
        {
            // The loop counter is used twice: as the middle BlockAddress argument and as the digit
            // in the key, so channel 1 maps to "DistStatChannel1" at (49, 1, 0) and channel 2 to
            // "DistStatChannel2" at (49, 2, 0).
            for (int i = 1; i <= 2; i++)
            {
                // A fresh address is built on each pass, so the sources created for channel 1 keep
                // their own address object and are not affected by channel 2's; the cast to byte
                // is exact for the values 1 and 2.
                BlockAddress blockAddr = new BlockAddress(49, (byte)i, 0);
                // With pathPrefix "Dev1." and i = 2, this gives
                // "Dev1.Developer.Status.DistStatChannel2." and the first key below becomes
                // "Dev1.Developer.Status.DistStatChannel2.CurrTime.DS"; with the default empty
                // prefix, keys start directly at "Developer".
                string parameterBase = pathPrefix + "Developer.Status.DistStatChannel" + i + ".";

                // The second type argument sets the value type of each source: int here, float for
                // the measurements, and uint for RestartTime further down.
                bsonDoc.SetElement(parameterBase + "CurrTime.DS", BlockDataSourceHelper.CreateBlockDataSource<StatusDataStaticExt, int>(blockAddr, blk => blk._CurrTime));
                bsonDoc.SetElement(parameterBase + "Displacement.DS", BlockDataSourceHelper.CreateBlockDataSource<StatusDataStaticExt, float>(blockAddr, blk => blk._Displacement));
                bsonDoc.SetElement(parameterBase + "DisplacementMin.DS", BlockDataSourceHelper.CreateBlockDataSource<StatusDataStaticExt, float>(blockAddr, blk => blk._DispMin));
                bsonDoc.SetElement(parameterBase + "DisplacementMax.DS", BlockDataSourceHelper.CreateBlockDataSource<StatusDataStaticExt, float>(blockAddr, blk => blk._DispMax));
                bsonDoc.SetElement(parameterBase + "Peak2Peak.DS", BlockDataSourceHelper.CreateBlockDataSource<StatusDataStaticExt, float>(blockAddr, blk => blk._Peak2Peak));
                bsonDoc.SetElement(parameterBase + "Zero2Peak.DS", BlockDataSourceHelper.CreateBlockDataSource<StatusDataStaticExt, float>(blockAddr, blk => blk._Zero2Peak));
                bsonDoc.SetElement(parameterBase + "TachoFrequency.DS", BlockDataSourceHelper.CreateBlockDataSource<StatusDataStaticExt, float>(blockAddr, blk => blk._TachoFrequency));
                // RestartTime is the only unsigned field in this group, so its source is typed
                // uint rather than int or float.
                bsonDoc.SetElement(parameterBase + "RestartTime.DS", BlockDataSourceHelper.CreateBlockDataSource<StatusDataStaticExt, uint>(blockAddr, blk => blk._RestartTime));
                bsonDoc.SetElement(parameterBase + "VoltageDC.DS", BlockDataSourceHelper.CreateBlockDataSource<StatusDataStaticExt, float>(blockAddr, blk => blk._VoltageDC));
            }
        }

        /// <summary>
        /// Registers four sources for a single combined channel from a StatusDataCombStatic block;
        /// there is no per-channel loop, so every key sits under "ChannelCombDistStat".
        /// </summary>
        public static void AddStatusDataCombDistStatCh(BsonDocument doc, string pathPrefix = "")
        {
            // Only one block is read here, with 1 as its middle address argument; unlike the
            // distance-channel loop, this value does not change.
            BlockAddress blockAddr = new BlockAddress(
                39,
                1,
                0);

            // The key says "Displacement" while the min and max keys below read _DisplacementMin
            // and _DisplacementMax; these field names differ from the _DispMin and _DispMax used
            // on StatusDataStaticExt.
            doc.SetElement(pathPrefix + "Developer.Status.ChannelCombDistStat.CurrTime.DS",
                BlockDataSourceHelper.CreateBlockDataSource<StatusDataCombStatic, int>(blockAddr, blk => blk._CurrTime));

            doc.SetElement(pathPrefix + "Developer.Status.ChannelCombDistStat.Displacement.DS",
                BlockDataSourceHelper.CreateBlockDataSource<StatusDataCombStatic, float>(blockAddr, blk => blk._Displacement));

            doc.SetElement(pathPrefix + "Developer.Status.ChannelCombDistStat.DisplacementMin.DS",
                BlockDataSourceHelper.CreateBlockDataSource<StatusDataCombStatic, float>(blockAddr, blk => blk._DisplacementMin));

            doc.SetElement(pathPrefix + "Developer.Status.ChannelCombDistStat.DisplacementMax.DS",
                BlockDataSourceHelper.CreateBlockDataSource<StatusDataCombStatic, float>(blockAddr, blk => blk._DisplacementMax));
        }

        /// <summary>
        /// Registers seven float or int sources for the combined vibration channel from one
        /// StatusDataCombVibExt block at (33, 1, 0).
        /// </summary>
        public static void AddStatusDataCombCh(BsonDocument doc, string pathPrefix = "")
        {
            BlockAddress blockAddr = new BlockAddress(
                33,
                1,
                0);

            // CurrTime is the only int source here; the other six are float.
            doc.SetElement(pathPrefix + "Developer.Status.ChannelComb.CurrTime.DS",
                BlockDataSourceHelper.CreateBlockDataSource<StatusDataCombVibExt, int>(blockAddr, blk => blk._CurrTime));

            doc.SetElement(pathPrefix + "Developer.Status.ChannelComb.Peak2PeakAbsMax.DS",
                BlockDataSourceHelper.CreateBlockDataSource<StatusDataCombVibExt, float>(blockAddr, blk => blk._Peak2PeakAbsMax));

            doc.SetElement(pathPrefix + "Developer.Status.ChannelComb.Peak2PeakSqrtMax.DS",
                BlockDataSourceHelper.CreateBlockDataSource<StatusDataCombVibExt, float>(blockAddr, blk => blk._Peak2PeakSqrtMax));

            // The key segment "SZeroPeakVectMax" does not match the field name _Zero2PeakVectMax,
            // so anything that looks this value up must use the key text exactly as written here.
            doc.SetElement(pathPrefix + "Developer.Status.ChannelComb.SZeroPeakVectMax.DS",
                BlockDataSourceHelper.CreateBlockDataSource<StatusDataCombVibExt, float>(blockAddr, blk => blk._Zero2PeakVectMax));
            doc.SetElement(pathPrefix + "Developer.Status.ChannelComb.Zero2PeakAdd.DS",
                BlockDataSourceHelper.CreateBlockDataSource<StatusDataCombVibExt, float>(blockAddr, blk => blk._Zero2PeakAdd));
            // Here too the key says "PeakPeakAdd" while the field is _Peak2PeakAdd; the key, not
            // the field name, is what ends up in the document.
            doc.SetElement(pathPrefix + "Developer.Status.ChannelComb.PeakPeakAdd.DS",
                BlockDataSourceHelper.CreateBlockDataSource<StatusDataCombVibExt, float>(blockAddr, blk => blk._Peak2PeakAdd));
            doc.SetElement(pathPrefix + "Developer.Status.ChannelComb.RMSAdd.DS",
                BlockDataSourceHelper.CreateBlockDataSource<StatusDataCombVibExt, float>(blockAddr, blk => blk._RMSAdd));
        }         

        /// <summary>
        /// Registers the same sixteen StatusDataSpeedExt fields twice, once for "SpeedChannel1" and
        /// once for "SpeedChannel2", giving thirty-two entries; the two halves differ only in the
        /// address and the key segment.
        /// </summary>
        public static void AddSpeedStatusDataCh1AndCh2(BsonDocument doc, string pathPrefix = "")
        {
            // Channel 1 reads block (32, 1, 0); the same local is reassigned for channel 2 further
            // down.
            BlockAddress blockAddr = new BlockAddress(
                32,
                1,
                0);

            // Within each channel, the value types follow the field types: int for speeds,
            // acceleration and delta-RPM triggers; ushort for CurrentTeeth and Overflow; short for
            // sensor and trigger levels; and byte for GapWarning, RotDirection, SensorError and
            // Standstill.
            doc.SetElement(pathPrefix + "Developer.Status.SpeedChannel1.Acceleration.DS",
                BlockDataSourceHelper.CreateBlockDataSource<StatusDataSpeedExt, int>(blockAddr, blk => blk._Acceleration));

            doc.SetElement(pathPrefix + "Developer.Status.SpeedChannel1.CurrentTeeth.DS",
                BlockDataSourceHelper.CreateBlockDataSource<StatusDataSpeedExt, ushort>(blockAddr, blk => blk._CurrentTeeth));

            doc.SetElement(pathPrefix + "Developer.Status.SpeedChannel1.SpeedDiff.DS",
                BlockDataSourceHelper.CreateBlockDataSource<StatusDataSpeedExt, int>(blockAddr, blk => blk._DiffSpeed));

            doc.SetElement(pathPrefix + "Developer.Status.SpeedChannel1.GapWarning.DS",
                BlockDataSourceHelper.CreateBlockDataSource<StatusDataSpeedExt, byte>(blockAddr, blk => blk._GapWarning));

            doc.SetElement(pathPrefix + "Developer.Status.SpeedChannel1.SpeedMin.DS",
                BlockDataSourceHelper.CreateBlockDataSource<StatusDataSpeedExt, int>(blockAddr, blk => blk._MinSpeed));

            doc.SetElement(pathPrefix + "Developer.Status.SpeedChannel1.SpeedMax.DS",
                BlockDataSourceHelper.CreateBlockDataSource<StatusDataSpeedExt, int>(blockAddr, blk => blk._MaxSpeed));

            doc.SetElement(pathPrefix + "Developer.Status.SpeedChannel1.RotDirection.DS",
                BlockDataSourceHelper.CreateBlockDataSource<StatusDataSpeedExt, byte>(blockAddr, blk => blk._RotDirection));

            doc.SetElement(pathPrefix + "Developer.Status.SpeedChannel1.SensMax.DS",
                BlockDataSourceHelper.CreateBlockDataSource<StatusDataSpeedExt, short>(blockAddr, blk => blk._SensMax));

            doc.SetElement(pathPrefix + "Developer.Status.SpeedChannel1.SensMin.DS",
                BlockDataSourceHelper.CreateBlockDataSource<StatusDataSpeedExt, short>(blockAddr, blk => blk._SensMin));

            doc.SetElement(pathPrefix + "Developer.Status.SpeedChannel1.SensorError.DS",
                BlockDataSourceHelper.CreateBlockDataSource<StatusDataSpeedExt, byte>(blockAddr, blk => blk._SensorError));

            doc.SetElement(pathPrefix + "Developer.Status.SpeedChannel1.Speed.DS",
                BlockDataSourceHelper.CreateBlockDataSource<StatusDataSpeedExt, int>(blockAddr, blk => blk._Speed));

            doc.SetElement(pathPrefix + "Developer.Status.SpeedChannel1.Standstill.DS",
                BlockDataSourceHelper.CreateBlockDataSource<StatusDataSpeedExt, byte>(blockAddr, blk => blk._Standstill));

            doc.SetElement(pathPrefix + "Developer.Status.SpeedChannel1.TriggerLevelMax.DS",
                BlockDataSourceHelper.CreateBlockDataSource<StatusDataSpeedExt, short>(blockAddr, blk => blk._TriggerLevelMax));

            doc.SetElement(pathPrefix + "Developer.Status.SpeedChannel1.TriggerLevelMin.DS",
                BlockDataSourceHelper.CreateBlockDataSource<StatusDataSpeedExt, short>(blockAddr, blk => blk._TriggerLevelMin));

            doc.SetElement(pathPrefix + "Developer.Status.SpeedChannel1.Overflow.DS",
                BlockDataSourceHelper.CreateBlockDataSource<StatusDataSpeedExt, ushort>(blockAddr, blk => blk._Overflow));

            doc.SetElement(pathPrefix + "Developer.Status.SpeedChannel1.DeltaRPMTriggerMax.DS",
                BlockDataSourceHelper.CreateBlockDataSource<StatusDataSpeedExt, int>(blockAddr, blk => blk._DeltaRPMTriggerMax));

            doc.SetElement(pathPrefix + "Developer.Status.SpeedChannel1.DeltaRPMTriggerMin.DS",
                BlockDataSourceHelper.CreateBlockDataSource<StatusDataSpeedExt, int>(blockAddr, blk => blk._DeltaRPMTriggerMin));

            // Reassigning the local swaps in a new address object without changing the one already
            // passed to the channel 1 sources, so those sources still point at (32, 1, 0) while
            // every call below uses (32, 2, 0).
            blockAddr = new BlockAddress(
                32,
                2,
                0);

            // This block mirrors the channel 1 calls in the same order; adding or changing a field
            // for one channel needs the same edit here, or the two channels will expose different
            // key sets.
            doc.SetElement(pathPrefix + "Developer.Status.SpeedChannel2.Acceleration.DS",
                BlockDataSourceHelper.CreateBlockDataSource<StatusDataSpeedExt, int>(blockAddr, blk => blk._Acceleration));

            doc.SetElement(pathPrefix + "Developer.Status.SpeedChannel2.CurrentTeeth.DS",
                BlockDataSourceHelper.CreateBlockDataSource<StatusDataSpeedExt, ushort>(blockAddr, blk => blk._CurrentTeeth));

            doc.SetElement(pathPrefix + "Developer.Status.SpeedChannel2.SpeedDiff.DS",
                BlockDataSourceHelper.CreateBlockDataSource<StatusDataSpeedExt, int>(blockAddr, blk => blk._DiffSpeed));

            doc.SetElement(pathPrefix + "Developer.Status.SpeedChannel2.GapWarning.DS",
                BlockDataSourceHelper.CreateBlockDataSource<StatusDataSpeedExt, byte>(blockAddr, blk => blk._GapWarning));

            doc.SetElement(pathPrefix + "Developer.Status.SpeedChannel2.SpeedMin.DS",
                BlockDataSourceHelper.CreateBlockDataSource<StatusDataSpeedExt, int>(blockAddr, blk => blk._MinSpeed));

            doc.SetElement(pathPrefix + "Developer.Status.SpeedChannel2.SpeedMax.DS",
                BlockDataSourceHelper.CreateBlockDataSource<StatusDataSpeedExt, int>(blockAddr, blk => blk._MaxSpeed));

            doc.SetElement(pathPrefix + "Developer.Status.SpeedChannel2.RotDirection.DS",
                BlockDataSourceHelper.CreateBlockDataSource<StatusDataSpeedExt, byte>(blockAddr, blk => blk._RotDirection));

            doc.SetElement(pathPrefix + "Developer.Status.SpeedChannel2.SensMax.DS",
                BlockDataSourceHelper.CreateBlockDataSource<StatusDataSpeedExt, short>(blockAddr, blk => blk._SensMax));

            doc.SetElement(pathPrefix + "Developer.Status.SpeedChannel2.SensMin.DS",
                BlockDataSourceHelper.CreateBlockDataSource<StatusDataSpeedExt, short>(blockAddr, blk => blk._SensMin));

            doc.SetElement(pathPrefix + "Developer.Status.SpeedChannel2.SensorError.DS",
                BlockDataSourceHelper.CreateBlockDataSource<StatusDataSpeedExt, byte>(blockAddr, blk => blk._SensorError));

            doc.SetElement(pathPrefix + "Developer.Status.SpeedChannel2.Speed.DS",
                BlockDataSourceHelper.CreateBlockDataSource<StatusDataSpeedExt, int>(blockAddr, blk => blk._Speed));

            doc.SetElement(pathPrefix + "Developer.Status.SpeedChannel2.Standstill.DS",
                BlockDataSourceHelper.CreateBlockDataSource<StatusDataSpeedExt, byte>(blockAddr, blk => blk._Standstill));

            doc.SetElement(pathPrefix + "Developer.Status.SpeedChannel2.TriggerLevelMax.DS",
                BlockDataSourceHelper.CreateBlockDataSource<StatusDataSpeedExt, short>(blockAddr, blk => blk._TriggerLevelMax));

            doc.SetElement(pathPrefix + "Developer.Status.SpeedChannel2.TriggerLevelMin.DS",
                BlockDataSourceHelper.CreateBlockDataSource<StatusDataSpeedExt, short>(blockAddr, blk => blk._TriggerLevelMin));

            doc.SetElement(pathPrefix + "Developer.Status.SpeedChannel2.Overflow.DS",
                BlockDataSourceHelper.CreateBlockDataSource<StatusDataSpeedExt, ushort>(blockAddr, blk => blk._Overflow));

            doc.SetElement(pathPrefix + "Developer.Status.SpeedChannel2.DeltaRPMTriggerMax.DS",
                BlockDataSourceHelper.CreateBlockDataSource<StatusDataSpeedExt, int>(blockAddr, blk => blk._DeltaRPMTriggerMax));

            doc.SetElement(pathPrefix + "Developer.Status.SpeedChannel2.DeltaRPMTriggerMin.DS",
                BlockDataSourceHelper.CreateBlockDataSource<StatusDataSpeedExt, int>(blockAddr, blk => blk._DeltaRPMTriggerMin));


        }

        /// <summary>
        /// Adds temperature and process status entries for indices 1 through 8 by handing each
        /// index, together with the document and prefix, to setTempProcStatusDataHelper.
        /// </summary>
        public static void AddTempProcStatusData(BsonDocument doc, string pathPrefix = "")
        {
            // A byte counter works for this range: it stops when i becomes 9, well below 255, so
            // it cannot wrap around.
            for (byte i = 1; i <= 8; i++)
            {
                // The helper takes the index before the prefix, which is the reverse of this
                // method's parameter order; it is called once per index with the same document and
                // prefix.
                setTempProcStatusDataHelper(doc, i, pathPrefix);
            }
        }

    }
}
