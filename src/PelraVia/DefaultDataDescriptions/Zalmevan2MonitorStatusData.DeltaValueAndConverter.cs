/*
 * Writes raw data-source entries into a BSON document: each helper builds a data source from a
 * system-state block address and a ushort selector expression, then stores it under the path
 * prefix plus "Raw.DS".
 */
using DravaRia.AtgCommunication;
using PelraVia.GeneratedCode;
using BsonParser;
using ByteSerializer;
using System;
using System.Linq.Expressions;

namespace PelraVia.DefaultDataDescriptions
{
    public partial class Zalmevan2MonitorStatusData
    {
        private static void AddDeltaValueDetectData(BsonDocument doc, string pathPrefix, BlockAddress ba_SystemState, Expression<Func<SystemStatusExt, ushort>> deltaValueBlockExp)
        {
            // No separator is inserted, so the prefix "A." gives the key "A.Raw.DS".
            doc.SetElement($"{pathPrefix}Raw.DS", ba_SystemState.CreateBlockDataSource(deltaValueBlockExp));
        }

        private static void AddConverterStatusData(BsonDocument doc, string pathPrefix, BlockAddress ba_SystemState, Expression<Func<SystemStatusExt, ushort>> converterBlockExp)
        {
            // This uses the same key scheme as the delta-value helper, so calling both with one
            // prefix targets the same key.
            doc.SetElement($"{pathPrefix}Raw.DS", ba_SystemState.CreateBlockDataSource(converterBlockExp));
        }
    }
}
