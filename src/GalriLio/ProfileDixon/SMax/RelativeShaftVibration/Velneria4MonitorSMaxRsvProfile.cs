/*
 * Relative shaft vibration SMax profile that hides the base name and version constants and exposes
 * them through the overridden properties. It accepts only its own version and creates
 * Dixon4SmaxRsvMeasurementViewModel as its measurement.
 */
using CommonDAVFramework.Attributes;
using DixonProfileModule.Interfaces;
using DixonProfileModule.ProfileDixon;
using DixonProfileModule.ProfileDixon.SMax;
using DixonProfileModule.ProfileDixon.SMax.RelativeShaftVibration;

namespace GalriLio.ProfileDixon.SMax.RelativeShaftVibration
{
  [I18N(GalriLio.ModuleKey)]
  public class Dixon4MonitorSMaxRsvProfile: MonitorSMaxRsvProfile
  {
    /// <summary>
    /// The profile name
    /// </summary>
    public new const string PROFILE_NAME = "Velneria4RelativeShaftVibrationSmax";
    /// <summary>
    /// The profile version
    /// </summary>
    public new const string PROFILE_VERSION = "0.0";

    /// <summary>
    /// Get the profile name
    /// </summary>
    public override string ProfileName => PROFILE_NAME;

    /// <summary>
    /// Get the profile version
    /// </summary>
    public override string ProfileVersion => PROFILE_VERSION;

    protected override bool IsValidProfileVersion(string version)
    {
      return IsValidProfileVersionStatic(version);
    }

    /// <summary>
    /// This hides the base static method, so the factory calls it by this class name. It returns
    /// true only when the string equals "0.0" exactly, so null or "0.1" return false.
    /// </summary>
    public static new bool IsValidProfileVersionStatic(string version)
    {
      if (version == PROFILE_VERSION)
      {
        return true;
      }
      return false;
    }

    protected override AbstractSMaxMeasurementViewModel CreateMeasurement(ISensorInputExt input1, ISensorInputExt input2)
    {
      return new Dixon4SmaxRsvMeasurementViewModel(input1, input2);
    }
  }
}
