/*
 * Registers six data sources in a BSON document: current time, peak-to-peak and zero-to-peak for
 * each of two PeakVue channels, each read from a StatusDataPeakVue block at that channel's
 * address.
 */
using DravaRia.AtgCommunication;
using PelraVia.GeneratedCode;
using BsonParser;

namespace PelraVia.DefaultDataDescriptions
{
   public partial class Zalmevan2MonitorStatusData
   {
      /// <summary>
      /// pathPrefix is joined to each key without a separator, so a non-empty prefix must end with
      /// its own separator.
      /// </summary>
      public static void AddStatusDataPeakVueCh1AndCh2(BsonDocument doc, string pathPrefix = "")
      {

         #region PeakVue Channel 1

         // The middle address component picks the channel, 1 here and 2 below.
         BlockAddress addr = new BlockAddress(37, 1, 0);

         doc.SetElement(pathPrefix + "Developer.Status.PeakVueChannel1.CurrTime.DS",
            BlockDataSourceHelper.CreateBlockDataSource<StatusDataPeakVue, int>(addr,
               blk => blk._CurrTime));

         doc.SetElement(pathPrefix + "Developer.Status.PeakVueChannel1.Peak2Peak.DS",
            BlockDataSourceHelper.CreateBlockDataSource<StatusDataPeakVue, float>(addr,
               blk => blk._Peak2Peak));

         doc.SetElement(pathPrefix + "Developer.Status.PeakVueChannel1.Zero2Peak.DS",
            BlockDataSourceHelper.CreateBlockDataSource<StatusDataPeakVue, float>(addr,
               blk => blk._Zero2Peak));

         #endregion

         #region PeakVue Channel 2

         // Reassigning addr leaves the channel 1 sources unchanged, since each received the
         // address as an argument rather than capturing the variable.
         addr = new BlockAddress(37, 2, 0);

         doc.SetElement(pathPrefix + "Developer.Status.PeakVueChannel2.CurrTime.DS",
            BlockDataSourceHelper.CreateBlockDataSource<StatusDataPeakVue, int>(addr,
               blk => blk._CurrTime));

         doc.SetElement(pathPrefix + "Developer.Status.PeakVueChannel2.Peak2Peak.DS",
            BlockDataSourceHelper.CreateBlockDataSource<StatusDataPeakVue, float>(addr,
               blk => blk._Peak2Peak));

         doc.SetElement(pathPrefix + "Developer.Status.PeakVueChannel2.Zero2Peak.DS",
            BlockDataSourceHelper.CreateBlockDataSource<StatusDataPeakVue, float>(addr,
               blk => blk._Zero2Peak));

         #endregion
      }
   }
}
