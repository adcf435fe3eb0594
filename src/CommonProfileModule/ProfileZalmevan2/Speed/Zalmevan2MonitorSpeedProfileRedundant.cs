/*
 * Configures a speed-monitoring profile that combines two measurements into one redundant speed
 * value. AddDataSources creates the shared RedundantScalarMeasurement. CreateCurrentOutput offers
 * it to both analog outputs as a source, and CreateAdditionalViewModels passes it to the delta-RPM
 * view model. Saving and loading both go through the container, handling the redundant measurement
 * first and the delta-RPM settings second.
 */
using DravaRia;
using DravaRia.AtgCommunication;
using ZalmevanBaseInterface;
using CommonDeviceInterface.ComponentsDatabase;
using CommonDeviceInterface.Profile;
using CommonDeviceInterfaces.ComponentsDatabase;
using CommonDeviceInterfaces.Device;
using CommonProfileModule.Profile.Speed;
using CommonServiceLocator;
using CommonUIInterface;
using CommonUIInterfaces.I18n;
using Prism.Events;
using Prism.Logging;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using WendyBaseInterface.Config;
using WendyProfileModule.Interfaces;
using WendyProfileModule.Output;

namespace CommonProfileModule.ProfileZalmevan2.Speed
{
    public class Zalmevan2MonitorSpeedProfileRedundant : Zalmevan2MonitorSpeedProfile
    {
        public const string PROFILE_NAME_ZALMEVAN_REDUNDANT = "Zalmevan2MonitorSpeedProfileRedundant";
        public const string PROFILE_VERSION_ZALMEVAN_REDUNDANT = "0.0";

        /// <summary>
        /// Assigned only in AddDataSources. The container read/write methods and
        /// CreateAdditionalViewModels use it, so it is null until AddDataSources has run.
        /// </summary>
        private RedundantScalarMeasurement redundancy;

        private DeltaRPMRedundantViewModel _deltaRPMRedundant;

        public Zalmevan2MonitorSpeedProfileRedundant()
        {
            Input1.NeedsLoadResistor = true;
            Input2.NeedsLoadResistor = true;
        }

        /// <summary>
        /// The same filter applies to every channel number: only eddy-current or Hall sensors can
        /// be selected.
        /// </summary>
        public override Func<SensorComponent, bool> GetSensorFilter(int chNo) => (SensorComponent x) => x is AbstractEddyCurrentSensor || x is HallSensor;

        protected override void CreateCurrentOutput()
        {
            CurrentOut1 = new AnalogOutputViewModel(1, DataSources.ToArray());
            // Each output's input range ends at the maximum speed of its own measurement: output 1
            // scales to Measurement1 and output 2 to Measurement2.
            CurrentOut1.InputRangeMax = (float)Measurement1.Maximumspeed;
            CurrentOut1.SetOriginals();

            CurrentOut2 = new AnalogOutputViewModel(2, DataSources.ToArray());
            CurrentOut2.InputRangeMax = (float)Measurement2.Maximumspeed;
            CurrentOut2.SetOriginals();
        }

        protected override void AddDataSources()
        {
            redundancy = new RedundantScalarMeasurement(Measurement1, Measurement2);
            DataSources.Add(redundancy);
        }

        public override void WriteProfileSpecificsToContainer(AtgContainer configContainer)
        {
            redundancy.WriteToContainer(configContainer);

            // When both outputs use the same selected source, the SrcInfo text of both is cleared
            // before the delta-RPM settings are written.
            if (CurrentOut1.SelectedSource == CurrentOut2.SelectedSource)
            {
                CurrentOut1.SrcInfo = "";
                CurrentOut2.SrcInfo = "";
            }

            DeltaRPMRedundant.WriteToContainer(configContainer);
        }
        

        public override void ReadProfileSpecificsFromContainer(AtgContainer configContainer)
        {
            redundancy.ReadFromContainer(configContainer);
            // Reads in the same order that WriteProfileSpecificsToContainer writes: redundant
            // measurement first, then delta-RPM.
            DeltaRPMRedundant.ReadFromContainer(configContainer);
        }

        protected override SpeedDigitalInViewModel GetDigitalInViewModel() => new SpeedDigitalInViewModel(true);

        /// <summary>
        /// Every channel number maps to ChannelComb; chNo is not used.
        /// </summary>
        protected override ChannelEnum GetChannelEnumValue(int chNo)
        {
           
                return ChannelEnum.ChannelComb;

        }

        public override string ProfileName => PROFILE_NAME_ZALMEVAN_REDUNDANT;
        public override string ProfileVersion => PROFILE_VERSION_ZALMEVAN_REDUNDANT;

        /// <summary>
        /// Adds the two current outputs to the base change check, so a change on either output
        /// alone marks the profile as changed.
        /// </summary>
        public override bool HasChanges => base.HasChanges ||
           CurrentOut1.HasChanges ||
                   CurrentOut2.HasChanges;


        protected override string GetReportProfileNames()
        {
            // If the resource entry is not a string, the cast gives null.
            return i18nManager.GetResourceDictionary("SharedDictionaries_Gobal")["lblSpeedProfileRedundant"] as string;
        }

        protected override string GetReportProfileId() => "lblRptProfile";


        public DeltaRPMRedundantViewModel DeltaRPMRedundant
        {
            get
            {
                return _deltaRPMRedundant;
            }
            protected set
            {
                _deltaRPMRedundant = value;
                
            }
        }

        protected override void CreateAdditionalViewModels()
        {
            // Passes the redundancy field, so this must run after AddDataSources or the view model
            // receives null.
            _deltaRPMRedundant = new DeltaRPMRedundantViewModel(Measurement1, Measurement2, this.redundancy);
        }

        protected override System.Collections.Generic.IEnumerable<CommonDeviceInterface.Profile.ProfileConfigGroup> CreateConfigGroups()
        {
            // The delta-RPM groups are appended after all groups from the base profile, so they
            // come last.
            var configGroups = base.CreateConfigGroups().ToList();
            configGroups.AddRange(DeltaRPMRedundant.ConfigGroups);

            return configGroups;
        }
    }
}
