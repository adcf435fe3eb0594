/*
 * Builds the Dixon6 tandem-cone measurement view model, which routes each channel's OK status
 * through a latchable channel-OK block. InitMeasurementSources fixes the block addresses. It
 * points each channel's OK and not-OK sources at outputs 1 and 2 of that channel's latchable
 * block, and the combined measurement status at an AND logic block. WriteToContainer configures
 * both latchable blocks and the AND block, and ReadFromContainer checks those same settings,
 * throwing ProfileConstandException on any difference. Both methods, and the status metadata, use
 * addresses set in InitMeasurementSources. When latching is enabled on a feeder input, the delayed
 * not-OK mask and the GUI status widgets also show a latched indication for that channel.
 */
using System.Windows;

using PelraVia.GeneratedCode;

using CommonDAVFramework.Attributes;


using ElroNor.Common;

using WendyProfileModule.Common;

namespace ElroNor.Profile.TandemCone
{
  /// <summary>
  /// Extends the Dixon4 tandem-cone view model with channel-OK latching for two feeders.
  /// </summary>
  [I18N("ElroNor")]
  public class Dixon6TandemConeMeasurementViewModel : GalriLio.ProfileDixon.DistStatCombined.TandemCone.Dixon4TandemConeMeasurementViewModel
  {
    #region private fields

    /// <summary>
    /// Set in InitMeasurementSources. The ChannelOk addresses are the raw status sources fed into
    /// the latchable blocks, and ChannelOkCombined is the AND block that joins both channels.
    /// </summary>
    private DravaRia.AtgCommunication.BlockAddress _ba_ChannelOkCh1;
    private DravaRia.AtgCommunication.BlockAddress _ba_ChannelOkCh2;
    private DravaRia.AtgCommunication.BlockAddress _ba_LatchableChannelOkCh1;
    private DravaRia.AtgCommunication.BlockAddress _ba_LatchableChannelOkCh2;
    private DravaRia.AtgCommunication.BlockAddress _ba_ChannelOkCombined;

    #endregion

    #region construction

    public Dixon6TandemConeMeasurementViewModel(DixonProfileModule.Interfaces.ISensorInputExt feeder1,
      DixonProfileModule.Interfaces.ISensorInputExt feeder2,
      DixonProfileModule.ProfileDixon.Linearization.LinearizationViewModel linViewModel1,
      DixonProfileModule.ProfileDixon.Linearization.LinearizationViewModel linViewModel2)
      : base(feeder1, feeder2, linViewModel1, linViewModel2)
    {
    }

    #endregion // construction

    #region base class overrides

    /// <summary>
    /// The two latchable blocks differ only in their second address argument (1 and 2). Channel OK
    /// and not-OK now come from the latched outputs, while the delayed sources remain fixed
    /// addresses that are not routed through the latchable blocks.
    /// </summary>
    protected override void InitMeasurementSources()
    {
      _ba_ChannelOkCh1 = new DravaRia.AtgCommunication.BlockAddress(4, 1, 1);
      _ba_ChannelOkCh2 = new DravaRia.AtgCommunication.BlockAddress(4, 1, 2);

      // LatchableChannelOkX: { Output (0): ChannelOk()              } 
      // LatchableChannelOkX: { Output (1): Latched ChannelOk()      } 
      // LatchableChannelOkX: { Output (2): Latched ChannelNotOk()   } 
      _ba_LatchableChannelOkCh1 = new DravaRia.AtgCommunication.BlockAddress(106, 1, 0);
      _ba_LatchableChannelOkCh2 = new DravaRia.AtgCommunication.BlockAddress(106, 2, 0);

      _ba_ChannelOkCombined = new DravaRia.AtgCommunication.BlockAddress(13, 1, 0);

      // For example, channel 1 OK reads output 1 (Latched ChannelOk) of block (106, 1, 0), and
      // channel 1 not-OK reads output 2 (Latched ChannelNotOk).
      _channel1Ok.ChannelOkSource = _ba_LatchableChannelOkCh1.GetValueAddr((short)1);
      _channel1Ok.ChannelNotOkSource = _ba_LatchableChannelOkCh1.GetValueAddr((short)2);
      _channel1Ok.ChannelDelayedOkSource = new DravaRia.AtgCommunication.BlockAddress(4, 1, 4);
      _channel1Ok.ChannelDelayedNotOkSource = new DravaRia.AtgCommunication.BlockAddress(4, 1, 20);

      _channel2Ok.ChannelOkSource = _ba_LatchableChannelOkCh2.GetValueAddr((short)1);
      _channel2Ok.ChannelNotOkSource = _ba_LatchableChannelOkCh2.GetValueAddr((short)2);
      _channel2Ok.ChannelDelayedOkSource = new DravaRia.AtgCommunication.BlockAddress(4, 1, 5);
      _channel2Ok.ChannelDelayedNotOkSource = new DravaRia.AtgCommunication.BlockAddress(4, 1, 21);

      // The combined measurement status reads the AND block's own values 1 and 2, not any single
      // channel's status.
      MeasurementOkSource = _ba_ChannelOkCombined.GetValueAddr((short)1);
      MeasurementNotOkSource = _ba_ChannelOkCombined.GetValueAddr((short)2);
      MeasurementDelayedOkSource = new DravaRia.AtgCommunication.BlockAddress(4, 1, 6);
      MeasurementDelayedNotOkSource = new DravaRia.AtgCommunication.BlockAddress(4, 1, 22);
    }

    /// <summary>
    /// The base class writes its blocks first, then the latchable blocks are set up. The latching
    /// flags are read live from the feeder inputs at the moment of writing.
    /// </summary>
    public override void WriteToContainer(DravaRia.AtgCommunication.AtgContainer configContainer)
    {
      base.WriteToContainer(configContainer);

      var bckMonChannelOk1 = configContainer.GetBlock<MonitoringChannelOk>(_ba_LatchableChannelOkCh1);
      var bckMonChannelOk2 = configContainer.GetBlock<MonitoringChannelOk>(_ba_LatchableChannelOkCh2);
      SetMonitoringChannelOk(bckMonChannelOk1, _ba_ChannelOkCh1, ChannelOkLatchingEnabledCh1, Dixon6DigitalInViewModel._ba_ResetLatchChannelOk1Fct);
      SetMonitoringChannelOk(bckMonChannelOk2, _ba_ChannelOkCh2, ChannelOkLatchingEnabledCh2, Dixon6DigitalInViewModel._ba_ResetLatchChannelOk2Fct);

      var bckAnd = configContainer.GetBlock<LogicBlock>(_ba_ChannelOkCombined);
      // ANDs output 1 of both latchable blocks with no inversion, so the combined OK needs both
      // channels to be OK after latching. The addresses are taken from the fetched blocks
      // themselves.
      LogicBlockHelper.SetAnd(bckAnd, LogicBlockHelper.InversionEnum.None, bckMonChannelOk1.Address.GetValueAddr((short)1), bckMonChannelOk2.Address.GetValueAddr((short)1));
    }

    private static void SetMonitoringChannelOk(MonitoringChannelOk monChannelOk, DravaRia.AtgCommunication.BlockAddress statusSource, bool enableLatching, DravaRia.AtgCommunication.BlockAddress resetLatchfct)
    {
      monChannelOk.Statussource = statusSource;
      monChannelOk.Enablelatching = enableLatching;
      monChannelOk.Resetlatchfct = resetLatchfct;
    }

    /// <summary>
    /// Mirrors WriteToContainer but only checks values. The whole check is skipped when
    /// ProfileHelper.checkInactive() returns true, so a mismatching configuration is then accepted
    /// without error.
    /// </summary>
    public override void ReadFromContainer(DravaRia.AtgCommunication.AtgContainer configContainer)
    {
      base.ReadFromContainer(configContainer);

      if (!WendyProfileModule.ProfileHelper.checkInactive())
      {
        var bckMonChannelOk1 = configContainer.GetBlock<MonitoringChannelOk>(_ba_LatchableChannelOkCh1);
        var bckMonChannelOk2 = configContainer.GetBlock<MonitoringChannelOk>(_ba_LatchableChannelOkCh2);
        var bckAnd = configContainer.GetBlock<LogicBlock>(_ba_ChannelOkCombined);

        CheckMonitoringChannelOk(bckMonChannelOk1, _ba_ChannelOkCh1, ChannelOkLatchingEnabledCh1, Dixon6DigitalInViewModel._ba_ResetLatchChannelOk1Fct);
        CheckMonitoringChannelOk(bckMonChannelOk2, _ba_ChannelOkCh2, ChannelOkLatchingEnabledCh2, Dixon6DigitalInViewModel._ba_ResetLatchChannelOk2Fct);

        // Fails when the AND block in the config does not join output 1 of the two latchable
        // blocks exactly as WriteToContainer sets it up.
        LogicBlockHelper.CheckAnd(bckAnd, LogicBlockHelper.InversionEnum.None, bckMonChannelOk1.Address.GetValueAddr((short)1), bckMonChannelOk2.Address.GetValueAddr((short)1));
      }
    }

    /// <summary>
    /// Fields are checked in a fixed order: status source, then latching flag, then reset function.
    /// The first mismatch throws, with that field's name as the message.
    /// </summary>
    private static void CheckMonitoringChannelOk(MonitoringChannelOk monChannelOk, DravaRia.AtgCommunication.BlockAddress statusSource, bool enableLatching, DravaRia.AtgCommunication.BlockAddress resetLatchfct)
    {
      if (monChannelOk.Statussource != statusSource) throw new WendyBaseInterface.WendyProfile.ProfileConstandException("monChannelOk.Statussource");
      if (monChannelOk.Enablelatching != enableLatching) throw new WendyBaseInterface.WendyProfile.ProfileConstandException("monChannelOk.Enablelatching");
      if (monChannelOk.Resetlatchfct != resetLatchfct) throw new WendyBaseInterface.WendyProfile.ProfileConstandException("monChannelOk.Resetlatchfct");
    }

    /// <summary>
    /// Example: for channel 1 with latching on, COK_LATCHED_CH1 is ORed into the base mask. For
    /// channel 2 with latching on channel 1 only, the result is the base mask alone. Any other
    /// channel number also gets only the base mask.
    /// </summary>
    protected override uint GetExtendedChannelNOkDelayedMask(byte channelNo)
    {
      SystemStateConst ssConst = new SystemStateConst();
      uint mask = 0;
      if ((channelNo == 1) && ChannelOkLatchingEnabledCh1)
      {
        mask |= ssConst.COK_LATCHED_CH1;
      }
      else if ((channelNo == 2) && ChannelOkLatchingEnabledCh2)
      {
        mask |= ssConst.COK_LATCHED_CH2;
      }
      return mask | base.GetExtendedChannelNOkDelayedMask(channelNo);
    }

    /// <summary>
    /// The status metadata is read from the container and changed in memory. It is stored back only
    /// by SetStatusMetaData at the end, so any new element has to be set before that call.
    /// </summary>
    protected override void WriteMetadataToContainer(DravaRia.AtgCommunication.AtgContainer container, AcquisitionStatic acqSetting1, AcquisitionStatic acqSetting2)
    {
      base.WriteMetadataToContainer(container, acqSetting1, acqSetting2);

      var metaData = WendyProfileModule.ProfileHelper.GetStatusMetaData(container);

      SystemStateConst ssConst = new SystemStateConst();
      string metaDataPath;

      if (ChannelOkLatchingEnabledCh1)
      {
        // When channel 1 latching is on, field "10" of the COK1 widget gets tooltip "lblLatched"
        // and three states. State 1 is gray and tied to STATUS_NOT_OPERATIONAL, state 2 is
        // "ChNotOk" and tied to COK_LATCHED_CH1, and state 3 is "Ok" with a constant true.
        metaDataPath = @"GUI.Channels.1.Widgets.COK1";

        string indexStr = "10";
        metaData.SetElement(metaDataPath + GenericUIModule.WidgetDescription.UIMetaDataFieldsWidgetPaths.FIELD_NAME(indexStr) + @".TT", "lblLatched");

        {
          // The data source reads the _SystemStatus field of the SystemStatus block at
          // _ba_SystemState, using the given constant.
          var ds = PelraVia.DefaultDataDescriptions.BlockDataSourceHelper.CreateBlockDataSource<SystemStatus, uint>(_ba_SystemState, blk => blk._SystemStatus, 4, ssConst.STATUS_NOT_OPERATIONAL);
          metaData.SetElement(metaDataPath + GenericUIModule.WidgetDescription.UIMetaDataFieldsWidgetPaths.FIELD_STATE_DSRC(indexStr, 1) + @".DS", ds);

          var val = "Gray";
          metaData.SetElement(metaDataPath + GenericUIModule.WidgetDescription.UIMetaDataFieldsWidgetPaths.FIELD_STATE_COLOR(indexStr, 1) + @".C", val);
        }
        {
          var ds = PelraVia.DefaultDataDescriptions.BlockDataSourceHelper.CreateBlockDataSource<SystemStatus, uint>(_ba_SystemState, blk => blk._SystemStatus, 4, ssConst.COK_LATCHED_CH1);
          metaData.SetElement(metaDataPath + GenericUIModule.WidgetDescription.UIMetaDataFieldsWidgetPaths.FIELD_STATE_DSRC(indexStr, 2) + @".DS", ds);

          var val = "ChNotOk";
          metaData.SetElement(metaDataPath + GenericUIModule.WidgetDescription.UIMetaDataFieldsWidgetPaths.FIELD_STATE_COLOR(indexStr, 2) + @".C", val);
        }

        {
          // Unlike states 1 and 2, this state stores the constant true under a ".C" key rather
          // than a data source under ".DS".
          metaData.SetElement(metaDataPath + GenericUIModule.WidgetDescription.UIMetaDataFieldsWidgetPaths.FIELD_STATE_DSRC(indexStr, 3) + @".C", true);

          var val = "Ok";
          metaData.SetElement(metaDataPath + GenericUIModule.WidgetDescription.UIMetaDataFieldsWidgetPaths.FIELD_STATE_COLOR(indexStr, 3) + @".C", val);
        }
      }

      if (ChannelOkLatchingEnabledCh2)
      {
        // Same three states as channel 1, but on the COK2 widget of channel 2 and tied to
        // COK_LATCHED_CH2.
        metaDataPath = @"GUI.Channels.2.Widgets.COK2";

        string indexStr = "10";
        metaData.SetElement(metaDataPath + GenericUIModule.WidgetDescription.UIMetaDataFieldsWidgetPaths.FIELD_NAME(indexStr) + @".TT", "lblLatched");

        {
          var ds = PelraVia.DefaultDataDescriptions.BlockDataSourceHelper.CreateBlockDataSource<SystemStatus, uint>(_ba_SystemState, blk => blk._SystemStatus, 4, ssConst.STATUS_NOT_OPERATIONAL);
          metaData.SetElement(metaDataPath + GenericUIModule.WidgetDescription.UIMetaDataFieldsWidgetPaths.FIELD_STATE_DSRC(indexStr, 1) + @".DS", ds);

          var val = "Gray";
          metaData.SetElement(metaDataPath + GenericUIModule.WidgetDescription.UIMetaDataFieldsWidgetPaths.FIELD_STATE_COLOR(indexStr, 1) + @".C", val);
        }
        {
          var ds = PelraVia.DefaultDataDescriptions.BlockDataSourceHelper.CreateBlockDataSource<SystemStatus, uint>(_ba_SystemState, blk => blk._SystemStatus, 4, ssConst.COK_LATCHED_CH2);
          metaData.SetElement(metaDataPath + GenericUIModule.WidgetDescription.UIMetaDataFieldsWidgetPaths.FIELD_STATE_DSRC(indexStr, 2) + @".DS", ds);

          var val = "ChNotOk";
          metaData.SetElement(metaDataPath + GenericUIModule.WidgetDescription.UIMetaDataFieldsWidgetPaths.FIELD_STATE_COLOR(indexStr, 2) + @".C", val);
        }

        {
          metaData.SetElement(metaDataPath + GenericUIModule.WidgetDescription.UIMetaDataFieldsWidgetPaths.FIELD_STATE_DSRC(indexStr, 3) + @".C", true);

          var val = "Ok";
          metaData.SetElement(metaDataPath + GenericUIModule.WidgetDescription.UIMetaDataFieldsWidgetPaths.FIELD_STATE_COLOR(indexStr, 3) + @".C", val);
        }
      }

      // Without this write-back, none of the latched-state metadata built above would reach the
      // container.
      WendyProfileModule.ProfileHelper.SetStatusMetaData(container, metaData);
    }

    #endregion // base class overrides

    #region handling of unsupported functions

    /// <summary>
    /// Reads the flag from the feeder input on every access, so writes, checks and masks always
    /// follow the input's current setting.
    /// </summary>
    private bool ChannelOkLatchingEnabledCh1
    {
      get
      {
        var latchableInput = _feeder1 as IChannelOkLatchableInput;
        return latchableInput.ChannelOkLatchingEnabled;
      }
    }

    private bool ChannelOkLatchingEnabledCh2
    {
      get
      {
        var latchableInput = _feeder2 as IChannelOkLatchableInput;
        return latchableInput.ChannelOkLatchingEnabled;
      }
    }

    /// <summary>
    /// The Dixon6 simulation-mode value sources come from Dixon6StatusHelper rather than the base
    /// class.
    /// </summary>
    public override BsonParser.BlockDataSource GetSimulationModeValueSource(DixonProfileModule.ProfileDixon.SimulationModeItem simItem)
    {
      return Dixon6StatusHelper.GetSimulationModeValueSource(simItem);
    }

    /// <summary>
    /// Maps a simulation index to its active-mask data source through Dixon6StatusHelper, the same
    /// way the non-redundant digital-input view model does.
    /// </summary>
    protected override BsonParser.BlockDataSource GetActiveMaskSimModeByIndex(int index)
    {
      return Dixon6StatusHelper.GetSimulationOfIndexIsActiveBds(index);
    }

    #endregion // handling of unsupported functions
  }
}
