/*
 * Absolute bearing vibration SMax profile that hides the base name and version constants with its
 * own and returns them from ProfileName and ProfileVersion. It accepts only the version it
 * declares and builds its measurement as Dixon4SmaxAbvMeasurementViewModel, so that view model's
 * channel mask is the one used.
 */
using CommonDAVFramework.Attributes;
using DixonProfileModule.Interfaces;
using DixonProfileModule.ProfileDixon;
using DixonProfileModule.ProfileDixon.SMax;
using DixonProfileModule.ProfileDixon.SMax.AbsoluteBearingVibration;

namespace GalriLio.ProfileDixon.SMax.AbsoluteBearingVibration
{
  [I18N(GalriLio.ModuleKey)]
  public class Dixon4MonitorSMaxAbvProfile : MonitorSMaxAbvProfile
  {
    /// <summary>
    /// The profile name
    /// </summary>
    public new const string PROFILE_NAME = "Velneria4AbsoluteBearingVibrationSmax";
    /// <summary>
    /// The profile version
    /// </summary>
    public new const string PROFILE_VERSION = "0.0";

    protected override AbstractSMaxMeasurementViewModel CreateMeasurement(ISensorInputExt input1, ISensorInputExt input2)
    {
      return new Dixon4SmaxAbvMeasurementViewModel(input1, input2);
    }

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
    /// This hides the base static of the same name, so the factory must call it through this class.
    /// The test is exact string equality, so "0.0" passes while "0.00" or null fail.
    /// </summary>
    public static new bool IsValidProfileVersionStatic(string version)
    {
      if (version == PROFILE_VERSION)
      {
        return true;
      }
      return false;
    }
  }
}
