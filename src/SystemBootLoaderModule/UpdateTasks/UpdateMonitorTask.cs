using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows;
using log4net;
using CommonDeviceInterface.BootLoader;
using CommonDeviceInterface.Device;
using CommonDeviceInterfaces.Device;
using DravaRia.AtgCommunication;
using CommonUIInterface;

namespace SystemBootLoaderModule.UpdateTasks
{
    public class UpdateMonitorTask:UpdateTask
    {
        protected static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        public UpdateMonitorTask(IDevice dev, IEnumerable<IFirmwarePackage> firmwarePackages, IEnumerable<UpdateTask> _blockTasks = null)
            : base(dev, firmwarePackages, _blockTasks)
        {
            TaskType = TaskTypeEnum.MonitorCard;
        }

        public override void Update(CancellationToken ct)
        {
            if (CommonUIInterface.Parameter.ParameterParser.FlagEnabled("DummyUpload"))
            {
                ReportProgress(UpdateTaskState.DoneOK, "", 100);
                return;
            }

            if (Log.IsDebugEnabled) Log.DebugFormat(">{0}(Name: {1}, UpdateParts: {2}, IsSystemUpOrDowngrade: {3})", MethodBase.GetCurrentMethod().Name, Name, UpdateParts, IsSystemUpOrDowngrade);

            if (UpdateParts == UpdatePartsEnum.NONE)
            {
                ReportProgress(UpdateTaskState.DoneOK, "", 100);
                if (Log.IsDebugEnabled) Log.Debug("<" + MethodBase.GetCurrentMethod().Name);
                return;
            }

            if (Log.IsDebugEnabled) Log.DebugFormat("Task was unblocked and started: '{0}'", Name);
            try
            {
                if (bootLoaderManager.CanCreateBootLoader(dev))
                {

                    IBootLoader bootLoader = bootLoaderManager.CreateBootLoader(dev);

                    bool bootloaderSuccessful = false;
                    bool firmwareSuccessful = false;
                    UpdatePartsEnum FinishedUpdateParts = UpdatePartsEnum.NONE;

                    int percent = 0;
                    int statusRequestTime = 2; // In seconds
                    int updaterTimeOut = 15; // Mustn't be zero
                    int percentFraction = 100 / (statusRequestTime + updaterTimeOut);

                    int updaterTimeOutCount = 0;
                    while (dev.OnlineState != OnlineStateEnum.ONLINE &&
                          (dev.OnlineState != OnlineStateEnum.ONLINE_BOOTLOADER &&
                           dev.OnlineState != OnlineStateEnum.ONLINE_RESET_SAFE_MODE))
                    {
                        if (Log.IsDebugEnabled) Log.DebugFormat("current device: {0}, Key: {1}, OnlineState: {2}", dev.DisplayName, dev.Key, dev.OnlineState);
                        updaterTimeOutCount++;
                        if (updaterTimeOutCount > updaterTimeOut)
                        {
                            throw new UpdateTaskException(new Exception(string.Format(i18nString["lblCard_X_IsNotOnline"] as string, dev.DisplayName)), this, TaskExceptionSeverity.WARN, false);
                        }

                        percent += percentFraction;
                        ReportProgress(UpdateTaskState.Running, i18nString["lblWaitingForCard"] as string, percent);
                        Thread.Sleep(2 * 1000);
                    }

                    IFirmwarePackage firmwarePackage = firmwarePackages.FirstOrDefault(x => x.ContentDescription.TargetPart == "Firmware" && bootLoader.CanUploadImage(x.Image, x.ContentDescription));
                    IFirmwarePackage bootloaderPackage = firmwarePackages.FirstOrDefault(x => x.ContentDescription.TargetPart == "Bootloader" && bootLoader.CanUploadBootloaderImage(x.Image, x.ContentDescription));

                    if (firmwarePackage == null && bootloaderPackage == null && UpdateParts != UpdatePartsEnum.NONE)
                    {
                        Log.ErrorFormat("didn't find update packs, but there should be some?!? --> bootloader.GetType(): {0}: dev.GetType(): {1}, dev.DeviceType: {2}, dev.DisplayName: {3}, dev.OnlineState: {4}", bootLoader.GetType(), dev.GetType(), dev.DeviceType, dev.DisplayName, dev.OnlineState);
                        if (Log.IsDebugEnabled)
                        {
                            Log.DebugFormat("firmwarePackages.Count(): {0}", firmwarePackages.Count());
                            foreach (var firmwarePack in firmwarePackages)
                            {
                                Log.DebugFormat("target device: {0}, target part: {1}, Version {2}, MinVersion: {3}", firmwarePack.ContentDescription.TargetDevice, firmwarePack.ContentDescription.TargetPart, firmwarePack.ContentDescription.Version, firmwarePack.ContentDescription.MinVersion);
                            }
                        }
                    }

                    if (Log.IsDebugEnabled) Log.DebugFormat("bootloader.GetType(): {0}: dev.GetType(): {1}, dev.DeviceType: {2}, dev.DisplayName: {3}", bootLoader.GetType(), dev.GetType(), dev.DeviceType, dev.DisplayName);
                    if (Log.IsDebugEnabled) Log.DebugFormat("found update packs for {0}: FW: {1}, BL: {2}", Name, firmwarePackage != null, bootloaderPackage != null);

                    try
                    {
                        if (firmwarePackage != null && bootloaderPackage != null && UpdateParts == UpdatePartsEnum.FIRMWARE_AND_BOOTLOADER)
                        {
                            FinishedUpdateParts = UpdatePartsEnum.FIRMWARE_AND_BOOTLOADER;
                            bootloaderSuccessful = bootLoader.UploadBootloaderImageAndImage((i, s) => ReportProgress(UpdateTaskState.Running, s, i),
                             bootloaderPackage.Image, firmwarePackage.Image, bootloaderPackage.ContentDescription.TargetDevice);
                            firmwareSuccessful = bootloaderSuccessful;//ist bei Single-Uploads gleich
                        }
                        else if (firmwarePackage != null && (UpdateParts == UpdatePartsEnum.FIRMWARE_AND_BOOTLOADER || UpdateParts == UpdatePartsEnum.FIRMWARE))
                        {
                            FinishedUpdateParts = UpdatePartsEnum.FIRMWARE;
                            firmwareSuccessful = bootLoader.UploadImage((i, s) => ReportProgress(UpdateTaskState.Running, s, i),
                                firmwarePackage.Image, firmwarePackage.ContentDescription.TargetDevice);
                        }
                        else if (bootloaderPackage != null && (UpdateParts == UpdatePartsEnum.FIRMWARE_AND_BOOTLOADER || UpdateParts == UpdatePartsEnum.BOOTLOADER))
                        {
                            FinishedUpdateParts = UpdatePartsEnum.BOOTLOADER;
                            bootloaderSuccessful = bootLoader.UploadBootloaderImage((i, s) => ReportProgress(UpdateTaskState.Running, s, i),
                                bootloaderPackage.Image, bootloaderPackage.ContentDescription.TargetDevice);
                        }
                        else if (IsSystemUpOrDowngrade)
                        {
                            throw new UpdateTaskException(new Exception("Update failed, no corresponding package in file!"), this, TaskExceptionSeverity.ERROR, IsSystemUpOrDowngrade);
                        }
                        else
                        {
                            ReportProgress(UpdateTaskState.DoneOK, "Cannot update, no corresponding package in file!", 100);
                            return;
                        }
                    }
                    catch (InvalidSysProgStateException invalidSysProgStateException)
                    {
                        Log.Error(invalidSysProgStateException, invalidSysProgStateException);
                        throw new UpdateTaskException(new InvalidSysProgStateException(i18nString["lblUpdateFailedKeySwitchLocked"] as string), this, TaskExceptionSeverity.ERROR, true, i18nString["lblUnlockKeySwitch"] as string);
                    }

                    if (Log.IsDebugEnabled) Log.DebugFormat("after UploadImage: FinishedUpdateParts: {0}, bootloaderSuccessful: {1}, firmwareSuccessful: {2}", FinishedUpdateParts, bootloaderSuccessful, firmwareSuccessful);

                    if ((!bootloaderSuccessful && !firmwareSuccessful) || FinishedUpdateParts == UpdatePartsEnum.NONE)
                    {
                        throw new UpdateTaskException(new Exception("Update of firmware and/or bootloader failed!"), this, TaskExceptionSeverity.ERROR, IsSystemUpOrDowngrade, i18nString["msgNoteTrySingleFWUpdate"] as string);
                    }
                    if (!bootloaderSuccessful && bootloaderPackage != null && (FinishedUpdateParts == UpdatePartsEnum.FIRMWARE_AND_BOOTLOADER || FinishedUpdateParts == UpdatePartsEnum.BOOTLOADER))
                    {
                        throw new UpdateTaskException(new Exception("Update of bootloader failed!"), this, TaskExceptionSeverity.ERROR, IsSystemUpOrDowngrade, i18nString["msgNoteTrySingleFWUpdate"] as string);
                    }
                    if (!firmwareSuccessful && firmwarePackage != null && (FinishedUpdateParts == UpdatePartsEnum.FIRMWARE_AND_BOOTLOADER || FinishedUpdateParts == UpdatePartsEnum.FIRMWARE))
                    {
                        throw new UpdateTaskException(new Exception("Update of firmware failed!"), this, TaskExceptionSeverity.ERROR, IsSystemUpOrDowngrade, i18nString["msgNoteTrySingleFWUpdate"] as string);
                    }
                }
            }
            catch (Exception)
            {
                throw;
            }
            finally
            {
                if (Log.IsDebugEnabled) Log.Debug("<" + MethodBase.GetCurrentMethod().Name);
            }
        }
    }
}
