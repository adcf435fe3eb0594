/*
 * Edits and persists the settings of one sensor input channel: sensor, converter, ex-protection
 * and load-resistor choices, alarm ranges, sensitivity overwrite and channel-OK latching. Choosing
 * a sensor or converter drives UpdateRangesAndCo, which fills the valid-range and
 * conversion-factor fields that the range properties and validators read. WriteToContainer stores
 * the channel as per-channel keys in a BasisInfo block and derives supply, limit and unit values
 * per sensor type for SetSensor on a SensorACFilter block. ReadFromContainer restores the
 * selections from those keys, derives the same values again and passes them to CheckSensor. The
 * change detector built by InitChangeDetector must exist before SetOriginals or InnerHasChanges is
 * used, because both dereference it without a null check.
 */
using DravaRia.AtgCommunication;
using PelraVia.GeneratedCode;
using CommonDAVFramework.Attributes;
using CommonDAVFramework.Helper;
using CommonDeviceInterface.ComponentsDatabase;
using CommonDeviceInterface.Profile;
using CommonDeviceInterfaces.ComponentsDatabase;
using DixonBaseInterface.Interfaces;
using DixonProfileModule.Interfaces;
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using JalteRo.Profile;
using WendyBaseInterface.WendyProfile;

namespace ElroNor.Profile
{
  /// <summary>
  /// Builds on Dixon5SensorInputViewModel by adding a user-set sensitivity with a derived
  /// measure-chain sensitivity, a channel-OK latching flag, and support for
  /// KistlerVoltageInputComponent sensors paired with a KistlerConverter. Sensor selection, ranges
  /// and the block helpers such as SetSensor and CheckSensor are not declared here, so they come
  /// from the base chain.
  /// </summary>
  [I18N("ElroNor")]
  public class Dixon6SensorInputViewModel :
    Dixon5SensorInputViewModel,
    IChannelOkLatchableInput
  {
    /// <summary>
    /// Value that ResetCustomSetting restores OverwriteSensitivity to. UpdateRangesAndCo sets it
    /// from the sensor's Sensitivity for piezo sensors, or from the converter's Sensitivity for a
    /// KistlerConverter pair.
    /// </summary>
    protected float DefaultSensitivity;
    private bool _channelOkLatchingEnabled;
    /// <summary>
    /// Backing store for OverwriteSensitivity, held as a double. It is written to the container as
    /// a float, so any precision beyond float is lost on a save and load round trip.
    /// </summary>
    private double _overwriteSensitivity;
    /// <summary>
    /// Null until InitChangeDetector runs; SetOriginals and InnerHasChanges dereference it
    /// directly.
    /// </summary>
    private ChangeDetector<Dixon6SensorInputViewModel> _changeDetector;

    /// <summary>
    /// Its name appears in the Active attribute of ChannelOkLatchingEnabled, which binds that
    /// attribute to this value. It starts true and nothing in this class changes it.
    /// </summary>
    public bool ChannelOkLatchingEnabledActive { get; set; } = true;

    /// <summary>
    /// Forwards every argument unchanged to the base constructor. The two optional limit-check
    /// functions default to null and are not used here directly.
    /// </summary>
    public Dixon6SensorInputViewModel(
      int channelNumber,
      ChannelEnum measureChannel,
      IBypassAffectsCokViewModel bypassAffectsCokVm,
      Func<SensorComponent, bool> sensorFilter,
      Func<SensorComponent, bool> checkLowerSensorLimitEnabled = null,
      Func<SensorComponent, bool> checkUpperSensorLimitEnabled = null)
      : base(channelNumber, measureChannel, bypassAffectsCokVm, sensorFilter, checkLowerSensorLimitEnabled, checkUpperSensorLimitEnabled)
    {
    }

    /// <summary>
    /// Stored under the SensorInput{n}.COkLatchingEnabled key and tracked by the change detector.
    /// Reading a profile without the key sets it to false.
    /// </summary>
    [DisplayName("lblChannelOkLatching")]
    [Description("lblChannelOkLatching")]
    [GroupAttribute("Input")]
    [ActiveAttribute("!ChannelOkLatchingEnabledActive")]
    [OrderAttribute(100)]
    public bool ChannelOkLatchingEnabled
    {
      get => _channelOkLatchingEnabled;
      // Raises PropertyChanged on every assignment, even when the value is unchanged, so a reload
      // always notifies bindings.
      set
      {
        _channelOkLatchingEnabled = value;
        RaisePropertyChanged(nameof (ChannelOkLatchingEnabled));
      }
    }

    /// <summary>
    /// Checks in a fixed order: a CE134 sensor gets lblExProtection, then a
    /// KistlerVoltageInputComponent gets lblChargeAmplifier, and anything else gets lblConverter.
    /// The resource is cast with "as", so a resource that is not a string yields null instead of
    /// throwing.
    /// </summary>
    public override string ConverterDisplayName => (!SelectedSensorIsCE134 ? (!(SelectedSensor is KistlerVoltageInputComponent) ? I18nResources["lblConverter"] : I18nResources["lblChargeAmplifier"]) : I18nResources["lblExProtection"]) as string;

    /// <summary>
    /// Uses the same order of checks as ConverterDisplayName but returns the tooltip key itself,
    /// not the resolved text.
    /// </summary>
    public override string ConverterDescription => !SelectedSensorIsCE134 ? (!(SelectedSensor is KistlerVoltageInputComponent) ? "ttConverter" : "ttChargeAmplifier") : "ttExProtection";

    /// <summary>
    /// Each "!Name" attribute argument names a property of this class that supplies visibility, the
    /// range bounds or the unit. The field is editable only while EnableCustomSettings allows it,
    /// and its range comes from SensitivityRangeMin and SensitivityRangeMax.
    /// </summary>
    [DisplayName("lblSensitivity")]
    [Description("ttOverwriteSensitivity")]
    [Group("Input_O")]
    [Visible("!OverwriteSensitivityVisible")]
    [Active("!EnableCustomSettings")]
    [RangeValidator(Min = "!SensitivityRangeMin", Max = "!SensitivityRangeMax")]
    [Order(210)]
    [Unit("!OverwriteSensitivityUnit", "false")]
    public double OverwriteSensitivity
    {
      get => _overwriteSensitivity;
      // The order matters: the field is assigned first because MeasureChainSensitivity reads it
      // while the conversion factor is recomputed.
      set
      {
        _overwriteSensitivity = value;
        // Only the four sensor kinds that show this field recompute the volts-to-SI factor.
        // Example: a piezo sensor with an overwrite of 100 gives MeasureChainSensitivity 100, so
        // the factor is 1000/100 = 10. An overwrite of 0 gives double division by zero, which
        // yields infinity.
        if (OverwriteSensitivityVisible)
          _volt2SIFactor = 1000.0 / MeasureChainSensitivity;
        RaisePropertyChanged(nameof (OverwriteSensitivity));
        // MeasureChainSensitivity is derived from this value, so its notification is raised too,
        // and OnRangesAndCoChanged then signals that the range-related values may have moved.
        RaisePropertyChanged(nameof (MeasureChainSensitivity));
        OnRangesAndCoChanged();
      }
    }

    /// <summary>
    /// A null sensor fails every "is" test, so the field is hidden when no sensor is selected.
    /// </summary>
    public bool OverwriteSensitivityVisible => SelectedSensor is PiezoElectricSensor || SelectedSensor is PiezoElectricICPSensor || SelectedSensor is VoltageDrivenPiezoElectricSensor || SelectedSensor is KistlerVoltageInputComponent;

    /// <summary>
    /// Unit key of the overwrite field: the sensor's own UnitId for the three piezo kinds, and the
    /// converter's UnitId for a KistlerVoltageInputComponent paired with a KistlerConverter. Every
    /// other case, including a null sensor, falls back to "unit_none".
    /// </summary>
    public string OverwriteSensitivityUnit
    {
      get
      {
        if (SelectedSensor is PiezoElectricSensor || SelectedSensor is PiezoElectricICPSensor || SelectedSensor is VoltageDrivenPiezoElectricSensor)
          return SelectedSensor.UnitId;
        if (SelectedSensor is KistlerVoltageInputComponent && SelectedConverter is KistlerConverter selectedConverter)
          return selectedConverter.UnitId;
        return "unit_none";
      }
    }

    /// <summary>
    /// Lower validator bound: for piezo sensors it is 90 % of the nominal sensitivity. Otherwise it
    /// is a fixed 5 when the converter is a KistlerConverter (the sensor type is not checked) and 0
    /// in every other case.
    /// </summary>
    public float SensitivityRangeMin
    {
      get
      {
        if (SelectedSensor is PiezoElectricSensor || SelectedSensor is PiezoElectricICPSensor || SelectedSensor is VoltageDrivenPiezoElectricSensor)
        {
          // Small sensitivities keep two decimals and larger ones are rounded to whole numbers.
          // Example: 9.87 × 0.9 = 8.883 gives 8.88, while 100 × 0.9 = 90 gives 90.
          int decimals = SelectedSensor.Sensitivity < 10f ? 2 : 0;
          return (float) Math.Round(SelectedSensor.Sensitivity * 0.9, decimals);
        }
        return SelectedConverter is KistlerConverter ? 5f : 0.0f;
      }
    }

    /// <summary>
    /// Upper validator bound, mirroring SensitivityRangeMin: 110 % of nominal for piezo sensors, a
    /// fixed 200 with a KistlerConverter, and 0 otherwise.
    /// </summary>
    public float SensitivityRangeMax
    {
      get
      {
        if (SelectedSensor is PiezoElectricSensor || SelectedSensor is PiezoElectricICPSensor || SelectedSensor is VoltageDrivenPiezoElectricSensor)
        {
          // Uses the same rounding rule as the minimum. Example: 9.87 × 1.1 = 10.857 gives 10.86
          // (two decimals because the nominal value is below 10), while 100 × 1.1 gives 110.
          int decimals = SelectedSensor.Sensitivity < 10f ? 2 : 0;
          return (float) Math.Round(SelectedSensor.Sensitivity * 1.1, decimals);
        }
        return SelectedConverter is KistlerConverter ? 200f : 0.0f;
      }
    }

    /// <summary>
    /// Read-only display value (Active is "false"). It is shown only for the
    /// KistlerVoltageInputComponent and KistlerConverter pair, but the conversion factor is always
    /// computed from it.
    /// </summary>
    [DisplayName("lblMeasureChainSensitivity")]
    [Group("Input_O")]
    [Visible("!MeasureChainSensitivityVisible")]
    [Active("false")]
    [Order(220)]
    [Unit("!MeasureChainSensitivityUnit", "false")]
    public double MeasureChainSensitivity
    {
      get
      {
        // For the piezo kinds there is no further stage in the chain, so the chain sensitivity is
        // the overwrite itself.
        if (SelectedSensor is PiezoElectricSensor || SelectedSensor is PiezoElectricICPSensor || SelectedSensor is VoltageDrivenPiezoElectricSensor)
          return OverwriteSensitivity;
        // For the Kistler pair the result is the product of the two stages. Example: a sensor
        // sensitivity of 2 and an overwrite of 10 give 20. Any other combination gives 0.
        return SelectedSensor is KistlerVoltageInputComponent && SelectedConverter is KistlerConverter ? SelectedSensor.Sensitivity * OverwriteSensitivity : 0.0;
      }
    }

    /// <summary>
    /// Same condition as the non-zero branch of MeasureChainSensitivity, so the field is visible
    /// exactly when it can be non-zero.
    /// </summary>
    public bool MeasureChainSensitivityVisible => SelectedSensor is KistlerVoltageInputComponent && SelectedConverter is KistlerConverter;

    public string MeasureChainSensitivityUnit
    {
      get
      {
        // Only the Kistler pair maps charge-per-unit sensor units to voltage-per-unit chain units;
        // the other two pC units are not recognised.
        if (SelectedSensor is KistlerVoltageInputComponent && SelectedConverter is KistlerConverter)
        {
          switch (SelectedSensor.UnitId)
          {
            case "unit_pC_per_Bar":
              return "unit_mV_per_Bar";
            case "unit_pC_per_g":
              return "unit_mV_per_g";
          }
        }
        // Reached for any other sensor, converter or unit, including an unmapped UnitId for the
        // Kistler pair.
        return "unit_none";
      }
    }

    /// <summary>
    /// Lists every property whose edits mark the channel as changed. A property left out of this
    /// list, such as EnableCustomSettings, does not affect HasChanges on its own, so a new
    /// persisted property must be added here as well.
    /// </summary>
    protected override void InitChangeDetector()
    {
      _changeDetector = new ChangeDetector<Dixon6SensorInputViewModel>(this);
      // The callback is routed through SetHasChanges so that pending changes in the bypass view
      // model also keep HasChanges true.
      _changeDetector.SetHasChanges = new Action<bool>(SetHasChanges);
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
      _changeDetector.Add(x => x.OverwriteSensitivity);
      _changeDetector.Add(x => x.ChannelOkLatchingEnabled);
      // Takes the current values as the unchanged baseline, so a freshly built view model reports
      // no changes.
      _changeDetector.SetOriginals();
    }

    /// <summary>
    /// Re-baselines after a load or save; ReadFromContainer calls it last so that loaded values
    /// count as unchanged.
    /// </summary>
    public override void SetOriginals() => _changeDetector.SetOriginals();

    /// <summary>
    /// Reflects only the tracked properties, not the bypass view model.
    /// </summary>
    public override bool InnerHasChanges => _changeDetector.HasChanges;

    /// <summary>
    /// Saves the channel in this order: the bypass view model, then PointId, then the sensor
    /// section (only when a sensor is selected), then ex-protection (always). The sensor section
    /// uses a chain of independent "if" blocks, not else-if blocks, so when a sensor matches
    /// several type tests the values of the last matching block win. Keys carry the channel number.
    /// For example, channel 3 writes "SensorInput3.AC.Min" and "SensorID3".
    /// </summary>
    public override void WriteToContainer(AtgContainer container)
    {
      BypassAffectsCokViewModel.WriteToContainer(container);
      // Both blocks are looked up by the addresses held in _ba_Sensor and _ba_BasisInfo. The
      // sensor block receives the computed hardware settings and the basis block receives the
      // key/value pairs.
      SensorACFilter sensorBlock = container.GetBlock<SensorACFilter>(_ba_Sensor);
      BasisInfo basisInfo = container.GetBlock<BasisInfo>(_ba_BasisInfo);
      basisInfo.SetValue("PointId" + ChannelNumber.ToString(), PointId);
      if (SelectedSensor != null)
      {
        // Defaults used when no sensor-type block below matches: supply disabled, 0 supply, a 0..0
        // window, no unit and an inside-window check. They go to SetSensor as they are.
        SensorSupplySelect sensorSupplySelect = SensorSupplySelect.DISABLED;
        float supplyVoltage = 0.0f;
        float limitLower = 0.0f;
        float limitUpper = 0.0f;
        float hysteresis = 0.0f;
        SensorUnits unitSelected = SensorUnits.NO_UNIT;
        CheckMethod checkReactionType = CheckMethod.WINDOW_INSIDE;
        // The custom-setting values are stored even when EnableCustomSettings is false, so
        // switching custom settings back on after a reload restores the values entered earlier.
        basisInfo.SetValue("SensorInput" + ChannelNumber.ToString() + ".CustSetting", EnableCustomSettings);
        basisInfo.SetValue("SensorInput" + ChannelNumber.ToString() + ".AC.Min", (float) AcMin);
        basisInfo.SetValue("SensorInput" + ChannelNumber.ToString() + ".AC.Max", (float) AcMax);
        basisInfo.SetValue("SensorInput" + ChannelNumber.ToString() + ".DC.Min", (float) DcMin);
        basisInfo.SetValue("SensorInput" + ChannelNumber.ToString() + ".DC.Max", (float) DcMax);
        basisInfo.SetValue("SensorInput" + ChannelNumber.ToString() + ".ACDC.Min", AcDcMin);
        basisInfo.SetValue("SensorInput" + ChannelNumber.ToString() + ".ACDC.Max", AcDcMax);
        basisInfo.SetValue("SensorInput" + ChannelNumber.ToString() + ".ACDC.Hysteresis", AcDcHysteresis);
        basisInfo.SetValue("SensorInput" + ChannelNumber.ToString() + ".COkLatchingEnabled", ChannelOkLatchingEnabled);
        // ReadFromContainer falls back to the sensor's nominal Sensitivity when this key is
        // missing.
        basisInfo.SetValue("SensorInput" + ChannelNumber.ToString() + ".SensOverwrite", (float) OverwriteSensitivity);
        basisInfo.SetValue("Sensor" + ChannelNumber.ToString(), SelectedSensor.Name);
        // The ID is stored as a GUID string; ReadFromContainer parses it back with Guid.Parse to
        // find the used component.
        basisInfo.SetValue("SensorID" + ChannelNumber.ToString(), SelectedSensor.ID.ToString());
        AddUsedComponent(container, SelectedSensor);
        // The eddy-current settings apply only when a converter is selected. The boost option
        // replaces the converter supply with a fixed -26. The monitoring window is the converter's
        // voltage limits widened by 0.5 on each side; for example, limits of -18 and -2 become
        // -18.5 and -1.5.
        if (SelectedSensor is EddyCurrentSensor || SelectedSensor is IEZEddyCurrentSensor)
        {
          if (SelectedConverter != null)
          {
            basisInfo.SetValue("Converter" + ChannelNumber.ToString(), SelectedConverter.Name);
            basisInfo.SetValue("ConverterID" + ChannelNumber.ToString(), SelectedConverter.ID.ToString());
            AddUsedComponent(container, SelectedConverter);
            basisInfo.SetValue("SensorSupplyBoost" + ChannelNumber.ToString(), SensorSupplyBoost);
            sensorBlock.Type = SensorType.EDDYCURRENT;
            sensorSupplySelect = SensorSupplySelect.VOLTAGE;
            supplyVoltage = SensorSupplyBoost ? -26f : SelectedConverter.SupplyVoltage;
            limitLower = SelectedConverter.LowerVoltageLimit - 0.5f;
            limitUpper = SelectedConverter.UpperVoltageLimit + 0.5f;
            hysteresis = 0.5f;
            unitSelected = SensorUnits.MV_PER_UM;
          }
        }
        // A CE134 sensor records its converter and takes the converter's supply value and limits
        // ±0.5, but the supply select stays DISABLED.
        if (SelectedSensorIsCE134 && SelectedConverter != null)
        {
          basisInfo.SetValue("Converter" + ChannelNumber.ToString(), SelectedConverter.Name);
          basisInfo.SetValue("ConverterID" + ChannelNumber.ToString(), SelectedConverter.ID.ToString());
          AddUsedComponent(container, SelectedConverter);
          sensorBlock.Type = SensorType.ICP_INT_SUPPLY;
          sensorSupplySelect = SensorSupplySelect.DISABLED;
          supplyVoltage = SelectedConverter.SupplyVoltage;
          limitLower = SelectedConverter.LowerVoltageLimit - 0.5f;
          limitUpper = SelectedConverter.UpperVoltageLimit + 0.5f;
          hysteresis = 0.5f;
          unitSelected = SensorUnits.MV_PER_M_PER_S2;
        }
        // Only the converter name is stored for inductive sensors, and the converter is not
        // registered with AddUsedComponent. ReadFromContainer looks these converters up through
        // _componentDatabase.
        if (SelectedSensor is InductiveSensor && SelectedConverter != null)
        {
          basisInfo.SetValue("Converter" + ChannelNumber.ToString(), SelectedConverter.Name);
          sensorBlock.Type = SensorType.HALL;
          sensorSupplySelect = SensorSupplySelect.VOLTAGE;
          supplyVoltage = SelectedConverter.SupplyVoltage;
          limitLower = SelectedConverter.LowerVoltageLimit - 0.5f;
          limitUpper = SelectedConverter.UpperVoltageLimit + 0.5f;
          hysteresis = 0.5f;
          unitSelected = SensorUnits.MV_PER_UM;
        }
        // Sets the same block type, supply and limits as the inductive case.
        if (SelectedSensor is LVDTSensor && SelectedConverter != null)
        {
          basisInfo.SetValue("Converter" + ChannelNumber.ToString(), SelectedConverter.Name);
          sensorBlock.Type = SensorType.HALL;
          sensorSupplySelect = SensorSupplySelect.VOLTAGE;
          supplyVoltage = SelectedConverter.SupplyVoltage;
          limitLower = SelectedConverter.LowerVoltageLimit - 0.5f;
          limitUpper = SelectedConverter.UpperVoltageLimit + 0.5f;
          hysteresis = 0.5f;
          unitSelected = SensorUnits.MV_PER_UM;
        }
        // The CE134 exclusion keeps this block from overwriting the values the CE134 block set
        // above. A connection type other than the two listed leaves sensorBlock.Type as it already
        // was.
        if (SelectedSensor is PiezoElectricSensor && !SelectedSensorIsCE134)
        {
          switch (ConnectionType)
          {
            case DixonProfileModule.ProfileDixon.ConnectionTypeEnum.FourWire:
              sensorBlock.Type = SensorType.ICP_INT_SUPPLY;
              break;
            case DixonProfileModule.ProfileDixon.ConnectionTypeEnum.TwoWire:
              sensorBlock.Type = SensorType.ICP;
              break;
          }
          PiezoElectricSensor selectedSensor = (PiezoElectricSensor) SelectedSensor;
          sensorSupplySelect = SensorSupplySelect.CURRENT;
          // In current-supply cases supplyVoltage carries the sensor's supply current rather than
          // a voltage; SetSensor tells them apart by the CURRENT select.
          supplyVoltage = selectedSensor.CurrentSupply;
          limitLower = 1f;
          limitUpper = 21f;
          hysteresis = 0.5f;
          unitSelected = SensorUnits.MV_PER_M_PER_S2;
        }
        // Uses fixed values: a -24 supply with a -18.5..-1.5 window. The EDDYCURRENT block type is
        // used here, as it is for eddy-current sensors.
        if (SelectedSensor is VoltageDrivenPiezoElectricSensor)
        {
          sensorBlock.Type = SensorType.EDDYCURRENT;
          sensorSupplySelect = SensorSupplySelect.VOLTAGE;
          supplyVoltage = -24f;
          limitLower = -18.5f;
          limitUpper = -1.5f;
          hysteresis = 0.5f;
          unitSelected = SensorUnits.MV_PER_M_PER_S2;
        }
        // Without a load resistor, or with one that is off, the window opens to ±25 and the check
        // is switched OFF. With the resistor on, the window is the sensor's DCEuMin..DCEuMax,
        // checked inside.
        if (SelectedSensor is HallSensor)
        {
          sensorBlock.Type = SensorType.HALL;
          HallSensor selectedSensor = (HallSensor) SelectedSensor;
          bool isLoadResistorOn = false;
          if (SelectedLoadResistor != null)
          {
            basisInfo.SetValue("LoadResistor" + ChannelNumber.ToString(), SelectedLoadResistor.Name);
            basisInfo.SetValue("LoadResistorID" + ChannelNumber.ToString(), SelectedLoadResistor.ID.ToString());
            AddUsedComponent(container, SelectedLoadResistor);
            isLoadResistorOn = SelectedLoadResistor.IsLoadResistorOn;
          }
          sensorSupplySelect = SensorSupplySelect.VOLTAGE;
          supplyVoltage = selectedSensor.VoltageSupply;
          limitLower = isLoadResistorOn ? selectedSensor.DCEuMin : -25f;
          limitUpper = isLoadResistorOn ? selectedSensor.DCEuMax : 25f;
          hysteresis = 0.5f;
          unitSelected = SensorUnits.NO_UNIT;
          checkReactionType = isLoadResistorOn ? CheckMethod.WINDOW_INSIDE : CheckMethod.OFF;
        }
        // The supply here is a current computed from the preferred mounting direction, the
        // mounting angle and the current offset.
        if (SelectedSensor is SeismicSensor)
        {
          SeismicSensor selectedSensor = (SeismicSensor) SelectedSensor;
          supplyVoltage = CalculateLiftingCurrent(selectedSensor.PreferredMountingDirection, MountingAngle, (double) selectedSensor.CurrentOffset);
          // The constant is 0.1f widened to double. Any computed current at or below 0.1f is
          // raised to 0.1; for example, 0.05 becomes 0.1. The flag is kept because a clamped
          // current changes the block type chosen below.
          bool isCurrentClamped = (double) supplyVoltage <= 0.09999999403953552;
          if (isCurrentClamped)
            supplyVoltage = 0.1f;
          // The connection type is stored as an int, and ReadFromContainer casts it back to the
          // enum.
          basisInfo.SetValue("SensorConnectionType" + ChannelNumber.ToString(), (int) ConnectionType);
          switch (ConnectionType)
          {
            case DixonProfileModule.ProfileDixon.ConnectionTypeEnum.TwoWire:
              sensorBlock.Type = SensorType.SEISMIC;
              break;
            case DixonProfileModule.ProfileDixon.ConnectionTypeEnum.FourWire:
              // A four-wire sensor whose current had to be clamped is written as plain SEISMIC
              // instead of SEISMIC_INT_SUPPLY.
              if (isCurrentClamped)
              {
                sensorBlock.Type = SensorType.SEISMIC;
                break;
              }
              sensorBlock.Type = SensorType.SEISMIC_INT_SUPPLY;
              break;
          }
          sensorSupplySelect = SensorSupplySelect.CURRENT;
          // The mounting angle is stored so that ReadFromContainer can recompute the same lifting
          // current.
          basisInfo.SetValue("SensorMountingAngle" + ChannelNumber.ToString(), MountingAngle);
          limitLower = -5.5f;
          limitUpper = 10.5f;
          hysteresis = 0.5f;
          unitSelected = SensorUnits.MV_PER_MM_PER_S;
        }
        // Uses fixed ±15 supply values with a ±11 window.
        if (SelectedSensor is LowFreqSeismicSensor)
        {
          sensorBlock.Type = SensorType.PLUS_MINUS_15V;
          sensorSupplySelect = SensorSupplySelect.VOLTAGE;
          supplyVoltage = 15f;
          limitLower = -11f;
          limitUpper = 11f;
          hysteresis = 0.5f;
          unitSelected = SensorUnits.MV_PER_MM_PER_S;
        }
        // Same supply and window as the low-frequency seismic case; only the unit differs.
        if (SelectedSensor is IvpSensor)
        {
          sensorBlock.Type = SensorType.PLUS_MINUS_15V;
          sensorSupplySelect = SensorSupplySelect.VOLTAGE;
          supplyVoltage = 15f;
          limitLower = -11f;
          limitUpper = 11f;
          hysteresis = 0.5f;
          unitSelected = SensorUnits.MV_PER_UM;
        }
        // Uses a -24 supply with a -11.1..-0.9 window and a narrower 0.1 hysteresis.
        if (SelectedSensor is LowFreqElectrodynamicSensor)
        {
          sensorBlock.Type = SensorType.EDDYCURRENT;
          sensorSupplySelect = SensorSupplySelect.VOLTAGE;
          supplyVoltage = -24f;
          limitLower = -11.1f;
          limitUpper = -0.9f;
          hysteresis = 0.1f;
          unitSelected = SensorUnits.MV_PER_MM_PER_S;
        }
        // Same as the non-CE134 piezo case except for the MV_PER_MBAR unit. No CE134 exclusion is
        // applied here.
        if (SelectedSensor is PiezoElectricICPSensor)
        {
          PiezoElectricICPSensor selectedSensor = (PiezoElectricICPSensor) SelectedSensor;
          switch (ConnectionType)
          {
            case DixonProfileModule.ProfileDixon.ConnectionTypeEnum.FourWire:
              sensorBlock.Type = SensorType.ICP_INT_SUPPLY;
              break;
            case DixonProfileModule.ProfileDixon.ConnectionTypeEnum.TwoWire:
              sensorBlock.Type = SensorType.ICP;
              break;
          }
          sensorSupplySelect = SensorSupplySelect.CURRENT;
          supplyVoltage = selectedSensor.CurrentSupply;
          limitLower = 1f;
          limitUpper = 21f;
          hysteresis = 0.5f;
          unitSelected = SensorUnits.MV_PER_MBAR;
        }
        // For the Kistler pair the converter ID is stored and the converter's voltage limits are
        // used as they are, with no 0.5 margin. The supply is disabled.
        if (SelectedSensor is KistlerVoltageInputComponent)
        {
          basisInfo.SetValue("ConverterID" + ChannelNumber.ToString(), SelectedConverter.ID.ToString());
          AddUsedComponent(container, SelectedConverter);
          sensorBlock.Type = SensorType.ICP_INT_SUPPLY;
          sensorSupplySelect = SensorSupplySelect.DISABLED;
          supplyVoltage = 0.0f;
          limitLower = SelectedConverter.LowerVoltageLimit;
          limitUpper = SelectedConverter.UpperVoltageLimit;
          hysteresis = 0.5f;
          unitSelected = SensorUnits.NO_UNIT;
        }
        // The coarse range and the supply type together choose the block type and the supply. A
        // combination not listed in the inner switches leaves the type and supply as they were.
        // For all of them the window is the component's MinVoltage..MaxVoltage.
        if (SelectedSensor is VoltageInputComponent)
        {
          VoltageInputComponent selectedSensor = SelectedSensor as VoltageInputComponent;
          CoarseVoltageRangeEnum coarseVoltageRange = selectedSensor.CoarseVoltageRange;
          switch (coarseVoltageRange)
          {
            case CoarseVoltageRangeEnum._0To30Volt:
              switch (selectedSensor.SupplyType)
              {
                case SupplyType.Disabled_Supply:
                  sensorBlock.Type = SensorType.ICP_INT_SUPPLY;
                  sensorSupplySelect = SensorSupplySelect.DISABLED;
                  supplyVoltage = 0.0f;
                  break;
                case SupplyType.Positve_Supply_Voltage:
                  sensorBlock.Type = SensorType.HALL;
                  sensorSupplySelect = SensorSupplySelect.VOLTAGE;
                  supplyVoltage = 24f;
                  break;
                case SupplyType.Supply_Current:
                  sensorBlock.Type = SensorType.ICP_INT_SUPPLY;
                  sensorSupplySelect = SensorSupplySelect.CURRENT;
                  supplyVoltage = selectedSensor.SupplyCurrent;
                  break;
              }
              break;
            case CoarseVoltageRangeEnum._minus15To15Volt:
              switch (selectedSensor.SupplyType)
              {
                case SupplyType.Disabled_Supply:
                  sensorBlock.Type = SensorType.PLUS_MINUS_15V;
                  sensorSupplySelect = SensorSupplySelect.DISABLED;
                  supplyVoltage = 0.0f;
                  break;
                case SupplyType.PlusMinus15_Supply_Voltage:
                  sensorBlock.Type = SensorType.PLUS_MINUS_15V;
                  sensorSupplySelect = SensorSupplySelect.VOLTAGE;
                  supplyVoltage = 15f;
                  break;
                case SupplyType.Supply_Current:
                  sensorBlock.Type = SensorType.SEISMIC_INT_SUPPLY;
                  sensorSupplySelect = SensorSupplySelect.CURRENT;
                  supplyVoltage = selectedSensor.SupplyCurrent;
                  break;
              }
              break;
            case CoarseVoltageRangeEnum._minus30To0Volt:
              switch (selectedSensor.SupplyType)
              {
                case SupplyType.Disabled_Supply:
                  sensorBlock.Type = SensorType.EDDYCURRENT;
                  sensorSupplySelect = SensorSupplySelect.DISABLED;
                  supplyVoltage = 0.0f;
                  break;
                case SupplyType.Negativ_Supply_Voltage:
                  sensorBlock.Type = SensorType.EDDYCURRENT;
                  sensorSupplySelect = SensorSupplySelect.VOLTAGE;
                  supplyVoltage = selectedSensor.SupplyVoltage;
                  break;
              }
              break;
          }
          limitLower = selectedSensor.MinVoltage;
          limitUpper = selectedSensor.MaxVoltage;
          hysteresis = 0.5f;
          unitSelected = SensorUnits.NO_UNIT;
        }
        if (SelectedSensor is StaticPressureSensor)
        {
          StaticPressureSensor selectedSensor = (StaticPressureSensor) SelectedSensor;
          sensorBlock.Type = SensorType.HALL;
          sensorSupplySelect = SensorSupplySelect.VOLTAGE;
          supplyVoltage = selectedSensor.VoltageSupply;
          limitLower = selectedSensor.MinVoltage;
          limitUpper = selectedSensor.MaxVoltage;
          hysteresis = 0.1f;
          unitSelected = SensorUnits.MV_PER_KPA;
        }
        // A magnetic pickup takes all seven settings from GetMPUValuesSensorACFilter, which also
        // receives the sensor block; this is the only case other than Hall that changes the check
        // method.
        if (SelectedSensor is MagneticPickupSensor)
        {
          Tuple<SensorSupplySelect, float, float, float, float, SensorUnits, CheckMethod> tuple = GetMPUValuesSensorACFilter(sensorBlock);
          sensorSupplySelect = tuple.Item1;
          supplyVoltage = tuple.Item2;
          limitLower = tuple.Item3;
          limitUpper = tuple.Item4;
          hysteresis = tuple.Item5;
          unitSelected = tuple.Item6;
          checkReactionType = tuple.Item7;
        }
        // With custom settings on and the AC/DC override enabled for this sensor type, the user's
        // AC/DC window and hysteresis replace the values derived above.
        WriteAcDcValues(ref limitLower, ref limitUpper, ref hysteresis);
        // A sensor whose limit check is disabled gets that limit pushed to the float extreme, so
        // that side of the window can never be crossed.
        if (!_checkLowerSensorLimitEnabled(SelectedSensor))
          limitLower = float.MinValue;
        if (!_checkUpperSensorLimitEnabled(SelectedSensor))
          limitUpper = float.MaxValue;
        float filterCoefficient = 0.0f;
        SensorFilterMode mode;
        // Glitch suppression switches the block to the extra filter mode with the class's DC
        // filter coefficient. Otherwise the coefficient stays at 0 in default mode.
        if (GlitchSuppressionEnabled)
        {
          mode = SensorFilterMode.EXTRA_FILTER_MODE;
          filterCoefficient = Dixon6SensorInputViewModel.EXTRA_SENSOR_DC_FILTER_COEFFICIENT;
        }
        else
          mode = SensorFilterMode.DEFAULT_MODE;
        // All derived values reach the sensor block here, so none of the steps above has any
        // effect on the hardware block until this call.
        SetSensor(sensorBlock, sensorSupplySelect, supplyVoltage, limitLower, limitUpper, hysteresis, unitSelected, checkReactionType, mode, filterCoefficient);
      }
      // Handled outside the sensor check, so ex-protection is written even with no sensor. Without
      // an ex-protection the barrier resistor value is reset to 0, so a stale value from an
      // earlier save does not remain.
      if (SelectedExProtection != null)
      {
        basisInfo.SetValue("ExProtection" + ChannelNumber.ToString(), SelectedExProtection.Name);
        basisInfo.SetValue("ExProtectionID" + ChannelNumber.ToString(), SelectedExProtection.ID.ToString());
        AddUsedComponent(container, SelectedExProtection);
        // The resistor value is narrowed to short for the block field.
        sensorBlock.Exmode_Barrierresistorvalue = (short) SelectedExProtection.Resistor;
      }
      else
        sensorBlock.Exmode_Barrierresistorvalue = 0;
    }

    /// <summary>
    /// Mirrors WriteToContainer: it restores the selections first, because the type tests below
    /// depend on them. It then derives the same supply, limit and unit values and passes them to
    /// CheckSensor instead of SetSensor. The sensor-type blocks again form an independent "if"
    /// chain in which the last match wins. The final SetOriginals makes the loaded state the
    /// unchanged baseline.
    /// </summary>
    public override void ReadFromContainer(AtgContainer container)
    {
      BypassAffectsCokViewModel.ReadFromContainer(container);
      SensorACFilter sensorBlock = container.GetBlock<SensorACFilter>(_ba_Sensor);
      BasisInfo basisInfo = container.GetBlock<BasisInfo>(_ba_BasisInfo);
      PointId = basisInfo.GetValue<string>("PointId" + ChannelNumber.ToString());
      // A missing key falls back to Guid.Empty.ToString() before parsing. A stored value that is
      // not a GUID makes Guid.Parse throw FormatException.
      SelectedSensor = GetUsedComponent<SensorComponent>(container, Guid.Parse(basisInfo.GetValueOrFallback<string>("SensorID" + ChannelNumber.ToString(), Guid.Empty.ToString())));
      SelectedExProtection = GetUsedComponent<ExProtectionComponent>(container, Guid.Parse(basisInfo.GetValueOrFallback<string>("ExProtectionID" + ChannelNumber.ToString(), Guid.Empty.ToString())));
      SensorSupplySelect sensorSupplySelect = SensorSupplySelect.DISABLED;
      float supplyVoltage = 0.0f;
      float limitLower = 0.0f;
      float limitUpper = 0.0f;
      float hysteresis = 0.0f;
      SensorUnits sensorUnits = SensorUnits.NO_UNIT;
      CheckMethod checkMethod = CheckMethod.WINDOW_INSIDE;
      // The converter is restored before its supply and limits are read. The boost flag defaults
      // to false when the key is missing.
      if (SelectedSensor is EddyCurrentSensor || SelectedSensor is IEZEddyCurrentSensor)
      {
        SensorSupplyBoost = basisInfo.GetValueOrFallback<bool>("SensorSupplyBoost" + ChannelNumber.ToString(), false);
        SelectedConverter = GetUsedComponent<AbstractConverterComponent>(container, Guid.Parse(basisInfo.GetValueOrFallback<string>("ConverterID" + ChannelNumber.ToString(), Guid.Empty.ToString())));
        sensorSupplySelect = SensorSupplySelect.VOLTAGE;
        supplyVoltage = SensorSupplyBoost ? -26f : SelectedConverter.SupplyVoltage;
        limitLower = SelectedConverter.LowerVoltageLimit - 0.5f;
        limitUpper = SelectedConverter.UpperVoltageLimit + 0.5f;
        hysteresis = 0.5f;
        sensorUnits = SensorUnits.MV_PER_UM;
      }
      if (SelectedSensorIsCE134)
      {
        SelectedConverter = GetUsedComponent<AbstractConverterComponent>(container, Guid.Parse(basisInfo.GetValueOrFallback<string>("ConverterID" + ChannelNumber.ToString(), Guid.Empty.ToString())));
        sensorSupplySelect = SensorSupplySelect.DISABLED;
        supplyVoltage = SelectedConverter.SupplyVoltage;
        limitLower = SelectedConverter.LowerVoltageLimit - 0.5f;
        limitUpper = SelectedConverter.UpperVoltageLimit + 0.5f;
        hysteresis = 0.5f;
        sensorUnits = SensorUnits.MV_PER_M_PER_S2;
      }
      if (SelectedSensor is InductiveSensor)
      {
        // Inductive and LVDT converters are resolved through _componentDatabase by ID and the
        // stored converter name, not from the container's used components.
        string valueOrFallback = basisInfo.GetValueOrFallback<string>("Converter" + ChannelNumber.ToString(), null);
        SelectedConverter = _componentDatabase.GetComponent<ICONConverter>(Guid.Parse(basisInfo.GetValueOrFallback<string>("ConverterID" + ChannelNumber.ToString(), Guid.Empty.ToString())), valueOrFallback);
        sensorSupplySelect = SensorSupplySelect.VOLTAGE;
        supplyVoltage = SelectedConverter.SupplyVoltage;
        limitLower = SelectedConverter.LowerVoltageLimit - 0.5f;
        limitUpper = SelectedConverter.UpperVoltageLimit + 0.5f;
        hysteresis = 0.5f;
        sensorUnits = SensorUnits.MV_PER_UM;
      }
      if (SelectedSensor is LVDTSensor)
      {
        string valueOrFallback = basisInfo.GetValueOrFallback<string>("Converter" + ChannelNumber.ToString(), null);
        SelectedConverter = _componentDatabase.GetComponent<ICONConverter>(Guid.Parse(basisInfo.GetValueOrFallback<string>("ConverterID" + ChannelNumber.ToString(), Guid.Empty.ToString())), valueOrFallback);
        sensorSupplySelect = SensorSupplySelect.VOLTAGE;
        supplyVoltage = SelectedConverter.SupplyVoltage;
        limitLower = SelectedConverter.LowerVoltageLimit - 0.5f;
        limitUpper = SelectedConverter.UpperVoltageLimit + 0.5f;
        hysteresis = 0.5f;
        sensorUnits = SensorUnits.MV_PER_UM;
      }
      if (SelectedSensor is PiezoElectricSensor && !SelectedSensorIsCE134)
      {
        PiezoElectricSensor selectedSensor = (PiezoElectricSensor) SelectedSensor;
        // The connection type is recovered from the block type, as the reverse of
        // WriteToContainer's mapping. Any other block type throws ProfileConstandException, so the
        // profile is rejected instead of being guessed.
        switch (sensorBlock.Type)
        {
          case SensorType.ICP_INT_SUPPLY:
            ConnectionType = DixonProfileModule.ProfileDixon.ConnectionTypeEnum.FourWire;
            break;
          case SensorType.ICP:
            ConnectionType = DixonProfileModule.ProfileDixon.ConnectionTypeEnum.TwoWire;
            break;
          default:
            throw new ProfileConstandException("Sensor.Type");
        }
        sensorSupplySelect = SensorSupplySelect.CURRENT;
        supplyVoltage = selectedSensor.CurrentSupply;
        limitLower = 1f;
        limitUpper = 21f;
        hysteresis = 0.5f;
        sensorUnits = SensorUnits.MV_PER_M_PER_S2;
      }
      if (SelectedSensor is VoltageDrivenPiezoElectricSensor)
      {
        sensorSupplySelect = SensorSupplySelect.VOLTAGE;
        supplyVoltage = -24f;
        limitLower = -18.5f;
        limitUpper = -1.5f;
        hysteresis = 0.5f;
        sensorUnits = SensorUnits.MV_PER_M_PER_S2;
      }
      if (SelectedSensor is HallSensor)
      {
        HallSensor selectedSensor = (HallSensor) SelectedSensor;
        bool isLoadResistorOn = false;
        // A load resistor is restored only when its name key exists, and its on/off state then
        // picks the same window and check method as in WriteToContainer.
        if (basisInfo.PathExist("LoadResistor" + ChannelNumber.ToString()))
        {
          Guid usedLoadResistorGuid = Guid.Parse(basisInfo.GetValueOrFallback<string>("LoadResistorID" + ChannelNumber.ToString(), Guid.Empty.ToString()));
          SelectedLoadResistor = GetUsedComponent<LoadResistor>(container, usedLoadResistorGuid);
          isLoadResistorOn = SelectedLoadResistor.IsLoadResistorOn;
        }
        sensorSupplySelect = SensorSupplySelect.VOLTAGE;
        supplyVoltage = selectedSensor.VoltageSupply;
        limitLower = isLoadResistorOn ? selectedSensor.DCEuMin : -25f;
        limitUpper = isLoadResistorOn ? selectedSensor.DCEuMax : 25f;
        hysteresis = 0.5f;
        sensorUnits = SensorUnits.NO_UNIT;
        checkMethod = isLoadResistorOn ? CheckMethod.WINDOW_INSIDE : CheckMethod.OFF;
      }
      if (SelectedSensor is SeismicSensor)
      {
        SeismicSensor selectedSensor = (SeismicSensor) SelectedSensor;
        // These keys are read with GetValue rather than a fallback, so a seismic profile is
        // expected to contain them. Both are restored before the lifting current is recomputed
        // from them.
        ConnectionType = (DixonProfileModule.ProfileDixon.ConnectionTypeEnum) basisInfo.GetValue<int>("SensorConnectionType" + ChannelNumber.ToString());
        MountingAngle = basisInfo.GetValue<double>("SensorMountingAngle" + ChannelNumber.ToString());
        supplyVoltage = CalculateLiftingCurrent(selectedSensor.PreferredMountingDirection, MountingAngle, (double) selectedSensor.CurrentOffset);
        // Applies the same clamp to 0.1 as in WriteToContainer, so the expected value matches what
        // was written.
        if ((double) supplyVoltage <= 0.09999999403953552)
          supplyVoltage = 0.1f;
        sensorSupplySelect = SensorSupplySelect.CURRENT;
        limitLower = -5.5f;
        limitUpper = 10.5f;
        hysteresis = 0.5f;
        sensorUnits = SensorUnits.MV_PER_MM_PER_S;
      }
      if (SelectedSensor is LowFreqSeismicSensor)
      {
        sensorSupplySelect = SensorSupplySelect.VOLTAGE;
        supplyVoltage = 15f;
        limitLower = -11f;
        limitUpper = 11f;
        hysteresis = 0.5f;
        sensorUnits = SensorUnits.MV_PER_MM_PER_S;
      }
      if (SelectedSensor is IvpSensor)
      {
        sensorSupplySelect = SensorSupplySelect.VOLTAGE;
        supplyVoltage = 15f;
        limitLower = -11f;
        limitUpper = 11f;
        hysteresis = 0.5f;
        sensorUnits = SensorUnits.MV_PER_UM;
      }
      if (SelectedSensor is LowFreqElectrodynamicSensor)
      {
        sensorSupplySelect = SensorSupplySelect.VOLTAGE;
        supplyVoltage = -24f;
        limitLower = -11.1f;
        limitUpper = -0.9f;
        hysteresis = 0.1f;
        sensorUnits = SensorUnits.MV_PER_MM_PER_S;
      }
      if (SelectedSensor is PiezoElectricICPSensor)
      {
        PiezoElectricICPSensor selectedSensor = (PiezoElectricICPSensor) SelectedSensor;
        switch (sensorBlock.Type)
        {
          case SensorType.ICP_INT_SUPPLY:
            ConnectionType = DixonProfileModule.ProfileDixon.ConnectionTypeEnum.FourWire;
            break;
          case SensorType.ICP:
            ConnectionType = DixonProfileModule.ProfileDixon.ConnectionTypeEnum.TwoWire;
            break;
          default:
            throw new ProfileConstandException("Sensor.Type");
        }
        sensorSupplySelect = SensorSupplySelect.CURRENT;
        supplyVoltage = selectedSensor.CurrentSupply;
        limitLower = 1f;
        limitUpper = 21f;
        hysteresis = 0.5f;
        sensorUnits = SensorUnits.MV_PER_MBAR;
      }
      // The block type is assigned here in the read path as well, as WriteToContainer does for
      // this sensor kind.
      if (SelectedSensor is KistlerVoltageInputComponent)
      {
        SelectedConverter = GetUsedComponent<AbstractConverterComponent>(container, Guid.Parse(basisInfo.GetValueOrFallback<string>("ConverterID" + ChannelNumber.ToString(), Guid.Empty.ToString())));
        sensorBlock.Type = SensorType.ICP_INT_SUPPLY;
        sensorSupplySelect = SensorSupplySelect.DISABLED;
        supplyVoltage = 0.0f;
        limitLower = SelectedConverter.LowerVoltageLimit;
        limitUpper = SelectedConverter.UpperVoltageLimit;
        hysteresis = 0.5f;
        sensorUnits = SensorUnits.NO_UNIT;
      }
      // Repeats WriteToContainer's coarse-range and supply-type switch so that the expected block
      // type and supply match exactly.
      if (SelectedSensor is VoltageInputComponent)
      {
        VoltageInputComponent selectedSensor = (VoltageInputComponent) SelectedSensor;
        CoarseVoltageRangeEnum coarseVoltageRange = selectedSensor.CoarseVoltageRange;
        switch (coarseVoltageRange)
        {
          case CoarseVoltageRangeEnum._0To30Volt:
            switch (selectedSensor.SupplyType)
            {
              case SupplyType.Disabled_Supply:
                sensorBlock.Type = SensorType.ICP_INT_SUPPLY;
                sensorSupplySelect = SensorSupplySelect.DISABLED;
                supplyVoltage = 0.0f;
                break;
              case SupplyType.Positve_Supply_Voltage:
                sensorBlock.Type = SensorType.HALL;
                sensorSupplySelect = SensorSupplySelect.VOLTAGE;
                supplyVoltage = 24f;
                break;
              case SupplyType.Supply_Current:
                sensorBlock.Type = SensorType.ICP_INT_SUPPLY;
                sensorSupplySelect = SensorSupplySelect.CURRENT;
                supplyVoltage = selectedSensor.SupplyCurrent;
                break;
            }
            break;
          case CoarseVoltageRangeEnum._minus15To15Volt:
            switch (selectedSensor.SupplyType)
            {
              case SupplyType.Disabled_Supply:
                sensorBlock.Type = SensorType.PLUS_MINUS_15V;
                sensorSupplySelect = SensorSupplySelect.DISABLED;
                supplyVoltage = 0.0f;
                break;
              case SupplyType.PlusMinus15_Supply_Voltage:
                sensorBlock.Type = SensorType.PLUS_MINUS_15V;
                sensorSupplySelect = SensorSupplySelect.VOLTAGE;
                supplyVoltage = 15f;
                break;
              case SupplyType.Supply_Current:
                sensorBlock.Type = SensorType.SEISMIC_INT_SUPPLY;
                sensorSupplySelect = SensorSupplySelect.CURRENT;
                supplyVoltage = selectedSensor.SupplyCurrent;
                break;
            }
            break;
          case CoarseVoltageRangeEnum._minus30To0Volt:
            switch (selectedSensor.SupplyType)
            {
              case SupplyType.Disabled_Supply:
                sensorBlock.Type = SensorType.EDDYCURRENT;
                sensorSupplySelect = SensorSupplySelect.DISABLED;
                supplyVoltage = 0.0f;
                break;
              case SupplyType.Negativ_Supply_Voltage:
                sensorBlock.Type = SensorType.EDDYCURRENT;
                sensorSupplySelect = SensorSupplySelect.VOLTAGE;
                supplyVoltage = selectedSensor.SupplyVoltage;
                break;
            }
            break;
        }
        limitLower = selectedSensor.MinVoltage;
        limitUpper = selectedSensor.MaxVoltage;
        hysteresis = 0.5f;
        sensorUnits = SensorUnits.NO_UNIT;
      }
      if (SelectedSensor is StaticPressureSensor)
      {
        StaticPressureSensor selectedSensor = (StaticPressureSensor) SelectedSensor;
        sensorBlock.Type = SensorType.HALL;
        sensorSupplySelect = SensorSupplySelect.VOLTAGE;
        supplyVoltage = selectedSensor.VoltageSupply;
        limitLower = selectedSensor.MinVoltage;
        limitUpper = selectedSensor.MaxVoltage;
        hysteresis = 0.1f;
        sensorUnits = SensorUnits.MV_PER_KPA;
      }
      if (SelectedSensor is MagneticPickupSensor)
      {
        Tuple<SensorSupplySelect, float, float, float, float, SensorUnits, CheckMethod> tuple = GetMPUValuesSensorACFilter(sensorBlock);
        sensorSupplySelect = tuple.Item1;
        supplyVoltage = tuple.Item2;
        limitLower = tuple.Item3;
        limitUpper = tuple.Item4;
        hysteresis = tuple.Item5;
        sensorUnits = tuple.Item6;
        checkMethod = tuple.Item7;
      }
      // The custom settings are read after the sensor section but before WriteAcDcValues, because
      // that method reads EnableCustomSettings and the AcDc values. A missing key falls back to 0
      // or false.
      EnableCustomSettings = basisInfo.GetValueOrFallback<bool>(string.Format("SensorInput{0}.CustSetting", ChannelNumber), false);
      AcMin = basisInfo.GetValueOrFallback<float>(string.Format("SensorInput{0}.AC.Min", ChannelNumber), 0.0f);
      AcMax = basisInfo.GetValueOrFallback<float>(string.Format("SensorInput{0}.AC.Max", ChannelNumber), 0.0f);
      DcMin = basisInfo.GetValueOrFallback<float>(string.Format("SensorInput{0}.DC.Min", ChannelNumber), 0.0f);
      DcMax = basisInfo.GetValueOrFallback<float>(string.Format("SensorInput{0}.DC.Max", ChannelNumber), 0.0f);
      AcDcMin = basisInfo.GetValueOrFallback<float>(string.Format("SensorInput{0}.ACDC.Min", ChannelNumber), 0.0f);
      AcDcMax = basisInfo.GetValueOrFallback<float>(string.Format("SensorInput{0}.ACDC.Max", ChannelNumber), 0.0f);
      AcDcHysteresis = basisInfo.GetValueOrFallback<float>(string.Format("SensorInput{0}.ACDC.Hysteresis", ChannelNumber), 0.0f);
      // Glitch suppression is not stored as a key; it is recovered from the filter mode already in
      // the sensor block.
      GlitchSuppressionEnabled = sensorBlock.Filtermode == SensorFilterMode.EXTRA_FILTER_MODE;
      ChannelOkLatchingEnabled = basisInfo.GetValueOrFallback<bool>(string.Format("SensorInput{0}.COkLatchingEnabled", ChannelNumber), false);
      // The stored overwrite falls back to the sensor's nominal sensitivity. Because it is
      // assigned after the sensor and converter selections, the stored value is the last one set
      // in this method.
      OverwriteSensitivity = basisInfo.GetValueOrFallback<float>(string.Format("SensorInput{0}.SensOverwrite", ChannelNumber), SelectedSensor.Sensitivity);
      // Applies the custom AC/DC override with the values just loaded, as in WriteToContainer.
      WriteAcDcValues(ref limitLower, ref limitUpper, ref hysteresis);
      if (!_checkLowerSensorLimitEnabled(SelectedSensor))
        limitLower = float.MinValue;
      if (!_checkUpperSensorLimitEnabled(SelectedSensor))
        limitUpper = float.MaxValue;
      float filterCoefficient;
      SensorFilterMode mode;
      if (GlitchSuppressionEnabled)
      {
        mode = SensorFilterMode.EXTRA_FILTER_MODE;
        filterCoefficient = Dixon6SensorInputViewModel.EXTRA_SENSOR_DC_FILTER_COEFFICIENT;
      }
      else
      {
        mode = SensorFilterMode.DEFAULT_MODE;
        filterCoefficient = 0.0f;
      }
      // Passes the values derived from the restored selections, together with the block, to
      // CheckSensor.
      CheckSensor(sensorBlock, sensorSupplySelect, supplyVoltage, limitLower, limitUpper, hysteresis, sensorUnits, checkMethod, mode, filterCoefficient);
      // Called last so that every assignment above counts as the original state.
      SetOriginals();
    }

    /// <summary>
    /// After the base reset, the sensitivity overwrite is set back to DefaultSensitivity through
    /// PropertyHelper.ForcePropertyChange.
    /// </summary>
    public override void ResetCustomSetting()
    {
      base.ResetCustomSetting();
      PropertyHelper.ForcePropertyChange<float>(x => OverwriteSensitivity = x, DefaultSensitivity);
    }

    /// <summary>
    /// Returns early when the value is unchanged, so no notifications are raised.
    /// </summary>
    public override void SetCustomSettings(bool value)
    {
      if (EnableCustomSettings == value)
        return;
      EnableCustomSettings = value;
      // These properties depend on EnableCustomSettings (for example, OverwriteSensitivity is
      // Active only through it), so bindings must re-evaluate them after a toggle.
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

    /// <summary>
    /// Replaces the derived window with the user's AC/DC values only when custom settings are on
    /// and the current sensor type enables the AC/DC override. Otherwise the references are left
    /// untouched. Example: a derived window of -18.5..-1.5 becomes 2..18 when AcDcMin is 2 and
    /// AcDcMax is 18.
    /// </summary>
    protected virtual void WriteAcDcValues(
      ref float inputRangeMin,
      ref float inputRangeMax,
      ref float inputRangeHysteresis)
    {
      if (!EnableCustomSettings || !acDcOptRangeEnable)
        return;
      inputRangeMin = AcDcMin;
      inputRangeMax = AcDcMax;
      inputRangeHysteresis = AcDcHysteresis;
    }

    /// <summary>
    /// A KistlerVoltageInputComponent gets a KistlerConverter default through UpdateConverter. The
    /// visibility of the overwrite field is raised for every sensor change because it depends only
    /// on the sensor type.
    /// </summary>
    protected override void OnSelectedSensorChanged()
    {
      base.OnSelectedSensorChanged();
      if (SelectedSensor is KistlerVoltageInputComponent)
        UpdateConverter<KistlerConverter>();
      RaisePropertyChanged("OverwriteSensitivityVisible");
    }

    /// <summary>
    /// Picks a default converter for the requested converter type and then keeps, replaces or
    /// clears the current selection. Each IsAssignableFrom test passes when Tconv is that converter
    /// class or one of its base types; the tests run in order, and a later match overrides an
    /// earlier one. Does nothing when no component database is set.
    /// </summary>
    protected override void UpdateConverter<Tconv>(string defaultConvName = "CON 011 -2/-18V")
    {
      if (_componentDatabase == null)
        return;
      AbstractConverterComponent defaultConverter = _componentDatabase.DefaultComponent.DefaultConverter;
      if (typeof (Tconv).IsAssignableFrom(typeof (ICONConverter)))
        defaultConverter = _componentDatabase.DefaultComponent.DefaultICONConverterDynamic;
      if (typeof (Tconv).IsAssignableFrom(typeof (EZ1000Converter)))
      {
        defaultConverter = _componentDatabase.DefaultComponent.DefaultEZConverter;
        // Clearing the backing field directly, without going through the property, makes the next
        // step treat the selection as empty, so the EZ default is always assigned.
        _selectedConverter = null;
      }
      // The ConverterComponent exclusion keeps that type from selecting the Kistler default. A
      // match also clears the backing field, so the Kistler default replaces any current
      // selection.
      if (typeof (Tconv).IsAssignableFrom(typeof (KistlerConverter)) && typeof (Tconv) != typeof (ConverterComponent))
      {
        defaultConverter = _componentDatabase.DefaultComponent.DefaultKistlerConverter;
        _selectedConverter = null;
      }
      if (SelectedConverter == null)
      {
        SelectedConverter = defaultConverter;
      }
      else
      {
        // An exact type comparison is used, so a converter of a derived or different class is
        // cleared to null and the method returns without applying the default.
        if (typeof (Tconv) != SelectedConverter.GetType())
        {
          SelectedConverter = null;
          return;
        }
        // A converter of the right type that is no longer in the database (no component with the
        // same ID) is replaced by the default.
        if (_componentDatabase.GetComponent<Tconv>((Func<Tconv, bool>) (c => ((BaseComponent) (object) c).ID == SelectedConverter.ID)).FirstOrDefault<Tconv>() == null)
          SelectedConverter = defaultConverter;
      }
    }

    /// <summary>
    /// A KistlerVoltageInputComponent is counted as using a converter in addition to the base rule.
    /// </summary>
    public override bool UsesConverter => base.UsesConverter || SelectedSensor is KistlerVoltageInputComponent;

    /// <summary>
    /// For a KistlerVoltageInputComponent, the base result is replaced by a KistlerConverter
    /// selection dialog. The dialog is preselected with the current converter only when it is a
    /// KistlerConverter ("as" yields null otherwise) and no filter is applied.
    /// </summary>
    protected override BaseComponent SelectConverterAccordingToSelectedSensor(
      BaseComponent converter)
    {
      BaseComponent converterAccordingToSelectedSensor = base.SelectConverterAccordingToSelectedSensor(converter);
      if (SelectedSensor is KistlerVoltageInputComponent)
        converterAccordingToSelectedSensor = _componentSelectionService.ShowSelectionDialog<KistlerConverter>(SelectedConverter as KistlerConverter, (Func<KistlerConverter, bool>) null);
      return converterAccordingToSelectedSensor;
    }

    /// <summary>
    /// Chooses the converter dialog by sensor name. Two filter variants come from
    /// GetFilterForConverterSelection. One name is limited to EZ1000Converter, and any other
    /// eddy-current name gets an unfiltered ConverterComponent dialog. A sensor that is not an
    /// EddyCurrentSensor always gets the EZ1000Converter dialog.
    /// </summary>
    protected override BaseComponent SelectEddyCurrentConverter()
    {
      if (SelectedSensor is EddyCurrentSensor)
      {
        switch (SelectedSensor.NameId)
        {
          case "lblPR6422":
          case "lblPR6423":
            return (BaseComponent) _componentSelectionService.ShowSelectionDialog<AbstractConverterComponent>(SelectedConverter, GetFilterForConverterSelection(false));
          case "lblPR6424":
          case "lblPR6425":
          case "lblPR6426":
            return (BaseComponent) _componentSelectionService.ShowSelectionDialog<AbstractConverterComponent>(SelectedConverter, GetFilterForConverterSelection(true));
          case "lblPR6426Custom002":
            return (BaseComponent) _componentSelectionService.ShowSelectionDialog<AbstractConverterComponent>(SelectedConverter as EZ1000Converter, (Func<AbstractConverterComponent, bool>) (c => c is EZ1000Converter));
          default:
            return (BaseComponent) _componentSelectionService.ShowSelectionDialog<ConverterComponent>(SelectedConverter as ConverterComponent, (Func<ConverterComponent, bool>) null);
        }
      }
      else
      {
        return (BaseComponent) _componentSelectionService.ShowSelectionDialog<EZ1000Converter>(SelectedConverter as EZ1000Converter, (Func<EZ1000Converter, bool>) null);
      }
    }

    /// <summary>
    /// Fills the voltage range, the volts-to-SI factor, the valid AC, DC and AC/DC ranges, the
    /// option flags and the unit for the current sensor. It is skipped when no sensor is selected
    /// or UpdateRangesAndCoSpecial returns true. Unlike Write and Read, this is an else-if chain,
    /// so only the first matching branch applies. The warning limits and the ex-protection override
    /// after the chain always run.
    /// </summary>
    protected override void UpdateRangesAndCo()
    {
      if (SelectedSensor != null && !UpdateRangesAndCoSpecial())
      {
        // An eddy-current sensor without a converter fails this test and the chain moves on, so
        // these ranges are set only once a converter is chosen.
        if (SelectedSensor is AbstractEddyCurrentSensor && SelectedConverter != null)
        {
          VoltageRangeMin = -30.5f;
          VoltageRangeMax = 0.5f;
          // The factor is the sensor's Volt2Value scaled by the converter's SensitivityFactor.
          _volt2SIFactor = (double) SelectedSensor.Volt2Value * SelectedConverter.SensitivityFactor;
          _validACRangeMin = -5.0;
          _validACRangeMax = 5.0;
          _validDCRangeMin = -18.0;
          _validDCRangeMax = -2.0;
          // The AC/DC window uses the same ±0.5 widening of the converter limits as
          // WriteToContainer, so the defaults match what is written.
          _validACDCRangeMin = SelectedConverter.LowerVoltageLimit - 0.5f;
          _validACDCRangeMax = SelectedConverter.UpperVoltageLimit + 0.5f;
          _validACDCRangeHysteresis = 0.5f;
          acDcOptRangeEnable = true;
          acOptRangeEnable = true;
          dcOptRangeEnable = true;
          _unitId = "unit_micrometer";
          _selectedSensorType = SelectedSensor.GetType();
        }
        else if (SelectedSensor is SeismicSensor)
        {
          SeismicSensor seismicSensor = (SeismicSensor) SelectedSensor;
          VoltageRangeMin = -15.5f;
          VoltageRangeMax = 15.5f;
          _volt2SIFactor = SelectedSensor.Volt2Value;
          _validACRangeMin = -4.0;
          _validACRangeMax = 4.0;
          // The DC minimum scales with the sensor impedance. Example: an impedance of 10000 gives
          // 10000 × 0.0001 × 0.75 = 0.75.
          _validDCRangeMin = seismicSensor.Impedance * 0.0001f * 0.75;
          _validDCRangeMax = 10.0;
          _validACDCRangeMin = -5.5f;
          _validACDCRangeMax = 10.5f;
          _validACDCRangeHysteresis = 0.5f;
          acDcOptRangeEnable = true;
          acOptRangeEnable = true;
          dcOptRangeEnable = true;
          _unitId = "unit_millimeter_per_second";
          _selectedSensorType = SelectedSensor.GetType();
        }
        else if (SelectedSensor is LowFreqSeismicSensor)
        {
          VoltageRangeMin = -15.5f;
          VoltageRangeMax = 15.5f;
          _volt2SIFactor = SelectedSensor.Volt2Value;
          _validACRangeMin = -4.0;
          _validACRangeMax = 4.0;
          _validDCRangeMin = -10.0;
          _validDCRangeMax = 10.0;
          _validACDCRangeMin = -11f;
          _validACDCRangeMax = 11f;
          _validACDCRangeHysteresis = 0.5f;
          acDcOptRangeEnable = true;
          acOptRangeEnable = true;
          dcOptRangeEnable = true;
          _unitId = "unit_millimeter_per_second";
          _selectedSensorType = SelectedSensor.GetType();
        }
        else if (SelectedSensor is IvpSensor)
        {
          VoltageRangeMin = -15.5f;
          VoltageRangeMax = 15.5f;
          _volt2SIFactor = SelectedSensor.Volt2Value;
          _validACRangeMin = -5.0;
          _validACRangeMax = 5.0;
          _validDCRangeMin = -5.0;
          _validDCRangeMax = 5.0;
          _validACDCRangeMin = -11f;
          _validACDCRangeMax = 11f;
          _validACDCRangeHysteresis = 0.5f;
          acDcOptRangeEnable = true;
          acOptRangeEnable = true;
          dcOptRangeEnable = true;
          _unitId = "unit_micrometer";
          _selectedSensorType = SelectedSensor.GetType();
        }
        else if (SelectedSensor is PiezoElectricSensor || SelectedSensor is PiezoElectricICPSensor)
        {
          VoltageRangeMin = -0.5f;
          VoltageRangeMax = 30.5f;
          PiezoElectricSensor piezoSensor = SelectedSensor as PiezoElectricSensor;
          _volt2SIFactor = SelectedSensor.Volt2Value;
          // Only a PiezoElectricSensor supplies its own AC range; an ICP sensor falls back to ±4.
          _validACRangeMin = piezoSensor != null ? piezoSensor.ValidACRangeMin : -4.0;
          _validACRangeMax = piezoSensor != null ? piezoSensor.ValidACRangeMax : 4.0;
          _validDCRangeMin = 2.0;
          _validDCRangeMax = 20.0;
          // For a CE134 sensor the AC/DC window follows the converter limits ±0.5 when a converter
          // is set; every other case uses the fixed 1..21 window.
          _validACDCRangeMin = SelectedSensorIsCE134 ? (SelectedConverter != null ? SelectedConverter.LowerVoltageLimit - 0.5f : 1f) : 1f;
          _validACDCRangeMax = SelectedSensorIsCE134 ? (SelectedConverter != null ? SelectedConverter.UpperVoltageLimit + 0.5f : 21f) : 21f;
          _validACDCRangeHysteresis = 0.5f;
          acDcOptRangeEnable = true;
          acOptRangeEnable = true;
          dcOptRangeEnable = true;
          _unitId = SelectedSensor.MeasuringUnitId;
          DefaultSensitivity = SelectedSensor.Sensitivity;
          // Both values are reset to the nominal sensitivity, so any overwrite is replaced on
          // every range update. The property setter then recomputes _volt2SIFactor as 1000 /
          // sensitivity, which replaces the Volt2Value assigned above. Example: a sensitivity of
          // 100 gives a factor of 10.
          OverwriteSensitivity = SelectedSensor.Sensitivity;
          _selectedSensorType = SelectedSensor.GetType();
        }
        else if (SelectedSensor is VoltageDrivenPiezoElectricSensor)
        {
          VoltageRangeMin = -30.5f;
          VoltageRangeMax = 0.5f;
          _volt2SIFactor = SelectedSensor.Volt2Value;
          _validACRangeMin = -4.0;
          _validACRangeMax = 4.0;
          _validDCRangeMin = -18.5;
          _validDCRangeMax = -1.5;
          _validACDCRangeMin = -18.5f;
          _validACDCRangeMax = -1.5f;
          _validACDCRangeHysteresis = 0.5f;
          acDcOptRangeEnable = true;
          acOptRangeEnable = true;
          dcOptRangeEnable = true;
          _unitId = SelectedSensor.MeasuringUnitId;
          DefaultSensitivity = SelectedSensor.Sensitivity;
          // Goes through the same setter as the piezo case, so the 1000 / sensitivity factor also
          // replaces Volt2Value here.
          OverwriteSensitivity = SelectedSensor.Sensitivity;
          _selectedSensorType = SelectedSensor.GetType();
        }
        else if (SelectedSensor is HallSensor)
        {
          VoltageRangeMin = -0.5f;
          VoltageRangeMax = 30.5f;
          _volt2SIFactor = SelectedSensor.Volt2Value;
          _validACRangeMin = -12.0;
          _validACRangeMax = 12.0;
          _validDCRangeMin = 0.0;
          _validDCRangeMax = 24.0;
          // The Hall branch does not assign the AC/DC window. The AC/DC override is disabled for
          // this sensor kind, so WriteAcDcValues leaves the derived window untouched.
          _validACDCRangeHysteresis = 0.5f;
          acDcOptRangeEnable = false;
          acOptRangeEnable = true;
          dcOptRangeEnable = true;
          _unitId = "unit_volt";
          _selectedSensorType = SelectedSensor.GetType();
        }
        else if (SelectedSensor is LowFreqElectrodynamicSensor)
        {
          VoltageRangeMin = -15.5f;
          VoltageRangeMax = 15.5f;
          _volt2SIFactor = SelectedSensor.Volt2Value;
          _validACRangeMin = -5.0;
          _validACRangeMax = 5.0;
          _validDCRangeMin = -11.0;
          _validDCRangeMax = -1.0;
          _validACDCRangeMin = -11.1f;
          _validACDCRangeMax = -0.9f;
          _validACDCRangeHysteresis = 0.1f;
          acDcOptRangeEnable = true;
          acOptRangeEnable = true;
          dcOptRangeEnable = true;
          _unitId = SelectedSensor.MeasuringUnitId;
          _selectedSensorType = SelectedSensor.GetType();
        }
        else if (SelectedSensor is AbstractVoltageInputComponent)
        {
          // Ranges are set only for the Kistler pair with a KistlerConverter. A Kistler input with
          // some other non-null converter sets none of the ranges inside this branch.
          if (SelectedSensor is KistlerVoltageInputComponent && SelectedConverter != null)
          {
            KistlerConverter selectedConverter = SelectedConverter as KistlerConverter;
            if (selectedConverter != null)
            {
              VoltageRangeMin = -0.5f;
              VoltageRangeMax = 30.5f;
              // This first factor uses the chain sensitivity before the overwrite is reset. The
              // OverwriteSensitivity assignment below runs the setter, which recomputes the factor
              // with the converter's sensitivity. Example: a sensor sensitivity of 2 and a
              // converter sensitivity of 10 give a chain of 20 and a factor of 50.
              _volt2SIFactor = 1000.0 / MeasureChainSensitivity;
              _validACRangeMin = -5.0;
              _validACRangeMax = 5.0;
              _validDCRangeMin = selectedConverter.LowerVoltageLimit;
              _validDCRangeMax = selectedConverter.UpperVoltageLimit;
              _validACDCRangeMin = selectedConverter.LowerVoltageLimit;
              _validACDCRangeMax = selectedConverter.UpperVoltageLimit;
              DefaultSensitivity = selectedConverter.Sensitivity;
              OverwriteSensitivity = selectedConverter.Sensitivity;
            }
          }
          else
          {
            VoltageInputComponent voltageInput = SelectedSensor as VoltageInputComponent;
            if (voltageInput != null)
            {
              VoltageRangeMin = voltageInput.VoltageRangeMin;
              VoltageRangeMax = voltageInput.VoltageRangeMax;
              _volt2SIFactor = SelectedSensor.Volt2Value;
              // The AC range is centred on zero with half the voltage span on each side. Example:
              // MinVoltage 0 and MaxVoltage 10 give a span of 10, so the range is ±5.
              double voltageSpan = Math.Abs((double) voltageInput.MaxVoltage - (double) voltageInput.MinVoltage);
              _validACRangeMin = -(voltageSpan / 2.0);
              _validACRangeMax = voltageSpan / 2.0;
              _validDCRangeMin = voltageInput.MinVoltage;
              _validDCRangeMax = voltageInput.MaxVoltage;
              _validACDCRangeMin = voltageInput.MinVoltage;
              _validACDCRangeMax = voltageInput.MaxVoltage;
            }
          }
          _validACDCRangeHysteresis = 0.5f;
          acDcOptRangeEnable = true;
          acOptRangeEnable = true;
          dcOptRangeEnable = true;
          _unitId = SelectedSensor.MeasuringUnitId;
          _selectedSensorType = SelectedSensor.GetType();
        }
        else if (SelectedSensor is MagneticPickupSensor)
        {
          VoltageRangeMin = -30.5f;
          VoltageRangeMax = 30.5f;
          _volt2SIFactor = SelectedSensor.Volt2Value;
          _validACRangeMin = -24.0;
          _validACRangeMax = 24.0;
          _validDCRangeMin = -24.0;
          _validDCRangeMax = 24.0;
          // The AC/DC window is unbounded and the AC/DC override is disabled for magnetic pickups,
          // matching the fact that their write limits come from GetMPUValuesSensorACFilter.
          _validACDCRangeHysteresis = 0.0f;
          _validACDCRangeMin = float.MinValue;
          _validACDCRangeMax = float.MaxValue;
          acDcOptRangeEnable = false;
          acOptRangeEnable = true;
          dcOptRangeEnable = true;
          _unitId = SelectedSensor.MeasuringUnitId;
          _selectedSensorType = SelectedSensor.GetType();
        }
        else
        {
          // The final fallback handles static pressure sensors only; any other sensor type leaves
          // every range field as it was. The AC override is disabled here.
          StaticPressureSensor pressureSensor = SelectedSensor as StaticPressureSensor;
          if (pressureSensor != null)
          {
            VoltageRangeMin = -0.5f;
            VoltageRangeMax = 30.5f;
            _volt2SIFactor = SelectedSensor.Volt2Value;
            _validACRangeMin = -4.5;
            _validACRangeMax = 4.5;
            _validDCRangeMin = pressureSensor.MinVoltage;
            _validDCRangeMax = pressureSensor.MaxVoltage;
            _validACDCRangeMin = pressureSensor.MinVoltage;
            _validACDCRangeMax = pressureSensor.MaxVoltage;
            _validACDCRangeHysteresis = 0.1f;
            acDcOptRangeEnable = true;
            acOptRangeEnable = false;
            dcOptRangeEnable = true;
            _unitId = SelectedSensor.MeasuringUnitId;
            _selectedSensorType = SelectedSensor.GetType();
          }
        }
      }
      // The warning limits are copied before the ex-protection override, so they keep the
      // sensor-derived DC range.
      DcRangeMaxWarn = _validDCRangeMax;
      DcRangeMinWarn = _validDCRangeMin;
      if (UsesExProtection)
      {
        BaseComponent selectedExProtection = SelectedExProtection;
        // Only a custom ex-protection component that does not use the default DC range replaces
        // the valid DC range with its own bounds.
        if (selectedExProtection != null && selectedExProtection.IsCustomComponent && !SelectedExProtection.UseDefaultDCRange)
        {
          _validDCRangeMax = SelectedExProtection.DCRangeMax;
          _validDCRangeMin = SelectedExProtection.DCRangeMin;
        }
      }
      // Raised for every call, including a skipped update, so dependents refresh either way.
      OnRangesAndCoChanged();
    }

    /// <summary>
    /// Receives the change detector's result. HasChanges stays true while either this channel or
    /// the bypass view model has unsaved edits.
    /// </summary>
    private void SetHasChanges(bool hasChanges)
    {
      HasChanges = hasChanges || BypassAffectsCokViewModel.HasChanges;
    }
  }
}
