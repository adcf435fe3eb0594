/*
 * Runs firmware and bootloader updates and an EEPROM erase on a device, synchronously, through the
 * device's command-execution channel. Each public operation first reads the device's info block,
 * which is fetched lazily and cached once read, and checks that the running bootloader version is
 * accepted. It then switches the device into bootloader mode and does its work. Uploads stream the
 * image in chunks, trigger the write, and poll a status command. Afterwards the device is switched
 * back out of bootloader mode in a finally block, except when the device reports a locked
 * system-program state. All waiting is done with Thread.Sleep, so every call blocks its thread for
 * seconds to minutes.
 */
using System;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Threading;

using DravaRia.AtgCommunication;
using ZalneTia.BootLoaderCommands;

using AtgCommonModule.FirmwarePackage;

using PelraVia.GeneratedCode;

using CommonDeviceInterface.BootLoader;
using CommonDeviceInterface.Device;

using CommonUIInterface.UiMessages;

using log4net;

using WendyBaseInterface;
using WendyBaseInterface.WendyProtocol.EnhancedCommandExecutionProtocol;

using WendyProfileModule;

namespace ZalneTia.BootLoaderUMTP
{
    /// <summary>
    /// Callers should use the Can* methods to pick the operation, then call one of the Upload or
    /// Erase methods; those methods handle entering and leaving bootloader mode themselves.
    /// </summary>
    public class WendyBootLoaderUMTPImpl : IBootLoader, IEntryBootloader
    {
        #region Fields

        /// <summary>
        /// The device all commands go to; its OnlineState is polled to detect mode changes, so it
        /// must keep updating that state while these methods sleep.
        /// </summary>
        private readonly WendyBaseDevice device;
        /// <summary>
        /// Hardware target identifier, compared by exact string equality with a content
        /// description's TargetDevice in the Can* checks.
        /// </summary>
        private readonly string _targetHW;

        private static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        /// <summary>
        /// Holds the info block once it has been read successfully; it stays null after a failed
        /// read, so the next access retries.
        /// </summary>
        private Info _infoBlock;

        #endregion Fields

        #region Properties

        /// <summary>
        /// A null result from GetInfoBlock is not cached, so each access while the device cannot
        /// answer repeats the full retry cycle of up to about five seconds.
        /// </summary>
        protected Info InfoBlock
        {
            get
            {
                if (_infoBlock == null)
                {
                    _infoBlock = GetInfoBlock();
                }
                return _infoBlock;
            }
        }

        #endregion Properties

        #region Constructors

        public WendyBootLoaderUMTPImpl(WendyBaseDevice device, string targetHW)
        {
            this.device = device;
            this._targetHW = targetHW;
        }

        #endregion Constructors
        #region Methods

        /// <summary>
        /// Tries up to five times to read block (20, 1) as an Info. A missing reply, a block of
        /// another type (the as-cast yields null) and an exception all count as one failure and are
        /// each followed by a one-second pause; after the fifth failure null is returned.
        /// </summary>
        private Info GetInfoBlock()
        {
            Info _info = null;
            var errCount = 0;
            do
            {
                try
                {
                    _info = this.device.EnhancedDataExechange.GetBlock(20, 1) as Info;
                    if (_info == null)
                    {
                        Thread.Sleep(1000);
                        errCount++;
                    }
                }
                catch (Exception ex)
                {
                    Log.Error($"Failed to get Info Block. Retries={errCount}", ex);
                    Thread.Sleep(1000);
                    errCount++;
                }
            } while (_info == null && errCount < 5);

            return _info;
        }

        /// <summary>
        /// Accepts the bootloader only for the version combinations listed below. Any exception,
        /// including one raised while reading the info block, yields false instead of propagating.
        /// </summary>
        private bool CheckBootLoaderVersion()
        {
            try
            {
                // Reading InfoBlock here may trigger the retrying read; later accesses in this
                // method reuse the cached value once it is non-null.
                if (InfoBlock == null)
                {
                    Log.DebugFormat("Info block was null!");
                    return false;
                }

                // Logs the Bootloaderversion and Hardwareversion properties, while the checks
                // below read the _BootloaderVersion member.
                Log.DebugFormat("Current bootloader version: {0}.{1}.{2}.{3} ; Hardwareversion: {4}",
                     InfoBlock.Bootloaderversion.Major, InfoBlock.Bootloaderversion.Minor,
                     InfoBlock.Bootloaderversion.Build, InfoBlock.Bootloaderversion.Revision,
                     InfoBlock.Hardwareversion);

                // In developer or emergency-update mode, version 0.0 is also accepted in addition
                // to the normal set.
                if (ProfileHelper.DeveloperModeActive() || ProfileHelper.EmergencyFirmwareUpdateActive())
                {
                    // && binds tighter than ||, so each line is one accepted case: 0.0, 0.4, major
                    // ±2 or ±3 with any minor, or major ±4 with minor 0. For example, 3.7 and -2.1
                    // pass, and 4.1 fails.
                    return InfoBlock._BootloaderVersion.Major == 0 && InfoBlock._BootloaderVersion.Minor == 0
                            || InfoBlock._BootloaderVersion.Major == 0 && InfoBlock._BootloaderVersion.Minor == 4
                            || Math.Abs(InfoBlock._BootloaderVersion.Major) == 2
                            || Math.Abs(InfoBlock._BootloaderVersion.Major) == 3
                            || Math.Abs(InfoBlock._BootloaderVersion.Major) == 4 && InfoBlock._BootloaderVersion.Minor == 0;
                }

                // Normal mode accepts 0.4, major ±2 or ±3 with any minor, and major ±4 only with
                // minor 0; 0.0 is rejected here.
                return InfoBlock._BootloaderVersion.Major == 0 && InfoBlock._BootloaderVersion.Minor == 4
                        || Math.Abs(InfoBlock._BootloaderVersion.Major) == 2
                        || Math.Abs(InfoBlock._BootloaderVersion.Major) == 3
                        || Math.Abs(InfoBlock._BootloaderVersion.Major) == 4 && InfoBlock._BootloaderVersion.Minor == 0;
            }
            catch (Exception e)
            {
                Log.Error(e, e);
                return false;
            }
        }

        /// <summary>
        /// Returns once OnlineState reads OnlineBootLoader. It throws after three unsuccessful
        /// command attempts, and throws InvalidSysProgStateException at once if the device reports
        /// a locked system-program state.
        /// </summary>
        public void EnterBootLoader(Action<int, string> stateCallback)
        {
            Log.DebugFormat(">{0}(targetHW: {1}, device: {2})", MethodBase.GetCurrentMethod().Name, _targetHW, device.DisplayName);

            // Skips sending any command when the device is already in bootloader mode, reporting
            // 10 % as if it had just been entered.
            if (device.OnlineState == OnlineStateEnum.OnlineBootLoader)
            {
                ReportState(stateCallback, $"{device.DisplayName}: Entering bootloader... Already Done", 10);
            }
            else
            {
                ReportState(stateCallback, $"{device.DisplayName}: Entering bootloader...", 5);

                int counter = 0;
                var nErrCnt = 0;
                do
                {
                    // Checked at the top of each pass, so the command is sent at most three times
                    // before this throws. Worst case is about 3 × (5 s + 10 s) of waiting.
                    if (counter >= 3 && device.OnlineState != OnlineStateEnum.OnlineBootLoader)
                    {
                        ReportState(stateCallback, $"{device.DisplayName}: Entering bootloader... Failed", 0);
                        Log.DebugFormat("<{0}(targetHW: {1}, device: {2})", MethodBase.GetCurrentMethod().Name, _targetHW, device.DisplayName);
                        throw new Exception($"{device.DisplayName}: Entering bootloader failed");
                    }

                    try
                    {
                        // Progress goes 5, 6, 7 over the three attempts.
                        ReportState(stateCallback, $"{device.DisplayName}: Entering bootloader...", 5 + counter);

                        this.device.CommandExecution.ExcuteCmd(new EnterBootLoaderCommand(), null, 0);

                        // Fixed five-second pause for the device to restart before polling begins.
                        Thread.Sleep(5000);
                    }
                    catch (EnhancedCommandErrorException certainException)
                    {
                        Log.Error(certainException, certainException);
                        // A locked system-program state ends the attempt loop immediately; other
                        // command errors are only logged and the mode poll still runs, since the
                        // device may switch despite the error.
                        if (certainException.ErrorCode == EnhancedCommandExecutionErrorCodes.INVALID_SYSTEM_PROGRAM_STATE)
                        {
                            ReportState(stateCallback, $"{device.DisplayName}: Entering bootloader... Failed (INVALID_SYSTEM_PROGRAM_STATE)", 0);
                            Thread.Sleep(3000);
                            throw new InvalidSysProgStateException();
                        }
                    }
                    catch (Exception e)
                    {
                        Log.Error(e, e);
                    }
                    finally
                    {
                        // Runs even when the exception above is thrown. It resets the poll counter
                        // for the next inner loop and counts the attempt.
                        nErrCnt = 0;
                        counter++;
                    }

                    // Polls OnlineState once per second for at most ten seconds; the outer loop
                    // then decides whether to resend the command.
                    do
                    {
                        if (device.OnlineState == OnlineStateEnum.OnlineBootLoader)
                            break;

                        nErrCnt++;
                        Thread.Sleep(1000);
                    } while (nErrCnt < 10);
                } while (device.OnlineState != OnlineStateEnum.OnlineBootLoader);

                ReportState(stateCallback, $"{device.DisplayName}: Entering bootloader... Done", 10);
            }

            Log.DebugFormat(
                "<{0}(targetHW: {1}, device: {2}, OnlineState: {3})",
                MethodBase.GetCurrentMethod().Name, _targetHW, device.DisplayName, device.OnlineState);
        }

        /// <summary>
        /// Mirror of EnterBootLoader. It sends the exit command up to three times and throws
        /// InvalidSysProgStateException on a locked state.
        /// </summary>
        public void ExitBootLoader(Action<int, string> stateCallback)
        {
            Log.DebugFormat(">{0}(targetHW: {1}, device: {2})", MethodBase.GetCurrentMethod().Name, _targetHW, device.DisplayName);

            // When the device is not in bootloader mode, nothing is sent and 99 % is reported as
            // already done.
            if (device.OnlineState == OnlineStateEnum.OnlineBootLoader)
            {
                ReportState(stateCallback, $"{device.DisplayName}: Exiting bootloader...", 98);

                var counter = 0;
                var nErrCnt = 0;
                do
                {
                    // Fails only if the device is still in bootloader mode after three commands.
                    if (counter >= 3 && device.OnlineState == OnlineStateEnum.OnlineBootLoader)
                    {
                        ReportState(stateCallback, $"{device.DisplayName}: Exiting bootloader... Failed", 0);
                        Log.DebugFormat("<{0}(targetHW: {1}, device: {2})", MethodBase.GetCurrentMethod().Name, _targetHW, device.DisplayName);
                        throw new Exception($"{device.DisplayName}: Exiting bootloader failed");
                    }

                    try
                    {
                        this.device.CommandExecution.ExcuteCmd(new ExitBootLoaderCommand(), null, 0);
                        Thread.Sleep(5000);
                    }
                    catch (EnhancedCommandErrorException certainException)
                    {
                        Log.Error(certainException, certainException);
                        if (certainException.ErrorCode == EnhancedCommandExecutionErrorCodes.INVALID_SYSTEM_PROGRAM_STATE)
                        {
                            ReportState(stateCallback, $"{device.DisplayName}: Exiting bootloader... Failed (INVALID_SYSTEM_PROGRAM_STATE)", 0);
                            Thread.Sleep(3000);
                            throw new InvalidSysProgStateException();
                        }
                    }
                    catch (Exception e)
                    {
                        Log.Error(e, e);
                    }
                    finally
                    {
                        nErrCnt = 0;
                        counter++;
                    }

                    do
                    {
                        // Waits up to ten seconds for normal or Siwc mode. The outer loop repeats
                        // only while the state is still OnlineBootLoader, so any other state after
                        // the poll counts as a finished exit.
                        if (device.OnlineState == OnlineStateEnum.OnlineNormal || device.OnlineState == OnlineStateEnum.OnlineSiwc)
                            break;

                        nErrCnt++;
                        Thread.Sleep(1000);
                    } while (nErrCnt < 10);
                } while (device.OnlineState == OnlineStateEnum.OnlineBootLoader);

                ReportState(stateCallback, $"{device.DisplayName}: Exiting bootloader... Done", 99);
            }
            else
            {
                ReportState(stateCallback, $"{device.DisplayName}: Exiting bootloader... Already Done", 99);
            }

            Log.DebugFormat(
                "<{0}(targetHW: {1}, device: {2}, OnlineState: {3})",
                MethodBase.GetCurrentMethod().Name, _targetHW, device.DisplayName, device.OnlineState);
        }

        /// <summary>
        /// No device check is made; erasing is always offered.
        /// </summary>
        public bool CanEraseEeprom()
        {
            return true;
        }

        /// <summary>
        /// The first condition short-circuits on a target mismatch before the device is queried.
        /// Otherwise it requires a readable info block and an accepted bootloader, then defers to
        /// VersionHelper with the hardware version as a decimal string.
        /// </summary>
        public bool CanUploadImage(byte[] image, IContentDescription contentDescription)
        {
            if (contentDescription.TargetDevice != _targetHW || InfoBlock == null || !CheckBootLoaderVersion())
                return false;

            return VersionHelper.IsFwpCompatibleToDevice(contentDescription, InfoBlock.Hardwareversion.ToString());
        }

        /// <summary>
        /// Same checks as CanUploadImage, plus the image-version rule for newer hardware in
        /// IsBootloaderVersionCompatibleToHardware.
        /// </summary>
        public bool CanUploadBootloaderImage(byte[] image, IContentDescription contentDescription)
        {
            if (contentDescription.TargetDevice != _targetHW || InfoBlock == null || !CheckBootLoaderVersion())
                return false;

            if (!VersionHelper.IsFwpCompatibleToDevice(contentDescription, InfoBlock.Hardwareversion.ToString()))
                return false;

            return IsBootloaderVersionCompatibleToHardware(contentDescription.Version, InfoBlock.Hardwareversion);
        }

        private bool IsBootloaderVersionCompatibleToHardware(string bootloaderImageVersion, uint hardwareVersion)
        {
            // We do not consider older versions of hardware (version < 12)
            if (hardwareVersion >= 12)
            {
                // ^ matches the beginning of the string.
                // [-]? matches an optional leading minus sign.
                // ([3-9]|[1-9][0-9]+) must match either a single digit from 3 to 9, or a number greater than or equal to 10.
                // \.[0-9]+\. between the dots is at least one digit.
                // $ matches right at the end of the string.
                const string bootloaderVersionPattern =
                    @"^[-]?([3-9]|[1-9][0-9]+)\.[0-9]+\.[0-9]+\.[0-9]+$";
                // The two-second match timeout makes Regex.IsMatch throw
                // RegexMatchTimeoutException rather than hang, and a null version string throws
                // ArgumentNullException.
                if (!Regex.IsMatch(bootloaderImageVersion,
                    bootloaderVersionPattern,
                    RegexOptions.None, TimeSpan.FromSeconds(2)))
                {
                    Log.DebugFormat("Hardwareversion {0} is not compatible to bootloaderImageVersion {1}", hardwareVersion, bootloaderImageVersion);
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Outcome is reported only through the callback and the log. Exceptions raised after the
        /// version check are caught here, except those thrown by ExitBootLoader in the finally
        /// block.
        /// </summary>
        public void EraseEeprom(Action<int, string> stateCallback)
        {
            ReportState(stateCallback, $"{device.DisplayName}: Checking bootloader version...", 0);
            // A rejected bootloader returns before bootloader mode is entered, so nothing needs to
            // be undone.
            if (CheckBootLoaderVersion())
                ReportState(stateCallback, $"{device.DisplayName}: Checking bootloader version... Done", 0);
            else
            {
                ReportState(stateCallback, $"{device.DisplayName}: Checking bootloader version... Failed", 0);
                ReportState(stateCallback, $"{device.DisplayName}: Unsupported version of bootloader", 0);
                Thread.Sleep(3000);
                return;
            }

            try
            {
                EnterBootLoader(stateCallback);

                // Only the command is sent; completion is not queried.
                this.device.CommandExecution.ExcuteCmd(new EraseEepromCmd(0, 0), null, 0);

                // Waits a fixed 31 seconds (i from 0 to 30 inclusive), reporting time-based
                // progress from 0 to 100 %. For example, i = 15 gives 50.0 %.
                for (int i = 0; i <= 30; ++i)
                {
                    double progress = i * 100.0 / 30.0;

                    ReportState(stateCallback, $"Erasing EEPROM... {progress:0.0} %", (int)progress);
                    Thread.Sleep(1000);
                }

                ReportState(stateCallback, $"{device.DisplayName}: Erase EEPROM... Done", 95);
            }
            catch (EnhancedCommandErrorException certainException)
            {
                // A locked state reaching here directly from the erase command shows the same
                // modal message as one converted by EnterBootLoader.
                if (certainException.ErrorCode == EnhancedCommandExecutionErrorCodes.INVALID_SYSTEM_PROGRAM_STATE)
                    CommonErrorMessageHelper.ShowModalRightsOkSystemProgramStateLocked();
                Log.Error(certainException, certainException);
            }
            catch (InvalidSysProgStateException certainException)
            {
                CommonErrorMessageHelper.ShowModalRightsOkSystemProgramStateLocked();
                Log.Error(certainException, certainException);
            }
            catch (Exception e)
            {
                Log.Error(e, e);
            }
            finally
            {
                // Runs for every outcome, including a locked state, unlike the upload methods. If
                // entering failed and the device never left normal mode, ExitBootLoader sends
                // nothing.
                ExitBootLoader(stateCallback);
            }
        }

        /// <summary>
        /// The targetHW parameter is used only for logging; the bootloader image goes through the
        /// same upload, write and verify sequence as firmware, labelled "bootloader".
        /// </summary>
        public bool UploadBootloaderImage(Action<int, string> stateCallback, byte[] image, string targetHW)
        {
            Log.DebugFormat(">{0}(targetHW: {1}, device: {2})", MethodBase.GetCurrentMethod().Name, targetHW, device.DisplayName);

            ReportState(stateCallback, $"{device.DisplayName}: Checking bootloader version...", 0);
            if (CheckBootLoaderVersion())
                ReportState(stateCallback, $"{device.DisplayName}: Checking bootloader version... Done", 0);
            else
            {
                ReportState(stateCallback, $"{device.DisplayName}: Checking bootloader version... Failed", 0);
                ReportState(stateCallback, $"{device.DisplayName}: Unsupported version of bootloader", 0);
                Thread.Sleep(3000);
                return false;
            }

            // Cleared only on a locked system-program state, so the finally block does not send an
            // exit command to a device that has refused commands; that exception is rethrown to
            // the caller.
            var doExitBootLoader = true;
            try
            {
                EnterBootLoader(stateCallback);
                return UploadAndVerifyImage(stateCallback, image, "bootloader");
            }
            catch (Exception e)
            {
                Log.Error(e, e);
                if (e is InvalidSysProgStateException)
                {
                    doExitBootLoader = false;
                    ReportState(stateCallback, "Update failed (INVALID_SYSTEM_PROGRAM_STATE)", 0);
                    Thread.Sleep(3000);
                    throw;
                }
                // Any other failure, including EnterBootLoader giving up, becomes false, and the
                // finally block still tries to leave bootloader mode.
                return false;
            }
            finally
            {
                if (doExitBootLoader)
                {
                    ExitBootLoader(stateCallback);
                }

                Log.DebugFormat("<{0}(targetHW: {1}, device: {2})", MethodBase.GetCurrentMethod().Name, targetHW, device.DisplayName);
            }
        }

        /// <summary>
        /// Writes both images in one bootloader session, bootloader first. If the bootloader upload
        /// returns false, the firmware image is not sent.
        /// </summary>
        public bool UploadBootloaderImageAndImage(Action<int, string> stateCallback, byte[] bootloaderImage, byte[] image, string targetHw)
        {
            Log.DebugFormat(">{0}(targetHW: {1}, device: {2})", MethodBase.GetCurrentMethod().Name, targetHw, device.DisplayName);

            ReportState(stateCallback, $"{device.DisplayName}: Checking bootloader version...", 0);
            if (CheckBootLoaderVersion())
                ReportState(stateCallback, $"{device.DisplayName}: Checking bootloader version... Done", 0);
            else
            {
                ReportState(stateCallback, $"{device.DisplayName}: Checking bootloader version... Failed", 0);
                ReportState(stateCallback, $"{device.DisplayName}: Unsupported version of bootloader", 0);
                Thread.Sleep(3000);
                return false;
            }

            var doExitBootLoader = true;
            try
            {
                EnterBootLoader(stateCallback);
                // Maps the inner 0–100 progress to 0–50 with integer division; for example, inner
                // 95 becomes 47. The ?. call keeps a null callback harmless.
                if (!UploadAndVerifyImage((p, s) => { stateCallback?.Invoke(p / 2, s); }, bootloaderImage, "bootloader"))
                {
                    return false;
                }
                // Maps firmware progress to 50–100; for example, inner 80 becomes 90.
                if (!UploadAndVerifyImage((p, s) => { stateCallback?.Invoke(p / 2 + 50, s); }, image, "firmware"))
                {
                    return false;
                }

                return true;
            }
            catch (Exception e)
            {
                if (e is InvalidSysProgStateException)
                {
                    doExitBootLoader = false;
                    ReportState(stateCallback, "Update failed (INVALID_SYSTEM_PROGRAM_STATE)", 0);
                    Thread.Sleep(3000);
                    Log.Error(e, e);
                    throw;
                }
                Log.Error(e, e);
                return false;
            }
            finally
            {
                // After both halves, ExitBootLoader reports 98 and 99 on the unscaled callback.
                if (doExitBootLoader)
                {
                    ExitBootLoader(stateCallback);
                }

                Log.DebugFormat("<{0}(targetHW: {1}, device: {2})", MethodBase.GetCurrentMethod().Name, targetHw, device.DisplayName);
            }
        }

        /// <summary>
        /// Same flow as UploadBootloaderImage, using the default "firmware" label.
        /// </summary>
        public bool UploadImage(Action<int, string> stateCallback, byte[] image, string targetHW)
        {
            Log.DebugFormat(">{0}(targetHW: {1}, device: {2})", MethodBase.GetCurrentMethod().Name, targetHW, device.DisplayName);

            ReportState(stateCallback, $"{device.DisplayName}: Checking bootloader version...", 0);
            if (CheckBootLoaderVersion())
                ReportState(stateCallback, $"{device.DisplayName}: Checking bootloader version... Done", 0);
            else
            {
                ReportState(stateCallback, $"{device.DisplayName}: Checking bootloader version... Failed", 0);
                ReportState(stateCallback, $"{device.DisplayName}: Unsupported version of bootloader", 0);
                Thread.Sleep(3000);
                return false;
            }

            var doExitBootLoader = true;
            try
            {
                EnterBootLoader(stateCallback);
                if (!UploadAndVerifyImage(stateCallback, image))
                {
                    return false;
                }

                return true;
            }
            catch (Exception e)
            {
                Log.Error(e, e);
                if (e is InvalidSysProgStateException)
                {
                    doExitBootLoader = false;
                    ReportState(stateCallback, "Update failed (INVALID_SYSTEM_PROGRAM_STATE)", 0);
                    Thread.Sleep(3000);
                    throw;
                }
                return false;
            }
            finally
            {
                if (doExitBootLoader)
                {
                    ExitBootLoader(stateCallback);
                }

                Log.DebugFormat("<{0}(targetHW: {1}, device: {2})", MethodBase.GetCurrentMethod().Name, targetHW, device.DisplayName);
            }
        }

        /// <summary>
        /// Three phases with their own retry limits: send in chunks, trigger the write, then poll
        /// the update status. It returns false when a limit is exhausted and throws
        /// InvalidSysProgStateException on a locked state in any phase. The device must already be
        /// in bootloader mode.
        /// </summary>
        private bool UploadAndVerifyImage(Action<int, string> stateCallback, byte[] image, string updateType = "firmware")
        {
            var offset = 0;
            var errorCounter = 0;
            // An empty image skips sending and goes straight to the write command.
            while (offset < image.Length)
            {
                // At most 8192 bytes per command. For a 20000-byte image, chunks are 8192, 8192
                // and 3616 at offsets 0, 8192 and 16384.
                var count = Math.Min(image.Length - offset, 8192); ;

                try
                {
                    if (Log.IsDebugEnabled)
                    {
                        Log.DebugFormat("Sending {1} ... {0:0.0} %", (100.0 * offset / image.Length), updateType);
                    }

                    // The device address of each chunk equals its offset in the array, so the
                    // image is written from address 0.
                    var cmd = new ImageWriteCmd((uint)offset, image, offset, count);
                    device.CommandExecution.ExcuteCmd(cmd, null, 0);

                    // Send progress covers 0–30 % via integer maths. For 20000 bytes the steps are
                    // 0, 12 and 24, computed before the offset advances.
                    ReportState(stateCallback, $"Sending {updateType} ... {100.0 * offset / image.Length:0.0} %", 30 * offset / image.Length);
                    offset += count;

                    // Counts only consecutive failures; a successful chunk resets it, so scattered
                    // failures across a large image never exhaust the limit.
                    errorCounter = 0;
                }
                catch (Exception e)
                {
                    var commandException = e as EnhancedCommandErrorException;
                    if (commandException != null && commandException.ErrorCode == EnhancedCommandExecutionErrorCodes.INVALID_SYSTEM_PROGRAM_STATE)
                    {
                        ReportState(stateCallback, $"Sending {updateType} ... Failed (INVALID_SYSTEM_PROGRAM_STATE)", 0);
                        Log.ErrorFormat("Sending {0} failed: INVALID_SYSTEM_PROGRAM_STATE", updateType);
                        Thread.Sleep(3000);
                        throw new InvalidSysProgStateException();
                    }
                    errorCounter++;
                    // The fifth consecutive failure gives up; earlier ones resend the same chunk
                    // after 600 ms because offset was not advanced.
                    if (errorCounter > 4)
                    {
                        ReportState(stateCallback, $"{device.DisplayName}: Sending {updateType} ... Failed", 100);
                        Log.Error(e, e);
                        Thread.Sleep(3000);
                        return false;
                    }
                    Thread.Sleep(600);
                }
            }

            // Reported once after the last chunk, jumping progress from at most 30 to 40.
            ReportState(stateCallback, $"Sending {updateType} ... {100:0.0} %", 40);
            ReportState(stateCallback, $"{device.DisplayName}: Writing {updateType} ... ", 50);
            var result = false;
            errorCounter = 0;
            // Sends the trigger to write the transferred data until one send completes without an
            // exception.
            do
            {
                try
                {
                    Log.DebugFormat("Writing {2}: device.OnlineState: {0}, errCnt: {1}", device.OnlineState, errorCounter, updateType);

                    var command = new ImageUpdateCmd();
                    device.CommandExecution.ExcuteCmd(command, null, 0);

                    ReportState(stateCallback, $"{device.DisplayName}: Writing {updateType} ... ", 60);

                    // Fixed pause after the trigger before status polling starts.
                    Thread.Sleep(3000);
                    result = true;
                }
                catch (Exception e)
                {
                    var commandException = e as EnhancedCommandErrorException;
                    if (commandException != null && commandException.ErrorCode == EnhancedCommandExecutionErrorCodes.INVALID_SYSTEM_PROGRAM_STATE)
                    {
                        ReportState(stateCallback, $"Writing {updateType} ... Failed (INVALID_SYSTEM_PROGRAM_STATE)", 0);
                        Log.ErrorFormat("Writing {0} failed: INVALID_SYSTEM_PROGRAM_STATE", updateType);
                        Thread.Sleep(3000);
                        throw new InvalidSysProgStateException();
                    }

                    // Checked before incrementing, so the loop returns false on the twelfth failed
                    // attempt, after eleven two-second retries.
                    if (errorCounter > 10)
                    {
                        ReportState(stateCallback, $"{device.DisplayName}: Writing {updateType} ... Failed ({e.Message})", 100);
                        Log.Error(e, e);
                        Thread.Sleep(1000);
                        return false;
                    }

                    errorCounter++;
                    Thread.Sleep(2000);
                }
            } while (!result);

            ReportState(stateCallback, $"{device.DisplayName}: Verifying {updateType} ... ", 70);

            result = false;
            errorCounter = 0;
            // Polls the update status until it reports 0. Non-zero statuses and exceptions share
            // one counter.
            do
            {
                try
                {
                    Log.DebugFormat("Verifying {1}: device.OnlineState: {0}", device.OnlineState, updateType);

                    var cmd = new ImageUpdateStatusCmd();
                    // A typed result that is null is turned into an exception so it takes the same
                    // retry path as a failed command.
                    var res = device.CommandExecution.ExcuteCmd<ImageUpdateStatus>(cmd, null, 0);
                    if (res == null)
                    {
                        throw new NullReferenceException("result is null!!!");
                    }

                    // Status 0 is the only success value; every non-zero value is treated as not
                    // yet done and polled again.
                    if (res.Status == 0)
                    {
                        ReportState(stateCallback, $"{device.DisplayName}: Verifying {updateType} ... Done", 80);
                        result = true;
                    }
                    else
                    {
                        Log.DebugFormat("{0}: Verifying {1} failed. errorCounter: {2} Status: {3}", device.DisplayName, updateType, errorCounter, res.Status);

                        errorCounter++;
                    }

                    // Also runs after success, adding one second before the method finishes.
                    Thread.Sleep(1000);
                }
                catch (Exception e)
                {
                    var commandException = e as EnhancedCommandErrorException;
                    if (commandException != null && commandException.ErrorCode == EnhancedCommandExecutionErrorCodes.INVALID_SYSTEM_PROGRAM_STATE)
                    {
                        ReportState(stateCallback, $"Verifying {updateType} ... Failed (INVALID_SYSTEM_PROGRAM_STATE)", 0);
                        Log.ErrorFormat("Verifying {0} failed: INVALID_SYSTEM_PROGRAM_STATE", updateType);
                        Thread.Sleep(3000);
                        throw new InvalidSysProgStateException();
                    }

                    Log.ErrorFormat("Verifying {2}: errorCounter: {0}, Exception: {1}", errorCounter, e, updateType);

                    errorCounter++;
                    Thread.Sleep(2000);
                }

                // Evaluated after each unsuccessful poll; the counter is not reset by a non-zero
                // status, so the 26th unsuccessful poll, whether status or exception, returns
                // false.
                if (errorCounter > 25)
                {
                    ReportState(stateCallback, $"{device.DisplayName}: Verifying {updateType} ... Failed!", 95);
                    Thread.Sleep(3000);
                    return false;
                }
            } while (!result);

            ReportState(stateCallback, $"{device.DisplayName}: Update of {updateType} finished ... ", 95);

            return true;
        }

        /// <summary>
        /// Accepts a null callback. It takes the message first but invokes the callback as
        /// (progress, message).
        /// </summary>
        private void ReportState(Action<int, string> stateCallback, string msg, int progress)
        {
            if (stateCallback != null)
            {
                stateCallback(progress, msg);//report
            }
        }

        #endregion Methods
    }
}
