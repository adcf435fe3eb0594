/*
 * Builds the low-frequency relative shaft vibration S-max profile for Zalmevan2 monitors and its
 * MEF-exported factory. Both sensor inputs accept only eddy current sensors, default to the
 * dynamic eddy current sensor, default converter and default Ex protection, and feed one
 * SmaxRsvLfMeasurementViewModel. The factory creates a blank profile or reads one back from a
 * Wendy config whose basis block holds this exact name and version. It keeps a two-entry
 * displacement evaluation list in step with the current culture.
 */
using CommonDAVFramework.Attributes;
using CommonDeviceInterface.Profile;
using CommonDeviceInterfaces.ComponentsDatabase;
using CommonDeviceInterfaces.Device;
using CommonProfileModule.Profile;
using CommonProfileModule.Profile.SMax;
using CommonProfileModule.Profile.SMax.RelativShaftVibrationLF;
using CommonServiceLocator;
using CommonUIInterface.I18n;
using CommonUIInterfaces.I18n;
using DravaRia.AtgCommunication;
using Prism.Events;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Windows;
using WendyBaseInterface.Config;
using ZalmevanBaseInterface;

namespace CommonProfileModule.ProfileZalmevan2.SMax.RelativShaftVibrationLF
{
  [I18NAttribute("CommonProfileModule")]
  public class Zalmevan2MonitorSMaxRsvLfProfile : AbstractZalmevan2SMaxProfile
  {
    /// <summary>
    /// The Lf suffix makes the exact match in CreateFromConfig reject configs saved under
    /// Zalmevan2RelativeShaftVibrationSmax, and the reverse holds for that profile's factory.
    /// </summary>
    public const string PROFILE_NAME = "Zalmevan2RelativeShaftVibrationSmaxLf";
    /// <summary>
    /// Compared exactly with the stored Profile.Version.
    /// </summary>
    public const string PROFILE_VERSION = "0.0";

    protected override AbstractSMaxMeasurementViewModel CreateMeasurement(
      WendyBaseInterface.WendyProfile.ISensorInput input1,
      WendyBaseInterface.WendyProfile.ISensorInput input2)
    {
      return new SmaxRsvLfMeasurementViewModel(input1, input2);
    }

    public override string ProfileName => PROFILE_NAME;

    public override string ProfileVersion => PROFILE_VERSION;

    protected override SensorInputViewModel CreateSensorInput1()
    {
      // Same sensor filter as the non-LF relative shaft profile; both limit-check delegates are
      // null.
      SensorInputViewModel sensorInputViewModel = new SensorInputViewModel(1, ChannelEnum.ChannelComb, (Func<SensorComponent, bool>) (x => x is CommonDeviceInterface.ComponentsDatabase.AbstractEddyCurrentSensor), checkLowerSensorLimitEnabled: (Func<SensorComponent, bool>) null, checkUpperSensorLimitEnabled: (Func<SensorComponent, bool>) null)
      {
        SelectedSensor = this._componentDatabase.DefaultComponent.DefaultEddyCurrentSensorDynamic,
        SelectedConverter = this._componentDatabase.DefaultComponent.DefaultConverter,
        SelectedExProtection = this._componentDatabase.DefaultComponent.DefaultExProtection
      };
      // Called after the initializer, so the three defaults are already assigned.
      sensorInputViewModel.SetOriginals();
      return sensorInputViewModel;
    }

    protected override SensorInputViewModel CreateSensorInput2(SensorInputViewModel firstChannel)
    {
      // Receives the first channel's view model; its filter repeats input 1's.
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
    /// Null when the key is missing from the shared dictionary.
    /// </summary>
    protected override string GetReportProfileNames() => i18nManager.GetResourceDictionary("SharedDictionaries_Gobal")["lblSMaxRelativeShaftVibrationLf"] as string;

    protected override string GetReportProfileId() => "lblRptProfile";
  }

  /// <summary>
  /// Creates and reads back the Zalmevan2MonitorSMaxRsvLfProfile; a config with another profile name or version is left
  /// to the other factories.
  /// </summary>
  [Export(typeof(AbstractConfigProfileFactory))]
  [Export(typeof(AbstractCombinedConfigProfileFactory))]
  public class Zalmevan2MonitorSMaxRsvLfProfileFactory : AbstractCombinedConfigProfileFactory
  {
    [ImportingConstructor]
    public Zalmevan2MonitorSMaxRsvLfProfileFactory(IEventAggregator eventAggregator)
      : base("CommonProfileModule", "lblSMaxRelativeShaftVibrationLf")
    {
      // Culture changes are delivered on the UI thread and rebuild the evaluation list.
      eventAggregator.GetEvent<CurrentCultureChangedEvent>().Subscribe(new Action<string>(this.OnCurrentCultureChanged), ThreadOption.UIThread);
      // First fill, before any culture change.
      this.SetSupportedEvaluations();
    }

    private void OnCurrentCultureChanged(string culture) => this.SetSupportedEvaluations();

    public override string ProfileName4Remoting => "Relative Shaft Vibration - low frequency";

    public override uint ProfileVersionPriority => 3;

    public override AbstractConfigProfile CreateFromConfig(IDeviceConfig config)
    {
      // Non-Wendy configs skip to the null return.
      if (config is AbstractWendyConfig wendyConfig)
      {
        BasisInfo block = wendyConfig.ConfigContainer.GetBlock<BasisInfo>((byte) 10, (byte) 1);
        // The paths are checked first, so GetValue only runs on entries that are present; any
        // mismatch gives null and leaves the config to another factory.
        if (block != null && block.PathExist("Profile.Name") && block.PathExist("Profile.Version") && block.GetValue<string>("Profile.Name") == Zalmevan2MonitorSMaxRsvLfProfile.PROFILE_NAME && block.GetValue<string>("Profile.Version") == Zalmevan2MonitorSMaxRsvLfProfile.PROFILE_VERSION)
        {
          Zalmevan2MonitorSMaxRsvLfProfile profile = new Zalmevan2MonitorSMaxRsvLfProfile();
          // The fresh profile's defaults come first, then the stored values are read into it.
          profile.ReadFromContainer((IDeviceConfig) wendyConfig);
          return (AbstractConfigProfile) profile;
        }
      }
      return (AbstractConfigProfile) null;
    }

    /// <summary>
    /// Joins the localized evaluation names with ", ".
    /// </summary>
    public void SetSupportedEvaluations()
    {
      // The manager is looked up through the service locator at call time, including when called
      // from the culture change handler.
      ResourceDictionary resourceDictionary = ServiceLocator.Current.GetInstance<Ii18nManager>().GetResourceDictionary("CommonProfileModule");
      List<string> evaluations = new List<string>();
      // Two displacement evaluations, 0-P then P-P; with both keys present the result is "X, Y",
      // and a missing key leaves empty text.
      evaluations.Add(resourceDictionary["lblSmaxDisplacement0P"] as string);
      evaluations.Add(resourceDictionary["lblSmaxDisplacementPP"] as string);
      this.SupportedEvaluations = string.Join(", ", evaluations);
    }

    public override bool SupportsDevice(IDevice device)
    {
      // Accepts either Zalmevan2 monitor type; a new type object is made on each call, and a null
      // device passes a null DeviceType.
      return new Zalmevan2MonitorDeviceType().DeviceTypeEqual(device?.DeviceType) ||
             new Zalmevan2HW8MonitorDeviceType().DeviceTypeEqual(device?.DeviceType);
    }

    /// <summary>
    /// Defaults only; no config is read.
    /// </summary>
    public override AbstractConfigProfile CreateNew() => (AbstractConfigProfile) new Zalmevan2MonitorSMaxRsvLfProfile();
  }
}
