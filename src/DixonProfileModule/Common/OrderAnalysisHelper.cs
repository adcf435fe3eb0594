using BsonParser;
using DravaRia.AtgCommunication;
using PelraVia.DefaultDataDescriptions;
using PelraVia.GeneratedCode;

namespace DixonProfileModule.Common
{
    /// <summary>
    /// Status paths of the order analysis of a channel: the phase of each order (Na to Ne, from
    /// the channel's StatusData block) and the order-result-valid flag, so that the phase of an
    /// order can be read back from the status tree (phase baseline of the peak/phase output).
    /// </summary>
    public static class OrderAnalysisHelper
    {
        public const string IsOrderResultValidPath = "IsOrderResultValid";

        public static string GetPhasePath(int channel, string orderNameId)
        {
            return "GUI.Channels.Channel" + channel + ".OrderAnalysis." + orderNameId;
        }

        public static void WriteMetaDataPhasesToContainer(BsonDocument metaData, int channel)
        {
            var statusData = new BlockAddress(BlockAddress.COMPONENT_STATUSDATA, (byte)channel, 0);
            metaData.SetElement(GetPhasePath(channel, "Na") + ".DS", BlockDataSourceHelper.CreateBlockDataSource<StatusData, float>(statusData, s => s._OrderResult._Order[0]._Phase));
            metaData.SetElement(GetPhasePath(channel, "Nb") + ".DS", BlockDataSourceHelper.CreateBlockDataSource<StatusData, float>(statusData, s => s._OrderResult._Order[1]._Phase));
            metaData.SetElement(GetPhasePath(channel, "Nc") + ".DS", BlockDataSourceHelper.CreateBlockDataSource<StatusData, float>(statusData, s => s._OrderResult._Order[2]._Phase));
            metaData.SetElement(GetPhasePath(channel, "Nd") + ".DS", BlockDataSourceHelper.CreateBlockDataSource<StatusData, float>(statusData, s => s._OrderResult._Order[3]._Phase));
            metaData.SetElement(GetPhasePath(channel, "Ne") + ".DS", BlockDataSourceHelper.CreateBlockDataSource<StatusData, float>(statusData, s => s._OrderResult._Order[4]._Phase));
            metaData.SetElement(GetPhasePath(channel, IsOrderResultValidPath) + ".DS", BlockDataSourceHelper.CreateBlockDataSource<StatusData, short>(statusData, s => s._IsOrderResultValid));
        }
    }
}
