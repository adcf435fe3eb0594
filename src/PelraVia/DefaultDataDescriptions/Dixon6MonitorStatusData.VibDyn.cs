/*
 * Registers, for each of two vibration channels, 28 block data sources in the given BsonDocument,
 * keyed as pathPrefix + "Developer.Status.VibDynChannelN.<field>.DS". Each value comes from
 * BlockDataSourceHelper.CreateBlockDataSource, which binds that channel's block address to a
 * lambda picking one field of GeneratedCode.StatusData. Its type argument (Int32, Int16 or Single)
 * must match that field's type. Order slots 0 to 4 are exported as Na to Ne, both for OrderResult
 * and for OrderResultRef, which reads _OrderRefResult. The prefix is inserted as given with no
 * separator added, so a non-empty prefix must end with its own dot.
 */
using System;

using Prism.Ioc;
using Prism.Modularity;
using Prism.Regions;

using log4net;

using DravaRia;
using DravaRia.AtgCommunication;


using BsonParser;

using PelraVia.GeneratedCode;


namespace PelraVia.DefaultDataDescriptions {
  public static partial class Dixon6MonitorStatusData {
    // StatusData
    public static void AddStatusDataVibDynCh1AndCh2(BsonDocument doc, string pathPrefix = "") {

      #region VibDynCh1

      {
        // Channel 1 address, shared by all 28 sources in this block. Each region sits in its own
        // braces so that both channels can declare a local named blockaddress without a clash. For
        // example, with pathPrefix "Dev1." the Nb magnitude entry gets the key
        // "Dev1.Developer.Status.VibDynChannel1.OrderResult.Nb.Mag.DS" and reads
        // _OrderResult._Order[1]._Mag from this address. Adding a field means adding the same line
        // to both channel blocks.
        var blockaddress = new BlockAddress(24, 1, 0);
        // 'StatusData.CurrTime' added as DS
        doc.SetElement($"{pathPrefix}Developer.Status.VibDynChannel1.CurrTime.DS", BlockDataSourceHelper.CreateBlockDataSource<GeneratedCode.StatusData, Int32>(blockaddress, blk => blk._CurrTime));

        // 'StatusData.OrderResult.Na.Mag' added as DS
        doc.SetElement($"{pathPrefix}Developer.Status.VibDynChannel1.OrderResult.Na.Mag.DS", BlockDataSourceHelper.CreateBlockDataSource<GeneratedCode.StatusData, Single>(blockaddress, blk => blk._OrderResult._Order[0]._Mag));

        // 'StatusData.OrderResult.Na.Phase' added as DS
        doc.SetElement($"{pathPrefix}Developer.Status.VibDynChannel1.OrderResult.Na.Phase.DS", BlockDataSourceHelper.CreateBlockDataSource<GeneratedCode.StatusData, Single>(blockaddress, blk => blk._OrderResult._Order[0]._Phase));

        // 'StatusData.OrderResult.Nb.Mag' added as DS
        doc.SetElement($"{pathPrefix}Developer.Status.VibDynChannel1.OrderResult.Nb.Mag.DS", BlockDataSourceHelper.CreateBlockDataSource<GeneratedCode.StatusData, Single>(blockaddress, blk => blk._OrderResult._Order[1]._Mag));

        // 'StatusData.OrderResult.Nb.Phase' added as DS
        doc.SetElement($"{pathPrefix}Developer.Status.VibDynChannel1.OrderResult.Nb.Phase.DS", BlockDataSourceHelper.CreateBlockDataSource<GeneratedCode.StatusData, Single>(blockaddress, blk => blk._OrderResult._Order[1]._Phase));

        // 'StatusData.OrderResult.Nc.Mag' added as DS
        doc.SetElement($"{pathPrefix}Developer.Status.VibDynChannel1.OrderResult.Nc.Mag.DS", BlockDataSourceHelper.CreateBlockDataSource<GeneratedCode.StatusData, Single>(blockaddress, blk => blk._OrderResult._Order[2]._Mag));

        // 'StatusData.OrderResult.Nc.Phase' added as DS
        doc.SetElement($"{pathPrefix}Developer.Status.VibDynChannel1.OrderResult.Nc.Phase.DS", BlockDataSourceHelper.CreateBlockDataSource<GeneratedCode.StatusData, Single>(blockaddress, blk => blk._OrderResult._Order[2]._Phase));

        // 'StatusData.OrderResult.Nd.Mag' added as DS
        doc.SetElement($"{pathPrefix}Developer.Status.VibDynChannel1.OrderResult.Nd.Mag.DS", BlockDataSourceHelper.CreateBlockDataSource<GeneratedCode.StatusData, Single>(blockaddress, blk => blk._OrderResult._Order[3]._Mag));

        // 'StatusData.OrderResult.Nd.Phase' added as DS
        doc.SetElement($"{pathPrefix}Developer.Status.VibDynChannel1.OrderResult.Nd.Phase.DS", BlockDataSourceHelper.CreateBlockDataSource<GeneratedCode.StatusData, Single>(blockaddress, blk => blk._OrderResult._Order[3]._Phase));

        // 'StatusData.OrderResult.Ne.Mag' added as DS
        doc.SetElement($"{pathPrefix}Developer.Status.VibDynChannel1.OrderResult.Ne.Mag.DS", BlockDataSourceHelper.CreateBlockDataSource<GeneratedCode.StatusData, Single>(blockaddress, blk => blk._OrderResult._Order[4]._Mag));

        // 'StatusData.OrderResult.Ne.Phase' added as DS
        doc.SetElement($"{pathPrefix}Developer.Status.VibDynChannel1.OrderResult.Ne.Phase.DS", BlockDataSourceHelper.CreateBlockDataSource<GeneratedCode.StatusData, Single>(blockaddress, blk => blk._OrderResult._Order[4]._Phase));

        // 'StatusData.OrderResultRef.Na.Mag' added as DS
        doc.SetElement($"{pathPrefix}Developer.Status.VibDynChannel1.OrderResultRef.Na.Mag.DS", BlockDataSourceHelper.CreateBlockDataSource<GeneratedCode.StatusData, Single>(blockaddress, blk => blk._OrderRefResult._Order[0]._Mag));

        // 'StatusData.OrderResultRef.Na.Phase' added as DS
        doc.SetElement($"{pathPrefix}Developer.Status.VibDynChannel1.OrderResultRef.Na.Phase.DS", BlockDataSourceHelper.CreateBlockDataSource<GeneratedCode.StatusData, Single>(blockaddress, blk => blk._OrderRefResult._Order[0]._Phase));

        // 'StatusData.OrderResultRef.Nb.Mag' added as DS
        doc.SetElement($"{pathPrefix}Developer.Status.VibDynChannel1.OrderResultRef.Nb.Mag.DS", BlockDataSourceHelper.CreateBlockDataSource<GeneratedCode.StatusData, Single>(blockaddress, blk => blk._OrderRefResult._Order[1]._Mag));

        // 'StatusData.OrderResultRef.Nb.Phase' added as DS
        doc.SetElement($"{pathPrefix}Developer.Status.VibDynChannel1.OrderResultRef.Nb.Phase.DS", BlockDataSourceHelper.CreateBlockDataSource<GeneratedCode.StatusData, Single>(blockaddress, blk => blk._OrderRefResult._Order[1]._Phase));

        // 'StatusData.OrderResultRef.Nc.Mag' added as DS
        doc.SetElement($"{pathPrefix}Developer.Status.VibDynChannel1.OrderResultRef.Nc.Mag.DS", BlockDataSourceHelper.CreateBlockDataSource<GeneratedCode.StatusData, Single>(blockaddress, blk => blk._OrderRefResult._Order[2]._Mag));

        // 'StatusData.OrderResultRef.Nc.Phase' added as DS
        doc.SetElement($"{pathPrefix}Developer.Status.VibDynChannel1.OrderResultRef.Nc.Phase.DS", BlockDataSourceHelper.CreateBlockDataSource<GeneratedCode.StatusData, Single>(blockaddress, blk => blk._OrderRefResult._Order[2]._Phase));

        // 'StatusData.OrderResultRef.Nd.Mag' added as DS
        doc.SetElement($"{pathPrefix}Developer.Status.VibDynChannel1.OrderResultRef.Nd.Mag.DS", BlockDataSourceHelper.CreateBlockDataSource<GeneratedCode.StatusData, Single>(blockaddress, blk => blk._OrderRefResult._Order[3]._Mag));

        // 'StatusData.OrderResultRef.Nd.Phase' added as DS
        doc.SetElement($"{pathPrefix}Developer.Status.VibDynChannel1.OrderResultRef.Nd.Phase.DS", BlockDataSourceHelper.CreateBlockDataSource<GeneratedCode.StatusData, Single>(blockaddress, blk => blk._OrderRefResult._Order[3]._Phase));

        // 'StatusData.OrderResultRef.Ne.Mag' added as DS
        doc.SetElement($"{pathPrefix}Developer.Status.VibDynChannel1.OrderResultRef.Ne.Mag.DS", BlockDataSourceHelper.CreateBlockDataSource<GeneratedCode.StatusData, Single>(blockaddress, blk => blk._OrderRefResult._Order[4]._Mag));

        // 'StatusData.OrderResultRef.Ne.Phase' added as DS
        doc.SetElement($"{pathPrefix}Developer.Status.VibDynChannel1.OrderResultRef.Ne.Phase.DS", BlockDataSourceHelper.CreateBlockDataSource<GeneratedCode.StatusData, Single>(blockaddress, blk => blk._OrderRefResult._Order[4]._Phase));

        // 'StatusData.CurrentSpeedRange' added as DS
        doc.SetElement($"{pathPrefix}Developer.Status.VibDynChannel1.CurrentSpeedRange.DS", BlockDataSourceHelper.CreateBlockDataSource<GeneratedCode.StatusData, Int16>(blockaddress, blk => blk._CurrentSpeedRange));

        // 'StatusData.Peak2Peak' added as DS
        doc.SetElement($"{pathPrefix}Developer.Status.VibDynChannel1.Peak2Peak.DS", BlockDataSourceHelper.CreateBlockDataSource<GeneratedCode.StatusData, Single>(blockaddress, blk => blk._Peak2Peak));

        // 'StatusData.RMS' added as DS
        doc.SetElement($"{pathPrefix}Developer.Status.VibDynChannel1.RMS.DS", BlockDataSourceHelper.CreateBlockDataSource<GeneratedCode.StatusData, Single>(blockaddress, blk => blk._RMS));

        // 'StatusData.TachoFrequency' added as DS
        doc.SetElement($"{pathPrefix}Developer.Status.VibDynChannel1.TachoFrequency.DS", BlockDataSourceHelper.CreateBlockDataSource<GeneratedCode.StatusData, Single>(blockaddress, blk => blk._TachoFrequency));

        // 'StatusData.VoltageDC' added as DS
        doc.SetElement($"{pathPrefix}Developer.Status.VibDynChannel1.VoltageDC.DS", BlockDataSourceHelper.CreateBlockDataSource<GeneratedCode.StatusData, Single>(blockaddress, blk => blk._VoltageDC));

        // 'StatusData.VoltagePeakPeakAC' added as DS
        doc.SetElement($"{pathPrefix}Developer.Status.VibDynChannel1.VoltagePeakPeakAC.DS", BlockDataSourceHelper.CreateBlockDataSource<GeneratedCode.StatusData, Single>(blockaddress, blk => blk._VoltagePeakPeakAC));

        // 'StatusData.Zero2Peak' added as DS
        doc.SetElement($"{pathPrefix}Developer.Status.VibDynChannel1.Zero2Peak.DS", BlockDataSourceHelper.CreateBlockDataSource<GeneratedCode.StatusData, Single>(blockaddress, blk => blk._Zero2Peak));
      }
      #endregion

      #region VibDynCh2
      {
        // This block differs from the channel 1 block only in the middle argument of the
        // BlockAddress (2 instead of 1) and in the "VibDynChannel2" path segment. Everything else,
        // including the field list, the value types and the order slot indices, repeats channel 1
        // exactly. Every data source below shares this one address. If the two segments and the
        // two addresses fall out of step, the channel 2 paths would show channel 1's data, or the
        // reverse.
        var blockaddress = new BlockAddress(24, 2, 0);
        // 'StatusData.CurrTime' added as DS
        doc.SetElement($"{pathPrefix}Developer.Status.VibDynChannel2.CurrTime.DS", BlockDataSourceHelper.CreateBlockDataSource<GeneratedCode.StatusData, Int32>(blockaddress, blk => blk._CurrTime));

        // 'StatusData.OrderResult.Na.Mag' added as DS
        doc.SetElement($"{pathPrefix}Developer.Status.VibDynChannel2.OrderResult.Na.Mag.DS", BlockDataSourceHelper.CreateBlockDataSource<GeneratedCode.StatusData, Single>(blockaddress, blk => blk._OrderResult._Order[0]._Mag));

        // 'StatusData.OrderResult.Na.Phase' added as DS
        doc.SetElement($"{pathPrefix}Developer.Status.VibDynChannel2.OrderResult.Na.Phase.DS", BlockDataSourceHelper.CreateBlockDataSource<GeneratedCode.StatusData, Single>(blockaddress, blk => blk._OrderResult._Order[0]._Phase));

        // 'StatusData.OrderResult.Nb.Mag' added as DS
        doc.SetElement($"{pathPrefix}Developer.Status.VibDynChannel2.OrderResult.Nb.Mag.DS", BlockDataSourceHelper.CreateBlockDataSource<GeneratedCode.StatusData, Single>(blockaddress, blk => blk._OrderResult._Order[1]._Mag));

        // 'StatusData.OrderResult.Nb.Phase' added as DS
        doc.SetElement($"{pathPrefix}Developer.Status.VibDynChannel2.OrderResult.Nb.Phase.DS", BlockDataSourceHelper.CreateBlockDataSource<GeneratedCode.StatusData, Single>(blockaddress, blk => blk._OrderResult._Order[1]._Phase));

        // 'StatusData.OrderResult.Nc.Mag' added as DS
        doc.SetElement($"{pathPrefix}Developer.Status.VibDynChannel2.OrderResult.Nc.Mag.DS", BlockDataSourceHelper.CreateBlockDataSource<GeneratedCode.StatusData, Single>(blockaddress, blk => blk._OrderResult._Order[2]._Mag));

        // 'StatusData.OrderResult.Nc.Phase' added as DS
        doc.SetElement($"{pathPrefix}Developer.Status.VibDynChannel2.OrderResult.Nc.Phase.DS", BlockDataSourceHelper.CreateBlockDataSource<GeneratedCode.StatusData, Single>(blockaddress, blk => blk._OrderResult._Order[2]._Phase));

        // 'StatusData.OrderResult.Nd.Mag' added as DS
        doc.SetElement($"{pathPrefix}Developer.Status.VibDynChannel2.OrderResult.Nd.Mag.DS", BlockDataSourceHelper.CreateBlockDataSource<GeneratedCode.StatusData, Single>(blockaddress, blk => blk._OrderResult._Order[3]._Mag));

        // 'StatusData.OrderResult.Nd.Phase' added as DS
        doc.SetElement($"{pathPrefix}Developer.Status.VibDynChannel2.OrderResult.Nd.Phase.DS", BlockDataSourceHelper.CreateBlockDataSource<GeneratedCode.StatusData, Single>(blockaddress, blk => blk._OrderResult._Order[3]._Phase));

        // 'StatusData.OrderResult.Ne.Mag' added as DS
        doc.SetElement($"{pathPrefix}Developer.Status.VibDynChannel2.OrderResult.Ne.Mag.DS", BlockDataSourceHelper.CreateBlockDataSource<GeneratedCode.StatusData, Single>(blockaddress, blk => blk._OrderResult._Order[4]._Mag));

        // 'StatusData.OrderResult.Ne.Phase' added as DS
        doc.SetElement($"{pathPrefix}Developer.Status.VibDynChannel2.OrderResult.Ne.Phase.DS", BlockDataSourceHelper.CreateBlockDataSource<GeneratedCode.StatusData, Single>(blockaddress, blk => blk._OrderResult._Order[4]._Phase));

        // 'StatusData.OrderResultRef.Na.Mag' added as DS
        doc.SetElement($"{pathPrefix}Developer.Status.VibDynChannel2.OrderResultRef.Na.Mag.DS", BlockDataSourceHelper.CreateBlockDataSource<GeneratedCode.StatusData, Single>(blockaddress, blk => blk._OrderRefResult._Order[0]._Mag));

        // 'StatusData.OrderResultRef.Na.Phase' added as DS
        doc.SetElement($"{pathPrefix}Developer.Status.VibDynChannel2.OrderResultRef.Na.Phase.DS", BlockDataSourceHelper.CreateBlockDataSource<GeneratedCode.StatusData, Single>(blockaddress, blk => blk._OrderRefResult._Order[0]._Phase));

        // 'StatusData.OrderResultRef.Nb.Mag' added as DS
        doc.SetElement($"{pathPrefix}Developer.Status.VibDynChannel2.OrderResultRef.Nb.Mag.DS", BlockDataSourceHelper.CreateBlockDataSource<GeneratedCode.StatusData, Single>(blockaddress, blk => blk._OrderRefResult._Order[1]._Mag));

        // 'StatusData.OrderResultRef.Nb.Phase' added as DS
        doc.SetElement($"{pathPrefix}Developer.Status.VibDynChannel2.OrderResultRef.Nb.Phase.DS", BlockDataSourceHelper.CreateBlockDataSource<GeneratedCode.StatusData, Single>(blockaddress, blk => blk._OrderRefResult._Order[1]._Phase));

        // 'StatusData.OrderResultRef.Nc.Mag' added as DS
        doc.SetElement($"{pathPrefix}Developer.Status.VibDynChannel2.OrderResultRef.Nc.Mag.DS", BlockDataSourceHelper.CreateBlockDataSource<GeneratedCode.StatusData, Single>(blockaddress, blk => blk._OrderRefResult._Order[2]._Mag));

        // 'StatusData.OrderResultRef.Nc.Phase' added as DS
        doc.SetElement($"{pathPrefix}Developer.Status.VibDynChannel2.OrderResultRef.Nc.Phase.DS", BlockDataSourceHelper.CreateBlockDataSource<GeneratedCode.StatusData, Single>(blockaddress, blk => blk._OrderRefResult._Order[2]._Phase));

        // 'StatusData.OrderResultRef.Nd.Mag' added as DS
        doc.SetElement($"{pathPrefix}Developer.Status.VibDynChannel2.OrderResultRef.Nd.Mag.DS", BlockDataSourceHelper.CreateBlockDataSource<GeneratedCode.StatusData, Single>(blockaddress, blk => blk._OrderRefResult._Order[3]._Mag));

        // 'StatusData.OrderResultRef.Nd.Phase' added as DS
        doc.SetElement($"{pathPrefix}Developer.Status.VibDynChannel2.OrderResultRef.Nd.Phase.DS", BlockDataSourceHelper.CreateBlockDataSource<GeneratedCode.StatusData, Single>(blockaddress, blk => blk._OrderRefResult._Order[3]._Phase));

        // 'StatusData.OrderResultRef.Ne.Mag' added as DS
        doc.SetElement($"{pathPrefix}Developer.Status.VibDynChannel2.OrderResultRef.Ne.Mag.DS", BlockDataSourceHelper.CreateBlockDataSource<GeneratedCode.StatusData, Single>(blockaddress, blk => blk._OrderRefResult._Order[4]._Mag));

        // 'StatusData.OrderResultRef.Ne.Phase' added as DS
        doc.SetElement($"{pathPrefix}Developer.Status.VibDynChannel2.OrderResultRef.Ne.Phase.DS", BlockDataSourceHelper.CreateBlockDataSource<GeneratedCode.StatusData, Single>(blockaddress, blk => blk._OrderRefResult._Order[4]._Phase));

        // 'StatusData.CurrentSpeedRange' added as DS
        doc.SetElement($"{pathPrefix}Developer.Status.VibDynChannel2.CurrentSpeedRange.DS", BlockDataSourceHelper.CreateBlockDataSource<GeneratedCode.StatusData, Int16>(blockaddress, blk => blk._CurrentSpeedRange));

        // 'StatusData.Peak2Peak' added as DS
        doc.SetElement($"{pathPrefix}Developer.Status.VibDynChannel2.Peak2Peak.DS", BlockDataSourceHelper.CreateBlockDataSource<GeneratedCode.StatusData, Single>(blockaddress, blk => blk._Peak2Peak));

        // 'StatusData.RMS' added as DS
        doc.SetElement($"{pathPrefix}Developer.Status.VibDynChannel2.RMS.DS", BlockDataSourceHelper.CreateBlockDataSource<GeneratedCode.StatusData, Single>(blockaddress, blk => blk._RMS));

        // 'StatusData.TachoFrequency' added as DS
        doc.SetElement($"{pathPrefix}Developer.Status.VibDynChannel2.TachoFrequency.DS", BlockDataSourceHelper.CreateBlockDataSource<GeneratedCode.StatusData, Single>(blockaddress, blk => blk._TachoFrequency));

        // 'StatusData.VoltageDC' added as DS
        doc.SetElement($"{pathPrefix}Developer.Status.VibDynChannel2.VoltageDC.DS", BlockDataSourceHelper.CreateBlockDataSource<GeneratedCode.StatusData, Single>(blockaddress, blk => blk._VoltageDC));

        // 'StatusData.VoltagePeakPeakAC' added as DS
        doc.SetElement($"{pathPrefix}Developer.Status.VibDynChannel2.VoltagePeakPeakAC.DS", BlockDataSourceHelper.CreateBlockDataSource<GeneratedCode.StatusData, Single>(blockaddress, blk => blk._VoltagePeakPeakAC));

        // 'StatusData.Zero2Peak' added as DS
        doc.SetElement($"{pathPrefix}Developer.Status.VibDynChannel2.Zero2Peak.DS", BlockDataSourceHelper.CreateBlockDataSource<GeneratedCode.StatusData, Single>(blockaddress, blk => blk._Zero2Peak));
      }
      #endregion

    }

  }
}
