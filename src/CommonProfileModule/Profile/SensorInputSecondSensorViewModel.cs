/*
 * View model for a second sensor channel that cannot be edited and follows a first channel. When
 * the first channel reports a change to one of five selection properties, the new value is copied
 * onto this instance.
 */
namespace CommonProfileModule.Profile {
    using System;
    using System.ComponentModel;

    using CommonDeviceInterface.Profile;
    using CommonDeviceInterface.ComponentsDatabase;

    using CommonDeviceInterfaces.ComponentsDatabase;


    using CommonDAVFramework.Attributes;

    [I18N("CommonProfileModule")]
    public class SensorInputSecondSensorViewModel : SensorInputViewModel {

        /// <summary>
        /// Leaves the first channel unset and subscribes to nothing, so an instance built this way
        /// mirrors no other channel.
        /// </summary>
        public SensorInputSecondSensorViewModel() :
            base() {
        }

        /// <summary>
        /// firstChannel must not be null, because its PropertyChanged event is subscribed right
        /// away. That subscription keeps this instance reachable from the first channel.
        /// </summary>
        public SensorInputSecondSensorViewModel(int channelNumber, ChannelEnum measureChannel, Func<SensorComponent, bool> sensorFilter, SensorInputViewModel firstChannel, Func<SensorComponent, bool> checkLowerSensorLimitEnabled = null, Func<SensorComponent, bool> checkUpperSensorLimitEnabled = null) :
            base(channelNumber, measureChannel, sensorFilter, checkLowerSensorLimitEnabled, checkUpperSensorLimitEnabled) {
            this.IsEditable = false;
            this._firstChannel = firstChannel;
            this._firstChannel.PropertyChanged += new PropertyChangedEventHandler(firstChannel_PropertyChanged);
        }

        /// <summary>
        /// Property names are matched as string literals, so renaming one of them in
        /// SensorInputViewModel stops that copy without error. Values the first channel already
        /// held before construction are not copied here.
        /// </summary>
        private void firstChannel_PropertyChanged(object sender, PropertyChangedEventArgs e) {
            if (e.PropertyName == "SelectedSensor") {
                this.SelectedSensor = this._firstChannel.SelectedSensor;
            }
            if (e.PropertyName == "SelectedConverter") {
                this.SelectedConverter = this._firstChannel.SelectedConverter;
            }
            if (e.PropertyName == "SelectedExProtection") {
                this.SelectedExProtection = this._firstChannel.SelectedExProtection;
            }
            if (e.PropertyName == "ConnectionType") {
                this.ConnectionType = this._firstChannel.ConnectionType;
            }
            if (e.PropertyName == "SensorSupplyBoost") {
                this.SensorSupplyBoost = this._firstChannel.SensorSupplyBoost;
            }
        }

        private SensorInputViewModel _firstChannel;
    }
}
