/*
 * Measurement view model for the Dixon6 two-channel absolute-bearing-vibration profile, extending
 * the Dixon4 version with latchable channel-OK handling. InitMeasurementSources takes each
 * channel's OK and not-OK signals from a per-channel monitoring COK block, and the combined
 * measurement state from a logic block. WriteToContainer configures these blocks: each monitoring
 * block takes its status from the status manager, along with the feeder's latching flag and a
 * reset function, and the logic block ANDs both channels. ReadFromContainer checks the same
 * settings and throws on any difference. When latching is enabled on a channel, the view model
 * adds that channel's latched status bit to the delayed not-OK mask and adds widget state metadata
 * for it. The latching flag is read from the feeder each time.
 */
using System.ComponentModel;
using System.Linq.Expressions;
using BsonParser;
using CommonDAVFramework.Attributes;
using GenericUIModule.WidgetDescription;
using DixonProfileModule.Interfaces;
using DixonProfileModule.ProfileDixon;
using DravaRia.AtgCommunication;
using CommonDeviceInterface;
using CommonDeviceInterfaces.ComponentsDatabase;
using DixonBaseInterface;
using ElroNor.Common;
using DixonProfileModule.ProfileDixon.SMax;
using WendyBaseInterface.WendyProfile;
using WendyProfileModule;
using WendyProfileModule.Common;
using PelraVia.GeneratedCode;
using PelraVia.DefaultDataDescriptions;
using BrinoLia;
using GalriLio.ProfileDixon.SMax.AbsoluteBearingVibration;
using Dixon6BaseInterface;

namespace ElroNor.Profile.SMax.AbsoluteBearingVibration
{
   [I18N("ElroNor")]
   public class Dixon6SMaxAbvMeasurementViewModel : Dixon4SmaxAbvMeasurementViewModel
   {
      /// <summary>
      /// Block addresses shared by InitMeasurementSources, WriteToContainer and ReadFromContainer;
      /// they are null until InitMeasurementSources runs.
      /// </summary>
      private BlockAddress _ba_ChannelOkCh1;
      private BlockAddress _ba_ChannelOkCh2;
      private BlockAddress _ba_LatchableChannelOkCh1;
      private BlockAddress _ba_LatchableChannelOkCh2;
      private BlockAddress _ba_ChannelOkCombined;

      // ***************************************************************************
      //  ------------   public: constructor -------------
      // ***************************************************************************

      public Dixon6SMaxAbvMeasurementViewModel(ISensorInputExt feeder1, ISensorInputExt feeder2)
         : base(feeder1, feeder2)
      {
      }


      // ***************************************************************************
      //  ------------   protected: 一番若いバージョンでも実装依存のため -------------
      // ***************************************************************************

      protected override MeasurementSubpartViewModel CreateMeasurementSubpartViewModel(ISensorInputExt inputFeeder, DixonAnalysisViewModel analysisVM)
      {
         // Passes this view model as the owner of each channel's subpart.
         return new Dixon6MeasurementSubpartViewModel(inputFeeder , analysisVM, this);
      }

      protected override void InitMeasurementSources()
      {
         // Status-manager addresses that become the status sources of the two latchable monitoring
         // blocks.
         _ba_ChannelOkCh1 = new BlockAddress(BlockAddress.COMPONENT_STATUSMANAGER, 1, 1);
         _ba_ChannelOkCh2 = new BlockAddress(BlockAddress.COMPONENT_STATUSMANAGER, 1, 2);
         // Each channel's latchable COK block is identified by the channel number in its second
         // argument.
         _ba_LatchableChannelOkCh1 = new BlockAddress(BlockAddress.COMPONENT_MONITORING_COK, 1, 0);
         _ba_LatchableChannelOkCh2 = new BlockAddress(BlockAddress.COMPONENT_MONITORING_COK, 2, 0);
         // Logic block that ANDs the two latchable channel-OK outputs into the measurement state.
         _ba_ChannelOkCombined = new BlockAddress(BlockAddress.COMPONENT_LOGIC, 1, 0);

         // Channel 1 takes OK from value 1 and not-OK from value 2 of its latchable block, while
         // the delayed signals still come from status manager addresses.
         _channel1Ok.ChannelOkSource = _ba_LatchableChannelOkCh1.GetValueAddr(1);
         _channel1Ok.ChannelNotOkSource = _ba_LatchableChannelOkCh1.GetValueAddr(2);
         _channel1Ok.ChannelDelayedOkSource = new BlockAddress(BlockAddress.COMPONENT_STATUSMANAGER, 1, 4);
         _channel1Ok.ChannelDelayedNotOkSource = new BlockAddress(BlockAddress.COMPONENT_STATUSMANAGER, 1, 20);

         // Channel 2 mirrors channel 1 with its own latchable block and status manager indices.
         _channel2Ok.ChannelOkSource = _ba_LatchableChannelOkCh2.GetValueAddr(1);
         _channel2Ok.ChannelNotOkSource = _ba_LatchableChannelOkCh2.GetValueAddr(2);
         _channel2Ok.ChannelDelayedOkSource = new BlockAddress(BlockAddress.COMPONENT_STATUSMANAGER, 1, 5);
         _channel2Ok.ChannelDelayedNotOkSource = new BlockAddress(BlockAddress.COMPONENT_STATUSMANAGER, 1, 21);

         // The combined measurement state is read from the logic block output instead of from a
         // channel directly.
         _measurementOkSource = _ba_ChannelOkCombined.GetValueAddr(1);
         _measurementNotOkSource = _ba_ChannelOkCombined.GetValueAddr(2);
         _measurementDelayedOkSource = new BlockAddress(BlockAddress.COMPONENT_STATUSMANAGER, 1, 6);
         _measurementDelayedNotOkSource = new BlockAddress(BlockAddress.COMPONENT_STATUSMANAGER, 1, 22);
      }

      public override void WriteToContainer(AtgContainer configContainer)
      {
         // The base writes its blocks first; the monitoring and logic blocks are then overwritten
         // with the settings below.
         base.WriteToContainer(configContainer);

         // The blocks are fetched at the addresses from InitMeasurementSources, so that method
         // must have run before this one.
         MonitoringChannelOk _monChannelOk1 = configContainer.GetBlock<MonitoringChannelOk>(_ba_LatchableChannelOkCh1);
         MonitoringChannelOk _monChannelOk2 = configContainer.GetBlock<MonitoringChannelOk>(_ba_LatchableChannelOkCh2);

         // latched
         SetMonitoringChannelOk(_monChannelOk1, _ba_ChannelOkCh1, ChannelOkLatchingEnabledCh1, Dixon6DigitalInViewModel._ba_ResetLatchChannelOk1Fct);
         // The latching flag comes from each feeder at write time, so the container reflects the
         // input's current setting.
         SetMonitoringChannelOk(_monChannelOk2, _ba_ChannelOkCh2, ChannelOkLatchingEnabledCh2, Dixon6DigitalInViewModel._ba_ResetLatchChannelOk2Fct);

         // combined
         LogicBlock _channelsOk = configContainer.GetBlock<LogicBlock>(_ba_ChannelOkCombined);
         // The AND, with no inversion, of value 1 from both monitoring blocks means the combined
         // state is OK only while both channels report OK.
         LogicBlockHelper.SetAnd(_channelsOk, LogicBlockHelper.InversionEnum.None, _monChannelOk1.Address.GetValueAddr(1), _monChannelOk2.Address.GetValueAddr(1));
      }

      /// <summary>
      /// Copies the status source, the latching flag and the reset function address onto one
      /// monitoring block.
      /// </summary>
      private static void SetMonitoringChannelOk(MonitoringChannelOk monChannelOk, BlockAddress statusSource, bool enableLatching, BlockAddress resetLatchfct)
      {
         monChannelOk.Statussource = statusSource;
         monChannelOk.Enablelatching = enableLatching;
         monChannelOk.Resetlatchfct = resetLatchfct;
      }

      public override void ReadFromContainer(AtgContainer configContainer)
      {
         // The base read runs first; the checks below run only when ProfileHelper.checkInactive
         // returns false.
         base.ReadFromContainer(configContainer);

         // Check
         if (!ProfileHelper.checkInactive())
         {
            // Fetches the same three blocks that WriteToContainer configures.
            MonitoringChannelOk _monChannelOk1 = configContainer.GetBlock<MonitoringChannelOk>(_ba_LatchableChannelOkCh1);
            MonitoringChannelOk _monChannelOk2 = configContainer.GetBlock<MonitoringChannelOk>(_ba_LatchableChannelOkCh2);
            LogicBlock _channelsOk = configContainer.GetBlock<LogicBlock>(_ba_ChannelOkCombined);

            // latched
            CheckMonitoringChannelOk(_monChannelOk1, _ba_ChannelOkCh1, ChannelOkLatchingEnabledCh1, Dixon6DigitalInViewModel._ba_ResetLatchChannelOk1Fct);
            // Each channel is checked against the values this view model would write, so a
            // container edited elsewhere is rejected.
            CheckMonitoringChannelOk(_monChannelOk2, _ba_ChannelOkCh2, ChannelOkLatchingEnabledCh2, Dixon6DigitalInViewModel._ba_ResetLatchChannelOk2Fct);

            // combined
            LogicBlockHelper.CheckAnd(_channelsOk, LogicBlockHelper.InversionEnum.None, _monChannelOk1.Address.GetValueAddr(1), _monChannelOk2.Address.GetValueAddr(1));
         }         
      }

      /// <summary>
      /// Stops at the first difference, testing status source, then latching, then reset function,
      /// and names the field that differs in the exception.
      /// </summary>
      private static void CheckMonitoringChannelOk(MonitoringChannelOk monChannelOk, BlockAddress statusSource, bool enableLatching, BlockAddress resetLatchfct)
      {
         if (monChannelOk.Statussource != statusSource) throw new ProfileConstandException("monChannelOk.Statussource");
         if (monChannelOk.Enablelatching != enableLatching) throw new ProfileConstandException("monChannelOk.Enablelatching");
         if (monChannelOk.Resetlatchfct != resetLatchfct) throw new ProfileConstandException("monChannelOk.Resetlatchfct");
      }

      protected override uint GetExtendedChannelNOkDelayedMask(byte channelNo)
      {
         // Status bit constants used to build the mask.
         SystemStateConst ssc = new SystemStateConst();

         // Show only if latched enabled
         uint mask = 0;
         // A latched bit is added only for a matching channel with latching on: channel 1 with
         // latching on adds COK_LATCHED_CH1, channel 2 with latching off adds nothing, and any
         // other number adds nothing.
         if (channelNo == 1 && ChannelOkLatchingEnabledCh1)
         {
            mask |= ssc.COK_LATCHED_CH1;
         }
         else if (channelNo == 2 && ChannelOkLatchingEnabledCh2)
         {
            mask |= ssc.COK_LATCHED_CH2;
         }
         // The base mask is always ORed in, so latched bits only extend it.
         return mask | base.GetExtendedChannelNOkDelayedMask(channelNo);
      }

      protected override void WriteMetadataToContainer(AtgContainer container, AcquisitionVibDyn acqVibDyn1, AcquisitionVibDyn acqVibDyn2)
      {
         // Starts from the base metadata, then edits the status metadata document and stores it
         // back at the end.
         base.WriteMetadataToContainer(container, acqVibDyn1, acqVibDyn2);

         BsonDocument metaInfos = ProfileHelper.GetStatusMetaData(container);
         SystemStateConst ssc = new SystemStateConst();

         // - Link PropPath and DataSource
         string parentPath = "10";

         // COK latched
         if (ChannelOkLatchingEnabledCh1)
         {
            // Widget path for channel 1's COK widget; the entries below give it a tooltip label
            // and three states.
            string s = "GUI.Channels.1.Widgets" + ".COK1";

            // State1: Latched is not operational
            metaInfos.SetElement(s + UIMetaDataFieldsWidgetPaths.FIELD_NAME(parentPath) + ".TT", "lblLatched");
            // State 1 takes its value from the system status block tested against
            // STATUS_NOT_OPERATIONAL, and is shown gray.
            metaInfos.SetElement(s + UIMetaDataFieldsWidgetPaths.FIELD_STATE_DSRC(parentPath, 1) + ".DS", BlockDataSourceHelper.CreateBlockDataSource<SystemStatus, uint>(_ba_SystemState, (SystemStatus blk) => blk._SystemStatus, (ushort)4, ssc.STATUS_NOT_OPERATIONAL));
            metaInfos.SetElement(s + UIMetaDataFieldsWidgetPaths.FIELD_STATE_COLOR(parentPath, 1) + ".C", "Gray");

            // State2: Latched COK active -> NOT OK
            metaInfos.SetElement(s + UIMetaDataFieldsWidgetPaths.FIELD_STATE_DSRC(parentPath, 2) + ".DS", BlockDataSourceHelper.CreateBlockDataSource<SystemStatus, uint>(_ba_SystemState, (SystemStatus blk) => blk._SystemStatus, (ushort)4, ssc.COK_LATCHED_CH1));
            // State 2 tests the channel 1 latched bit and uses the not-OK color.
            metaInfos.SetElement(s + UIMetaDataFieldsWidgetPaths.FIELD_STATE_COLOR(parentPath, 2) + ".C", "ChNotOk");

            // State 3: OK
            metaInfos.SetElement(s + UIMetaDataFieldsWidgetPaths.FIELD_STATE_DSRC(parentPath, 3) + ".C", true);
            // State 3 is set to true directly and is shown with the OK color.
            metaInfos.SetElement(s + UIMetaDataFieldsWidgetPaths.FIELD_STATE_COLOR(parentPath, 3) + ".C", "Ok");
         }

         // COK latched
         if (ChannelOkLatchingEnabledCh2)
         {
            // Channel 2 builds the same three states, testing COK_LATCHED_CH2 for its latched
            // state.
            string s = "GUI.Channels.2.Widgets" + ".COK2";

            // State1: Latched is not operational
            metaInfos.SetElement(s + UIMetaDataFieldsWidgetPaths.FIELD_NAME(parentPath) + ".TT", "lblLatched");
            metaInfos.SetElement(s + UIMetaDataFieldsWidgetPaths.FIELD_STATE_DSRC(parentPath, 1) + ".DS", BlockDataSourceHelper.CreateBlockDataSource<SystemStatus, uint>(_ba_SystemState, (SystemStatus blk) => blk._SystemStatus, (ushort)4, ssc.STATUS_NOT_OPERATIONAL));
            metaInfos.SetElement(s + UIMetaDataFieldsWidgetPaths.FIELD_STATE_COLOR(parentPath, 1) + ".C", "Gray");

            // State2: Latched COK active -> NOT OK
            metaInfos.SetElement(s + UIMetaDataFieldsWidgetPaths.FIELD_STATE_DSRC(parentPath, 2) + ".DS", BlockDataSourceHelper.CreateBlockDataSource<SystemStatus, uint>(_ba_SystemState, (SystemStatus blk) => blk._SystemStatus, (ushort)4, ssc.COK_LATCHED_CH2));
            metaInfos.SetElement(s + UIMetaDataFieldsWidgetPaths.FIELD_STATE_COLOR(parentPath, 2) + ".C", "ChNotOk");

            // State 3: OK
            metaInfos.SetElement(s + UIMetaDataFieldsWidgetPaths.FIELD_STATE_DSRC(parentPath, 3) + ".C", true);
            metaInfos.SetElement(s + UIMetaDataFieldsWidgetPaths.FIELD_STATE_COLOR(parentPath, 3) + ".C", "Ok");
         }
         // Writes the edited metadata document back into the container.
         ProfileHelper.SetStatusMetaData(container, metaInfos);
      }


      // ***************************************************************************
      //  ------------   private helper -------------
      // ***************************************************************************

      private bool ChannelOkLatchingEnabledCh1
      {
         // Reads the current latching flag from the first feeder through IChannelOkLatchableInput
         // on every access.
         get
         {
            IChannelOkLatchableInput input;
            input = _feeder1 as IChannelOkLatchableInput;
            return input.ChannelOkLatchingEnabled;
         }
      }

      private bool ChannelOkLatchingEnabledCh2
      {
         // Same as the channel 1 flag, but read from the second feeder.
         get
         {
            IChannelOkLatchableInput input;
            input = _feeder2 as IChannelOkLatchableInput;
            return input.ChannelOkLatchingEnabled;
         }
      }

      public override BlockDataSource GetSimulationModeValueSource(SimulationModeItem simItem)
      {
         // Simulation-mode value sources come from the Dixon6 status helper instead of the base
         // class.
         return global::ElroNor.Common.Dixon6StatusHelper.GetSimulationModeValueSource(simItem);
      }

      protected override BlockDataSource GetActiveMaskSimModeByIndex(int index)
      {
         // The active-mask data source for a simulation index also comes from the Dixon6 status
         // helper.
         return global::ElroNor.Common.Dixon6StatusHelper.GetSimulationOfIndexIsActiveBds(index);
      }

      #region PropertyChanged

      /// <summary>
      /// A change to the feeder's OverwriteSensitivity changes the measurement range, so MRangeMax
      /// is raised and base handling is skipped for that property.
      /// </summary>
      protected override void Feeder1_PropertyChanged(object sender, PropertyChangedEventArgs e)
      {
         // see Dixon6SensorInputViewModel
         if (e.PropertyName == "OverwriteSensitivity")
         {
            RaisePropertyChanged("MRangeMax");
            return;
         }

         // default
         base.Feeder1_PropertyChanged(sender, e);
      }

      protected override void Feeder2_PropertyChanged(object sender, PropertyChangedEventArgs e)
      {
         // Same handling for the second feeder: raise MRangeMax and return early.
         if (e.PropertyName == "OverwriteSensitivity")
         {
            RaisePropertyChanged("MRangeMax");
            return;
         }
         // Every other property change goes to the base handler.
         base.Feeder2_PropertyChanged(sender, e);
      }

      protected override double GetVolt2SiFactorByChannel(CommonDeviceInterface.Profile.ChannelEnum channel)
      {

         // Channel1 uses the first feeder's factor, and any other channel value uses the second
         // feeder's factor.
         return (channel == CommonDeviceInterface.Profile.ChannelEnum.Channel1) ? _feeder1.Volt2SIFactor : _feeder2.Volt2SIFactor;
      }
      #endregion
   }
}
