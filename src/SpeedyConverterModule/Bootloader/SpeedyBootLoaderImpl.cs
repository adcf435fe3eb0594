/*
 * Implements the bootloader interface for devices whose target name is "Speedy", where firmware
 * image upload is the only supported operation. EEPROM erase and bootloader-image upload either do
 * nothing or return false. UploadImage checks the target name and the image, then calls
 * FlashEmergency or Flash depending on the service mode manager's EmergencyFwUpdateActive flag.
 * Both flash paths pad the image with zero bytes to a multiple of 4. Each then hands the image to
 * a FlashFirmwareTask built on the SpeedyDevice property, so that property must be set before an
 * upload.
 */
using CommonDeviceInterface.BootLoader;
using System;
using System.Reflection;
using System.Threading;
using log4net;
using SpeedyConverterModule.Protocol.Tasks;
using Prism.Mvvm;
using CommonUIInterface.GlobalApplicationSettings;
using CommonServiceLocator;

namespace SpeedyConverterModule.Bootloader
{
    public class SpeedyBootLoaderImpl : BindableBase, IBootLoader
    {
        private static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        /// <summary>
        /// Resolved once in the constructor from the ServiceLocator, so the locator must already
        /// hold an IServiceModeManager when this class is created; it is read on each UploadImage
        /// call to pick the flash path.
        /// </summary>
        private readonly IServiceModeManager _maintenanceModeManager;
        private SpeedyDevice _speedyDevice = null;

        public SpeedyBootLoaderImpl()
        {
            _maintenanceModeManager = ServiceLocator.Current.GetInstance<IServiceModeManager>();
        }

        /// <summary>
        /// The name that CanUploadImage compares against the content description and UploadImage
        /// compares against targetHW; a subclass can override it to accept images for other
        /// hardware.
        /// </summary>
        protected virtual string TargetHardware { get { return "Speedy"; } }

        public SpeedyDevice SpeedyDevice
        {
            get { return _speedyDevice; }
            // Raises a change notification so that bindings see a newly assigned device.
            set { _speedyDevice = value; RaisePropertyChanged("SpeedyDevice"); }
        }

        public bool CanEraseEeprom() { return false; }

        public bool CanUploadBootloaderImage(byte[] image, IContentDescription contentDescription) { return false; }

        /// <summary>
        /// Accepts an image only by comparing the content description's TargetDevice with
        /// TargetHardware; the image bytes themselves are not inspected.
        /// </summary>
        public bool CanUploadImage(byte[] image, IContentDescription contentDescription) { return contentDescription.TargetDevice == TargetHardware; }

        public void EraseEeprom(Action<int, string> stateCallback) { }

        public bool UploadBootloaderImage(Action<int, string> stateCallback, byte[] image, string targetHw) { return false; }

        public void FlashEmergency(byte[] binFile, Action<int, string> stateCallback)
        {
            if (Log.IsDebugEnabled)
                Log.Debug(">" + MethodBase.GetCurrentMethod().Name);

            try
            {
                if (binFile != null && binFile.Length > 0)
                {
                    // data length to flash must be a multiple of 4 bytes, otherwise the speedy bootloader will perform a CRC error
                    byte[] resizedBinFile = null;
                    if (binFile.Length % 4 > 0)
                    {
                        // Worked example: a 10-byte file gives 10 % 4 = 2 and delta = 2, so a
                        // 12-byte copy is made with the last two bytes zero. A 12-byte file skips
                        // this block and is flashed as is.
                        int delta = 4 - binFile.Length % 4;
                        resizedBinFile = new byte[binFile.Length + delta];
                        Array.Copy(binFile, resizedBinFile, binFile.Length);
                        for (int idx = 0; idx < delta; idx++)
                            resizedBinFile[binFile.Length + idx] = 0;
                    }

                    // With no device assigned, nothing is flashed and no error is raised or
                    // reported.
                    if (SpeedyDevice != null)
                    {
                        var task = new FlashFirmwareTask(SpeedyDevice);
                        task.BinFile = (resizedBinFile == null) ? binFile : resizedBinFile;

                        try
                        {
                            // Exceptions from the emergency run are logged here and swallowed, so
                            // they never reach the caller. Flash, by contrast, rethrows them.
                            task.ExecuteEmergency(stateCallback);
                        }
                        catch (Exception ex)
                        {
                            Log.Error(ex, ex);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex);
                // Rethrows after logging so the caller still sees the failure with its original
                // stack trace.
                throw;
            }
            finally
            {
                if (Log.IsDebugEnabled)
                    Log.Debug("<" + MethodBase.GetCurrentMethod().Name);
            }
        }

        /// <summary>
        /// Forwards to the callback only when one was given, passing progress first and message
        /// second.
        /// </summary>
        private void ReportState(Action<int, string> stateCallback, String msg, int progress)
        {
            if (stateCallback != null)
            {
                stateCallback(progress, msg);
            }
        }

        public bool UploadImage(Action<int, string> stateCallback, byte[] image, string targetHW)
        {
            // Checks run in a fixed order: target name first, then image content. The first
            // failing check is the one reported, with progress 0.
            if (targetHW != TargetHardware)
            {
                ReportState(stateCallback, "Firmware is not compatible with this device", 0);
                // Blocks the calling thread for 6 seconds after reporting the incompatibility,
                // then returns false.
                Thread.Sleep(6000);
                return false;
            }

            if (image == null || image.Length == 0)
            {
                ReportState(stateCallback, "Firmware file is empty", 0);
                Thread.Sleep(6000);
                return false;
            }

            // The service mode flag is read at upload time, so whichever mode is active at that
            // moment decides between the emergency and normal task paths.
            if (_maintenanceModeManager.EmergencyFwUpdateActive)
                FlashEmergency(image, stateCallback);
            else
                Flash(image, stateCallback);

            return true;
        }

        public void Flash(byte[] binFile, Action<int, string> stateCallback)
        {
            Log.DebugFormat("> {0}", MethodBase.GetCurrentMethod().Name);

            try
            {
                if (binFile != null && binFile.Length > 0)
                {
                    // data length to flash must be a multiple of 4 bytes, otherwise the speedy bootloader will perform a CRC error
                    byte[] resizedBinFile = null;
                    if (binFile.Length % 4 > 0)
                    {
                        int delta = 4 - binFile.Length % 4;
                        resizedBinFile = new byte[binFile.Length + delta];
                        Array.Copy(binFile, resizedBinFile, binFile.Length);
                        for (int idx = 0; idx < delta; idx++)
                            resizedBinFile[binFile.Length + idx] = 0;
                    }

                    if (SpeedyDevice != null)
                    {
                        var task = new FlashFirmwareTask(SpeedyDevice);
                        task.BinFile = (resizedBinFile == null) ? binFile : resizedBinFile;
                        // Runs the normal task path; any exception it throws is logged by the
                        // catch below and rethrown to the caller.
                        task.Execute(stateCallback);
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex);
                throw;
            }
            finally
            {
                Log.DebugFormat("< {0}", MethodBase.GetCurrentMethod().Name);
            }
        }

        /// <summary>
        /// Combined bootloader-and-image upload is not supported and always returns false.
        /// </summary>
        public bool UploadBootloaderImageAndImage(Action<int, string> stateCallback, byte[] bootloaderImage, byte[] image, string targetHW) { return false; }
    }
}
