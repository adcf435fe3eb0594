using System;
using System.ComponentModel;
using CommonDAVFramework;
using CommonDAVFramework.Attributes;
using CommonDeviceInterface.Profile;
using CommonDeviceInterfaces.ComponentsDatabase;
using CommonServiceLocator;
using DixonBaseInterface.Interfaces;
using DixonProfileModule.Interfaces;
using log4net;
using Prism.Events;
using WendyBaseInterface.WendyProfile;


namespace DixonProfileModule.ProfileDixon
{
    /// <summary>
    /// Mirror of the first channel: its sensor settings follow the first channel and cannot be
    /// edited here.
    /// </summary>
    [I18N("TorvoZo")]
    public class SensorInputSecondSensorViewModel : SensorInputViewModel
    {
        private readonly SensorInputViewModel _firstChannel;

        /// <summary>
        /// Initializes a new instance of the <see cref="SensorInputSecondSensorViewModel"/> class.
        /// </summary>
        /// <param name="channelNumber">The channel number.</param>
        /// <param name="measureChannel"></param>
        /// <param name="bypassAffectsCokViewModel">The bypass affects cok view model.</param>
        /// <param name="sensorFilter">The sensor filter.</param>
        /// <param name="firstChannel">The first channel.</param>
        /// <param name="checkLowerSensorLimitEnabled"></param>
        /// <param name="checkUpperSensorLimitEnabled"></param>
        public SensorInputSecondSensorViewModel(int channelNumber,
            ChannelEnum measureChannel,
            IBypassAffectsCokViewModel bypassAffectsCokViewModel,
            Func<SensorComponent, bool> sensorFilter,
            SensorInputViewModel firstChannel,
            Func<SensorComponent, bool> checkLowerSensorLimitEnabled = null,
            Func<SensorComponent, bool> checkUpperSensorLimitEnabled = null)
            : base(channelNumber, measureChannel, bypassAffectsCokViewModel, sensorFilter, checkLowerSensorLimitEnabled, checkUpperSensorLimitEnabled)
        {
            // Read-only in the UI because every mirrored setting is overwritten from the first
            // channel.
            IsEditable = false;

            _firstChannel = firstChannel;
            // The handler is never removed, so the first channel holds a reference to this view
            // model for as long as it lives.
            _firstChannel.PropertyChanged += FirstChannel_PropertyChanged;
        }

        /// <summary>
        /// Only these properties are copied; any other property of the first channel is not
        /// mirrored.
        /// </summary>
        private void FirstChannel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                // nameof resolves against this class's inherited members, which match the first
                // channel's property names since both derive from SensorInputViewModel.
                case nameof(SelectedSensor):
                    // Copies happen only on change notifications; values set on the first channel
                    // before this instance subscribed are not copied here.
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
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="SensorInputSecondSensorViewModel"/> uses custom settings.
        /// </summary>
        /// <value><c>true</c> if enable custom settings; otherwise, <c>false</c>.</value>
        public override bool EnableCustomSettings
        {
            get
            {
                // Always reports the first channel's setting, so the setter below has nothing to
                // store.
                return _firstChannel.EnableCustomSettings;
            }
            set
            {
                //nothing to do (done by _firstChannel)
            }
        }

        /// <summary>
        /// Resets the custom setting.
        /// </summary>
        public override void ResetCustomSetting()
        {
        }

        /// <summary>
        /// whether limits are custom or default
        /// </summary>
        public override bool GetCustomSettings()
        {
            // This channel never reports its own custom limits; the first channel carries them.
            return false;
        }

        /// <summary>
        /// Determines whether the current configuration has custom settings. (used for profile config dialog)
        /// </summary>
        /// <returns></returns>
        public override bool HasCustomSettings()
        {
            return false;
        }

        /// <summary>
        /// Sets the custom settings. 
        /// </summary>
        /// <param name="value">if set to <c>true</c> [value].</param>
        public override void SetCustomSettings(bool value)
        {
        }
    }
}
