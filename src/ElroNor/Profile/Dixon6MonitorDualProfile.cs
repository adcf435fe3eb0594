/*
 * Specialises the Dixon5 dual-channel monitor profile for Dixon6 by overriding three hooks.
 * Notification flags are written through Dixon6StatusHelper using the shared system-state field.
 * The digital-input and digital-output-mapping view models are replaced with Dixon6 variants that
 * point back to this profile.
 */
using BsonParser;
using CommonDeviceInterface.Profile;
using JalteRo.Profile;
using DixonProfileModule.Interfaces;
using DixonProfileModule.ProfileDixon;
using DixonProfileModule.ProfileDixon.Dual;
using DixonProfileModule.ProfileDixon.DigitalOutputMapping;
using ElroNor.Common;
using WendyBaseInterface.WendyProfil;

namespace ElroNor.Profile
{
	public class Dixon6MonitorDualProfile : Dixon5MonitorDualProfile
	{
		public Dixon6MonitorDualProfile(AbstractCommonSingleChannelPartFactory inputMeasure1, AbstractCommonSingleChannelPartFactory inputMeasure2) : base(inputMeasure1, inputMeasure2)
		{
		}

		protected override void WriteNotificationFlags(BsonDocument bson)
		{
			Dixon6StatusHelper.WriteNotificationFlags(bson, _ba_systemState);
		}

		protected override void InitDigitalInViewModel(AbstractSingleChannelPartFactory inputMeasure1, AbstractSingleChannelPartFactory inputMeasure2)
		{
			DigitalIn = new Dixon6DigitalInViewModel(BasicSetting) { Profile = this };
		}

		protected override void InitDigitalOutputMappingViewModel()
		{
			// This reads DigitalIn, so the digital-input view model must already be built. When a
			// channel has no SensorInput, null is passed for that channel's bypass-affects-COK
			// view model.
			DigitalOutputMapping = new Dixon6DigitalOutputMappingViewModel(DigitalIn, _inputMeasure1.DigOutImpactSource, _inputMeasure2.DigOutImpactSource, _inputMeasure1.SensorInput?.BypassAffectsCokViewModel, 
				_inputMeasure2.SensorInput?.BypassAffectsCokViewModel) {Profile = this};
		}
	}
}
