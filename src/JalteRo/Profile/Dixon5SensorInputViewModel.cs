/*
 * Maps one sensor input channel of a device profile between view-model properties and two
 * container blocks: a per-channel key/value block and a sensor filter block. WriteToContainer
 * works out supply mode, supply value, input window, hysteresis, units, check method and filter
 * settings from the selected sensor's runtime type and from its converter or load resistor. It
 * then stores them through SetSensor. ReadFromContainer restores the selected components and
 * options by ID and key, recomputes the same expected values, and passes them to CheckSensor.
 * CheckSensor throws a ProfileConstandException at the first field that differs; afterwards the
 * change detector's baseline is reset. Glitch suppression switches the written filter to the extra
 * mode with a fixed coefficient, and a change detector combines this input's edits with those of
 * the bypass view model.
 */
using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Reflection;

using DravaRia.AtgCommunication;
using PelraVia.GeneratedCode;

using CommonDAVFramework.Helper;
using CommonDAVFramework.Attributes;

using CommonDeviceInterface.ComponentsDatabase;
using CommonDeviceInterface.Profile;
using CommonDeviceInterfaces.ComponentsDatabase;

using DixonProfileModule.ProfileDixon;

using log4net;
using WendyBaseInterface.WendyProfile;
using DixonProfileModule.Interfaces;
using WendyProfileModule;
using WendyProfileModule.Common;

namespace JalteRo.Profile
{
    /// <summary>
    /// Helper class for the input.
    /// </summary>
    [I18N("JalteRo")]
    public class Dixon5SensorInputViewModel : SensorInputViewModel
    {
        /// <summary>
        /// Logger used only by CheckSensor, for entry and exit traces at debug level.
        /// </summary>
        private static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        /// <summary>
        /// Filter parameter written together with the extra filter mode when glitch suppression is
        /// on. ReadFromContainer expects exactly this value back in the block, because CheckSensor
        /// compares floats with !=.
        /// </summary>
        protected const float EXTRA_SENSOR_DC_FILTER_COEFFICIENT = 0.875f;

        #region Glitch suppression
        /// <summary>
        /// Backing field for GlitchSuppressionEnabled. It decides the filter mode that
        /// WriteToContainer writes, and ReadFromContainer sets it again from the block's stored
        /// filter mode.
        /// </summary>
        private bool _glitchSuppressionEnabled;
        /// <summary>
        /// Starts as true and is only changed through the GlitchSuppressionAvailable setter.
        /// </summary>
        private bool _glitchSuppressionAvailable = true;
        #endregion

        #region ChangeDetector
        /// <summary>
        /// Created in InitChangeDetector. SetOriginals and InnerHasChanges dereference it, so they
        /// need that method to have run first.
        /// </summary>
        private ChangeDetector<Dixon5SensorInputViewModel> _changeDetector;
        #endregion


        /// <summary>
        /// Ctor.
        /// </summary>
        /// <param name="channelNumber"></param>
        /// <param name="measureChannel"></param>
        /// <param name="bypassAffectsCokVm"></param>
        /// <param name="sensorFilter"></param>
        public Dixon5SensorInputViewModel(int channelNumber, ChannelEnum measureChannel, IBypassAffectsCokViewModel bypassAffectsCokVm, Func<SensorComponent, bool> sensorFilter, Func<SensorComponent, bool> checkLowerSensorLimitEnabled = null, Func<SensorComponent, bool> checkUpperSensorLimitEnabled = null)
            : base(channelNumber, measureChannel, bypassAffectsCokVm, sensorFilter, checkLowerSensorLimitEnabled, checkUpperSensorLimitEnabled)
        {
        }

        /// <summary>
        /// Writes the sensor input settings to the datacontainer. 
        /// </summary>
        /// <param name="container"></param>
        public override void WriteToContainer(AtgContainer container)
        {
            // The bypass settings are written first, whether or not a sensor is selected.
            BypassAffectsCokViewModel.WriteToContainer(container);

            // The sensor block is filled later by SetSensor and by the type branches that assign
            // sensor.Type directly.
            var sensor = container.GetBlock<SensorACFilter>(_ba_Sensor);
            var bi = container.GetBlock<BasisInfo>(_ba_BasisInfo);
            // Per-channel keys are built by appending the channel number, so channel 2 gives
            // PointId2. ReadFromContainer must use the same key strings to find these values.
            bi.SetValue(@"PointId" + ChannelNumber.ToString(), PointId);

            // Without a selected sensor, the only part of the sensor block touched is the barrier
            // resistor further down, and no sensor, converter or load resistor keys are written.
            if (SelectedSensor != null)
            {
                // These defaults stay in effect for a sensor type that no branch below matches.
                // Such a sensor is written with a zero supply, a 0..0 window and WINDOW_INSIDE
                // checking, before the custom and limit overrides apply.
                SensorSupplySelect supSel = 0;
                float supVal = 0;
                float min = 0;
                float max = 0;
                float hys = 0;
                SensorUnits units = 0;
                CheckMethod chkMode = CheckMethod.WINDOW_INSIDE;

                // The custom-setting values are stored even when EnableCustomSettings is false.
                // They only change the written window further down, when custom settings and
                // acDcOptRangeEnable are both on.
                bi.SetValue(string.Format(@"SensorInput{0}.CustSetting", ChannelNumber), EnableCustomSettings);
                bi.SetValue(string.Format(@"SensorInput{0}.AC.Min", ChannelNumber), Convert.ToSingle(AcMin));
                bi.SetValue(string.Format(@"SensorInput{0}.AC.Max", ChannelNumber), Convert.ToSingle(AcMax));
                bi.SetValue(string.Format(@"SensorInput{0}.DC.Min", ChannelNumber), Convert.ToSingle(DcMin));
                bi.SetValue(string.Format(@"SensorInput{0}.DC.Max", ChannelNumber), Convert.ToSingle(DcMax));
                bi.SetValue(string.Format(@"SensorInput{0}.ACDC.Min", ChannelNumber), Convert.ToSingle(AcDcMin));
                bi.SetValue(string.Format(@"SensorInput{0}.ACDC.Max", ChannelNumber), Convert.ToSingle(AcDcMax));
                bi.SetValue(string.Format(@"SensorInput{0}.ACDC.Hysteresis", ChannelNumber), Convert.ToSingle(AcDcHysteresis));

                // Name and ID are stored as separate keys. The read path resolves the sensor by ID
                // from the container's used components, which AddUsedComponent fills here.
                bi.SetValue(@"Sensor" + ChannelNumber.ToString(), SelectedSensor.Name);
                bi.SetValue(@"SensorID" + ChannelNumber.ToString(), SelectedSensor.ID.ToString());
                AddUsedComponent(container, SelectedSensor);
                
                // The branches below are separate ifs, not else-ifs, so when a sensor matches more
                // than one, the last matching branch decides the written values. This first branch
                // matches by class or by the interface.
                if (SelectedSensor is EddyCurrentSensor || (SelectedSensor as IEZEddyCurrentSensor) != null)
                {
                    // Without a converter this branch writes nothing, and the defaults above stay.
                    if (SelectedConverter != null)
                    {
                        bi.SetValue(@"Converter" + ChannelNumber.ToString(), SelectedConverter.Name);
                        bi.SetValue(@"ConverterID" + ChannelNumber.ToString(), SelectedConverter.ID.ToString());
                        AddUsedComponent(container, SelectedConverter);
                        bi.SetValue(@"SensorSupplyBoost" + ChannelNumber.ToString(), SensorSupplyBoost);
                        sensor.Type = SensorType.EDDYCURRENT;
                        supSel = SensorSupplySelect.VOLTAGE;
                        // Boost replaces the converter's supply with a fixed -26. The window
                        // widens the converter's limits by 0.5 on each side: limits -18 and -2
                        // give min -18.5 and max -1.5, with 0.5 hysteresis.
                        supVal = SensorSupplyBoost? -26 :SelectedConverter.SupplyVoltage;
                        min = SelectedConverter.LowerVoltageLimit - 0.5f;
                        max = SelectedConverter.UpperVoltageLimit + 0.5f;
                        hys = 0.5f;
                        units = SensorUnits.MV_PER_UM;
                    }
                }
                // SelectedSensorIsCE134 is a separate test from the class checks, so it can
                // coincide with a class match. The piezo branch below excludes it explicitly.
                if(SelectedSensorIsCE134)
                {
                    if (SelectedConverter != null)
                    {
                        bi.SetValue(@"Converter" + ChannelNumber.ToString(), SelectedConverter.Name);
                        bi.SetValue(@"ConverterID" + ChannelNumber.ToString(), SelectedConverter.ID.ToString());
                        AddUsedComponent(container, SelectedConverter);
                        // Here the supply select is DISABLED, yet the converter's supply voltage
                        // is still passed as the value. CheckSensor compares both fields on read.
                        sensor.Type = SensorType.ICP_INT_SUPPLY;
                        supSel = SensorSupplySelect.DISABLED;
                        supVal = SelectedConverter.SupplyVoltage;
                        min = SelectedConverter.LowerVoltageLimit - 0.5f;
                        max = SelectedConverter.UpperVoltageLimit + 0.5f;
                        hys = 0.5f;
                        units = SensorUnits.MV_PER_M_PER_S2;
                    }
                }
                // Unlike the two branches above, only the converter name is written here, with no
                // ID and no AddUsedComponent. On read, these sensors resolve the converter from
                // the component database, using the name and the ID key, which falls back to
                // Guid.Empty when absent.
                if (SelectedSensor is InductiveSensor && SelectedConverter != null)
                {
                    bi.SetValue(@"Converter" + ChannelNumber.ToString(), SelectedConverter.Name);
                    sensor.Type = SensorType.HALL;
                    supSel = SensorSupplySelect.VOLTAGE;
                    supVal = SelectedConverter.SupplyVoltage;
                    min = SelectedConverter.LowerVoltageLimit - 0.5f;
                    max = SelectedConverter.UpperVoltageLimit + 0.5f;
                    hys = 0.5f;
                    units = SensorUnits.MV_PER_UM;
                }
                // Same values as the inductive branch: the HALL type with a converter-derived
                // window widened by 0.5 on each side.
                if (SelectedSensor is LVDTSensor && SelectedConverter != null)
                {
                    bi.SetValue(@"Converter" + ChannelNumber.ToString(), SelectedConverter.Name);
                    sensor.Type = SensorType.HALL;
                    supSel = SensorSupplySelect.VOLTAGE;
                    supVal = SelectedConverter.SupplyVoltage;
                    min = SelectedConverter.LowerVoltageLimit - 0.5f;
                    max = SelectedConverter.UpperVoltageLimit + 0.5f;
                    hys = 0.5f;
                    units = SensorUnits.MV_PER_UM;
                }
                // ConnectionType is cast to the enum here. Two-wire gives ICP and four-wire gives
                // ICP_INT_SUPPLY; any other value leaves sensor.Type as it was in the block. The
                // 1..21 window with 0.5 hysteresis is fixed for this sensor kind.
                if (SelectedSensor is PiezoElectricSensor && !SelectedSensorIsCE134)
                {
                    switch ((ConnectionTypeEnum)ConnectionType)
                    {
                        case ConnectionTypeEnum.TwoWire:
                            sensor.Type = SensorType.ICP;
                            break;
                        case ConnectionTypeEnum.FourWire:
                            sensor.Type = SensorType.ICP_INT_SUPPLY;
                            break;
                        default:
                            break;
                    }

                    var comp = ((PiezoElectricSensor)SelectedSensor);
                    supSel = SensorSupplySelect.CURRENT;
                    // In current mode the supply value is the sensor's own CurrentSupply.
                    supVal = comp.CurrentSupply;
                    min = 1;
                    max = 21;
                    hys = 0.5f;
                    units = SensorUnits.MV_PER_M_PER_S2;
                }
                if (SelectedSensor is VoltageDrivenPiezoElectricSensor )
                {
                    // Fixed -24 supply with a -18.5..-1.5 window, typed EDDYCURRENT like the
                    // converter-based eddy current branch.
                    sensor.Type = SensorType.EDDYCURRENT;
                    var comp = ((VoltageDrivenPiezoElectricSensor)SelectedSensor);
                    supSel = SensorSupplySelect.VOLTAGE;
                    supVal = -24;
                    min = -18.5f;
                    max = -1.5f; 
                    hys = 0.5f;
                    units = SensorUnits.MV_PER_M_PER_S2;
                }
                // The load resistor decides both window and check. With a resistor whose
                // IsLoadResistorOn is true, the window is the sensor's DC EU limits, checked
                // inside. Otherwise a wide -25..25 window is written with checking OFF.
                if (SelectedSensor is HallSensor)
                {
                    sensor.Type = SensorType.HALL;
                    var comp = ((HallSensor)SelectedSensor);
                    var isLoadResistorOn = false;
                    if (SelectedLoadResistor != null)
                    {
                        // Name, ID and the used-component entry are written only when a load
                        // resistor is selected. The read path restores the resistor only when this
                        // name key exists.
                        bi.SetValue(@"LoadResistor" + ChannelNumber.ToString(), SelectedLoadResistor.Name);
                        bi.SetValue(@"LoadResistorID" + ChannelNumber.ToString(), SelectedLoadResistor.ID.ToString());
                        AddUsedComponent(container, SelectedLoadResistor);
                        isLoadResistorOn = SelectedLoadResistor.IsLoadResistorOn;
                    }

                    supSel = SensorSupplySelect.VOLTAGE;
                    supVal = comp.VoltageSupply;
                    min = isLoadResistorOn ? comp.DCEuMin : -25;
                    max = isLoadResistorOn ? comp.DCEuMax : 25;
                    hys = 0.5f;
                    units = SensorUnits.NO_UNIT;
                    chkMode = isLoadResistorOn ? CheckMethod.WINDOW_INSIDE : CheckMethod.OFF;
                }
                // The supply current comes from the mounting direction, mounting angle and current
                // offset, and is raised to at least 0.1. For example, a computed 0.05 becomes 0.1
                // and sets isMinAt0, so a four-wire connection is then typed SEISMIC rather than
                // SEISMIC_INT_SUPPLY.
                if (SelectedSensor is SeismicSensor)
                {
                    var comp = ((SeismicSensor)SelectedSensor);

                    supVal = CalculateLiftingCurrent(comp.PreferredMountingDirection, MountingAngle, comp.CurrentOffset);
                    // The flag is taken before the value is raised, so an exact 0.1 also counts as
                    // at the minimum.
                    var isMinAt0 = (supVal <= 0.1f);
                    if (isMinAt0)
                        supVal = 0.1f;
                    // Connection type and mounting angle are stored as keys because
                    // ReadFromContainer needs them to recompute the same lifting current and
                    // connection.
                    bi.SetValue(@"SensorConnectionType" + ChannelNumber.ToString(), (int)ConnectionType);
                    switch ((ConnectionTypeEnum)ConnectionType)
                    {
                        case ConnectionTypeEnum.TwoWire:
                            sensor.Type = SensorType.SEISMIC;
                            break;
                        case ConnectionTypeEnum.FourWire:
                            sensor.Type = isMinAt0 ? SensorType.SEISMIC : SensorType.SEISMIC_INT_SUPPLY;
                            break;
                        default:
                            break;
                    }

                    supSel = SensorSupplySelect.CURRENT;
                    bi.SetValue(@"SensorMountingAngle" + ChannelNumber.ToString(), MountingAngle);
                    min = -5.5f;
                    max = 10.5f;
                    hys = 0.5f;
                    units = SensorUnits.MV_PER_MM_PER_S;
                }
                if (SelectedSensor is LowFreqSeismicSensor)
                {
                    // Fixed 15 supply with a symmetric -11..11 window and 0.5 hysteresis.
                    sensor.Type = SensorType.PLUS_MINUS_15V;
                    supSel = SensorSupplySelect.VOLTAGE;
                    supVal = 15;
                    min = -11;
                    max = 11;
                    hys = 0.5f;
                    units = SensorUnits.MV_PER_MM_PER_S;
                }
                if (SelectedSensor is IvpSensor)
                {
                    // Same supply and window as the low-frequency seismic branch; only the unit
                    // differs.
                    sensor.Type = SensorType.PLUS_MINUS_15V;
                    supSel = SensorSupplySelect.VOLTAGE;
                    supVal = 15;
                    min = -11;
                    max = 11;
                    hys = 0.5f;
                    units = SensorUnits.MV_PER_UM;
                }
                if (SelectedSensor is LowFreqElectrodynamicSensor)
                {
                    // Fixed -24 supply with a narrow -11.1..-0.9 window and a smaller 0.1
                    // hysteresis.
                    sensor.Type = SensorType.EDDYCURRENT;
                    supSel = SensorSupplySelect.VOLTAGE;
                    supVal = -24;
                    min = -11.1f;
                    max = -0.9f;
                    hys = 0.1f;
                    units = SensorUnits.MV_PER_MM_PER_S;
                }
                if (SelectedSensor is PiezoElectricICPSensor)
                {
                    var comp = ((PiezoElectricICPSensor)SelectedSensor);

                    // Same connection-type mapping and 1..21 window as the piezo branch, but the
                    // unit is mV per mbar.
                    switch ((ConnectionTypeEnum)ConnectionType)
                    {
                        case ConnectionTypeEnum.TwoWire:
                            sensor.Type = SensorType.ICP;
                            break;
                        case ConnectionTypeEnum.FourWire:
                            sensor.Type = SensorType.ICP_INT_SUPPLY;
                            break;
                        default:
                            break;
                    }
                    supSel = SensorSupplySelect.CURRENT;
                    supVal = comp.CurrentSupply;
                    min = 1;
                    max = 21;
                    hys = 0.5f;
                    units = SensorUnits.MV_PER_MBAR;
                }
                if (SelectedSensor is VoltageInputComponent)
                {
                    // The coarse range and supply type together pick sensor type, supply select
                    // and supply value. Combinations not listed, such as a negative supply voltage
                    // on the 0..30 range, leave type and supply at what was set before. The window
                    // comes straight from the component's min and max voltage.
                    var comp = (SelectedSensor as VoltageInputComponent);
                    var ranges = comp.CoarseVoltageRange;
                    switch (ranges)
                    {
                        case CoarseVoltageRangeEnum._0To30Volt:
                            switch (comp.SupplyType)
                            {
                                case SupplyType.Disabled_Supply:
                                    sensor.Type = SensorType.ICP_INT_SUPPLY;
                                    supSel = SensorSupplySelect.DISABLED;
                                    supVal = 0;
                                    break;
                                case SupplyType.Positve_Supply_Voltage:
                                    sensor.Type = SensorType.HALL;
                                    supSel = SensorSupplySelect.VOLTAGE;
                                    supVal = 24;
                                    break;
                                case SupplyType.Supply_Current:
                                    sensor.Type = SensorType.ICP_INT_SUPPLY;
                                    supSel = SensorSupplySelect.CURRENT;
                                    supVal = comp.SupplyCurrent;
                                    break;
                                default:
                                    break;
                            }
                            break;
                        case CoarseVoltageRangeEnum._minus15To15Volt:
                            switch (comp.SupplyType)
                            {
                                case SupplyType.Disabled_Supply:
                                    sensor.Type = SensorType.PLUS_MINUS_15V;
                                    supSel = SensorSupplySelect.DISABLED;
                                    supVal = 0;
                                    break;
                                case SupplyType.PlusMinus15_Supply_Voltage:
                                    sensor.Type = SensorType.PLUS_MINUS_15V;
                                    supSel = SensorSupplySelect.VOLTAGE;
                                    supVal = 15;
                                    break;
                                case SupplyType.Supply_Current:
                                    sensor.Type = SensorType.SEISMIC_INT_SUPPLY;
                                    supSel = SensorSupplySelect.CURRENT;
                                    supVal = comp.SupplyCurrent;
                                    break;
                                default:
                                    break;
                            }
                            break;
                        case CoarseVoltageRangeEnum._minus30To0Volt:
                            switch (comp.SupplyType)
                            {
                                case SupplyType.Disabled_Supply:
                                    sensor.Type = SensorType.EDDYCURRENT;
                                    supSel = SensorSupplySelect.DISABLED;
                                    supVal = 0;
                                    break;
                                case SupplyType.Negativ_Supply_Voltage:
                                    sensor.Type = SensorType.EDDYCURRENT;
                                    supSel = SensorSupplySelect.VOLTAGE;
                                    supVal = comp.SupplyVoltage;
                                    break;
                                default:
                                    break;
                            }
                            break;
                        default:
                            break;
                    }
                    min = comp.MinVoltage;
                    max = comp.MaxVoltage;
                    hys = 0.5f;
                    units = SensorUnits.NO_UNIT;
                }
                if (SelectedSensor is StaticPressureSensor)
                {
                    var comp = (SelectedSensor as StaticPressureSensor);
                    // Window from the component's min and max voltage with 0.1 hysteresis; unit mV
                    // per kPa.
                    sensor.Type = SensorType.HALL;
                    supSel = SensorSupplySelect.VOLTAGE;
                    supVal = comp.VoltageSupply;
                    min = comp.MinVoltage;
                    max = comp.MaxVoltage;
                    hys = 0.1f;
                    units = SensorUnits.MV_PER_KPA;
                }
                if (SelectedSensor is MagneticPickupSensor)
                {
                    // Magnetic pickup values come from the virtual helper, which also sets
                    // sensor.Type. Besides the Hall branch, this is the only branch that changes
                    // the check method.
                    var values = GetMPUValuesSensorACFilter(sensor);
                    supSel = values.Item1;
                    supVal = values.Item2;
                    min = values.Item3;
                    max = values.Item4;
                    hys = values.Item5;
                    units = values.Item6;
                    chkMode = values.Item7;
                }
                // Custom AC/DC values replace the window and hysteresis worked out above. Because
                // this runs after all type branches, they win over any sensor default.
                if (EnableCustomSettings && acDcOptRangeEnable)
                {
                    max = (float)AcDcMax;
                    min = (float)AcDcMin;
                    hys = (float)AcDcHysteresis;
                }

                // The limit delegates run last, so a disabled limit opens that side fully, even
                // over custom values. For example, a disabled lower limit makes min
                // float.MinValue.
                if (!_checkLowerSensorLimitEnabled(SelectedSensor))
                {
                    min = float.MinValue;
                }

                if (!_checkUpperSensorLimitEnabled(SelectedSensor))
                {
                    max = float.MaxValue;
                }

                // Without glitch suppression the filter parameter stays 0, which is what
                // CheckSensor expects back on read.
                var extraSensorDcFilterParameter = 0f;
                SensorFilterMode filterMode;
                if (GlitchSuppressionEnabled)
                {
                    filterMode = SensorFilterMode.EXTRA_FILTER_MODE;
                    extraSensorDcFilterParameter = EXTRA_SENSOR_DC_FILTER_COEFFICIENT;
                }
                else
                {
                    filterMode = SensorFilterMode.DEFAULT_MODE;
                }

                // All computed values go to the block in one call. ReadFromContainer repeats the
                // same computation and passes the same argument list to CheckSensor.
                SetSensor(sensor, supSel, supVal, min, max, hys, units, chkMode, filterMode, extraSensorDcFilterParameter);
            }

            // The barrier resistor is written whether or not a sensor is selected. Without ex
            // protection it is reset to 0.
            if (SelectedExProtection != null)
            {
                bi.SetValue(@"ExProtection" + ChannelNumber.ToString(), SelectedExProtection.Name);
                bi.SetValue(@"ExProtectionID" + ChannelNumber.ToString(), SelectedExProtection.ID.ToString());
                AddUsedComponent(container, SelectedExProtection);
                
                // The resistor value is narrowed with an Int16 cast to fit the block field.
                sensor.Exmode_Barrierresistorvalue = (Int16)SelectedExProtection.Resistor;
            }
            else
            {
                sensor.Exmode_Barrierresistorvalue = 0;
            }
        }

        /// <summary>
        /// Reads the sensor input settings from the datacontainer. 
        /// </summary>
        /// <param name="container"></param>
        public override void ReadFromContainer(AtgContainer container)
        {
            // Mirrors WriteToContainer: the bypass part first, then the same blocks and the same
            // per-channel keys.
            BypassAffectsCokViewModel.ReadFromContainer(container);
            var sensor = container.GetBlock<SensorACFilter>(_ba_Sensor);
            var bi = container.GetBlock<BasisInfo>(_ba_BasisInfo);
            // PointId is read with GetValue, the other keys with a fallback. Missing ID keys fall
            // back to the empty Guid's string, so Guid.Parse still gets a well-formed value.
            PointId = bi.GetValue<string>(@"PointId" + ChannelNumber.ToString());
            var sensorName = bi.GetValueOrFallback<string>(@"Sensor" + ChannelNumber.ToString());
            var sensorUid = Guid.Parse(bi.GetValueOrFallback<string>(@"SensorID" + ChannelNumber.ToString(), Guid.Empty.ToString()));
            // The sensor is resolved by ID from the container's used components, which
            // WriteToContainer registered through AddUsedComponent.
            SelectedSensor = GetUsedComponent<SensorComponent>(container, sensorUid);

            var exName = bi.GetValueOrFallback<string>(@"ExProtection" + ChannelNumber.ToString());
            var exUid = Guid.Parse(bi.GetValueOrFallback<string>(@"ExProtectionID" + ChannelNumber.ToString(), Guid.Empty.ToString()));
            SelectedExProtection = GetUsedComponent<ExProtectionComponent>(container, exUid);

            // Same defaults as on write. They become the expected values for sensor kinds that no
            // branch matches.
            SensorSupplySelect supSel = 0;
            float supVal = 0;
            float min = 0;
            float max = 0;
            float hys = 0;
            SensorUnits units = 0;
            CheckMethod chkMode = CheckMethod.WINDOW_INSIDE;

            // The boost flag must be restored before the supply value is computed from it: with
            // boost on, -26 is expected; otherwise the converter's supply voltage.
            if (SelectedSensor is EddyCurrentSensor || (SelectedSensor as IEZEddyCurrentSensor) !=null)
            {
                var convName = bi.GetValueOrFallback<string>(@"Converter" + ChannelNumber.ToString());
                var convUid = Guid.Parse(bi.GetValueOrFallback<string>(@"ConverterID" + ChannelNumber.ToString(), Guid.Empty.ToString()));

                SensorSupplyBoost = bi.GetValueOrFallback<bool>(@"SensorSupplyBoost" + ChannelNumber.ToString(), false);
                SelectedConverter = GetUsedComponent<AbstractConverterComponent>(container, convUid);

                supSel = SensorSupplySelect.VOLTAGE;
                supVal = SensorSupplyBoost ? -26 : SelectedConverter.SupplyVoltage;
                min = SelectedConverter.LowerVoltageLimit - 0.5f;
                max = SelectedConverter.UpperVoltageLimit + 0.5f;
                hys = 0.5f;
                units = SensorUnits.MV_PER_UM;
            }
            // Same converter lookup as the branch above. The expected supply select is DISABLED,
            // with the converter's voltage as the value.
            if (SelectedSensorIsCE134)
            {
                var convName = bi.GetValueOrFallback<string>(@"Converter" + ChannelNumber.ToString());
                var convUid = Guid.Parse(bi.GetValueOrFallback<string>(@"ConverterID" + ChannelNumber.ToString(), Guid.Empty.ToString()));

                SelectedConverter = GetUsedComponent<AbstractConverterComponent>(container, convUid);

                supSel = SensorSupplySelect.DISABLED;
                supVal = SelectedConverter.SupplyVoltage;
                min = SelectedConverter.LowerVoltageLimit - 0.5f;
                max = SelectedConverter.UpperVoltageLimit + 0.5f;
                hys = 0.5f;
                units = SensorUnits.MV_PER_M_PER_S2;
            }
            // Inductive and LVDT converters come from the component database by ID and name, not
            // from the container's used components. This matches the write path, which stores only
            // the name for them.
            if (SelectedSensor is InductiveSensor)
            {
                var convName = bi.GetValueOrFallback<string>(@"Converter" + ChannelNumber.ToString());
                var convUid = Guid.Parse(bi.GetValueOrFallback<string>(@"ConverterID" + ChannelNumber.ToString(), Guid.Empty.ToString()));

                SelectedConverter = _componentDatabase.GetComponent<ICONConverter>(convUid, convName);

                supSel = SensorSupplySelect.VOLTAGE;
                supVal = SelectedConverter.SupplyVoltage;
                min = SelectedConverter.LowerVoltageLimit - 0.5f;
                max = SelectedConverter.UpperVoltageLimit + 0.5f;
                hys = 0.5f;
                units = SensorUnits.MV_PER_UM;
            }
            if (SelectedSensor is LVDTSensor)
            {
                var convName = bi.GetValueOrFallback<string>(@"Converter" + ChannelNumber.ToString());
                var convUid = Guid.Parse(bi.GetValueOrFallback<string>(@"ConverterID" + ChannelNumber.ToString(), Guid.Empty.ToString()));

                SelectedConverter = _componentDatabase.GetComponent<ICONConverter>(convUid, convName);

                supSel = SensorSupplySelect.VOLTAGE;
                supVal = SelectedConverter.SupplyVoltage;
                min = SelectedConverter.LowerVoltageLimit - 0.5f;
                max = SelectedConverter.UpperVoltageLimit + 0.5f;
                hys = 0.5f;
                units = SensorUnits.MV_PER_UM;
            }
            // Here the block's sensor.Type is the source: ICP restores a two-wire connection and
            // ICP_INT_SUPPLY a four-wire one. Any other type throws ProfileConstandException
            // before any compare runs.
            if (SelectedSensor is PiezoElectricSensor && !SelectedSensorIsCE134)
            {
                var comp = ((PiezoElectricSensor)SelectedSensor);

                switch (sensor.Type)
                {
                    case SensorType.ICP:
                        ConnectionType = ConnectionTypeEnum.TwoWire;
                        break;
                    case SensorType.ICP_INT_SUPPLY:
                        ConnectionType = ConnectionTypeEnum.FourWire;
                        break;
                    default:
                        {
                            throw new ProfileConstandException("Sensor.Type");
                        }
                }

                supSel = SensorSupplySelect.CURRENT;
                supVal = comp.CurrentSupply;
                min = 1;
                max = 21; 
                hys = 0.5f;
                units = SensorUnits.MV_PER_M_PER_S2;
            }
            if (SelectedSensor is VoltageDrivenPiezoElectricSensor )
            {
                var comp = ((VoltageDrivenPiezoElectricSensor)SelectedSensor);
                supSel = SensorSupplySelect.VOLTAGE;
                supVal = -24;
                min = -18.5f;
                max = -1.5f; 
                hys = 0.5f;
                units = SensorUnits.MV_PER_M_PER_S2;
            }

            // Whether the LoadResistor name key exists decides if the resistor is restored,
            // mirroring the write path. Without the key, the -25..25 window with checking OFF is
            // expected.
            if (SelectedSensor is HallSensor)
            {
                var comp = ((HallSensor)SelectedSensor);
                var isLoadResistorOn = false;
                if (bi.PathExist(@"LoadResistor" + ChannelNumber.ToString()))
                {
                    var loadName = bi.GetValueOrFallback<string>(@"LoadResistor" + ChannelNumber.ToString());
                    var loadUid = Guid.Parse(bi.GetValueOrFallback<string>(@"LoadResistorID" + ChannelNumber.ToString(), Guid.Empty.ToString()));

                    SelectedLoadResistor = GetUsedComponent<LoadResistor>(container, loadUid);
                    isLoadResistorOn = SelectedLoadResistor.IsLoadResistorOn;
                }

                supSel = SensorSupplySelect.VOLTAGE;
                supVal = comp.VoltageSupply;
                min = isLoadResistorOn ? comp.DCEuMin : -25;
                max = isLoadResistorOn ? comp.DCEuMax : 25;
                hys = 0.5f;
                units = SensorUnits.NO_UNIT;
                chkMode = isLoadResistorOn ? CheckMethod.WINDOW_INSIDE : CheckMethod.OFF;

            }
            if (SelectedSensor is MagneticPickupSensor)
            {
                // GetMPUValuesSensorACFilter also sets sensor.Type to MAGNETIC on the read block
                // before the compare.
                var values = GetMPUValuesSensorACFilter(sensor);
                supSel = values.Item1;
                supVal = values.Item2;
                min = values.Item3;
                max = values.Item4;
                hys = values.Item5;
                units = values.Item6;
                chkMode = values.Item7;
            }
            // Connection type and mounting angle must be restored first, because the expected
            // lifting current is computed from the angle. The result is raised to 0.1 as on write.
            if (SelectedSensor is SeismicSensor)
            {
                var comp = ((SeismicSensor)SelectedSensor);

                ConnectionType = (ConnectionTypeEnum)bi.GetValue<Int32>(@"SensorConnectionType" + ChannelNumber.ToString());

                MountingAngle = bi.GetValue<Double>(@"SensorMountingAngle" + ChannelNumber.ToString());

                supVal = CalculateLiftingCurrent(comp.PreferredMountingDirection, MountingAngle, comp.CurrentOffset);
                if(supVal <= 0.1f)
                {
                    supVal = 0.1f;
                }
                supSel = SensorSupplySelect.CURRENT;
                min = -5.5f;
                max = 10.5f;
                hys = 0.5f;
                units = SensorUnits.MV_PER_MM_PER_S;
            }
            if (SelectedSensor is LowFreqSeismicSensor)
            {
                supSel = SensorSupplySelect.VOLTAGE;
                supVal = 15;
                min = -11;
                max = 11;
                hys = 0.5f;
                units = SensorUnits.MV_PER_MM_PER_S;
            }
            if (SelectedSensor is IvpSensor)
            {
                supSel = SensorSupplySelect.VOLTAGE;
                supVal = 15;
                min = -11;
                max = 11;
                hys = 0.5f;
                units = SensorUnits.MV_PER_UM;
            }
            if (SelectedSensor is LowFreqElectrodynamicSensor)
            {
                var comp = ((LowFreqElectrodynamicSensor)SelectedSensor);
                supSel = SensorSupplySelect.VOLTAGE;
                supVal = -24;
                min = -11.1f;
                max = -0.9f;
                hys = 0.1f;
                units = SensorUnits.MV_PER_MM_PER_S;
            }
            if (SelectedSensor is PiezoElectricICPSensor)
            {
                var comp = ((PiezoElectricICPSensor)SelectedSensor);

                // Same mapping from the stored sensor.Type as the piezo branch; other types throw.
                switch (sensor.Type)
                {
                    case SensorType.ICP:
                        ConnectionType = ConnectionTypeEnum.TwoWire;
                        break;
                    case SensorType.ICP_INT_SUPPLY:
                        ConnectionType = ConnectionTypeEnum.FourWire;
                        break;
                    default:
                        {
                            throw new ProfileConstandException("Sensor.Type");
                        }
                }

                supSel = SensorSupplySelect.CURRENT;
                supVal = comp.CurrentSupply;
                min = 1;
                max = 21;
                hys = 0.5f;
                units = SensorUnits.MV_PER_MBAR;
            }
            // Repeats the write-path mapping and also assigns sensor.Type on the read block, since
            // the type here follows entirely from the component's range and supply settings.
            if (SelectedSensor is VoltageInputComponent)
            {
                var comp = (SelectedSensor as VoltageInputComponent);
                var ranges = comp.CoarseVoltageRange;
                switch (ranges)
                {
                    case CoarseVoltageRangeEnum._0To30Volt:
                        switch (comp.SupplyType)
                        {
                            case SupplyType.Disabled_Supply:
                                sensor.Type = SensorType.ICP_INT_SUPPLY;
                                supSel = SensorSupplySelect.DISABLED;
                                supVal = 0;
                                break;
                            case SupplyType.Positve_Supply_Voltage:
                                sensor.Type = SensorType.HALL;
                                supSel = SensorSupplySelect.VOLTAGE;
                                supVal = 24;
                                break;
                            case SupplyType.Supply_Current:
                                sensor.Type = SensorType.ICP_INT_SUPPLY;
                                supSel = SensorSupplySelect.CURRENT;
                                supVal = comp.SupplyCurrent;
                                break;
                            default:
                                break;
                        }
                        break;
                    case CoarseVoltageRangeEnum._minus15To15Volt:
                        switch (comp.SupplyType)
                        {
                            case SupplyType.Disabled_Supply:
                                sensor.Type = SensorType.PLUS_MINUS_15V;
                                supSel = SensorSupplySelect.DISABLED;
                                supVal = 0;
                                break;
                            case SupplyType.PlusMinus15_Supply_Voltage:
                                sensor.Type = SensorType.PLUS_MINUS_15V;
                                supSel = SensorSupplySelect.VOLTAGE;
                                supVal = 15;
                                break;
                            case SupplyType.Supply_Current:
                                sensor.Type = SensorType.SEISMIC_INT_SUPPLY;
                                supSel = SensorSupplySelect.CURRENT;
                                supVal = comp.SupplyCurrent;
                                break;
                            default:
                                break;
                        }
                        break;
                    case CoarseVoltageRangeEnum._minus30To0Volt:
                        switch (comp.SupplyType)
                        {
                            case SupplyType.Disabled_Supply:
                                sensor.Type = SensorType.EDDYCURRENT;
                                supSel = SensorSupplySelect.DISABLED;
                                supVal = 0;
                                break;
                            case SupplyType.Negativ_Supply_Voltage:
                                sensor.Type = SensorType.EDDYCURRENT;
                                supSel = SensorSupplySelect.VOLTAGE;
                                supVal = comp.SupplyVoltage;
                                break;
                            default:
                                break;
                        }
                        break;
                    default:
                        break;
                }
                min = comp.MinVoltage;
                max = comp.MaxVoltage;
                hys = 0.5f;
                units = SensorUnits.NO_UNIT;
            }

            if (SelectedSensor is StaticPressureSensor)
            {
                var comp = (SelectedSensor as StaticPressureSensor);
                // Also assigns sensor.Type on the read block, as on write.
                sensor.Type = SensorType.HALL;
                supSel = SensorSupplySelect.VOLTAGE;
                supVal = comp.VoltageSupply;
                min = comp.MinVoltage;
                max = comp.MaxVoltage;
                hys = 0.1f;
                units = SensorUnits.MV_PER_KPA;
            }

            // The custom-setting values must be loaded before the override below, which uses
            // EnableCustomSettings and the AC/DC values. Each missing key falls back to false or
            // 0.
            EnableCustomSettings = bi.GetValueOrFallback<bool>(string.Format(@"SensorInput{0}.CustSetting", ChannelNumber), false);
            AcMin = Convert.ToSingle(bi.GetValueOrFallback<float>(string.Format(@"SensorInput{0}.AC.Min", ChannelNumber), 0));
            AcMax = Convert.ToSingle(bi.GetValueOrFallback<float>(string.Format(@"SensorInput{0}.AC.Max", ChannelNumber), 0));
            DcMin = Convert.ToSingle(bi.GetValueOrFallback<float>(string.Format(@"SensorInput{0}.DC.Min", ChannelNumber), 0));
            DcMax = Convert.ToSingle(bi.GetValueOrFallback<float>(string.Format(@"SensorInput{0}.DC.Max", ChannelNumber), 0));
            AcDcMin = bi.GetValueOrFallback<float>(string.Format(@"SensorInput{0}.ACDC.Min", ChannelNumber), 0);
            AcDcMax = bi.GetValueOrFallback<float>(string.Format(@"SensorInput{0}.ACDC.Max", ChannelNumber), 0);
            AcDcHysteresis = bi.GetValueOrFallback<float>(string.Format(@"SensorInput{0}.ACDC.Hysteresis", ChannelNumber), 0);
            // Glitch suppression is taken from the stored filter mode. So when the stored mode is
            // extra or default, the filter mode compare in CheckSensor passes, and only the filter
            // parameter can still differ.
            GlitchSuppressionEnabled = sensor.Filtermode == SensorFilterMode.EXTRA_FILTER_MODE;

            if (EnableCustomSettings && acDcOptRangeEnable)
            {
                max = (float)AcDcMax;
                min = (float)AcDcMin;
                hys = (float)AcDcHysteresis;
            }

            // Same order as on write, custom override first and then the limit delegates, so the
            // expected window equals what WriteToContainer produced.
            if (!_checkLowerSensorLimitEnabled(SelectedSensor))
            {
                min = float.MinValue;
            }

            if (!_checkUpperSensorLimitEnabled(SelectedSensor))
            {
                max = float.MaxValue;
            }

            var extraSensorDcFilterParameter = 0f;
            SensorFilterMode filterMode;
            if (GlitchSuppressionEnabled)
            {
                filterMode = SensorFilterMode.EXTRA_FILTER_MODE;
                extraSensorDcFilterParameter = EXTRA_SENSOR_DC_FILTER_COEFFICIENT;
            }
            else
            {
                filterMode = SensorFilterMode.DEFAULT_MODE;
            }

            // CheckSensor throws on the first field that differs from the recomputed values.
            // SetOriginals then records the loaded state as the change detector's baseline, so a
            // freshly loaded input reports no changes.
            CheckSensor(sensor, supSel, supVal, min, max, hys, units, chkMode, filterMode, extraSensorDcFilterParameter);
            SetOriginals();
        }


        /// <summary>
        /// Not supported for this device; use <see cref="GetMPUValuesSensorACFilter"/>.
        /// </summary>
        /// <param name="s"></param>
        protected override Tuple<SensorSupplySelect, float, float, float, float, SensorUnits, CheckMethod> GetMPUValuesSensor(Sensor s)
        {
            // Throws on every call. This class works on SensorACFilter blocks and uses
            // GetMPUValuesSensorACFilter instead.
            throw new NotSupportedException("GetMPUValuesSensor method was only supported until Dixon. Use the method GetMPUValuesSensorACFilter instead!");
        }

        /// <summary>
        /// Sets the block's type to MAGNETIC as a side effect. Returns, in order: supply select
        /// DISABLED, supply 0, window float.MinValue..float.MaxValue, hysteresis 0, no unit, and
        /// checking OFF. Both paths unpack Item1 to Item7 in this order, so overrides must keep it.
        /// </summary>
        protected virtual Tuple<SensorSupplySelect, float, float, float, float, SensorUnits, CheckMethod> GetMPUValuesSensorACFilter(SensorACFilter s)
        {
            s.Type = SensorType.MAGNETIC;
            return new Tuple<SensorSupplySelect, float, float, float, float, SensorUnits, CheckMethod>(SensorSupplySelect.DISABLED, 0, float.MinValue, float.MaxValue, 0, SensorUnits.NO_UNIT, CheckMethod.OFF);
        }

        /// <summary>
        /// Helper
        /// </summary>
        /// <param name="sensor"></param>
        protected void SetSensor(SensorACFilter sensor, SensorSupplySelect supplyMode, float supplyValue, float inputRangeMin, float inputRangeMax, float hysteresis, SensorUnits sensorUnit, CheckMethod checkMethod, SensorFilterMode filterMode, float filterParameter)
        {
            // Channel index 1 maps to Id 0 and index 2 to Id 1; other indexes leave Id as found.
            // CheckSensor checks the same mapping.
            switch (sensor.Index)
            {
                case 1:
                    sensor.Id = 0;
                    break;
                case 2:
                    sensor.Id = 1;
                    break;
            }

            sensor.Supply.Supplymode = supplyMode;
            sensor.Supply.Supplyvalue = supplyValue;
            // Both voltage ranges get the same window and hysteresis, but only the first uses the
            // chosen check method; the second is written with checking OFF.
            VoltageRangeHelper.SetVoltageRange(sensor.Voltagerange1, inputRangeMin, inputRangeMax, hysteresis, checkMethod);
            VoltageRangeHelper.SetVoltageRange(sensor.Voltagerange2, inputRangeMin, inputRangeMax, hysteresis, CheckMethod.OFF);
            sensor.Sensorunitselect = sensorUnit;
            sensor.Filtermode = filterMode;
            sensor.Filterparameter = filterParameter;
        }

        /// <summary>
        /// Helper
        /// </summary>
        /// <param name="sensor"></param>
        protected void CheckSensor(SensorACFilter sensor, SensorSupplySelect supplyMode, float supplyValue, float inputRangeMin, float inputRangeMax, float hysteresis, SensorUnits sensorUnit, CheckMethod checkMethod, SensorFilterMode filterMode, float filterParameter)
        {
            // Logs entry with the index, upper limit and hysteresis when debug logging is on.
            if (Log.IsDebugEnabled)
            {
                Log.DebugFormat(@">{0}(sensor.Index: {1}, inputRangeMax: {2}, hysteresis: {3})", MethodBase.GetCurrentMethod().Name, sensor.Index, inputRangeMax, hysteresis);
            }

            // When ProfileHelper.checkInactive() returns true, the whole comparison is skipped and
            // nothing throws.
            if (ProfileHelper.checkInactive())
            {
                return;
            }

            // Each check throws ProfileConstandException carrying the field's name at the first
            // mismatch. sensor.Type is not among the compared fields; the read branches use or
            // assign it instead.
            switch (sensor.Index)
            {
                case 1:
                    if (sensor.Id != 0)
                    {
                        throw new ProfileConstandException("Sensor.Id");
                    }
                    break;
                case 2:
                    if (sensor.Id != 1)
                    {
                        throw new ProfileConstandException("Sensor.Id");
                    }
                    break;
            }
            if (sensor.Supply.Supplymode != supplyMode)
            {
                throw new ProfileConstandException("Sensor.Supply.Supplymode");
            }
            // Float fields are compared exactly with !=, so the read path must recompute values by
            // the same arithmetic as the write path. An example is the converter limit minus 0.5f,
            // done the same way on both sides.
            if (sensor.Supply.Supplyvalue != supplyValue)
            {
                throw new ProfileConstandException("Sensor.Supply.Supplyvalue");
            }

            
            // The ranges are compared with the same split as in SetSensor: the chosen method on
            // the first, OFF on the second.
            VoltageRangeHelper.CheckVoltageRange(sensor.Voltagerange1, inputRangeMin, inputRangeMax, hysteresis, checkMethod);
            VoltageRangeHelper.CheckVoltageRange(sensor.Voltagerange2, inputRangeMin, inputRangeMax, hysteresis, CheckMethod.OFF);
            if (sensor.Sensorunitselect != sensorUnit)
            {
                throw new ProfileConstandException("Sensor.Sensorunitselect");
            }

            if (sensor.Filtermode != filterMode)
            {
                throw new ProfileConstandException("Sensor.Filtermode");
            }

            if (sensor.Filterparameter != filterParameter)
            {
                throw new ProfileConstandException("Sensor.Filterparameter");
            }

            if (Log.IsDebugEnabled)
            {
                Log.Debug(@"<" + MethodBase.GetCurrentMethod().Name);
            }
        }

        #region Glitch suppression
        /// <summary>
        /// Indicates whether the glitch suppression is available.
        /// </summary>
        public virtual bool GlitchSuppressionAvailable
        {
            get
            {
                return _glitchSuppressionAvailable;
            }
            set
            {
                // The setter raises PropertyChanged on every assignment, also when the value is
                // unchanged.
                _glitchSuppressionAvailable = value;
                RaisePropertyChanged(nameof(GlitchSuppressionAvailable));
            }
        }

        /// <summary>
        /// Maps the GlitchSuppression to the enable property of the object.
        /// </summary>
        [DisplayName("lblGlitchSuppression")]
        [Description("ttGlitchSuppression")]
        [GroupAttribute("Input_O")]
        [ActiveAttribute("!OptionalParameterEnabled")]
        [VisibleAttribute("!GlitchSuppressionAvailable")]
        [Order(200)]
        public bool GlitchSuppressionEnabled
        {
            get
            {
                return _glitchSuppressionEnabled;
            }
            set
            {
                // The change detector tracks this property. WriteToContainer turns it into the
                // filter mode and filter parameter.
                _glitchSuppressionEnabled = value;
                RaisePropertyChanged(nameof(GlitchSuppressionEnabled));
            }
        }
        #endregion


        #region ChangeDetector
        protected override void InitChangeDetector()
        {
            // HasChanges combines this detector's result with the bypass view model's, so a change
            // in either marks the input as changed.
            _changeDetector = new ChangeDetector<Dixon5SensorInputViewModel>(this)
            {
                SetHasChanges = x => HasChanges = x || BypassAffectsCokViewModel.HasChanges
            };

            // The tracked list covers the selected components, the seismic and piezo options,
            // PointId, the custom AC/DC values and glitch suppression.
            _changeDetector.Add(x => x.SelectedSensor);
            _changeDetector.Add(x => x.SelectedConverter);
            _changeDetector.Add(x => x.SelectedExProtection);
            _changeDetector.Add(x => x.SelectedLoadResistor);
            _changeDetector.Add(x => x.MountingAngle);
            _changeDetector.Add(x => x.ConnectionType);
            _changeDetector.Add(x => x.SensorSupplyBoost);
            _changeDetector.Add(x => x.PointId);
            _changeDetector.Add(x => x.AcMin);
            _changeDetector.Add(x => x.AcMax);
            _changeDetector.Add(x => x.DcMin);
            _changeDetector.Add(x => x.DcMax);
            _changeDetector.Add(x => x.AcDcMin);
            _changeDetector.Add(x => x.AcDcMax);
            _changeDetector.Add(x => x.AcDcHysteresis);
            _changeDetector.Add(x => x.GlitchSuppressionEnabled);

            // Records the starting values as soon as the detector is built, before any load.
            _changeDetector.SetOriginals();
        }

        public override void SetOriginals()
        {
            // Requires InitChangeDetector to have run. ReadFromContainer calls this after
            // CheckSensor returns without throwing.
            _changeDetector.SetOriginals();
        }

        /// <summary>
        /// Reports only this detector's result; the bypass part enters HasChanges through
        /// SetHasChanges above.
        /// </summary>
        public override bool InnerHasChanges => _changeDetector.HasChanges;
        #endregion


        public override void ResetCustomSetting()
        {
            base.ResetCustomSetting();
            // After the base reset, glitch suppression is also turned off, so the next write uses
            // the default filter mode with parameter 0.
            GlitchSuppressionEnabled = false;
        }

        public override void SetCustomSettings(bool value)
        {
            // Acts only when the value actually changes. The notifications let bound UI
            // re-evaluate OptionalParameterEnabled, which GlitchSuppressionEnabled's
            // ActiveAttribute refers to, along with the custom-value properties that depend on it.
            if (EnableCustomSettings != value)
            {
                EnableCustomSettings = value;
                RaisePropertyChanged(nameof(OptionalParameterEnabled));
                RaisePropertyChanged(nameof(AcMax));
                RaisePropertyChanged(nameof(AcMin));
                RaisePropertyChanged(nameof(DcMax));
                RaisePropertyChanged(nameof(DcMin));
                RaisePropertyChanged(nameof(AcDcMax));
                RaisePropertyChanged(nameof(AcDcMin));
                RaisePropertyChanged(nameof(AcDcHysteresis));
                RaisePropertyChanged(nameof(GlitchSuppressionEnabled));
            }
        }

    }


}
