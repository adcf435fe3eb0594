/*
 * Each helper adds a block data source to the BSON document under the caller's path prefix
 * followed by "Raw.DS". The source is built from the system-state block address and an expression
 * that selects a ushort from SystemStatusExt.
 */
using System;
using Prism;
using Prism.Ioc;
using AtgCommunication = DravaRia.AtgCommunication;
using PelraVia.GeneratedCode;
using BsonParser;

namespace PelraVia.DefaultDataDescriptions
{
    public partial class Dixon2MonitorStatusData
    {
        /// <summary>
        /// PVI records for Dixon delta value
        /// </summary>
        private static void AddDeltaValueDetectData(BsonDocument doc, string pathPrefix, AtgCommunication.BlockAddress ba_SystemState, System.Linq.Expressions.Expression<Func<SystemStatusExt, ushort>> deltaValueBlockExp)
        {
            // No separator is inserted between the prefix and "Raw.DS", so a prefix of "Delta."
            // yields the key "Delta.Raw.DS".
            doc.SetElement(pathPrefix + "Raw.DS", BlockDataSourceHelper.CreateBlockDataSource(ba_SystemState, deltaValueBlockExp));
        }

        /// <summary>
        /// PVI records for Dixon converter status
        /// </summary>
        private static void AddConverterStatusData(BsonDocument doc, string pathPrefix, AtgCommunication.BlockAddress ba_SystemState, System.Linq.Expressions.Expression<Func<SystemStatusExt, ushort>> converterBlockExp)
        {
            // The code matches the delta-value helper; only the caller-supplied expression decides
            // which ushort of SystemStatusExt is read.
            doc.SetElement(pathPrefix + "Raw.DS", BlockDataSourceHelper.CreateBlockDataSource(ba_SystemState, converterBlockExp));
        }
    }
}
