/*
 * Holds the outcome of checking a firmware package against a device: the result, a message key and
 * text, a version comparison, the install direction, beta flags and the versions involved. The
 * constructor puts it into an unknown state until a check fills it in.
 */
using AtgCommonModule.Helper;

using SystemBootLoaderModule.UpdateWizzard;

namespace SystemBootLoaderModule.UpdateTasks;

public class CheckResultObject
{
    public CheckResultObject()
    {
        // set default values:
        CheckResult = CheckResultEnum.Unknown;
        MsgKey = "msgVersionsUnknown";
        // Defaults to true, so a result that was never filled in still says that configuration
        // action is needed.
        NeedsConfigAction = true;
        VersionCompare = null;
        InstallDirection = InstallationDirection.UNKNOWN;
        InstallPackageIsBeta = false;
        CurrentDevicePackageIsBeta = false;
        PackageVersion = null;
        PackageMinVersion = null;
        CurrentDeviceVersion = null;
    }

    public CheckResultEnum CheckResult { get; set; }
    public string MsgKey { get; set; }
    public string Msg { get; set; }
    public bool NeedsConfigAction { get; set; }
    public int? VersionCompare { get; set; }
    public InstallationDirection InstallDirection { get; set; }
    public bool InstallPackageIsBeta { get; set; }
    public bool CurrentDevicePackageIsBeta { get; set; }
    public AbstractVersion PackageVersion { get; set; }
    public AbstractVersion PackageMinVersion { get; set; }
    public AbstractVersion CurrentDeviceVersion { get; set; }
}
