/*
 * Turns the speed profile into a redundant one, where both sensor inputs feed a single
 * RedundantScalarMeasurement. Compared with MonitorSpeedProfile, it replaces the data sources,
 * current outputs, delta RPM view model, digital input, channel value and accepted versions, and
 * the bypass setting of input 2 follows input 1. CreateAdditionalViewModels uses the redundancy
 * created by AddDataSources. The write and read overrides store the redundancy before the delta
 * RPM settings.
 */
using CommonDeviceInterface.ComponentsDatabase;
using CommonDeviceInterfaces.ComponentsDatabase;
using CommonDeviceInterface.Profile;
using DixonProfileModule.Common;
using DixonProfileModule.Interfaces;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using WendyProfileModule.Interfaces;
using PelraVia.GeneratedCode;
using DravaRia.AtgCommunication;
using WendyProfileModule;
using BsonParser;
using LogEvent = CommonDeviceInterface.LogEvent.LogEventDefs;
using DixonProfileModule.SwFunctions;
using System;
using System.Linq.Expressions;
using CommonUIInterface.Extensions;

namespace DixonProfileModule.ProfileDixon.Speed
{
    public class MonitorSpeedProfileRedundant : MonitorSpeedProfile
    {
        #region Consts

        public const string PROFILE_NAME_REDUNDANT = "DixonMonitorSpeedProfileRedundant";
        public const string PROFILE_VERSION_REDUNDANT = "0.0";
        public const string PROFILE_VERSION_REDUNDANT_0_1 = "0.1";

        #endregion

        #region private

        RedundantScalarMeasurement redundancy;
        private DeltaRPMRedundantViewModel _deltaRPMRedundant;

        #endregion

        #region Constructors 

        public MonitorSpeedProfileRedundant() : base()
        {
            Input1.NeedsLoadResistor = true;    // Hall and eddy-current sensors can always be used in redundancy
            Input2.NeedsLoadResistor = true;

            // Input 2 is made non-editable, and each BypassAffectsChanged on input 1 copies its
            // value to input 2, so both channels end up with the same setting.
            Input2.BypassAffectsCokViewModel.IsEditable = false;
            Input1.BypassAffectsCokViewModel.BypassAffectsChanged += () =>
            {
                Input2.BypassAffectsCokViewModel.BypassAffectsCok = Input1.BypassAffectsCokViewModel.BypassAffectsCok;
            };
        }

        #endregion

        #region Methods

        #region AbstractMonitorSpeedCommonProfile overridess

        protected override void AddDataSources()
        {
            // Unlike the base, this method adds only the redundant measurement: no single-channel
            // measurements, no difference and no Off entry.
            redundancy = new RedundantScalarMeasurement(Input1, Measurement1, Input2, Measurement2);
            DataSources.Add(redundancy);
        }

        public override System.Func<SensorComponent, bool> GetSensorFilter(int chNo)
        {
            return (x) =>
            {
                // Magnetic pickup sensors are left out; only eddy-current and Hall sensors pass,
                // on every channel.
                return x is AbstractEddyCurrentSensor || x is HallSensor;
            };
        }

        protected override SensorInputViewModel CreateSensorInputViewModel(int channelNumber, ChannelEnum measureChannel, System.Func<SensorComponent, bool> sensorFilter, System.Func<SensorComponent, bool> checkLowerSensorLimitEnabled = null, System.Func<SensorComponent, bool> checkUpperSensorLimitEnabled = null)
        {
            // Built with true where the base profile passes false.
            var bypassAffectsCokViewModel = new BypassAffectsCokViewModel(channelNumber, true);
            return new SensorInputViewModel(channelNumber, measureChannel, bypassAffectsCokViewModel, sensorFilter, checkLowerSensorLimitEnabled, checkUpperSensorLimitEnabled);

        }

        protected override void CreateCurrentOutput()
        {
            // Each output is offered every data source present at this point, not only its own
            // channel's. The input range maximum still comes from its own channel's measurement.
            CurrentOut1 = new SpeedAnalogOutputViewModel(1, DataSources.ToArray());
            CurrentOut1.InputRangeMax = Measurement1.Maximumspeed;
            CurrentOut1.SetOriginals();
            CurrentOut2 = new SpeedAnalogOutputViewModel(2, DataSources.ToArray());
            CurrentOut2.InputRangeMax = Measurement2.Maximumspeed;
            CurrentOut2.SetOriginals();
        }

        #endregion

        #region IDixonConfigProfile interface


        public override void WriteProfileSpecificsToContainer(AtgContainer configContainer)
        {
            redundancy.WriteToContainer(configContainer);

            // When both outputs select the same source, their SrcInfo strings are emptied. The
            // redundancy is written before this step and the delta RPM settings after it.
            if (CurrentOut1.SelectedSource == CurrentOut2.SelectedSource)
            {
                CurrentOut1.SrcInfo = "";
                CurrentOut2.SrcInfo = "";
            }

            DeltaRPMRedundant.WriteToContainer(configContainer);
        }

        protected override void WriteSwFunctionResetRotationalDirection(BsonDocument bson)
        {
            SwFunctionsDescriptions.AddResetRotationDirection(bson, "GUI.EnhancedCardCommmands");
        }

        protected override void AddRotationalDirectionDataSources()
        {
            // A single rotational direction measurement covers both channel measurements and is
            // added to the data sources.
            rotdir = new RotationalDirectionBinaryMeasurement(new IScalarMeasurement[] { Measurement1, Measurement2 });
            DataSources.Add(rotdir);

        }

        public override void ReadProfileSpecificsFromContainer(AtgContainer configContainer)
        {
            // Reads in the same order as the write: redundancy first, then the delta RPM settings.
            redundancy.ReadFromContainer(configContainer);
            DeltaRPMRedundant.ReadFromContainer(configContainer);
        }

        protected override SpeedDigitalInViewModel GetDigitalInViewModel()
        {
            // Uses the plain SpeedDigitalInViewModel with true instead of the base's
            // DixonSpeedDigitalInViewModel with false.
            return new SpeedDigitalInViewModel(true);
        }

        /// <summary>
        /// Every channel number maps to the same value, which also matches the channel given to
        /// DeltaRPMRedundantViewModel's configuration group.
        /// </summary>
        protected override ChannelEnum GetChannelEnumValue(int chNo)
        {
            // Channel in redunandancy configuration is outside of "normal" channel enum range.
            // define any value that is not one of ChannelEnum
            return (ChannelEnum)100;    
        }

        public override string ProfileName => PROFILE_NAME_REDUNDANT;

        public override string ProfileVersion => PROFILE_VERSION_REDUNDANT_0_1;

        protected override bool IsValidProfileVersion(string version) => IsValidProfileVersionStatic(version);
        /// <summary>
        /// Hides the base static method. The factory calls this one, which accepts only 0.0 and
        /// 0.1, so a stored redundant version 0.2 is refused.
        /// </summary>
        public static bool IsValidProfileVersionStatic(string version)
        {
            if( version == PROFILE_VERSION_REDUNDANT
            || version == PROFILE_VERSION_REDUNDANT_0_1
            )
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// DeltaRPM1 and DeltaRPM2 are never created in this class, so base.HasChanges falls back
        /// to its own base and the redundant delta RPM view model is checked instead. That view
        /// model must exist before this is read.
        /// </summary>
        public override bool HasChanges => base.HasChanges || DeltaRPMRedundant.HasChanges;

        protected override string GetReportProfileNames() => i18nManager.GetResourceDictionary("SharedDictionaries_Gobal")["lblSpeedProfileRedundant"] as string;

        protected override string GetReportProfileId() => "lblRptProfile";

        #endregion

        #endregion

        #region ViewModels

        public DeltaRPMRedundantViewModel DeltaRPMRedundant
        {
            get { return _deltaRPMRedundant; }
            protected set { _deltaRPMRedundant = value; }
        }

        /// <summary>
        /// Replaces the base method without calling it, so DeltaRPM1 and DeltaRPM2 stay null and
        /// the base's null checks leave them out. Needs redundancy from AddDataSources, which must
        /// have run before this.
        /// </summary>
        protected override void CreateAdditionalViewModels()
        {
            _deltaRPMRedundant = new DeltaRPMRedundantViewModel(Measurement1, Measurement2, redundancy);

            // react on interior changes
            PropertyChangedEventManager.AddHandler(DeltaRPMRedundant, HasChanges_PropertyChanged, "");
        }

        protected override IEnumerable<ProfileConfigGroup> CreateConfigGroups()
        {
            List<ProfileConfigGroup> groups = new List<ProfileConfigGroup>(base.CreateConfigGroups());
            // The redundant delta RPM groups follow the groups from the base.
            groups.AddRange(DeltaRPMRedundant.ConfigGroups);
            return groups;
        }

        protected override void WriteTestValueEvents(BsonDocument bson)
        {
            // For each of the values 54 and 55, an activated event is added on ENTERED and a
            // deactivated event on LEFT, all on the combined channel.
            LogEvtHelper.AddProfileIndependEvent(bson, 54, 3, LogChannelType.ChannelCombined, LogEvent.UM_TESTVALUE_ACTIVATED.Id, LogEvtState.ENTERED);
            LogEvtHelper.AddProfileIndependEvent(bson, 54, 3, LogChannelType.ChannelCombined, LogEvent.UM_TESTVALUE_DEACTIVATED.Id, LogEvtState.LEFT);
            LogEvtHelper.AddProfileIndependEvent(bson, 55, 3, LogChannelType.ChannelCombined, LogEvent.UM_TESTVALUE_ACTIVATED.Id, LogEvtState.ENTERED);
            LogEvtHelper.AddProfileIndependEvent(bson, 55, 3, LogChannelType.ChannelCombined, LogEvent.UM_TESTVALUE_DEACTIVATED.Id, LogEvtState.LEFT);

        }

        protected override void AddActivateTestValue1(BsonDocument bson, string path)
        {
            SwFunctionsDescriptions.AddActivateTestValue(bson, path);
        }

        protected override void AddDeactivateTestValue1(BsonDocument bson, string path)
        {
            SwFunctionsDescriptions.AddDeactivateTestValue(bson, path);

        }

        #endregion
    }
}
