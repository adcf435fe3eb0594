/*
 * View model of an SMax absolute bearing vibration measurement over two sensor inputs, handing
 * both feeders to AbstractSMaxMeasurementViewModel. It supplies the acquisition setting for an
 * evaluation and the resource key used as its key and name.
 */
using CommonDAVFramework.Attributes;
using CommonProfileModule.Profile.AcquisitionSetting;
using WendyBaseInterface.WendyProfile;

namespace CommonProfileModule.Profile.SMax.AbsoluteBearingVibration
{
  [I18NAttribute("CommonProfileModule")]
  public class SmaxAbvMeasurementViewModel : 
    AbstractSMaxMeasurementViewModel,
    IResetCustomSetting
  {
    public SmaxAbvMeasurementViewModel(ISensorInput feeder1, ISensorInput feeder2)
      : base(feeder1, feeder2)
    {
    }

    /// <summary>
    /// Peak and peak-to-peak of one quantity share a single acquisition class; an evaluation
    /// outside these pairs yields null.
    /// </summary>
    protected override AbstractVibDynAcquisitionSetting GetAcquisitionSetting(
      Evaluation evaluation)
    {
      // The six evaluations are inherited fields compared with ==; each matching call returns a
      // new setting instance, so callers never share one.
      if (evaluation == this._acceleration0P || evaluation == this._accelerationPP)
        return (AbstractVibDynAcquisitionSetting) new AbsoluteBearingVibrationAccAcq();
      if (evaluation == this._velocity0P || evaluation == this._velocityPP)
        return (AbstractVibDynAcquisitionSetting) new AbsoluteBearingVibrationVelAcq();
      if (evaluation == this._displacement0P || evaluation == this._displacementPP)
        return (AbstractVibDynAcquisitionSetting) new AbsoluteBearingVibrationDispAcq();
      return (AbstractVibDynAcquisitionSetting) null;
    }

    /// <summary>
    /// The same resource key serves as key and name, and the profile factory uses it as its label
    /// too.
    /// </summary>
    public override string MeasurementKey => "lblSMaxAbsoluteBearingVibration";

    public override string Name => "lblSMaxAbsoluteBearingVibration";
  }
}
