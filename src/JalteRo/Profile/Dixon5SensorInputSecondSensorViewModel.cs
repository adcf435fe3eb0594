/*
 * Keeps a second sensor input channel in step with a first channel, so the second one shows the
 * first one's settings. The constructor marks this channel as not editable and subscribes to the
 * first channel's PropertyChanged event. From then on, each change the first channel raises for
 * one of the listed properties is copied into the same property here. Custom settings are not kept
 * on this channel. EnableCustomSettings reads the first channel's value, and every other
 * custom-setting member does nothing or reports false.
 */
using System;
using System.ComponentModel;
using CommonDAVFramework.Attributes;
using CommonDeviceInterface.Profile;
using CommonDeviceInterfaces.ComponentsDatabase;
using DixonProfileModule.Interfaces;
using DixonProfileModule.ProfileDixon;

namespace JalteRo.Profile
{
    [I18N(nameof(JalteRo))]
    public class Dixon5SensorInputSecondSensorViewModel : Dixon5SensorInputViewModel
    {
        /// <summary>
        /// The channel whose changes drive this one. It is assigned once in the constructor and
        /// read by the handler and by EnableCustomSettings.
        /// </summary>
        private readonly Dixon5SensorInputViewModel _firstChannel;

        public Dixon5SensorInputSecondSensorViewModel(int         channelNumber, ChannelEnum measureChannel,
                                                      IBypassAffectsCokViewModel bypassAffectsCokViewModel, Func<SensorComponent, bool> sensorFilter,
                                                      SensorInputViewModel firstChannel, Func<SensorComponent, bool> checkLowerSensorLimitEnabled = null,
                                                      Func<SensorComponent, bool> checkUpperSensorLimitEnabled = null) :
            base(channelNumber, measureChannel, bypassAffectsCokViewModel, sensorFilter, checkLowerSensorLimitEnabled, checkUpperSensorLimitEnabled)
        {
            // Set before the subscription. Values reach this channel through the copy handler
            // rather than through editing.
            IsEditable                     =  false;
            // The "as" cast yields null for any first channel that is not a
            // Dixon5SensorInputViewModel, and the next line then throws, so callers must pass
            // that type.
            _firstChannel                  =  firstChannel as Dixon5SensorInputViewModel;
            // The subscription starts only when construction ends. Values that an object
            // initializer assigns to this channel afterwards stay in place until the first channel
            // raises a change for the same property.
            _firstChannel.PropertyChanged += FirstChannel_PropertyChanged;
        }

        /// <summary>
        /// Matches the raised property name against nameof of this type's properties and copies
        /// that one value from the first channel. Both channels share the
        /// Dixon5SensorInputViewModel hierarchy, so the names line up. A name that is not listed,
        /// or a null name, matches no case and changes nothing.
        /// </summary>
        private void FirstChannel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case nameof(SelectedSensor):
                    SelectedSensor = _firstChannel.SelectedSensor;
                    break;
                case nameof(SelectedConverter):
                    SelectedConverter = _firstChannel.SelectedConverter;
                    break;
                case nameof(SelectedExProtection):
                    SelectedExProtection = _firstChannel.SelectedExProtection;
                    break;
                case nameof(ConnectionType):
                    ConnectionType = _firstChannel.ConnectionType;
                    break;
                case nameof(SensorSupplyBoost):
                    SensorSupplyBoost = _firstChannel.SensorSupplyBoost;
                    break;
                case nameof(AcDcMax):
                    AcDcMax = _firstChannel.AcDcMax;
                    break;
                case nameof(AcDcMin):
                    AcDcMin = _firstChannel.AcDcMin;
                    break;
                case nameof(AcDcHysteresis):
                    AcDcHysteresis = _firstChannel.AcDcHysteresis;
                    break;
                case nameof(AcMax):
                    AcMax = _firstChannel.AcMax;
                    break;
                case nameof(AcMin):
                    AcMin = _firstChannel.AcMin;
                    break;
                case nameof(DcMax):
                    DcMax = _firstChannel.DcMax;
                    break;
                case nameof(DcMin):
                    DcMin = _firstChannel.DcMin;
                    break;
                case nameof(GlitchSuppressionEnabled):
                    GlitchSuppressionEnabled = _firstChannel.GlitchSuppressionEnabled;
                    break;
            }
        }

        /// <summary>
        /// The getter always reflects the first channel, and assignments are discarded, so setting
        /// this property here has no effect.
        /// </summary>
        public override bool EnableCustomSettings
        {
            get => _firstChannel.EnableCustomSettings;
            set { }
        }

        /// <summary>
        /// Custom settings on this channel are inert. Reset and set do nothing, and both queries
        /// return false.
        /// </summary>
        public override void ResetCustomSetting() { }

        public override bool GetCustomSettings()
        {
            return false;
        }

        public override bool HasCustomSettings()
        {
            return false;
        }

        public override void SetCustomSettings(bool value) { }
    }
}
