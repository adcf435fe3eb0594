/*
 * Builds and registers through MEF the factory for the Dixon5 absolute bearing vibration part.
 * FitsToConfig matches a channel by the name and version stored in the container's component
 * metadata, Create returns a new part for that channel, and SupportsDevice accepts either of two
 * monitor card device types. The supported-evaluation text is built once in the constructor and
 * rebuilt on every culture change, so it follows the active language.
 */
using System.Collections.Generic;
using System.ComponentModel.Composition;
using DravaRia.AtgCommunication;
using CommonDeviceInterfaces.Device;
using CommonUIInterface.I18n;
using CommonUIInterfaces.I18n;
using DixonBaseInterface;
using DixonProfileModule.Interfaces;
using DixonProfileModule.ProfileDixon;
using DixonProfileModule.ProfileDixon.Dual;
using ObriVex;
using WendyBaseInterface;
using WendyBaseInterface.WendyProfil;
using Prism.Events;
using CommonDeviceInterface.ComponentsDatabase;
using System.Windows;

namespace JalteRo.Profile.Dual.AbsoluteBearingVibration {


  using CommonDeviceInterface.ComponentsDatabase;

  /// <summary>
  /// Exported under the abstract factory contract, so MEF composition finds it together with the
  /// other part factories.
  /// </summary>
  [Export(typeof(AbstractCommonSingleChannelPartFactory))]
  public class Dixon5AbsoluteBearingVibrationSingleChannelPartFactory : AbstractVibrationSingleChannelPartFactory

{
    private readonly Ii18nManager _i18nManager;

    /// <summary>
    /// Order matters here: the i18n manager is stored before SetSupportedEvaluations reads it.
    /// "JalteRo" is also the resource dictionary name read for the evaluation labels.
    /// </summary>
    [ImportingConstructor]
    public Dixon5AbsoluteBearingVibrationSingleChannelPartFactory(IEventAggregator eventAggregator,
                                 Ii18nManager i18nManager)
        : base("JalteRo", "lblAbsoluteBearingVibration", Dixon5AbsoluteBearingVibrationSingleChannelPart.PROFILE_PART_NAME_DIXON5, Dixon5AbsoluteBearingVibrationSingleChannelPart.PROFILE_PART_VERSION_DIXON5) {
      _i18nManager = i18nManager;
      // With ThreadOption.UIThread, Prism delivers the handler on the UI thread, whichever thread
      // raised the culture change.
      eventAggregator.GetEvent<CurrentCultureChangedEvent>().Subscribe(OnCurrentCultureChanged, ThreadOption.UIThread);
      SetSupportedEvaluations();

    }

    /// <summary>
    /// The culture string is not used; the labels are re-read from the dictionary the i18n manager
    /// returns.
    /// </summary>
    private void OnCurrentCultureChanged(string culture) {
      SetSupportedEvaluations();
    }

    public override AbstractCommonSingleChannelPart Create(byte channelNo, AbstractDigitalInViewModel _feederDI, IBasicOperationModeSettings _basicFeeder) {
      return new Dixon5AbsoluteBearingVibrationSingleChannelPart(channelNo, _feederDI, _basicFeeder);
    }

    /// <summary>
    /// Prüft ob der ProfilePart am SPS-Kanal konfiguriert wurde
    /// </summary>
    /// <param name="channelNo"></param>
    /// <param name="configContainer"></param>
    /// <returns></returns>
    public override bool FitsToConfig(byte channelNo, AtgContainer configContainer) {
      // Returns false when block 1 at the component metadata address is missing; otherwise the
      // stored name must equal ProfilePartName and the stored version must pass the part's
      // IsValidProfileVersion.
      BasisInfo docBasisInfo = configContainer.GetBlock<BasisInfo>(BlockAddress.COMPONENT_METADATA, 1);
      if (docBasisInfo != null) {
        string profVersion = docBasisInfo.GetValue<string>(AbstractSingleChannelPartFactory.GetProfilePartVersionPath(channelNo));
        if (docBasisInfo.GetValue<string>(AbstractSingleChannelPartFactory.GetProfilePartNamePath(channelNo)) == ProfilePartName
            && Dixon5AbsoluteBearingVibrationSingleChannelPart.IsValidProfileVersion(profVersion)) {
          return true;
        }
      }

      return false;
    }
    public override bool SupportsDevice(IWendyDevice device) {
      // The device may be null; the null-conditional operator then passes a null device type to
      // both comparisons instead of throwing here.
      return new Dixon5MonitorCardDeviceType().DeviceTypeEqual(device?.DeviceType) || new Dixon5MonitorCardHW8DeviceType().DeviceTypeEqual(device?.DeviceType);
    }

    public void SetSupportedEvaluations() {
      ResourceDictionary dic = _i18nManager.GetResourceDictionary("JalteRo");
      List<string> evaluations = new List<string>();
      // A dictionary value that is not a string becomes null through "as" and contributes only the
      // separator to the joined text.
      evaluations.Add(dic["lblAcceleration0P"] as string);
      evaluations.Add(dic["lblAccelerationPP"] as string);
      evaluations.Add(dic["lblAccelerationRMS"] as string);
      evaluations.Add(dic["lblVelocity0P"] as string);
      evaluations.Add(dic["lblVelocityPP"] as string);
      evaluations.Add(dic["lblVelocityRMS"] as string);
      evaluations.Add(dic["lblDisplacement0P"] as string);
      evaluations.Add(dic["lblDisplacementPP"] as string);
      evaluations.Add(dic["lblDisplacementRMS"] as string);
      evaluations.Add(dic["lblVoltageInput0P"] as string);
      evaluations.Add(dic["lblVoltageInputPP"] as string);
      evaluations.Add(dic["lblVoltageInputRMS"] as string);
      string alleBewertungen = "";
      foreach (string e in evaluations) {
          alleBewertungen += e + ", ";
      }
      // Drops the trailing ", ". With twelve labels A to L the result is "A, B, …, L". The list
      // always has twelve entries, so the length is never below 2.
      alleBewertungen = alleBewertungen.Substring(0, alleBewertungen.Length - 2);
      SupportedEvaluations = alleBewertungen;
    }

  }
}
