/*
 * MEF-exported factory for the Dixon5 low-frequency relative shaft vibration part. It matches a
 * channel by its stored name and version, creates the part, and accepts the two Dixon5 monitor
 * card device types. The supported evaluations are three displacement and three voltage input
 * labels, rebuilt on each culture change. For remoting it exposes the part name with the spelling
 * "RelativShaft" replaced by "RelativeShaft".
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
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
using System.Windows;

namespace JalteRo.Profile.Dual.RelativeShaftVibrationLF {
  using CommonDeviceInterface.ComponentsDatabase;


  /// <summary>
  /// Exported under the abstract factory contract, so MEF composition finds it together with the
  /// other part factories.
  /// </summary>
  [Export(typeof(AbstractCommonSingleChannelPartFactory))]
  public class Dixon5RelativeShaftVibrationLFSingleChannelPartFactory : AbstractVibrationSingleChannelPartFactory {
    private readonly Ii18nManager _i18nManager;

    /// <summary>
    /// Name and version are passed as literals, and the name is spelled "RelativShaft", which
    /// ProfilePartName4Remoting rewrites. The i18n manager is stored before the first
    /// SetSupportedEvaluations call, which reads it.
    /// </summary>
    [ImportingConstructor]
    public Dixon5RelativeShaftVibrationLFSingleChannelPartFactory(
                                 IEventAggregator eventAggregator,
                                 Ii18nManager i18nManager)
        : base("JalteRo", "lblRelativShaftVibrationLF", "Dixon5RelativShaftVibrationLF", "0.0") {
      _i18nManager = i18nManager;
      // UIThread delivery makes the rebuild run on the UI thread.
      eventAggregator.GetEvent<CurrentCultureChangedEvent>().Subscribe(OnCurrentCultureChanged, ThreadOption.UIThread);
      SetSupportedEvaluations();
    }

    private void OnCurrentCultureChanged(string culture) {
      SetSupportedEvaluations();
    }

    /// <summary>
    /// Returns false when block 1 at the component metadata address is missing. Otherwise the
    /// stored name must equal ProfilePartName exactly, so the "RelativShaft" spelling counts, and
    /// the version must pass the part's IsValidProfileVersion.
    /// </summary>
    public override bool FitsToConfig(byte channelNo, AtgContainer configContainer) {
      BasisInfo docBasisInfo = configContainer.GetBlock<BasisInfo>(BlockAddress.COMPONENT_METADATA, 1);
      if (docBasisInfo != null) {
        string profVersion = docBasisInfo.GetValue<string>(AbstractSingleChannelPartFactory.GetProfilePartVersionPath(channelNo));
        if (docBasisInfo.GetValue<string>(AbstractSingleChannelPartFactory.GetProfilePartNamePath(channelNo)) == ProfilePartName
            && Dixon5RelativeShaftVibrationLFSingleChannelPart.IsValidProfileVersion(profVersion)) {
          return true;
        }
      }

      return false;
    }

    public override AbstractCommonSingleChannelPart Create(byte channelNo, AbstractDigitalInViewModel _feederDi, IBasicOperationModeSettings _basicFeeder) {
      return new Dixon5RelativeShaftVibrationLFSingleChannelPart(channelNo, _feederDi, _basicFeeder);
    }

    public override bool SupportsDevice(IWendyDevice device) {
      // With a null device, a null device type is passed to both comparisons.
      return new Dixon5MonitorCardDeviceType().DeviceTypeEqual(device?.DeviceType) || new Dixon5MonitorCardHW8DeviceType().DeviceTypeEqual(device?.DeviceType);
    }

    public void SetSupportedEvaluations() {
      ResourceDictionary dic = _i18nManager.GetResourceDictionary("JalteRo");
      List<string> evaluations = new List<string>();
      evaluations.Add(dic["lblDisplacement0P"] as string);
      evaluations.Add(dic["lblDisplacementPP"] as string);
      evaluations.Add(dic["lblDisplacementRMS"] as string);
      evaluations.Add(dic["lblVoltageInput0P"] as string);
      evaluations.Add(dic["lblVoltageInputPP"] as string);
      evaluations.Add(dic["lblVoltageInputRMS"] as string);
      string alleBewertungen = "";
      foreach(string e in evaluations) {
          alleBewertungen += e + ", ";
      }
      // Removes the final ", "; six labels A to F become "A, B, C, D, E, F". The list is never
      // empty, so the length never drops below 2.
      alleBewertungen = alleBewertungen.Substring(0,alleBewertungen.Length - 2);
      SupportedEvaluations = alleBewertungen;
    }

   /// <summary>
   /// Plain string replacement on the local name: "Dixon5RelativShaftVibrationLF" becomes
   /// "Dixon5RelativeShaftVibrationLF". A name without "RelativShaft" is returned unchanged.
   /// </summary>
   public override string ProfilePartName4Remoting {
      get {
        return this.ProfilePartName.Replace("RelativShaft", "RelativeShaft");
      }
    }
  }
}
