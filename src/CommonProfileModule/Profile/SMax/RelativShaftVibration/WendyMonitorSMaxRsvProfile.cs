/*
 * Concrete SMax profile for relative shaft vibration. Both channels default to the component
 * database's dynamic eddy-current sensor, converter and ex protection, and the sensor filter
 * admits only AbstractEddyCurrentSensor components. Channel 2 is a second-sensor input linked to
 * channel 1, and the measurement is an SmaxRsvMeasurementViewModel over both inputs. The profile
 * name and version returned here are the values AbstractSMaxProfile writes to the container
 * metadata and checks when reading.
 */
using CommonDAVFramework.Attributes;
using CommonDeviceInterfaces.ComponentsDatabase;
using CommonDeviceInterface.Profile;
using System;

namespace CommonProfileModule.Profile.SMax.RelativShaftVibration
{
  [I18NAttribute("CommonProfileModule")]
  public class WendyMonitorSMaxRsvProfile : AbstractSMaxProfile
  {
    public const string PROFILE_NAME = "WendyRelativeShaftVibrationSmax";
    public const string PROFILE_VERSION = "0.0";

    protected override AbstractSMaxMeasurementViewModel CreateMeasurement(
      WendyBaseInterface.WendyProfile.ISensorInput input1,
      WendyBaseInterface.WendyProfile.ISensorInput input2)
    {
      // Passes the _input1 and _input2 fields rather than the parameters; InitSubviewmodels
      // assigns both fields before calling this and passes the same objects in as the parameters.
      return new SmaxRsvMeasurementViewModel((WendyBaseInterface.WendyProfile.ISensorInput) this._input1, (WendyBaseInterface.WendyProfile.ISensorInput) this._input2);
    }

    public override string ProfileName => "WendyRelativeShaftVibrationSmax";

    public override string ProfileVersion => "0.0";

    protected override SensorInputViewModel CreateSensorInput1()
    {
      // Runs from the base constructor, so the defaults are read from _componentDatabase as
      // resolved there. Lower and upper sensor limit checks are not enabled.
      SensorInputViewModel sensorInputViewModel = new SensorInputViewModel(1, ChannelEnum.ChannelComb, (Func<SensorComponent, bool>) (x => x is CommonDeviceInterface.ComponentsDatabase.AbstractEddyCurrentSensor), checkLowerSensorLimitEnabled: (Func<SensorComponent, bool>) null, checkUpperSensorLimitEnabled: (Func<SensorComponent, bool>) null)
      {
        SelectedSensor = this._componentDatabase.DefaultComponent.DefaultEddyCurrentSensorDynamic,
        SelectedConverter = this._componentDatabase.DefaultComponent.DefaultConverter,
        SelectedExProtection = this._componentDatabase.DefaultComponent.DefaultExProtection
      };
      // Called after the defaults are assigned, so it runs with the default sensor, converter and
      // ex protection already selected.
      sensorInputViewModel.SetOriginals();
      return sensorInputViewModel;
    }

    protected override SensorInputViewModel CreateSensorInput2(SensorInputViewModel firstChannel)
    {
      // Receives channel 1 as firstChannel, which is why the base creates input 1 before this one.
      SensorInputSecondSensorViewModel sensorInputViewModel = new SensorInputSecondSensorViewModel(2, ChannelEnum.ChannelComb, (Func<SensorComponent, bool>) (x => x is CommonDeviceInterface.ComponentsDatabase.AbstractEddyCurrentSensor), firstChannel, (Func<SensorComponent, bool>) null, (Func<SensorComponent, bool>) null)
      {
        SelectedSensor = this._componentDatabase.DefaultComponent.DefaultEddyCurrentSensorDynamic,
        SelectedConverter = this._componentDatabase.DefaultComponent.DefaultConverter,
        SelectedExProtection = this._componentDatabase.DefaultComponent.DefaultExProtection
      };
      sensorInputViewModel.SetOriginals();
      return sensorInputViewModel;
    }

    /// <summary>
    /// Looks the label up in the SharedDictionaries_Gobal resource dictionary; the as cast yields
    /// null if the entry is not a string.
    /// </summary>
    protected override string GetReportProfileNames() => i18nManager.GetResourceDictionary("SharedDictionaries_Gobal")["lblSMaxRelativeShaftVibration"] as string;

    protected override string GetReportProfileId() => "lblRptProfile";
  }
}
