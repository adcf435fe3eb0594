/*
 * Registers named data-source entries in a BSON document, keyed by dotted paths that end in ".DS",
 * and each entry reads one field of the system-status block at address (0x19, 0x1, 0).
 * AddSystemStatusData is the entry point: it writes a few plain value entries, then loops over
 * each array of status words and hands one element at a time to a helper that adds entries under
 * its own path prefix. The helpers write a "Raw.DS" entry for the whole word and one entry per
 * flag, where the flag's mask or constant is passed as postBits. AddTimeData separately registers
 * two time-data blocks at address group 0x47.
 */
using DravaRia.AtgCommunication;
using PelraVia.GeneratedCode;
using BsonParser;
using System;
using System.Linq.Expressions;

//
// Data descriptions of Zalmevan Monitor blocks
//
namespace PelraVia.DefaultDataDescriptions
{
  public partial class Zalmevan2MonitorStatusData
  {
    /// <summary>
    /// Adds a raw entry and nine flag entries for one current-output status word, all sharing the
    /// same field expression. The prefix is joined directly to keys such as "Raw.DS", so it must
    /// end with a dot, as both callers' prefixes do.
    /// </summary>
    private static void AddSystemStatusCurrentOutData(BsonDocument doc, string pathPrefix, BlockAddress ba_SystemState, Expression<Func<SystemStatusExt, ushort>> currentOutBlockExp)
    {
      // Only supplies the status constants; a new instance is created on each call and is not
      // kept.
      var currentOutStatusOBJ = new CurrentOutStateConst();

      // default usage
      doc.SetElement(pathPrefix + "Raw.DS", BlockDataSourceHelper.CreateBlockDataSource(ba_SystemState,
        currentOutBlockExp));

      // valid over alle outputs, eigene Stati können noch verfielfacht werden
      doc.SetElement(pathPrefix + "STATUS_CURR_OUT_MODE_0_20MA.DS", BlockDataSourceHelper.CreateBlockDataSource(ba_SystemState,
        currentOutBlockExp, postBitsLength: 2, postBits: (uint)currentOutStatusOBJ.STATUS_CURR_OUT_MODE_0_20MA));
      // Each mode entry differs from the others only in its CurrentOutStateConst value, which is
      // cast to uint before it is passed as postBits.
      doc.SetElement(pathPrefix + "STATUS_CURR_OUT_MODE_4_20MA.DS", BlockDataSourceHelper.CreateBlockDataSource(ba_SystemState,
        currentOutBlockExp, postBitsLength: 2, postBits: (uint)currentOutStatusOBJ.STATUS_CURR_OUT_MODE_4_20MA));
      doc.SetElement(pathPrefix + "STATUS_CURR_OUT_MODE_20_0MA.DS", BlockDataSourceHelper.CreateBlockDataSource(ba_SystemState,
        currentOutBlockExp, postBitsLength: 2, postBits: (uint)currentOutStatusOBJ.STATUS_CURR_OUT_MODE_20_0MA));
      doc.SetElement(pathPrefix + "STATUS_CURR_OUT_MODE_20_4MA.DS", BlockDataSourceHelper.CreateBlockDataSource(ba_SystemState,
        currentOutBlockExp, postBitsLength: 2, postBits: (uint)currentOutStatusOBJ.STATUS_CURR_OUT_MODE_20_4MA));
      doc.SetElement(pathPrefix + "STATUS_CURR_OUT_MODE_0_21MA.DS", BlockDataSourceHelper.CreateBlockDataSource(ba_SystemState,
        currentOutBlockExp, postBitsLength: 2, postBits: (uint)currentOutStatusOBJ.STATUS_CURR_OUT_MODE_0_21MA));
      doc.SetElement(pathPrefix + "STATUS_CURR_OUT_MODE_21_0MA.DS", BlockDataSourceHelper.CreateBlockDataSource(ba_SystemState,
        currentOutBlockExp, postBitsLength: 2, postBits: (uint)currentOutStatusOBJ.STATUS_CURR_OUT_MODE_21_0MA));
      // The suppress and breakpoint entries follow the same pattern as the mode entries, with
      // postBitsLength 2 like every other flag entry in this file.
      doc.SetElement(pathPrefix + "STATUS_CURR_OUT_SUPPRESS_ON.DS", BlockDataSourceHelper.CreateBlockDataSource(ba_SystemState,
        currentOutBlockExp, postBitsLength: 2, postBits: (uint)currentOutStatusOBJ.STATUS_CURR_OUT_SUPPRESS_ON));
      doc.SetElement(pathPrefix + "STATUS_CURR_OUT_SUPPRESSED.DS", BlockDataSourceHelper.CreateBlockDataSource(ba_SystemState,
        currentOutBlockExp, postBitsLength: 2, postBits: (uint)currentOutStatusOBJ.STATUS_CURR_OUT_SUPPRESSED));
      doc.SetElement(pathPrefix + "STATUS_CURR_OUT_BREAKPOINT.DS", BlockDataSourceHelper.CreateBlockDataSource(ba_SystemState,
        currentOutBlockExp, postBitsLength: 2, postBits: (uint)currentOutStatusOBJ.STATUS_CURR_OUT_BREAKPOINT));
    }

    /// <summary>
    /// Adds a raw entry plus six flag entries for one digital-output status word, with the same key
    /// pattern as the current-output helper.
    /// </summary>
    private static void AddSystemStatusDigitalOutData(BsonDocument doc, string pathPrefix, BlockAddress ba_SystemState, Expression<Func<SystemStatusExt, ushort>> digitalOutBlockExp)
    {
      var digitalOutStatusOBJ = new DigitalOutStateConst();
      doc.SetElement(pathPrefix + "Raw.DS", BlockDataSourceHelper.CreateBlockDataSource(ba_SystemState,
        digitalOutBlockExp));
      // The DigitalOutStateConst members are passed as postBits with no cast, unlike the
      // current-output constants.
      doc.SetElement(pathPrefix + "STATUS_DIG_OUT_ON.DS", BlockDataSourceHelper.CreateBlockDataSource(ba_SystemState, digitalOutBlockExp,
        postBitsLength: 2, postBits: digitalOutStatusOBJ._STATUS_DIG_OUT_ON));
      doc.SetElement(pathPrefix + "STATUS_DIG_OUT_INVERT_ENABLED.DS", BlockDataSourceHelper.CreateBlockDataSource(ba_SystemState, digitalOutBlockExp,
        postBitsLength: 2, postBits: digitalOutStatusOBJ._STATUS_DIG_OUT_INVERT_ENABLED));
      doc.SetElement(pathPrefix + "STATUS_DIG_OUT_INVERT_ACTIVE.DS", BlockDataSourceHelper.CreateBlockDataSource(ba_SystemState, digitalOutBlockExp,
        postBitsLength: 2, postBits: digitalOutStatusOBJ._STATUS_DIG_OUT_INVERT_ACTIVE));
      doc.SetElement(pathPrefix + "STATUS_DIG_OUT_BYPASS_ENABLED.DS", BlockDataSourceHelper.CreateBlockDataSource(ba_SystemState, digitalOutBlockExp,
        postBitsLength: 2, postBits: digitalOutStatusOBJ._STATUS_DIG_OUT_BYPASS_ENABLED));
      doc.SetElement(pathPrefix + "STATUS_DIG_OUT_BYPASS_ACTIVE.DS", BlockDataSourceHelper.CreateBlockDataSource(ba_SystemState, digitalOutBlockExp,
        postBitsLength: 2, postBits: digitalOutStatusOBJ._STATUS_DIG_OUT_BYPASS_ACTIVE));
      doc.SetElement(pathPrefix + "STATUS_DIG_OUT_LOGIC_ON.DS", BlockDataSourceHelper.CreateBlockDataSource(ba_SystemState, digitalOutBlockExp,
        postBitsLength: 2, postBits: digitalOutStatusOBJ._STATUS_DIG_OUT_LOGIC_ON));
    }
    /// <summary>
    /// Adds a raw entry, a STATUS entry for the top bit and eight INPUT entries for the low byte of
    /// one logic status word; bits 8 to 14 get no entry.
    /// </summary>
    private static void AddSystemStatusLogicData(BsonDocument doc, string pathPrefix, BlockAddress ba_SystemState, Expression<Func<SystemStatusExt, ushort>> logicDataBlockExp)
    {
      doc.SetElement(pathPrefix + "Raw.DS", BlockDataSourceHelper.CreateBlockDataSource(ba_SystemState,
        logicDataBlockExp));
      // 1 << 15 is mask 0x8000 (32768), the highest bit of the 16-bit word.
      doc.SetElement(pathPrefix + "STATUS.DS", BlockDataSourceHelper.CreateBlockDataSource(ba_SystemState, logicDataBlockExp,
        postBitsLength: 2, postBits: 1 << 15));
      // INPUT.n uses mask 1 << (n - 1), so INPUT.1 is 1 and INPUT.3 is 1 << 2 = 4.
      doc.SetElement(pathPrefix + "INPUT.1.DS", BlockDataSourceHelper.CreateBlockDataSource(ba_SystemState, logicDataBlockExp,
        postBitsLength: 2, postBits: 1 << 0));
      doc.SetElement(pathPrefix + "INPUT.2.DS", BlockDataSourceHelper.CreateBlockDataSource(ba_SystemState, logicDataBlockExp,
        postBitsLength: 2, postBits: 1 << 1));
      doc.SetElement(pathPrefix + "INPUT.3.DS", BlockDataSourceHelper.CreateBlockDataSource(ba_SystemState, logicDataBlockExp,
        postBitsLength: 2, postBits: 1 << 2));
      doc.SetElement(pathPrefix + "INPUT.4.DS", BlockDataSourceHelper.CreateBlockDataSource(ba_SystemState, logicDataBlockExp,
        postBitsLength: 2, postBits: 1 << 3));
      doc.SetElement(pathPrefix + "INPUT.5.DS", BlockDataSourceHelper.CreateBlockDataSource(ba_SystemState, logicDataBlockExp,
        postBitsLength: 2, postBits: 1 << 4));
      doc.SetElement(pathPrefix + "INPUT.6.DS", BlockDataSourceHelper.CreateBlockDataSource(ba_SystemState, logicDataBlockExp,
        postBitsLength: 2, postBits: 1 << 5));
      doc.SetElement(pathPrefix + "INPUT.7.DS", BlockDataSourceHelper.CreateBlockDataSource(ba_SystemState, logicDataBlockExp,
        postBitsLength: 2, postBits: 1 << 6));
      // INPUT.8 is 1 << 7 = 128, the top bit of the low byte.
      doc.SetElement(pathPrefix + "INPUT.8.DS", BlockDataSourceHelper.CreateBlockDataSource(ba_SystemState, logicDataBlockExp,
        postBitsLength: 2, postBits: 1 << 7));
    }

    /// <summary>
    /// Fills the document with every system-status entry; with the default empty prefix, keys start
    /// with "Developer.Status.System.".
    /// </summary>
    public static void AddSystemStatusData(BsonDocument doc, string pathPrefix = "")
    {
      // Every entry written by this method and its helpers reads from this single block address.
      var ba_SystemState = new BlockAddress(0x19, 0x1, 0);
      // The loops below build their keys from this prefix, while the first entries spell out the
      // same string inline.
      var prefix_developerStatusSystem = pathPrefix + "Developer.Status.System.";

      doc.SetElement(pathPrefix + "Developer.Status.System.AmbienteTemperature.DS", BlockDataSourceHelper.CreateBlockDataSource(ba_SystemState,
        (SystemStatusExt blk) => blk._AmbienteTemperature));
      // Path numbers are one-based and field indexes are zero-based, so CurrentOut.1 reads element
      // 0 and CurrentOut.2 reads element 1.
      doc.SetElement(pathPrefix + "Developer.Status.System.CurrentOut.1.DS", BlockDataSourceHelper.CreateBlockDataSource(ba_SystemState,
        (SystemStatusExt blk) => blk._CurrentOut[0]));
      doc.SetElement(pathPrefix + "Developer.Status.System.CurrentOut.2.DS", BlockDataSourceHelper.CreateBlockDataSource(ba_SystemState,
        (SystemStatusExt blk) => blk._CurrentOut[1]));

      // Each current-output status word gets its own numbered sub-prefix ending in a dot, as the
      // helper expects.
      AddSystemStatusCurrentOutData(doc, pathPrefix + "Developer.Status.System.CurrentOutState.1.", ba_SystemState,
        blk => blk._CurrentOutStatus[0]);
      AddSystemStatusCurrentOutData(doc, pathPrefix + "Developer.Status.System.CurrentOutState.2.", ba_SystemState,
        blk => blk._CurrentOutStatus[1]);

      // Each loop runs blockNr from 1 up to a fixed count: 5 digital inputs, 6 digital outputs, 20
      // logic, 4 display, 20 function, 40 monitoring, 8 converter and 2 delta-value words. The key
      // uses blockNr and the field index uses blockNr - 1.
      for (int blockNr = 1; blockNr <= 5; blockNr++)
      {
        var pathPrefix_digitalInStatus = prefix_developerStatusSystem + $"DigitalInStatus.{blockNr}.";
        // For example, blockNr 3 gives the prefix "...DigitalInStatus.3." paired with element 2 of
        // _DigitalInStatus.
        AddSystemStatusDigitalInData(doc, pathPrefix_digitalInStatus, ba_SystemState,
          blk => blk._DigitalInStatus[blockNr - 1]);
      }

      for (int blockNr = 1; blockNr <= 6; blockNr++)
      {
        var pathPrefix_digitalOutStatus = prefix_developerStatusSystem + $"DigitalOutStatus.{blockNr}.";
        AddSystemStatusDigitalOutData(doc, pathPrefix_digitalOutStatus, ba_SystemState,
          blk => blk._DigitalOutStatus[blockNr - 1]);
      }

      for (int blockNr = 1; blockNr <= 20; blockNr++)
      {
        var pathPrefix_logicStatus = prefix_developerStatusSystem + $"Logic.{blockNr}.";
        // Logic.20 maps to _LogicStatus[19] and receives the raw, STATUS and INPUT.1 to INPUT.8
        // entries from AddSystemStatusLogicData.
        AddSystemStatusLogicData(doc, pathPrefix_logicStatus, ba_SystemState,
          blk => blk._LogicStatus[blockNr - 1]);
      }

      for (int blockNr = 1; blockNr <= 4; blockNr++)
      {
        // Display status words get a single key that already ends in ".DS" and is written
        // directly, so they have no raw or flag sub-entries.
        var pathPrefix_displayStatus = prefix_developerStatusSystem + $"DisplayStatus.{blockNr}.DS";
        doc.SetElement(pathPrefix_displayStatus, BlockDataSourceHelper.CreateBlockDataSource(ba_SystemState,
          (SystemStatusExt blk) => blk._DisplayStatus[blockNr - 1]));
      }

      for (int blockNr = 1; blockNr <= 20; blockNr++)
      {
        var pathPrefix_functionStatus = prefix_developerStatusSystem + $"FunctionStatus.{blockNr}.";
        AddSystemStatusFunctionData(doc, pathPrefix_functionStatus, ba_SystemState,
          blk => blk._FunctionStatus[blockNr - 1]);
      }

      for (int blockNr = 1; blockNr <= 40; blockNr++)
      {
        var pathPrefix_monitoring = prefix_developerStatusSystem + $"MonitoringStatus.{blockNr}.";
        // The monitoring loop has the largest count, 40, so its prefixes run from
        // "MonitoringStatus.1." to "MonitoringStatus.40.".
        AddSystemStatusMonitorData(doc, pathPrefix_monitoring, ba_SystemState,
          blk => blk._MonitoringStatus[blockNr - 1]);
      }

      // Converterboard
      for (int blockNr = 1; blockNr <= 8; blockNr++)
      {
        var pathPrefix_converter = prefix_developerStatusSystem + $"ConverterStatus.{blockNr}.";
        // Converter entries use the same one-based key and zero-based index scheme as the loops
        // above.
        AddConverterStatusData(doc, pathPrefix_converter, ba_SystemState,
          blk => blk._ConverterStatus[blockNr - 1]);
      }

      // Delta
      for (int blockNr = 1; blockNr <= 2; blockNr++)
      {
        var pathPrefix_deltaValueDetect = prefix_developerStatusSystem + $"DeltaValueDetectStatus.{blockNr}.";
        AddDeltaValueDetectData(doc, pathPrefix_deltaValueDetect, ba_SystemState,
          blk => blk._DeltaValueDetectStatus[blockNr - 1]);
      }

      // Flags are added last and receive the full system prefix, not the bare pathPrefix.
      AddSystemStatusFlags(doc, prefix_developerStatusSystem);
    }
    /// <summary>
    /// Adds two time-data entries, each built by CreateTimeDataBlockDataSource with the same 2068
    /// argument, and pairs each with an "OA" element.
    /// </summary>
    public static void AddTimeData(BsonDocument doc, string pathPrefix = "")
    {
      // The two time blocks share 0x47 and differ only in the second address component, 0x1 versus
      // 0x2.
      var ba_Time1 = new BlockAddress(0x47, 0x1, 0);
      var ba_Time2 = new BlockAddress(0x47, 0x2, 0);


      // Time1
      doc.SetElement(pathPrefix + "Developer.Status.TimeData.1.DS", BlockDataSourceHelper.CreateTimeDataBlockDataSource(ba_Time1, 2068));
      // A boolean true is stored beside the data source under the same numbered path.
      doc.SetElement(pathPrefix + "Developer.Status.TimeData.1.OA", true);
      // Time2
      doc.SetElement(pathPrefix + "Developer.Status.TimeData.2.DS", BlockDataSourceHelper.CreateTimeDataBlockDataSource(ba_Time2, 2068));
      // Time2 repeats the Time1 pattern, so the two blocks get the same DS and OA layout.
      doc.SetElement(pathPrefix + "Developer.Status.TimeData.2.OA", true);
    }
  }
}
