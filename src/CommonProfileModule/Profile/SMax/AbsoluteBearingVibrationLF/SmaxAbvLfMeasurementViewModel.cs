using CommonDAVFramework.Attributes;
using CommonProfileModule.Profile.AcquisitionSetting;
using WendyBaseInterface.WendyProfile;

namespace CommonProfileModule.Profile.SMax.AbsoluteBearingVibrationLF
{
  [I18NAttribute("CommonProfileModule")]
  public class SmaxAbvLfMeasurementViewModel : 
    AbstractSMaxMeasurementViewModel,
    IResetCustomSetting
  {
    /// <summary>
    /// The nominal speed of 120 is set before ResetCustomSetting, so the reset works from it; the
    /// run-up/down limits of 2 to 118 are set afterwards, so the reset does not overwrite them.
    /// </summary>
    public SmaxAbvLfMeasurementViewModel(ISensorInput feeder1, ISensorInput feeder2)
      : base(feeder1, feeder2)
    {
      this.NominalSpeed = 120.0;
      this.ResetCustomSetting("^Measurement$");
      this.RunUpDown.SpeedLimitMin = 2;
      this.RunUpDown.SpeedLimitMax = 118;
    }

    /// <summary>
    /// Each quantity maps to its low-frequency acquisition class; any other evaluation yields
    /// null.
    /// </summary>
    protected override AbstractVibDynAcquisitionSetting GetAcquisitionSetting(
      Evaluation evaluation)
    {
      if (evaluation == this._acceleration0P || evaluation == this._accelerationPP)
        return (AbstractVibDynAcquisitionSetting) new AbsoluteBearingVibrationAccLFAcq();
      if (evaluation == this._velocity0P || evaluation == this._velocityPP)
        return (AbstractVibDynAcquisitionSetting) new AbsoluteBearingVibrationVelLFAcq();
      if (evaluation == this._displacement0P || evaluation == this._displacementPP)
        return (AbstractVibDynAcquisitionSetting) new AbsoluteBearingVibrationDispLFAcq();
      return (AbstractVibDynAcquisitionSetting) null;
    }

    public override string MeasurementKey => "lblSMaxAbsoluteBearingVibrationLf";

    public override string Name => "lblSMaxAbsoluteBearingVibrationLf";
  }
}
