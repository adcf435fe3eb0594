/*
 * Checks a vibration channel's speed and bandwidth settings against a MeasureVibDyn block, and
 * builds the status, scalar, order and band sources the channel exposes through its interfaces.
 * The two Check methods either copy block values into the view model's properties or validate
 * against acquisition defaults. Which path they take depends on whether GetCustomSettings reports
 * custom settings under the "^Measurement$" key. The Init methods build their addresses from
 * ChannelNumber, so it must be set before they run. InitScalarSources asks simManager for one
 * simulation item per evaluation, and UpdateScalarSource then publishes the one scalar matching
 * SelectedEvaluation and marks it selected in simManager.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CommonDAVFramework.Attributes;
using CommonDeviceInterface.Device;
using CommonDeviceInterface.Profile;
using log4net;
using WendyProfileModule.Interfaces;
using DixonProfileModule.Common;
using WendyProfileModule.Common;
using DixonProfileModule.Interfaces;
using CommonProfileModule.Profile.RunUpDown;
using WendyBaseInterface.WendyProfile;
using System.Collections;
using DixonBaseInterface;
using BsonParser;
using DravaRia.AtgCommunication;
using DixonProfileModule.ProfileDixon.AcquisitionSetting;
using PelraVia.GeneratedCode;

using PelraVia.DefaultDataDescriptions;
using static DixonProfileModule.Common.StatusHelper;
using Prism.Mvvm;

namespace DixonProfileModule.ProfileDixon.Dual
{
    public abstract partial class AbstractVibrationMeasurementViewModel : BindableBase, IResetCustomSetting, IScalarMeasurement, IMeasurementChannelSpecificSubpart, global::DixonProfileModule.Interfaces.IOrderAnalysis, IAnalysisGap, global::DixonProfileModule.Interfaces.IBandAnalysis, ICommonBandAnalysis, global::DixonProfileModule.Interfaces.IPeakVueAnalysis, IGapVoltageSource, INominalSpeed, INotFirstOrderAnalysis, IBandByOrderAnalysis, ISubOverSpeedMRangeMeasurement, ISubOverSpeedMeasurement
    {
        #region Profile

        /// <summary>
        /// Chooses between two speed checks by the selected key source. For any key source other
        /// than index 0, it reads the first four entries of Speedstarttriggermode. Entry 0 gives
        /// the sub speed and entry 3 the over speed. Entries 1 and 2 are averaged for the nominal
        /// speed, and half their distance is the tolerance: 2900 and 3100 give a nominal speed of
        /// 3000 with a tolerance of 100. The Triggersourcevalue of those same two entries holds the
        /// stationary and instationary rotations per cycle.
        /// </summary>
        protected virtual void CheckSpeedSettings(MeasureVibDyn m, AbstractVibDynAcquisitionSetting acqSetting)
        {
            // Index 0 takes the WithoutTach check, which sees only the block's speed settings and
            // the block length; SubSpeed, OverSpeed, NominalSpeed and the other speed properties
            // keep their current values on this path.
            if (this.SelectedKeySource.Value.Index == 0)
            {
                SpeedsettingsHelper.CheckSpeedsettingWithoutTach(m.Measvibdyn.Speedsetting, (int)acqSetting.BlockLen);
            }
            else
            {
                // The speed properties are taken from the block before the custom-setting test, so
                // both branches below work with the speeds just derived.
                SubSpeed = m.Measvibdyn.Speedsetting.Speedstarttriggermode[0].Speedvalue;
                OverSpeed = m.Measvibdyn.Speedsetting.Speedstarttriggermode[3].Speedvalue;
                NominalSpeed = (m.Measvibdyn.Speedsetting.Speedstarttriggermode[2].Speedvalue + m.Measvibdyn.Speedsetting.Speedstarttriggermode[1].Speedvalue) / 2;
                SpeedTolerance = (m.Measvibdyn.Speedsetting.Speedstarttriggermode[2].Speedvalue - m.Measvibdyn.Speedsetting.Speedstarttriggermode[1].Speedvalue) / 2;
                RotationsPerCycleStationary = (short)m.Measvibdyn.Speedsetting.Speedstarttriggermode[1].Triggersourcevalue;
                RotationsPerCycleInstationary = (short)m.Measvibdyn.Speedsetting.Speedstarttriggermode[2].Triggersourcevalue;

                // Without custom settings, the helper receives only the freshly derived nominal
                // speed and the block length, and ResetSpeedCustomSetting runs afterwards. With
                // custom settings, every derived value is handed on, so the check uses the same
                // numbers just written into the properties.
                if (!GetCustomSettings("^Measurement$"))
                {
                    SpeedsettingsHelper.CheckSpeedsettingWithTach(m.Measvibdyn.Speedsetting, this.SelectedKeySource.Value, NominalSpeed, (int)acqSetting.BlockLen);
                    ResetSpeedCustomSetting();
                }
                else
                {
                    SpeedsettingsHelper.CheckSpeedsettingWithTach(m.Measvibdyn.Speedsetting, this.SelectedKeySource.Value, NominalSpeed, SubSpeed, SpeedTolerance, OverSpeed, RotationsPerCycleInstationary, RotationsPerCycleStationary, (int)acqSetting.BlockLen);
                }
            }
        }

        /// <summary>
        /// Custom settings decide where the frequency limits come from. With them, the block's own
        /// low and high cutoff frequencies are first stored in LowerCutoffFrequency and
        /// UpperCutoffFrequency and then passed on. Without them, the acquisition setting's
        /// measuring range minimum and maximum are used, and the cutoff properties are left as they
        /// are. Both paths narrow the limits to float before calling CheckMeasurement.
        /// </summary>
        protected virtual void CheckMeasurementAcqSettings(AbstractVibDynAcquisitionSetting acqSetting, MeasureVibDyn m, short integration, float volt2SIFactor)
        {
            if (GetCustomSettings("^Measurement$"))
            {
                this.UpperCutoffFrequency = m.Measvibdyn.Bandwidthsettings.Cutofffrequencyhigh;
                this.LowerCutoffFrequency = m.Measvibdyn.Bandwidthsettings.Cutofffrequencylow;
                acqSetting.CheckMeasurement(m.Measvibdyn, integration, (float)LowerCutoffFrequency, (float)UpperCutoffFrequency, volt2SIFactor);
            }
            else
            {
                acqSetting.CheckMeasurement(m.Measvibdyn, integration, (float)acqSetting.MeasureFreqRangeMin, (float)acqSetting.MeasureFreqRangeMax, volt2SIFactor);
            }
        }

        /// <summary>
        /// Virtual method used for creating and adding the config groups to all device specific config groups.
        /// </summary>
        protected virtual void AddAdditionalConfigGroups(List<ProfileConfigGroup> configGroups)
        {
            // Analysis groups are added before the run-up/down groups, and CreateConfigGroups
            // appends the channel's measuring group after both; this fixes the order of the
            // resulting list unless an override changes it.
            configGroups.AddRange(_analysisViewModel.ConfigGroups);
            configGroups.AddRange(_runUpDownViewModel.ConfigGroups);
        }

        /// <summary>
        /// Creates all config groups and adds extensions of all inited ViewModels.
        /// </summary>
        protected IEnumerable<ProfileConfigGroup> CreateConfigGroups()
        {
            List<ProfileConfigGroup> configGroups = new List<ProfileConfigGroup>();
            // The virtual hook runs before the switch, so any groups a derived class adds come
            // ahead of the measuring group.
            AddAdditionalConfigGroups(configGroups);

            // Only channel numbers 1 and 2 get a measuring group, and the two cases differ only in
            // their label key. Any other channel number returns just the groups added by the hook.
            switch (ChannelNumber)
            {
                case 1:
                    // "^Measurement$" is the same key the Check methods pass to GetCustomSettings.
                    configGroups.Add(new WendyProfilModule.Groups.WendyDavConfigGroup(this, "^Measurement$", "^Measurement_O$", "TorvoZo", "lblMeasurement1", OverviewColumn.Processing, (ChannelEnum)(ushort)ChannelNumber, GroupType.Measuring));
                    break;
                case 2:
                    configGroups.Add(new WendyProfilModule.Groups.WendyDavConfigGroup(this, "^Measurement$", "^Measurement_O$", "TorvoZo", "lblMeasurement2", OverviewColumn.Processing, (ChannelEnum)(ushort)ChannelNumber, GroupType.Measuring));
                    break;
            }

            return configGroups;
        }

        public IEnumerable<ProfileConfigGroup> ConfigGroups
        {
            get
            {
                // Built on the first read and cached in _configGroups. CreateConfigGroups never
                // runs again while the field is non-null, so later changes to ChannelNumber or to
                // the analysis and run-up/down view models do not alter the returned groups.
                if (_configGroups == null)
                {
                    _configGroups = CreateConfigGroups();
                }
                return _configGroups;
            }
        }

        /// <summary>
        /// The base version returns GetChannelNOkDelayedMask unchanged. Derived classes can widen
        /// the mask, and UpdateMeasurementNotOkBlockDataSource picks up the override automatically.
        /// </summary>
        protected virtual uint GetExtendedChannelNOkDelayedMask(byte channelNo)
        {
            return GetChannelNOkDelayedMask(channelNo);
        }

        protected void UpdateMeasurementNotOkBlockDataSource()
        {
            // The channel number is narrowed to byte for the mask lookup. The new data source
            // reads the _SystemStatus field of the _ba_SystemState block filtered by that mask and
            // replaces any earlier one, so calling this again after a channel change refreshes it.
            uint channelNOkDelayedMask = GetExtendedChannelNOkDelayedMask((byte)ChannelNumber);
            _measurementNotOkBlockDataSource = BlockDataSourceHelper.CreateBlockDataSource<SystemStatus, uint>(_ba_SystemState, blk => blk._SystemStatus, (ushort)4, channelNOkDelayedMask);
        }

        protected virtual void InitMeasurementSources()
        {
            // The OK source uses ChannelNumber as its index and the not-OK source sits 16 above
            // it; channel 2, for example, gives 2 and 18. The delayed pair follows the same +16
            // rule, starting from GetStatusManagerIndexDelayed.
            _measurementOkSource = new BlockAddress((byte)4, (byte)1, (short)ChannelNumber);
            _measurementNotOkSource = new BlockAddress((byte)4, (byte)1, (short)(ChannelNumber + 16));
            _measurementDelayedOkSource = new BlockAddress((byte)4, (byte)1, GetStatusManagerIndexDelayed(ChannelNumber));
            _measurementDelayedNotOkSource = new BlockAddress((byte)4, (byte)1, (short)(GetStatusManagerIndexDelayed(ChannelNumber) + 16));

            // Runs last so the not-OK block data source is rebuilt for the same channel as the
            // four addresses above.
            UpdateMeasurementNotOkBlockDataSource();
        }

        #endregion Profile

        #region IMeasurementChannelSpecificSubpart

        /// <summary>
        /// These getters return whatever InitMeasurementSources last stored; before it runs, the
        /// address properties are null.
        /// </summary>
        public BlockDataSource MeasurementNotOkBlockDataSource { get { return _measurementNotOkBlockDataSource; } }

        public BlockAddress MeasurementOkSource => _measurementOkSource;
        public BlockAddress MeasurementNotOkSource { get { return _measurementNotOkSource; } }

        public BlockAddress MeasurementDelayedOkSource { get { return _measurementDelayedOkSource; } }

        public BlockAddress MeasurementDelayedNotOkSource { get { return _measurementDelayedNotOkSource; } }

        /// <summary>
        /// Always null here, so callers must accept a missing additional OK source.
        /// </summary>
        public BlockAddress AdditionalMeasurementOkSource { get { return null; } }

        #endregion IMeasurementChannelSpecificSubpart

        #region DisplayName

        public string DisplayName
        {
            get
            {
                return _displayName;
            }
            // With a protected setter, only this class and derived ones can rename the channel.
            // Every set raises PropertyChanged, even when the value is unchanged.
            protected set
            {
                _displayName = value;
                RaisePropertyChanged("DisplayName");
            }
        }

        public string MeasurementDisplayName
        {
            get
            {
                return _measurementDisplayName;
            }
            // Public setter with the same unconditional change notification as DisplayName.
            set
            {
                _measurementDisplayName = value;
                RaisePropertyChanged("MeasurementDisplayName");
            }
        }

        /// <summary>
        /// Fixed name for the base class; derived measurement types override it.
        /// </summary>
        public virtual string Name
        {
            get
            {
                return "AbstractVibrationMeasurement";
            }
        }

        #endregion DisplayName
        #region Metadata
        public string MetaDataGuiPath
        {
            get
            {
                // Reads the _channelNumber field directly. Channels 1 to 4 map to their own GUI
                // path, and any other value, such as 0 or 5, falls back to channel 1's path.
                switch (_channelNumber)
                {
                    case 1:
                        {
                            return "GUI.Channels.1";
                        }
                    case 2:
                        {
                            return "GUI.Channels.2";
                        }
                    case 3:
                        {
                            return "GUI.Channels.3";
                        }
                    case 4:
                        {
                            return "GUI.Channels.4";
                        }
                    default:
                        {
                            return "GUI.Channels.1";
                        }
                }
            }
        }

        public string MetaDataDataPath
        {
            get
            {
                // Same mapping and fallback as MetaDataGuiPath: channel 3 gives "Data.Channel3"
                // and channel 7 gives "Data.Channel1".
                switch (_channelNumber)
                {
                    case 1:
                        {
                            return "Data.Channel1";
                        }
                    case 2:
                        {
                            return "Data.Channel2";
                        }
                    case 3:
                        {
                            return "Data.Channel3";
                        }
                    case 4:
                        {
                            return "Data.Channel4";
                        }
                    default:
                        {
                            return "Data.Channel1";
                        }
                }
            }
        }
        /// <summary>
        /// Analysis-gap metadata has no paths of its own and reuses the channel paths above.
        /// </summary>
        public string MetaDataGuiPathAnalysisGap => MetaDataGuiPath;

        public string MetaDataDataPathAnalysisGap => MetaDataDataPath;

        #endregion Metadata
        #region ScalarSources

        /// <summary>
        /// Status sources of the simulated values and of the simulation-active mask; a card whose
        /// simulation block differs (Dixon6) overrides them.
        /// </summary>
        public virtual BlockDataSource GetSimulationModeValueSource(SimulationModeItem simItem)
        {
            // The global:: qualification is required here. An unqualified call with this name
            // would bind to this instance method and recurse, instead of reaching the StatusHelper
            // method imported by using static.
            return global::DixonProfileModule.Common.StatusHelper.GetSimulationModeValueSource(simItem);
        }

        protected virtual BlockDataSource GetActiveMaskSimModeByIndex(int index)
        {
            // Qualified for the same reason, so that the static helper is reached rather than this
            // overridable method calling itself.
            return global::DixonProfileModule.Common.StatusHelper.GetActiveMaskSimModeByIndex(index);
        }

        #region init
        /// <summary>
        /// Creates nine scalar sources: displacement, velocity and acceleration, each in
        /// peak-to-peak, zero-to-peak and RMS form. Each gets a simulation item from simManager
        /// with its label, unit and block address. Its live value comes through the virtual
        /// GetSimulationModeValueSource, so card overrides apply. It starts with RangeMin 0 and
        /// uses the simulation item's block as its Source. ChannelNumber and simManager must be
        /// ready before this runs.
        /// </summary>
        protected virtual void InitScalarSources()
        {
            SimChannelType channelType = SimulationModeManager.channelToChannelType(ChannelNumber);
            // All three quantities share one address per form, so they differ only by label and
            // unit: sub-index 2 for P-P, 4 for 0-P and 3 for RMS, in block 3 of the channel.
            var scalarDisplacementPP = simManager.createNewItem(channelType, "lblDisplacementPP", "unit_micrometer", new BlockAddress((byte)3, (byte)ChannelNumber, (short)2));
            _scalarDisplacementPP = new NumericScalarSource("Displacement P-P", "TorvoZo", "lblDisplacementPP");
            _scalarDisplacementPP.ValueSource = GetSimulationModeValueSource(scalarDisplacementPP);
            _scalarDisplacementPP.UnitId = "unit_micrometer";
            _scalarDisplacementPP.RangeMin = 0;
            // Source takes the address back from the simulation item rather than reusing the
            // literal passed in above.
            _scalarDisplacementPP.Source = (BlockAddress)scalarDisplacementPP.getBlock();

            var scalarDisplacement0P = simManager.createNewItem(channelType, "lblDisplacement0P", "unit_micrometer", new BlockAddress((byte)3, (byte)ChannelNumber, (short)4));
            _scalarDisplacement0P = new NumericScalarSource("Displacement 0-P", "TorvoZo", "lblDisplacement0P");
            _scalarDisplacement0P.ValueSource = GetSimulationModeValueSource(scalarDisplacement0P);
            _scalarDisplacement0P.UnitId = "unit_micrometer";
            _scalarDisplacement0P.RangeMin = 0;
            _scalarDisplacement0P.Source = (BlockAddress)scalarDisplacement0P.getBlock();

            var scalarDisplacementRMS = simManager.createNewItem(channelType, "lblDisplacementRMS", "unit_micrometer", new BlockAddress((byte)3, (byte)ChannelNumber, (short)3));
            _scalarDisplacementRMS = new NumericScalarSource("Displacement RMS", "TorvoZo", "lblDisplacementRMS");
            _scalarDisplacementRMS.ValueSource = GetSimulationModeValueSource(scalarDisplacementRMS);
            _scalarDisplacementRMS.UnitId = "unit_micrometer";
            _scalarDisplacementRMS.RangeMin = 0;
            _scalarDisplacementRMS.Source = (BlockAddress)scalarDisplacementRMS.getBlock();

            var scalarVelocityPP = simManager.createNewItem(channelType, "lblVelocityPP", "unit_millimeter_per_second", new BlockAddress((byte)3, (byte)ChannelNumber, (short)2));
            _scalarVelocityPP = new NumericScalarSource("Velocity P-P", "TorvoZo", "lblVelocityPP");
            _scalarVelocityPP.ValueSource = GetSimulationModeValueSource(scalarVelocityPP);
            _scalarVelocityPP.UnitId = "unit_millimeter_per_second";
            _scalarVelocityPP.RangeMin = 0;
            _scalarVelocityPP.Source = (BlockAddress)scalarVelocityPP.getBlock();

            var scalarVelocity0P = simManager.createNewItem(channelType, "lblVelocity0P", "unit_millimeter_per_second", new BlockAddress((byte)3, (byte)ChannelNumber, (short)4));
            _scalarVelocity0P = new NumericScalarSource("Velocity 0-P", "TorvoZo", "lblVelocity0P");
            _scalarVelocity0P.ValueSource = GetSimulationModeValueSource(scalarVelocity0P);
            _scalarVelocity0P.UnitId = "unit_millimeter_per_second";
            _scalarVelocity0P.RangeMin = 0;
            _scalarVelocity0P.Source = (BlockAddress)scalarVelocity0P.getBlock();

            var scalarVelocityRMS = simManager.createNewItem(channelType, "lblVelocityRMS", "unit_millimeter_per_second", new BlockAddress((byte)3, (byte)ChannelNumber, (short)3));
            _scalarVelocityRMS = new NumericScalarSource("Velocity RMS", "TorvoZo", "lblVelocityRMS");
            _scalarVelocityRMS.ValueSource = GetSimulationModeValueSource(scalarVelocityRMS);
            _scalarVelocityRMS.UnitId = "unit_millimeter_per_second";
            _scalarVelocityRMS.RangeMin = 0;
            _scalarVelocityRMS.Source = (BlockAddress)scalarVelocityRMS.getBlock();

            // Acceleration starts in unit_gravity; UpdateAvailableScalarSources later replaces
            // that unit with the selected evaluation's Unit_id.
            var scalarAccelerationPP = simManager.createNewItem(channelType, "lblAccelerationPP", "unit_gravity", new BlockAddress((byte)3, (byte)ChannelNumber, (short)2));
            _scalarAccelerationPP = new NumericScalarSource("Acceleration P-P", "TorvoZo", "lblAccelerationPP");
            _scalarAccelerationPP.ValueSource = GetSimulationModeValueSource(scalarAccelerationPP);
            _scalarAccelerationPP.UnitId = "unit_gravity";
            _scalarAccelerationPP.RangeMin = 0;
            _scalarAccelerationPP.Source = (BlockAddress)scalarAccelerationPP.getBlock();

            var scalarAcceleration0P = simManager.createNewItem(channelType, "lblAcceleration0P", "unit_gravity", new BlockAddress((byte)3, (byte)ChannelNumber, (short)4));
            _scalarAcceleration0P = new NumericScalarSource("Acceleration 0-P", "TorvoZo", "lblAcceleration0P");
            _scalarAcceleration0P.ValueSource = GetSimulationModeValueSource(scalarAcceleration0P);
            _scalarAcceleration0P.UnitId = "unit_gravity";
            _scalarAcceleration0P.RangeMin = 0;
            _scalarAcceleration0P.Source = (BlockAddress)scalarAcceleration0P.getBlock();

            var scalarAccelerationRMS = simManager.createNewItem(channelType, "lblAccelerationRMS", "unit_gravity", new BlockAddress((byte)3, (byte)ChannelNumber, (short)3));
            _scalarAccelerationRMS = new NumericScalarSource("Acceleration RMS", "TorvoZo", "lblAccelerationRMS");
            _scalarAccelerationRMS.ValueSource = GetSimulationModeValueSource(scalarAccelerationRMS);
            _scalarAccelerationRMS.UnitId = "unit_gravity";
            _scalarAccelerationRMS.RangeMin = 0;
            _scalarAccelerationRMS.Source = (BlockAddress)scalarAccelerationRMS.getBlock();

            // The voltage input sources must exist before UpdateScalarSource runs. The selected
            // evaluation may be a voltage input, and UpdateMeasuringRange writes to those fields
            // too.
            InitScalarVoltageInputSources();

            // Publishes the scalar for the current SelectedEvaluation once all twelve sources
            // exist.
            UpdateScalarSource();
        }

        /// <summary>
        /// Builds the three voltage input scalars through SimulatedNumericScalarSource, using the
        /// same sub-indices 2, 4 and 3 as the other forms and the feeder's UnitId as the starting
        /// unit. It passes the method group GetSimulationModeValueSource, so virtual overrides
        /// still apply. Only the wrapped ScalarSource of each is kept.
        /// </summary>
        protected void InitScalarVoltageInputSources()
        {
            var channelType = SimulationModeManager.channelToChannelType(ChannelNumber);

            var scalarVoltageInputPP_ = new SimulatedNumericScalarSource(this.simManager, GetSimulationModeValueSource, channelType, "VoltageInput P-P", "lblVoltageInputPP", this._feeder.UnitId, new BlockAddress((byte)3, (byte)ChannelNumber, (short)2));
            _scalarVoltageInputPP = scalarVoltageInputPP_.ScalarSource;

            var scalarVoltageInput0P_ = new SimulatedNumericScalarSource(this.simManager, GetSimulationModeValueSource, channelType, "VoltageInput 0-P", "lblVoltageInput0P", this._feeder.UnitId, new BlockAddress((byte)3, (byte)ChannelNumber, (short)4));
            _scalarVoltageInput0P = scalarVoltageInput0P_.ScalarSource;

            var scalarVoltageInputRMS_ = new SimulatedNumericScalarSource(this.simManager, GetSimulationModeValueSource, channelType, "VoltageInput RMS", "lblVoltageInputRMS", this._feeder.UnitId, new BlockAddress((byte)3, (byte)ChannelNumber, (short)3));
            _scalarVoltageInputRMS = scalarVoltageInputRMS_.ScalarSource;
        }

        #endregion init 

        #region update
        /// <summary>
        /// Writes the same limits to all twelve scalar sources, so the zero minimum set during
        /// initialisation is replaced by rangeMin. InitScalarSources must have built every field
        /// first.
        /// </summary>
        protected virtual void UpdateMeasuringRange(double rangeMin, double rangeMax)
        {
            _scalarDisplacement0P.RangeMax = rangeMax;
            _scalarDisplacementPP.RangeMax = rangeMax;
            _scalarDisplacementRMS.RangeMax = rangeMax;
            _scalarVelocity0P.RangeMax = rangeMax;
            _scalarVelocityPP.RangeMax = rangeMax;
            _scalarVelocityRMS.RangeMax = rangeMax;
            _scalarAcceleration0P.RangeMax = rangeMax;
            _scalarAccelerationPP.RangeMax = rangeMax;
            _scalarAccelerationRMS.RangeMax = rangeMax;

            _scalarDisplacement0P.RangeMin = rangeMin;
            _scalarDisplacementPP.RangeMin = rangeMin;
            _scalarDisplacementRMS.RangeMin = rangeMin;
            _scalarVelocity0P.RangeMin = rangeMin;
            _scalarVelocityPP.RangeMin = rangeMin;
            _scalarVelocityRMS.RangeMin = rangeMin;
            _scalarAcceleration0P.RangeMin = rangeMin;
            _scalarAccelerationPP.RangeMin = rangeMin;
            _scalarAccelerationRMS.RangeMin = rangeMin;

            _scalarVoltageInputPP.RangeMax = rangeMax;
            _scalarVoltageInputPP.RangeMin = rangeMin;
            _scalarVoltageInput0P.RangeMax = rangeMax;
            _scalarVoltageInput0P.RangeMin = rangeMin;
            _scalarVoltageInputRMS.RangeMax = rangeMax;
            _scalarVoltageInputRMS.RangeMin = rangeMin;
        }

        /// <summary>
        /// Compares SelectedEvaluation with each stored evaluation in turn and publishes a one-item
        /// list holding the matching scalar. Every branch assigns a new list, so the ScalarSources
        /// setter raises its notification. If nothing matches, ScalarSources keeps its previous
        /// value.
        /// </summary>
        protected virtual void UpdateAvailableScalarSources()
        {
            if (this.SelectedEvaluation == this._displacement0P)
            {
                ScalarSources = new List<AbstractScalarSource>() { _scalarDisplacement0P };
            }
            else if (this.SelectedEvaluation == this._displacementPP)
            {
                ScalarSources = new List<AbstractScalarSource>() { _scalarDisplacementPP };
            }
            else if (this.SelectedEvaluation == this._displacementRMS)
            {
                ScalarSources = new List<AbstractScalarSource>() { _scalarDisplacementRMS };

            }
            else if (this.SelectedEvaluation == this._velocity0P)
            {
                ScalarSources = new List<AbstractScalarSource>() { _scalarVelocity0P };
            }
            else if (this.SelectedEvaluation == this._velocityPP)
            {
                ScalarSources = new List<AbstractScalarSource>() { _scalarVelocityPP };
            }
            else if (this.SelectedEvaluation == this._velocityRMS)
            {
                ScalarSources = new List<AbstractScalarSource>() { _scalarVelocityRMS };
            }
            else if (this.SelectedEvaluation == this._acceleration0P)
            {
                // The acceleration and voltage input branches copy the evaluation's Unit_id into
                // the scalar before publishing it, so the unit follows the evaluation.
                // Displacement and velocity keep the units set at initialisation.
                _scalarAcceleration0P.UnitId = this._acceleration0P.Unit_id;
                ScalarSources = new List<AbstractScalarSource>() { _scalarAcceleration0P };
            }
            else if (this.SelectedEvaluation == this._accelerationPP)
            {
                _scalarAccelerationPP.UnitId = this._accelerationPP.Unit_id;
                ScalarSources = new List<AbstractScalarSource>() { _scalarAccelerationPP };
            }
            else if (this.SelectedEvaluation == this._accelerationRMS)
            {
                _scalarAccelerationRMS.UnitId = this._accelerationRMS.Unit_id;
                ScalarSources = new List<AbstractScalarSource>() { _scalarAccelerationRMS };
            }
            else if (this.SelectedEvaluation == this._voltageInput0P)
            {
                _scalarVoltageInput0P.UnitId = this._voltageInput0P.Unit_id;
                ScalarSources = new List<AbstractScalarSource>() { _scalarVoltageInput0P };
            }
            else if (this.SelectedEvaluation == this._voltageInputPP)
            {
                _scalarVoltageInputPP.UnitId = this._voltageInputPP.Unit_id;
                ScalarSources = new List<AbstractScalarSource>() { _scalarVoltageInputPP };
            }
            else if (this.SelectedEvaluation == this._voltageInputRMS)
            {
                _scalarVoltageInputRMS.UnitId = this._voltageInputRMS.Unit_id;
                ScalarSources = new List<AbstractScalarSource>() { _scalarVoltageInputRMS };
            }
        }

        protected virtual void UpdateScalarSource()
        {
            SimChannelType type = SimulationModeManager.channelToChannelType(ChannelNumber);
            // Clears the channel's previous selection first, so after the update only the newly
            // chosen source is selected in simManager.
            simManager.deSelectSelectedSourcesOfChannel(type);

            UpdateAvailableScalarSources();

            // Only the first source is marked selected; with the one-item lists built above, that
            // is the scalar for the chosen evaluation. The unit is then set from the whole list.
            // If the list is empty, the channel is left with nothing selected.
            if (ScalarSources.Any())
            {
                simManager.SetSelectedSources(ScalarSources.Take(1));
                simManager.SetUnit(ScalarSources);
            }
        }

        #endregion update
        #region prop
        /// <summary>
        /// Replaced as a whole list; each assignment raises PropertyChanged so bindings refresh.
        /// </summary>
        public IEnumerable<AbstractScalarSource> ScalarSources
        {
            get
            {
                return _scalarSources;
            }
            set
            {
                _scalarSources = value;
                RaisePropertyChanged("ScalarSources");
            }
        }
        #endregion prop
        #endregion ScalarSources

        #region IOrderAnalysis
        /// <summary>
        /// Read straight from the analysis view model on every access, with no change notification
        /// from this class.
        /// </summary>
        public bool OrderAnalysisActiv { get { return _analysisViewModel.OrderAnalysisActiv; } }

        private void InitOrderValueSources()
        {
            // All order values read the channel's block 24 at sub-index 0. Order entries 0 to 4
            // feed the Na to Ne sources, each with a magnitude and a phase. The validity source
            // reads _IsOrderResultValid with two extra arguments passed to the helper.
            BlockAddress statusData = new BlockAddress((byte)24, (byte)ChannelNumber, 0);
            _naOrderPeakValueSource = BlockDataSourceHelper.CreateBlockDataSource<StatusData, double>(statusData, s => s._OrderResult._Order[0]._Mag);
            _naOrderPhaseValueSource = BlockDataSourceHelper.CreateBlockDataSource<StatusData, double>(statusData, s => s._OrderResult._Order[0]._Phase);
            _nbOrderPeakValueSource = BlockDataSourceHelper.CreateBlockDataSource<StatusData, double>(statusData, s => s._OrderResult._Order[1]._Mag);
            _nbOrderPhaseValueSource = BlockDataSourceHelper.CreateBlockDataSource<StatusData, double>(statusData, s => s._OrderResult._Order[1]._Phase);
            _ncOrderPeakValueSource = BlockDataSourceHelper.CreateBlockDataSource<StatusData, double>(statusData, s => s._OrderResult._Order[2]._Mag);
            _ncOrderPhaseValueSource = BlockDataSourceHelper.CreateBlockDataSource<StatusData, double>(statusData, s => s._OrderResult._Order[2]._Phase);
            _ndOrderPeakValueSource = BlockDataSourceHelper.CreateBlockDataSource<StatusData, double>(statusData, s => s._OrderResult._Order[3]._Mag);
            _ndOrderPhaseValueSource = BlockDataSourceHelper.CreateBlockDataSource<StatusData, double>(statusData, s => s._OrderResult._Order[3]._Phase);
            _neOrderPeakValueSource = BlockDataSourceHelper.CreateBlockDataSource<StatusData, double>(statusData, s => s._OrderResult._Order[4]._Mag);
            _neOrderPhaseValueSource = BlockDataSourceHelper.CreateBlockDataSource<StatusData, double>(statusData, s => s._OrderResult._Order[4]._Phase);
            _isOrderResultValidValueSource = BlockDataSourceHelper.CreateBlockDataSource<StatusData, double>(statusData, s => s._IsOrderResultValid, 2, 1);
        }

        public BlockAddress RunsAtNominalSpeedSource => _runsAtNominalSpeedSource;

        /// <summary>
        /// Each order letter exposes eight members: measured peak and phase addresses, reference
        /// values, reference addresses, and the live data sources built in InitOrderValueSources.
        /// </summary>
        public BlockAddress NaOrderPeakSource => _ba_NaOrderPeakSource;
        public BlockAddress NaOrderPhaseSource => _ba_NaOrderPhaseSource;
        /// <summary>
        /// The reference value setters only store the number and raise no PropertyChanged, unlike
        /// DisplayName.
        /// </summary>
        public double NaOrderPeakRefValue { get { return _naOrderPeakRefValue; } set { _naOrderPeakRefValue = value; } }
        public double NaOrderPhaseRefValue { get { return _naOrderPhaseRefValue; } set { _naOrderPhaseRefValue = value; } }
        public BlockAddress NaOrderPeakRefSource => _ba_NaOrderPeakRefSource;
        public BlockAddress NaOrderPhaseRefSource => _ba_NaOrderPhaseRefSource;
        public BlockDataSource NaOrderPeakValueSource => _naOrderPeakValueSource;
        public BlockDataSource NaOrderPhaseValueSource => _naOrderPhaseValueSource;

        public BlockAddress NbOrderPeakSource => _ba_NbOrderPeakSource;
        public BlockAddress NbOrderPhaseSource => _ba_NbOrderPhaseSource;
        public double NbOrderPeakRefValue { get { return _nbOrderPeakRefValue; } set { _nbOrderPeakRefValue = value; } }
        public double NbOrderPhaseRefValue { get { return _nbOrderPhaseRefValue; } set { _nbOrderPhaseRefValue = value; } }
        public BlockAddress NbOrderPeakRefSource => _ba_NbOrderPeakRefSource;
        public BlockAddress NbOrderPhaseRefSource => _ba_NbOrderPhaseRefSource;
        public BlockDataSource NbOrderPeakValueSource => _nbOrderPeakValueSource;
        public BlockDataSource NbOrderPhaseValueSource => _nbOrderPhaseValueSource;

        public BlockAddress NcOrderPeakSource => _ba_NcOrderPeakSource;
        public BlockAddress NcOrderPhaseSource => _ba_NcOrderPhaseSource;
        public double NcOrderPeakRefValue { get { return _ncOrderPeakRefValue; } set { _ncOrderPeakRefValue = value; } }
        public double NcOrderPhaseRefValue { get { return _ncOrderPhaseRefValue; } set { _ncOrderPhaseRefValue = value; } }
        public BlockAddress NcOrderPeakRefSource => _ba_NcOrderPeakRefSource;
        public BlockAddress NcOrderPhaseRefSource => _ba_NcOrderPhaseRefSource;
        public BlockDataSource NcOrderPeakValueSource => _ncOrderPeakValueSource;
        public BlockDataSource NcOrderPhaseValueSource => _ncOrderPhaseValueSource;

        public BlockAddress NdOrderPeakSource => _ba_NdOrderPeakSource;
        public BlockAddress NdOrderPhaseSource => _ba_NdOrderPhaseSource;
        public double NdOrderPeakRefValue { get { return _ndOrderPeakRefValue; } set { _ndOrderPeakRefValue = value; } }
        public double NdOrderPhaseRefValue { get { return _ndOrderPhaseRefValue; } set { _ndOrderPhaseRefValue = value; } }
        public BlockAddress NdOrderPeakRefSource => _ba_NdOrderPeakRefSource;
        public BlockAddress NdOrderPhaseRefSource => _ba_NdOrderPhaseRefSource;
        public BlockDataSource NdOrderPeakValueSource => _ndOrderPeakValueSource;
        public BlockDataSource NdOrderPhaseValueSource => _ndOrderPhaseValueSource;

        public BlockAddress NeOrderPeakSource => _ba_NeOrderPeakSource;
        public BlockAddress NeOrderPhaseSource => _ba_NeOrderPhaseSource;
        public double NeOrderPeakRefValue { get { return _neOrderPeakRefValue; } set { _neOrderPeakRefValue = value; } }
        public double NeOrderPhaseRefValue { get { return _neOrderPhaseRefValue; } set { _neOrderPhaseRefValue = value; } }
        public BlockAddress NeOrderPeakRefSource => _ba_NeOrderPeakRefSource;
        public BlockAddress NeOrderPhaseRefSource => _ba_NeOrderPhaseRefSource;
        public BlockDataSource NeOrderPeakValueSource => _neOrderPeakValueSource;
        public BlockDataSource NeOrderPhaseValueSource => _neOrderPhaseValueSource;

        /// <summary>
        /// Built in InitOrderValueSources from the same status block as the order values.
        /// </summary>
        public BlockDataSource IsOrderResultValidValueSource => _isOrderResultValidValueSource;

        /// <summary>
        /// Order peaks share one scale, from 0 up to the channel's MeasuringRange.
        /// </summary>
        public double PeakMeasuringRangeMin => 0;

        public double PeakMeasuringRangeMax => MeasuringRange;

        /// <summary>
        /// Null when no evaluation is selected, because of the null-conditional access.
        /// </summary>
        public string PeakUnitId => SelectedEvaluation?.Unit_id;

        /// <summary>
        /// The card's numeric code of an evaluation; derived measurements with their own codes
        /// override it.
        /// </summary>
        protected virtual byte GetEvalId(Evaluation selectedEvaluation) => selectedEvaluation.EvaluationId;

        /// <summary>
        /// Band n uses sub-address n, from 1 to 8; the live values come from
        /// InitBandValueBlockDataSources.
        /// </summary>
        private void InitBandValueSources()
        {
            _band1Source = new BlockAddress((byte)5, (byte)ChannelNumber, 1);
            _band2Source = new BlockAddress((byte)5, (byte)ChannelNumber, 2);
            _band3Source = new BlockAddress((byte)5, (byte)ChannelNumber, 3);
            _band4Source = new BlockAddress((byte)5, (byte)ChannelNumber, 4);
            _band5Source = new BlockAddress((byte)5, (byte)ChannelNumber, 5);
            _band6Source = new BlockAddress((byte)5, (byte)ChannelNumber, 6);
            _band7Source = new BlockAddress((byte)5, (byte)ChannelNumber, 7);
            _band8Source = new BlockAddress((byte)5, (byte)ChannelNumber, 8);

            // Called only after all eight band addresses have been assigned.
            InitBandValueBlockDataSources();
        }
        #endregion
    }
}
