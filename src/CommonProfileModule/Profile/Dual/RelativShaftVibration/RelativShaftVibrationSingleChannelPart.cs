/*
 * Defines the relative shaft vibration part of one channel: its stored name and version, plus an
 * eddy-current sensor input preset from the component database. It also defines the measurement
 * and setup page built on that input. The overridden Create methods choose the concrete types and
 * defaults for this measurement.
 */
using CommonDAVFramework.ViewModel;
using CommonDeviceInterface.ComponentsDatabase;
using CommonDeviceInterface.Profile;
using CommonDeviceInterfaces.ComponentsDatabase;
using CommonUIInterface.Wizard;
using Prism.Events;
using WendyBaseInterface.WendyProfil;
using WendyBaseInterface.WendyProfile;

namespace CommonProfileModule.Profile.Dual.RelativShaftVibration
{
    public class RelativShaftVibrationSingleChannelPart : AbstractVibrationSingleChannelPart
    {
        public const string PROFILE_PART_NAME = "WendyRelativShaftVibration";
        public const string PROFILE_PART_VERSION = "0.0";

        public RelativShaftVibrationSingleChannelPart(byte channelNo, AbstractDigitalInViewModel _feederDi) : base(channelNo,_feederDi)
        {
        }

        protected override string ProfilePartName => PROFILE_PART_NAME;

        protected override string ProfilePartVersion => PROFILE_PART_VERSION;

        protected override SensorInputViewModel CreateSensorInput()
        {
            // The channel number doubles as the ChannelEnum value, and the filter limits the input
            // to AbstractEddyCurrentSensor components.
            var sensorInput = new SensorInputViewModel((int)ChannelNo, (ChannelEnum)(int)ChannelNo,
                                     x => x is AbstractEddyCurrentSensor);
                                           
            // Without a database the input gets no preset sensor, converter or ex-protection.
            if(_componentDatabase != null)
            {
                sensorInput.SelectedSensor = _componentDatabase.DefaultComponent.DefaultEddyCurrentSensorDynamic;
                sensorInput.SelectedConverter = _componentDatabase.DefaultComponent.DefaultConverter;
                sensorInput.SelectedExProtection = _componentDatabase.DefaultComponent.DefaultExProtection;
                // Called after the three presets are assigned, so whatever it records includes
                // them.
                sensorInput.SetOriginals();
            }

            return sensorInput;

        }

        protected override AbstractVibrationMeasurementViewModel CreateMeasurement(ISensorInput sensorInput)
        {
            // The measurement reads the same sensor input that the setup page later edits.
            return new RelativShaftVibrationMeasurementViewModel(this, sensorInput, ChannelNo);
        }

        protected override IWizardSubPage CreateSetupSubPage()
        {
            return new RelativShaftVibrationSingleChannelSetupViewModel(this);
        }

        public override string MeasurementKey { get => "lblRelativShaftVibration";  }
    }
}
