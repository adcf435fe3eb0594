/*
 * MEF-exported factory for the Dixon5 dynamic pressure part. It creates the part for a channel,
 * accepts the two Dixon5 monitor card device types, and matches a channel when its stored name
 * equals ProfilePartName and its version passes the part's IsValidProfileVersion. The list of
 * supported evaluations, three pressure and three voltage input labels, is built in the
 * constructor and rebuilt after each culture change.
 */
using DravaRia.AtgCommunication;
using CommonDeviceInterfaces.ComponentsDatabase;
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
using System.ComponentModel.Composition;
using System.Collections.Generic;
using System.Windows;


namespace JalteRo.Profile.Dual.DynamicPressure
{
  using CommonDeviceInterface.ComponentsDatabase;


  /// <summary>
  /// Exported under the abstract factory contract, so MEF composition finds it together with the
  /// other part factories.
  /// </summary>
  [Export(typeof(AbstractCommonSingleChannelPartFactory))]
  public class Dixon5DynamicPressureSingleChannelPartFactory : AbstractVibrationSingleChannelPartFactory
  {

    private readonly Ii18nManager _i18nManager;

    /// <summary>
    /// The base receives the part's own name and version constants, and "JalteRo" is also the
    /// dictionary read for the evaluation labels. The i18n manager must be stored before
    /// SetSupportedEvaluations runs, because that method reads it.
    /// </summary>
    [ImportingConstructor]
    public Dixon5DynamicPressureSingleChannelPartFactory(IEventAggregator eventAggregator,
                                 Ii18nManager i18nManager)
        : base("JalteRo", "lblDynamicPressure", Dixon5DynamicPressureSingleChannelPart.PROFILE_PART_NAME_DIXON5, Dixon5DynamicPressureSingleChannelPart.PROFILE_PART_VERSION_DIXON5)
    {
      this._i18nManager = i18nManager;
      // UIThread delivery makes the rebuild run on the UI thread.
      eventAggregator.GetEvent<CurrentCultureChangedEvent>().Subscribe(this.OnCurrentCultureChanged, ThreadOption.UIThread);
      SetSupportedEvaluations();
    }

    private void OnCurrentCultureChanged(string culture) {
      SetSupportedEvaluations();
    }

    public override AbstractCommonSingleChannelPart Create(byte channelNo, AbstractDigitalInViewModel _feederDi, IBasicOperationModeSettings _basicFeeder) {
      return new Dixon5DynamicPressureSingleChannelPart(channelNo, _feederDi, _basicFeeder);
    }

    public override bool SupportsDevice(IWendyDevice device) {
      // With a null device, a null device type is passed to both comparisons.
      return new Dixon5MonitorCardDeviceType().DeviceTypeEqual(device?.DeviceType) || new Dixon5MonitorCardHW8DeviceType().DeviceTypeEqual(device?.DeviceType);
    }

    public void SetSupportedEvaluations() {
      ResourceDictionary dic = _i18nManager.GetResourceDictionary("JalteRo");
      List<string> evaluations = new List<string>();
      evaluations.Add(dic["lblPressure0P"] as string);
      evaluations.Add(dic["lblPressurePP"] as string);
      evaluations.Add(dic["lblPressureRMS"] as string);
      evaluations.Add(dic["lblVoltageInput0P"] as string);
      evaluations.Add(dic["lblVoltageInputPP"] as string);
      evaluations.Add(dic["lblVoltageInputRMS"] as string);
      // Each label gets a trailing ", ", and the last one is cut off below. With six labels A to F
      // the result is "A, B, C, D, E, F".
      string alleBewertungen = "";
      foreach (string e in evaluations) {
          alleBewertungen += e + ", ";
      }
      // The list always holds six entries, so the string is at least two characters long and
      // Substring never gets a negative length.
      alleBewertungen = alleBewertungen.Substring(0, alleBewertungen.Length - 2);
      SupportedEvaluations = alleBewertungen;
    }

    /// <summary>
    /// Prüft ob der ProfilePart am SPS-Kanal konfiguriert wurde
    /// </summary>
    /// <param name="channelNo"></param>
    /// <param name="configContainer"></param>
    /// <returns></returns>
    public override bool FitsToConfig(byte channelNo, AtgContainer configContainer) {
      // Only block 1 at the component metadata address is consulted; if it is missing the channel
      // does not match.
      BasisInfo docBasisInfo = configContainer.GetBlock<BasisInfo>(BlockAddress.COMPONENT_METADATA, 1);
      if (docBasisInfo != null) {
        string profVersion = docBasisInfo.GetValue<string>(AbstractSingleChannelPartFactory.GetProfilePartVersionPath(channelNo));
        if (docBasisInfo.GetValue<string>(AbstractSingleChannelPartFactory.GetProfilePartNamePath(channelNo)) == ProfilePartName 
            && Dixon5DynamicPressureSingleChannelPart.IsValidProfileVersion(profVersion)) {
          return true;
        }
      }

      return false;
    }

  }
}
