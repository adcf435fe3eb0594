/*
 * Registers six block-backed data sources in a BSON document, three for each of two PeakVue status
 * channels. Both channels use the same block layout and field selectors, and differ only in the
 * second part of their block address.
 */
namespace PelraVia.DefaultDataDescriptions
{
    using BsonParser;

    public static partial class Dixon6MonitorStatusData
    {
        /// <summary>
        /// The prefix is joined to each path with no separator, so a prefix of "A." gives
        /// "A.Developer.Status.PeakVueChannel1.CurrTime.DS".
        /// </summary>
        public static void AddStatusDataPeakVueCh1AndCh2(BsonDocument doc, string pathPrefix = "")
        {
            DravaRia.AtgCommunication.BlockAddress blockAddress;
            blockAddress = new DravaRia.AtgCommunication.BlockAddress(37, 1, 0);
            // Each source pairs the shared address with a selector that picks one field from the
            // StatusDataPeakVue block. The second type argument matches the type of that field.
            doc.SetElement(pathPrefix + "Developer.Status.PeakVueChannel1.CurrTime.DS", BlockDataSourceHelper.CreateBlockDataSource<GeneratedCode.StatusDataPeakVue, int>(blockAddress, blk => blk._CurrTime));
            doc.SetElement(pathPrefix + "Developer.Status.PeakVueChannel1.Peak2Peak.DS", BlockDataSourceHelper.CreateBlockDataSource<GeneratedCode.StatusDataPeakVue, float>(blockAddress, blk => blk._Peak2Peak));
            doc.SetElement(pathPrefix + "Developer.Status.PeakVueChannel1.Zero2Peak.DS", BlockDataSourceHelper.CreateBlockDataSource<GeneratedCode.StatusDataPeakVue, float>(blockAddress, blk => blk._Zero2Peak));

            // This builds a new address for channel 2. The three sources above still hold the
            // channel 1 address they were given.
            blockAddress = new DravaRia.AtgCommunication.BlockAddress(37, 2, 0);
            doc.SetElement(pathPrefix + "Developer.Status.PeakVueChannel2.CurrTime.DS", BlockDataSourceHelper.CreateBlockDataSource<GeneratedCode.StatusDataPeakVue, int>(blockAddress, blk => blk._CurrTime));
            doc.SetElement(pathPrefix + "Developer.Status.PeakVueChannel2.Peak2Peak.DS", BlockDataSourceHelper.CreateBlockDataSource<GeneratedCode.StatusDataPeakVue, float>(blockAddress, blk => blk._Peak2Peak));
            doc.SetElement(pathPrefix + "Developer.Status.PeakVueChannel2.Zero2Peak.DS", BlockDataSourceHelper.CreateBlockDataSource<GeneratedCode.StatusDataPeakVue, float>(blockAddress, blk => blk._Zero2Peak));
        }
    }
}
