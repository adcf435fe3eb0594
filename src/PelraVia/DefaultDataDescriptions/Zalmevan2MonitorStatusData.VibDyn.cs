/*
 * Adds 56 entries to a caller-supplied BsonDocument, 28 for each of two VibDyn channels, so that a
 * dotted path key maps to a value taken from a StatusData block. Every entry comes from
 * BlockDataSourceHelper.CreateBlockDataSource, which is given a BlockAddress and a selector lambda
 * that picks one field of StatusData. The two channel halves match field for field and differ only
 * in the block address and the channel number in the key. The method returns nothing, so its only
 * effect is the SetElement calls on the document the caller passes in.
 */
using DravaRia.AtgCommunication;
using PelraVia.GeneratedCode;
using BsonParser;

namespace PelraVia.DefaultDataDescriptions
{
    public partial class Zalmevan2MonitorStatusData
    {
        /// <summary>
        /// The document is changed in place. pathPrefix is pasted directly in front of
        /// "Developer.Status", with no separator added. With the default empty prefix a key reads
        /// "Developer.Status.VibDynChannel1.RMS.DS", and with "Unit1." it reads
        /// "Unit1.Developer.Status.VibDynChannel1.RMS.DS". A caller who wants a dotted hierarchy
        /// must put the trailing dot in the prefix. Calling this twice on one document with two
        /// different prefixes gives two sets of keys that cannot collide.
        /// </summary>
        public static void AddStatusDataVibDynCh1AndCh2(BsonDocument doc, string pathPrefix = "")
        {
            //  VibDyn channel 1 stuff begins here
            var vibDynBlockAddress1 = new BlockAddress(
                    24,
                    1,
                    0);

            // All channel 1 entries share vibDynBlockAddress1, built as (24, 1, 0). Channel 2 uses
            // (24, 2, 0). Only the middle argument differs, and it matches the channel number
            // written in the key. The second type argument sets the value type the data source is
            // declared with: int here for _CurrTime, short for _CurrentSpeedRange further down,
            // and float for everything else.
            doc.SetElement($"{pathPrefix}Developer.Status.VibDynChannel1.CurrTime.DS", BlockDataSourceHelper.CreateBlockDataSource<StatusData, int>(
                vibDynBlockAddress1,
                blk => blk._CurrTime));
            // The order letters in the key map in sequence onto indexes of _Order: Na is 0, Nb is
            // 1, Nc is 2, Nd is 3 and Ne is 4. Each index gets two keys, one ending Mag.DS that
            // selects _Mag and one ending Phase.DS that selects _Phase. That gives ten entries for
            // the five orders.
            doc.SetElement($"{pathPrefix}Developer.Status.VibDynChannel1.OrderResult.Na.Mag.DS", BlockDataSourceHelper.CreateBlockDataSource<StatusData, float>(
                vibDynBlockAddress1,
                blk => blk._OrderResult._Order[0]._Mag));
            // This method does not run any selector lambda. It only passes them to
            // CreateBlockDataSource together with the block address, so the indexing into _Order
            // is not evaluated here.
            doc.SetElement($"{pathPrefix}Developer.Status.VibDynChannel1.OrderResult.Na.Phase.DS", BlockDataSourceHelper.CreateBlockDataSource<StatusData, float>(
                vibDynBlockAddress1,
                blk => blk._OrderResult._Order[0]._Phase));
            // Only the array index in the selector and the letter in the key change from one pair
            // to the next. Keeping the two in step is what ties, for example, "Nb" to _Order[1].
            doc.SetElement($"{pathPrefix}Developer.Status.VibDynChannel1.OrderResult.Nb.Mag.DS", BlockDataSourceHelper.CreateBlockDataSource<StatusData, float>(
                vibDynBlockAddress1,
                blk => blk._OrderResult._Order[1]._Mag));
            doc.SetElement($"{pathPrefix}Developer.Status.VibDynChannel1.OrderResult.Nb.Phase.DS", BlockDataSourceHelper.CreateBlockDataSource<StatusData, float>(
                vibDynBlockAddress1,
                blk => blk._OrderResult._Order[1]._Phase));
            doc.SetElement($"{pathPrefix}Developer.Status.VibDynChannel1.OrderResult.Nc.Mag.DS", BlockDataSourceHelper.CreateBlockDataSource<StatusData, float>(
                vibDynBlockAddress1,
                blk => blk._OrderResult._Order[2]._Mag));
            doc.SetElement($"{pathPrefix}Developer.Status.VibDynChannel1.OrderResult.Nc.Phase.DS", BlockDataSourceHelper.CreateBlockDataSource<StatusData, float>(
                vibDynBlockAddress1,
                blk => blk._OrderResult._Order[2]._Phase));
            doc.SetElement($"{pathPrefix}Developer.Status.VibDynChannel1.OrderResult.Nd.Mag.DS", BlockDataSourceHelper.CreateBlockDataSource<StatusData, float>(
                vibDynBlockAddress1,
                blk => blk._OrderResult._Order[3]._Mag));
            doc.SetElement($"{pathPrefix}Developer.Status.VibDynChannel1.OrderResult.Nd.Phase.DS", BlockDataSourceHelper.CreateBlockDataSource<StatusData, float>(
                vibDynBlockAddress1,
                blk => blk._OrderResult._Order[3]._Phase));
            // Ne with index 4 is the highest order registered, so five orders are exposed per
            // result set.
            doc.SetElement($"{pathPrefix}Developer.Status.VibDynChannel1.OrderResult.Ne.Mag.DS", BlockDataSourceHelper.CreateBlockDataSource<StatusData, float>(
                vibDynBlockAddress1,
                blk => blk._OrderResult._Order[4]._Mag));
            doc.SetElement($"{pathPrefix}Developer.Status.VibDynChannel1.OrderResult.Ne.Phase.DS", BlockDataSourceHelper.CreateBlockDataSource<StatusData, float>(
                vibDynBlockAddress1,
                blk => blk._OrderResult._Order[4]._Phase));
            // Keys under "OrderResultRef" read from the field _OrderRefResult, not _OrderResult.
            // The key text and the field name put "Ref" in different places. The same Na to Ne
            // mapping onto indexes 0 to 4 holds as in the block above.
            doc.SetElement($"{pathPrefix}Developer.Status.VibDynChannel1.OrderResultRef.Na.Mag.DS", BlockDataSourceHelper.CreateBlockDataSource<StatusData, float>(
                vibDynBlockAddress1,
                blk => blk._OrderRefResult._Order[0]._Mag));
            doc.SetElement($"{pathPrefix}Developer.Status.VibDynChannel1.OrderResultRef.Na.Phase.DS", BlockDataSourceHelper.CreateBlockDataSource<StatusData, float>(
                vibDynBlockAddress1,
                blk => blk._OrderRefResult._Order[0]._Phase));
            doc.SetElement($"{pathPrefix}Developer.Status.VibDynChannel1.OrderResultRef.Nb.Mag.DS", BlockDataSourceHelper.CreateBlockDataSource<StatusData, float>(
                vibDynBlockAddress1,
                blk => blk._OrderRefResult._Order[1]._Mag));
            doc.SetElement($"{pathPrefix}Developer.Status.VibDynChannel1.OrderResultRef.Nb.Phase.DS", BlockDataSourceHelper.CreateBlockDataSource<StatusData, float>(
                vibDynBlockAddress1,
                blk => blk._OrderRefResult._Order[1]._Phase));
            doc.SetElement($"{pathPrefix}Developer.Status.VibDynChannel1.OrderResultRef.Nc.Mag.DS", BlockDataSourceHelper.CreateBlockDataSource<StatusData, float>(
                vibDynBlockAddress1,
                blk => blk._OrderRefResult._Order[2]._Mag));
            doc.SetElement($"{pathPrefix}Developer.Status.VibDynChannel1.OrderResultRef.Nc.Phase.DS", BlockDataSourceHelper.CreateBlockDataSource<StatusData, float>(
                vibDynBlockAddress1,
                blk => blk._OrderRefResult._Order[2]._Phase));
            doc.SetElement($"{pathPrefix}Developer.Status.VibDynChannel1.OrderResultRef.Nd.Mag.DS", BlockDataSourceHelper.CreateBlockDataSource<StatusData, float>(
                vibDynBlockAddress1,
                blk => blk._OrderRefResult._Order[3]._Mag));
            doc.SetElement($"{pathPrefix}Developer.Status.VibDynChannel1.OrderResultRef.Nd.Phase.DS", BlockDataSourceHelper.CreateBlockDataSource<StatusData, float>(
                vibDynBlockAddress1,
                blk => blk._OrderRefResult._Order[3]._Phase));
            doc.SetElement($"{pathPrefix}Developer.Status.VibDynChannel1.OrderResultRef.Ne.Mag.DS", BlockDataSourceHelper.CreateBlockDataSource<StatusData, float>(
                vibDynBlockAddress1,
                blk => blk._OrderRefResult._Order[4]._Mag));
            doc.SetElement($"{pathPrefix}Developer.Status.VibDynChannel1.OrderResultRef.Ne.Phase.DS", BlockDataSourceHelper.CreateBlockDataSource<StatusData, float>(
                vibDynBlockAddress1,
                blk => blk._OrderRefResult._Order[4]._Phase));
            // _CurrentSpeedRange is the only field in this method registered as short. The
            // remaining scalar entries from here to the end of the channel are float.
            doc.SetElement($"{pathPrefix}Developer.Status.VibDynChannel1.CurrentSpeedRange.DS", BlockDataSourceHelper.CreateBlockDataSource<StatusData, short>(
                vibDynBlockAddress1,
                blk => blk._CurrentSpeedRange));
            // From here on, each channel value is a plain field of StatusData rather than an
            // element of an order array. The key segment matches the field name without its
            // leading underscore.
            doc.SetElement($"{pathPrefix}Developer.Status.VibDynChannel1.Peak2Peak.DS", BlockDataSourceHelper.CreateBlockDataSource<StatusData, float>(
                vibDynBlockAddress1,
                blk => blk._Peak2Peak));
            doc.SetElement($"{pathPrefix}Developer.Status.VibDynChannel1.RMS.DS", BlockDataSourceHelper.CreateBlockDataSource<StatusData, float>(
                vibDynBlockAddress1,
                blk => blk._RMS));
            // Like every other key in this method, the key ends in ".DS", which is the last
            // segment under the field name.
            doc.SetElement($"{pathPrefix}Developer.Status.VibDynChannel1.TachoFrequency.DS", BlockDataSourceHelper.CreateBlockDataSource<StatusData, float>(
                vibDynBlockAddress1,
                blk => blk._TachoFrequency));
            doc.SetElement($"{pathPrefix}Developer.Status.VibDynChannel1.VoltageDC.DS", BlockDataSourceHelper.CreateBlockDataSource<StatusData, float>(
                vibDynBlockAddress1,
                blk => blk._VoltageDC));
            doc.SetElement($"{pathPrefix}Developer.Status.VibDynChannel1.VoltagePeakPeakAC.DS", BlockDataSourceHelper.CreateBlockDataSource<StatusData, float>(
                vibDynBlockAddress1,
                blk => blk._VoltagePeakPeakAC));
            // Zero2Peak is the last channel 1 entry, bringing the channel to 28 keys: 1 time
            // value, 10 OrderResult values, 10 OrderResultRef values and 7 scalars.
            doc.SetElement($"{pathPrefix}Developer.Status.VibDynChannel1.Zero2Peak.DS", BlockDataSourceHelper.CreateBlockDataSource<StatusData, float>(
                vibDynBlockAddress1,
                blk => blk._Zero2Peak));

            // VibDyn channel 2
            var vibDynBlockAddress2 = new BlockAddress(
                    24,
                    2,
                    0);

            // Channel 2 repeats the channel 1 list in the same order, using vibDynBlockAddress2
            // and "VibDynChannel2" in every key. A field added to or removed from one channel has
            // to be mirrored in the other to keep the two key sets identical.
            doc.SetElement($"{pathPrefix}Developer.Status.VibDynChannel2.CurrTime.DS", BlockDataSourceHelper.CreateBlockDataSource<StatusData, int>(
                vibDynBlockAddress2,
                blk => blk._CurrTime));
            // This uses the same Na to Ne mapping onto _Order indexes 0 to 4 as channel 1, here
            // read from the channel 2 block.
            doc.SetElement($"{pathPrefix}Developer.Status.VibDynChannel2.OrderResult.Na.Mag.DS", BlockDataSourceHelper.CreateBlockDataSource<StatusData, float>(
                vibDynBlockAddress2,
                blk => blk._OrderResult._Order[0]._Mag));
            doc.SetElement($"{pathPrefix}Developer.Status.VibDynChannel2.OrderResult.Na.Phase.DS", BlockDataSourceHelper.CreateBlockDataSource<StatusData, float>(
                vibDynBlockAddress2,
                blk => blk._OrderResult._Order[0]._Phase));
            doc.SetElement($"{pathPrefix}Developer.Status.VibDynChannel2.OrderResult.Nb.Mag.DS", BlockDataSourceHelper.CreateBlockDataSource<StatusData, float>(
                vibDynBlockAddress2,
                blk => blk._OrderResult._Order[1]._Mag));
            doc.SetElement($"{pathPrefix}Developer.Status.VibDynChannel2.OrderResult.Nb.Phase.DS", BlockDataSourceHelper.CreateBlockDataSource<StatusData, float>(
                vibDynBlockAddress2,
                blk => blk._OrderResult._Order[1]._Phase));
            doc.SetElement($"{pathPrefix}Developer.Status.VibDynChannel2.OrderResult.Nc.Mag.DS", BlockDataSourceHelper.CreateBlockDataSource<StatusData, float>(
                vibDynBlockAddress2,
                blk => blk._OrderResult._Order[2]._Mag));
            doc.SetElement($"{pathPrefix}Developer.Status.VibDynChannel2.OrderResult.Nc.Phase.DS", BlockDataSourceHelper.CreateBlockDataSource<StatusData, float>(
                vibDynBlockAddress2,
                blk => blk._OrderResult._Order[2]._Phase));
            doc.SetElement($"{pathPrefix}Developer.Status.VibDynChannel2.OrderResult.Nd.Mag.DS", BlockDataSourceHelper.CreateBlockDataSource<StatusData, float>(
                vibDynBlockAddress2,
                blk => blk._OrderResult._Order[3]._Mag));
            doc.SetElement($"{pathPrefix}Developer.Status.VibDynChannel2.OrderResult.Nd.Phase.DS", BlockDataSourceHelper.CreateBlockDataSource<StatusData, float>(
                vibDynBlockAddress2,
                blk => blk._OrderResult._Order[3]._Phase));
            // The address and the selector share one line here, but the call has the same two
            // arguments as its neighbours.
            doc.SetElement($"{pathPrefix}Developer.Status.VibDynChannel2.OrderResult.Ne.Mag.DS", BlockDataSourceHelper.CreateBlockDataSource<StatusData, float>(
                vibDynBlockAddress2, blk => blk._OrderResult._Order[4]._Mag));
            doc.SetElement($"{pathPrefix}Developer.Status.VibDynChannel2.OrderResult.Ne.Phase.DS", BlockDataSourceHelper.CreateBlockDataSource<StatusData, float>(
                vibDynBlockAddress2,
                blk => blk._OrderResult._Order[4]._Phase));
            // The OrderResultRef keys read _OrderRefResult, as in channel 1.
            doc.SetElement($"{pathPrefix}Developer.Status.VibDynChannel2.OrderResultRef.Na.Mag.DS", BlockDataSourceHelper.CreateBlockDataSource<StatusData, float>(
                vibDynBlockAddress2,
                blk => blk._OrderRefResult._Order[0]._Mag));
            doc.SetElement($"{pathPrefix}Developer.Status.VibDynChannel2.OrderResultRef.Na.Phase.DS", BlockDataSourceHelper.CreateBlockDataSource<StatusData, float>(
                vibDynBlockAddress2,
                blk => blk._OrderRefResult._Order[0]._Phase));
            doc.SetElement($"{pathPrefix}Developer.Status.VibDynChannel2.OrderResultRef.Nb.Mag.DS", BlockDataSourceHelper.CreateBlockDataSource<StatusData, float>(
                vibDynBlockAddress2,
                blk => blk._OrderRefResult._Order[1]._Mag));
            doc.SetElement($"{pathPrefix}Developer.Status.VibDynChannel2.OrderResultRef.Nb.Phase.DS", BlockDataSourceHelper.CreateBlockDataSource<StatusData, float>(
                vibDynBlockAddress2,
                blk => blk._OrderRefResult._Order[1]._Phase));
            doc.SetElement($"{pathPrefix}Developer.Status.VibDynChannel2.OrderResultRef.Nc.Mag.DS", BlockDataSourceHelper.CreateBlockDataSource<StatusData, float>(
                vibDynBlockAddress2,
                blk => blk._OrderRefResult._Order[2]._Mag));
            doc.SetElement($"{pathPrefix}Developer.Status.VibDynChannel2.OrderResultRef.Nc.Phase.DS", BlockDataSourceHelper.CreateBlockDataSource<StatusData, float>(
                vibDynBlockAddress2,
                blk => blk._OrderRefResult._Order[2]._Phase));
            doc.SetElement($"{pathPrefix}Developer.Status.VibDynChannel2.OrderResultRef.Nd.Mag.DS", BlockDataSourceHelper.CreateBlockDataSource<StatusData, float>(
                vibDynBlockAddress2,
                blk => blk._OrderRefResult._Order[3]._Mag));
            doc.SetElement($"{pathPrefix}Developer.Status.VibDynChannel2.OrderResultRef.Nd.Phase.DS", BlockDataSourceHelper.CreateBlockDataSource<StatusData, float>(
                vibDynBlockAddress2,
                blk => blk._OrderRefResult._Order[3]._Phase));
            // Ne.Mag and Ne.Phase at index 4 close the channel 2 reference set of ten entries.
            doc.SetElement($"{pathPrefix}Developer.Status.VibDynChannel2.OrderResultRef.Ne.Mag.DS", BlockDataSourceHelper.CreateBlockDataSource<StatusData, float>(
                vibDynBlockAddress2,
                blk => blk._OrderRefResult._Order[4]._Mag));
            doc.SetElement($"{pathPrefix}Developer.Status.VibDynChannel2.OrderResultRef.Ne.Phase.DS", BlockDataSourceHelper.CreateBlockDataSource<StatusData, float>(
                vibDynBlockAddress2,
                blk => blk._OrderRefResult._Order[4]._Phase));
            // This is again registered as short, matching the channel 1 entry for
            // _CurrentSpeedRange.
            doc.SetElement($"{pathPrefix}Developer.Status.VibDynChannel2.CurrentSpeedRange.DS", BlockDataSourceHelper.CreateBlockDataSource<StatusData, short>(
                vibDynBlockAddress2,
                blk => blk._CurrentSpeedRange));
            doc.SetElement($"{pathPrefix}Developer.Status.VibDynChannel2.Peak2Peak.DS", BlockDataSourceHelper.CreateBlockDataSource<StatusData, float>(
                vibDynBlockAddress2,
                blk => blk._Peak2Peak));
            doc.SetElement($"{pathPrefix}Developer.Status.VibDynChannel2.RMS.DS", BlockDataSourceHelper.CreateBlockDataSource<StatusData, float>(
                vibDynBlockAddress2,
                blk => blk._RMS));
            doc.SetElement($"{pathPrefix}Developer.Status.VibDynChannel2.TachoFrequency.DS", BlockDataSourceHelper.CreateBlockDataSource<StatusData, float>(
                vibDynBlockAddress2,
                blk => blk._TachoFrequency));
            doc.SetElement($"{pathPrefix}Developer.Status.VibDynChannel2.VoltageDC.DS", BlockDataSourceHelper.CreateBlockDataSource<StatusData, float>(
                vibDynBlockAddress2,
                blk => blk._VoltageDC));
            doc.SetElement($"{pathPrefix}Developer.Status.VibDynChannel2.VoltagePeakPeakAC.DS", BlockDataSourceHelper.CreateBlockDataSource<StatusData, float>(
                vibDynBlockAddress2,
                blk => blk._VoltagePeakPeakAC));
            // This is the final entry, and the method adds nothing after it. Channel 2 also ends
            // with 28 keys, so the document gains 56 keys per call.
            doc.SetElement($"{pathPrefix}Developer.Status.VibDynChannel2.Zero2Peak.DS", BlockDataSourceHelper.CreateBlockDataSource<StatusData, float>(
                vibDynBlockAddress2,
                blk => blk._Zero2Peak));
        }
    }
}
