/*
 * Runs firmware and bootloader updates on a device reached through a WendyBaseDevice by sending
 * enhanced commands over its command channel. An info block is read lazily from the device's
 * enhanced data exchange, and both the Can... pre-checks and the upload methods check versions
 * against it. An application upload checks the bootloader version and enters the bootloader. It
 * then polls until the device reports the bootloader online state, clears flash and sends the
 * image in fixed-size blocks at rising offsets. A bootloader upload checks the application
 * version, then clears and sends without entering the bootloader. Inside the uploads each command
 * step has a bounded retry budget, progress goes to an optional callback, and an
 * INVALID_SYSTEM_PROGRAM_STATE command error from any command becomes
 * InvalidSysProgStateException.
 */
using System;
using System.Reflection;
using DravaRia.AtgCommunication;
using ZalneTia.BootLoaderCommands;
using AtgCommonModule.FirmwarePackage;
using PelraVia.GeneratedCode;
using CommonDeviceInterface.BootLoader;
using CommonDeviceInterface.Device;
using log4net;
using System.Threading;
using WendyBaseInterface;
using WendyBaseInterface.WendyProtocol;
using WendyBaseInterface.WendyProtocol.EnhancedCommandExecutionProtocol;
using WendyProfileModule;

namespace ZalneTia.BootLoaderRelayCard
{
    internal class BootLoaderRCImpl : IBootLoader, IEntryBootloader
    {
        /// <summary>
        /// Every method works through this device: the info block read, command execution,
        /// online-state polling and the display name in error messages.
        /// </summary>
        private readonly WendyBaseDevice device;

        /// <summary>
        /// Gives the length of each sent block and also the stride for its offset, so an override
        /// changes both. With 900, a 2000-byte image becomes blocks of 900, 900 and 200 bytes at
        /// offsets 0, 900 and 1800.
        /// </summary>
        protected virtual int MaxBlockSize { get { return 900; } }
        /// <summary>
        /// Compared by exact string equality with the targetHw argument of both upload methods and
        /// with the TargetDevice of the content description in both Can... checks.
        /// </summary>
        protected virtual string TargetHardware { get { return "A6500-RC"; } }

        public BootLoaderRCImpl(WendyBaseDevice device)
        {
            this.device = device;
        }

        /// <summary>
        /// Cache for the info block; it stays null until a read succeeds.
        /// </summary>
        private Info _infoBlock;
        private Info InfoBlock
        {
            get
            {
                // A null result is not cached. While the device gives no info block, every access
                // of InfoBlock runs GetInfoBlock again, each time with up to five attempts and
                // about five seconds of pauses, so a method that reads InfoBlock several times can
                // wait several such rounds.
                if (_infoBlock == null)
                {
                    _infoBlock = GetInfoBlock();
                }

                return _infoBlock;
            }
        }

        /// <summary>
        /// Lade den Info-Block mit maximal 5 Versuchen
        /// </summary>
        /// <returns></returns>
        private Info GetInfoBlock()
        {
            // Each exception or missing info block costs one attempt and a one-second pause. After five failed attempts
            // null is returned.
            Info info = null;
            var retryCount = 0;

            do
            {
                try
                {
                    // The result is cast with as, so a block of another type counts as missing and
                    // is retried the same way as a null.
                    info = device.EnhancedDataExechange.GetBlock(20, 1) as Info;
                    if (info == null)
                    {
                        Log.Error(string.Format("Failed to get Info Block. Retries={0}", retryCount));
                        Thread.Sleep(1000);
                        retryCount++;
                    }
                }
                catch (Exception e)
                {
                    Log.Error(string.Format("Failed to get Info Block. Retries={0}", retryCount), e);
                    Thread.Sleep(1000);
                    retryCount++;
                }
            } while ((info == null) && retryCount < 5);
            return info;
        }

        /// <summary>
        /// Prüfe die Version des Bootloaders
        /// </summary>
        /// <param name="reason">Begründung, sofern Prüfung nicht erfolgreich war</param>
        /// <returns>True wenn erfolgreich</returns>
        protected virtual bool CheckBootLoaderVersion(out string reason)
        {
            try
            {
                // In developer or emergency update mode the major version is not checked; the only
                // requirement is that the info block can be read.
                if (ProfileHelper.DeveloperModeActive() || ProfileHelper.EmergencyFirmwareUpdateActive())
                {
                    reason = "";
                    return InfoBlock != null;
                }

                // The null-conditional reads keep this debug line from throwing when the info
                // block is missing; the null case is handled below.
                Log.DebugFormat("info != null: {0}; Bootloader v(-)2.x? --> v{1}.{2}", InfoBlock != null,
                    InfoBlock?.Bootloaderversion.Major, InfoBlock?.Bootloaderversion.Minor);

                if (InfoBlock != null)
                {
                    // Math.Abs accepts a major version of 2 or -2, so 2.7 and -2.1 both pass,
                    // while 3.0 gives the reason "Bootloader 3.0 != (-)2.x".
                    if (Math.Abs(InfoBlock._BootloaderVersion.Major) == 2)
                    {
                        // Bootloader Version is OK
                        reason = "";
                        return true;
                    }
                    
                    reason = string.Format("Bootloader {0}.{1} != (-)2.x", InfoBlock._BootloaderVersion.Major,
                            InfoBlock._BootloaderVersion.Minor);
                    return false;
                }
                else
                {
                    reason = "Info block was null for bootloader version check";
                    return false;
                }
            }
            catch (Exception e)
            {
                // Any exception during the check, including one from reading the info block,
                // becomes a false result with its message as the reason instead of propagating.
                reason = e.Message;
                return false;
            }
        }

        /// <summary>
        /// Prüfe die Version der Firmware / des Programms
        /// </summary>
        /// <param name="reason">Begründung, sofern Prüfung nicht erfolgreich war</param>
        /// <returns>True wenn erfolgreich</returns>
        protected virtual bool CheckApplicationVersion(out string reason)
        {
            try
            {
                // As in the bootloader check, developer or emergency mode only requires a readable
                // info block.
                if (ProfileHelper.DeveloperModeActive() || ProfileHelper.EmergencyFirmwareUpdateActive())
                {
                    reason = "";
                    return InfoBlock != null;
                }

                Log.DebugFormat("info != null: {0}; Firmware v2.x or v3.x? --> v{1}.{2}", InfoBlock != null,
                    InfoBlock?._SoftwareVersion.Major, InfoBlock?._SoftwareVersion.Minor);

                if (InfoBlock != null)
                {
                    // Accepts majors 2, -2, 3 and -3; a version of 4.0 fails with "Firmware 4.0
                    // not equal to (-)2.x nor (-)3.x".
                    if (Math.Abs(InfoBlock._SoftwareVersion.Major) == 2 || Math.Abs(InfoBlock._SoftwareVersion.Major) == 3)
                    {
                        // Firmware Version is OK
                        reason = "";
                        return true;
                    }

                    reason = string.Format("Firmware {0}.{1} not equal to (-)2.x nor (-)3.x", InfoBlock._SoftwareVersion.Major,
                        InfoBlock._SoftwareVersion.Minor);
                    return false;
                }
                else
                {
                    reason = "Info block was null for firmware version check";
                    return false;
                }
            }
            catch (Exception e)
            {
                reason = e.Message;
                return false;
            }
        }

        /// <summary>
        /// Sends one exit command with no retry. Only an INVALID_SYSTEM_PROGRAM_STATE error reaches
        /// the caller, as InvalidSysProgStateException after a three-second pause. Any other
        /// command error or exception is logged and swallowed, so a normal return does not show
        /// that the device left the bootloader.
        /// </summary>
        public void ExitBootLoader(Action<int, string> stateCallback)
        {
            try
            {
                ReportState(stateCallback, "Exiting bootloader...", 5);
                device.CommandExecution.ExcuteCmd(new ExitBootLoaderCommand(), null, 0);
            }
            catch (EnhancedCommandErrorException ex)
            {
                Log.Error(ex, ex);
                if (ex.ErrorCode == EnhancedCommandExecutionErrorCodes.INVALID_SYSTEM_PROGRAM_STATE)
                {
                    ReportState(stateCallback, device.DisplayName + ": Exiting bootloader... Failed (INVALID_SYSTEM_PROGRAM_STATE)", 0);
                    Thread.Sleep(3000);
                    throw new InvalidSysProgStateException();
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex);
            }
        }

        /// <summary>
        /// Handles errors like ExitBootLoader: one attempt, INVALID_SYSTEM_PROGRAM_STATE rethrown
        /// as InvalidSysProgStateException, everything else only logged. Unlike UploadImage it
        /// neither waits afterwards nor polls the online state.
        /// </summary>
        public void EnterBootLoader(Action<int, string> stateCallback)
        {
            try
            {
                ReportState(stateCallback, "Entering bootloader...", 5);
                device.CommandExecution.ExcuteCmd(new EnterBootLoaderCommand(), null, 0);
            }
            catch (EnhancedCommandErrorException ex)
            {
                Log.Error(ex, ex);
                if (ex.ErrorCode == EnhancedCommandExecutionErrorCodes.INVALID_SYSTEM_PROGRAM_STATE)
                {
                    ReportState(stateCallback, device.DisplayName + ": Entering bootloader... Failed (INVALID_SYSTEM_PROGRAM_STATE)", 0);
                    Thread.Sleep(3000);
                    throw new InvalidSysProgStateException();
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex);
            }
        }

        /// <summary>
        /// Returns false on a target mismatch, a failed bootloader version check or used-up
        /// retries, and true once all blocks were accepted. It throws InvalidSysProgStateException
        /// when any command reports INVALID_SYSTEM_PROGRAM_STATE. It blocks the calling thread for
        /// long stretches, including a fixed 12 seconds after clearing flash and 5 seconds at the
        /// end. A null image throws on image.Length.
        /// </summary>
        public virtual bool UploadImage(Action<int, string> stateCallback, byte[] image, string targetHw)
        {
            if (targetHw != TargetHardware)
            {
                // Early failures are reported at progress 100 and followed by a pause before
                // returning.
                ReportState(stateCallback, "Firmware is not compatible with this device", 100);
                Thread.Sleep(6000);
                return false;
            }

            var success = false;
            var noAttempts = 0;

            ReportState(stateCallback, "Checking bootloader version...", 0);
            if (CheckBootLoaderVersion(out var reason))
            {
                ReportState(stateCallback, "Checking bootloader version... Done", 5);
            }
            else
            {
                ReportState(stateCallback, "Checking bootloader version... Failed [" + reason + "]", 100);
                ReportState(stateCallback, "Unsupported version of bootloader", 100);
                
                Thread.Sleep(6000);
                return false;
            }

            do
            {
                try
                {
                    ReportState(stateCallback, "Entering bootloader...", 5);
                    //also enter bootloader
                    device.CommandExecution.ExcuteCmd(new EnterBootLoaderCommand(), null, 0);
                    // After the enter command is accepted there is a four-second pause before the
                    // online-state poll below.
                    Thread.Sleep(4000);
                    success = true;
                }
                catch (Exception e)
                {
                    var commandException = e as EnhancedCommandErrorException;
                    // An INVALID_SYSTEM_PROGRAM_STATE error ends the upload at once by exception
                    // and uses no retry budget; any other exception is retried.
                    if (commandException != null && commandException.ErrorCode == EnhancedCommandExecutionErrorCodes.INVALID_SYSTEM_PROGRAM_STATE)
                    {
                        ReportState(stateCallback, device.DisplayName + ": Entering bootloader... Failed (INVALID_SYSTEM_PROGRAM_STATE)", 0);
                        Thread.Sleep(3000);
                        throw new InvalidSysProgStateException();
                    }
                    // The check runs before the increment, so the enter command is tried up to 12
                    // times (noAttempts 0 to 11), one second apart, before giving up.
                    if (noAttempts > 10)
                    {
                        ReportState(stateCallback, "Entering bootloader... Failed", 100);
                        Log.Error(e, e);
                        Thread.Sleep(3000);
                        return false;
                    }
                    noAttempts++;
                    Thread.Sleep(1000);
                }
            } while (!success);

            noAttempts = 0;
            // An accepted enter command is not enough; the device must report the cBootloader
            // online state. It is polled every 300 ms, and the upload fails once the counter
            // passes 100, after about 30 seconds.
            while (device.OnlineState != OnlineStateEnum.cBootloader)
            {
                noAttempts++;
                if (noAttempts > 100)
                {
                    ReportState(stateCallback, "Entering bootloader.... Failed", 100);
                    Thread.Sleep(3000);
                    return false;
                }
                Thread.Sleep(300);
            }

            ReportState(stateCallback, "Entering bootloader... Done", 10);


            success = false;
            noAttempts = 0;

            do
            {
                try
                {
                    ReportState(stateCallback, "Clear Flash...", 10);
                    // This clear precedes the application image; the bootloader upload sends
                    // ClearBootLoaderBootLoaderCommand instead.
                    device.CommandExecution.ExcuteCmd(new ClearBootLoaderCommand(), null, 0);
                    //wait till bootloader is cleared
                    Thread.Sleep(12000);
                    success = true;
                }
                catch (Exception e)
                {
                    var commandException = e as EnhancedCommandErrorException;
                    if (commandException != null && commandException.ErrorCode == EnhancedCommandExecutionErrorCodes.INVALID_SYSTEM_PROGRAM_STATE)
                    {
                        ReportState(stateCallback, device.DisplayName + ": Clear Flash... Failed (INVALID_SYSTEM_PROGRAM_STATE)", 0);
                        Thread.Sleep(3000);
                        throw new InvalidSysProgStateException();
                    }
                    ReportState(stateCallback, "Clear Flash... retry [" + e.Message + "]", 10);
                    // Because the check comes before the increment, the clear is tried up to 8
                    // times, 600 ms apart, and each failed attempt is reported with its message at
                    // progress 10.
                    if (noAttempts > 6)
                    {
                        ReportState(stateCallback, "Clear Flash... Failed", 100);
                        Log.Error(e, e);
                        Thread.Sleep(3000);
                        return false;
                    }
                    noAttempts++;
                    Thread.Sleep(600);
                }
            } while (!success);
            ReportState(stateCallback, "Clear Flash... Done", 15);

            // Sending fills the progress range from 20 to 100; the percent in the text is the
            // share of blocks already sent.
            int percentSendBinary = 20;
            ReportState(stateCallback, "Sending firmware...", percentSendBinary);

            // Ceiling division: a 2000-byte image with 900-byte blocks gives (2000 + 899) / 900 =
            // 3 blocks. An empty image gives 0 blocks, so nothing is sent and the method still
            // reports Done and returns true.
            var blockCount = (image.Length + (MaxBlockSize - 1)) / MaxBlockSize;
            for (var i = 0; i < blockCount; i++)
            {
                // Every block but the last is full size; the last takes the remainder, e.g. 2000 -
                // 2 * 900 = 200 bytes.
                var blockData = new byte[Math.Min(image.Length - (i * MaxBlockSize), MaxBlockSize)];
                Array.Copy(image, i * MaxBlockSize, blockData, 0, blockData.Length);

                success = false;
                noAttempts = 0;

                do
                {
                    try
                    {
                        // Integer progress for block i of 3 is (80 * i) / 3 + 20, so i = 1 gives
                        // 26 + 20 = 46 while the text shows 33.3 %. With 100 blocks the last one
                        // reports 99, above the 95 used for Done.
                        ReportState(stateCallback,
                            string.Format("Sending firmware... {0:0.0} %", (100.0*i)/blockCount),
                            ((100 - percentSendBinary) * i)/blockCount + percentSendBinary);
                        device.CommandExecution.ExcuteCmd(
                            new SendFirmwareBlockCommand(blockData, (uint) (i*MaxBlockSize)), null, 0);
                        success = true;
                    }
                    catch (Exception e)
                    {
                        var commandException = e as EnhancedCommandErrorException;
                        if (commandException != null && commandException.ErrorCode == EnhancedCommandExecutionErrorCodes.INVALID_SYSTEM_PROGRAM_STATE)
                        {
                            ReportState(stateCallback, "Sending firmware... Failed (INVALID_SYSTEM_PROGRAM_STATE)", 0);
                            Thread.Sleep(3000);
                            throw new InvalidSysProgStateException();
                        }
                        ReportState(stateCallback,
                            string.Format("Sending firmware... {0:0.0} % Retry [{1}]", (100.0 * i) / blockCount, e.Message),
                            ((100 - percentSendBinary) * i) / blockCount + percentSendBinary);
                        // Each block has its own budget of up to 8 attempts, and a block that uses
                        // it up ends the whole upload with false after earlier blocks were already
                        // sent.
                        if (noAttempts > 6)
                        {
                            ReportState(stateCallback, "Sending firmware... Failed", 100);
                            Log.Error(e, e);
                            Thread.Sleep(3000);
                            return false;
                        }
                        noAttempts++;
                        Thread.Sleep(600);
                    }
                } while (!success);
            }
            ReportState(stateCallback, "Sending firmware... Done", 95);

            // Fixed five-second pause before returning true; the method sends no exit-bootloader
            // command itself.
            var waitTime = 5000;
            Thread.Sleep(waitTime);

            return true;
        }

        /// <summary>
        /// Differs from UploadImage in three ways. It checks the application version instead of the
        /// bootloader version. It sends no enter command and does not poll the online state. It
        /// uses the bootloader-specific clear and block commands. Retry budgets, progress mapping
        /// and block splitting are the same.
        /// </summary>
        public bool UploadBootloaderImage(Action<int, string> stateCallback, byte[] image, string targetHw)
        {
            if (targetHw != TargetHardware)
            {
                ReportState(stateCallback, "Bootloader is not compatible with this device", 100);
                Thread.Sleep(6000);
                return false;
            }

            var success = false;
            var noAttempts = 0;
            
            ReportState(stateCallback, "Checking application version...", 0);
            if (CheckApplicationVersion(out var reason))
            {
                ReportState(stateCallback, "Checking application version... Done", 5);
            }
            else
            {
                ReportState(stateCallback, "Checking application version... Failed [" + reason + "]", 100);
                ReportState(stateCallback, "Unsupported version of application", 100);
                Thread.Sleep(6000);
                return false;
            }

            do
            {
                try
                {
                    ReportState(stateCallback, "Clear Flash...", 10);
                    device.CommandExecution.ExcuteCmd(new ClearBootLoaderBootLoaderCommand(), null, 0);
                    //wait till bootloader is cleared
                    Thread.Sleep(12000);
                    success = true;
                }
                catch (Exception e)
                {
                    var commandException = e as EnhancedCommandErrorException;
                    if (commandException != null && commandException.ErrorCode == EnhancedCommandExecutionErrorCodes.INVALID_SYSTEM_PROGRAM_STATE)
                    {
                        ReportState(stateCallback, "Clear Flash... Failed (INVALID_SYSTEM_PROGRAM_STATE)", 0);
                        Thread.Sleep(3000);
                        throw new InvalidSysProgStateException();
                    }
                    ReportState(stateCallback, "Clear Flash... retry [" + e.Message + "]", 10);
                    // Same budget as the application path: up to 8 clear attempts, 600 ms apart.
                    if (noAttempts > 6)
                    {
                        ReportState(stateCallback, "Clear Flash... Failed", 100);
                        Log.Error(e, e);
                        Thread.Sleep(3000);
                        return false;
                    }
                    noAttempts++;
                    Thread.Sleep(600);
                }
            } while (!success);
            ReportState(stateCallback, "Clear Flash... Done", 15);

            int percentSendBinary = 20;
            ReportState(stateCallback, "Sending bootloader...", percentSendBinary);

            // Same ceiling division as UploadImage; since MaxBlockSize is virtual, an override
            // changes both upload paths.
            var blockCount = (image.Length + (MaxBlockSize - 1)) / MaxBlockSize;
            for (var i = 0; i < blockCount; i++)
            {
                var blockData = new byte[Math.Min(image.Length - (i * MaxBlockSize), MaxBlockSize)];
                Array.Copy(image, i * MaxBlockSize, blockData, 0, blockData.Length);

                success = false;
                noAttempts = 0;

                do
                {
                    try
                    {
                        ReportState(stateCallback,
                            string.Format("Sending bootloader... {0:0.0} %", (100.0 * i) / blockCount),
                            ((100 - percentSendBinary) * i) / blockCount + percentSendBinary);
                        // Each block carries its start offset within the bootloader image.
                        device.CommandExecution.ExcuteCmd(
                            new SendBootloaderFirmwareBlockCommand(blockData, (uint)(i * MaxBlockSize)), null, 0);
                        success = true;
                    }
                    catch (Exception e)
                    {
                        var commandException = e as EnhancedCommandErrorException;
                        if (commandException != null && commandException.ErrorCode == EnhancedCommandExecutionErrorCodes.INVALID_SYSTEM_PROGRAM_STATE)
                        {
                            ReportState(stateCallback, "Sending bootloader... Failed (INVALID_SYSTEM_PROGRAM_STATE)", 0);
                            Thread.Sleep(3000);
                            throw new InvalidSysProgStateException();
                        }
                        ReportState(stateCallback,
                            string.Format("Sending bootloader... {0:0.0} % Retry [{1}]", (100.0 * i) / blockCount, e.Message),
                            ((100 - percentSendBinary) * i) / blockCount + percentSendBinary);
                        if (noAttempts > 6)
                        {
                            ReportState(stateCallback, "Sending bootloader... Failed", 100);
                            Log.Error(e, e);
                            Thread.Sleep(3000);
                            return false;
                        }
                        noAttempts++;
                        Thread.Sleep(600);
                    }
                } while (!success);
            }
            ReportState(stateCallback, "Sending bootloader... Done", 95);

            var waitTime = 5000;
            Thread.Sleep(waitTime);

            return true;
        }

        /// <summary>
        /// Returns false unconditionally; EraseEeprom below matches this by erasing nothing.
        /// </summary>
        public bool CanEraseEeprom()
        {
            return false;
        }

        /// <summary>
        /// Sends no command; it only reports a failed erase at progress 0 and waits three seconds.
        /// </summary>
        public void EraseEeprom(Action<int, string> stateCallback)
        {
            ReportState(stateCallback, "Erase EEPROM... Failed", 0);
            Thread.Sleep(3000);
        }

        /// <summary>
        /// Checks run in order and stop at the first failure: a readable info block, an exact
        /// target-device match, compatibility of the package with the device's hardware version,
        /// then the bootloader version check. Only the last of these logs its reason.
        /// </summary>
        public bool CanUploadImage(byte[] image, IContentDescription contentDescription)
        {
            if (InfoBlock == null)
            {
                return false;
            }

            if (contentDescription.TargetDevice != TargetHardware)
            {
                return false;
            }

            // The hardware version from the info block is passed in its ToString() form.
            if (!VersionHelper.IsFwpCompatibleToDevice(contentDescription, InfoBlock.Hardwareversion.ToString()))
            {
                return false;
            }

            if (!CheckBootLoaderVersion(out string reason))
            {
                Log.Error("BootLoaderRCImpl.CanUploadImage: CheckBootLoaderVersion failed: " + reason);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Runs the same sequence as CanUploadImage but ends with the application version check,
        /// matching the check UploadBootloaderImage makes before sending.
        /// </summary>
        public bool CanUploadBootloaderImage(byte[] image, IContentDescription contentDescription)
        {
            if (InfoBlock == null)
            {
                return false;
            }

            if (contentDescription.TargetDevice != TargetHardware)
            {
                return false;
            }

            if (!VersionHelper.IsFwpCompatibleToDevice(contentDescription, InfoBlock.Hardwareversion.ToString()))
            {
                return false;
            }

            if (!CheckApplicationVersion(out string reason))
            {
                Log.Error("BootLoaderRCImpl.CanUploadBootloaderImage: CheckApplicationVersion failed: " + reason);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Returns false without contacting the device.
        /// </summary>
        public bool UploadBootloaderImageAndImage(Action<int, string> stateCallback, byte[] bootloaderImage, byte[] image, string targetHw)
        {
            return false;
        }
        
        /// <summary>
        /// Callers pass the message first and the progress second, but the callback gets progress
        /// then message. A null callback turns every report into a no-op, so uploads can run
        /// without progress reporting.
        /// </summary>
        private void ReportState(Action<int, string> stateCallback, string msg, int progress)
        {
            if (stateCallback != null)
            {
                stateCallback(progress, msg);
            }
        }
        /// <summary>
        /// One logger, named after the declaring type, shared by all instances.
        /// </summary>
        private static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
    }
}
