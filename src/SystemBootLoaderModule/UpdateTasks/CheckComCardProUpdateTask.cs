/*
 * After an update, checks that the device really runs the firmware it was given. The task gets a
 * bootloader for the device and picks the first package whose target part is "Firmware" and that
 * the bootloader accepts. That package's description supplies the expected component versions. It
 * then reads the device's info block, with retries, and compares eight named components against
 * those versions. Setup failures throw UpdateTaskException with INFO severity, while a version
 * mismatch uses ERROR. The DummyUpload flag skips all of this.
 */
using DravaRia.AtgCommunication;
using PelraVia.GeneratedCode;
using CommonDeviceInterface.BootLoader;
using CommonDeviceInterfaces.Device;
using CommonUIInterface.Parameter;
using log4net;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows;
using WendyBaseInterface;

namespace SystemBootLoaderModule.UpdateTasks
{
    /// <summary>
    /// Post-update step that compares the component versions reported by the communication card
    /// with those declared in the matching firmware package.
    /// </summary>
    internal class CheckComCardProUpdateTask : UpdateTask
    {
        // ReSharper disable once InconsistentNaming
        private static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod()?.DeclaringType);

        /// <summary>
        /// Only passes its arguments to the base class and sets the display name and task type; all
        /// work happens in Update.
        /// </summary>
        public CheckComCardProUpdateTask(IDevice dev, IEnumerable<IFirmwarePackage> firmwarePackages, IEnumerable<UpdateTask> blockTasks = null)
            : base(dev, firmwarePackages, blockTasks)
        {
            Name = "Validate firmware update...";
            TaskType = TaskTypeEnum.ComCardPro;
        }

        public override void Update(CancellationToken ct)
        {
            // Always true; it is ANDed with the checks so that only the version results decide.
            var allRepresentativeUpdateDone = true;

            // With the DummyUpload flag the check is reported as done without talking to the
            // device.
            if (ParameterParser.FlagEnabled("DummyUpload"))
            {
                ReportProgress(UpdateTaskState.DoneOK, "lblUpdateDone", 100);
                return;
            }

            // Logging comes before the first progress report, so a failure in the bootloader
            // lookup below is still preceded by this trace.
            Log.DebugFormat(">{0}(Name: {1}, UpdateParts: {2})", MethodBase.GetCurrentMethod().Name, Name, UpdateParts);
            ReportProgress(UpdateTaskState.Running, "Checking card versions", 1);

            // The bootloader is used only to filter packages through CanUploadImage; nothing is
            // uploaded by this task.
            var bootLoader = bootLoaderManager.CreateBootLoader(dev);

            if (bootLoader == null)
            {
                Log.ErrorFormat("Bootloader not found for device {0}", dev.DisplayName);
                // A missing bootloader is an INFO-severity failure, the same as a missing package
                // or an unreadable info block.
                throw new UpdateTaskException(new Exception(i18nString["msgNoBootloaderFound"] as string), this, TaskExceptionSeverity.INFO, true);
            }

            ReportProgress(UpdateTaskState.Running, "Preparing card " + dev.DisplayName, 25);

            // Only packages whose target part is "Firmware" and that the bootloader accepts are
            // considered; the first match supplies the expected versions.
            var firmwarePackageToUpload = firmwarePackages.FirstOrDefault(x => x.ContentDescription.TargetPart == "Firmware" && bootLoader.CanUploadImage(x.Image, x.ContentDescription));

            if (firmwarePackageToUpload == null)
            {
                Log.ErrorFormat("File doesn't contain valid and matching firmware for device {0}.", dev.DisplayName);
                throw new UpdateTaskException(new Exception(i18nString["msgNoMatchingFirmwareFound"] as string), this, TaskExceptionSeverity.INFO, true);
            }

            // Name/version pairs that ValidateComponentVersion searches by the literal component
            // names passed below.
            var expectedVersions = firmwarePackageToUpload.ContentDescription.ComponentVersions;

            // No declared versions is not an error: the task ends as DoneOK with a warning.
            if (expectedVersions == null || !expectedVersions.Any())
            {
                Log.WarnFormat("Version check skipped for device {0}. No component versions found.", dev.DisplayName);
                ReportProgress(UpdateTaskState.DoneOK, $"Version check skipped for device {dev.DisplayName}. No component versions found.", 100);
            }
            else
            {
                ReportProgress(UpdateTaskState.Running, "Preparing expected versions for device " + dev.DisplayName, 55);

                // If dev is not a WendyBaseDevice the cast yields null, and the resulting
                // exception inside GetInfoBlock is caught on every attempt. infoBlock therefore
                // stays null and the error below is thrown after the retries.
                var infoBlock = GetInfoBlock(dev as WendyBaseDevice);

                if (infoBlock == null)
                {
                    Log.ErrorFormat("Failed to receive info block of {0}", dev.DisplayName);
                    throw new UpdateTaskException(new Exception(i18nString["lblErrorLoadingVersion"] as string), this, TaskExceptionSeverity.INFO, true);
                }

                Log.InfoFormat("Running card versions loaded for device {0}", dev.DisplayName);
                ReportProgress(UpdateTaskState.Running, "Running card version loaded for device " + dev.DisplayName, 90);

                // Binds the block as runningInfoBlock, whose eight component version properties
                // feed the comparisons below.
                if (!(infoBlock is InfoComCardPro runningInfoBlock))
                {
                    Log.ErrorFormat("Not expected type of Info block for device {0}", dev.DisplayName);
                    throw new UpdateTaskException(new Exception(i18nString["msgUnknownBlockNewMachineStudio"] as string), this, TaskExceptionSeverity.INFO, true);
                }

                // Non-short-circuit & so every component is validated and logged even after the
                // first mismatch.
                if (!(allRepresentativeUpdateDone &
                    ValidateComponentVersion("Cpu1Application", runningInfoBlock.Cpu1application, expectedVersions) &
                    ValidateComponentVersion("Cpu2Application", runningInfoBlock.Cpu2application, expectedVersions) &
                    ValidateComponentVersion("UartApplication", runningInfoBlock.Uartapplication, expectedVersions) &
                    ValidateComponentVersion("Cpu1WebDashboard", runningInfoBlock.Cpu1webdashboard, expectedVersions) &
                    ValidateComponentVersion("Cpu2WebDashboard", runningInfoBlock.Cpu2webdashboard, expectedVersions) &
                    ValidateComponentVersion("Cpu1Bootloader", runningInfoBlock.Cpu1bootloader, expectedVersions) &
                    ValidateComponentVersion("Cpu2Bootloader", runningInfoBlock.Cpu2bootloader, expectedVersions) &
                    ValidateComponentVersion("UartBootloader", runningInfoBlock.Uartbootloader, expectedVersions)))
                {
                    // Each mismatching component has already been logged with both versions by
                    // ValidateComponentVersion, so only a summary is written here.
                    Log.InfoFormat("A6500-CP component versions check failed for device {0}", dev.DisplayName);
                    throw new UpdateTaskException(new Exception(i18nString["lblDeviceVersionNotExpected"] as string), this, TaskExceptionSeverity.ERROR, true);
                }

                Log.InfoFormat("A6500-CP component versions checked successfully for device {0}", dev.DisplayName);
                // Reached only when every component either matched or had no declared version.
                ReportProgress(UpdateTaskState.DoneOK, $"Validation successfull for all devices", 100);
            }
        }

        /// <summary>
        /// Example: with the entry {Cpu1Application, "2.1"}, a running version of "2.1" returns
        /// true and "2.10" returns false. A component such as UartBootloader with no entry returns
        /// true. If a name appears twice, FirstOrDefault takes the first entry. Update only calls
        /// this with a non-empty list.
        /// </summary>
        private static bool ValidateComponentVersion(string componentName, string runningVersion, IEnumerable<ComponentVersion> componentVersions)
        {
            // A component absent from the package, or declared without a version, passes; the
            // comparison is exact and case-sensitive.
            var version = componentVersions.FirstOrDefault(x => x.Name == componentName)?.Version;

            if (version == null)
            {
                Log.InfoFormat("Version check for component {0} skipped, because no component version was declared. Running version: {1}", componentName, runningVersion);
                return true;
            }

            if (version == runningVersion)
            {
                Log.InfoFormat("Running component version matches the expected version. Component: {0} Running version: {1}", componentName, runningVersion);
                return true;
            }

            Log.ErrorFormat("Running component version doesn't match the expected version. Component: {0} Running: {1} Expected: {2}", componentName, runningVersion, version);

            return false;
        }

        /// <summary>
        /// Returns null after 5 failed attempts with 1 s between them, about 5 s of waiting; a call
        /// that returns null without throwing counts as a failed attempt.
        /// </summary>
        private static AbstractBlock GetInfoBlock(WendyBaseDevice device)
        {
            // Starts as null so that the loop condition treats "nothing read yet" like a failed
            // read.
            AbstractBlock infoBlock = null;

            // Retry n-times
            var i = 0;
            do
            {
                try
                {
                    Log.Info("Get Info Block");
                    // The result is returned without a type check; Update checks that it is an
                    // InfoComCardPro.
                    infoBlock = device.EnhancedDataExechange.GetBlock(20, 1);
                }
                catch (Exception ex)
                {
                    Log.Error($"Failed to get Info Block. Retries={i}", ex);
                }

                // The wait and the counter only advance after a failure. A read that succeeds on
                // the third attempt has slept twice, about 2 s, and leaves the loop at once.
                if (infoBlock == null)
                {
                    Thread.Sleep(1000);
                    i++;
                }
            }
            while ((infoBlock == null) && (i < 5));

            // Either the first non-null block or null once i reaches 5.
            return infoBlock;
        }
    }
}
