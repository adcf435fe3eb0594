/*
 * Holds three enums for calibration: calibration states with codes 0 to 7, calibration types, and
 * a short-backed configuration type. The display-name attributes map values to resource keys for
 * the UI. Easy5m, Easy10m and EasyNotOK share one label, as do Auto and AutoNotOK, so the
 * displayed text alone does not tell these states apart.
 */
using CommonDAVFramework.Attributes;
using SpeedyConverterModule.Profile;
using System.Runtime;
using System.Runtime.CompilerServices;

namespace SpeedyConverterModule.Profile
{
    [EnumItemDisplayName(CalibrationStates.NotAvailable, "lblNotAvailable")]
    [EnumItemDisplayName(CalibrationStates.Manual, "lblManualCalibration")]
    [EnumItemDisplayName(CalibrationStates.Easy5m, "lblEasyCalibration")]
    [EnumItemDisplayName(CalibrationStates.Easy10m, "lblEasyCalibration")]
    [EnumItemDisplayName(CalibrationStates.EasyNotOK, "lblEasyCalibration")]
    [EnumItemDisplayName(CalibrationStates.Auto, "lblAutomaticCalibration")]
    [EnumItemDisplayName(CalibrationStates.AutoNotOK, "lblAutomaticCalibration")]
    [EnumItemDisplayName(CalibrationStates.Manual, "lblManualCalibration")]
    [EnumItemDisplayName(CalibrationStates.Multipoint, "lblMultiPointCalibration")]
    public enum CalibrationStates
    {
        /// <summary>
        /// Explicit numbers keep each state's integer code fixed, whatever order the members are
        /// listed in.
        /// </summary>
        NotAvailable = 0,
        Easy5m = 1,
        Easy10m = 2,
        EasyNotOK = 3,
        Auto = 4,
        AutoNotOK = 5,
        Manual = 6,
        Multipoint = 7
    }

    [EnumItemDisplayName(CalibrationTypes.NotAvailable, "lblNotAvailable")]
    [EnumItemDisplayName(CalibrationTypes.Manual, "lblManualCalibration")]
    [EnumItemDisplayName(CalibrationTypes.Automatic, "lblAutomaticCalibration")]
    [EnumItemDisplayName(CalibrationTypes.Multipoint, "lblMultiPointCalibration")]
    [EnumItemDisplayName(CalibrationTypes.Easy, "lblEasyCalibration")]
    public enum CalibrationTypes
    {
        NotAvailable = 0,
        /// <summary>
        /// The type numbering differs from the state numbering; for example, Manual is 1 here but 6
        /// in CalibrationStates, so the two enums do not convert by cast.
        /// </summary>
        Manual = 1,
        Automatic = 2,
        Multipoint = 3,
        Easy = 4,
    }

    /// <summary>
    /// Backed by short so that Undefined can be -1, below the valid values 0 and 1.
    /// </summary>
    public enum ConfigurationType : short
    {
        Undefined = -1,
        Standard = 0,
        Custom = 1
    }
}
