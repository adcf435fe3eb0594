/*
 * Checks that a configuration container belongs to this profile and carries an accepted version,
 * and builds the measurement view model for a pair of sensor inputs. ProfileName and
 * ProfileVersion supply the values that ReadMetaDataFromContainer compares against block 1 at the
 * component metadata address. The name is checked first and the version second, and either
 * mismatch throws. New profiles report version 0.1, while containers stamped 0.0 or 0.1 are both
 * accepted.
 */
using DravaRia.AtgCommunication;
using DixonProfileModule.ProfileDixon;
using DixonProfileModule.ProfileDixon.AbsoluteShaftVibration;
using WendyBaseInterface.WendyProfile;

namespace BrinoLia.ProfileDixon.AbsoluteShaftVibration
{
    /// <summary>
    /// Profil für das Modul Überwachung
    /// </summary>
    public class Dixon2AbsoluteShaftVibrationProfile : AbsoluteShaftVibrationProfile
    {
        #region Konstanten

        public const string PROFILE_NAME = "Dixon2AbsoluteShaftVibration";
        public const string PROFILE_VERSION = "0.0";
        public const string PROFILE_VERSION_0_1 = "0.1";

        #endregion

        #region Eigenschaften

        public override string ProfileName => PROFILE_NAME;

        /// <summary>
        /// Reports 0.1 rather than PROFILE_VERSION, so in the shown code the 0.0 constant matters
        /// only to IsValidProfileVersion.
        /// </summary>
        public override string ProfileVersion => PROFILE_VERSION_0_1;

        /// <summary>
        /// Prüft, ob die Profilversion gültig ist
        /// </summary>
        /// <param name="version">Die zu testende Version</param>
        /// <returns>gibt TRUE oder FALSE zurück</returns>
        public static bool IsValidProfileVersion(string version)
        {
            // Plain string equality, so the match is exact and case-sensitive: "0.0" and "0.1"
            // pass, while "0.10", "0.2" or null return false.
            if (version == PROFILE_VERSION || version == PROFILE_VERSION_0_1)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        #endregion

        #region Methoden

        protected override void ReadMetaDataFromContainer(AtgContainer configContainer)
        {
            BasisInfo info = configContainer.GetBlock<BasisInfo>(BlockAddress.COMPONENT_METADATA, 1);
            // A container written by another profile fails here with "Profile.Name" before its
            // version is ever read.
            if (info.GetValue<string>("Profile.Name") != ProfileName)
            {
                throw new ProfileConstandException("Profile.Name");
            }
            // Both older 0.0 and current 0.1 containers load; any other version stops loading with
            // "Profile.Version".
            if (IsValidProfileVersion(info.GetValue<string>("Profile.Version")) == false)
            {
                throw new ProfileConstandException("Profile.Version");
            }
        }

        /// <summary>
        /// Each call wraps the two given inputs in a new Dixon2-specific measurement view model.
        /// </summary>
        protected override AbsoluteShaftVibrationMeasurementViewModel CreateMeasurement(SensorInputViewModel input1, SensorInputViewModel input2)
        {
            return new Dixon2AbsoluteShaftVibrationMeasurementViewModel(input1, input2);
        }

        #endregion
    }
}
