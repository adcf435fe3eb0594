/*
 * Defines a cylinder-pressure configuration profile that derives from
 * Dixon4CylinderPressureCombinedProfile and mostly swaps in Dixon6-specific view models through
 * the base class's factory overrides. ReadMetaDataFromContainer checks that a loaded container
 * belongs to this profile by comparing the name and version in block (10, 1) with this profile's
 * constants. CreateSensorInput builds each channel's input. Input1_PropertyChanged then keeps
 * channel 2's OK-latching flag equal to channel 1's. The digital output and output mapping
 * factories wire the outputs to Input1, the digital input pins and both inputs' bypass view
 * models.
 */
using DravaRia.AtgCommunication;
using PelraVia;
using PelraVia.DefaultDataDescriptions;
using CommonDeviceInterface.Profile;
using CommonDeviceInterfaces.ComponentsDatabase;
using CommonUIInterfaces.I18n;
using DixonProfileModule.Common;
using DixonProfileModule.Interfaces;
using DixonProfileModule.ProfileDixon;
using DixonProfileModule.ProfileDixon.CylinderPressureCombined;
using DixonProfileModule.ProfileDixon.DigitalOutputMapping;
using DixonProfileModule.ProfileDixon.DigitalOutputSubparts;
using GalriLio.ProfileDixon.CylinderPressureCombined;
using System.ComponentModel;
using CommonServiceLocator;
using WendyBaseInterface.WendyProfile;
using WendyProfileModule;
using WendyProfileModule.Interfaces;
using GeneratedCode = PelraVia.GeneratedCode;

namespace ElroNor.Profile.CylinderPressureCombined
{
	public class Dixon6CylinderPressureCombinedProfile : Dixon4CylinderPressureCombinedProfile
	{
		public const string PROFILE_NAME = "Dixon6CylinderPressureCombined";
		public const string PROFILE_VERSION = "0.0";

		public override string ProfileName { get { return PROFILE_NAME; } }
		public override string ProfileVersion { get { return PROFILE_VERSION; } }

		/// <summary>
		/// Only the exact string "0.0" is accepted, so null, "0" or "0.00" all return false.
		/// </summary>
		public static bool IsValidProfileVersion(string version)
		{
			if (version == PROFILE_VERSION)
				return true;
			return false;
		}

		/// <summary>
		/// Block (10, 1) is read before the inactive check. A mismatching Profile.Name or
		/// Profile.Version throws ProfileConstandException carrying the path that failed, and the
		/// name test runs first.
		/// </summary>
		protected override void ReadMetaDataFromContainer(AtgContainer configContainer)
		{
			var blocInfo = configContainer.GetBlock<BasisInfo>(10, 1);

			// When checkInactive returns true, neither check runs, so any name and version pass.
			if (ProfileHelper.checkInactive())
			{
				return;
			}

			if (blocInfo.GetValue<string>("Profile.Name") !=
				ProfileName)
				throw new ProfileConstandException("Profile.Name");
			if (!IsValidProfileVersion(blocInfo.GetValue<string>("Profile.Version")))
				throw new ProfileConstandException("Profile.Version");
		}

		/// <summary>
		/// The filter passed to the constructor is true only for items whose MeasuringUnitId is
		/// "unit_kPa". Glitch suppression is turned off. The latching option is marked active only
		/// for Channel1, which matches Input1_PropertyChanged copying the flag from input 1 to
		/// input 2.
		/// </summary>
		protected override SensorInputViewModel CreateSensorInput(ChannelEnum channelNumber)
		{
			BypassAffectsCokViewModel bypassAffects = new BypassAffectsCokViewModel((int)channelNumber, true);
			var si = new Dixon6SensorInputViewModel((int)channelNumber, channelNumber, bypassAffects,
				x => x.MeasuringUnitId == "unit_kPa", null, null)
			{
				GlitchSuppressionAvailable = false,
				ChannelOkLatchingEnabledActive = channelNumber == ChannelEnum.Channel1
			};
			// With no component database, SelectedSensor and SelectedExProtection are left as the
			// constructor set them. SetOriginals runs after the defaults are assigned, so the
			// recorded originals include them.
			if (_componentDatabase != null)
			{
				si.SelectedSensor = (SensorComponent)_componentDatabase.DefaultComponent.DefaultStaticPressureSensor;
				si.SelectedExProtection = _componentDatabase.DefaultComponent.DefaultExProtection;
				si.SetOriginals();
			}

			return si;
		}

		/// <summary>
		/// The flag is copied only when both inputs implement IChannelOkLatchableInput. Every
		/// event, this one included, is still forwarded to HasChanges_PropertyChanged.
		/// </summary>
		protected override void Input1_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			if (e.PropertyName == "ChannelOkLatchingEnabled")
			{
				if (this.Input1 is IChannelOkLatchableInput input1)
				{
					if (this.Input2 is IChannelOkLatchableInput input2)
					{
						input2.ChannelOkLatchingEnabled = input1.ChannelOkLatchingEnabled;
					}
				}
			}
			this.HasChanges_PropertyChanged(sender, e);
		}

		protected override DigitalInViewModel CreateDigitalInViewModel()
		{
			return new Dixon6DigitalInViewModel(this.BasicSetting, true);
		}

		protected override CylinderPressureMeasurementViewModel
			CreateMeasurementViewModel(ISensorInputExt _sensorInput1, ISensorInputExt _sensorInput2)
		{
			return new Dixon6CylinderPressureMeasurementViewModel(_sensorInput1, _sensorInput2);
		}

		/// <summary>
		/// A single OutputSettings entry enables only the multi-threshold digital output, with
		/// ShowMultipleThresholds off. Input1 is passed to the view model as the input.
		/// </summary>
		protected override DigitalOutputViewModel CreateDigitalOutputViewModel(int ChannelNo, IChannelOk measurement,
			SensorInputViewModel sensorInput, AbstractDigitalInViewModel feederDI = null, params IMeasurement[] availableFeeder)
		{
			OutputSettings staticBP = new OutputSettings()
			{
				EnableBandLimitsDigitalOutput = false,
				EnableEnergyInBandLimitsDigitalOutput = false,
				EnableGapVoltageDigitalOutput = false,
				EnableMultiThresholdDigitalOutput = true,
				EnablePeakPhaseDigitalOutput = false,
				EnablePeakVueDigitalOutput = false,
				ShowMultipleThresholds = false,

				EnableNotFirstOrderDigitalOutput = false,
				EnableEnergyInBandByOrdersLimitsDigitalOutput = false
			};
			OutputSettings[] cfgIVP = new OutputSettings[1]
				{ staticBP };
			return new DigitalOutputViewModel(ChannelNo,
				cfgIVP, measurement,
				Input1, feederDI,
				BasicSetting, availableFeeder);
		}

		/// <summary>
		/// The mapping receives the digital input pins, both digital outputs, and the bypass view
		/// models of channels 1 and 2.
		/// </summary>
		protected override DigitalOutputMappingViewModel CreateDigitalOutputMapping()
		{
			return new Dixon6DigitalOutputMappingViewModel(DigitalInPins, DigitalOut1, DigitalOut2,
				this.Input1.BypassAffectsCokViewModel, this.Input2.BypassAffectsCokViewModel);
		}
	}
}
