/*
 * Uploads firmware and/or bootloader images to a communication card. It asks the bootLoaderManager
 * for a bootloader for the device, picks at most one firmware and one bootloader package from
 * firmwarePackages, and maps the requested UpdateParts to the combined upload or one of the two
 * single uploads. Progress from the bootloader's callback is passed on as Running reports. A
 * failed upload, or a missing package during a system up- or downgrade, raises an
 * UpdateTaskException with ERROR severity that carries IsSystemUpOrDowngrade. The DummyUpload flag
 * and a NONE request both end the task at once as DoneOK.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;

using CommonDeviceInterface.BootLoader;
using CommonDeviceInterfaces.Device;

using CommonUIInterface.Parameter;

using log4net;

using DravaRia.AtgCommunication;

namespace SystemBootLoaderModule.UpdateTasks;

/// <summary>
/// Contains all update work to be done for a new comcard where the package is already downloaded
/// </summary>
public class UpdateComCardTask : UpdateTask
{
    /// <summary>
    /// A single static logger is shared by all instances of this task.
    /// </summary>
    private static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

    public UpdateComCardTask(IDevice dev, IEnumerable<IFirmwarePackage> firmwarePackages,
                             IEnumerable<UpdateTask> _blockTasks = null)
        : base(dev, firmwarePackages, _blockTasks)
    {
        // Only the task type is set here; the constructor leaves Name unchanged.
        TaskType = TaskTypeEnum.ComCard;
    }

    /// <summary>
    /// this should do the update.
    /// </summary>
    public override void Update(CancellationToken ct)
    {
        // With the DummyUpload flag set, the task reports success at 100 percent without creating
        // a bootloader or reading any package.
        if (ParameterParser.FlagEnabled("DummyUpload"))
        {
            ReportProgress(UpdateTaskState.DoneOK, "", 100);
            return;
        }

        if (Log.IsDebugEnabled)
        {
            Log.DebugFormat(">{0}(Name: {1}, UpdateParts: {2}, IsSystemUpOrDowngrade: {3})", MethodBase.GetCurrentMethod().Name, Name, UpdateParts, IsSystemUpOrDowngrade);
        }

        // NONE means nothing is requested for this card, so it completes as DoneOK before any
        // bootloader is created.
        if (UpdateParts == UpdatePartsEnum.NONE)
        {
            ReportProgress(UpdateTaskState.DoneOK, "", 100);
            if (Log.IsDebugEnabled)
            {
                Log.Debug("<" + MethodBase.GetCurrentMethod().Name);
            }

            return;
        }

        if (Log.IsDebugEnabled)
        {
            Log.DebugFormat("Task was unblocked and started: '{0}'", Name);
        }

        // When no bootloader can be created for the device, the method returns without uploading
        // and without reporting completion.
        if (bootLoaderManager.CanCreateBootLoader(dev))
        {
            // This bootloader is used both to check whether each package is accepted and to do the
            // upload, so the packages found depend on this device's bootloader type.
            var bootLoader = bootLoaderManager.CreateBootLoader(dev);
            var bootloaderSuccessful = false;
            var firmwareSuccessful = false;
            // Records which upload path ran, so the checks after the upload know which failure
            // applies.
            var finishedUpdateParts = UpdatePartsEnum.NONE;

            // A package matches only when its TargetPart is exactly "Firmware" or "Bootloader" and
            // the bootloader accepts the image.
            var fwPacks = firmwarePackages.FirstOrDefault(x =>
                x.ContentDescription.TargetPart == "Firmware" && bootLoader.CanUploadImage(x.Image, x.ContentDescription));
            var blPacks = firmwarePackages.FirstOrDefault(x =>
                x.ContentDescription.TargetPart == "Bootloader" && bootLoader.CanUploadBootloaderImage(x.Image, x.ContentDescription));
            // This only logs the package list for diagnosis; the branch chain below still decides
            // whether the missing packages raise an error or end the task.
            if (fwPacks == null && blPacks == null && UpdateParts != UpdatePartsEnum.NONE)
            {
                Log.ErrorFormat("didn't find update packs, but there should be some?!? --> bootloader.GetType(): {0}: dev.GetType(): {1}, dev.DeviceType: {2}, dev.DisplayName: {3}, dev.OnlineState: {4}",
                    bootLoader.GetType(), dev.GetType(), dev.DeviceType, dev.DisplayName, dev.OnlineState);

                if (Log.IsDebugEnabled)
                {
                    Log.DebugFormat("firmwarePackages.Count(): {0}",
                        firmwarePackages.Count());
                    foreach (var package in firmwarePackages)
                    {
                        Log.DebugFormat("target device: {0}, target part: {1}, Version {2}, MinVersion: {3}",
                            package.ContentDescription.TargetDevice, package.ContentDescription.TargetPart, package.ContentDescription.Version, package.ContentDescription.MinVersion);
                    }
                }
            }

            if (Log.IsDebugEnabled)
            {
                Log.DebugFormat("bootloader.GetType(): {0}: dev.GetType(): {1}, dev.DeviceType: {2}, dev.DisplayName: {3}",
                    bootLoader.GetType(), dev.GetType(), dev.DeviceType, dev.DisplayName);
            }

            if (Log.IsDebugEnabled)
            {
                Log.DebugFormat("found update packs for {0}: FW: {1}, BL: {2}",
                    Name, fwPacks != null, blPacks != null);
            }

            // The combined upload needs both packages and an explicit FIRMWARE_AND_BOOTLOADER
            // request. If only one package is found for that request, the chain falls through to
            // the single uploads, with firmware tried first: for example, only blPacks found with
            // FIRMWARE_AND_BOOTLOADER requested reaches the bootloader-only branch.
            if (fwPacks != null && blPacks != null &&
                UpdateParts == UpdatePartsEnum.FIRMWARE_AND_BOOTLOADER)
            {
                finishedUpdateParts = UpdatePartsEnum.FIRMWARE_AND_BOOTLOADER;
                // The combined upload returns a single result, so firmware success is set to the
                // same value.
                bootloaderSuccessful = bootLoader.UploadBootloaderImageAndImage((i, s) => { ReportProgress(UpdateTaskState.Running, s, i); },
                    blPacks.Image, fwPacks.Image, blPacks.ContentDescription.TargetDevice);
                firmwareSuccessful = bootloaderSuccessful;
            }
            else if (fwPacks != null &&
                     (UpdateParts == UpdatePartsEnum.FIRMWARE_AND_BOOTLOADER ||
                      UpdateParts == UpdatePartsEnum.FIRMWARE))
            {
                finishedUpdateParts = UpdatePartsEnum.FIRMWARE;
                // The callback receives a percent value and a message from the bootloader and
                // reports them unchanged as Running progress.
                firmwareSuccessful =
                    bootLoader.UploadImage((i, s) => { ReportProgress(UpdateTaskState.Running, s, i); },
                        fwPacks.Image, fwPacks.ContentDescription.TargetDevice);
            }
            else if (blPacks != null &&
                     (UpdateParts == UpdatePartsEnum.FIRMWARE_AND_BOOTLOADER ||
                      UpdateParts == UpdatePartsEnum.BOOTLOADER))
            {
                finishedUpdateParts = UpdatePartsEnum.BOOTLOADER;
                bootloaderSuccessful = bootLoader.UploadBootloaderImage((i, s) => { ReportProgress(UpdateTaskState.Running, s, i); },
                    blPacks.Image, blPacks.ContentDescription.TargetDevice);
            }
            else if (IsSystemUpOrDowngrade)
            {
                // During a system up- or downgrade, a card with no matching package is an error,
                // because the system would be left on mixed versions.
                throw new UpdateTaskException(new Exception("Update failed, no corresponding package in file!"), this, TaskExceptionSeverity.ERROR,
                    IsSystemUpOrDowngrade);
            }
            else
            {
                // Outside a system up- or downgrade, a missing package is not an error: the task
                // ends as DoneOK with a message and the card keeps its current software.
                ReportProgress(UpdateTaskState.DoneOK, "Cannot update, no corresponding package in file!", 100);
                return;
            }

            if (Log.IsDebugEnabled)
            {
                Log.DebugFormat("after UploadImage: FinishedUpdateParts: {0}, bootloaderSuccessful: {1}, firmwareSuccessful: {2}", finishedUpdateParts, bootloaderSuccessful, firmwareSuccessful);
            }

            // blPacks or fwPacks may be found but not uploaded, for example a bootloader package
            // while only FIRMWARE is requested. The bootloader check below only applies when the
            // bootloader was uploaded.
            if ((!bootloaderSuccessful && !firmwareSuccessful) || finishedUpdateParts == UpdatePartsEnum.NONE)
            {
                // A failed single upload leaves both flags false and lands here. For example,
                // FIRMWARE requested and UploadImage returning false gives bootloaderSuccessful
                // false and firmwareSuccessful false, so this general error is thrown with a hint
                // to try a firmware-only update.
                throw new UpdateTaskException(new Exception("Update of firmware and/or bootloader failed!"), this, TaskExceptionSeverity.ERROR, IsSystemUpOrDowngrade, i18nString["msgNoteTrySingleFWUpdate"] as string);
            }
            else if (blPacks != null && !bootloaderSuccessful && finishedUpdateParts != UpdatePartsEnum.FIRMWARE)
            {
                if (Log.IsDebugEnabled)
                {
                    Log.DebugFormat("<{0}(blPacks!=null: {1}, bootloaderSuccessful: {2})", MethodBase.GetCurrentMethod().Name, blPacks != null, bootloaderSuccessful);
                }

                // The exception carries IsSystemUpOrDowngrade, the same flag passed to the other
                // errors in this method.
                throw new UpdateTaskException(new Exception("Update of bootloader failed!"), this, TaskExceptionSeverity.ERROR, IsSystemUpOrDowngrade);
            }
            else if (fwPacks != null && !firmwareSuccessful)
            {
                if (Log.IsDebugEnabled)
                {
                    Log.DebugFormat("<{0}(fwPacks!=null: {1}, firmwareSuccessful: {2})", MethodBase.GetCurrentMethod().Name, fwPacks != null, firmwareSuccessful);
                }

                throw new UpdateTaskException(new Exception("Update of firmware failed!"), this, TaskExceptionSeverity.ERROR, IsSystemUpOrDowngrade);
            }
        }
        // The successful upload path ends here; completion is left to the progress values the
        // bootloader reported during the upload.
        if (Log.IsDebugEnabled)
        {
            Log.Debug("<" + MethodBase.GetCurrentMethod().Name);
        }
    }
}
