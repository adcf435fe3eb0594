using System;

namespace DixonProfileModule.ProfileDixon.Speed
{
    using CommonDAVFramework.Helper;

    using CommonDeviceInterface.ComponentsDatabase;
    using global::DixonProfileModule.ProfileDixon.Speed.Functions;

    using WendyProfileModule.Interfaces;

    /// <summary>
    ///     Implements a gap voltage digital out data object.
    /// </summary>
    public class GapVoltageSpeedDigitalOutDataObject : SpeedDigitalOutDataObject
    {
        /// <summary>
        ///     The feeders' sensor inputs 1 and 2.
        /// </summary>
        private readonly SensorInputViewModel feederSensorInput1, feederSensorInput2;

        /// <summary>
        ///     Initializes a new instance of the <see cref="GapVoltageSpeedDigitalOutDataObject" /> class.
        /// </summary>
        /// <param name="transferID">
        ///     The transfer id.
        /// </param>
        /// <param name="number">
        ///     The number.
        /// </param>
        /// <param name="feeder">
        ///     The feeder.
        /// </param>
        /// <param name="isRedundantProfile">
        ///     Indicates whether the current profile is redundant.
        /// </param>
        /// <param name="sensorInput1">The sensor input of the first feeder. May only provide an eddy current sensor.</param>
        /// <param name="sensorInput2">The sensor input of the second feeder. May only provide an eddy current sensor.</param>
        public GapVoltageSpeedDigitalOutDataObject(byte transferID, byte number, IScalarMeasurement[] feeder, bool isRedundantProfile, SensorInputViewModel sensorInput1, SensorInputViewModel sensorInput2)
            : base(transferID, number, feeder, isRedundantProfile)
        {
            // Both sensor inputs are kept only if both are given; otherwise both stay null and the
            // eddy-current check is skipped for both channels.
            if (sensorInput1 != null && sensorInput2 != null)
            {
                this.feederSensorInput1 = sensorInput1;
                this.feederSensorInput2 = sensorInput2;
            }
        }

        /// <summary>
        ///     Checks the selected data source.
        /// </summary>
        /// <returns>
        ///     If the data source meets the needs, null. Else an appropriate check result.
        /// </returns>
        protected override CheckResult CheckSelectedDataSource()
        {
            // The base check runs first, and its result is returned unless the gap-voltage rule
            // below replaces it.
            var result = base.CheckSelectedDataSource();

            // With no function or the off function, the output is unused, so even a base check
            // result is dropped.
            if (this.SelectedFunction == null || this.SelectedFunction is FunctionOff)
            {
                return null;
            }

            if (this.SelectedDataSource != null && this.SelectedDataSource.Item2.Name == "GapVoltage")
            {
                // Gap voltage is allowed only when the sensor on the measured channel is an
                // eddy-current sensor; a channel with no sensor input given is not checked.
                if (this.SelectedDataSource.Item1.MeasureChannel == CommonDeviceInterface.Profile.ChannelEnum.Channel1 && this.feederSensorInput1 != null && !(this.feederSensorInput1.SelectedSensor is AbstractEddyCurrentSensor)
                    || this.SelectedDataSource.Item1.MeasureChannel == CommonDeviceInterface.Profile.ChannelEnum.Channel2 && this.feederSensorInput2 != null && !(this.feederSensorInput2.SelectedSensor is AbstractEddyCurrentSensor))
                {
                    // A new result replaces any base result, so only the gap-voltage message is
                    // reported.
                    result = new CheckResult();
                    result.Message = PropertyHelper.GetLocalizedString("lblGapVoltageEddyCurrentOnly", DixonProfileModule.ModuleKey);
                    result.PropertyInfos.Add(PropertyHelper.GetProperty(() => this.SelectedDataSource));
                }
            }

            return result;
        }

        /// <summary>
        ///     Resets all members to appropriate values.
        /// </summary>
        /// <param name="newValue">
        ///     The new data source. May not be null.
        /// </param>
        /// <param name="oldValue">
        ///     The old data source. May be null.
        /// </param>
        protected override void UpdateLimitsToValid(Tuple<IScalarMeasurement, AbstractScalarSource> newValue, Tuple<IScalarMeasurement, AbstractScalarSource> oldValue)
        {
            // Limits are reset only when the source switches into or out of gap voltage; a first
            // selection, with no old value, keeps the current limits.
            if (oldValue != null && newValue != null)
            {
                var oldGapVoltage = oldValue.Item2.Name == "GapVoltage";
                var newGapVoltage = newValue.Item2.Name == "GapVoltage";

                if (oldGapVoltage && !newGapVoltage)
                {
                    // Leaving gap voltage restores the general defaults: limit A 0, limit B the
                    // default, hysteresis 1.
                    this.LimitANum.Value = "0";
                    this.LimitBNum.Value = LIMIT_B_DEFAULT;
                    this.HysteresisNum.Value = "1";
                }
                else if (!oldGapVoltage && newGapVoltage)
                {
                    // Entering gap voltage sets defaults inside the -30 to 0 range: limit A -20,
                    // limit B -1.8, hysteresis 0.5.
                    this.LimitANum.Value = "-20";
                    this.LimitBNum.Value = "-1.8";
                    this.HysteresisNum.Value = "0.5";
                }
            }
        }

        /// <summary>
        /// Gap voltage is negative, so its range is fixed at -30 to 0 and does not come from the
        /// base class.
        /// </summary>
        protected override double GetMinRange(Tuple<IScalarMeasurement, AbstractScalarSource> t)
        {
            if (t != null && t.Item2.Name.Equals("GapVoltage"))
            {
                return -30.0;
            }

            return base.GetMinRange(t);
        }

        protected override double GetMaxRange(Tuple<IScalarMeasurement, AbstractScalarSource> t)
        {
            if (t != null && t.Item2.Name.Equals("GapVoltage"))
            {
                return 0.0;
            }

            return base.GetMaxRange(t);
        }
    }
}
