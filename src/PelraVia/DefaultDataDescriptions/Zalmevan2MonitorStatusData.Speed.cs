/*
 * Registers seventeen data sources for each of two speed channels in a BSON document, all reading
 * fields of a StatusDataSpeedExt block. Channel 1 uses block address (32, 1, 0) and paths under
 * "Developer.Status.SpeedChannel1.". Channel 2 repeats the same list with (32, 2, 0) and
 * "SpeedChannel2.". The two lists are written out call by call rather than looped, so they must be
 * kept in step by hand, and the path variable p is reassigned between them.
 */
using DravaRia.AtgCommunication;
using PelraVia.GeneratedCode;
using BsonParser;
using ByteSerializer;
using System;

namespace PelraVia.DefaultDataDescriptions
{
    public partial class Zalmevan2MonitorStatusData
    {
        /// <summary>
        /// The prefix is prepended with no separator; with the default empty string, keys begin
        /// "Developer.Status.SpeedChannel1." and "Developer.Status.SpeedChannel2.".
        /// </summary>
        public static void AddSpeedStatusDataCh1AndCh2(BsonDocument doc, string pathPrefix = "") 
        {
            //SPEED_CH1
            BlockAddress speedAddrCh1 = new BlockAddress(32, 1, 0);

            // STATUS_DATA_SPEED_EXT
            string p = pathPrefix + "Developer.Status.SpeedChannel1.";

            // Each call pairs a key with the speedAddrCh1 address and a lambda selecting one
            // field; the second type argument must match that field's type, here Int32 for
            // _Acceleration.
            doc.SetElement(p + "Acceleration.DS", BlockDataSourceHelper.CreateBlockDataSource
                <GeneratedCode.StatusDataSpeedExt, Int32>(speedAddrCh1, blk => blk._Acceleration));
            // _CurrentTeeth is read as UInt16, unsigned, unlike the Int32 speed values.
            doc.SetElement(p + "CurrentTeeth.DS", BlockDataSourceHelper.CreateBlockDataSource
                <GeneratedCode.StatusDataSpeedExt, UInt16>(speedAddrCh1, blk => blk._CurrentTeeth));
            // Several keys put the words in a different order from the fields: SpeedDiff reads
            // _DiffSpeed, SpeedMin reads _MinSpeed and SpeedMax reads _MaxSpeed, and lookups go by
            // the key.
            doc.SetElement(p + "SpeedDiff.DS", BlockDataSourceHelper.CreateBlockDataSource
                <GeneratedCode.StatusDataSpeedExt, Int32>(speedAddrCh1, blk => blk._DiffSpeed));
            // GapWarning, RotDirection, SensorError and Standstill are single Byte fields.
            doc.SetElement(p + "GapWarning.DS", BlockDataSourceHelper.CreateBlockDataSource
                <GeneratedCode.StatusDataSpeedExt, Byte>(speedAddrCh1, blk => blk._GapWarning));
            doc.SetElement(p + "SpeedMin.DS", BlockDataSourceHelper.CreateBlockDataSource
                <GeneratedCode.StatusDataSpeedExt, Int32>(speedAddrCh1, blk => blk._MinSpeed));
            doc.SetElement(p + "SpeedMax.DS", BlockDataSourceHelper.CreateBlockDataSource
                <GeneratedCode.StatusDataSpeedExt, Int32>(speedAddrCh1, blk => blk._MaxSpeed));
            doc.SetElement(p + "RotDirection.DS", BlockDataSourceHelper.CreateBlockDataSource
                <GeneratedCode.StatusDataSpeedExt, Byte>(speedAddrCh1, blk => blk._RotDirection));
            // SensMax and SensMin are Int16, holding values from -32768 to 32767.
            doc.SetElement(p + "SensMax.DS", BlockDataSourceHelper.CreateBlockDataSource
                <GeneratedCode.StatusDataSpeedExt, Int16>(speedAddrCh1, blk => blk._SensMax));
            doc.SetElement(p + "SensMin.DS", BlockDataSourceHelper.CreateBlockDataSource
                <GeneratedCode.StatusDataSpeedExt, Int16>(speedAddrCh1, blk => blk._SensMin));
            doc.SetElement(p + "SensorError.DS", BlockDataSourceHelper.CreateBlockDataSource
                <GeneratedCode.StatusDataSpeedExt, Byte>(speedAddrCh1, blk => blk._SensorError));
            // Speed itself is Int32, signed, the same type as Acceleration and SpeedDiff.
            doc.SetElement(p + "Speed.DS", BlockDataSourceHelper.CreateBlockDataSource
                <GeneratedCode.StatusDataSpeedExt, Int32>(speedAddrCh1, blk => blk._Speed));
            doc.SetElement(p + "Standstill.DS", BlockDataSourceHelper.CreateBlockDataSource
                <GeneratedCode.StatusDataSpeedExt, Byte>(speedAddrCh1, blk => blk._Standstill));
            // TriggerLevelMax and TriggerLevelMin read Int16 fields, while the DeltaRPMTrigger
            // pair below reads Int32.
            doc.SetElement(p + "TriggerLevelMax.DS", BlockDataSourceHelper.CreateBlockDataSource
                <GeneratedCode.StatusDataSpeedExt, Int16>(speedAddrCh1, blk => blk._TriggerLevelMax));
            doc.SetElement(p + "TriggerLevelMin.DS", BlockDataSourceHelper.CreateBlockDataSource
                <GeneratedCode.StatusDataSpeedExt, Int16>(speedAddrCh1, blk => blk._TriggerLevelMin));
            // Overflow is UInt16, like CurrentTeeth.
            doc.SetElement(p + "Overflow.DS", BlockDataSourceHelper.CreateBlockDataSource
                <GeneratedCode.StatusDataSpeedExt, UInt16>(speedAddrCh1, blk => blk._Overflow));
            // The two DeltaRPMTrigger entries close channel 1's list of seventeen; a new field
            // added here needs a matching call after the channel 2 address.
            doc.SetElement(p + "DeltaRPMTriggerMax.DS", BlockDataSourceHelper.CreateBlockDataSource
                <GeneratedCode.StatusDataSpeedExt, Int32>(speedAddrCh1, blk => blk._DeltaRPMTriggerMax));
            doc.SetElement(p + "DeltaRPMTriggerMin.DS", BlockDataSourceHelper.CreateBlockDataSource
                <GeneratedCode.StatusDataSpeedExt, Int32>(speedAddrCh1, blk => blk._DeltaRPMTriggerMin));






            // SPEED_CH2
            BlockAddress speedAddrCh2 = new BlockAddress(32, 2, 0);

            // STATUS_DATA_SPEED_EXT
            p = pathPrefix + "Developer.Status.SpeedChannel2.";

            // Channel 2's list mirrors channel 1 entry for entry, with speedAddrCh2 in every call;
            // a selector left with speedAddrCh1 would make a channel 2 key read channel 1's block.
            doc.SetElement(p + "Acceleration.DS", BlockDataSourceHelper.CreateBlockDataSource
                <GeneratedCode.StatusDataSpeedExt, Int32>(speedAddrCh2, blk => blk._Acceleration));
            doc.SetElement(p + "CurrentTeeth.DS", BlockDataSourceHelper.CreateBlockDataSource
                <GeneratedCode.StatusDataSpeedExt, UInt16>(speedAddrCh2, blk => blk._CurrentTeeth));
            doc.SetElement(p + "SpeedDiff.DS", BlockDataSourceHelper.CreateBlockDataSource
                <GeneratedCode.StatusDataSpeedExt, Int32>(speedAddrCh2, blk => blk._DiffSpeed));
            doc.SetElement(p + "GapWarning.DS", BlockDataSourceHelper.CreateBlockDataSource
                <GeneratedCode.StatusDataSpeedExt, Byte>(speedAddrCh2, blk => blk._GapWarning));
            doc.SetElement(p + "SpeedMin.DS", BlockDataSourceHelper.CreateBlockDataSource
                <GeneratedCode.StatusDataSpeedExt, Int32>(speedAddrCh2, blk => blk._MinSpeed));
            doc.SetElement(p + "SpeedMax.DS", BlockDataSourceHelper.CreateBlockDataSource
                <GeneratedCode.StatusDataSpeedExt, Int32>(speedAddrCh2, blk => blk._MaxSpeed));
            doc.SetElement(p + "RotDirection.DS", BlockDataSourceHelper.CreateBlockDataSource
                <GeneratedCode.StatusDataSpeedExt, Byte>(speedAddrCh2, blk => blk._RotDirection));
            doc.SetElement(p + "SensMax.DS", BlockDataSourceHelper.CreateBlockDataSource
                <GeneratedCode.StatusDataSpeedExt, Int16>(speedAddrCh2, blk => blk._SensMax));
            doc.SetElement(p + "SensMin.DS", BlockDataSourceHelper.CreateBlockDataSource
                <GeneratedCode.StatusDataSpeedExt, Int16>(speedAddrCh2, blk => blk._SensMin));
            doc.SetElement(p + "SensorError.DS", BlockDataSourceHelper.CreateBlockDataSource
                <GeneratedCode.StatusDataSpeedExt, Byte>(speedAddrCh2, blk => blk._SensorError));
            doc.SetElement(p + "Speed.DS", BlockDataSourceHelper.CreateBlockDataSource
                <GeneratedCode.StatusDataSpeedExt, Int32>(speedAddrCh2, blk => blk._Speed));
            doc.SetElement(p + "Standstill.DS", BlockDataSourceHelper.CreateBlockDataSource
                <GeneratedCode.StatusDataSpeedExt, Byte>(speedAddrCh2, blk => blk._Standstill));
            doc.SetElement(p + "TriggerLevelMax.DS", BlockDataSourceHelper.CreateBlockDataSource
                <GeneratedCode.StatusDataSpeedExt, Int16>(speedAddrCh2, blk => blk._TriggerLevelMax));
            doc.SetElement(p + "TriggerLevelMin.DS", BlockDataSourceHelper.CreateBlockDataSource
                <GeneratedCode.StatusDataSpeedExt, Int16>(speedAddrCh2, blk => blk._TriggerLevelMin));
            doc.SetElement(p + "Overflow.DS", BlockDataSourceHelper.CreateBlockDataSource
                <GeneratedCode.StatusDataSpeedExt, UInt16>(speedAddrCh2, blk => blk._Overflow));
            // The key order on channel 2 matches channel 1's, so comparing the two lists line by
            // line shows any drift between them.
            doc.SetElement(p + "DeltaRPMTriggerMax.DS", BlockDataSourceHelper.CreateBlockDataSource
                <GeneratedCode.StatusDataSpeedExt, Int32>(speedAddrCh2, blk => blk._DeltaRPMTriggerMax));
            doc.SetElement(p + "DeltaRPMTriggerMin.DS", BlockDataSourceHelper.CreateBlockDataSource
                <GeneratedCode.StatusDataSpeedExt, Int32>(speedAddrCh2, blk => blk._DeltaRPMTriggerMin));
        }

      
    }




}
