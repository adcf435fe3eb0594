/*
 * Converts a Wendy temperature/process profile into a configuration for a Dixon TempProc device.
 * TransferImpl creates a Dixon profile bound to the target device and fills it tab by tab: basic
 * settings, the four sensor inputs, digital inputs, CJC, digital outputs and the four current
 * outputs. Each part goes through an overload of Transfer. Most destination selections are found
 * by matching ids or channels in the destination's own Available lists. Those lookups use First,
 * so a source value with no counterpart throws InvalidOperationException. The filled profile is
 * then written into a newly created default config.
 */
using System;
using CommonDeviceInterface.Profile;
using GalveTo;
using GalveTo.Profile;
using WendyProfileModule;
using WendyProfileModule.Interfaces;
using LanviVia.Profile;
using System.Linq;

namespace BobToWendyConverterModule.Converter.DixonTransfer.TP.WendyToDixon
{
    using System.ComponentModel.Composition;
    using CommonDeviceInterfaces.Device;

    [Export(typeof (ITransferDefinition))]
    public class
        TempProcTransferDefinition :
            AbstractTransferDefinition<DixonTempProcDevice, WendyTempProcProfile>
    {

        public TempProcTransferDefinition() : base(38)
        {
        }

        protected override IDeviceConfig TransferImpl(DixonTempProcDevice targetDevice,
                                                      WendyTempProcProfile source)
        {
            // Create Dixon profile
            var dixonWinPalProfile = new DixonTempProcProfile(false)
                                     {
                                         EditorDeviceContext = targetDevice
                                     };

            //transfer basic setting tab
            WendyToZalmevanTransferHelper.Transfer(source.BasicSetting, 
                dixonWinPalProfile.BasicSetting);

            //transfer measurement tab
            this.Transfer(source.SensorInputModel1, dixonWinPalProfile.SensorInputModel1);
            this.Transfer(source.SensorInputModel2, dixonWinPalProfile.SensorInputModel2);
            this.Transfer(source.SensorInputModel3, dixonWinPalProfile.SensorInputModel3);
            this.Transfer(source.SensorInputModel4, dixonWinPalProfile.SensorInputModel4);

            // Digital input functions and cold-junction compensation are part of the measurement
            // tab.
            this.Transfer(source.DigitalInPins, dixonWinPalProfile.DigitalInPins);
            this.Transfer(source.CJCViewModel, dixonWinPalProfile.CJCViewModel);

            //transfer output tab
            this.Transfer(source.DigitalOutPins, dixonWinPalProfile.DigitalOutPins);
            this.Transfer(source.CurrentOut1, dixonWinPalProfile.CurrentOut1);
            this.Transfer(source.CurrentOut2, dixonWinPalProfile.CurrentOut2);
            this.Transfer(source.CurrentOut3, dixonWinPalProfile.CurrentOut3);
            this.Transfer(source.CurrentOut4, dixonWinPalProfile.CurrentOut4);
          
            //write the profile
            IDeviceConfig result = dixonWinPalProfile.CreateNewDefaultConfig();
            // WriteToContainer fills the config that CreateNewDefaultConfig has just made, so the
            // two calls must stay in this order.
            dixonWinPalProfile.WriteToContainer(result);
            return result;
        }

        private void Transfer(GalveTo.Profile.TempProcAnalogOutputViewModel scr, GalveTo.Profile.TempProcAnalogOutputViewModel dst)
        {
            // The source feeder is matched against the destination's TempProcInputSubCh entries by
            // MeasureChannel and SubCh. If nothing matches, the first ScalarMeasurementOff entry
            // is used instead, or null if there is none.
            if (scr.FeederSelectionAvailable)
            {
                dst.SelectedFeeder = (IScalarMeasurement)dst.AvailableFeeder.OfType<GalveTo.Profile.TempProcInputSubCh>().
                    FirstOrDefault(x => x.MeasureChannel == scr.SelectedFeeder.MeasureChannel &&
                          x.SubCh == (scr.SelectedFeeder as GalveTo.Profile.TempProcInputSubCh)?.SubCh)
                     ?? dst.AvailableFeeder.OfType<ScalarMeasurementOff>().FirstOrDefault();
            }

            // The source is matched by Id against the destination's own AvailableSources entries.
            // If the Id is not listed there, First throws.
            if (scr.SourceSelectionAvailable)
            {
                dst.SelectedSource = dst.AvailableSources.First(x => x.Id == scr.SelectedSource.Id);
            }

            //copy the dst out with its specific settings
            Dixon2Transfer.DixonToDixon2TransferHelper.TransferAnalogOutputCustomSettings(scr, dst);
        }

        /// <summary>
        /// Each digital input function is handed to the static Transfer below, so every function
        /// gets the same Din1/Din2/Off mapping.
        /// </summary>
        private void Transfer(LanviVia.Profile.TempProcDigitalInViewModel scr, GalveTo.Profile.TempProcDigitalInViewModel dst)
        {
            Transfer(scr.Bypass, dst.Bypass);
            Transfer(scr.Identify, dst.Identify);
            Transfer(scr.ResetLatchOut1, dst.ResetLatchOut1);
            Transfer(scr.ResetLatchOut2, dst.ResetLatchOut2);
            Transfer(scr.ResetLatchOut3, dst.ResetLatchOut3);
            Transfer(scr.ResetLatchOut4, dst.ResetLatchOut4);
            Transfer(scr.ResetLatchOut5, dst.ResetLatchOut5);
            Transfer(scr.ResetLatchOut6, dst.ResetLatchOut6);
            Transfer(scr.ResetLatchOut7, dst.ResetLatchOut7);
            Transfer(scr.ResetLatchOut8, dst.ResetLatchOut8);
            Transfer(scr.ResetLatchOut9, dst.ResetLatchOut9);
            Transfer(scr.ResetLatchOut10, dst.ResetLatchOut10);
            Transfer(scr.ResetLatchOut11, dst.ResetLatchOut11);
            Transfer(scr.ResetLatchOut12, dst.ResetLatchOut12);
            Transfer(scr.ResetLatchOut13, dst.ResetLatchOut13);
            Transfer(scr.ResetLatchOut14, dst.ResetLatchOut14);
            Transfer(scr.ResetLatchOut15, dst.ResetLatchOut15);
            Transfer(scr.ResetLatchOut16, dst.ResetLatchOut16);
            Transfer(scr.ResetMaxTemp, dst.ResetMaxTemp);
            Transfer(scr.EventTrigger, dst.EventTrigger);
        }

        /// <summary>
        /// Only UseDin1, UseDin2 and UseOff are copied, and UseDin3 to UseDin5 are always cleared.
        /// For example, a source with UseDin1 and UseDin3 set yields UseDin1 true and UseDin3
        /// false.
        /// </summary>
        public static void Transfer(WendyMonitorFunctionProperty scr, WendyMonitorFunctionProperty dst)
        {
            dst.UseDin1 = scr.UseDin1;
            dst.UseDin2 = scr.UseDin2;
            dst.UseDin3 = false;
            dst.UseDin4 = false;
            dst.UseDin5 = false;
            dst.UseOff = scr.UseOff;
        }

        private void Transfer(LanviVia.Profile.TempProcInputViewModel scr, GalveTo.Profile.TempProcInputViewModel dst)
        {
            dst.GainFactor = scr.GainFactor;
            // Each input type is mapped to the GalveTo value of the same name. A value not listed
            // here leaves dst.Inputtype as it was.
            switch (scr.Inputtype)
            {
                case LanviVia.Profile.InputType.PROCESS:
                    dst.Inputtype = GalveTo.Profile.InputType.PROCESS;
                    break;
                case LanviVia.Profile.InputType.TC_RTD:
                    dst.Inputtype = GalveTo.Profile.InputType.TC_RTD;
                    break;
                case LanviVia.Profile.InputType.TC_TC:
                    dst.Inputtype = GalveTo.Profile.InputType.TC_TC;
                    break;
                case LanviVia.Profile.InputType.RTD:
                    dst.Inputtype = GalveTo.Profile.InputType.RTD;
                    break;
                case LanviVia.Profile.InputType.OFF:
                    dst.Inputtype = GalveTo.Profile.InputType.OFF;
                    break;
            }
            dst.PointId = scr.PointId;
            // The unit is picked from the destination's TheUnits by Unit.Id. If no unit has that
            // Id, First throws.
            dst.ProcessUnit = dst.TheUnits.First(x => x.Unit.Id == scr.ProcessUnit.Unit.Id);
            dst.SelectedSensorA = scr.SelectedSensorA;
            dst.SelectedSensorB = scr.SelectedSensorB;
            dst.StartProcessValue = scr.StartProcessValue;
            dst.EndProcessValue = scr.EndProcessValue;
            dst.TempoffsetA = scr.TempoffsetA;
            dst.TempoffsetB = scr.TempoffsetB;
            dst.ZeroPoint = scr.ZeroPoint;
            dst.MaxrangeA = scr.MaxrangeA;
            dst.MaxrangeB = scr.MaxrangeB;
            dst.MinrangeA = scr.MinrangeA;
            dst.MinrangeB = scr.MinrangeB;
        }

        private void Transfer(GalveTo.Profile.TempProcCJCViewModel scr, GalveTo.Profile.TempProcCJCViewModel dst)
        {
            dst.CJCFixValue = scr.CJCFixValue;
            // The data source must match on both the measurement channel of Item1 and the Id of
            // Item2. If no entry matches both, First throws.
            dst.SelectedDataSource = dst.AvailableDataSources.First(x => x.Item1.MeasureChannel == scr.SelectedDataSource.Item1.MeasureChannel && x.Item2.Id == scr.SelectedDataSource.Item2.Id);
        }

        private void Transfer(LanviVia.Profile.DigitalOutViewModel scr, GalveTo.Profile.DigitalOutViewModel dst)
        {
            dst.LimitSuppressionEnabled = scr.LimitSuppressionEnabled;

            // The loop runs over the destination outputs and finds each one's source by ChannelNo.
            // If no source output has that channel, scrOutput is null and the next line throws
            // NullReferenceException.
            foreach (GalveTo.Profile.DigitalOutDataObject dstOutput in dst.Outputs)
            {
                LanviVia.Profile.DigitalOutDataObject scrOutput = scr.Outputs.FirstOrDefault(x => x.ChannelNo == dstOutput.ChannelNo);

                this.Transfer(scrOutput.COKObject, dstOutput.COKObject);

                dstOutput.InnerHysteresis = scrOutput.InnerHysteresis;
                dstOutput.InnerLimitA = scrOutput.InnerLimitA;
                dstOutput.InnerLimitB = scrOutput.InnerLimitB;
                // The circuit mode is picked from the destination's AvailableCircuitMode by
                // matching EnumEntry.
                dstOutput.SelectedCircuitMode =
                dstOutput.AvailableCircuitMode.First(x => x.EnumEntry == scrOutput.SelectedCircuitMode.EnumEntry);

                dstOutput.SelectedDataSource =
                    dstOutput.AvailableDataSources.First(
                        x => x.Item1.MeasureChannel == scrOutput.SelectedDataSource.Item1.MeasureChannel && x.Item2.Id == scrOutput.SelectedDataSource.Item2.Id);
                // The function is picked by FuncId from this output's AvailableFunctions.
                dstOutput.SelectedFunction =
                    dstOutput.AvailableFunctions.First(
                        x => x.FuncId == scrOutput.SelectedFunction.FuncId);
            }
        }

        private void Transfer(LanviVia.Profile.DigitalOutCOKObject scr, GalveTo.Profile.DigitalOutCOKObject dst)
        {
            dst.BypassAffectsChannelOk = scr.BypassAffectsChannelOk;

            // The destination's COK items decide what gets filled. Each item is matched to a
            // source item by SubChannel and InputChannelNo, and only the Checked flag is copied.
            foreach (GalveTo.Profile.COKItem dstCOKItem in dst.COKItems)
            {
                LanviVia.Profile.COKItem scrCOKItem = scr.COKItems.FirstOrDefault(x => x.SubChannel == dstCOKItem.SubChannel && x.InputChannelNo == dstCOKItem.InputChannelNo);
                dstCOKItem.Checked = scrCOKItem.Checked;
            }
        }
    }
}
