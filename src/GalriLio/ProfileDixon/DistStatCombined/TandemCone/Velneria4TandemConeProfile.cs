/*
 * Supplies the static tandem cone profile for Dixon4 monitor cards and its measurement view model.
 * Unless ProfileHelper.checkInactive returns true, the profile checks the name and version in the
 * metadata block. It builds the Dixon4 view model from two sensor inputs plus their linearization
 * view models. The view model's channel fault mask combines shared error bits, an optional bypass
 * bit and per-channel sensor and DC signal bits.
 */
using System;
using CommonDAVFramework.Attributes;
using DravaRia.AtgCommunication;
using WendyBaseInterface.WendyProfile;
using PelraVia.GeneratedCode;
using DixonProfileModule.Interfaces;
using DixonProfileModule.ProfileDixon.DistStatCombined;
using DixonProfileModule.ProfileDixon.DistStatCombined.Cone;
using DixonProfileModule.ProfileDixon;
using DixonProfileModule.ProfileDixon.Linearization;
using WendyProfileModule;

namespace GalriLio.ProfileDixon.DistStatCombined.TandemCone
{
#pragma warning disable 1591

  [I18N("GalriLio")]
  public class Dixon4MonitorTandemConeProfile : MonitorTandemConeProfile
  {
    public new const string PROFILE_NAME = "Dixon4TandemConeStatic";
    public new const string PROFILE_VERSION = "0.0";

    public override string ProfileName
    {
      get { return PROFILE_NAME; }
    }

    public override string ProfileVersion
    {
      get { return PROFILE_VERSION; }
    }

    /// <summary>
    /// Only the exact PROFILE_VERSION string passes; null fails.
    /// </summary>
    public static bool IsValidProfileVersion(string version)
    {
      if (version == PROFILE_VERSION)
      {
        return true;
      }
      return false;
    }

    protected override void ReadMetaDataFromContainer(AtgContainer configContainer)
    {
      BasisInfo profileMetaData = configContainer.GetBlock<BasisInfo>(BlockAddress.COMPONENT_METADATA, 1);
      // A true result skips both the name and the version check, after the block has already been
      // read.
      if (ProfileHelper.checkInactive())
      {
        return;
      }
      if (profileMetaData.GetValue<string>("Profile.Name") != ProfileName)
        throw new ProfileConstandException("Profile.Name");
      if (!IsValidProfileVersion(profileMetaData.GetValue<string>("Profile.Version")))
        throw new ProfileConstandException("Profile.Version");
    }

    /// <summary>
    /// Passes each input with its own linearization view model, pairing input1 with linViewModel1
    /// and input2 with linViewModel2.
    /// </summary>
    protected override AbstractStatCombinedMeasurementViewModel CreateMeasurement(ISensorInputExt input1, ISensorInputExt input2, LinearizationViewModel linViewModel1, LinearizationViewModel linViewModel2)
    {
      return new Dixon4TandemConeMeasurementViewModel(input1, input2, linViewModel1, linViewModel2);
    }
  }

  [I18N("GalriLio")]
  public class Dixon4TandemConeMeasurementViewModel : TandemConeMeasurementViewModel
  {
    public Dixon4TandemConeMeasurementViewModel(ISensorInputExt feeder1, ISensorInputExt feeder2,
        LinearizationViewModel linViewModel1, LinearizationViewModel linViewModel2)
        : base(feeder1, feeder2, linViewModel1, linViewModel2)
    {
    }


    /// <summary>
    /// Starts from the five shared error bits. For channel 1 with feeder 1's BypassAffectsCok true,
    /// the result also carries BYPASS, SENSOR_IDX1_NOK and SIGNAL_DC_IDX1_NOK with their delayed
    /// twins. Channel numbers other than 1 or 2 keep only the shared bits.
    /// </summary>
    public override uint GetChannelNOkDelayedMask(byte channelNo)
    {
      SystemStateConst state = new SystemStateConst();
      uint resultValue = 0;
      resultValue |= state.SW_ERR;
      resultValue |= state.HW_ERR;
      resultValue |= state.STATUS_NOT_OPERATIONAL;
      resultValue |= state.TEMP_SHUTDOWN;
      resultValue |= state.ERR_DELAYED;

      if (channelNo == 1 && _feeder1.BypassAffectsCokViewModel.BypassAffectsCok || channelNo == 2 && _feeder2.BypassAffectsCokViewModel.BypassAffectsCok)
      {
        resultValue |= state.BYPASS;
      }

      if (channelNo == 1)
      {
        resultValue |= state.SENSOR_IDX1_NOK;
        resultValue |= state.SENSOR_IDX1_NOK_DELAYED;

        resultValue |= state.SIGNAL_DC_IDX1_NOK;
        resultValue |= state.SIGNAL_DC_IDX1_NOK_DELAYED;
      }
      if (channelNo == 2)
      {
        resultValue |= state.SENSOR_IDX2_NOK;
        resultValue |= state.SENSOR_IDX2_NOK_DELAYED;

        resultValue |= state.SIGNAL_DC_IDX2_NOK;
        resultValue |= state.SIGNAL_DC_IDX2_NOK_DELAYED;
      }

      return resultValue;
    }
  }

#pragma warning restore 1591
}
