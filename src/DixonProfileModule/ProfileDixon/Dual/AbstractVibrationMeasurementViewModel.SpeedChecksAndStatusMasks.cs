/*
 * Validates the speed and key-source settings of a per-channel vibration measurement, and builds
 * status bit masks and configuration paths from the channel number. Each of the three
 * CrossCheckMethod methods returns null when its setting is consistent. Otherwise it returns a
 * CheckResult that holds a localized message and the properties involved. The speed checks run
 * only when GetCustomSettings("^Measurement$") is true and the selected key source's Index is not
 * 0. The mask builders start from a new SystemStateConst and OR together its bits: common error
 * bits, bypass bits chosen by the feeder's bypass view model, and sensor and signal bits for
 * channel 1 or 2.
 */
using PelraVia.GeneratedCode;
using CommonDAVFramework.Attributes;
using CommonDAVFramework.Helper;
using CommonDeviceInterface.Profile;
using DixonProfileModule.Interfaces;
using DixonProfileModule.ProfileDixon.AcquisitionSetting;
using Prism.Mvvm;
using System;
using System.Linq.Expressions;
using WendyBaseInterface.WendyProfile;
using WendyProfileModule.Interfaces;

namespace DixonProfileModule.ProfileDixon.Dual
{
  public abstract partial class AbstractVibrationMeasurementViewModel : BindableBase, IResetCustomSetting, IScalarMeasurement, IMeasurement, IMeasurementChannelSpecificSubpart, global::DixonProfileModule.Interfaces.IOrderAnalysis, IAnalysisGap, global::DixonProfileModule.Interfaces.IBandAnalysis, ICommonBandAnalysis, global::DixonProfileModule.Interfaces.IPeakVueAnalysis, IGapVoltageSource, INominalSpeed, INotFirstOrderAnalysis, IBandByOrderAnalysis, IProfilePart, IChannelOk, ISubOverSpeedMRangeMeasurement, ISubOverSpeedMeasurement
  {
    /// <summary>
    /// SubSpeed must not exceed the lower edge of the band NominalSpeed ± SpeedTolerance. For
    /// example, nominal 3000 and tolerance 100 give minspeed 2900. SubSpeed 2950 then yields a
    /// result, while 2900 or 2850 yield null. If minspeed is zero or negative, nothing is reported.
    /// </summary>
    [CrossCheckMethod]
    public CheckResult CheckSubspeedSetting()
    {
      CheckResult checkResult = null;
      if (this.GetCustomSettings("^Measurement$") && this.SelectedKeySource.Value.Index != 0)
      {
        double minspeed = this.NominalSpeed - this.SpeedTolerance;
        if (minspeed > 0 && this.SubSpeed > minspeed)
        {
          string displayName1 = PropertyHelper.GetDisplayName<double>(() => this.SubSpeed, "DixonProfileModule");
          string displayName2 = PropertyHelper.GetDisplayName<double>(() => this.NominalSpeed, "DixonProfileModule");
          string displayName3 = PropertyHelper.GetDisplayName<double>(() => this.SpeedTolerance, "DixonProfileModule");
          checkResult = new CheckResult();
          // The localized format text takes the display names of SubSpeed, NominalSpeed and
          // SpeedTolerance as placeholders 0, 1 and 2.
          checkResult.Message = string.Format(PropertyHelper.GetLocalizedString("lbl0MustBeLessThan1Including2", "DixonProfileModule"), displayName1, displayName2, displayName3);
          checkResult.PropertyInfos.Add(PropertyHelper.GetProperty<double>(() => this.SubSpeed));
          checkResult.PropertyInfos.Add(PropertyHelper.GetProperty<double>(() => this.NominalSpeed));
          checkResult.PropertyInfos.Add(PropertyHelper.GetProperty<double>(() => this.SpeedTolerance));
        }
      }
      return checkResult;
    }

    /// <summary>
    /// This mirrors the sub-speed check. OverSpeed must reach at least NominalSpeed +
    /// SpeedTolerance, so 3000 and 100 require 3100: 3050 fails and 3100 passes because the
    /// comparison is strict. The check is still skipped when the lower edge NominalSpeed −
    /// SpeedTolerance is not positive.
    /// </summary>
    [CrossCheckMethod]
    public CheckResult CheckOverSpeedSetting()
    {
      CheckResult checkResult = null;
      if (this.GetCustomSettings("^Measurement$") && this.SelectedKeySource.Value.Index != 0)
      {
        double minspeed = this.NominalSpeed - this.SpeedTolerance;
        if ((minspeed > 0 && this.OverSpeed < this.NominalSpeed + this.SpeedTolerance))
        {
          string displayName1 = PropertyHelper.GetDisplayName<double>(() => this.OverSpeed, "DixonProfileModule");
          string displayName2 = PropertyHelper.GetDisplayName<double>(() => this.NominalSpeed, "DixonProfileModule");
          string displayName3 = PropertyHelper.GetDisplayName<double>(() => this.SpeedTolerance, "DixonProfileModule");
          checkResult = new CheckResult();
          checkResult.Message = string.Format(PropertyHelper.GetLocalizedString("lbl0MustBeGreaterThan1Including2", "DixonProfileModule"), displayName1, displayName2, displayName3);
          checkResult.PropertyInfos.Add(PropertyHelper.GetProperty<double>(() => this.OverSpeed));
          checkResult.PropertyInfos.Add(PropertyHelper.GetProperty<double>(() => this.NominalSpeed));
          checkResult.PropertyInfos.Add(PropertyHelper.GetProperty<double>(() => this.SpeedTolerance));
        }
      }
      return checkResult;
    }

    /// <summary>
    /// Reports a selected tachometer key whose digital input is not enabled. At most one result is
    /// returned, and Tach1 is tested before Tach2.
    /// </summary>
    [CrossCheckMethod]
    public CheckResult CheckKeySetting()
    {
      CheckResult checkResult = null;
      // Both flags default to true, so for profiles other than DixonMonitorDualProfile neither key
      // selection can fail.
      bool useDin1 = true;
      bool useDin2 = true;
      if (this.Profile is DixonMonitorDualProfile monitorDualProfile)
      {
        useDin1 = monitorDualProfile.DigitalIn.Key1Fct.UseDin1;
        useDin2 = monitorDualProfile.DigitalIn.Key2Fct.UseDin2;
      }
      if (this.SelectedKeySource.Value == this._ba_Tach1 && !useDin1)
      {
        checkResult = new CheckResult();
        checkResult.Message = string.Format(PropertyHelper.GetLocalizedString("lblNoDigitalInForKey1Selected", "DixonProfileModule"));
        checkResult.PropertyInfos.Add(PropertyHelper.GetProperty<KeySource>(() => this.SelectedKeySource));
      }
      else if (this.SelectedKeySource.Value == this._ba_Tach2 && !useDin2)
      {
        checkResult = new CheckResult();
        checkResult.Message = string.Format(PropertyHelper.GetLocalizedString("lblNoDigitalInForKey2Selected", "DixonProfileModule"));
        checkResult.PropertyInfos.Add(PropertyHelper.GetProperty<KeySource>(() => this.SelectedKeySource));
      }
      return checkResult;
    }

    /// <summary>
    /// Combines the common error bits with the channel's sensor, AC and DC signal bits, both
    /// immediate and delayed. A channelNo other than 1 or 2 gets only the common and bypass bits.
    /// The method is virtual, so derived view models may add or replace bits.
    /// </summary>
    public virtual uint GetChannelNOkDelayedMask(int channelNo)
    {
      SystemStateConst srcStateConst = new SystemStateConst();
      uint channelNOkDelayedMask = srcStateConst.SW_ERR | srcStateConst.HW_ERR | srcStateConst.STATUS_NOT_OPERATIONAL | srcStateConst.TEMP_SHUTDOWN | srcStateConst.ERR_DELAYED;
      // The bypass bits take part only when the feeder marks the bypass as affecting the
      // channel-OK state; channel 1 and channel 2 bypass are controlled by separate flags.
      if (this._feeder.BypassAffectsCokViewModel.Bypass1and2AffectsCok)
        channelNOkDelayedMask |= srcStateConst.BYPASS_CH1;
      if (this._feeder.BypassAffectsCokViewModel.Bypass4and5AffectsCok)
        channelNOkDelayedMask |= srcStateConst.BYPASS_CH2;
      if (channelNo == 1)
      {
        channelNOkDelayedMask = channelNOkDelayedMask | srcStateConst.SENSOR_IDX1_NOK | srcStateConst.SENSOR_IDX1_NOK_DELAYED | srcStateConst.SIGNAL_AC_IDX1_NOK | srcStateConst.SIGNAL_AC_IDX1_NOK_DELAYED | srcStateConst.SIGNAL_DC_IDX1_NOK | srcStateConst.SIGNAL_DC_IDX1_NOK_DELAYED;
      }
      if (channelNo == 2)
      {
        channelNOkDelayedMask = channelNOkDelayedMask | srcStateConst.SENSOR_IDX2_NOK | srcStateConst.SENSOR_IDX2_NOK_DELAYED | srcStateConst.SIGNAL_AC_IDX2_NOK | srcStateConst.SIGNAL_AC_IDX2_NOK_DELAYED | srcStateConst.SIGNAL_DC_IDX2_NOK | srcStateConst.SIGNAL_DC_IDX2_NOK_DELAYED;
      }
      return channelNOkDelayedMask;
    }

    /// <summary>
    /// Holds only the delayed subset of the bits used by GetChannelNOkDelayedMask. It does not
    /// depend on the bypass settings, and for an unknown channel it is just ERR_DELAYED.
    /// </summary>
    public uint GetChannelNOkDelayedOnlyMask(int channelNo)
    {
      SystemStateConst srcStateConst = new SystemStateConst();
      uint delayedOnlyMask = srcStateConst.ERR_DELAYED;
      if (channelNo == 1)
      {
        delayedOnlyMask = delayedOnlyMask | srcStateConst.SENSOR_IDX1_NOK_DELAYED | srcStateConst.SIGNAL_AC_IDX1_NOK_DELAYED | srcStateConst.SIGNAL_DC_IDX1_NOK_DELAYED;
      }
      if (channelNo == 2)
      {
        delayedOnlyMask = delayedOnlyMask | srcStateConst.SENSOR_IDX2_NOK_DELAYED | srcStateConst.SIGNAL_AC_IDX2_NOK_DELAYED | srcStateConst.SIGNAL_DC_IDX2_NOK_DELAYED;
      }
      return delayedOnlyMask;
    }

    /// <summary>
    /// Paths are built from ChannelNumber; channel 2 gives "Measurement2.Evaluation".
    /// </summary>
    protected string EvaluationMetaPath
    {
      get => "Measurement" + this.ChannelNumber.ToString() + ".Evaluation";
    }

    protected string MeasurementRangeMetaPath
    {
      get => "Measurement" + this.ChannelNumber.ToString() + ".Range";
    }

    /// <summary>
    /// Unlike the other paths, this one has no dot-separated suffix; channel 2 gives
    /// "MeasurementCS2".
    /// </summary>
    protected string MeasurementCustomSettingsMetaPath
    {
      get => "MeasurementCS" + this.ChannelNumber.ToString();
    }

    protected string TimeWindowMetaPath
    {
      get => "Measurement" + this.ChannelNumber.ToString() + ".TimeWindow";
    }

    /// <summary>
    /// When custom measurement settings are active, the caller's cutoff frequencies are used.
    /// Otherwise the acquisition setting's own MeasureFreqRangeMin and MeasureFreqRangeMax replace
    /// them. Integration and volt2SIFactor are passed through in both cases.
    /// </summary>
    protected virtual void SetMeasurementAcqSettings(AbstractVibDynAcquisitionSetting acqSetting, MeasureVibDyn m, short integration, float lowerCutoffFrequency, float upperCutoffFrequency, float volt2SIFactor)
    {
      if (this.GetCustomSettings("^Measurement$"))
      {
        acqSetting.SetMeasurement(m.Measvibdyn, integration, lowerCutoffFrequency, upperCutoffFrequency, volt2SIFactor);
      }
      else
      {
        acqSetting.SetMeasurement(m.Measvibdyn, integration, acqSetting.MeasureFreqRangeMin, acqSetting.MeasureFreqRangeMax, volt2SIFactor);
      }
    }

    /// <summary>
    /// Offsets the channel number by 3, so chNo 1 gives index 4 and chNo 2 gives 5.
    /// </summary>
    protected short GetStatusManagerIndexDelayed(int chNo)
    {
      return (short) (chNo + 3);
    }
  }
}
