/*
 * Registers data-source entries in a BSON document under dotted key paths, each entry reading one
 * field from a communication block at a fixed address. The private helper covers one
 * temperature-process channel, read from block (36, channelNo, 0). AddTempProcSystemStatusData
 * covers the system status block at (25, 1, 0). It sets single fields directly and hands each
 * element of the grouped arrays to another helper, together with a selector for that element.
 * Every key starts with the caller's pathPrefix, so the same layout can sit under different roots
 * of one document.
 */
using System;

using PelraVia.GeneratedCode;

namespace PelraVia.DefaultDataDescriptions
{
  public static partial class Dixon6MonitorStatusData
  {
    /// <summary>
    /// The channel number goes into both the block address and the key name. For example, channelNo
    /// 3 with an empty prefix gives keys such as "Developer.Status.TempProc3.CurrTime.DS", read
    /// from block (36, 3, 0).
    /// </summary>
    private static void setTempProcStatusDataHelper(BsonParser.BsonDocument doc, byte channelNo, string pathPrefix)
    {
      // All sixteen entries for this channel share this one address and differ only in the field
      // their selector reads.
      var address = new DravaRia.AtgCommunication.BlockAddress(36, channelNo, 0);
      // CurrTime is the only entry typed uint; every other entry in this helper is float.
      doc.SetElement(pathPrefix + "Developer.Status.TempProc" + channelNo + ".CurrTime.DS", BlockDataSourceHelper.CreateBlockDataSource<StatusDataTempProc, uint>(address, blk => blk._CurrTime, null, null));
      // The remaining fields come in min, current and max triplets for voltage, current, resistor,
      // temperature and process value, in that order.
      doc.SetElement(pathPrefix + "Developer.Status.TempProc" + channelNo + ".MinVoltageValue.DS", BlockDataSourceHelper.CreateBlockDataSource<StatusDataTempProc, float>(address, blk => blk._MinVoltageValue, null, null));
      doc.SetElement(pathPrefix + "Developer.Status.TempProc" + channelNo + ".VoltageValue.DS", BlockDataSourceHelper.CreateBlockDataSource<StatusDataTempProc, float>(address, blk => blk._VoltageValue, null, null));
      doc.SetElement(pathPrefix + "Developer.Status.TempProc" + channelNo + ".MaxVoltageValue.DS", BlockDataSourceHelper.CreateBlockDataSource<StatusDataTempProc, float>(address, blk => blk._MaxVoltageValue, null, null));
      doc.SetElement(pathPrefix + "Developer.Status.TempProc" + channelNo + ".MinCurrentValue.DS", BlockDataSourceHelper.CreateBlockDataSource<StatusDataTempProc, float>(address, blk => blk._MinCurrentValue, null, null));
      doc.SetElement(pathPrefix + "Developer.Status.TempProc" + channelNo + ".CurrentValue.DS", BlockDataSourceHelper.CreateBlockDataSource<StatusDataTempProc, float>(address, blk => blk._CurrentValue, null, null));
      doc.SetElement(pathPrefix + "Developer.Status.TempProc" + channelNo + ".MaxCurrentValue.DS", BlockDataSourceHelper.CreateBlockDataSource<StatusDataTempProc, float>(address, blk => blk._MaxCurrentValue, null, null));
      doc.SetElement(pathPrefix + "Developer.Status.TempProc" + channelNo + ".MinResistorValue.DS", BlockDataSourceHelper.CreateBlockDataSource<StatusDataTempProc, float>(address, blk => blk._MinResistorValue, null, null));
      doc.SetElement(pathPrefix + "Developer.Status.TempProc" + channelNo + ".ResistorValue.DS", BlockDataSourceHelper.CreateBlockDataSource<StatusDataTempProc, float>(address, blk => blk._ResistorValue, null, null));
      doc.SetElement(pathPrefix + "Developer.Status.TempProc" + channelNo + ".MaxResistorValue.DS", BlockDataSourceHelper.CreateBlockDataSource<StatusDataTempProc, float>(address, blk => blk._MaxResistorValue, null, null));
      doc.SetElement(pathPrefix + "Developer.Status.TempProc" + channelNo + ".MinTemperatureValue.DS", BlockDataSourceHelper.CreateBlockDataSource<StatusDataTempProc, float>(address, blk => blk._MinTemperatureValue, null, null));
      doc.SetElement(pathPrefix + "Developer.Status.TempProc" + channelNo + ".TemperatureValue.DS", BlockDataSourceHelper.CreateBlockDataSource<StatusDataTempProc, float>(address, blk => blk._TemperatureValue, null, null));
      doc.SetElement(pathPrefix + "Developer.Status.TempProc" + channelNo + ".MaxTemperatureValue.DS", BlockDataSourceHelper.CreateBlockDataSource<StatusDataTempProc, float>(address, blk => blk._MaxTemperatureValue, null, null));
      doc.SetElement(pathPrefix + "Developer.Status.TempProc" + channelNo + ".MinProcessValue.DS", BlockDataSourceHelper.CreateBlockDataSource<StatusDataTempProc, float>(address, blk => blk._MinProcessValue, null, null));
      doc.SetElement(pathPrefix + "Developer.Status.TempProc" + channelNo + ".ProcessValue.DS", BlockDataSourceHelper.CreateBlockDataSource<StatusDataTempProc, float>(address, blk => blk._ProcessValue, null, null));
      doc.SetElement(pathPrefix + "Developer.Status.TempProc" + channelNo + ".MaxProcessValue.DS", BlockDataSourceHelper.CreateBlockDataSource<StatusDataTempProc, float>(address, blk => blk._MaxProcessValue, null, null));
    }

   /// <summary>
   /// With the default empty pathPrefix, keys start directly at "Developer.Status.System.".
   /// </summary>
   public static void AddTempProcSystemStatusData(BsonParser.BsonDocument doc, string pathPrefix = "")
    {
      var systemStatusBlockAddress = new DravaRia.AtgCommunication.BlockAddress(25, 1, 0);
      // The path ends with a dot, so the loops below only append a group name, a one-based number
      // and the next segment.
      var path = pathPrefix + "Developer.Status.System.";

      doc.SetElement(pathPrefix + "Developer.Status.System.AmbienteTemperature.DS", BlockDataSourceHelper.CreateBlockDataSource<SystemStatusExt, float>(systemStatusBlockAddress, blk => blk._AmbienteTemperature, null, null));
      // Key numbers are one-based while array indices are zero-based, so "CurrentOut.1" reads
      // _CurrentOut[0] and "CurrentOut.4" reads _CurrentOut[3].
      doc.SetElement(pathPrefix + "Developer.Status.System.CurrentOut.1.DS", BlockDataSourceHelper.CreateBlockDataSource<SystemStatusExt, UInt16>(systemStatusBlockAddress, blk => blk._CurrentOut[0], null, null));
      doc.SetElement(pathPrefix + "Developer.Status.System.CurrentOut.2.DS", BlockDataSourceHelper.CreateBlockDataSource<SystemStatusExt, UInt16>(systemStatusBlockAddress, blk => blk._CurrentOut[1], null, null));
      doc.SetElement(pathPrefix + "Developer.Status.System.CurrentOut.3.DS", BlockDataSourceHelper.CreateBlockDataSource<SystemStatusExt, UInt16>(systemStatusBlockAddress, blk => blk._CurrentOut[2], null, null));
      doc.SetElement(pathPrefix + "Developer.Status.System.CurrentOut.4.DS", BlockDataSourceHelper.CreateBlockDataSource<SystemStatusExt, UInt16>(systemStatusBlockAddress, blk => blk._CurrentOut[3], null, null));
      // The helper receives a prefix ending in a dot and a selector for one status element, and
      // builds its own entries beneath that prefix.
      AddSystemStatusCurrentOutData(doc, pathPrefix + "Developer.Status.System.CurrentOutState.1.", systemStatusBlockAddress, blk => blk._CurrentOutStatus[0]);
      AddSystemStatusCurrentOutData(doc, pathPrefix + "Developer.Status.System.CurrentOutState.2.", systemStatusBlockAddress, blk => blk._CurrentOutStatus[1]);
      AddSystemStatusCurrentOutData(doc, pathPrefix + "Developer.Status.System.CurrentOutState.3.", systemStatusBlockAddress, blk => blk._CurrentOutStatus[2]);
      AddSystemStatusCurrentOutData(doc, pathPrefix + "Developer.Status.System.CurrentOutState.4.", systemStatusBlockAddress, blk => blk._CurrentOutStatus[3]);

      // Each loop copies blockNr into a fresh local before the lambda captures it. A for-loop
      // variable is a single variable shared by all iterations, so without the copy every selector
      // would read blockNr's value after the loop ends (3 here) and select element 2.
      for (int blockNr = 1; blockNr <= 2; blockNr += 1)
      {
        var index = blockNr;
        // For example, index 2 gives "Developer.Status.System.DigitalInStatus.2." with a selector
        // for _DigitalInStatus[1].
        var currentDigitalInPath = path + ("DigitalInStatus." + index + ".");

        AddSystemStatusDigitalInData(doc, currentDigitalInPath, systemStatusBlockAddress, blk => blk._DigitalInStatus[index - 1]);
      }

      for (int blockNr = 1; blockNr <= 6; blockNr += 1)
      {
        var index = blockNr;
        var currentDigitalOutPath = path + ("DigitalOutStatus." + index + ".");

        AddSystemStatusDigitalOutData(doc, currentDigitalOutPath, systemStatusBlockAddress, blk => blk._DigitalOutStatus[index - 1]);
      }

      // Display status entries are set directly as UInt16 values rather than through a helper.
      // "DisplayStatus.5.DS" reads _DisplayStatus[4].
      for (int blockNr = 1; blockNr <= 5; blockNr += 1)
      {
        var index = blockNr;

        doc.SetElement(path + ("DisplayStatus." + index + ".DS"), BlockDataSourceHelper.CreateBlockDataSource<SystemStatusExt, UInt16>(systemStatusBlockAddress, blk => blk._DisplayStatus[index - 1], null, null));
      }

      // Registers twenty logic groups, "Logic.1." through "Logic.20.", reading _LogicStatus[0]
      // through _LogicStatus[19].
      for (int blockNr = 1; blockNr <= 20; blockNr += 1)
      {
        var index = blockNr;
        var currentLogicPath = path + ("Logic." + index + ".");

        AddSystemStatusLogicData(doc, currentLogicPath, systemStatusBlockAddress, blk => blk._LogicStatus[index - 1]);
      }

      // Registers six function groups, whose keys 1 to 6 map to _FunctionStatus[0] to
      // _FunctionStatus[5].
      for (int blockNr = 1; blockNr <= 6; blockNr += 1)
      {
        var index = blockNr;
        var currentFunctionPath = path + ("FunctionStatus." + index + ".");

        AddSystemStatusFunctionData(doc, currentFunctionPath, systemStatusBlockAddress, blk => blk._FunctionStatus[index - 1]);
      }

      // Registers forty monitoring groups, the largest set, whose keys 1 to 40 map to
      // _MonitoringStatus[0] to _MonitoringStatus[39].
      for (int blockNr = 1; blockNr <= 40; blockNr += 1)
      {
        var index = blockNr;
        var currentMonitoringPath = path + ("MonitoringStatus." + index + ".");

        AddSystemStatusMonitorData(doc, currentMonitoringPath, systemStatusBlockAddress, blk => blk._MonitoringStatus[index - 1]);
      }

      // Unlike the other helpers, this one receives only the document and the system path, with no
      // block address or selector.
      AddSystemStatusFlags(doc, path);
    }
  }
}
