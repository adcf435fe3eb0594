/*
 * Fills a BSON document with one block data source per status field of two vibration channels, so
 * that each key names where its value lives inside a StatusData block read from a given block
 * address. The single method builds a BlockAddress for channel 1 and adds 28 keyed sources that
 * read fields of that block. It then switches to the channel 2 address and adds the same 28 fields
 * under VibDynChannel2 keys. Each source pairs the address with a lambda that picks one field from
 * StatusData, so both channels rely on the same block layout and differ only in the address. The
 * caller supplies the document and an optional key prefix, and the method reads no other state.
 */
using System;
using System.Linq.Expressions;

using DravaRia.AtgCommunication;
using BsonParser;

using PelraVia.GeneratedCode;


namespace PelraVia.DefaultDataDescriptions
{
    using PelraVia = global::PelraVia;
    public partial class Dixon2MonitorStatusData
    {
	/// <summary>
	/// Adds 56 entries to doc, 28 per channel, and returns nothing, so doc is changed in place.
	/// pathPrefix is joined directly to the front of each dotted key and no separator is added.
	/// With the default empty prefix a key reads Developer.Status.VibDynChannel1.RMS.DS, and with a
	/// prefix of Dev2. it becomes Dev2.Developer.Status.VibDynChannel1.RMS.DS. A prefix without a
	/// trailing dot would merge into the first segment of the key.
	/// </summary>
	public static void AddStatusDataVibDynCh1AndCh2(
        BsonDocument doc, string pathPrefix = "")
        { 
            // All channel 1 sources are built from this address. The constructor arguments here
            // and for channel 2 differ only in the second one, 0x01 for channel 1 and 0x02 for
            // channel 2, and that is the only thing that separates the two channels' data.
            BlockAddress address = new BlockAddress(24, 0x01, 0); //Start address of the blockdata array 24, 1

            // Each entry pairs a key ending in .DS with a data source. The second type argument of
            // CreateBlockDataSource is the value type the source is declared with: int here for
            // _CurrTime, Int16 for _CurrentSpeedRange and float for every other field. If a
            // field's type changes in StatusData, the matching type argument has to change with
            // it.
            doc.SetElement(pathPrefix + @"Developer.Status.VibDynChannel1.CurrTime.DS",
                BlockDataSourceHelper.CreateBlockDataSource<PelraVia.GeneratedCode.StatusData, int>(address, blk => blk._CurrTime));

            // The five slots of _OrderResult._Order are exposed by index as Na to Ne, index 0 to
            // 4, each with a magnitude key and a phase key, which gives ten entries. Keys and
            // indices must stay paired in this order, or a key would report another slot's value.
            doc.SetElement(pathPrefix + @"Developer.Status.VibDynChannel1.OrderResult.Na.Mag.DS",
                BlockDataSourceHelper.CreateBlockDataSource<PelraVia.GeneratedCode.StatusData, float>(address, blk => blk._OrderResult._Order[0]._Mag));

            doc.SetElement(pathPrefix + @"Developer.Status.VibDynChannel1.OrderResult.Na.Phase.DS",
                BlockDataSourceHelper.CreateBlockDataSource<PelraVia.GeneratedCode.StatusData, float>(address, blk => blk._OrderResult._Order[0]._Phase));

            doc.SetElement(pathPrefix + @"Developer.Status.VibDynChannel1.OrderResult.Nb.Mag.DS",
                BlockDataSourceHelper.CreateBlockDataSource<PelraVia.GeneratedCode.StatusData, float>(address, blk => blk._OrderResult._Order[1]._Mag));

            doc.SetElement(pathPrefix + @"Developer.Status.VibDynChannel1.OrderResult.Nb.Phase.DS",
                BlockDataSourceHelper.CreateBlockDataSource<PelraVia.GeneratedCode.StatusData, float>(address, blk => blk._OrderResult._Order[1]._Phase));

            doc.SetElement(pathPrefix + @"Developer.Status.VibDynChannel1.OrderResult.Nc.Mag.DS",
                BlockDataSourceHelper.CreateBlockDataSource<PelraVia.GeneratedCode.StatusData, float>(address, blk => blk._OrderResult._Order[2]._Mag));

            doc.SetElement(pathPrefix + @"Developer.Status.VibDynChannel1.OrderResult.Nc.Phase.DS",
                BlockDataSourceHelper.CreateBlockDataSource<PelraVia.GeneratedCode.StatusData, float>(address, blk => blk._OrderResult._Order[2]._Phase));

            doc.SetElement(pathPrefix + @"Developer.Status.VibDynChannel1.OrderResult.Nd.Mag.DS",
                BlockDataSourceHelper.CreateBlockDataSource<PelraVia.GeneratedCode.StatusData, float>(address, blk => blk._OrderResult._Order[3]._Mag));

            doc.SetElement(pathPrefix + @"Developer.Status.VibDynChannel1.OrderResult.Nd.Phase.DS",
                BlockDataSourceHelper.CreateBlockDataSource<PelraVia.GeneratedCode.StatusData, float>(address, blk => blk._OrderResult._Order[3]._Phase));

            doc.SetElement(pathPrefix + @"Developer.Status.VibDynChannel1.OrderResult.Ne.Mag.DS",
                BlockDataSourceHelper.CreateBlockDataSource<PelraVia.GeneratedCode.StatusData, float>(address, blk => blk._OrderResult._Order[4]._Mag));

            doc.SetElement(pathPrefix + @"Developer.Status.VibDynChannel1.OrderResult.Ne.Phase.DS",
                BlockDataSourceHelper.CreateBlockDataSource<PelraVia.GeneratedCode.StatusData, float>(address, blk => blk._OrderResult._Order[4]._Phase));

            // Keys under OrderResultRef read from the field _OrderRefResult, not _OrderResult. The
            // key and the field are worded differently, so a search for one name will not find the
            // other. The same Na to Ne mapping of indices 0 to 4 applies.
            doc.SetElement(pathPrefix + @"Developer.Status.VibDynChannel1.OrderResultRef.Na.Mag.DS",
                BlockDataSourceHelper.CreateBlockDataSource<PelraVia.GeneratedCode.StatusData, float>(address, blk => blk._OrderRefResult._Order[0]._Mag));

            doc.SetElement(pathPrefix + @"Developer.Status.VibDynChannel1.OrderResultRef.Na.Phase.DS",
                BlockDataSourceHelper.CreateBlockDataSource<PelraVia.GeneratedCode.StatusData, float>(address, blk => blk._OrderRefResult._Order[0]._Phase));

            doc.SetElement(pathPrefix + @"Developer.Status.VibDynChannel1.OrderResultRef.Nb.Mag.DS",
                BlockDataSourceHelper.CreateBlockDataSource<PelraVia.GeneratedCode.StatusData, float>(address, blk => blk._OrderRefResult._Order[1]._Mag));

            doc.SetElement(pathPrefix + @"Developer.Status.VibDynChannel1.OrderResultRef.Nb.Phase.DS",
                BlockDataSourceHelper.CreateBlockDataSource<PelraVia.GeneratedCode.StatusData, float>(address, blk => blk._OrderRefResult._Order[1]._Phase));

            doc.SetElement(pathPrefix + @"Developer.Status.VibDynChannel1.OrderResultRef.Nc.Mag.DS",
                BlockDataSourceHelper.CreateBlockDataSource<PelraVia.GeneratedCode.StatusData, float>(address, blk => blk._OrderRefResult._Order[2]._Mag));

            doc.SetElement(pathPrefix + @"Developer.Status.VibDynChannel1.OrderResultRef.Nc.Phase.DS",
                BlockDataSourceHelper.CreateBlockDataSource<PelraVia.GeneratedCode.StatusData, float>(address, blk => blk._OrderRefResult._Order[2]._Phase));

            doc.SetElement(pathPrefix + @"Developer.Status.VibDynChannel1.OrderResultRef.Nd.Mag.DS",
                BlockDataSourceHelper.CreateBlockDataSource<PelraVia.GeneratedCode.StatusData, float>(address, blk => blk._OrderRefResult._Order[3]._Mag));

            doc.SetElement(pathPrefix + @"Developer.Status.VibDynChannel1.OrderResultRef.Nd.Phase.DS",
                BlockDataSourceHelper.CreateBlockDataSource<PelraVia.GeneratedCode.StatusData, float>(address, blk => blk._OrderRefResult._Order[3]._Phase));

            doc.SetElement(pathPrefix + @"Developer.Status.VibDynChannel1.OrderResultRef.Ne.Mag.DS",
                BlockDataSourceHelper.CreateBlockDataSource<PelraVia.GeneratedCode.StatusData, float>(address, blk => blk._OrderRefResult._Order[4]._Mag));

            doc.SetElement(pathPrefix + @"Developer.Status.VibDynChannel1.OrderResultRef.Ne.Phase.DS",
                BlockDataSourceHelper.CreateBlockDataSource<PelraVia.GeneratedCode.StatusData, float>(address, blk => blk._OrderRefResult._Order[4]._Phase));

            // _CurrentSpeedRange is the only 16-bit field in the set, so its type argument is
            // Int16 rather than float.
            doc.SetElement(pathPrefix + @"Developer.Status.VibDynChannel1.CurrentSpeedRange.DS",
                BlockDataSourceHelper.CreateBlockDataSource<PelraVia.GeneratedCode.StatusData, Int16>(address, blk => blk._CurrentSpeedRange));

            // The remaining six entries are single float fields read straight off the top level of
            // the StatusData block, with no array indexing.
            doc.SetElement(pathPrefix + @"Developer.Status.VibDynChannel1.Peak2Peak.DS",
                BlockDataSourceHelper.CreateBlockDataSource<PelraVia.GeneratedCode.StatusData, float>(address, blk => blk._Peak2Peak));

            doc.SetElement(pathPrefix + @"Developer.Status.VibDynChannel1.RMS.DS",
                BlockDataSourceHelper.CreateBlockDataSource<PelraVia.GeneratedCode.StatusData, float>(address, blk => blk._RMS));

            doc.SetElement(pathPrefix + @"Developer.Status.VibDynChannel1.TachoFrequency.DS",
                BlockDataSourceHelper.CreateBlockDataSource<PelraVia.GeneratedCode.StatusData, float>(address, blk => blk._TachoFrequency));

            doc.SetElement(pathPrefix + @"Developer.Status.VibDynChannel1.VoltageDC.DS",
                BlockDataSourceHelper.CreateBlockDataSource<PelraVia.GeneratedCode.StatusData, float>(address, blk => blk._VoltageDC));

            doc.SetElement(pathPrefix + @"Developer.Status.VibDynChannel1.VoltagePeakPeakAC.DS",
                BlockDataSourceHelper.CreateBlockDataSource<PelraVia.GeneratedCode.StatusData, float>(address, blk => blk._VoltagePeakPeakAC));

            // Zero2Peak closes the channel 1 set of 28 entries: CurrTime, ten order results, ten
            // reference order results, CurrentSpeedRange and six scalar floats.
            doc.SetElement(pathPrefix + @"Developer.Status.VibDynChannel1.Zero2Peak.DS",
                BlockDataSourceHelper.CreateBlockDataSource<PelraVia.GeneratedCode.StatusData, float>(address, blk => blk._Zero2Peak));



            // Reassigning the local leaves the channel 1 sources unchanged. The address was passed
            // as an argument when each of them was created, and the lambdas do not refer to it.
            // From here on only the channel 2 calls get the new BlockAddress.
            address = new BlockAddress(24, 0x02, 0); //Start address of the blockdata array 24, 2

            // The channel 2 block repeats the channel 1 list entry for entry, with VibDynChannel2
            // in each key. Any field added to or removed from one channel has to be mirrored in
            // the other to keep the two key sets alike.
            doc.SetElement(pathPrefix + @"Developer.Status.VibDynChannel2.CurrTime.DS",
                BlockDataSourceHelper.CreateBlockDataSource<PelraVia.GeneratedCode.StatusData, int>(address, blk => blk._CurrTime));

            // Same index mapping as channel 1: Na is _Order[0] through Ne as _Order[4].
            doc.SetElement(pathPrefix + @"Developer.Status.VibDynChannel2.OrderResult.Na.Mag.DS",
                BlockDataSourceHelper.CreateBlockDataSource<PelraVia.GeneratedCode.StatusData, float>(address, blk => blk._OrderResult._Order[0]._Mag));

            doc.SetElement(pathPrefix + @"Developer.Status.VibDynChannel2.OrderResult.Na.Phase.DS",
                BlockDataSourceHelper.CreateBlockDataSource<PelraVia.GeneratedCode.StatusData, float>(address, blk => blk._OrderResult._Order[0]._Phase));

            doc.SetElement(pathPrefix + @"Developer.Status.VibDynChannel2.OrderResult.Nb.Mag.DS",
                BlockDataSourceHelper.CreateBlockDataSource<PelraVia.GeneratedCode.StatusData, float>(address, blk => blk._OrderResult._Order[1]._Mag));

            doc.SetElement(pathPrefix + @"Developer.Status.VibDynChannel2.OrderResult.Nb.Phase.DS",
                BlockDataSourceHelper.CreateBlockDataSource<PelraVia.GeneratedCode.StatusData, float>(address, blk => blk._OrderResult._Order[1]._Phase));

            doc.SetElement(pathPrefix + @"Developer.Status.VibDynChannel2.OrderResult.Nc.Mag.DS",
                BlockDataSourceHelper.CreateBlockDataSource<PelraVia.GeneratedCode.StatusData, float>(address, blk => blk._OrderResult._Order[2]._Mag));

            doc.SetElement(pathPrefix + @"Developer.Status.VibDynChannel2.OrderResult.Nc.Phase.DS",
                BlockDataSourceHelper.CreateBlockDataSource<PelraVia.GeneratedCode.StatusData, float>(address, blk => blk._OrderResult._Order[2]._Phase));

            doc.SetElement(pathPrefix + @"Developer.Status.VibDynChannel2.OrderResult.Nd.Mag.DS",
                BlockDataSourceHelper.CreateBlockDataSource<PelraVia.GeneratedCode.StatusData, float>(address, blk => blk._OrderResult._Order[3]._Mag));

            doc.SetElement(pathPrefix + @"Developer.Status.VibDynChannel2.OrderResult.Nd.Phase.DS",
                BlockDataSourceHelper.CreateBlockDataSource<PelraVia.GeneratedCode.StatusData, float>(address, blk => blk._OrderResult._Order[3]._Phase));

            doc.SetElement(pathPrefix + @"Developer.Status.VibDynChannel2.OrderResult.Ne.Mag.DS",
                BlockDataSourceHelper.CreateBlockDataSource<PelraVia.GeneratedCode.StatusData, float>(address, blk => blk._OrderResult._Order[4]._Mag));

            doc.SetElement(pathPrefix + @"Developer.Status.VibDynChannel2.OrderResult.Ne.Phase.DS",
                BlockDataSourceHelper.CreateBlockDataSource<PelraVia.GeneratedCode.StatusData, float>(address, blk => blk._OrderResult._Order[4]._Phase));

            // As for channel 1, the reference order results come from _OrderRefResult under
            // OrderResultRef keys.
            doc.SetElement(pathPrefix + @"Developer.Status.VibDynChannel2.OrderResultRef.Na.Mag.DS",
                BlockDataSourceHelper.CreateBlockDataSource<PelraVia.GeneratedCode.StatusData, float>(address, blk => blk._OrderRefResult._Order[0]._Mag));

            doc.SetElement(pathPrefix + @"Developer.Status.VibDynChannel2.OrderResultRef.Na.Phase.DS",
                BlockDataSourceHelper.CreateBlockDataSource<PelraVia.GeneratedCode.StatusData, float>(address, blk => blk._OrderRefResult._Order[0]._Phase));

            doc.SetElement(pathPrefix + @"Developer.Status.VibDynChannel2.OrderResultRef.Nb.Mag.DS",
                BlockDataSourceHelper.CreateBlockDataSource<PelraVia.GeneratedCode.StatusData, float>(address, blk => blk._OrderRefResult._Order[1]._Mag));

            doc.SetElement(pathPrefix + @"Developer.Status.VibDynChannel2.OrderResultRef.Nb.Phase.DS",
                BlockDataSourceHelper.CreateBlockDataSource<PelraVia.GeneratedCode.StatusData, float>(address, blk => blk._OrderRefResult._Order[1]._Phase));

            doc.SetElement(pathPrefix + @"Developer.Status.VibDynChannel2.OrderResultRef.Nc.Mag.DS",
                BlockDataSourceHelper.CreateBlockDataSource<PelraVia.GeneratedCode.StatusData, float>(address, blk => blk._OrderRefResult._Order[2]._Mag));

            doc.SetElement(pathPrefix + @"Developer.Status.VibDynChannel2.OrderResultRef.Nc.Phase.DS",
                BlockDataSourceHelper.CreateBlockDataSource<PelraVia.GeneratedCode.StatusData, float>(address, blk => blk._OrderRefResult._Order[2]._Phase));

            doc.SetElement(pathPrefix + @"Developer.Status.VibDynChannel2.OrderResultRef.Nd.Mag.DS",
                BlockDataSourceHelper.CreateBlockDataSource<PelraVia.GeneratedCode.StatusData, float>(address, blk => blk._OrderRefResult._Order[3]._Mag));

            doc.SetElement(pathPrefix + @"Developer.Status.VibDynChannel2.OrderResultRef.Nd.Phase.DS",
                BlockDataSourceHelper.CreateBlockDataSource<PelraVia.GeneratedCode.StatusData, float>(address, blk => blk._OrderRefResult._Order[3]._Phase));

            doc.SetElement(pathPrefix + @"Developer.Status.VibDynChannel2.OrderResultRef.Ne.Mag.DS",
                BlockDataSourceHelper.CreateBlockDataSource<PelraVia.GeneratedCode.StatusData, float>(address, blk => blk._OrderRefResult._Order[4]._Mag));

            doc.SetElement(pathPrefix + @"Developer.Status.VibDynChannel2.OrderResultRef.Ne.Phase.DS",
                BlockDataSourceHelper.CreateBlockDataSource<PelraVia.GeneratedCode.StatusData, float>(address, blk => blk._OrderRefResult._Order[4]._Phase));

            // Int16 again for the speed range, matching channel 1.
            doc.SetElement(pathPrefix + @"Developer.Status.VibDynChannel2.CurrentSpeedRange.DS",
                BlockDataSourceHelper.CreateBlockDataSource<PelraVia.GeneratedCode.StatusData, Int16>(address, blk => blk._CurrentSpeedRange));

            doc.SetElement(pathPrefix + @"Developer.Status.VibDynChannel2.Peak2Peak.DS",
                BlockDataSourceHelper.CreateBlockDataSource<PelraVia.GeneratedCode.StatusData, float>(address, blk => blk._Peak2Peak));

            doc.SetElement(pathPrefix + @"Developer.Status.VibDynChannel2.RMS.DS",
                BlockDataSourceHelper.CreateBlockDataSource<PelraVia.GeneratedCode.StatusData, float>(address, blk => blk._RMS));

            doc.SetElement(pathPrefix + @"Developer.Status.VibDynChannel2.TachoFrequency.DS",
                BlockDataSourceHelper.CreateBlockDataSource<PelraVia.GeneratedCode.StatusData, float>(address, blk => blk._TachoFrequency));

            doc.SetElement(pathPrefix + @"Developer.Status.VibDynChannel2.VoltageDC.DS",
                BlockDataSourceHelper.CreateBlockDataSource<PelraVia.GeneratedCode.StatusData, float>(address, blk => blk._VoltageDC));

            doc.SetElement(pathPrefix + @"Developer.Status.VibDynChannel2.VoltagePeakPeakAC.DS",
                BlockDataSourceHelper.CreateBlockDataSource<PelraVia.GeneratedCode.StatusData, float>(address, blk => blk._VoltagePeakPeakAC));

            // Last of the 28 channel 2 entries. After it the document holds both channels' keys,
            // and doc is the only output of the method.
            doc.SetElement(pathPrefix + @"Developer.Status.VibDynChannel2.Zero2Peak.DS",
                BlockDataSourceHelper.CreateBlockDataSource<PelraVia.GeneratedCode.StatusData, float>(address, blk => blk._Zero2Peak));
        }

    }
}
