/*
 * Measurement viewmodel for the relative shaft vibration profile. It reuses the SMax measurement
 * base over two sensor feeders and supplies a RelativeShaftVibrationAcq acquisition setting, with
 * lblSMaxRelativeShaftVibration as both its name and its measurement key.
 */
using CommonDAVFramework.Attributes;
using CommonProfileModule.Profile.AcquisitionSetting;
using WendyBaseInterface.WendyProfile;

namespace CommonProfileModule.Profile.SMax.RelativShaftVibration
{
  [I18NAttribute("CommonProfileModule")]
  public class SmaxRsvMeasurementViewModel : 
    AbstractSMaxMeasurementViewModel,
    IResetCustomSetting
  {
    public SmaxRsvMeasurementViewModel(ISensorInput feeder1, ISensorInput feeder2)
      : base(feeder1, feeder2)
    {
    }

    /// <summary>
    /// The evaluation argument is not consulted, and each call returns a new instance.
    /// </summary>
    protected override AbstractVibDynAcquisitionSetting GetAcquisitionSetting(
      Evaluation evaluation)
    {
      return (AbstractVibDynAcquisitionSetting) new RelativeShaftVibrationAcq();
    }

    public override string MeasurementKey => "lblSMaxRelativeShaftVibration";

    public override string Name => "lblSMaxRelativeShaftVibration";
  }
}
