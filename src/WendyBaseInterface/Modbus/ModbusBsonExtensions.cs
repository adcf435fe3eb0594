/*
 * Flattens a ModbusRange and its mappings into a BSON document under dotted paths built from
 * pathPrefix, such as "prefix.SA" for the range and "prefix.MP.1.A" for the first mapping. Fields
 * holding their default values are left out, so a reader of the document must supply those
 * defaults itself. For example, a mapping with scaling 1, offset 0, not writable, SourceBit -1,
 * TargetType DATA_TYPE_INT8_BIT and DestinationBit 3 produces only A, UID, TT and DB.
 */
using BsonParser;

namespace WendyBaseInterface.Modbus
{
    public static class ModbusBsonExtensions
    {
        private const byte DATA_TYPE_STRING = 2;
        private const byte DATA_TYPE_STRING_REVERSE = 5;
        private const byte DATA_TYPE_INT8_BIT = 8;
        private const byte DATA_TYPE_BOOLEAN = 128;
        private const byte DATA_TYPE_ZEROABLE_BOOLEAN = 132;
        private const byte DATA_TYPE_ARRAY_UINT8 = 139;

        public static void WriteToBson(this ModbusRange me, BsonDocument bson, string pathPrefix)
        {
            bson.SetElement($"{pathPrefix}.N", me.Name);
            bson.SetElement($"{pathPrefix}.SA", me.StartAddr);
            bson.SetElement($"{pathPrefix}.L", me.Length);
            bson.SetElement($"{pathPrefix}.T", me.Registertype);
            bson.SetElement($"{pathPrefix}.DRID", me.DefaultRackId);
            bson.SetElement($"{pathPrefix}.DSID", me.DefaultSlotId);
            // The three activation fields are written only as a group, keyed on a non-zero type,
            // and the freeze group below works the same way.
            if (me.ActivationRegisterType != 0)
            {
                bson.SetElement($"{pathPrefix}.AT", me.ActivationRegisterType);
                bson.SetElement($"{pathPrefix}.AA", me.ActivationRegisterAddress);
                bson.SetElement($"{pathPrefix}.ADB", me.ActivationDestinationBit);
            }
            if (me.FreezeRegisterType != 0)
            {
                bson.SetElement($"{pathPrefix}.FT", me.FreezeRegisterType);
                bson.SetElement($"{pathPrefix}.FA", me.FreezeRegisterAddress);
                bson.SetElement($"{pathPrefix}.FDB", me.FreezeDestinationBit);
            }

            // Mapping numbers start at 1, so the first mapping lands under "MP.1" and the n-th
            // under "MP.n" in enumeration order.
            int mnu = 0;
            foreach (var mm in me.ModbusMapping)
            {
                mnu++;
                string sMm = $"{pathPrefix}.MP." + mnu.ToString();
                bson.SetElement($"{sMm}.A", mm.Address);
                bson.SetElement($"{sMm}.UID", mm.Uid);
                if (mm is ModbusMappingExt ext)
                {
                    // Rack and slot are stored only when they differ from the range defaults, so a
                    // missing RID or SID means the DRID or DSID value applies.
                    if (ext.Rack_id != me.DefaultRackId)
                    {
                        bson.SetElement($"{sMm}.RID", ext.Rack_id);
                    }
                    if (ext.Slot_id != me.DefaultSlotId)
                    {
                        bson.SetElement($"{sMm}.SID", ext.Slot_id);
                    }
                }
                bson.SetElement($"{sMm}.TT", mm.TargetType);
                if (mm.Scaling != 1)
                {
                    bson.SetElement($"{sMm}.S", mm.Scaling);
                }
                if (mm.Offset != 0.0f)
                {
                    bson.SetElement($"{sMm}.O", mm.Offset);
                }
                if (mm.Writable)
                {
                    bson.SetElement($"{sMm}.WF", true);
                }
                // -1 marks "no source bit"; any other value, including 0, is written as an
                // unsigned 16-bit number.
                if (mm.SourceBit != -1)
                {
                    bson.SetElement($"{sMm}.SB", (ushort)mm.SourceBit);
                }
                // DATA_TYPE_INT8_BIT always carries DB, even when it is 0, whereas the two boolean
                // types below omit DB when it is 0.
                if (mm.TargetType == DATA_TYPE_INT8_BIT)
                {
                    bson.SetElement($"{sMm}.DB", mm.DestinationBit);
                }
                if ((mm.TargetType == DATA_TYPE_BOOLEAN) || (mm.TargetType == DATA_TYPE_ZEROABLE_BOOLEAN))
                {
                    if (mm.DestinationBit != 0)
                    {
                        bson.SetElement($"{sMm}.DB", mm.DestinationBit);
                    }
                }
                // Only the string, reversed-string and byte-array types store a length.
                if ((mm.TargetType == DATA_TYPE_STRING) || (mm.TargetType == DATA_TYPE_STRING_REVERSE) || (mm.TargetType == DATA_TYPE_ARRAY_UINT8))
                {
                    bson.SetElement($"{sMm}.L", mm.Length);
                }
            }
        }
    }
}
