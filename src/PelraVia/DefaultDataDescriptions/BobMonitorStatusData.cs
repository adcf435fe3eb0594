/*
 * Fills a BsonDocument with data-source entries that tell a reader where each device status value
 * is held. Each entry gives a block address and a typed field selector, and flag entries also give
 * a byte width and a bit mask. Every public Add method covers one family of status blocks. It
 * builds each key by joining the optional prefix to a fixed dotted path that ends in ".DS". The
 * two System builders share private helpers that publish one status word as a Raw entry followed
 * by its masked flags, and both finish by calling the system-flag helper. The class has no fields,
 * so the document passed in is the only state any call touches.
 */
using System;
using DravaRia.AtgCommunication;
using BsonParser;
namespace PelraVia.DefaultDataDescriptions
{
  /// <summary>
  /// Static registration helpers for the developer view. Each Add method writes entries named
  /// "&lt;pathPrefix&gt;Developer.Status.&lt;group&gt;....DS" into the given BsonDocument. Each
  /// entry binds a block address (block, channel, 0) to a typed field, or to a masked bit of a
  /// field, in a generated block struct.
  /// </summary>
  public class BobMonitorStatusData
  {
    /// <summary>
    /// Registers three readings for each PeakVue channel, six entries in all. With a pathPrefix of
    /// "Dev1.", the first key becomes "Dev1.Developer.Status.PeakVueChannel1.CurrTime.DS". Without
    /// a prefix, the key starts at "Developer".
    /// </summary>
    public static void AddStatusDataPeakVueCh1AndCh2(BsonDocument doc, string pathPrefix = "")
    {
      // PeakVue channels 1 and 2 are the same StatusDataPeakVue layout at block 0x25, and the two
      // blocks differ only in the channel byte.
      var block1 = new BlockAddress(0x25, 0x01, 0x0);
      // The second type argument is the return type of the selector lambda, so it follows the
      // field's type: int for CurrTime, and float for the two amplitude values that follow.
      doc.SetElement(pathPrefix + "Developer.Status.PeakVueChannel1.CurrTime.DS", BlockDataSourceHelper.CreateBlockDataSource<GeneratedCode.StatusDataPeakVue, int>(block1, (blk) => blk._CurrTime));
      // Peak2Peak and Zero2Peak use the same block1 address as CurrTime, so all three channel 1
      // entries describe fields of one block instance.
      doc.SetElement(pathPrefix + "Developer.Status.PeakVueChannel1.Peak2Peak.DS", BlockDataSourceHelper.CreateBlockDataSource<GeneratedCode.StatusDataPeakVue, float>(block1, (blk) => blk._Peak2Peak));
      // Zero2Peak is the last of the three channel 1 entries. Channel 2 registers the same three
      // key suffixes.
      doc.SetElement(pathPrefix + "Developer.Status.PeakVueChannel1.Zero2Peak.DS", BlockDataSourceHelper.CreateBlockDataSource<GeneratedCode.StatusDataPeakVue, float>(block1, (blk) => blk._Zero2Peak));
      // block2 differs from block1 only in the channel byte. If block1 were used below, the
      // channel 2 keys would describe channel 1 memory.
      var block2 = new BlockAddress(0x25, 0x02, 0x0);
      // Only the "PeakVueChannel2" segment and the address differ from the matching channel 1
      // line. The selector lambda is the same because the channel is chosen by the address, not by
      // the struct.
      doc.SetElement(pathPrefix + "Developer.Status.PeakVueChannel2.CurrTime.DS", BlockDataSourceHelper.CreateBlockDataSource<GeneratedCode.StatusDataPeakVue, int>(block2, (blk) => blk._CurrTime));
      // Peak2Peak for channel 2 reads the same float field of StatusDataPeakVue as channel 1, but
      // at channel byte 0x02.
      doc.SetElement(pathPrefix + "Developer.Status.PeakVueChannel2.Peak2Peak.DS", BlockDataSourceHelper.CreateBlockDataSource<GeneratedCode.StatusDataPeakVue, float>(block2, (blk) => blk._Peak2Peak));
      // Zero2Peak completes channel 2, so both channels publish the same three suffixes.
      doc.SetElement(pathPrefix + "Developer.Status.PeakVueChannel2.Zero2Peak.DS", BlockDataSourceHelper.CreateBlockDataSource<GeneratedCode.StatusDataPeakVue, float>(block2, (blk) => blk._Zero2Peak));
    }

    /// <summary>
    /// Registers 28 entries for each vibration channel, 56 in total, all through the StatusData
    /// layout. Each channel gets CurrTime, ten order-result values, ten reference-order values,
    /// CurrentSpeedRange and six float measurements, in that order.
    /// </summary>
    public static void AddStatusDataVibDynCh1AndCh2(BsonDocument doc, string pathPrefix = "")
    {
      // Block 24 is written in decimal, unlike the hexadecimal block numbers used elsewhere in
      // this class. It is 0x18.
      var address1 = new BlockAddress(24, 1, 0x0);
      // CurrTime is the only int entry in this block. Every order and measurement entry below is
      // read as float.
      doc.SetElement(pathPrefix + "Developer.Status.VibDynChannel1.CurrTime.DS", BlockDataSourceHelper.CreateBlockDataSource<GeneratedCode.StatusData, int>(address1, (blk) => blk._CurrTime));
      // OrderResult entries Na to Ne map to _Order[0] to _Order[4] in order. Each order
      // contributes a magnitude and a phase.
      doc.SetElement(pathPrefix + "Developer.Status.VibDynChannel1.OrderResult.Na.Mag.DS", BlockDataSourceHelper.CreateBlockDataSource<GeneratedCode.StatusData, float>(address1, (blk => blk._OrderResult._Order[0]._Mag)));
      // The Na phase entry reads the same _Order[0] element as the Na magnitude entry above. Each
      // order letter pairs the two fields of one array element.
      doc.SetElement(pathPrefix + "Developer.Status.VibDynChannel1.OrderResult.Na.Phase.DS", BlockDataSourceHelper.CreateBlockDataSource<GeneratedCode.StatusData, float>(address1, (blk => blk._OrderResult._Order[0]._Phase)));
      // Nb moves to index 1. Any constant index compiles, so a wrong index here would silently
      // make a key report a different order.
      doc.SetElement(pathPrefix + "Developer.Status.VibDynChannel1.OrderResult.Nb.Mag.DS", BlockDataSourceHelper.CreateBlockDataSource<GeneratedCode.StatusData, float>(address1, (blk => blk._OrderResult._Order[1]._Mag)));
      // The phase of Nb comes from the same element as its magnitude.
      doc.SetElement(pathPrefix + "Developer.Status.VibDynChannel1.OrderResult.Nb.Phase.DS", BlockDataSourceHelper.CreateBlockDataSource<GeneratedCode.StatusData, float>(address1, (blk => blk._OrderResult._Order[1]._Phase)));
      // Nc, the third letter, reads index 2.
      doc.SetElement(pathPrefix + "Developer.Status.VibDynChannel1.OrderResult.Nc.Mag.DS", BlockDataSourceHelper.CreateBlockDataSource<GeneratedCode.StatusData, float>(address1, (blk => blk._OrderResult._Order[2]._Mag)));
      // Nc phase keeps index 2.
      doc.SetElement(pathPrefix + "Developer.Status.VibDynChannel1.OrderResult.Nc.Phase.DS", BlockDataSourceHelper.CreateBlockDataSource<GeneratedCode.StatusData, float>(address1, (blk => blk._OrderResult._Order[2]._Phase)));
      // Nd reads index 3.
      doc.SetElement(pathPrefix + "Developer.Status.VibDynChannel1.OrderResult.Nd.Mag.DS", BlockDataSourceHelper.CreateBlockDataSource<GeneratedCode.StatusData, float>(address1, (blk => blk._OrderResult._Order[3]._Mag)));
      // Nd phase keeps index 3.
      doc.SetElement(pathPrefix + "Developer.Status.VibDynChannel1.OrderResult.Nd.Phase.DS", BlockDataSourceHelper.CreateBlockDataSource<GeneratedCode.StatusData, float>(address1, (blk => blk._OrderResult._Order[3]._Phase)));
      // Ne reads index 4, the highest index used. _Order must therefore hold at least five
      // elements for these selectors to be valid.
      doc.SetElement(pathPrefix + "Developer.Status.VibDynChannel1.OrderResult.Ne.Mag.DS", BlockDataSourceHelper.CreateBlockDataSource<GeneratedCode.StatusData, float>(address1, (blk => blk._OrderResult._Order[4]._Mag)));
      // Ne phase ends the ten result entries: five orders, each with a magnitude and a phase.
      doc.SetElement(pathPrefix + "Developer.Status.VibDynChannel1.OrderResult.Ne.Phase.DS", BlockDataSourceHelper.CreateBlockDataSource<GeneratedCode.StatusData, float>(address1, (blk => blk._OrderResult._Order[4]._Phase)));
      // OrderResultRef reads _OrderRefResult, a separate structure with the same five-order layout
      // as _OrderResult.
      doc.SetElement(pathPrefix + "Developer.Status.VibDynChannel1.OrderResultRef.Na.Mag.DS", BlockDataSourceHelper.CreateBlockDataSource<GeneratedCode.StatusData, float>(address1, (blk => blk._OrderRefResult._Order[0]._Mag)));
      // The keys use the segment "OrderResultRef", while the field is named _OrderRefResult. The
      // path and the field place "Ref" in different positions, so a text search on one name will
      // not find the other.
      doc.SetElement(pathPrefix + "Developer.Status.VibDynChannel1.OrderResultRef.Na.Phase.DS", BlockDataSourceHelper.CreateBlockDataSource<GeneratedCode.StatusData, float>(address1, (blk => blk._OrderRefResult._Order[0]._Phase)));
      // Nb in the reference set reads index 1, as in the result set.
      doc.SetElement(pathPrefix + "Developer.Status.VibDynChannel1.OrderResultRef.Nb.Mag.DS", BlockDataSourceHelper.CreateBlockDataSource<GeneratedCode.StatusData, float>(address1, (blk => blk._OrderRefResult._Order[1]._Mag)));
      doc.SetElement(pathPrefix + "Developer.Status.VibDynChannel1.OrderResultRef.Nb.Phase.DS", BlockDataSourceHelper.CreateBlockDataSource<GeneratedCode.StatusData, float>(address1, (blk => blk._OrderRefResult._Order[1]._Phase)));
      // Nc reference magnitude uses index 2.
      doc.SetElement(pathPrefix + "Developer.Status.VibDynChannel1.OrderResultRef.Nc.Mag.DS", BlockDataSourceHelper.CreateBlockDataSource<GeneratedCode.StatusData, float>(address1, (blk => blk._OrderRefResult._Order[2]._Mag)));
      doc.SetElement(pathPrefix + "Developer.Status.VibDynChannel1.OrderResultRef.Nc.Phase.DS", BlockDataSourceHelper.CreateBlockDataSource<GeneratedCode.StatusData, float>(address1, (blk => blk._OrderRefResult._Order[2]._Phase)));
      // Nd reference magnitude uses index 3.
      doc.SetElement(pathPrefix + "Developer.Status.VibDynChannel1.OrderResultRef.Nd.Mag.DS", BlockDataSourceHelper.CreateBlockDataSource<GeneratedCode.StatusData, float>(address1, (blk => blk._OrderRefResult._Order[3]._Mag)));
      doc.SetElement(pathPrefix + "Developer.Status.VibDynChannel1.OrderResultRef.Nd.Phase.DS", BlockDataSourceHelper.CreateBlockDataSource<GeneratedCode.StatusData, float>(address1, (blk => blk._OrderRefResult._Order[3]._Phase)));
      // Ne reference magnitude uses index 4, so _OrderRefResult._Order must also hold at least
      // five elements.
      doc.SetElement(pathPrefix + "Developer.Status.VibDynChannel1.OrderResultRef.Ne.Mag.DS", BlockDataSourceHelper.CreateBlockDataSource<GeneratedCode.StatusData, float>(address1, (blk => blk._OrderRefResult._Order[4]._Mag)));
      // This ends the ten reference entries, which match the result list entry for entry.
      doc.SetElement(pathPrefix + "Developer.Status.VibDynChannel1.OrderResultRef.Ne.Phase.DS", BlockDataSourceHelper.CreateBlockDataSource<GeneratedCode.StatusData, float>(address1, (blk => blk._OrderRefResult._Order[4]._Phase)));
      // CurrentSpeedRange is a 16-bit signed field, while the measured values in this block are
      // floats.
      doc.SetElement(pathPrefix + "Developer.Status.VibDynChannel1.CurrentSpeedRange.DS", BlockDataSourceHelper.CreateBlockDataSource<GeneratedCode.StatusData, Int16>(address1, (blk) => blk._CurrentSpeedRange));
      // The six scalar measurements follow in alphabetical key order. Channel 2 lists them in the
      // same order.
      doc.SetElement(pathPrefix + "Developer.Status.VibDynChannel1.Peak2Peak.DS", BlockDataSourceHelper.CreateBlockDataSource<GeneratedCode.StatusData, float>(address1, (blk) => blk._Peak2Peak));
      // RMS keeps its upper-case spelling in both the key and the field name.
      doc.SetElement(pathPrefix + "Developer.Status.VibDynChannel1.RMS.DS", BlockDataSourceHelper.CreateBlockDataSource<GeneratedCode.StatusData, float>(address1, (blk) => blk._RMS));
      // TachoFrequency is a float here. It is also a float in the static displacement block.
      doc.SetElement(pathPrefix + "Developer.Status.VibDynChannel1.TachoFrequency.DS", BlockDataSourceHelper.CreateBlockDataSource<GeneratedCode.StatusData, float>(address1, (blk) => blk._TachoFrequency));
      // VoltageDC and VoltagePeakPeakAC are two separate float fields. Their keys mirror the field
      // names without the leading underscore.
      doc.SetElement(pathPrefix + "Developer.Status.VibDynChannel1.VoltageDC.DS", BlockDataSourceHelper.CreateBlockDataSource<GeneratedCode.StatusData, float>(address1, (blk) => blk._VoltageDC));
      // The AC peak-to-peak voltage gets its own key next to the DC voltage.
      doc.SetElement(pathPrefix + "Developer.Status.VibDynChannel1.VoltagePeakPeakAC.DS", BlockDataSourceHelper.CreateBlockDataSource<GeneratedCode.StatusData, float>(address1, (blk) => blk._VoltagePeakPeakAC));
      // Zero2Peak is the 28th and last entry for channel 1.
      doc.SetElement(pathPrefix + "Developer.Status.VibDynChannel1.Zero2Peak.DS", BlockDataSourceHelper.CreateBlockDataSource<GeneratedCode.StatusData, float>(address1, (blk) => blk._Zero2Peak));

      // Channel 2 repeats channel 1's entries exactly, with channel byte 2. Any entry added to one
      // channel should be added to the other as well.
      var address2 = new BlockAddress(24, 2, 0x0);
      // address2 replaces address1 in every channel 2 entry. A leftover address1 on any line would
      // register a channel 2 key that reads channel 1 memory.
      doc.SetElement(pathPrefix + "Developer.Status.VibDynChannel2.CurrTime.DS", BlockDataSourceHelper.CreateBlockDataSource<GeneratedCode.StatusData, int>(address2, (blk) => blk._CurrTime));
      // The selector lambdas from here on are identical to channel 1's. Only the key segment and
      // the address change.
      doc.SetElement(pathPrefix + "Developer.Status.VibDynChannel2.OrderResult.Na.Mag.DS", BlockDataSourceHelper.CreateBlockDataSource<GeneratedCode.StatusData, float>(address2, (blk => blk._OrderResult._Order[0]._Mag)));
      doc.SetElement(pathPrefix + "Developer.Status.VibDynChannel2.OrderResult.Na.Phase.DS", BlockDataSourceHelper.CreateBlockDataSource<GeneratedCode.StatusData, float>(address2, (blk => blk._OrderResult._Order[0]._Phase)));
      doc.SetElement(pathPrefix + "Developer.Status.VibDynChannel2.OrderResult.Nb.Mag.DS", BlockDataSourceHelper.CreateBlockDataSource<GeneratedCode.StatusData, float>(address2, (blk => blk._OrderResult._Order[1]._Mag)));
      doc.SetElement(pathPrefix + "Developer.Status.VibDynChannel2.OrderResult.Nb.Phase.DS", BlockDataSourceHelper.CreateBlockDataSource<GeneratedCode.StatusData, float>(address2, (blk => blk._OrderResult._Order[1]._Phase)));
      // Nc again reads index 2 on channel 2.
      doc.SetElement(pathPrefix + "Developer.Status.VibDynChannel2.OrderResult.Nc.Mag.DS", BlockDataSourceHelper.CreateBlockDataSource<GeneratedCode.StatusData, float>(address2, (blk => blk._OrderResult._Order[2]._Mag)));
      doc.SetElement(pathPrefix + "Developer.Status.VibDynChannel2.OrderResult.Nc.Phase.DS", BlockDataSourceHelper.CreateBlockDataSource<GeneratedCode.StatusData, float>(address2, (blk => blk._OrderResult._Order[2]._Phase)));
      doc.SetElement(pathPrefix + "Developer.Status.VibDynChannel2.OrderResult.Nd.Mag.DS", BlockDataSourceHelper.CreateBlockDataSource<GeneratedCode.StatusData, float>(address2, (blk => blk._OrderResult._Order[3]._Mag)));
      doc.SetElement(pathPrefix + "Developer.Status.VibDynChannel2.OrderResult.Nd.Phase.DS", BlockDataSourceHelper.CreateBlockDataSource<GeneratedCode.StatusData, float>(address2, (blk => blk._OrderResult._Order[3]._Phase)));
      // Ne reads index 4, the same upper index as on channel 1.
      doc.SetElement(pathPrefix + "Developer.Status.VibDynChannel2.OrderResult.Ne.Mag.DS", BlockDataSourceHelper.CreateBlockDataSource<GeneratedCode.StatusData, float>(address2, (blk => blk._OrderResult._Order[4]._Mag)));
      doc.SetElement(pathPrefix + "Developer.Status.VibDynChannel2.OrderResult.Ne.Phase.DS", BlockDataSourceHelper.CreateBlockDataSource<GeneratedCode.StatusData, float>(address2, (blk => blk._OrderResult._Order[4]._Phase)));
      // The reference-order entries for channel 2 again read _OrderRefResult, with indices 0 to 4.
      doc.SetElement(pathPrefix + "Developer.Status.VibDynChannel2.OrderResultRef.Na.Mag.DS", BlockDataSourceHelper.CreateBlockDataSource<GeneratedCode.StatusData, float>(address2, (blk => blk._OrderRefResult._Order[0]._Mag)));
      doc.SetElement(pathPrefix + "Developer.Status.VibDynChannel2.OrderResultRef.Na.Phase.DS", BlockDataSourceHelper.CreateBlockDataSource<GeneratedCode.StatusData, float>(address2, (blk => blk._OrderRefResult._Order[0]._Phase)));
      doc.SetElement(pathPrefix + "Developer.Status.VibDynChannel2.OrderResultRef.Nb.Mag.DS", BlockDataSourceHelper.CreateBlockDataSource<GeneratedCode.StatusData, float>(address2, (blk => blk._OrderRefResult._Order[1]._Mag)));
      doc.SetElement(pathPrefix + "Developer.Status.VibDynChannel2.OrderResultRef.Nb.Phase.DS", BlockDataSourceHelper.CreateBlockDataSource<GeneratedCode.StatusData, float>(address2, (blk => blk._OrderRefResult._Order[1]._Phase)));
      doc.SetElement(pathPrefix + "Developer.Status.VibDynChannel2.OrderResultRef.Nc.Mag.DS", BlockDataSourceHelper.CreateBlockDataSource<GeneratedCode.StatusData, float>(address2, (blk => blk._OrderRefResult._Order[2]._Mag)));
      doc.SetElement(pathPrefix + "Developer.Status.VibDynChannel2.OrderResultRef.Nc.Phase.DS", BlockDataSourceHelper.CreateBlockDataSource<GeneratedCode.StatusData, float>(address2, (blk => blk._OrderRefResult._Order[2]._Phase)));
      // Nd reference for channel 2 reads index 3.
      doc.SetElement(pathPrefix + "Developer.Status.VibDynChannel2.OrderResultRef.Nd.Mag.DS", BlockDataSourceHelper.CreateBlockDataSource<GeneratedCode.StatusData, float>(address2, (blk => blk._OrderRefResult._Order[3]._Mag)));
      doc.SetElement(pathPrefix + "Developer.Status.VibDynChannel2.OrderResultRef.Nd.Phase.DS", BlockDataSourceHelper.CreateBlockDataSource<GeneratedCode.StatusData, float>(address2, (blk => blk._OrderRefResult._Order[3]._Phase)));
      doc.SetElement(pathPrefix + "Developer.Status.VibDynChannel2.OrderResultRef.Ne.Mag.DS", BlockDataSourceHelper.CreateBlockDataSource<GeneratedCode.StatusData, float>(address2, (blk => blk._OrderRefResult._Order[4]._Mag)));
      doc.SetElement(pathPrefix + "Developer.Status.VibDynChannel2.OrderResultRef.Ne.Phase.DS", BlockDataSourceHelper.CreateBlockDataSource<GeneratedCode.StatusData, float>(address2, (blk => blk._OrderRefResult._Order[4]._Phase)));
      // CurrentSpeedRange keeps the Int16 type argument on this channel too.
      doc.SetElement(pathPrefix + "Developer.Status.VibDynChannel2.CurrentSpeedRange.DS", BlockDataSourceHelper.CreateBlockDataSource<GeneratedCode.StatusData, Int16>(address2, (blk) => blk._CurrentSpeedRange));
      // The six scalar measurements follow in the same order as on channel 1.
      doc.SetElement(pathPrefix + "Developer.Status.VibDynChannel2.Peak2Peak.DS", BlockDataSourceHelper.CreateBlockDataSource<GeneratedCode.StatusData, float>(address2, (blk) => blk._Peak2Peak));
      doc.SetElement(pathPrefix + "Developer.Status.VibDynChannel2.RMS.DS", BlockDataSourceHelper.CreateBlockDataSource<GeneratedCode.StatusData, float>(address2, (blk) => blk._RMS));
      doc.SetElement(pathPrefix + "Developer.Status.VibDynChannel2.TachoFrequency.DS", BlockDataSourceHelper.CreateBlockDataSource<GeneratedCode.StatusData, float>(address2, (blk) => blk._TachoFrequency));
      doc.SetElement(pathPrefix + "Developer.Status.VibDynChannel2.VoltageDC.DS", BlockDataSourceHelper.CreateBlockDataSource<GeneratedCode.StatusData, float>(address2, (blk) => blk._VoltageDC));
      doc.SetElement(pathPrefix + "Developer.Status.VibDynChannel2.VoltagePeakPeakAC.DS", BlockDataSourceHelper.CreateBlockDataSource<GeneratedCode.StatusData, float>(address2, (blk) => blk._VoltagePeakPeakAC));
      // Zero2Peak closes channel 2, which brings the method to 56 entries.
      doc.SetElement(pathPrefix + "Developer.Status.VibDynChannel2.Zero2Peak.DS", BlockDataSourceHelper.CreateBlockDataSource<GeneratedCode.StatusData, float>(address2, (blk) => blk._Zero2Peak));
    }

    /// <summary>
    /// Registers seven entries for each static displacement channel, 14 in total. It loops over
    /// channels 1 and 2 instead of writing out each channel as the methods above do. The parameter
    /// is named bsonDoc here and doc elsewhere, but it plays the same role.
    /// </summary>
    public static void AddStatusDataDistStatCh1AndCh2(BsonDocument bsonDoc, string pathPrefix = "")
    {
      // Channels 1 and 2 share block 0x26. Only the channel field of the address changes, and the
      // channel number also forms part of the path.
      for (int channel = 1; channel <= 2; ++channel)
      {
        // The loop counter is cast to byte to fit the channel field of BlockAddress. This is
        // lossless for 1 and 2.
        var address = new BlockAddress(0x26, (byte)channel, 0x0);

        // Concatenating the int channel gives its decimal digits. Channel 2 yields
        // "Developer.Status.DistStatChannel2.", and each key suffix below depends on that trailing
        // dot.
        var path = pathPrefix + "Developer.Status.DistStatChannel" + channel + ".";

        // RestartTime below is read as uint, while CurrTime is read as int. Each type argument
        // follows its own field.
        bsonDoc.SetElement(path + "CurrTime.DS", BlockDataSourceHelper.CreateBlockDataSource<GeneratedCode.StatusDataStatic, int>(address, (blk) => blk._CurrTime));
        // Displacement is a float field of StatusDataStatic. It is read from the same per-channel
        // address as the other six entries.
        bsonDoc.SetElement(path + "Displacement.DS", BlockDataSourceHelper.CreateBlockDataSource<GeneratedCode.StatusDataStatic, float>(address, (blk) => blk._Displacement));
        // Peak2Peak has the same key suffix as in the vibration blocks, but the first type
        // argument selects StatusDataStatic.
        bsonDoc.SetElement(path + "Peak2Peak.DS", BlockDataSourceHelper.CreateBlockDataSource<GeneratedCode.StatusDataStatic, float>(address, (blk) => blk._Peak2Peak));
        // Zero2Peak is also read through StatusDataStatic.
        bsonDoc.SetElement(path + "Zero2Peak.DS", BlockDataSourceHelper.CreateBlockDataSource<GeneratedCode.StatusDataStatic, float>(address, (blk) => blk._Zero2Peak));
        // TachoFrequency appears here too and is read as float.
        bsonDoc.SetElement(path + "TachoFrequency.DS", BlockDataSourceHelper.CreateBlockDataSource<GeneratedCode.StatusDataStatic, float>(address, (blk) => blk._TachoFrequency));
        // RestartTime is the only unsigned field read in this block.
        bsonDoc.SetElement(path + "RestartTime.DS", BlockDataSourceHelper.CreateBlockDataSource<GeneratedCode.StatusDataStatic, uint>(address, (blk) => blk._RestartTime));
        // VoltageDC is the seventh and last entry for each channel.
        bsonDoc.SetElement(path + "VoltageDC.DS", BlockDataSourceHelper.CreateBlockDataSource<GeneratedCode.StatusDataStatic, float>(address, (blk) => blk._VoltageDC));
      }
    }

    /// <summary>
    /// Registers four entries for the combined displacement status: its int time stamp, the current
    /// displacement, and the minimum and maximum displacement.
    /// </summary>
    public static void AddStatusDataCombDistStatCh(BsonDocument doc, string pathPrefix = "")
    {
      // The combined displacement block has a single instance at channel 1 of block 0x27.
      var block1 = new BlockAddress(0x27, 0x01, 0x0);
      // The keys use "ChannelCombDistStat" with no channel number because this block has only one
      // instance.
      doc.SetElement(pathPrefix + "Developer.Status.ChannelCombDistStat.CurrTime.DS", BlockDataSourceHelper.CreateBlockDataSource<GeneratedCode.StatusDataCombStatic, int>(block1, (blk) => blk._CurrTime));
      // Displacement is a float field of StatusDataCombStatic, selected by the first type
      // argument.
      doc.SetElement(pathPrefix + "Developer.Status.ChannelCombDistStat.Displacement.DS", BlockDataSourceHelper.CreateBlockDataSource<GeneratedCode.StatusDataCombStatic, float>(block1, (blk) => blk._Displacement));
      // DisplacementMin and DisplacementMax read separate float fields. Their keys keep the Min
      // and Max suffixes of the field names.
      doc.SetElement(pathPrefix + "Developer.Status.ChannelCombDistStat.DisplacementMin.DS", BlockDataSourceHelper.CreateBlockDataSource<GeneratedCode.StatusDataCombStatic, float>(block1, (blk) => blk._DisplacementMin));
      doc.SetElement(pathPrefix + "Developer.Status.ChannelCombDistStat.DisplacementMax.DS", BlockDataSourceHelper.CreateBlockDataSource<GeneratedCode.StatusDataCombStatic, float>(block1, (blk) => blk._DisplacementMax));
    }

    /// <summary>
    /// Registers five entries for the combined vibration status: one int time stamp and four float
    /// values.
    /// </summary>
    public static void AddStatusDataCombCh(BsonDocument doc, string pathPrefix = "")
    {
      // The combined vibration block has a single instance at channel 1 of block 0x21.
      var block1 = new BlockAddress(0x21, 0x01, 0x0);
      // ChannelComb carries no number in its key, which matches the single instance at channel 1.
      doc.SetElement(pathPrefix + "Developer.Status.ChannelComb.CurrTime.DS", BlockDataSourceHelper.CreateBlockDataSource<GeneratedCode.StatusDataCombVib, int>(block1, (blk) => blk._CurrTime));
      // Peak2PeakAbsMax and Peak2PeakSqrtMax are distinct float fields of StatusDataCombVib, and
      // each gets its own key.
      doc.SetElement(pathPrefix + "Developer.Status.ChannelComb.Peak2PeakAbsMax.DS", BlockDataSourceHelper.CreateBlockDataSource<GeneratedCode.StatusDataCombVib, float>(block1, (blk) => blk._Peak2PeakAbsMax));
      // Peak2PeakSqrtMax keeps the field name in its key.
      doc.SetElement(pathPrefix + "Developer.Status.ChannelComb.Peak2PeakSqrtMax.DS", BlockDataSourceHelper.CreateBlockDataSource<GeneratedCode.StatusDataCombVib, float>(block1, (blk) => blk._Peak2PeakSqrtMax));
      // The path name "SZeroPeakVectMax" differs from the field name _Zero2PeakVectMax. Consumers
      // look entries up by the path, so renaming the path changes the lookup key.
      doc.SetElement(pathPrefix + "Developer.Status.ChannelComb.SZeroPeakVectMax.DS", BlockDataSourceHelper.CreateBlockDataSource<GeneratedCode.StatusDataCombVib, float>(block1, (blk) => blk._Zero2PeakVectMax));
      // Zero2PeakAdd keeps the field name in its key, unlike the entry above it.
      doc.SetElement(pathPrefix + "Developer.Status.ChannelComb.Zero2PeakAdd.DS", BlockDataSourceHelper.CreateBlockDataSource<GeneratedCode.StatusDataCombVib, float>(block1, (blk) => blk._Zero2PeakAdd));
    }

    /// <summary>
    /// Registers 15 entries for each speed channel, 30 in total, for channels 1 and 2.
    /// </summary>
    public static void AddSpeedStatusDataCh1AndCh2(BsonDocument doc, string pathPrefix = "")
    {
      // Speed channels are at block 0x20. Counters and flags use the integer widths of their
      // fields: UInt16 for teeth and overflow, byte for flags, and Int16 for sensor and trigger
      // levels.
      var address1 = new BlockAddress(0x20, 0x01, 0x0);
      // Acceleration is read as int, as are Speed, SpeedDiff, SpeedMin and SpeedMax below.
      doc.SetElement(pathPrefix + "Developer.Status.SpeedChannel1.Acceleration.DS", BlockDataSourceHelper.CreateBlockDataSource<GeneratedCode.StatusDataSpeed, int>(address1, (blk) => blk._Acceleration));
      // CurrentTeeth is read as a UInt16 count.
      doc.SetElement(pathPrefix + "Developer.Status.SpeedChannel1.CurrentTeeth.DS", BlockDataSourceHelper.CreateBlockDataSource<GeneratedCode.StatusDataSpeed, UInt16>(address1, (blk) => blk._CurrentTeeth));
      // The path says "SpeedDiff" while the field is _DiffSpeed. Likewise, SpeedMin and SpeedMax
      // read _MinSpeed and _MaxSpeed.
      doc.SetElement(pathPrefix + "Developer.Status.SpeedChannel1.SpeedDiff.DS", BlockDataSourceHelper.CreateBlockDataSource<GeneratedCode.StatusDataSpeed, int>(address1, (blk) => blk._DiffSpeed));
      // GapWarning is a byte. Like the other byte fields here, it is read whole with no width or
      // mask argument, so a reader gets the full byte and not one bit.
      doc.SetElement(pathPrefix + "Developer.Status.SpeedChannel1.GapWarning.DS", BlockDataSourceHelper.CreateBlockDataSource<GeneratedCode.StatusDataSpeed, byte>(address1, (blk) => blk._GapWarning));
      // SpeedMin reads _MinSpeed as int.
      doc.SetElement(pathPrefix + "Developer.Status.SpeedChannel1.SpeedMin.DS", BlockDataSourceHelper.CreateBlockDataSource<GeneratedCode.StatusDataSpeed, int>(address1, (blk) => blk._MinSpeed));
      // SpeedMax reads _MaxSpeed as int.
      doc.SetElement(pathPrefix + "Developer.Status.SpeedChannel1.SpeedMax.DS", BlockDataSourceHelper.CreateBlockDataSource<GeneratedCode.StatusDataSpeed, int>(address1, (blk) => blk._MaxSpeed));
      // RotDirection is also read as a whole byte.
      doc.SetElement(pathPrefix + "Developer.Status.SpeedChannel1.RotDirection.DS", BlockDataSourceHelper.CreateBlockDataSource<GeneratedCode.StatusDataSpeed, byte>(address1, (blk) => blk._RotDirection));
      // SensMax comes before SensMin in the list, the reverse of SpeedMin and SpeedMax above. Both
      // are Int16.
      doc.SetElement(pathPrefix + "Developer.Status.SpeedChannel1.SensMax.DS", BlockDataSourceHelper.CreateBlockDataSource<GeneratedCode.StatusDataSpeed, Int16>(address1, (blk) => blk._SensMax));
      doc.SetElement(pathPrefix + "Developer.Status.SpeedChannel1.SensMin.DS", BlockDataSourceHelper.CreateBlockDataSource<GeneratedCode.StatusDataSpeed, Int16>(address1, (blk) => blk._SensMin));
      // SensorError is a byte and is read whole.
      doc.SetElement(pathPrefix + "Developer.Status.SpeedChannel1.SensorError.DS", BlockDataSourceHelper.CreateBlockDataSource<GeneratedCode.StatusDataSpeed, byte>(address1, (blk) => blk._SensorError));
      // Speed is read as int, the same type as the derived speed values.
      doc.SetElement(pathPrefix + "Developer.Status.SpeedChannel1.Speed.DS", BlockDataSourceHelper.CreateBlockDataSource<GeneratedCode.StatusDataSpeed, int>(address1, (blk) => blk._Speed));
      // Standstill is another whole byte.
      doc.SetElement(pathPrefix + "Developer.Status.SpeedChannel1.Standstill.DS", BlockDataSourceHelper.CreateBlockDataSource<GeneratedCode.StatusDataSpeed, byte>(address1, (blk) => blk._Standstill));
      // TriggerLevelMax and TriggerLevelMin are Int16, so they can hold negative levels.
      doc.SetElement(pathPrefix + "Developer.Status.SpeedChannel1.TriggerLevelMax.DS", BlockDataSourceHelper.CreateBlockDataSource<GeneratedCode.StatusDataSpeed, Int16>(address1, (blk) => blk._TriggerLevelMax));
      doc.SetElement(pathPrefix + "Developer.Status.SpeedChannel1.TriggerLevelMin.DS", BlockDataSourceHelper.CreateBlockDataSource<GeneratedCode.StatusDataSpeed, Int16>(address1, (blk) => blk._TriggerLevelMin));
      // Overflow is read as UInt16 and is the 15th entry for channel 1.
      doc.SetElement(pathPrefix + "Developer.Status.SpeedChannel1.Overflow.DS", BlockDataSourceHelper.CreateBlockDataSource<GeneratedCode.StatusDataSpeed, UInt16>(address1, (blk) => blk._Overflow));

      // Channel 2 uses channel byte 0x02 with the same 15 keys and selectors as channel 1.
      var address2 = new BlockAddress(0x20, 0x02, 0x0);
      doc.SetElement(pathPrefix + "Developer.Status.SpeedChannel2.Acceleration.DS", BlockDataSourceHelper.CreateBlockDataSource<GeneratedCode.StatusDataSpeed, int>(address2, (blk) => blk._Acceleration));
      doc.SetElement(pathPrefix + "Developer.Status.SpeedChannel2.CurrentTeeth.DS", BlockDataSourceHelper.CreateBlockDataSource<GeneratedCode.StatusDataSpeed, UInt16>(address2, (blk) => blk._CurrentTeeth));
      // The SpeedDiff, SpeedMin and SpeedMax keys again read _DiffSpeed, _MinSpeed and _MaxSpeed.
      doc.SetElement(pathPrefix + "Developer.Status.SpeedChannel2.SpeedDiff.DS", BlockDataSourceHelper.CreateBlockDataSource<GeneratedCode.StatusDataSpeed, int>(address2, (blk) => blk._DiffSpeed));
      doc.SetElement(pathPrefix + "Developer.Status.SpeedChannel2.GapWarning.DS", BlockDataSourceHelper.CreateBlockDataSource<GeneratedCode.StatusDataSpeed, byte>(address2, (blk) => blk._GapWarning));
      doc.SetElement(pathPrefix + "Developer.Status.SpeedChannel2.SpeedMin.DS", BlockDataSourceHelper.CreateBlockDataSource<GeneratedCode.StatusDataSpeed, int>(address2, (blk) => blk._MinSpeed));
      doc.SetElement(pathPrefix + "Developer.Status.SpeedChannel2.SpeedMax.DS", BlockDataSourceHelper.CreateBlockDataSource<GeneratedCode.StatusDataSpeed, int>(address2, (blk) => blk._MaxSpeed));
      doc.SetElement(pathPrefix + "Developer.Status.SpeedChannel2.RotDirection.DS", BlockDataSourceHelper.CreateBlockDataSource<GeneratedCode.StatusDataSpeed, byte>(address2, (blk) => blk._RotDirection));
      // The sensor levels stay Int16 on channel 2.
      doc.SetElement(pathPrefix + "Developer.Status.SpeedChannel2.SensMax.DS", BlockDataSourceHelper.CreateBlockDataSource<GeneratedCode.StatusDataSpeed, Int16>(address2, (blk) => blk._SensMax));
      doc.SetElement(pathPrefix + "Developer.Status.SpeedChannel2.SensMin.DS", BlockDataSourceHelper.CreateBlockDataSource<GeneratedCode.StatusDataSpeed, Int16>(address2, (blk) => blk._SensMin));
      doc.SetElement(pathPrefix + "Developer.Status.SpeedChannel2.SensorError.DS", BlockDataSourceHelper.CreateBlockDataSource<GeneratedCode.StatusDataSpeed, byte>(address2, (blk) => blk._SensorError));
      doc.SetElement(pathPrefix + "Developer.Status.SpeedChannel2.Speed.DS", BlockDataSourceHelper.CreateBlockDataSource<GeneratedCode.StatusDataSpeed, int>(address2, (blk) => blk._Speed));
      doc.SetElement(pathPrefix + "Developer.Status.SpeedChannel2.Standstill.DS", BlockDataSourceHelper.CreateBlockDataSource<GeneratedCode.StatusDataSpeed, byte>(address2, (blk) => blk._Standstill));
      doc.SetElement(pathPrefix + "Developer.Status.SpeedChannel2.TriggerLevelMax.DS", BlockDataSourceHelper.CreateBlockDataSource<GeneratedCode.StatusDataSpeed, Int16>(address2, (blk) => blk._TriggerLevelMax));
      doc.SetElement(pathPrefix + "Developer.Status.SpeedChannel2.TriggerLevelMin.DS", BlockDataSourceHelper.CreateBlockDataSource<GeneratedCode.StatusDataSpeed, Int16>(address2, (blk) => blk._TriggerLevelMin));
      // Overflow ends channel 2, which mirrors the channel 1 list line for line.
      doc.SetElement(pathPrefix + "Developer.Status.SpeedChannel2.Overflow.DS", BlockDataSourceHelper.CreateBlockDataSource<GeneratedCode.StatusDataSpeed, UInt16>(address2, (blk) => blk._Overflow));
    }

    /// <summary>
    /// Registers 16 entries for each of the eight temperature/process channels, 128 entries in all,
    /// by calling the per-channel helper once per channel.
    /// </summary>
    public static void AddTempProcStatusData(BsonDocument doc, string pathPrefix = "")
    {
      // This covers channels 1 to 8 inclusive. channelNo is a byte, so a bound of 0xFF would make
      // ++ wrap to 0 and the loop would never end.
      for (byte channelNo = 0x01; channelNo <= 0x08; ++channelNo)
      {
        // The byte loop variable goes straight into the helper. The helper uses it both as the
        // address channel and as the decimal number in the key, so channel 8 gives "TempProc8".
        setTempProcStatusDataHelper(doc, channelNo, pathPrefix);
      }
    }

    /// <summary>
    /// Registers one temperature/process channel. Its paths use the channel number in decimal, so
    /// channel 1 becomes "TempProc1", and the same number selects the channel in the block address.
    /// </summary>
    private static void setTempProcStatusDataHelper(BsonDocument doc, byte channelNo, string pathPrefix)
    {
      // Block 0x24 holds temperature/process data. The second address field selects the channel,
      // and the third field is 0 for every status block in this class.
      var address = new BlockAddress(0x24, channelNo, 0x0);

      // CurrTime is read as UInt32 here, while the other status blocks read CurrTime as int. The
      // type argument must match the field type in the generated struct.
      doc.SetElement(pathPrefix + "Developer.Status.TempProc" + channelNo + ".CurrTime.DS", BlockDataSourceHelper.CreateBlockDataSource<GeneratedCode.StatusDataTempProc, UInt32>(address, (blk) => blk._CurrTime));
      // From here each measured quantity comes as a Min, current and Max triple of floats. There
      // are five triples, for voltage, current, resistance, temperature and process value.
      doc.SetElement(pathPrefix + "Developer.Status.TempProc" + channelNo + ".MinVoltageValue.DS", BlockDataSourceHelper.CreateBlockDataSource<GeneratedCode.StatusDataTempProc, float>(address, (blk) => blk._MinVoltageValue));
      // VoltageValue is the middle value of the voltage triple.
      doc.SetElement(pathPrefix + "Developer.Status.TempProc" + channelNo + ".VoltageValue.DS", BlockDataSourceHelper.CreateBlockDataSource<GeneratedCode.StatusDataTempProc, float>(address, (blk) => blk._VoltageValue));
      doc.SetElement(pathPrefix + "Developer.Status.TempProc" + channelNo + ".MaxVoltageValue.DS", BlockDataSourceHelper.CreateBlockDataSource<GeneratedCode.StatusDataTempProc, float>(address, (blk) => blk._MaxVoltageValue));
      // MinCurrentValue, CurrentValue and MaxCurrentValue form the second triple.
      doc.SetElement(pathPrefix + "Developer.Status.TempProc" + channelNo + ".MinCurrentValue.DS", BlockDataSourceHelper.CreateBlockDataSource<GeneratedCode.StatusDataTempProc, float>(address, (blk) => blk._MinCurrentValue));
      doc.SetElement(pathPrefix + "Developer.Status.TempProc" + channelNo + ".CurrentValue.DS", BlockDataSourceHelper.CreateBlockDataSource<GeneratedCode.StatusDataTempProc, float>(address, (blk) => blk._CurrentValue));
      doc.SetElement(pathPrefix + "Developer.Status.TempProc" + channelNo + ".MaxCurrentValue.DS", BlockDataSourceHelper.CreateBlockDataSource<GeneratedCode.StatusDataTempProc, float>(address, (blk) => blk._MaxCurrentValue));
      // The resistor values form the third triple.
      doc.SetElement(pathPrefix + "Developer.Status.TempProc" + channelNo + ".MinResistorValue.DS", BlockDataSourceHelper.CreateBlockDataSource<GeneratedCode.StatusDataTempProc, float>(address, (blk) => blk._MinResistorValue));
      doc.SetElement(pathPrefix + "Developer.Status.TempProc" + channelNo + ".ResistorValue.DS", BlockDataSourceHelper.CreateBlockDataSource<GeneratedCode.StatusDataTempProc, float>(address, (blk) => blk._ResistorValue));
      doc.SetElement(pathPrefix + "Developer.Status.TempProc" + channelNo + ".MaxResistorValue.DS", BlockDataSourceHelper.CreateBlockDataSource<GeneratedCode.StatusDataTempProc, float>(address, (blk) => blk._MaxResistorValue));
      // The temperature values form the fourth triple.
      doc.SetElement(pathPrefix + "Developer.Status.TempProc" + channelNo + ".MinTemperatureValue.DS", BlockDataSourceHelper.CreateBlockDataSource<GeneratedCode.StatusDataTempProc, float>(address, (blk) => blk._MinTemperatureValue));
      doc.SetElement(pathPrefix + "Developer.Status.TempProc" + channelNo + ".TemperatureValue.DS", BlockDataSourceHelper.CreateBlockDataSource<GeneratedCode.StatusDataTempProc, float>(address, (blk) => blk._TemperatureValue));
      doc.SetElement(pathPrefix + "Developer.Status.TempProc" + channelNo + ".MaxTemperatureValue.DS", BlockDataSourceHelper.CreateBlockDataSource<GeneratedCode.StatusDataTempProc, float>(address, (blk) => blk._MaxTemperatureValue));
      // The process values form the last triple. MaxProcessValue is the 16th entry for the
      // channel.
      doc.SetElement(pathPrefix + "Developer.Status.TempProc" + channelNo + ".MinProcessValue.DS", BlockDataSourceHelper.CreateBlockDataSource<GeneratedCode.StatusDataTempProc, float>(address, (blk) => blk._MinProcessValue));
      doc.SetElement(pathPrefix + "Developer.Status.TempProc" + channelNo + ".ProcessValue.DS", BlockDataSourceHelper.CreateBlockDataSource<GeneratedCode.StatusDataTempProc, float>(address, (blk) => blk._ProcessValue));
      doc.SetElement(pathPrefix + "Developer.Status.TempProc" + channelNo + ".MaxProcessValue.DS", BlockDataSourceHelper.CreateBlockDataSource<GeneratedCode.StatusDataTempProc, float>(address, (blk) => blk._MaxProcessValue));
    }

    /// <summary>
    /// This builds the same "Developer.Status.System." tree as AddSystemStatusData over the same
    /// block (0x19, 1). It differs only in how many entries it registers: 4 current outputs instead
    /// of 2, and different digital-input, display and function counts. Call only one of the two for
    /// a given prefix, because both write the same paths.
    /// </summary>
    public static void AddTempProcSystemStatusData(BsonDocument doc, string pathPrefix = "")
    {
      // This is the same block and channel as in AddSystemStatusData and the flag helper, so every
      // System key in this method describes the one SystemStatus block.
      var block1 = new BlockAddress(0x19, 0x01, 0x0);

      // The shared prefix already contains pathPrefix. Helpers that receive this string must not
      // add pathPrefix again.
      string DeveloperStatusSystemText = pathPrefix + "Developer.Status.System.";

      // AmbienteTemperature keeps the field's spelling in the key. It is the only float in this
      // method. Every other System entry is an unsigned integer word.
      doc.SetElement(pathPrefix + "Developer.Status.System.AmbienteTemperature.DS", BlockDataSourceHelper.CreateBlockDataSource<GeneratedCode.SystemStatus, float>(block1, (blk) => blk._AmbienteTemperature));

      // CurrentOut.n is 1-based in the path and reads array element n-1.
      doc.SetElement(pathPrefix + "Developer.Status.System.CurrentOut.1.DS", BlockDataSourceHelper.CreateBlockDataSource<GeneratedCode.SystemStatus, ushort>(block1, (blk => blk._CurrentOut[0])));
      // CurrentOut values are read as ushort, which is the same type as the UInt16 used by the
      // status-word helpers.
      doc.SetElement(pathPrefix + "Developer.Status.System.CurrentOut.2.DS", BlockDataSourceHelper.CreateBlockDataSource<GeneratedCode.SystemStatus, ushort>(block1, (blk => blk._CurrentOut[1])));
      doc.SetElement(pathPrefix + "Developer.Status.System.CurrentOut.3.DS", BlockDataSourceHelper.CreateBlockDataSource<GeneratedCode.SystemStatus, ushort>(block1, (blk => blk._CurrentOut[2])));
      // Index 3 is the highest CurrentOut index read, so _CurrentOut needs at least four elements
      // for this variant. AddSystemStatusData reads only indices 0 and 1.
      doc.SetElement(pathPrefix + "Developer.Status.System.CurrentOut.4.DS", BlockDataSourceHelper.CreateBlockDataSource<GeneratedCode.SystemStatus, ushort>(block1, (blk => blk._CurrentOut[3])));

      // Each current-output status word gets its own subtree containing a Raw entry and one entry
      // per mode or state bit.
      AddSystemStatusCurrentOutData(doc, pathPrefix + "Developer.Status.System.CurrentOutState.1.", block1,
       (blk => blk._CurrentOutStatus[0]));

      // Each call passes a key prefix that ends in "." because the helper appends "Raw.DS" and the
      // flag names directly.
      AddSystemStatusCurrentOutData(doc, pathPrefix + "Developer.Status.System.CurrentOutState.2.", block1,
        (blk => blk._CurrentOutStatus[1]));

      AddSystemStatusCurrentOutData(doc, pathPrefix + "Developer.Status.System.CurrentOutState.3.", block1,
        (blk => blk._CurrentOutStatus[2]));

      // Index 3 is the fourth and last current-output status word in this variant. Each word
      // yields ten entries.
      AddSystemStatusCurrentOutData(doc, pathPrefix + "Developer.Status.System.CurrentOutState.4.", block1,
        (blk => blk._CurrentOutStatus[3]));

      // This variant registers 2 digital inputs, 5 display words and 6 function words.
      // AddSystemStatusData registers 5, 4 and 20 of the same arrays. Each loop's upper bound must
      // stay within the length of the matching array in SystemStatus.
      for (int blockNr = 1; blockNr <= 2; ++blockNr)
      {
        // The loop numbers 1 and 2 become part of the key. With no prefix, the second gives
        // "Developer.Status.System.DigitalInStatus.2.".
        string str = DeveloperStatusSystemText + "DigitalInStatus." + blockNr + ".";

        // The lambda indexes with blockNr - 1, so entry numbers are 1-based in the path and
        // 0-based in the array. "DigitalInStatus.1" reads element 0.
        AddSystemStatusDigitalInData(doc, str, block1,
            (blk => blk._DigitalInStatus[blockNr - 1]));
      }

      // Six digital-output words are registered, the same count as in AddSystemStatusData.
      for (int blockNr = 1; blockNr <= 6; ++blockNr)
      {
        // The trailing dot lets the helper append its own entry names.
        string str = DeveloperStatusSystemText + "DigitalOutStatus." + blockNr + ".";

        // AddSystemStatusDigitalOutData publishes a Raw entry plus six flags for each word, so
        // this loop adds 42 entries.
        AddSystemStatusDigitalOutData(doc, str, block1,
            (blk => blk._DigitalOutStatus[blockNr - 1]));
      }

      // Display words get one entry each and are not split into flags.
      for (int blockNr = 1; blockNr <= 5; ++blockNr)
      {
        // Unlike the other loops, this key ends in ".DS" itself, because each display word is a
        // single entry and not a subtree.
        string str = DeveloperStatusSystemText + "DisplayStatus." + blockNr + ".DS";

        // The display word is read whole as ushort, with no width or mask argument.
        doc.SetElement(str, BlockDataSourceHelper.CreateBlockDataSource<GeneratedCode.SystemStatus, ushort>(block1,
            (blk => blk._DisplayStatus[blockNr - 1])));
      }

      // Twenty logic words are registered, the same count as in AddSystemStatusData.
      for (int blockNr = 1; blockNr <= 20; ++blockNr)
      {
        string str = DeveloperStatusSystemText + "Logic." + blockNr + ".";

        // Each logic word yields ten entries, Raw, STATUS and eight inputs, so this loop adds 200.
        AddSystemStatusLogicData(doc, str, block1,
            (blk => blk._LogicStatus[blockNr - 1]));
      }

      // This variant has six function words. AddSystemStatusData has twenty.
      for (int blockNr = 1; blockNr <= 6; ++blockNr)
      {
        string str = DeveloperStatusSystemText + "FunctionStatus." + blockNr + ".";

        // Each function word yields three entries, Raw, enable and active, for 18 in total.
        AddSystemStatusFunctionData(doc, str, block1,
            (blk => blk._FunctionStatus[blockNr - 1]));
      }

      // Forty monitoring words, the same count as in the other builder. _MonitoringStatus must
      // therefore hold at least 40 elements.
      for (int blockNr = 1; blockNr <= 40; ++blockNr)
      {
        string str = DeveloperStatusSystemText + "MonitoringStatus." + blockNr + ".";

        // Each monitoring word yields eleven entries, Raw plus ten flags, so this loop adds 440.
        AddSystemStatusMonitorData(doc, str, block1,
            (blk => blk._MonitoringStatus[blockNr - 1]));
      }

      // The System tree uses two mask widths: the overall system status word is read as a UInt32
      // with a width argument of 4, while the per-channel status words are read as UInt16 with a
      // width argument of 2. Each flag entry combines one of these words with a single-bit mask.
      AddSystemStatusFlags(doc, DeveloperStatusSystemText);
    }

    /// <summary>
    /// Publishes the 32-bit system status word as a Raw entry plus 29 labelled single-bit entries
    /// under "SystemStatus.". The argument must already contain the caller's prefix and end in "."
    /// because only "SystemStatus." is appended here.
    /// </summary>
    private static void AddSystemStatusFlags(BsonDocument doc, string DeveloperStatusSystemText)
    {
      // This is the same block and channel (0x19, 1) as the System block built by both callers.
      // The flag word therefore comes from the same memory as the other System entries.
      var block1 = new BlockAddress(0x19, 0x01, 0x0);

      // The masks are read from instance members of the generated constants class, so an instance
      // must be created first. They are not static constants.
      var systemStateConst = new GeneratedCode.SystemStateConst();

      // The flag keys built from this string contain a space and a colon. A reader must therefore
      // match the whole label exactly, including the computed bit number.
      var str = DeveloperStatusSystemText + "SystemStatus.";

      // The raw 32-bit word is published next to the per-bit entries, so the whole word can be
      // compared with the individual flags it was split into.
      doc.SetElement(str + "Raw.DS", BlockDataSourceHelper.CreateBlockDataSource<GeneratedCode.SystemStatus, UInt32>(block1, (blk) => blk._SystemStatus));
      // The label's bit number is the base-2 log of the mask, truncated to an int. For example, a
      // mask of 0x00000400 gives "Bit 10: SENSOR_IDX1_NOK". Only single-bit masks produce a
      // meaningful number here. A mask such as 0x00000600 would also be labelled "Bit 10", because
      // the fraction is cut off.
      doc.SetElement(str + "Bit " + (int)Math.Log(systemStateConst.SENSOR_IDX1_NOK, 2) + ": SENSOR_IDX1_NOK.DS", BlockDataSourceHelper.CreateBlockDataSource<GeneratedCode.SystemStatus, UInt32>(block1, (blk) => blk._SystemStatus, 4, systemStateConst.SENSOR_IDX1_NOK));
      // Each label is computed from the mask value at registration time. If a mask changes in the
      // generated class, its key changes with it.
      doc.SetElement(str + "Bit " + (int)Math.Log(systemStateConst.SENSOR_IDX2_NOK, 2) + ": SENSOR_IDX2_NOK.DS", BlockDataSourceHelper.CreateBlockDataSource<GeneratedCode.SystemStatus, UInt32>(block1, (blk) => blk._SystemStatus, 4, systemStateConst.SENSOR_IDX2_NOK));
      doc.SetElement(str + "Bit " + (int)Math.Log(systemStateConst.SENSOR_IDX3_NOK, 2) + ": SENSOR_IDX3_NOK.DS", BlockDataSourceHelper.CreateBlockDataSource<GeneratedCode.SystemStatus, UInt32>(block1, (blk) => blk._SystemStatus, 4, systemStateConst.SENSOR_IDX3_NOK));
      doc.SetElement(str + "Bit " + (int)Math.Log(systemStateConst.SENSOR_IDX4_NOK, 2) + ": SENSOR_IDX4_NOK.DS", BlockDataSourceHelper.CreateBlockDataSource<GeneratedCode.SystemStatus, UInt32>(block1, (blk) => blk._SystemStatus, 4, systemStateConst.SENSOR_IDX4_NOK));
      doc.SetElement(str + "Bit " + (int)Math.Log(systemStateConst.SENSOR_IDX5_NOK, 2) + ": SENSOR_IDX5_NOK.DS", BlockDataSourceHelper.CreateBlockDataSource<GeneratedCode.SystemStatus, UInt32>(block1, (blk) => blk._SystemStatus, 4, systemStateConst.SENSOR_IDX5_NOK));
      doc.SetElement(str + "Bit " + (int)Math.Log(systemStateConst.SENSOR_IDX6_NOK, 2) + ": SENSOR_IDX6_NOK.DS", BlockDataSourceHelper.CreateBlockDataSource<GeneratedCode.SystemStatus, UInt32>(block1, (blk) => blk._SystemStatus, 4, systemStateConst.SENSOR_IDX6_NOK));
      doc.SetElement(str + "Bit " + (int)Math.Log(systemStateConst.SENSOR_IDX7_NOK, 2) + ": SENSOR_IDX7_NOK.DS", BlockDataSourceHelper.CreateBlockDataSource<GeneratedCode.SystemStatus, UInt32>(block1, (blk) => blk._SystemStatus, 4, systemStateConst.SENSOR_IDX7_NOK));
      doc.SetElement(str + "Bit " + (int)Math.Log(systemStateConst.SENSOR_IDX8_NOK, 2) + ": SENSOR_IDX8_NOK.DS", BlockDataSourceHelper.CreateBlockDataSource<GeneratedCode.SystemStatus, UInt32>(block1, (blk) => blk._SystemStatus, 4, systemStateConst.SENSOR_IDX8_NOK));
      // The AC and DC signal flags cover two indices each, while the sensor flags cover eight.
      doc.SetElement(str + "Bit " + (int)Math.Log(systemStateConst.SIGNAL_AC_IDX1_NOK, 2) + ": SIGNAL_AC_IDX1_NOK.DS", BlockDataSourceHelper.CreateBlockDataSource<GeneratedCode.SystemStatus, UInt32>(block1, (blk) => blk._SystemStatus, 4, systemStateConst.SIGNAL_AC_IDX1_NOK));
      doc.SetElement(str + "Bit " + (int)Math.Log(systemStateConst.SIGNAL_AC_IDX2_NOK, 2) + ": SIGNAL_AC_IDX2_NOK.DS", BlockDataSourceHelper.CreateBlockDataSource<GeneratedCode.SystemStatus, UInt32>(block1, (blk) => blk._SystemStatus, 4, systemStateConst.SIGNAL_AC_IDX2_NOK));
      doc.SetElement(str + "Bit " + (int)Math.Log(systemStateConst.SIGNAL_DC_IDX1_NOK, 2) + ": SIGNAL_DC_IDX1_NOK.DS", BlockDataSourceHelper.CreateBlockDataSource<GeneratedCode.SystemStatus, UInt32>(block1, (blk) => blk._SystemStatus, 4, systemStateConst.SIGNAL_DC_IDX1_NOK));
      doc.SetElement(str + "Bit " + (int)Math.Log(systemStateConst.SIGNAL_DC_IDX2_NOK, 2) + ": SIGNAL_DC_IDX2_NOK.DS", BlockDataSourceHelper.CreateBlockDataSource<GeneratedCode.SystemStatus, UInt32>(block1, (blk) => blk._SystemStatus, 4, systemStateConst.SIGNAL_DC_IDX2_NOK));
      // Every entry passes the same selector, UInt32 type and width 4. Only the mask and the label
      // differ.
      doc.SetElement(str + "Bit " + (int)Math.Log(systemStateConst.TEMP_SHUTDOWN, 2) + ": TEMP_SHUTDOWN.DS", BlockDataSourceHelper.CreateBlockDataSource<GeneratedCode.SystemStatus, UInt32>(block1, (blk) => blk._SystemStatus, 4, systemStateConst.TEMP_SHUTDOWN));
      doc.SetElement(str + "Bit " + (int)Math.Log(systemStateConst.TEMP_ALARM, 2) + ": TEMP_ALARM.DS", BlockDataSourceHelper.CreateBlockDataSource<GeneratedCode.SystemStatus, UInt32>(block1, (blk) => blk._SystemStatus, 4, systemStateConst.TEMP_ALARM));
      doc.SetElement(str + "Bit " + (int)Math.Log(systemStateConst.SW_ERR, 2) + ": SW_ERR.DS", BlockDataSourceHelper.CreateBlockDataSource<GeneratedCode.SystemStatus, UInt32>(block1, (blk) => blk._SystemStatus, 4, systemStateConst.SW_ERR));
      doc.SetElement(str + "Bit " + (int)Math.Log(systemStateConst.HW_ERR, 2) + ": HW_ERR.DS", BlockDataSourceHelper.CreateBlockDataSource<GeneratedCode.SystemStatus, UInt32>(block1, (blk) => blk._SystemStatus, 4, systemStateConst.HW_ERR));
      doc.SetElement(str + "Bit " + (int)Math.Log(systemStateConst.BYPASS, 2) + ": BYPASS.DS", BlockDataSourceHelper.CreateBlockDataSource<GeneratedCode.SystemStatus, UInt32>(block1, (blk) => blk._SystemStatus, 4, systemStateConst.BYPASS));
      // The SUPPR_ flags cover only sensor indices 1 and 2.
      doc.SetElement(str + "Bit " + (int)Math.Log(systemStateConst.SUPPR_SENSOR_IDX1_NOK, 2) + ": SUPPR_SENSOR_IDX1_NOK.DS", BlockDataSourceHelper.CreateBlockDataSource<GeneratedCode.SystemStatus, UInt32>(block1, (blk) => blk._SystemStatus, 4, systemStateConst.SUPPR_SENSOR_IDX1_NOK));
      doc.SetElement(str + "Bit " + (int)Math.Log(systemStateConst.SUPPR_SENSOR_IDX2_NOK, 2) + ": SUPPR_SENSOR_IDX2_NOK.DS", BlockDataSourceHelper.CreateBlockDataSource<GeneratedCode.SystemStatus, UInt32>(block1, (blk) => blk._SystemStatus, 4, systemStateConst.SUPPR_SENSOR_IDX2_NOK));
      // ERR_DELAYED and the _DELAYED flags after it are separate masks from the undelayed flags
      // above, so each gets its own key.
      doc.SetElement(str + "Bit " + (int)Math.Log(systemStateConst.ERR_DELAYED, 2) + ": ERR_DELAYED.DS", BlockDataSourceHelper.CreateBlockDataSource<GeneratedCode.SystemStatus, UInt32>(block1, (blk) => blk._SystemStatus, 4, systemStateConst.ERR_DELAYED));
      doc.SetElement(str + "Bit " + (int)Math.Log(systemStateConst.SENSOR_IDX1_NOK_DELAYED, 2) + ": SENSOR_IDX1_NOK_DELAYED.DS", BlockDataSourceHelper.CreateBlockDataSource<GeneratedCode.SystemStatus, UInt32>(block1, (blk) => blk._SystemStatus, 4, systemStateConst.SENSOR_IDX1_NOK_DELAYED));
      doc.SetElement(str + "Bit " + (int)Math.Log(systemStateConst.SENSOR_IDX2_NOK_DELAYED, 2) + ": SENSOR_IDX2_NOK_DELAYED.DS", BlockDataSourceHelper.CreateBlockDataSource<GeneratedCode.SystemStatus, UInt32>(block1, (blk) => blk._SystemStatus, 4, systemStateConst.SENSOR_IDX2_NOK_DELAYED));
      doc.SetElement(str + "Bit " + (int)Math.Log(systemStateConst.SIGNAL_AC_IDX1_NOK_DELAYED, 2) + ": SIGNAL_AC_IDX1_NOK_DELAYED.DS", BlockDataSourceHelper.CreateBlockDataSource<GeneratedCode.SystemStatus, UInt32>(block1, (blk) => blk._SystemStatus, 4, systemStateConst.SIGNAL_AC_IDX1_NOK_DELAYED));
      doc.SetElement(str + "Bit " + (int)Math.Log(systemStateConst.SIGNAL_AC_IDX2_NOK_DELAYED, 2) + ": SIGNAL_AC_IDX2_NOK_DELAYED.DS", BlockDataSourceHelper.CreateBlockDataSource<GeneratedCode.SystemStatus, UInt32>(block1, (blk) => blk._SystemStatus, 4, systemStateConst.SIGNAL_AC_IDX2_NOK_DELAYED));
      doc.SetElement(str + "Bit " + (int)Math.Log(systemStateConst.SIGNAL_DC_IDX1_NOK_DELAYED, 2) + ": SIGNAL_DC_IDX1_NOK_DELAYED.DS", BlockDataSourceHelper.CreateBlockDataSource<GeneratedCode.SystemStatus, UInt32>(block1, (blk) => blk._SystemStatus, 4, systemStateConst.SIGNAL_DC_IDX1_NOK_DELAYED));
      doc.SetElement(str + "Bit " + (int)Math.Log(systemStateConst.SIGNAL_DC_IDX2_NOK_DELAYED, 2) + ": SIGNAL_DC_IDX2_NOK_DELAYED.DS", BlockDataSourceHelper.CreateBlockDataSource<GeneratedCode.SystemStatus, UInt32>(block1, (blk) => blk._SystemStatus, 4, systemStateConst.SIGNAL_DC_IDX2_NOK_DELAYED));
      // TEST_VALUE_1_ACTIVE and TEST_VALUE_2_ACTIVE use the same single-bit labelling.
      doc.SetElement(str + "Bit " + (int)Math.Log(systemStateConst.TEST_VALUE_1_ACTIVE, 2) + ": TEST_VALUE_1_ACTIVE.DS", BlockDataSourceHelper.CreateBlockDataSource<GeneratedCode.SystemStatus, UInt32>(block1, (blk) => blk._SystemStatus, 4, systemStateConst.TEST_VALUE_1_ACTIVE));
      doc.SetElement(str + "Bit " + (int)Math.Log(systemStateConst.TEST_VALUE_2_ACTIVE, 2) + ": TEST_VALUE_2_ACTIVE.DS", BlockDataSourceHelper.CreateBlockDataSource<GeneratedCode.SystemStatus, UInt32>(block1, (blk) => blk._SystemStatus, 4, systemStateConst.TEST_VALUE_2_ACTIVE));
      // STATUS_NOT_OPERATIONAL is the last of the 29 flag entries.
      doc.SetElement(str + "Bit " + (int)Math.Log(systemStateConst.STATUS_NOT_OPERATIONAL, 2) + ": STATUS_NOT_OPERATIONAL.DS", BlockDataSourceHelper.CreateBlockDataSource<GeneratedCode.SystemStatus, UInt32>(block1, (blk) => blk._SystemStatus, 4, systemStateConst.STATUS_NOT_OPERATIONAL));
    }

    /// <summary>
    /// Publishes a monitor status word as its raw UInt16 value plus one entry per flag mask from
    /// the generated MonitorStateConst. pathPrefix must end in "." because the entry names are
    /// appended directly.
    /// </summary>
    private static void AddSystemStatusMonitorData(BsonDocument doc, string pathPrefix, BlockAddress ba_SystemState, System.Linq.Expressions.Expression<Func<GeneratedCode.SystemStatus, UInt16>> monitorBlockExp)
    {
      // A new instance is created on every call because the masks are instance members. Each
      // System builder calls this helper 40 times.
      GeneratedCode.MonitorStateConst monitorStateFlags = new GeneratedCode.MonitorStateConst();

      // Raw passes no width or mask, so it publishes the whole 16-bit word.
      doc.SetElement(pathPrefix + "Raw.DS", BlockDataSourceHelper.CreateBlockDataSource<GeneratedCode.SystemStatus, UInt16>(
        ba_SystemState, monitorBlockExp));
      // Flag entries pass width 2 and one mask. Unlike AddSystemStatusFlags, the keys use the bare
      // constant name with no "Bit n:" label.
      doc.SetElement(pathPrefix + "STATUS_MON_GWM_ACTIVE.DS", BlockDataSourceHelper.CreateBlockDataSource<GeneratedCode.SystemStatus, UInt16>(
        ba_SystemState, monitorBlockExp, 2, monitorStateFlags.STATUS_MON_GWM_ACTIVE));
      doc.SetElement(pathPrefix + "STATUS_MON_GWM_ENABLED.DS", BlockDataSourceHelper.CreateBlockDataSource<GeneratedCode.SystemStatus, UInt16>(
        ba_SystemState, monitorBlockExp, 2, monitorStateFlags.STATUS_MON_GWM_ENABLED));
      doc.SetElement(pathPrefix + "STATUS_MON_IS_NOK.DS", BlockDataSourceHelper.CreateBlockDataSource<GeneratedCode.SystemStatus, UInt16>(
        ba_SystemState, monitorBlockExp, 2, monitorStateFlags.STATUS_MON_IS_NOK));
      // The latch flags come as an ACTIVE and ENABLED pair, and each mask gets its own entry.
      doc.SetElement(pathPrefix + "STATUS_MON_LATCH_ACTIVE.DS", BlockDataSourceHelper.CreateBlockDataSource<GeneratedCode.SystemStatus, UInt16>(
        ba_SystemState, monitorBlockExp, 2, monitorStateFlags.STATUS_MON_LATCH_ACTIVE));
      doc.SetElement(pathPrefix + "STATUS_MON_LATCH_ENABLED.DS", BlockDataSourceHelper.CreateBlockDataSource<GeneratedCode.SystemStatus, UInt16>(
        ba_SystemState, monitorBlockExp, 2, monitorStateFlags.STATUS_MON_LATCH_ENABLED));
      // The lower and upper hysteresis flags are separate masks.
      doc.SetElement(pathPrefix + "STATUS_MON_LOWER_HYST_ON.DS", BlockDataSourceHelper.CreateBlockDataSource<GeneratedCode.SystemStatus, UInt16>(
        ba_SystemState, monitorBlockExp, 2, monitorStateFlags.STATUS_MON_LOWER_HYST_ON));
      doc.SetElement(pathPrefix + "STATUS_MON_UPPER_HYST_ON.DS", BlockDataSourceHelper.CreateBlockDataSource<GeneratedCode.SystemStatus, UInt16>(
        ba_SystemState, monitorBlockExp, 2, monitorStateFlags.STATUS_MON_UPPER_HYST_ON));
      // The suppression flags also come as an ACTIVE and ENABLED pair.
      doc.SetElement(pathPrefix + "STATUS_MON_SUPPR_ACTIVE.DS", BlockDataSourceHelper.CreateBlockDataSource<GeneratedCode.SystemStatus, UInt16>(
        ba_SystemState, monitorBlockExp, 2, monitorStateFlags.STATUS_MON_SUPPR_ACTIVE));
      doc.SetElement(pathPrefix + "STATUS_MON_SUPPR_ENABLED.DS", BlockDataSourceHelper.CreateBlockDataSource<GeneratedCode.SystemStatus, UInt16>(
        ba_SystemState, monitorBlockExp, 2, monitorStateFlags.STATUS_MON_SUPPR_ENABLED));
      // PROCVAL_ENABLED is the tenth flag, which gives eleven entries per monitoring word.
      doc.SetElement(pathPrefix + "STATUS_MON_PROCVAL_ENABLED.DS", BlockDataSourceHelper.CreateBlockDataSource<GeneratedCode.SystemStatus, UInt16>(
        ba_SystemState, monitorBlockExp, 2, monitorStateFlags.STATUS_MON_PROCVAL_ENABLED));
    }

    /// <summary>
    /// Publishes a digital-input status word as its raw value plus one entry per flag. The masks
    /// come from DigitalInStateConst.
    /// </summary>
    private static void AddSystemStatusDigitalInData(BsonDocument doc, string pathPrefix, BlockAddress ba_SystemState, System.Linq.Expressions.Expression<Func<GeneratedCode.SystemStatus, UInt16>> digitalInBlockExp)
    {
      // A new instance is created per call. AddTempProcSystemStatusData calls this helper twice
      // and AddSystemStatusData calls it five times.
      GeneratedCode.DigitalInStateConst digitalInStateFlags = new GeneratedCode.DigitalInStateConst();

      // Raw publishes the whole input word.
      doc.SetElement(pathPrefix + "Raw.DS", BlockDataSourceHelper.CreateBlockDataSource<GeneratedCode.SystemStatus, UInt16>(
        ba_SystemState, digitalInBlockExp));
      // Each flag entry passes width 2, which matches the UInt16 word.
      doc.SetElement(pathPrefix + "STATUS_DIG_IN_ENABLED.DS", BlockDataSourceHelper.CreateBlockDataSource<GeneratedCode.SystemStatus, UInt16>(
        ba_SystemState, digitalInBlockExp, 2, digitalInStateFlags.STATUS_DIG_IN_ENABLED));
      doc.SetElement(pathPrefix + "STATUS_DIG_IN_ACTIVE.DS", BlockDataSourceHelper.CreateBlockDataSource<GeneratedCode.SystemStatus, UInt16>(
        ba_SystemState, digitalInBlockExp, 2, digitalInStateFlags.STATUS_DIG_IN_ACTIVE));
      // The polarity flag is published the same way as the enable and active flags.
      doc.SetElement(pathPrefix + "STATUS_DIG_IN_POLARITY_HIGH.DS", BlockDataSourceHelper.CreateBlockDataSource<GeneratedCode.SystemStatus, UInt16>(
        ba_SystemState, digitalInBlockExp, 2, digitalInStateFlags.STATUS_DIG_IN_POLARITY_HIGH));
      // The three DEBOUNCE masks get three separate entries.
      doc.SetElement(pathPrefix + "STATUS_DIG_IN_DEBOUNCE_ENABLED.DS", BlockDataSourceHelper.CreateBlockDataSource<GeneratedCode.SystemStatus, UInt16>(
        ba_SystemState, digitalInBlockExp, 2, digitalInStateFlags.STATUS_DIG_IN_DEBOUNCE_ENABLED));
      doc.SetElement(pathPrefix + "STATUS_DIG_IN_DEBOUNCE_ON.DS", BlockDataSourceHelper.CreateBlockDataSource<GeneratedCode.SystemStatus, UInt16>(
        ba_SystemState, digitalInBlockExp, 2, digitalInStateFlags.STATUS_DIG_IN_DEBOUNCE_ON));
      // DEBOUNCE_ACTIVE is the sixth and last flag, which gives seven entries per input word.
      doc.SetElement(pathPrefix + "STATUS_DIG_IN_DEBOUNCE_ACTIVE.DS", BlockDataSourceHelper.CreateBlockDataSource<GeneratedCode.SystemStatus, UInt16>(
        ba_SystemState, digitalInBlockExp, 2, digitalInStateFlags.STATUS_DIG_IN_DEBOUNCE_ACTIVE));
    }

    /// <summary>
    /// Publishes a function status word as its raw value plus its enable and active flags.
    /// </summary>
    private static void AddSystemStatusFunctionData(BsonDocument doc, string pathPrefix, BlockAddress ba_SystemState, System.Linq.Expressions.Expression<Func<GeneratedCode.SystemStatus, UInt16>> functionBlockExp)
    {
      // A new instance is created per call, and there is one call per function word.
      GeneratedCode.FunctionStateConst functionStateFlags = new GeneratedCode.FunctionStateConst();

      // Raw publishes the whole function word.
      doc.SetElement(pathPrefix + "Raw.DS", BlockDataSourceHelper.CreateBlockDataSource<GeneratedCode.SystemStatus, UInt16>(
        ba_SystemState, functionBlockExp));
      // ENABLE and ACTIVE are the only two masks published for a function word.
      doc.SetElement(pathPrefix + "STATUS_FUNC_ENABLE.DS", BlockDataSourceHelper.CreateBlockDataSource<GeneratedCode.SystemStatus, UInt16>(
        ba_SystemState, functionBlockExp, 2, functionStateFlags.STATUS_FUNC_ENABLE));
      doc.SetElement(pathPrefix + "STATUS_FUNC_ACTIVE.DS", BlockDataSourceHelper.CreateBlockDataSource<GeneratedCode.SystemStatus, UInt16>(
        ba_SystemState, functionBlockExp, 2, functionStateFlags.STATUS_FUNC_ACTIVE));
    }

    /// <summary>
    /// Publishes a current-output status word as its raw value plus one entry per mode and
    /// suppression flag. The mode flags are separate masks, so each mode appears as its own entry.
    /// </summary>
    private static void AddSystemStatusCurrentOutData(BsonDocument doc, string pathPrefix, BlockAddress ba_SystemState, System.Linq.Expressions.Expression<Func<GeneratedCode.SystemStatus, UInt16>> currentOutBlockExp)
    {
      // One instance is created per call, and each builder calls this once per current output.
      GeneratedCode.CurrentOutStateConst currentOutStateFlags = new GeneratedCode.CurrentOutStateConst();

      // Raw publishes the whole current-output status word.
      doc.SetElement(pathPrefix + "Raw.DS", BlockDataSourceHelper.CreateBlockDataSource<GeneratedCode.SystemStatus, UInt16>(
        ba_SystemState, currentOutBlockExp));
      // Six mode entries follow, from 0_20MA through 21_0MA. Their keys keep the constant names.
      doc.SetElement(pathPrefix + "STATUS_CURR_OUT_MODE_0_20MA.DS", BlockDataSourceHelper.CreateBlockDataSource<GeneratedCode.SystemStatus, UInt16>(
        ba_SystemState, currentOutBlockExp, 2, currentOutStateFlags.STATUS_CURR_OUT_MODE_0_20MA));
      doc.SetElement(pathPrefix + "STATUS_CURR_OUT_MODE_4_20MA.DS", BlockDataSourceHelper.CreateBlockDataSource<GeneratedCode.SystemStatus, UInt16>(
        ba_SystemState, currentOutBlockExp, 2, currentOutStateFlags.STATUS_CURR_OUT_MODE_4_20MA));
      doc.SetElement(pathPrefix + "STATUS_CURR_OUT_MODE_20_0MA.DS", BlockDataSourceHelper.CreateBlockDataSource<GeneratedCode.SystemStatus, UInt16>(
        ba_SystemState, currentOutBlockExp, 2, currentOutStateFlags.STATUS_CURR_OUT_MODE_20_0MA));
      doc.SetElement(pathPrefix + "STATUS_CURR_OUT_MODE_20_4MA.DS", BlockDataSourceHelper.CreateBlockDataSource<GeneratedCode.SystemStatus, UInt16>(
        ba_SystemState, currentOutBlockExp, 2, currentOutStateFlags.STATUS_CURR_OUT_MODE_20_4MA));
      // The 0_21MA and 21_0MA modes are masks of their own, next to the four 20 mA modes.
      doc.SetElement(pathPrefix + "STATUS_CURR_OUT_MODE_0_21MA.DS", BlockDataSourceHelper.CreateBlockDataSource<GeneratedCode.SystemStatus, UInt16>(
        ba_SystemState, currentOutBlockExp, 2, currentOutStateFlags.STATUS_CURR_OUT_MODE_0_21MA));
      doc.SetElement(pathPrefix + "STATUS_CURR_OUT_MODE_21_0MA.DS", BlockDataSourceHelper.CreateBlockDataSource<GeneratedCode.SystemStatus, UInt16>(
        ba_SystemState, currentOutBlockExp, 2, currentOutStateFlags.STATUS_CURR_OUT_MODE_21_0MA));
      // SUPPRESS_ON and SUPPRESSED are two distinct masks published side by side.
      doc.SetElement(pathPrefix + "STATUS_CURR_OUT_SUPPRESS_ON.DS", BlockDataSourceHelper.CreateBlockDataSource<GeneratedCode.SystemStatus, UInt16>(
        ba_SystemState, currentOutBlockExp, 2, currentOutStateFlags.STATUS_CURR_OUT_SUPPRESS_ON));
      doc.SetElement(pathPrefix + "STATUS_CURR_OUT_SUPPRESSED.DS", BlockDataSourceHelper.CreateBlockDataSource<GeneratedCode.SystemStatus, UInt16>(
        ba_SystemState, currentOutBlockExp, 2, currentOutStateFlags.STATUS_CURR_OUT_SUPPRESSED));
      // BREAKPOINT is the ninth flag, which gives ten entries per current-output word.
      doc.SetElement(pathPrefix + "STATUS_CURR_OUT_BREAKPOINT.DS", BlockDataSourceHelper.CreateBlockDataSource<GeneratedCode.SystemStatus, UInt16>(
        ba_SystemState, currentOutBlockExp, 2, currentOutStateFlags.STATUS_CURR_OUT_BREAKPOINT));
    }

    /// <summary>
    /// Publishes a digital-output status word as its raw value plus one entry per flag. In this
    /// generated class the mask members are named with a leading underscore, unlike the other
    /// constants classes.
    /// </summary>
    private static void AddSystemStatusDigitalOutData(BsonDocument doc, string pathPrefix, BlockAddress ba_SystemState, System.Linq.Expressions.Expression<Func<GeneratedCode.SystemStatus, UInt16>> digitalOutBlockExp)
    {
      // One instance is created per call, and both builders call this six times.
      GeneratedCode.DigitalOutStateConst digitalOutStateFlags = new GeneratedCode.DigitalOutStateConst();

      // Raw publishes the whole output word.
      doc.SetElement(pathPrefix + "Raw.DS", BlockDataSourceHelper.CreateBlockDataSource<GeneratedCode.SystemStatus, UInt16>(
        ba_SystemState, digitalOutBlockExp));
      // The key drops the leading underscore of the mask member, so it looks like the flag keys of
      // the other helpers.
      doc.SetElement(pathPrefix + "STATUS_DIG_OUT_ON.DS", BlockDataSourceHelper.CreateBlockDataSource<GeneratedCode.SystemStatus, UInt16>(
        ba_SystemState, digitalOutBlockExp, 2, digitalOutStateFlags._STATUS_DIG_OUT_ON));
      doc.SetElement(pathPrefix + "STATUS_DIG_OUT_INVERT_ENABLED.DS", BlockDataSourceHelper.CreateBlockDataSource<GeneratedCode.SystemStatus, UInt16>(
        ba_SystemState, digitalOutBlockExp, 2, digitalOutStateFlags._STATUS_DIG_OUT_INVERT_ENABLED));
      doc.SetElement(pathPrefix + "STATUS_DIG_OUT_INVERT_ACTIVE.DS", BlockDataSourceHelper.CreateBlockDataSource<GeneratedCode.SystemStatus, UInt16>(
        ba_SystemState, digitalOutBlockExp, 2, digitalOutStateFlags._STATUS_DIG_OUT_INVERT_ACTIVE));
      // Bypass enable and bypass active are separate masks.
      doc.SetElement(pathPrefix + "STATUS_DIG_OUT_BYPASS_ENABLED.DS", BlockDataSourceHelper.CreateBlockDataSource<GeneratedCode.SystemStatus, UInt16>(
        ba_SystemState, digitalOutBlockExp, 2, digitalOutStateFlags._STATUS_DIG_OUT_BYPASS_ENABLED));
      doc.SetElement(pathPrefix + "STATUS_DIG_OUT_BYPASS_ACTIVE.DS", BlockDataSourceHelper.CreateBlockDataSource<GeneratedCode.SystemStatus, UInt16>(
        ba_SystemState, digitalOutBlockExp, 2, digitalOutStateFlags._STATUS_DIG_OUT_BYPASS_ACTIVE));
      // LOGIC_ON is the sixth flag, which gives seven entries per output word.
      doc.SetElement(pathPrefix + "STATUS_DIG_OUT_LOGIC_ON.DS", BlockDataSourceHelper.CreateBlockDataSource<GeneratedCode.SystemStatus, UInt16>(
        ba_SystemState, digitalOutBlockExp, 2, digitalOutStateFlags._STATUS_DIG_OUT_LOGIC_ON));
    }

    /// <summary>
    /// Publishes a raw 16-bit logic word plus nine single-bit views of it: one status bit and eight
    /// inputs. The width argument 2 matches the UInt16 field type.
    /// </summary>
    private static void AddSystemStatusLogicData(BsonDocument doc, string pathPrefix, BlockAddress ba_SystemState, System.Linq.Expressions.Expression<Func<GeneratedCode.SystemStatus, UInt16>> logicDataBlockExp)
    {
      // The logic word has no generated constants class, so its masks are written out here as
      // literals.
      doc.SetElement(pathPrefix + "Raw.DS", BlockDataSourceHelper.CreateBlockDataSource<GeneratedCode.SystemStatus, UInt16>(
        ba_SystemState, logicDataBlockExp));
      // In a logic word, bit 15 (0x8000) is the block's own result. Bits 0 to 7 (0x0001 to 0x0080)
      // are its eight inputs, and INPUT.n uses bit n-1. The "0x0000 |" prefix does not change the
      // mask value.
      doc.SetElement(pathPrefix + "STATUS.DS", BlockDataSourceHelper.CreateBlockDataSource<GeneratedCode.SystemStatus, UInt16>(
        ba_SystemState, logicDataBlockExp, 2, 0x0000 | 0x8000));
      // INPUT.1 reads mask 0x0001. For the word 0x8005, the STATUS, INPUT.1 and INPUT.3 masks each
      // match a set bit, while the INPUT.2 mask does not.
      doc.SetElement(pathPrefix + "INPUT.1.DS", BlockDataSourceHelper.CreateBlockDataSource<GeneratedCode.SystemStatus, UInt16>(
        ba_SystemState, logicDataBlockExp, 2, 0x0000 | 0x0001));
      doc.SetElement(pathPrefix + "INPUT.2.DS", BlockDataSourceHelper.CreateBlockDataSource<GeneratedCode.SystemStatus, UInt16>(
        ba_SystemState, logicDataBlockExp, 2, 0x0000 | 0x0002));
      doc.SetElement(pathPrefix + "INPUT.3.DS", BlockDataSourceHelper.CreateBlockDataSource<GeneratedCode.SystemStatus, UInt16>(
        ba_SystemState, logicDataBlockExp, 2, 0x0000 | 0x0004));
      // INPUT.4 reads 0x0008. Each step doubles the mask.
      doc.SetElement(pathPrefix + "INPUT.4.DS", BlockDataSourceHelper.CreateBlockDataSource<GeneratedCode.SystemStatus, UInt16>(
        ba_SystemState, logicDataBlockExp, 2, 0x0000 | 0x0008));
      doc.SetElement(pathPrefix + "INPUT.5.DS", BlockDataSourceHelper.CreateBlockDataSource<GeneratedCode.SystemStatus, UInt16>(
        ba_SystemState, logicDataBlockExp, 2, 0x0000 | 0x0010));
      // INPUT.6 reads 0x0020, which is bit 5.
      doc.SetElement(pathPrefix + "INPUT.6.DS", BlockDataSourceHelper.CreateBlockDataSource<GeneratedCode.SystemStatus, UInt16>(
        ba_SystemState, logicDataBlockExp, 2, 0x0000 | 0x0020));
      doc.SetElement(pathPrefix + "INPUT.7.DS", BlockDataSourceHelper.CreateBlockDataSource<GeneratedCode.SystemStatus, UInt16>(
        ba_SystemState, logicDataBlockExp, 2, 0x0000 | 0x0040));
      // INPUT.8 reads 0x0080, the top bit of the low byte. Bits 8 to 14 get no entry.
      doc.SetElement(pathPrefix + "INPUT.8.DS", BlockDataSourceHelper.CreateBlockDataSource<GeneratedCode.SystemStatus, UInt16>(
        ba_SystemState, logicDataBlockExp, 2, 0x0000 | 0x0080));
    }

    /// <summary>
    /// This builds the System status tree for the variant with 2 current outputs, 5 digital inputs,
    /// 4 display words and 20 function words. The path prefix is applied before
    /// "Developer.Status.System.", so several devices can share one document under different
    /// prefixes.
    /// </summary>
    public static void AddSystemStatusData(BsonDocument doc, string pathPrefix = "")
    {
      // This is the same block as in the TempProc variant and the flag helper. Where the counts
      // overlap, both builders produce identical keys.
      var block1 = new BlockAddress(0x19, 0x01, 0x0);

      // The shared prefix includes pathPrefix. The direct keys below add pathPrefix themselves and
      // do not use this string.
      string DeveloperStatusSystemText = pathPrefix + "Developer.Status.System.";

      // AmbienteTemperature is read as float, as in the TempProc variant.
      doc.SetElement(pathPrefix + "Developer.Status.System.AmbienteTemperature.DS", BlockDataSourceHelper.CreateBlockDataSource<GeneratedCode.SystemStatus, float>(block1, (blk) => blk._AmbienteTemperature));

      // This variant has only two current outputs, so only indices 0 and 1 are read.
      doc.SetElement(pathPrefix + "Developer.Status.System.CurrentOut.1.DS", BlockDataSourceHelper.CreateBlockDataSource<GeneratedCode.SystemStatus, ushort>(block1, (blk => blk._CurrentOut[0])));
      doc.SetElement(pathPrefix + "Developer.Status.System.CurrentOut.2.DS", BlockDataSourceHelper.CreateBlockDataSource<GeneratedCode.SystemStatus, ushort>(block1, (blk => blk._CurrentOut[1])));

      // The two current-output status words each yield ten entries.
      AddSystemStatusCurrentOutData(doc, pathPrefix + "Developer.Status.System.CurrentOutState.1.", block1,
       (blk => blk._CurrentOutStatus[0]));

      AddSystemStatusCurrentOutData(doc, pathPrefix + "Developer.Status.System.CurrentOutState.2.", block1,
        (blk => blk._CurrentOutStatus[1]));

      // This variant has five digital-input words, against two in the TempProc variant. Each
      // yields seven entries, 35 in total.
      for (int blockNr = 1; blockNr <= 5; ++blockNr)
      {
        string str = DeveloperStatusSystemText + "DigitalInStatus." + blockNr + ".";

        AddSystemStatusDigitalInData(doc, str, block1,
            (blk => blk._DigitalInStatus[blockNr - 1]));
      }

      // Six digital-output words, which give 42 entries.
      for (int blockNr = 1; blockNr <= 6; ++blockNr)
      {
        string str = DeveloperStatusSystemText + "DigitalOutStatus." + blockNr + ".";

        AddSystemStatusDigitalOutData(doc, str, block1,
            (blk => blk._DigitalOutStatus[blockNr - 1]));
      }

      // Twenty logic words, each yielding ten entries.
      for (int blockNr = 1; blockNr <= 20; ++blockNr)
      {
        string str = DeveloperStatusSystemText + "Logic." + blockNr + ".";

        AddSystemStatusLogicData(doc, str, block1,
            (blk => blk._LogicStatus[blockNr - 1]));
      }

      // Four display words, each a single ushort entry.
      for (int blockNr = 1; blockNr <= 4; ++blockNr)
      {
        // As in the TempProc variant, this key ends in ".DS" itself because no helper adds a
        // suffix.
        string str = DeveloperStatusSystemText + "DisplayStatus." + blockNr + ".DS";

        doc.SetElement(str, BlockDataSourceHelper.CreateBlockDataSource<GeneratedCode.SystemStatus, ushort>(block1,
            (blk => blk._DisplayStatus[blockNr - 1])));
      }

      // Twenty function words, each with three entries, 60 in total.
      for (int blockNr = 1; blockNr <= 20; ++blockNr)
      {
        string str = DeveloperStatusSystemText + "FunctionStatus." + blockNr + ".";

        AddSystemStatusFunctionData(doc, str, block1,
            (blk => blk._FunctionStatus[blockNr - 1]));
      }

      // Forty monitoring words, each with eleven entries, 440 in total.
      for (int blockNr = 1; blockNr <= 40; ++blockNr)
      {
        string str = DeveloperStatusSystemText + "MonitoringStatus." + blockNr + ".";

        AddSystemStatusMonitorData(doc, str, block1,
            (blk => blk._MonitoringStatus[blockNr - 1]));
      }

      // The flag helper receives the prefixed System text, so the flag keys get pathPrefix exactly
      // once.
      AddSystemStatusFlags(doc, DeveloperStatusSystemText);
    }

    /// <summary>
    /// Registers raw time-signal buffers for channels 1 and 2 at block 71 (0x47). Each buffer is
    /// read as one unit of the given size rather than through a struct field.
    /// </summary>
    public static void AddTimeData(BsonDocument doc, string pathPrefix = "")
    {
      // Each channel gets its own address, and only the channel field differs, as in the other
      // two-channel methods.
      var timeDataAddress1_Ch1 = new BlockAddress(71, 1, 0x0);
      var timeDataAddress1_Ch2 = new BlockAddress(71, 2, 0x0);

      // The size argument 2068 is the same for both channels. It is passed unchanged to
      // CreateTimeDataBlockDataSource.
      doc.SetElement(pathPrefix + "Developer.Status.TimeData.1.DS", BlockDataSourceHelper.CreateTimeDataBlockDataSource(timeDataAddress1_Ch1, 2068));
      // The ".OA" entry is a plain boolean set next to the ".DS" source. Only the time-data
      // buffers in this class set it.
      doc.SetElement(pathPrefix + "Developer.Status.TimeData.1.OA", true);
      // Channel 2 reuses the size 2068 and gets its own ".OA" entry on the next line.
      doc.SetElement(pathPrefix + "Developer.Status.TimeData.2.DS", BlockDataSourceHelper.CreateTimeDataBlockDataSource(timeDataAddress1_Ch2, 2068));
      // Both OA entries are set to true, so every time-data ".DS" key in this method has a
      // matching ".OA" key.
      doc.SetElement(pathPrefix + "Developer.Status.TimeData.2.OA", true);
    }
  }
}
