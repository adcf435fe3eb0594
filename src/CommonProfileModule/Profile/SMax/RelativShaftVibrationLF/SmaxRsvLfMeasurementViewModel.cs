using CommonDAVFramework.Attributes;
using CommonProfileModule.Profile.AcquisitionSetting;
using WendyBaseInterface.WendyProfile;

namespace CommonProfileModule.Profile.SMax.RelativShaftVibrationLF
{
  [I18NAttribute("CommonProfileModule")]
  public class SmaxRsvLfMeasurementViewModel : 
    AbstractSMaxMeasurementViewModel,
    IResetCustomSetting
  {
    /// <summary>
    /// The nominal speed of 120 is set before ResetCustomSetting, so the reset works from it; the
    /// run-up/down limits of 2 to 118 are set afterwards, so the reset does not overwrite them.
    /// </summary>
    public SmaxRsvLfMeasurementViewModel(ISensorInput feeder1, ISensorInput feeder2)
      : base(feeder1, feeder2)
    {
      this.NominalSpeed = 120.0;
      this.ResetCustomSetting("^Measurement$");
      this.RunUpDown.SpeedLimitMin = 2;
      this.RunUpDown.SpeedLimitMax = 118;
    }

    /// <summary>
    /// Always uses the low-frequency relative shaft vibration acquisition, whatever the
    /// evaluation.
    /// </summary>
    protected override AbstractVibDynAcquisitionSetting GetAcquisitionSetting(
      Evaluation evaluation)
    {
      return (AbstractVibDynAcquisitionSetting) new RelativeShaftVibrationLFAcq();
    }

    public override string MeasurementKey => "lblSMaxRelativeShaftVibrationLf";

    public override string Name => "lblSMaxRelativeShaftVibrationLf";
  }
}
