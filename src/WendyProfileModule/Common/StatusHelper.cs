/*
 * Builds the UI metadata for a card's status view by writing path-keyed entries into the given
 * BsonDocument. Entries pair constants (.C), label keys (.TT, .TTP0-3) and live data sources
 * (.DS); each data source is made by BlockDataSourceHelper and reads one field of a SystemStatus
 * or ServiceGlobal block, some with a bit mask. WriteStatusMetaDataToContainer writes card info
 * first, then in turn the digital-output flags, the service fields (through WriteServiceData), the
 * card-health flags, the global bypass flag with its notifications, and six LED sources.
 * WriteServiceData can also be called alone to place the service block at another path and order.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using DravaRia.AtgCommunication;
using BsonParser;

using PelraVia.DefaultDataDescriptions;
using PelraVia.GeneratedCode;

using WendyProfileModule.BasicMetaData;

using GenericUIModule;
using GenericUIModule.WidgetDescription;
using static GenericUIModule.WidgetDescription.UIMetaDataFlagsWidgetPaths;
using WidgetDescription = GenericUIModule.WidgetDescription;

namespace WendyProfileModule.Common
{
  /// <summary>
  /// Stateless holder for the two static writers; every call works only on the document and block
  /// address passed in.
  /// </summary>
  public class StatusHelper
  {

    /// <summary>
    /// Fills bson with the status widgets. Every SystemStatus source reads through _ba_systemState.
    /// DOutNames lists the digital outputs to show as (id, label key, up to four label parameters);
    /// null selects the six default outputs. Ids must lie in 1..6, because each id picks one of six
    /// prepared sources by position.
    /// </summary>
    public static void WriteStatusMetaDataToContainer(
      BsonDocument bson,
      BlockAddress _ba_systemState,
      List<Tuple<int, string, List<string>>> DOutNames = null)
    {
      // Reassigned before each widget group; each group's paths are built from it or from literal
      // prefixes.
      var basePath = "";

      // digital outputs
      var bwr = new SystemStateConst();

      // Card info is written before any GUI entries, so the document already holds its elements
      // when the channel checks further down read it.
      CardInfoMetaData.WriteToContainer(bson);

      // Only null selects the defaults; an empty list writes the digital-output widget header with
      // no flags.
      if (DOutNames == null)
      {
        // Default ids 1..6 map one to one onto the six sources in outdata. None of the defaults
        // has label parameters.
        DOutNames = new List<Tuple<int, string, List<string>>>();
        DOutNames.Add(new Tuple<int, string, List<string>>(1, "lblChannel1Danger", null));
        DOutNames.Add(new Tuple<int, string, List<string>>(2, "lblChannel1Alarm", null));
        DOutNames.Add(new Tuple<int, string, List<string>>(3, "lblChannel1Ok", null));
        DOutNames.Add(new Tuple<int, string, List<string>>(4, "lblChannel2Danger", null));
        DOutNames.Add(new Tuple<int, string, List<string>>(5, "lblChannel2Alarm", null));
        DOutNames.Add(new Tuple<int, string, List<string>>(6, "lblChannel2Ok", null));
      }


      var cons = new DigitalOutStateConst();

      // One source per _DigitalOutStatus entry. Each reads a ushort, passes width 2 and is masked
      // with STATUS_DIG_OUT_LOGIC_ON. The list index is the output id minus one.
      var outdata = new List<BlockDataSource>()
      {
        BlockDataSourceHelper.CreateBlockDataSource<SystemStatus, ushort>(
          _ba_systemState,
          blk => blk._DigitalOutStatus[0],
          2,
          cons.STATUS_DIG_OUT_LOGIC_ON
        ),
        BlockDataSourceHelper.CreateBlockDataSource<SystemStatus, ushort>(
          _ba_systemState,
          blk => blk._DigitalOutStatus[1],
          2,
          cons.STATUS_DIG_OUT_LOGIC_ON
        ),
        BlockDataSourceHelper.CreateBlockDataSource<SystemStatus, ushort>(
          _ba_systemState,
          blk => blk._DigitalOutStatus[2],
          2,
          cons.STATUS_DIG_OUT_LOGIC_ON
        ),
        BlockDataSourceHelper.CreateBlockDataSource<SystemStatus, ushort>(
          _ba_systemState,
          blk => blk._DigitalOutStatus[3],
          2,
          cons.STATUS_DIG_OUT_LOGIC_ON
        ),
        BlockDataSourceHelper.CreateBlockDataSource<SystemStatus, ushort>(
          _ba_systemState,
          blk => blk._DigitalOutStatus[4],
          2,
          cons.STATUS_DIG_OUT_LOGIC_ON
        ),
        BlockDataSourceHelper.CreateBlockDataSource<SystemStatus, ushort>(
          _ba_systemState,
          blk => blk._DigitalOutStatus[5],
          2,
          cons.STATUS_DIG_OUT_LOGIC_ON
        )
      };

      basePath = "GUI.Global.DigitalOuts";
      // Creates the flags widget header at GUI.Global.DigitalOuts, placed by
      // GuiWidgetOrder.DIGITAL_OUTPUT_FLAGS and labeled lblDigitalOutputs.
      WidgetDescription.UIMetaDataFlagsWidgetPaths.SetUiWidget(bson, basePath, 1, GuiWidgetOrder.DIGITAL_OUTPUT_FLAGS, "lblDigitalOutputs");
      foreach (var v in DOutNames)
      {
        // The id as a string names the flag's sub-paths and also becomes its order value below.
        var iStr = v.Item1.ToString();
        bson.SetElement(basePath + FLAG_NAME(iStr) + ".TT", v.Item2);
        // A null parameter list writes no .TTP entries, and the flag keeps just its label key.
        if (v.Item3 != null)
        {
          for (int i = 0; i < v.Item3.Count; i++)
          {
            // Only the first four parameters are written, as .TTP0 to .TTP3; for a list of six,
            // items 4 and 5 are skipped.
            if (i < 4)
            {
              var x = "";
              switch (i)
              {
                case 0:
                  x = ".TTP0";
                  break;

                case 1:
                  x = ".TTP1";
                  break;

                case 2:
                  x = ".TTP2";
                  break;

                case 3:
                  x = ".TTP3";
                  break;

                default:
                  x = "";
                  break;
              }

              if (!string.IsNullOrEmpty(x))
              {
                bson.SetElement(basePath + FLAG_NAME(iStr) + x, v.Item3[i]);
              }
            }
          }
        }
        // Every digital-output flag shows Blue for its true color and Gray for its false color.
        bson.SetElement(basePath + FLAG_TRUE_COLOR(iStr) + ".C", "Blue");
        bson.SetElement(basePath + FLAG_FALSE_COLOR(iStr) + ".C", "Gray");
        // The order constant is the id itself, so flags sort by id and not by list position.
        bson.SetElement(basePath + FLAG_ORDER(iStr) + ".C", iStr);
        // The id selects its source by position: an id of 4 gives outdata[3], which reads
        // _DigitalOutStatus[3]. An id outside 1..6 makes the list indexer throw.
        bson.SetElement(basePath + FLAG_STATE(iStr) + ".DS", outdata[v.Item1 - 1]);
      }
      // The service block goes under GUI.Global.Service with order 50. It is written here, between
      // the digital outputs and card health.
      WriteServiceData(bson, "GUI.Global.Service", 50);

      // status
      var readStatusSw = BlockDataSourceHelper.CreateBlockDataSource<SystemStatus, uint>(
        _ba_systemState,
        blk => blk._SystemStatus,
        4,
        bwr.SW_ERR | bwr.HW_ERR | bwr.STATUS_NOT_OPERATIONAL | bwr.TEMP_SHUTDOWN
        );
      // Each card-health state gets its own source over _SystemStatus (uint, width 4), masked to a
      // single bit: SW_ERR, STATUS_NOT_OPERATIONAL, HW_ERR, TEMP_SHUTDOWN or TEMP_ALARM.
      var readStatusSwError = BlockDataSourceHelper.CreateBlockDataSource<SystemStatus, uint>(
        _ba_systemState,
        blk => blk._SystemStatus,
        4,
        bwr.SW_ERR
        );
      var readStatusNotOperational = BlockDataSourceHelper.CreateBlockDataSource<SystemStatus, uint>(
        _ba_systemState,
        blk => blk._SystemStatus,
        4,
        bwr.STATUS_NOT_OPERATIONAL
        );
      var readStatusHwError = BlockDataSourceHelper.CreateBlockDataSource<SystemStatus, uint>(
        _ba_systemState,
        blk => blk._SystemStatus,
        4,
        bwr.HW_ERR
        );
      var readStatusTempShutdown = BlockDataSourceHelper.CreateBlockDataSource<SystemStatus, uint>(
        _ba_systemState,
        blk => blk._SystemStatus,
        4,
        bwr.TEMP_SHUTDOWN
        );
      var readStatusTempAlarm = BlockDataSourceHelper.CreateBlockDataSource<SystemStatus, uint>(
        _ba_systemState,
        blk => blk._SystemStatus,
        4,
        bwr.TEMP_ALARM
        );

      // Card health is a FlagsExt widget, version 1, with priority 1 and order 10. Its header is
      // written directly rather than through SetUiWidget.
      basePath = "GUI.Global.CardHealth";
      bson.SetElement($"{basePath}.UIType.Name.C", "FlagsExt");
      bson.SetElement($"{basePath}.UIType.Version.C", 1);
      bson.SetElement($"{basePath}.UIPriority.C", 1);
      bson.SetElement($"{basePath}.UIOrder.C", 10);
      bson.SetElement($"{basePath}.Name.TT", "lblCardHealth");


      // Each FlagsExt flag holds numbered states, each with a source and a color. For software,
      // state 1 is SW_ERR in Danger, state 2 is not-operational in Warning, and state 3 holds a
      // constant true in place of a data source, colored Ok.
      bson.SetElement($"{basePath}{WidgetDescription.UIMetaDataFlagsExtWidgetPaths.FLAG_NAME("1")}.TT", "lblSoftware");
      bson.SetElement($"{basePath}{WidgetDescription.UIMetaDataFlagsExtWidgetPaths.FLAG_STATE_DSRC("1", 1)}.DS", readStatusSwError);
      bson.SetElement($"{basePath}{WidgetDescription.UIMetaDataFlagsExtWidgetPaths.FLAG_STATE_COLOR("1", 1)}.C", "Danger");
      bson.SetElement($"{basePath}{WidgetDescription.UIMetaDataFlagsExtWidgetPaths.FLAG_STATE_DSRC("1", 2)}.DS", readStatusNotOperational);
      bson.SetElement($"{basePath}{WidgetDescription.UIMetaDataFlagsExtWidgetPaths.FLAG_STATE_COLOR("1", 2)}.C", "Warning");
      bson.SetElement($"{basePath}{WidgetDescription.UIMetaDataFlagsExtWidgetPaths.FLAG_STATE_DSRC("1", 3)}.C", true);
      bson.SetElement($"{basePath}{WidgetDescription.UIMetaDataFlagsExtWidgetPaths.FLAG_STATE_COLOR("1", 3)}.C", "Ok");

      // Hardware has two states only: HW_ERR in Danger, then a constant true in Ok.
      bson.SetElement($"{basePath}{WidgetDescription.UIMetaDataFlagsExtWidgetPaths.FLAG_NAME("2")}.TT", "lblHardware");
      bson.SetElement($"{basePath}{WidgetDescription.UIMetaDataFlagsExtWidgetPaths.FLAG_STATE_DSRC("2", 1)}.DS", readStatusHwError);
      bson.SetElement($"{basePath}{WidgetDescription.UIMetaDataFlagsExtWidgetPaths.FLAG_STATE_COLOR("2", 1)}.C", "Danger");
      bson.SetElement($"{basePath}{WidgetDescription.UIMetaDataFlagsExtWidgetPaths.FLAG_STATE_DSRC("2", 2)}.C", true);
      bson.SetElement($"{basePath}{WidgetDescription.UIMetaDataFlagsExtWidgetPaths.FLAG_STATE_COLOR("2", 2)}.C", "Ok");

      // Temperature mirrors software: shutdown in Danger, alarm in Warning, then a constant true
      // in Ok.
      bson.SetElement($"{basePath}{WidgetDescription.UIMetaDataFlagsExtWidgetPaths.FLAG_NAME("3")}.TT", "lblTemperature");
      bson.SetElement($"{basePath}{WidgetDescription.UIMetaDataFlagsExtWidgetPaths.FLAG_STATE_DSRC("3", 1)}.DS", readStatusTempShutdown);
      bson.SetElement($"{basePath}{WidgetDescription.UIMetaDataFlagsExtWidgetPaths.FLAG_STATE_COLOR("3", 1)}.C", "Danger");
      bson.SetElement($"{basePath}{WidgetDescription.UIMetaDataFlagsExtWidgetPaths.FLAG_STATE_DSRC("3", 2)}.DS", readStatusTempAlarm);
      bson.SetElement($"{basePath}{WidgetDescription.UIMetaDataFlagsExtWidgetPaths.FLAG_STATE_COLOR("3", 2)}.C", "Warning");
      bson.SetElement($"{basePath}{WidgetDescription.UIMetaDataFlagsExtWidgetPaths.FLAG_STATE_DSRC("3", 3)}.C", true);
      bson.SetElement($"{basePath}{WidgetDescription.UIMetaDataFlagsExtWidgetPaths.FLAG_STATE_COLOR("3", 3)}.C", "Ok");

      // Single-bit sources for the bypass notifications: the general BYPASS bit and the BYPASS_CH1
      // and BYPASS_CH2 bits.
      var ch = BlockDataSourceHelper.CreateBlockDataSource<SystemStatus, uint>(
        _ba_systemState,
        blk => blk._SystemStatus,
        4,
        bwr.BYPASS
        );
      var ch1 = BlockDataSourceHelper.CreateBlockDataSource<SystemStatus, uint>(
        _ba_systemState,
        blk => blk._SystemStatus,
        4,
        bwr.BYPASS_CH1
        );
      var ch2 = BlockDataSourceHelper.CreateBlockDataSource<SystemStatus, uint>(
        _ba_systemState,
        blk => blk._SystemStatus,
        4,
        bwr.BYPASS_CH2
        );

      // A channel counts as present when the document has at most one element, or else when the
      // fallback read of ChannelInfo.N.PointId.C gives a non-null string. This check runs after
      // all the entries above, so moving it changes what Elements.Count sees.
      var ch1found = bson.Elements.Count <= 1 || bson.GetElementValueOrFallback<string>("ChannelInfo.1.PointId.C") != null;
      var ch2found = bson.Elements.Count <= 1 || bson.GetElementValueOrFallback<string>("ChannelInfo.2.PointId.C") != null;

      // The global bypass mask always includes BYPASS and adds the bit of each present channel.
      // With both present it is BYPASS|BYPASS_CH1|BYPASS_CH2; with only channel 1 it is
      // BYPASS|BYPASS_CH1.
      uint bwrFlags = bwr.BYPASS;
      if (ch1found)
      {
        bwrFlags |= bwr.BYPASS_CH1;
      }

      if (ch2found)
      {
        bwrFlags |= bwr.BYPASS_CH2;
      }

      // One source tests the combined mask, so the single global flag covers the general bit and
      // the bits of present channels only.
      var chAll = BlockDataSourceHelper.CreateBlockDataSource<SystemStatus, uint>(
        _ba_systemState,
        blk => blk._SystemStatus,
        4,
        bwrFlags
        );

      // The global flags widget holds one flag, lblBypass, colored Blue when true and Gray when
      // false and fed by chAll.
      basePath = "GUI.Global.GlobalFlags";
      WidgetDescription.UIMetaDataFlagsWidgetPaths.SetUiWidget(bson, basePath, 1, GuiWidgetOrder.GLOBAL_FLAGS, "lblGlobal");
      bson.SetElement($"{basePath}{FLAG_NAME("1")}.TT", "lblBypass");
      bson.SetElement($"{basePath}{FLAG_TRUE_COLOR("1")}.C", "Blue");
      bson.SetElement($"{basePath}{FLAG_FALSE_COLOR("1")}.C", "Gray");
      bson.SetElement($"{basePath}{FLAG_STATE("1")}.DS", chAll);

      // The general bypass warning is written on every call, fed by the BYPASS bit alone.
      bson.SetElement($"GUI.Notification.Warning.Bypass.State.1.State.DS", ch);
      bson.SetElement($"GUI.Notification.Warning.Bypass.Text.TT", "lblBypassEnabledMessage");

      // Per-channel warnings are written only for present channels. Both use the shared
      // lblBypassChXEnabledMessage, and TTP0 supplies the channel number as its parameter.
      if (ch1found)
      {
        bson.SetElement($"GUI.Notification.Warning.Bypass1.State.1.State.DS", ch1);
        bson.SetElement($"GUI.Notification.Warning.Bypass1.Text.TT", "lblBypassChXEnabledMessage");
        bson.SetElement($"GUI.Notification.Warning.Bypass1.Text.TTP0", "1");
      }
      if (ch2found)
      {
        bson.SetElement($"GUI.Notification.Warning.Bypass2.State.1.State.DS", ch2);
        bson.SetElement($"GUI.Notification.Warning.Bypass2.Text.TT", "lblBypassChXEnabledMessage");
        bson.SetElement($"GUI.Notification.Warning.Bypass2.Text.TTP0", "2");
      }

      // Status singals
      var ad1 = BlockDataSourceHelper.CreateBlockDataSource<SystemStatus, ushort>(
        _ba_systemState,
        blk => blk._DisplayStatus[0]
        );
      // LED sources read _DisplayStatus entries 0..5 with no width or mask arguments, unlike the
      // flag sources above.
      var ad2 = BlockDataSourceHelper.CreateBlockDataSource<SystemStatus, ushort>(
        _ba_systemState,
        blk => blk._DisplayStatus[1]
        );
      var ad3 = BlockDataSourceHelper.CreateBlockDataSource<SystemStatus, ushort>(
        _ba_systemState,
        blk => blk._DisplayStatus[2]
        );
      var ad4 = BlockDataSourceHelper.CreateBlockDataSource<SystemStatus, ushort>(
        _ba_systemState,
        blk => blk._DisplayStatus[3]
        );
      var ad5 = BlockDataSourceHelper.CreateBlockDataSource<SystemStatus, ushort>(
        _ba_systemState,
        blk => blk._DisplayStatus[4]
        );
      var ad6 = BlockDataSourceHelper.CreateBlockDataSource<SystemStatus, ushort>(
        _ba_systemState,
        blk => blk._DisplayStatus[5]
        );


      // LED paths are numbered from 1, so GUI.Leds.N reads _DisplayStatus[N-1].
      bson.SetElement("GUI.Leds.1.DS", ad1);
      bson.SetElement("GUI.Leds.2.DS", ad2);
      bson.SetElement("GUI.Leds.3.DS", ad3);
      bson.SetElement("GUI.Leds.4.DS", ad4);
      bson.SetElement("GUI.Leds.5.DS", ad5);
      bson.SetElement("GUI.Leds.6.DS", ad6);
    }

    /// <summary>
    /// Writes a Fields widget at widgetPathPrefix, with priority 2 and the given order. All its
    /// sources read one ServiceGlobal block at BlockAddress(15, 2, 0), which does not depend on the
    /// caller's status address.
    /// </summary>
    public static void WriteServiceData(BsonDocument bson, string widgetPathPrefix, int OrderId)
    {
      // Suffix shared by every field-value data source path.
      var sfxDS = ".DS";
      // Second part of every BlockAddress built here; the first part is always 15 and the third is
      // always 0.
      byte blockType = 2;

      var ServeBlkBasePath = widgetPathPrefix;

      bson.SetElement($"{ServeBlkBasePath}.UIType.Name.C", "Fields");
      bson.SetElement($"{ServeBlkBasePath}.UIType.Version.C", 1);
      bson.SetElement($"{ServeBlkBasePath}.UIPriority.C", 2);
      bson.SetElement($"{ServeBlkBasePath}.UIOrder.C", OrderId);
      bson.SetElement($"{ServeBlkBasePath}.Name.TT", "lblService");

      // Fields are numbered as strings "1" to "9"; the FIELD_* helpers turn each id into its name,
      // value and unit sub-paths.
      var id = "1";
      bson.SetElement($"{ServeBlkBasePath}{UIMetaDataFieldsWidgetPaths.FIELD_NAME(id)}.TT", "lblInOperation");
      var x = BlockDataSourceHelper.CreateBlockDataSource<ServiceGlobal, uint>(
        new BlockAddress(15, blockType, 0), s => s._UpTime);
      bson.SetElement($"{ServeBlkBasePath}{UIMetaDataFieldsWidgetPaths.FIELD_VALUE(id)}{sfxDS}", x);
      // The .S factor is 1/(60*60*24), about 1.157e-5, and it pairs with unit_day: a raw _UpTime
      // of 172800 maps to 2.0, shown with one decimal place as set by .DP.
      bson.SetElement($"{ServeBlkBasePath}{UIMetaDataFieldsWidgetPaths.FIELD_VALUE(id)}.S", 1f / 60f / 60f / 24f);
      bson.SetElement($"{ServeBlkBasePath}{UIMetaDataFieldsWidgetPaths.FIELD_VALUE(id)}.DP", 1);
      bson.SetElement($"{ServeBlkBasePath}{UIMetaDataFieldsWidgetPaths.FIELD_UNIT(id)}.C", "unit_day");

      id = "2";
      bson.SetElement($"{ServeBlkBasePath}{UIMetaDataFieldsWidgetPaths.FIELD_NAME(id)}.TT", "lblInOperationTotal");
      x = BlockDataSourceHelper.CreateBlockDataSource<ServiceGlobal, uint>(
        new BlockAddress(15, blockType, 0), s => s._WorkHours);
      bson.SetElement($"{ServeBlkBasePath}{UIMetaDataFieldsWidgetPaths.FIELD_VALUE(id)}{sfxDS}", x);
      // Here the factor is 1/24, also paired with unit_day: a raw _WorkHours of 36 maps to 1.5.
      bson.SetElement($"{ServeBlkBasePath}{UIMetaDataFieldsWidgetPaths.FIELD_VALUE(id)}.S", 1/24f);
      bson.SetElement($"{ServeBlkBasePath}{UIMetaDataFieldsWidgetPaths.FIELD_VALUE(id)}.DP", 1);
      bson.SetElement($"{ServeBlkBasePath}{UIMetaDataFieldsWidgetPaths.FIELD_UNIT(id)}.C", "unit_day");

      id = "3";
      // Field 3 gets only an empty constant name with no value or source, unlike the labeled
      // fields. Field 6 is written the same way.
      bson.SetElement($"{ServeBlkBasePath}{UIMetaDataFieldsWidgetPaths.FIELD_NAME(id)}.C", "");

      id = "4";
      bson.SetElement($"{ServeBlkBasePath}{UIMetaDataFieldsWidgetPaths.FIELD_NAME(id)}.TT", "lblColdStarts");
      // The power-on and config-update counts are written with no scale, decimals or unit. Their
      // sources read int and ushort, whereas the time sources read uint.
      x = BlockDataSourceHelper.CreateBlockDataSource<ServiceGlobal, int>(
        new BlockAddress(15, blockType, 0), s => s._NofPowerOn);
      bson.SetElement($"{ServeBlkBasePath}{UIMetaDataFieldsWidgetPaths.FIELD_VALUE(id)}{sfxDS}", x);

      id = "5";
      bson.SetElement($"{ServeBlkBasePath}{UIMetaDataFieldsWidgetPaths.FIELD_NAME(id)}.TT", "lblConfiguredAmount");
      x = BlockDataSourceHelper.CreateBlockDataSource<ServiceGlobal, ushort>(
        new BlockAddress(15, blockType, 0), s => s._NofConfigUpdates);
      bson.SetElement($"{ServeBlkBasePath}{UIMetaDataFieldsWidgetPaths.FIELD_VALUE(id)}{sfxDS}", x);

      id = "6";
      bson.SetElement($"{ServeBlkBasePath}{UIMetaDataFieldsWidgetPaths.FIELD_NAME(id)}.C", "");

      id = "7";
      bson.SetElement($"{ServeBlkBasePath}{UIMetaDataFieldsWidgetPaths.FIELD_NAME(id)}.TT", "lblCurrTemp");
      x = BlockDataSourceHelper.CreateBlockDataSource<ServiceGlobal, short>(
        new BlockAddress(15, blockType, 0), s => s._CurrTemperature);
      bson.SetElement($"{ServeBlkBasePath}{UIMetaDataFieldsWidgetPaths.FIELD_VALUE(id)}{sfxDS}", x);
      // Temperatures are signed shorts scaled by 0.1 with offset 0: a raw 235 maps to 23.5, and a
      // raw -52 maps to -5.2, both shown in degrees Celsius to one decimal place.
      bson.SetElement($"{ServeBlkBasePath}{UIMetaDataFieldsWidgetPaths.FIELD_VALUE(id)}.S", 0.1f);
      bson.SetElement($"{ServeBlkBasePath}{UIMetaDataFieldsWidgetPaths.FIELD_VALUE(id)}.O", 0f);
      bson.SetElement($"{ServeBlkBasePath}{UIMetaDataFieldsWidgetPaths.FIELD_VALUE(id)}.DP", 1);
      bson.SetElement($"{ServeBlkBasePath}{UIMetaDataFieldsWidgetPaths.FIELD_UNIT(id)}.C", "unit_degree_celsius");

      id = "8";
      // The minimum temperature uses the same scale, offset, decimals and unit as the current
      // temperature, so all three temperature fields display alike.
      bson.SetElement($"{ServeBlkBasePath}{UIMetaDataFieldsWidgetPaths.FIELD_NAME(id)}.TT", "lblMinTemp");
      x = BlockDataSourceHelper.CreateBlockDataSource<ServiceGlobal, short>(
        new BlockAddress(15, blockType, 0), s => s._MinTemperature);
      bson.SetElement($"{ServeBlkBasePath}{UIMetaDataFieldsWidgetPaths.FIELD_VALUE(id)}{sfxDS}", x);
      bson.SetElement($"{ServeBlkBasePath}{UIMetaDataFieldsWidgetPaths.FIELD_VALUE(id)}.S", 0.1f);
      bson.SetElement($"{ServeBlkBasePath}{UIMetaDataFieldsWidgetPaths.FIELD_VALUE(id)}.O", 0f);
      bson.SetElement($"{ServeBlkBasePath}{UIMetaDataFieldsWidgetPaths.FIELD_VALUE(id)}.DP", 1);
      bson.SetElement($"{ServeBlkBasePath}{UIMetaDataFieldsWidgetPaths.FIELD_UNIT(id)}.C", "unit_degree_celsius");

      id = "9";
      // The maximum temperature repeats that setup; a change to one temperature field's scale
      // needs the same change in all three.
      bson.SetElement($"{ServeBlkBasePath}{UIMetaDataFieldsWidgetPaths.FIELD_NAME(id)}.TT", "lblMaxTemp");
      x = BlockDataSourceHelper.CreateBlockDataSource<ServiceGlobal, short>(
        new BlockAddress(15, blockType, 0), s => s._MaxTemperature);
      bson.SetElement($"{ServeBlkBasePath}{UIMetaDataFieldsWidgetPaths.FIELD_VALUE(id)}{sfxDS}", x);
      bson.SetElement($"{ServeBlkBasePath}{UIMetaDataFieldsWidgetPaths.FIELD_VALUE(id)}.S", 0.1f);
      bson.SetElement($"{ServeBlkBasePath}{UIMetaDataFieldsWidgetPaths.FIELD_VALUE(id)}.O", 0f);
      bson.SetElement($"{ServeBlkBasePath}{UIMetaDataFieldsWidgetPaths.FIELD_VALUE(id)}.DP", 1);
      bson.SetElement($"{ServeBlkBasePath}{UIMetaDataFieldsWidgetPaths.FIELD_UNIT(id)}.C", "unit_degree_celsius");

    }

  }
}
