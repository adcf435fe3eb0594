/*
 * Writes one channel's metadata into a BsonDocument under keys of the form
 * ChannelInfo.<channelNo>.<Field>.C, and can later replace the stored channel-ok path with the UID
 * found at that path.
 */
using BsonParser;

namespace GenericUIModule.WidgetDescription
{
    public class CapturableChannelsMetaDataPaths
    {
        /// <summary>
        /// For channel 2 the point id goes to ChannelInfo.2.PointId.C. channelOkPath is stored as
        /// text so that UpdataChannelInfoChannelOk can resolve it later.
        /// </summary>
        public static void SetChannelInfo(BsonDocument bson, byte channelNo, string PointId, string CardName, string MachineName,
              string Measurement, float Sensitivity, string UnitOfSensitivity, string PhysicalQuantity, string channelOkPath)
        {
            bson.SetElement("ChannelInfo." + channelNo + ".ChannelNo.C", channelNo);
            bson.SetElement("ChannelInfo." + channelNo + ".PointId.C", PointId);
            bson.SetElement("ChannelInfo." + channelNo + ".CardName.C", CardName);
            bson.SetElement("ChannelInfo." + channelNo + ".MachineName.C", MachineName);
            bson.SetElement("ChannelInfo." + channelNo + ".Sensitivity.C", Sensitivity);
            bson.SetElement("ChannelInfo." + channelNo + ".UnitOfSensitivity.C", UnitOfSensitivity);
            bson.SetElement("ChannelInfo." + channelNo + ".Measurement.C", Measurement);
            bson.SetElement("ChannelInfo." + channelNo + ".PhysicalQuantity.C", PhysicalQuantity);

            bson.SetElement("ChannelInfo." + channelNo + ".ChannelOk.C", channelOkPath);

        }

        /// <summary>
        /// Reads the stored channel-ok path, looks up &lt;path&gt;.UID as a ushort with fallback 0,
        /// and overwrites the path with the UID only when one is found. A missing path or a zero
        /// UID leaves the entry unchanged.
        /// </summary>
        public static void UpdataChannelInfoChannelOk(BsonDocument bson, byte channelNo)
        {
            var p = bson.GetElementValueOrFallback<string>("ChannelInfo." + channelNo + ".ChannelOk.C", null);
            if (p != null)
            {
                var UID = bson.GetElementValueOrFallback<ushort>(p + ".UID", 0);
                if (UID != 0)
                {
                    bson.SetElement("ChannelInfo." + channelNo + ".ChannelOk.C", UID);
                }
            }
        }
    }
}
