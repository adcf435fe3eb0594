/*
 * Configures the eccentricity profile part for one channel of a dual-channel monitoring card and
 * adds a latchable channel-OK block on top of the inherited eccentricity measurement. The
 * measurement view model takes its OK and not-OK sources from the channel's monitoring block. On
 * write it fills that block's status source, latching flag and reset-latch function. On read it
 * throws if any of the three differs. When latching is enabled it also adds a latched bit to the
 * delayed not-OK mask and extends the status widget metadata. The single-channel part wires sensor
 * input, measurement and digital output and validates name and version from the basis-info block.
 * The exported factory creates parts, matches configurations and devices, and rebuilds a localized
 * evaluations list whenever the culture changes.
 */
using WendyProfileModule;
using WendyProfileModule.Interfaces;
using GalriLio.ProfileDixon.Dual.Eccentricity;
using DravaRia.AtgCommunication;
using GenericUIModule;
using GenericUIModule.WidgetDescription;
using DixonProfileModule.ProfileDixon.Linearization;
using DixonProfileModule.ProfileDixon.Dual;
using DixonProfileModule.ProfileDixon.Dual.Eccentricity;
using DixonProfileModule.ProfileDixon.DigitalOutputSubparts;
using PelraVia.DefaultDataDescriptions;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Windows;
using PelraVia.GeneratedCode;
using WendyBaseInterface;
using WendyBaseInterface.WendyProfile;
using DixonProfileModule.ProfileDixon;
using WendyBaseInterface.WendyProfil;
using DixonProfileModule.Interfaces;
using CommonDAVFramework.Attributes;
using ElroNor.Common;
using System;
using BsonParser;

namespace ElroNor.Profile.Dual.Eccentricity
{
    public class Dixon6EccentricityMeasurementViewModel : Dixon4EccentricityMeasurementViewModel
    {
        #region Private field section
        /// <summary>
        /// Status manager entry for this channel, used as the status source of the monitoring
        /// block. It is assigned in InitMeasurementSources rather than in the constructor, so it
        /// cannot be readonly.
        /// </summary>
        private BlockAddress _ba_ChannelOk;

        /// <summary>
        /// Address of this channel's monitoring channel-OK block. Its value addresses 1 and 2 feed
        /// the OK and not-OK sources, and it is the key used with GetBlock in both WriteToContainer
        /// and ReadFromContainer.
        /// </summary>
        private BlockAddress _ba_LatchableChannelOk;

        /// <summary>
        /// Set only for channel numbers 1 and 2; for any other channel number it keeps its default
        /// null.
        /// </summary>
        private readonly BlockAddress _ba_ResetLatchFunction;
        #endregion

        #region Protected property section
        /// <summary>
        /// Gets whether delayed status data contains latched status bits.
        /// </summary>
        private bool ChannelOkLatchingEnabled
        {
            get
            {
                // The feeder must implement IChannelOkLatchableInput; for any other feeder the
                // as-cast gives null and this property access throws.
                return (_feeder as IChannelOkLatchableInput).ChannelOkLatchingEnabled;
            }
        }

        public override BlockDataSource GetSimulationModeValueSource(SimulationModeItem simItem)
        {
            // Delegates to Dixon6StatusHelper so that simulation mode uses this card's status
            // layout.
            return Dixon6StatusHelper.GetSimulationModeValueSource(simItem);
        }

        protected override BlockDataSource GetActiveMaskSimModeByIndex(int index)
        {
            return Dixon6StatusHelper.GetSimulationOfIndexIsActiveBds(index);
        }
        #endregion

        #region Constructor section
        public Dixon6EccentricityMeasurementViewModel(AbstractSingleChannelPart parent, ISensorInputExt feeder, int channelNumber, LinearizationViewModel linViewModel)
            : base(parent, feeder, channelNumber, linViewModel)
        {
            // Chooses the per-channel reset-latch function address that is published as a static
            // field of Dixon6DigitalInViewModel.
            switch (channelNumber)
            {
                case 1:
                    {
                        _ba_ResetLatchFunction = Dixon6DigitalInViewModel._ba_ResetLatchChannelOk1Fct;
                        break;
                    }

                case 2:
                    {
                        _ba_ResetLatchFunction = Dixon6DigitalInViewModel._ba_ResetLatchChannelOk2Fct;
                        break;
                    }
            }
        }
        #endregion

        #region Protected methods/properties section
        protected override void InitMeasurementSources()
        {
            // Status manager block 1, element equal to the channel number; it is written into the
            // monitoring block as its status source.
            _ba_ChannelOk = new BlockAddress(BlockAddress.COMPONENT_STATUSMANAGER, 1, (short)ChannelNumber);
            _ba_LatchableChannelOk = new BlockAddress(BlockAddress.COMPONENT_MONITORING_COK, (byte)ChannelNumber, 0);
            // OK and not-OK are read from the monitoring block's values 1 and 2, not directly from
            // the status manager entry in _ba_ChannelOk.
            _measurementOkSource = _ba_LatchableChannelOk.GetValueAddr(1);
            _measurementNotOkSource = _ba_LatchableChannelOk.GetValueAddr(2);
            // Get the block address for this channel from the system state block.
            _measurementDelayedOkSource = new BlockAddress(BlockAddress.COMPONENT_STATUSMANAGER, 1, GetStatusManagerIndexDelayed(ChannelNumber));
            // The delayed not-OK entry sits 16 elements after the delayed OK entry. For example, a
            // delayed index of 5 gives 21.
            _measurementDelayedNotOkSource = new BlockAddress(BlockAddress.COMPONENT_STATUSMANAGER, 1, (short)(GetStatusManagerIndexDelayed(ChannelNumber) + 16));

            // Is channel not OK?
            UpdateMeasurementNotOkBlockDataSource();
        }

        public override void WriteToContainer(AtgContainer configContainer)
        {
            // The base write runs first, then the monitoring block is filled. The addresses from
            // InitMeasurementSources must already be set here.
            base.WriteToContainer(configContainer);

            SetMonitoringChannelOk(configContainer.GetBlock<MonitoringChannelOk>(_ba_LatchableChannelOk), _ba_ChannelOk, ChannelOkLatchingEnabled, _ba_ResetLatchFunction);
        }

        private static void SetMonitoringChannelOk(MonitoringChannelOk monChannelOk, BlockAddress statusSource, bool enableLatching, BlockAddress resetLatchfct)
        {
            monChannelOk.Statussource = statusSource;
            monChannelOk.Enablelatching = enableLatching;
            monChannelOk.Resetlatchfct = resetLatchfct;
        }

        public override void ReadFromContainer(AtgContainer configContainer)
        {
            base.ReadFromContainer(configContainer);

            // When profile checking is inactive, only the base read is done and the monitoring
            // block is not compared.
            if (WendyProfileModule.ProfileHelper.checkInactive())
            {
                return;
            }
            CheckMonitoringChannelOk(configContainer.GetBlock<MonitoringChannelOk>(_ba_LatchableChannelOk), _ba_ChannelOk, ChannelOkLatchingEnabled, _ba_ResetLatchFunction);
        }

        /// <summary>
        /// Mirrors SetMonitoringChannelOk field by field. The first mismatch throws a
        /// ProfileConstandException that carries the name of the offending field, so later fields
        /// are not checked.
        /// </summary>
        private static void CheckMonitoringChannelOk(MonitoringChannelOk monChannelOk, BlockAddress statusSource, bool enableLatching, BlockAddress resetLatchfct)
        {
            if (monChannelOk.Statussource != statusSource)
            {
                throw new ProfileConstandException("monChannelOk.Statussource");
            }
            if (monChannelOk.Enablelatching != enableLatching)
            {
                throw new ProfileConstandException("monChannelOk.Enablelatching");
            }
            if (monChannelOk.Resetlatchfct != resetLatchfct)
            {
                throw new ProfileConstandException("monChannelOk.Resetlatchfct");
            }
        }
        #endregion

        #region Override section
        /// <summary>
        /// Adds the latched bit for channel 1 or 2 to the base mask only when latching is enabled.
        /// For example, channel 2 with latching gives COK_LATCHED_CH2 combined with the base mask.
        /// With latching off, or for any other channel number, only the base mask is returned.
        /// </summary>
        protected override uint GetExtendedChannelNOkDelayedMask(byte channelNo)
        {
            uint returnValue = 0;

            if (ChannelOkLatchingEnabled)
            {
                SystemStateConst systemStateConst = new SystemStateConst();

                if (channelNo == 1)
                {
                    returnValue |= systemStateConst.COK_LATCHED_CH1;
                }
                else if (channelNo == 2)
                {
                    returnValue |= systemStateConst.COK_LATCHED_CH2;
                }
            }

            return returnValue | base.GetExtendedChannelNOkDelayedMask(channelNo);
        }

        protected override void WriteMetadataToContainer(AtgContainer container, BlockDataSource additionalMeasurementOkBDS, MeasureStaticExt measureStatic)
        {
            base.WriteMetadataToContainer(container, additionalMeasurementOkBDS, measureStatic);

            // With latching disabled the inherited status metadata stays unchanged.
            if (ChannelOkLatchingEnabled)
            {
                // The status metadata is read here, edited for field "10" of the COK widget, and
                // stored back with SetStatusMetaData at the end of this block.
                BsonDocument statusMetaData = WendyProfileModule.ProfileHelper.GetStatusMetaData(container);

                SystemStateConst systemStateConst = new SystemStateConst();

                string statusIndex = "10";
                string statusWidgetPath = $"{MetaDataGuiPath}.Widgets.COK";

                statusMetaData.SetElement(statusWidgetPath + UIMetaDataFieldsWidgetPaths.FIELD_NAME(statusIndex) + ".TT", "lblLatched");

                // State 1 is driven by the not-operational bit of the system status word and is
                // shown gray.
                var nokValue = BlockDataSourceHelper.CreateBlockDataSource((BlockAddress)_ba_SystemState,
                    (SystemStatusExt blk) => blk._SystemStatus, (ushort)4, systemStateConst.STATUS_NOT_OPERATIONAL);

                statusMetaData.SetElement(statusWidgetPath + UIMetaDataFieldsWidgetPaths.FIELD_STATE_DSRC(statusIndex, 1) + ".DS", nokValue);
                statusMetaData.SetElement(statusWidgetPath + UIMetaDataFieldsWidgetPaths.FIELD_STATE_COLOR(statusIndex, 1) + ".C", "Gray");


                // Any channel number other than 1 uses the channel 2 bit, whereas
                // GetExtendedChannelNOkDelayedMask handles only 1 and 2 explicitly.
                uint channelLatchedNok = ChannelNumber == 1 ? systemStateConst.COK_LATCHED_CH1 : systemStateConst.COK_LATCHED_CH2;

                // State 2 is driven by this channel's latched bit and uses the ChNotOk colour.
                var latchedValue = BlockDataSourceHelper.CreateBlockDataSource((BlockAddress)_ba_SystemState,
                    (SystemStatusExt blk) => blk._SystemStatus, (ushort)4, channelLatchedNok);

                statusMetaData.SetElement(statusWidgetPath + UIMetaDataFieldsWidgetPaths.FIELD_STATE_DSRC(statusIndex, 2) + ".DS", latchedValue);
                statusMetaData.SetElement(statusWidgetPath + UIMetaDataFieldsWidgetPaths.FIELD_STATE_COLOR(statusIndex, 2) + ".C", "ChNotOk");


                // Third state
                statusMetaData.SetElement(statusWidgetPath + UIMetaDataFieldsWidgetPaths.FIELD_STATE_DSRC(statusIndex, 3) + ".C", true);
                // State 3 has a constant true source and the Ok colour.
                statusMetaData.SetElement(statusWidgetPath + UIMetaDataFieldsWidgetPaths.FIELD_STATE_COLOR(statusIndex, 3) + ".C", "Ok");
                WendyProfileModule.ProfileHelper.SetStatusMetaData(container, statusMetaData);
            }
        }
        #endregion
    }

    [I18N("ElroNor")]
    public class Dixon6EccentricitySingleChannelPart : Dixon4EccentricitySingleChannelPart
    {
        /// <summary>
        /// Name and version are passed to the factory's base constructor and are compared against
        /// the basis-info block when a configuration is read.
        /// </summary>
        public const string PROFILE_PART_NAME = "Dixon6Eccentricity";
        public const string PROFILE_PART_VERSION = "0.0";

        public Dixon6EccentricitySingleChannelPart(byte channelNo, AbstractDigitalInViewModel _feederDI,
            IBasicOperationModeSettings _basicFeeder) : base(channelNo, _feederDI, _basicFeeder)
        {
        }

        protected override SensorInputViewModel GetSensorInputViewModel()
        {
            // The sensor filter accepts only eddy current sensors, and the bypass is created with
            // its COK effect set to false.
            return new Dixon6SensorInputStaticViewModel(ChannelNo, (CommonDeviceInterface.Profile.ChannelEnum)ChannelNo,
                new BypassAffectsCokViewModel((int)ChannelNo, false),
                x => x is CommonDeviceInterface.ComponentsDatabase.AbstractEddyCurrentSensor,
                null, null);
        }

        protected override EccentricityMeasurementViewModel GetMeasurementViewModel()
        {
            return new Dixon6EccentricityMeasurementViewModel(this, SensorInput, ChannelNo, Linearization);
        }

        protected override DigitalOutputViewModel CreateMeasurementDigitalOutput(EccentricityMeasurementViewModel measurement,
         SensorInputViewModel sensorInput, IBasicOperationModeSettings basicFeeder)
        {
            // Every output option listed here is enabled. One settings entry is passed, and this
            // measurement is the only IMeasurement given to the output.
            OutputSettings outputSettings = new OutputSettings()
            {
                EnableBandLimitsDigitalOutput = true,
                EnableEnergyInBandLimitsDigitalOutput = true,
                EnableGapVoltageDigitalOutput = true,
                EnableMultiThresholdDigitalOutput = true,
                EnablePeakPhaseDigitalOutput = true,
                EnablePeakVueDigitalOutput = true,
                ShowMultipleThresholds = true,
                EnableNotFirstOrderDigitalOutput = true,
                EnableEnergyInBandByOrdersLimitsDigitalOutput = true,
            };

            return new Dixon6DigitalOutputViewModel(ChannelNo, new OutputSettings[] { outputSettings }, measurement, sensorInput, _feederDI, basicFeeder, new IMeasurement[] { measurement });
        }

        /// <summary>
        /// Checks if the given version is currently realized by the eccentricity profile.
        /// </summary>
        /// <param name="version">The version to check.</param>
        /// <returns>Returns true if the given version is supported, false if not.</returns>
        public static bool IsValidProfileVersion(string version)
        {
            // Uses an exact string comparison, so a null or differently formatted version returns
            // false.
            if (version == PROFILE_PART_VERSION)
            {
                return true;
            }
            else return false;
        }

        /// <summary>
        /// A missing name or version path throws ProfileLoadException. A path that is present but
        /// holds a wrong value throws ProfileConstandException. The name is checked before the
        /// version.
        /// </summary>
        protected override void ReadBasisInfoFromContainer(AtgContainer configContainer)
        {
            BasisInfo basisInfo = configContainer.GetBlock<BasisInfo>(_ba_BasisInfo);


            // Check the profile name
            string ProfilePartNamePath = WendyBaseInterface.WendyProfil.AbstractSingleChannelPartFactory.GetProfilePartNamePath(ChannelNo);
            string ProfilePartVersionPath = WendyBaseInterface.WendyProfil.AbstractSingleChannelPartFactory.GetProfilePartVersionPath(ChannelNo);
            if (basisInfo.PathExist(ProfilePartNamePath))
            {
                if (basisInfo.GetValue<string>(ProfilePartNamePath) != this.ProfilePartName)
                {
                    throw new ProfileConstandException("Profile.Name");
                }
            }
            else
            {
                throw new ProfileLoadException("Profile name missing: " + ProfilePartName);
            }

            // Check the profile version
            if (basisInfo.PathExist(ProfilePartVersionPath))
            {
                // Whether the version exists and its value are both checked at this channel's
                // version path.
                if (!IsValidProfileVersion(basisInfo.GetValue<string>(ProfilePartVersionPath)))
                {
                    throw new ProfileConstandException("Profile.Version");
                }
            }
            else
            {
                throw new ProfileLoadException("Profile version missing: " + PROFILE_PART_VERSION);
            }
        }

        protected override string ProfilePartName
        {
            get { return PROFILE_PART_NAME; }
        }

        protected override string ProfilePartVersion
        {
            get { return PROFILE_PART_VERSION; }
        }
    }

    [Export(typeof(AbstractCommonSingleChannelPartFactory))]
    public class Dixon6EccentricitySingleChannelPartFactory : AbstractCommonSingleChannelPartFactory
    {
        /// <summary>
        /// Used by SetSupportedEvaluations at construction and again on each culture change.
        /// </summary>
        private readonly CommonUIInterfaces.I18n.Ii18nManager _i18nManager;

        [System.ComponentModel.Composition.ImportingConstructorAttribute]
        public Dixon6EccentricitySingleChannelPartFactory(Prism.Events.IEventAggregator eventAggregator, CommonUIInterfaces.I18n.Ii18nManager i18nManager)
            : base("ElroNor", "lblEccentricity", Dixon6EccentricitySingleChannelPart.PROFILE_PART_NAME, Dixon6EccentricitySingleChannelPart.PROFILE_PART_VERSION)
        {
            _i18nManager = i18nManager;
            // The handler runs on the UI thread, where the WPF ResourceDictionary lookups in
            // SetSupportedEvaluations take place.
            eventAggregator.GetEvent<CommonUIInterface.I18n.CurrentCultureChangedEvent>().Subscribe(OnCurrentCultureChanged, Prism.Events.ThreadOption.UIThread);
            // Called once here so that SupportedEvaluations is filled before any culture change
            // occurs.
            SetSupportedEvaluations();
        }

        private void OnCurrentCultureChanged(string culture)
        {
            SetSupportedEvaluations();
        }

        public override AbstractCommonSingleChannelPart Create(byte channelNo, AbstractDigitalInViewModel _feederDi,
            IBasicOperationModeSettings _basicFeeder)
        {
            return new Dixon6EccentricitySingleChannelPart(channelNo, _feederDi, _basicFeeder);
        }

        public override bool FitsToConfig(byte channelNo, AtgContainer configContainer)
        {
            string versionPath = WendyBaseInterface.WendyProfil.AbstractSingleChannelPartFactory.GetProfilePartVersionPath(channelNo);
            string namePath = WendyBaseInterface.WendyProfil.AbstractSingleChannelPartFactory.GetProfilePartNamePath(channelNo);
            // Basis info is fetched from a fixed block address. A null block returns false, and
            // both the version and the name for this channel must match. The version is tested
            // first and short-circuits the name check.
            BasisInfo basisInfo = configContainer.GetBlock<BasisInfo>(10, 1);

            if (basisInfo != null && Dixon6EccentricitySingleChannelPart.IsValidProfileVersion(basisInfo.GetValue<string>(versionPath)) && basisInfo.GetValue<string>(namePath) == Dixon6EccentricitySingleChannelPart.PROFILE_PART_NAME)
            {
                return true;
            }
            return false;
        }

        public void SetSupportedEvaluations()
        {
            // Labels are looked up in the current culture's dictionary. A missing key gives null
            // through the as-cast, which then concatenates as an empty string.
            ResourceDictionary Dixon6Lang = _i18nManager.GetResourceDictionary("ElroNor");
            List<string> evaluations = new List<string>();
            evaluations.Add(Dixon6Lang["lblPeakPeak"] as string);
            evaluations.Add(Dixon6Lang["lblMinimum"] as string);
            evaluations.Add(Dixon6Lang["lblMaximum"] as string);

            string evaluationsString = "";
            foreach (string evaluation in evaluations)
            {
                evaluationsString += evaluation + ", ";
            }
            // Removes the trailing ", " from the loop. For example, three labels A, B and C give
            // "A, B, C, " and then "A, B, C". Because the list always holds three entries, the
            // length is never below 2 here.
            evaluationsString = evaluationsString.Substring(0, evaluationsString.Length - 2);

            SupportedEvaluations = evaluationsString;
        }

        // Condition check for the device right here
        public override bool SupportsDevice(IWendyDevice device)
        {
            // Returns true for either of the two card device types; the null-conditional passes a
            // null DeviceType when there is no device.
            return new Dixon6BaseInterface.Dixon6MonitorCardDeviceType().DeviceTypeEqual(device?.DeviceType)
                || new Dixon6BaseInterface.Dixon6MonitorCardHW8DeviceType().DeviceTypeEqual(device?.DeviceType);
        }
    }
}
