/*
 * Redundant variant of the HW8 speed profile. It replaces the two-measurement data-source list
 * with one RedundantScalarMeasurement built from both channels, and that measurement is the only
 * data source. A single DeltaRPMRedundantViewModel takes the place of the two per-channel
 * delta-RPM models. Both inputs require a load resistor, and container reads and writes go through
 * the redundancy measurement and the redundant delta-RPM model. Because this variant reports
 * version "0.0", the inherited metadata check accepts only that version.
 */
using CommonDeviceInterface.Profile;
using CommonProfileModule.Profile;
using CommonProfileModule.Profile.Speed;
using CommonProfileModule.ProfileZalmevan2.Speed;
using CommonUIInterface.I18n;
using CommonUIInterfaces.I18n;
using WendyBaseInterface.WendyProfile;
using Zalmevan2MonitorSpeedHW8Profile = CommonProfileModule.ProfileZalmevan2.SpeedHW8.Zalmevan2MonitorSpeedHW8Profile;
using System.Collections.Generic;
using System.Linq;
using WendyProfileModule.Output;
using AtgCommunication = DravaRia.AtgCommunication;

namespace CommonProfileModule.ProfileZalmevan2.SpeedHW8
{
    /// <summary>
    /// Redundant variant of the profile. Both channels feed one redundant measurement, and every
    /// channel maps to ChannelEnum.ChannelComb.
    /// </summary>
    public class Zalmevan2MonitorSpeedHW8ProfileRedundant : Zalmevan2MonitorSpeedHW8Profile
    {
        #region parameters/properties 

        public const string PROFILE_NAME_ZALMEVAN_REDUNDANT = "Zalmevan2MonitorSpeedHW8ProfileRedundant";
        public const string PROFILE_VERSION_ZALMEVAN_REDUNDANT = "0.0";

        /// <summary>
        /// Created in AddDataSources. CreateAdditionalViewModels and the container read and write
        /// all use it, so AddDataSources must have run first.
        /// </summary>
        private RedundantScalarMeasurement redundancy;
        private DeltaRPMRedundantViewModel _deltaRPMRedundant;

        #endregion

        #region Construction 

        public Zalmevan2MonitorSpeedHW8ProfileRedundant()
            : base()
        {
            // Input1 and Input2 are used right after base(), so the base constructor must already
            // have created them.
            Input1.NeedsLoadResistor = true;
            Input2.NeedsLoadResistor = true;
        }

        #endregion

        #region Methods

        protected override void CreateCurrentOutput()
        {
            // Both outputs receive every data source as candidates. ToArray takes a snapshot, so
            // this must run after AddDataSources for the redundancy entry to be in it.
            CurrentOut1 = new AnalogOutputViewModel(1, DataSources.ToArray());
            CurrentOut1.InputRangeMax = Measurement1.Maximumspeed;
            CurrentOut1.SetOriginals();

            CurrentOut2 = new AnalogOutputViewModel(2, DataSources.ToArray());
            CurrentOut2.InputRangeMax = Measurement2.Maximumspeed;
            CurrentOut2.SetOriginals();
        }

        /// <summary>
        /// Does not call the base, so the per-channel measurements, difference, direction and off
        /// entries are not offered as sources.
        /// </summary>
        protected override void AddDataSources()
        {
            redundancy = new RedundantScalarMeasurement(Measurement1, Measurement2);
            DataSources.Add(redundancy);
        }


        //Datenhaltung
        public override void WriteProfileSpecificsToContainer(AtgCommunication.AtgContainer configContainer)
        {
            redundancy.WriteToContainer(configContainer);
            // When both outputs select the same source, their SrcInfo is cleared before the
            // delta-RPM model is written.
            if (CurrentOut1.SelectedSource == CurrentOut2.SelectedSource)
            {
                CurrentOut1.SrcInfo = "";
                CurrentOut2.SrcInfo = "";
            }
            DeltaRPMRedundant.WriteToContainer(configContainer);
        }
        public override void ReadProfileSpecificsFromContainer(AtgCommunication.AtgContainer configContainer)
        {
            redundancy.ReadFromContainer(configContainer);
            DeltaRPMRedundant.ReadFromContainer(configContainer);
        }

        protected override SpeedDigitalInViewModel GetDigitalInViewModel()
        {
            // Uses the generic SpeedDigitalInViewModel rather than the Zalmevan2 one that the
            // parent uses.
            return new SpeedDigitalInViewModel(isRedundant: true);
        }

        protected override ChannelEnum GetChannelEnumValue(int chNo)
        {
            // Every channel number, including 0, maps to the combined channel.
            return ChannelEnum.ChannelComb;
        }

        #endregion

        #region overridable Properties

        public override string ProfileName
        {
            get { return PROFILE_NAME_ZALMEVAN_REDUNDANT; }
        }
        public override string ProfileVersion
        {
            // "0.0", so the inherited ReadMetaDataFromContainer compares the stored version
            // against "0.0" twice and rejects "0.1".
            get { return PROFILE_VERSION_ZALMEVAN_REDUNDANT; }
        }
        public override bool HasChanges
        {
            get { return base.HasChanges || CurrentOut1.HasChanges || CurrentOut2.HasChanges; }
        }

        protected override string GetReportProfileNames()
        {
            return i18nManager.GetResourceDictionary("SharedDictionaries_Gobal")["lblSpeedProfileRedundant"] as string;
        }
        protected override string GetReportProfileId()
        {
            return "lblRptProfile";
        }


        public DeltaRPMRedundantViewModel DeltaRPMRedundant
        {
            get { return _deltaRPMRedundant; }
            protected set { _deltaRPMRedundant = value; }
        }

        #endregion
        /// <summary>
        /// The base is not called, so DeltaRPM1, DeltaRPM2 and anything the grandparent's
        /// CreateAdditionalViewModels builds are never created. Those two remaining null is why the
        /// parent's CreateConfigGroups skips them.
        /// </summary>
        protected override void CreateAdditionalViewModels()
        {
            _deltaRPMRedundant = new DeltaRPMRedundantViewModel(
                Measurement1,
                Measurement2,
                redundancy);
        }
        protected override IEnumerable<ProfileConfigGroup> CreateConfigGroups()
        {
            // The parent adds no delta-RPM groups here because its models are null, so only the
            // redundant model's groups are appended.
            var result = base.CreateConfigGroups().ToList();
            result.AddRange(DeltaRPMRedundant.ConfigGroups);
            return result;
        }
    }
}
