/*
 * Mirrors a first sensor channel onto a read-only second sensor channel. The constructor turns off
 * Ch-OK latching and editing, copies the first channel's range values and glitch suppression, and
 * subscribes to its PropertyChanged event so later changes are copied as they happen. Range
 * decisions depend on the first channel's custom-settings flag, while the custom-settings
 * accessors use this channel's own flag.
 */
using CommonDAVFramework.Attributes;
using CommonDAVFramework.Helper;
using CommonDeviceInterface.Profile;
using CommonDeviceInterfaces.ComponentsDatabase;
using DixonProfileModule.Interfaces;
using DixonProfileModule.ProfileDixon;
using System;
using System.ComponentModel;

namespace ElroNor.Profile
{
    /// <summary>
    /// Second-channel counterpart of Dixon6SensorInputViewModel whose settings follow the first
    /// channel rather than user input.
    /// </summary>
    [I18N("ElroNor")]
    public class Dixon6SensorInputSecondSensorViewModel : Dixon6SensorInputViewModel
    {
        /// <summary>
        /// First channel this instance follows; read by the change handler, WriteAcDcValues and
        /// every ValidXRange getter.
        /// </summary>
        private readonly Dixon6SensorInputViewModel _firstChannel;

        /// <summary>
        /// firstChannel must be a Dixon6SensorInputViewModel: otherwise the as-cast yields null and
        /// the subscription below throws a NullReferenceException.
        /// </summary>
        public Dixon6SensorInputSecondSensorViewModel(int channelNumber, ChannelEnum measureChannel, IBypassAffectsCokViewModel bypassAffectsCokViewModel, Func<SensorComponent, bool> sensorFilter, SensorInputViewModel firstChannel, Func<SensorComponent, bool> checkLowerSensorLimitEnabled = null, Func<SensorComponent, bool> checkUpperSensorLimitEnabled = null)
            : base(channelNumber, measureChannel, bypassAffectsCokViewModel, sensorFilter, checkLowerSensorLimitEnabled, checkUpperSensorLimitEnabled)
        {
            // Ch-OK latching not available for the second sensor
            ChannelOkLatchingEnabledActive = false;
            // Do not allow any input
            IsEditable = false;

            // Trigger first sensor validation for update AC max/min and DC max/min ranges
            _firstChannel = firstChannel as Dixon6SensorInputViewModel;
            _firstChannel.PropertyChanged += FirstChannel_PropertyChanged;
            // And initialize there values
            AcDcMin = _firstChannel.AcDcMin;
            AcDcMax = _firstChannel.AcDcMax;
            AcDcHysteresis = _firstChannel.AcDcHysteresis;
            AcMin = _firstChannel.AcMin;
            AcMax = _firstChannel.AcMax;
            DcMin = _firstChannel.DcMin;
            DcMax = _firstChannel.DcMax;
            GlitchSuppressionEnabled = _firstChannel.GlitchSuppressionEnabled;
        }

        /// <summary>
        /// Names are matched with nameof on this class; both channels share these
        /// Dixon6SensorInputViewModel members, so each name also identifies the first channel's
        /// property that is read. Unlisted names are ignored.
        /// </summary>
        private void FirstChannel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                // Upload changed properties from first channel to second channel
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
                // Copied even though latching is marked inactive for this channel.
                case nameof(ChannelOkLatchingEnabled):
                    ChannelOkLatchingEnabled = _firstChannel.ChannelOkLatchingEnabled;
                    break;
                // OverwriteSensitivityVisible itself is not copied; its change only makes this
                // channel re-announce CustomSettingVisible so bindings re-read it.
                case nameof(OverwriteSensitivityVisible):
                    RaisePropertyChanged(nameof(CustomSettingVisible));
                    break;
            }

        }

        /// <summary>
        /// Leaves the caller's values untouched unless the first channel has custom settings
        /// enabled and acDcOptRangeEnable is set; for example, with custom settings off, a min of 0
        /// passed in stays 0 instead of becoming AcDcMin.
        /// </summary>
        protected override void WriteAcDcValues(ref float inputRangeMin, ref float inputRangeMax, ref float inputRangeHysteresis)
        {
            if (_firstChannel.EnableCustomSettings && acDcOptRangeEnable)
            {
                inputRangeMin = AcDcMin;
                inputRangeMax = AcDcMax;
                inputRangeHysteresis = AcDcHysteresis;
            }
        }

        /// <summary>
        /// Each bound uses this channel's custom value only when the first channel's
        /// EnableCustomSettings and the matching optional-range flag are both true; e.g. with
        /// dcOptRangeEnable false, ValidDCRangeMin returns _validDCRangeMin even if DcMin is set.
        /// </summary>
        public override double ValidDCRangeMin => _firstChannel.EnableCustomSettings && dcOptRangeEnable ? DcMin : _validDCRangeMin;
        public override double ValidDCRangeMax => _firstChannel.EnableCustomSettings && dcOptRangeEnable ? DcMax : _validDCRangeMax;
        public override double ValidACRangeMin => _firstChannel.EnableCustomSettings && acOptRangeEnable ? AcMin : _validACRangeMin;
        public override double ValidACRangeMax => _firstChannel.EnableCustomSettings && acOptRangeEnable ? AcMax : _validACRangeMax;

        public override void ResetCustomSetting()
        {
            PropertyHelper.ForcePropertyChange(x => OverwriteSensitivity = x, DefaultSensitivity);
        }

        /// <summary>
        /// Reports this channel's own EnableCustomSettings, not the first channel's flag that gates
        /// the ranges.
        /// </summary>
        public override bool GetCustomSettings()
        {
            return EnableCustomSettings;
        }

        /// <summary>
        /// Custom settings count as present whenever the overwrite-sensitivity control is visible.
        /// </summary>
        public override bool HasCustomSettings()
        {
            return OverwriteSensitivityVisible;
        }

        /// <summary>
        /// Does nothing when the flag already matches; otherwise stores it and raises notifications
        /// for the optional-parameter flag and every range, glitch and sensitivity property so
        /// bound views refresh.
        /// </summary>
        public override void SetCustomSettings(bool value)
        {
            if (EnableCustomSettings != value)
            {
                EnableCustomSettings = value;
                RaisePropertyChanged("OptionalParameterEnabled");
                RaisePropertyChanged("AcMax");
                RaisePropertyChanged("AcMin");
                RaisePropertyChanged("DcMax");
                RaisePropertyChanged("DcMin");
                RaisePropertyChanged("AcDcMax");
                RaisePropertyChanged("AcDcMin");
                RaisePropertyChanged("AcDcHysteresis");
                RaisePropertyChanged("GlitchSuppressionEnabled");
                RaisePropertyChanged("OverwriteSensitivity");
            }
        }
    }
}
