/*
 * Moves the combined static measurement between this view model and a configuration container.
 * WriteToContainer fills both channels' static blocks, the combined calculation block, six
 * status-manager slots, two data-log requests and basis-info metadata from the bound properties,
 * using the acquisition setting chosen for the selected evaluation. ReadFromContainer takes the
 * same blocks back: it restores the evaluation from the combined block's calculation type, then
 * the window, angle, shift and speed values, and passes the derived parts to the Check methods of
 * that acquisition setting. Both paths apply the same tandem rule for DC limits and the same fixed
 * data-log addresses, so a change to one needs the same change in the other. The two mask methods
 * supply the status bits used while writing, and reading ends with the change detector's
 * SetOriginals.
 */
#region Using

using System;
using System.Linq;
using DravaRia.AtgCommunication;
using PelraVia.GeneratedCode;
using CommonDAVFramework.Attributes;
using CommonDAVFramework.Helper;
using CommonDeviceInterface.ComponentsDatabase;
using CommonDeviceInterface.Profile;
using CommonDeviceInterfaces.ComponentsDatabase;
using CommonDeviceInterfaces.Device;
using DixonProfileModule.Common;
using DixonProfileModule.Interfaces;
using DixonProfileModule.ProfileDixon.AcquisitionSetting;
using Prism.Mvvm;
using WendyBaseInterface.WendyProfile;
using WendyProfileModule;
using WendyProfileModule.Common;
using WendyProfileModule.Interfaces;

#endregion

namespace DixonProfileModule.ProfileDixon.DistStatCombined
{
    public abstract partial class AbstractStatCombinedMeasurementViewModel
    {
        #region Readonly Properties

        /// <summary>
        /// Basis-info paths for the evaluation id, the window bounds and the custom-settings flag.
        /// WriteToContainer stores under these paths and ReadFromContainer reads from them, so
        /// renaming one means values already saved under the old path are no longer found. The
        /// custom-settings path also appears as a literal string in ReadFromContainer, which has to
        /// change with it.
        /// </summary>
        protected string MeasurementEvaluationMetaPath => "Measurement.Evaluation";
        protected string MeasurementBeginMetaPath => "Measurement.Begin";
        protected string MeasurementEndMetaPath => "Measurement.End";
        protected string MeasurementCustomSettingsMetaPath => "MeasurementCS";
        #endregion

        #region Methods

        /// <summary>
        /// Returns the channel's linearization table exactly as stored in the container, without
        /// any change.
        /// </summary>
        public virtual LinTable GetLinTableCh1(AtgContainer configContainer)
        {
            return configContainer.GetBlock<MeasureStaticExt>(this._ba_MeasureStatic1).Lintable;
        }

        /// <summary>
        /// Channel 2 counterpart of GetLinTableCh1: returns the table of the second static
        /// measurement block as stored. Both are virtual, so a derived class may return a different
        /// table.
        /// </summary>
        public virtual LinTable GetLinTableCh2(AtgContainer configContainer)
        {
            return configContainer.GetBlock<MeasureStaticExt>(this._ba_MeasureStatic2).Lintable;
        }

        /// <summary>
        /// Write values to config container
        /// </summary>
        /// <param name="configContainer"></param>
        public virtual void WriteToContainer(AtgContainer configContainer)
        {
            this.UpdateMeasurementNotOkBlockDataSource();

            var basisInfo = configContainer.GetBlock<BasisInfo>(this._ba_BasisInfo);

            // The acquisition setting depends on SelectedEvaluation, so the evaluation must be
            // final before writing. The same setting object then fills both channels; only the
            // feeder values (Volt2SIFactor, source and DC limits) differ between the two calls.
            var setting = this.GetAcquisitionSetting(SelectedEvaluation);
            var acqSetting1 = configContainer.GetBlock<MeasureStaticExt>(this._ba_MeasureStatic1);
            var acqSetting2 = configContainer.GetBlock<MeasureStaticExt>(this._ba_MeasureStatic2);

            setting.SetMeasurement(acqSetting1.Measstatic, LowerCutoffFrequency, UpperCutoffFrequency, _feeder1.Volt2SIFactor);
            setting.SetMeasurement(acqSetting2.Measstatic, LowerCutoffFrequency, UpperCutoffFrequency, _feeder2.Volt2SIFactor);
            // For the second double cone, channel 2 is acquired inverted on top of the normal
            // setting.
            if (SelectedEvaluation == _DoubleCone2)
                acqSetting2.Measstatic.Invert = 1;
            // DC limits start from each feeder's valid range, cast to float. For example, an
            // eddy-current feeder with a valid range of 1 to 9 keeps both limits outside tandem;
            // in tandem its lower limit becomes float.MinValue, so only 9 is enforced.
            var minDc1 = (float)_feeder1.ValidDCRangeMin;
            var minDc2 = (float)_feeder2.ValidDCRangeMin;
            var maxDc1 = (float)_feeder1.ValidDCRangeMax;
            var maxDc2 = (float)_feeder2.ValidDCRangeMax;

            // For tandem, the DC limit toward the far side is removed: eddy-current sensors get no
            // lower bound, and inductive or LVDT sensors no upper bound.
            if (IsTandemMeasuringActive)
            {
                // IsAssignableFrom also matches every subclass of AbstractEddyCurrentSensor, while
                // the inductive and LVDT tests below compare exact types, so a type derived from
                // InductiveSensor keeps its upper limit in tandem.
                if (typeof(AbstractEddyCurrentSensor).IsAssignableFrom(_feeder1.SelectedSensorType))
                {
                    minDc1 = float.MinValue;
                }

                if (typeof(AbstractEddyCurrentSensor).IsAssignableFrom(_feeder2.SelectedSensorType))
                {
                    minDc2 = float.MinValue;
                }

                if (_feeder1.SelectedSensorType == typeof(InductiveSensor) || _feeder1.SelectedSensorType == typeof(CommonDeviceInterface.ComponentsDatabase.LVDTSensor))
                {
                    maxDc1 = float.MaxValue;
                }

                if (_feeder2.SelectedSensorType == typeof(InductiveSensor) || _feeder2.SelectedSensorType == typeof(CommonDeviceInterface.ComponentsDatabase.LVDTSensor))
                {
                    maxDc2 = float.MaxValue;
                }
            }

            // Called only after the tandem adjustment so the widened limits are the ones passed
            // on. ReadFromContainer applies the same rule before its CheckAcquisition calls, and
            // the two rules must be kept identical.
            setting.SetAcquisition(acqSetting1.Acqstatic, _feeder1.Source, minDc1, maxDc1);
            setting.SetAcquisition(acqSetting2.Acqstatic, _feeder2.Source, minDc2, maxDc2);

            var acq = configContainer.GetBlock<MeasureCombStaticExt>(this._ba_MeasureCombStatic);
            var statusManager = configContainer.GetBlock<StatusManager>(_ba_statusManager);
            var datalogReq1 = configContainer.GetBlock<DataLogReq>(this._ba_DataLogReq1);
            var datalogReq2 = configContainer.GetBlock<DataLogReq>(this._ba_DataLogReq2);

            // The evaluation is stored by its EvaluationId, but ReadFromContainer restores
            // SelectedEvaluation from the combined block's calculation type, not from this entry.
            basisInfo.SetValue(this.MeasurementEvaluationMetaPath, this.SelectedEvaluation.EvaluationId);
            basisInfo.SetValue(this.MeasurementBeginMetaPath, this.MeasuringBegin);
            basisInfo.SetValue(this.MeasurementEndMetaPath, this.MeasuringEnd);
            // The custom-settings flag is written twice with the same value; the second write has
            // no further effect.
            basisInfo.SetValue(this.MeasurementCustomSettingsMetaPath, GetCustomSettings("^Measurement$"));
            basisInfo.SetValue("PointIdCombined", this.PointId);
            basisInfo.SetValue(this.MeasurementCustomSettingsMetaPath, GetCustomSettings("^Measurement$"));

            // Index 0 is time-based acquisition. With a tach, the speed window is written in full
            // only when custom settings are on; otherwise it is derived from nominal speed.
            if (SelectedKeySource.Value.Index == 0)
            {

                // Without a tach only the block length is passed, so NominalSpeed and the limit
                // speeds from the UI are not written in this case.
                SpeedsettingsHelper.SetStaticSpeedsettingWithoutTach(acqSetting1.Measstatic.Speedsetting,
                                                                     (int)setting.BlockLen);
                SpeedsettingsHelper.SetStaticSpeedsettingWithoutTach(acqSetting2.Measstatic.Speedsetting,
                                                                     (int)setting.BlockLen);
            }
            else if (!GetCustomSettings("^Measurement$"))
            {
                // This overload receives only NominalSpeed; SubSpeed, SpeedTolerance and OverSpeed
                // from the UI are not written while custom settings are off.
                SpeedsettingsHelper.SetStaticSpeedsettingWithTach(
                    acqSetting1.Measstatic.Speedsetting,
                    SelectedKeySource.Value,
                    NominalSpeed, (int)setting.BlockLen);
                SpeedsettingsHelper.SetStaticSpeedsettingWithTach(
                    acqSetting2.Measstatic.Speedsetting,
                    SelectedKeySource.Value,
                    NominalSpeed, (int)setting.BlockLen);
            }
            else
            {
                // With custom settings all four speed values are written; ReadFromContainer
                // recovers them from trigger-mode slots 0 to 3 of channel 1.
                SpeedsettingsHelper.SetStaticSpeedsettingWithTach(
                    acqSetting1.Measstatic.Speedsetting,
                    SelectedKeySource.Value,
                    NominalSpeed, SubSpeed, SpeedTolerance, OverSpeed, (int)setting.BlockLen);
                SpeedsettingsHelper.SetStaticSpeedsettingWithTach(
                    acqSetting2.Measstatic.Speedsetting,
                    SelectedKeySource.Value,
                    NominalSpeed, SubSpeed, SpeedTolerance, OverSpeed, (int)setting.BlockLen);
            }

            // The combined block takes its inputs from the per-channel static value blocks,
            // channel 1 as the first source and channel 2 as the second.
            acq.Datasource1 = this._ba_MeasureStaticValue1;
            acq.Datasource2 = this._ba_MeasureStaticValue2;
            // Calctype comes from SelectedEvaluation, with TANDEM for an unmatched evaluation. The
            // angle switch below tests this value rather than SelectedEvaluation.
            acq.Calctype = this.CalctypeFromEvaluation();
            acq.Invert = MeasuringInvert;
            // The card stores the shift with the opposite sign; ReadFromContainer negates it back.
            acq.Shift = (float)MeasuringShift * -1;

            // Kept in basis info rather than in the combined block; ReadFromContainer falls back
            // to false when the entry is absent.
            basisInfo.SetValue("ShiftAffectsMeasuringRange", ShiftAffectsMeasuringRange);

            double angle2 = 0;

            // Only the second double cone uses a second angle, equal to the first; every other
            // evaluation writes 0.
            switch (acq.Calctype)
            {

                case CalculationTypeExt.DOUBLE_CONE:
                    {
                        angle2 = RampAngle1;
                        break;
                    }
            }

            // Angle1 is written for every evaluation. With RampAngle1 at 30, double cone 2 writes
            // 30 to both angles, while Cone1 writes 30 and 0.
            acq.Angle1 = (float)RampAngle1;
            acq.Angle2 = (float)angle2;
            // The two intersection flags are always written as opposites, so exactly one is true;
            // the manual point is written even in auto mode.
            acq.Automodeintersectionpoint = AutoModeIntersectionPoint;
            acq.Setintersectionpoint = !AutoModeIntersectionPoint;
            acq.Manualintersectionpoint = (float)ManualIntersectionPoint;

            // Status slots 0 to 5: channel 1, channel 2 and both, each first for not OK or
            // delayed, then for delayed only. An expected value of 0 means any masked bit counts
            // as a fault.
            statusManager.Internalstate[0].Expectationvalue = 0;
            statusManager.Internalstate[0].Internalstatusmask = (int)GetChannelNOkDelayedMask(1);
            statusManager.Internalstate[1].Expectationvalue = 0;
            statusManager.Internalstate[1].Internalstatusmask = (int)GetChannelNOkDelayedMask(2);
            statusManager.Internalstate[2].Expectationvalue = 0;
            // The combined slot ORs both channel masks, so shared bits such as SW_ERR appear once
            // and a fault on either channel matches.
            statusManager.Internalstate[2].Internalstatusmask = (int)(GetChannelNOkDelayedMask(1) | GetChannelNOkDelayedMask(2));
            statusManager.Internalstate[3].Expectationvalue = 0;
            // Slots 3 to 5 follow the layout of 0 to 2 with the delayed-only masks: slot 3 pairs
            // with 0 for channel 1, 4 with 1 for channel 2, 5 with 2 for both.
            statusManager.Internalstate[3].Internalstatusmask = (int)GetChannelNOkDelayedOnlyMask(1);
            statusManager.Internalstate[4].Expectationvalue = 0;
            statusManager.Internalstate[4].Internalstatusmask = (int)GetChannelNOkDelayedOnlyMask(2);
            statusManager.Internalstate[5].Expectationvalue = 0;
            statusManager.Internalstate[5].Internalstatusmask = (int)(GetChannelNOkDelayedOnlyMask(1) | GetChannelNOkDelayedOnlyMask(2));


            // Fixed element 12 of blocks (3,1) and (3,2), the same addresses the raw displacement
            // scalar sources use; ReadFromContainer checks these same addresses.
            DataLogReqHelper.SetDataLogReq(datalogReq1, new BlockAddress(3, 1, 12));
            DataLogReqHelper.SetDataLogReq(datalogReq2, new BlockAddress(3, 2, 12));


            // Run-up/run-down settings use channel 1's speed block, the same address
            // ReadFromContainer reads them from.
            RunUpDown.WriteToContainer(configContainer, this, _ba_MeasureStatic1_Speed);

            // Selected simulation sources are bound to the block they simulate: combined sources
            // to the combined block, raw channels to their own static block.
            simManager.getEnumeratorOfSelectedSources(SimChannelType.Me_Ch_C).ForEach(x => x.setDataSource(configContainer, this._ba_MeasureCombStatic));
            // Me_Ch_C_2 carries only the Min source of a min/max evaluation and is bound to the
            // same combined block as Me_Ch_C.
            simManager.getEnumeratorOfSelectedSources(SimChannelType.Me_Ch_C_2).ForEach(x => x.setDataSource(configContainer, this._ba_MeasureCombStatic));
            simManager.getEnumeratorOfSelectedSources(SimChannelType.Me_Ch_1).ForEach(x => x.setDataSource(configContainer, _ba_MeasureStatic1));
            simManager.getEnumeratorOfSelectedSources(SimChannelType.Me_Ch_2).ForEach(x => x.setDataSource(configContainer, _ba_MeasureStatic2));
            // Metadata is written last and receives both channels' acquisition parts after
            // SetAcquisition has filled them.
            WriteMetadataToContainer(configContainer, acqSetting1.Acqstatic, acqSetting2.Acqstatic);
        }

        /// <summary>
        /// Read values from config container
        /// </summary>
        /// <param name="configContainer"></param>
        public virtual void ReadFromContainer(AtgContainer configContainer)
        {

            // The same blocks as in WriteToContainer are fetched, except the status manager, which
            // is not read back.
            var basisInfo = configContainer.GetBlock<BasisInfo>(this._ba_BasisInfo);
            var acqSetting1 = configContainer.GetBlock<MeasureStaticExt>(this._ba_MeasureStatic1);
            var acqSetting2 = configContainer.GetBlock<MeasureStaticExt>(this._ba_MeasureStatic2);
            var datalogReq1 = configContainer.GetBlock<DataLogReq>(this._ba_DataLogReq1);
            var datalogReq2 = configContainer.GetBlock<DataLogReq>(this._ba_DataLogReq2);
            var acq = configContainer.GetBlock<MeasureCombStaticExt>(this._ba_MeasureCombStatic);

            // Setting the evaluation may reset the defaults when custom settings are off, so the
            // values read after it overwrite those defaults.
            SelectedEvaluation = EvaluationFromCalctype(acq._CalcType);
            this.MeasuringInvert = acq.Invert;
            // Only Angle1 is read; Angle2 has no property and is derived from RampAngle1 again on
            // every write.
            this.RampAngle1 = acq._Angle1;
            // Undoes the sign flip of writing: a stored -0.5 gives a shift of 0.5.
            this.MeasuringShift = acq._Shift * -1;
            this.AutoModeIntersectionPoint = acq.Automodeintersectionpoint;
            this.ManualIntersectionPoint = acq.Manualintersectionpoint;


            // A container without this entry loads with the shift not affecting the range.
            this.ShiftAffectsMeasuringRange = basisInfo.GetValueOrFallback<bool>("ShiftAffectsMeasuringRange", false);


            // When the path is absent PointId keeps its current value.
            if (basisInfo.PathExist("PointIdCombined"))
            {
                this.PointId = basisInfo.GetValue<string>("PointIdCombined");
            }

            // Begin and end are assumed to be present, unlike the point id, which is read only if
            // its path exists.
            this.MeasuringBegin = basisInfo.GetValue<double>(MeasurementBeginMetaPath);
            this.MeasuringEnd = basisInfo.GetValue<double>(MeasurementEndMetaPath);

            // Restored before the cutoff branch, since that branch and the speed checks below read
            // the flag through GetCustomSettings.
            SetCustomSettings("^Measurement$", basisInfo.GetValue<bool>(MeasurementCustomSettingsMetaPath));

            // Looked up after SelectedEvaluation was assigned from the card, so the checks use the
            // evaluation just read.
            var setting = GetAcquisitionSetting(SelectedEvaluation);

            // The cutoff frequencies come from the card only when customised; otherwise the
            // defaults stay and the card values are just checked against them.
            if (GetCustomSettings("^Measurement$"))
            {
                // Both cutoffs are taken from channel 1 only; channel 2 is then checked against
                // the same values.
                LowerCutoffFrequency = acqSetting1.Measstatic.Bandwidthsettings.Cutofffrequencylow;
                UpperCutoffFrequency = acqSetting1.Measstatic.Bandwidthsettings.Cutofffrequencyhigh;
            }

            // Each channel is checked in the order WriteToContainer writes it: measurement part
            // with the shared cutoffs and the feeder's factor, then DC limits with the tandem
            // rule, then acquisition with the feeder's source.
            setting.CheckMeasurement(acqSetting1.Measstatic, LowerCutoffFrequency, UpperCutoffFrequency, _feeder1.Volt2SIFactor);
            var minDc1 = (float)_feeder1.ValidDCRangeMin;
            var maxDc1 = (float)_feeder1.ValidDCRangeMax;
            if (IsTandemMeasuringActive)
            {
                if (typeof(AbstractEddyCurrentSensor).IsAssignableFrom(_feeder1.SelectedSensorType))
                {
                    minDc1 = float.MinValue;
                }

                if (_feeder1.SelectedSensorType == typeof(InductiveSensor) || _feeder1.SelectedSensorType == typeof(CommonDeviceInterface.ComponentsDatabase.LVDTSensor))
                {
                    maxDc1 = float.MaxValue;
                }
            }
            setting.CheckAcquisition(acqSetting1.Acqstatic, _feeder1.Source, minDc1, maxDc1);


            setting.CheckMeasurement(acqSetting2.Measstatic, LowerCutoffFrequency, UpperCutoffFrequency, _feeder2.Volt2SIFactor);
            var minDc2 = (float)_feeder2.ValidDCRangeMin;
            var maxDc2 = (float)_feeder2.ValidDCRangeMax;
            if (IsTandemMeasuringActive)
            {
                if (typeof(AbstractEddyCurrentSensor).IsAssignableFrom(_feeder2.SelectedSensorType))
                {
                    minDc2 = float.MinValue;
                }

                if (_feeder2.SelectedSensorType == typeof(InductiveSensor) || _feeder2.SelectedSensorType == typeof(CommonDeviceInterface.ComponentsDatabase.LVDTSensor))
                {
                    maxDc2 = float.MaxValue;
                }
            }
            setting.CheckAcquisition(acqSetting2.Acqstatic, _feeder2.Source, minDc2, maxDc2);


            // Sets the flag again from the literal path, which names the same entry as
            // MeasurementCustomSettingsMetaPath.
            SetCustomSettings("^Measurement$", basisInfo.GetValue<bool>("MeasurementCS"));

            // The key source is matched on index and component; if nothing matches, the
            // time-based source (index 0) is used.
            SelectedKeySource = _keySources.Where(x => x.Value.Index == acqSetting1.Measstatic.Speedsetting.Tachselect.Index &&
                                                                x.Value.Component == acqSetting1.Measstatic.Speedsetting.Tachselect.Component)
                                           .Concat(_keySources.Where(x => x.Value.Index == 0))
                                           .FirstOrDefault();

            // we read the channel 1 values. Ignore the values of channel 2
            var speedSetting = acqSetting1.Measstatic.Speedsetting;
            // Channel 2's speed setting is only checked; no property is read from it.
            var speedSetting2 = acqSetting2.Measstatic.Speedsetting;

            // Index 0 is the time-based source, matching the branch in WriteToContainer.
            if (SelectedKeySource.Value.Index == 0)
            {
                SpeedsettingsHelper.CheckSpeedsettingWithoutTach(speedSetting, (int)setting.BlockLen);
                SpeedsettingsHelper.CheckSpeedsettingWithoutTach(speedSetting2, (int)setting.BlockLen);
            }
            else
            {
                // Trigger slots are read by position: slot 0 gives SubSpeed and slot 3 OverSpeed,
                // and slots 1 and 2 also carry the stationary and instationary rotation counts in
                // Triggersourcevalue.
                SubSpeed = speedSetting.Speedstarttriggermode[0].Speedvalue;
                OverSpeed = speedSetting.Speedstarttriggermode[3].Speedvalue;
                // The card stores the nominal band as two trigger speeds: a midpoint and a
                // half-width give nominal and tolerance, for example 2950 and 3050 give 3000 and
                // 50.
                NominalSpeed = (speedSetting.Speedstarttriggermode[2].Speedvalue + speedSetting.Speedstarttriggermode[1].Speedvalue) / 2;
                SpeedTolerance = (speedSetting.Speedstarttriggermode[2].Speedvalue - speedSetting.Speedstarttriggermode[1].Speedvalue) / 2;
                RotationsPerCycleStationary = (short)speedSetting.Speedstarttriggermode[1].Triggersourcevalue;
                RotationsPerCycleInstationary = (short)speedSetting.Speedstarttriggermode[2].Triggersourcevalue;
                // Mirrors the write branches: without custom settings only NominalSpeed is passed
                // to the check.
                if (!GetCustomSettings("^Measurement$"))
                {
                    SpeedsettingsHelper.CheckStaticSpeedsettingWithTach(speedSetting, SelectedKeySource.Value, NominalSpeed, (int)setting.BlockLen);
                    SpeedsettingsHelper.CheckStaticSpeedsettingWithTach(speedSetting2, SelectedKeySource.Value, NominalSpeed, (int)setting.BlockLen);
                }
                else
                {
                    SpeedsettingsHelper.CheckStaticSpeedsettingWithTach(speedSetting, SelectedKeySource.Value,
                            NominalSpeed, SubSpeed, SpeedTolerance, OverSpeed, (int)setting.BlockLen);
                    SpeedsettingsHelper.CheckStaticSpeedsettingWithTach(speedSetting2, SelectedKeySource.Value,
                            NominalSpeed, SubSpeed, SpeedTolerance, OverSpeed, (int)setting.BlockLen);
                }
            }

            // Same fixed addresses as in WriteToContainer.
            DataLogReqHelper.CheckDataLogReq(datalogReq1, new BlockAddress(3, 1, 12));
            DataLogReqHelper.CheckDataLogReq(datalogReq2, new BlockAddress(3, 2, 12));

            RunUpDown.ReadFromContainer(configContainer, this, _ba_MeasureStatic1_Speed);
           
            // Runs last, so every value assigned above, including those set through the evaluation
            // change, is in place when SetOriginals is called.
            _changeDetector.SetOriginals();
        }

        /// <summary>
        /// Common card faults plus this channel's sensor and DC-signal faults, direct and delayed.
        /// Bypass and delayed error count only where bypass affects COK for that channel. Channel
        /// numbers other than 1 and 2 get the common bits only.
        /// </summary>
        public virtual uint GetChannelNOkDelayedMask(byte channelNo)
        {
            // Only the bit constants of SystemStateConst are read; the mask is built by OR alone,
            // so the order of the steps does not matter.
            SystemStateConst systemstate = new SystemStateConst();
            uint mask = 0;
            mask |= systemstate.SW_ERR;
            mask |= systemstate.HW_ERR;
            mask |= systemstate.STATUS_NOT_OPERATIONAL;
            mask |= systemstate.TEMP_SHUTDOWN;

            if ((channelNo == 1 && this._feeder1.BypassAffectsCokViewModel.BypassAffectsCok) ||
            (channelNo == 2 && this._feeder2.BypassAffectsCokViewModel.BypassAffectsCok))
            {
                mask |= systemstate.BYPASS;
                mask |= systemstate.ERR_DELAYED;
            }

            // For channel 1 with bypass not affecting COK the result is the four common bits plus
            // SENSOR_IDX1_NOK, its delayed bit, SIGNAL_DC_IDX1_NOK and its delayed bit.
            if (channelNo == 1)
            {
                mask |= systemstate.SENSOR_IDX1_NOK;
                mask |= systemstate.SENSOR_IDX1_NOK_DELAYED;
                mask |= systemstate.SIGNAL_DC_IDX1_NOK;
                mask |= systemstate.SIGNAL_DC_IDX1_NOK_DELAYED;
            }

            if (channelNo == 2)
            {
                mask |= systemstate.SENSOR_IDX2_NOK;
                mask |= systemstate.SENSOR_IDX2_NOK_DELAYED;
                mask |= systemstate.SIGNAL_DC_IDX2_NOK;
                mask |= systemstate.SIGNAL_DC_IDX2_NOK_DELAYED;
            }

            return mask;
        }

        /// <summary>
        /// Only the delayed bits, for the delayed status slots; bypass never takes part here.
        /// </summary>
        public uint GetChannelNOkDelayedOnlyMask(int channelNo)
        {
            // Unlike GetChannelNOkDelayedMask, ERR_DELAYED is added for every channel number, so a
            // number other than 1 or 2 yields ERR_DELAYED alone. The parameter is int here, byte
            // there.
            SystemStateConst systemstate = new SystemStateConst();
            uint mask = 0;
            mask |= systemstate.ERR_DELAYED;

            if (channelNo == 1)
            {
                mask |= systemstate.SENSOR_IDX1_NOK_DELAYED;
                mask |= systemstate.SIGNAL_DC_IDX1_NOK_DELAYED;
            }

            if (channelNo == 2)
            {
                mask |= systemstate.SENSOR_IDX2_NOK_DELAYED;
                mask |= systemstate.SIGNAL_DC_IDX2_NOK_DELAYED;
            }

            return mask;

        }


        /// <summary>
        /// Plain pass-through to _editorDeviceContext with no change notification.
        /// </summary>
        public IConfigurableDevice EditorDeviceContext
        {
            get { return _editorDeviceContext; }
            set { _editorDeviceContext = value; }
        }

        /// <summary>
        /// Returns null when begin is below end; otherwise a CheckResult with a localized message
        /// and both properties listed.
        /// </summary>
        [CrossCheckMethod]
        public CheckResult CheckBeginEndDiffer()
        {
            CheckResult result = null;

            // Equal values are also rejected; end must be strictly greater than begin.
            if (MeasuringBegin >= MeasuringEnd)
            {
                var propertyName1 = PropertyHelper.GetDisplayName(() => MeasuringBegin, "TorvoZo");
                var propertyName2 = PropertyHelper.GetDisplayName(() => MeasuringEnd, "TorvoZo");

                result = new CheckResult();
                // The template receives end first and begin second, so the text states that end
                // must be greater than begin.
                result.Message = string.Format(
                    PropertyHelper.GetLocalizedString("lbl0MustBeGreaterThan1", "TorvoZo"),
                    propertyName2, propertyName1);

                result.PropertyInfos.Add(PropertyHelper.GetProperty(() => MeasuringBegin));
                result.PropertyInfos.Add(PropertyHelper.GetProperty(() => MeasuringEnd));
            }

            return result;
        }

        public AbstractConfigProfile Profile
        {
            get { return _profile; }
            set
            {
                // The profile is stored whatever its type; only an AbstractStatCombinedProfile
                // gets the key-function handlers below.
                _profile = value;

                // Raising SelectedKeySource again when a digital input changes lets
                // CheckKeySetting run again. The handlers are never removed, so assigning the
                // profile repeatedly adds more subscriptions.
                var profile = value as AbstractStatCombinedProfile;
                if (profile != null)
                {
                    profile.DigitalInPins.Key1Fct.PropertyChanged += (s, e) => RaisePropertyChanged(nameof(SelectedKeySource));
                    profile.DigitalInPins.Key2Fct.PropertyChanged += (s, e) => RaisePropertyChanged(nameof(SelectedKeySource));
                }
            }
        }

        /// <summary>
        /// Both channel status objects are created with the field initializers and exposed
        /// read-only.
        /// </summary>
        public IChannelOk Channel1Ok=> _channel1Ok;

        public IChannelOk Channel2Ok => _channel2Ok;

        #endregion


        #region Fields

        /// <summary>
        /// SetOriginals is called on it at the end of ReadFromContainer.
        /// </summary>
        private CommonDAVFramework.Helper.ChangeDetector<AbstractStatCombinedMeasurementViewModel> _changeDetector;

        private bool _hasChanges;

        /// <summary>
        /// Evaluation instances that the mapping methods compare with ==, in a fixed order; the
        /// first match wins in each method.
        /// </summary>
        protected Evaluation _Tandem, _Tandem2, _Cone1, _Cone2, _Cone3_DoubleCone1, _DoubleCone2, _MinMax, _Add, _Sub, _Diff;

        private IConfigurableDevice _editorDeviceContext;

        private AbstractConfigProfile _profile;

        /// <summary>
        /// Both channels share the same global card warning bit.
        /// </summary>
        protected ChannelOk _channel1Ok = new ChannelOk() { GlobalCardWarning = new BlockAddress(4, 1, 32) };
        protected ChannelOk _channel2Ok = new ChannelOk() { GlobalCardWarning = new BlockAddress(4, 1, 32) };
        #endregion
    }
}
