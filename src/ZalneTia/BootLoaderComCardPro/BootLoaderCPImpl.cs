/*
 * Variant of the upload for a different hardware string. It reuses the base class's cached version
 * data, block size and ReportState, but replaces the upload sequence and the bootloader version
 * rule. The upload has no fixed pause after each block, allows more retries per block, and waits
 * 400 ms on BUSY. Two device error codes throw typed exceptions instead of returning false, so
 * callers have to handle them as well as the bool result. The base class's UploadBootloaderImage
 * also ends up in this UploadImage through the virtual call.
 */
using DravaRia.AtgCommunication;
using AtgCommonModule.FirmwarePackage;
using AtgCommonModule.Helper;
using CommonDeviceInterface.BootLoader;
using CommonDeviceInterface.Device;
using CommonDeviceInterface.DeviceFunctions;
using log4net;
using System;
using System.Linq;
using System.Reflection;
using System.Threading;
using log4net.Config;
using ZalneTia;
using ZalneTia.BootLoaderComCard;
using ZalneTia.BootLoaderCommands;
using WendyBaseInterface.WendyProtocol.EnhancedCommandExecutionProtocol;
using WendyBaseInterface.WendyProtocol.EnhancedDataExechangeProtocol;
using WendyProfileModule;

namespace ZalneTia.BootLoaderComCardPro
{
  // ReSharper disable once InconsistentNaming
  public class BootLoaderCPImpl : BootLoaderCCImpl
  {
    /// <summary>
    /// A separate logger, because the base class's Log is private and messages here should be
    /// attributed to this type.
    /// </summary>
    private static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

    public BootLoaderCPImpl(IEnhancedCommandExecution commandExecution,
                            IEnhancedDataExechange dataExchange)
      : base(commandExecution, dataExchange)
    {
    }

    protected override string TargetHardware => "A6500-CP";

    /// <summary>
    /// Keeps the public entry point but routes the "firmware" call to this class's protected
    /// override.
    /// </summary>
    public override bool UploadImage(Action<int, string> stateCallback, byte[] image, string targetHw)
    {
      return UploadImage(stateCallback, image, targetHw, "firmware");
    }

    protected override bool UploadImage(Action<int, string> stateCallback, byte[] image, string targetHW, string updateType = "firmware")
    {
      if (targetHW != TargetHardware)
      {
        ReportState(stateCallback, $"{updateType} is not compatible with this device", 0);
        Thread.Sleep(6000);
        return false;
      }

      ReportState(stateCallback, "Checking bootloader version...", 0);
      if (CheckBootLoaderVersion())
      {
        ReportState(stateCallback, "Checking bootloader version... Done", 0);
      }
      else
      {
        ReportState(stateCallback, "Checking bootloader version... Failed", 0);
        ReportState(stateCallback, "Unsupported version of bootloader", 0);
        Thread.Sleep(6000);
        return false;
      }
      ReportState(stateCallback, $"Sending {updateType} ...", 0);

      // Same ceiling-division block count and slicing as in the base class, for example 3 blocks
      // for 150000 bytes.
      int n = (image.Length + (MaxBlockSize -1)) / MaxBlockSize;
      bool success = false;
      var errorCount = 0;

      for (int i = 0; i < n; i++)
      {
        var imageBlock = new byte[Math.Min(image.Length - i * MaxBlockSize, MaxBlockSize)];
        Array.Copy(image, i * MaxBlockSize, imageBlock, 0, imageBlock.Length);
        success = false;
        errorCount = 0;
        do
        {
          try
          {
            Log.InfoFormat("Sending {0} block {1} of {2}...", updateType, i, n);
            // Unlike the base class, a third argument of 15000 is passed to ExcuteCmd and there is
            // no fixed 1.5 s sleep after a block is sent.
            _commandExecution.ExcuteCmd(new BootLoaderCommands.SendFirmwareBlockCommand(imageBlock, (uint)(i * MaxBlockSize)), null, 15000);
            ReportState(stateCallback, $"Sending {updateType} ... {100.0 * i / n:0.0} %", 90 * i / n);
            success = true;
            errorCount = 0;
          }
          catch (Exception ex)
          {
            // The check comes before the increment, so the failures at counts 0 to 15 are retried
            // and the 17th failure in a row returns false. BUSY failures also count toward this
            // limit.
            if (errorCount > 15 || ex is AbortByUserException)
            {
              ReportState(stateCallback, $"Sending {updateType} ... Failed", 0);
              Log.ErrorFormat("Sending {0} block {1} of {2} failed. (errorCnt={3})", updateType, i, n, errorCount);
              Thread.Sleep(3000);
              return false;
            }
            else
            {
              errorCount++;

              var wendyCommunicationException = ex as EnhancedCommandErrorException;
              if (wendyCommunicationException != null)
              {
                if (wendyCommunicationException.ErrorCode == (uint)EnhancedCommandExecutionErrorCodes.BUSY)
                {
                  Log.WarnFormat("Sending {0} block {1} of {2} failed, because device is busy (errorCnt={3})", updateType, i, n, errorCount);
                  // BUSY waits a flat 400 ms instead of the growing backoff.
                  Thread.Sleep(400);
                }
                else if (wendyCommunicationException.ErrorCode == (uint)EnhancedCommandExecutionErrorCodes.FWUPDATE_NOBOOTLOADER)
                {
                  ReportState(stateCallback, $"Sending {updateType} ... Failed (FWUPDATE_NOBOOTLOADER)", 0);
                  Log.ErrorFormat("Sending {0} block {1} of {2} failed with error FWUPDATE_NOBOOTLOADER (errorCnt={3})", updateType, i, n, errorCount);
                  Thread.Sleep(3000);
                  return false;
                }
                else if (wendyCommunicationException.ErrorCode == (uint)EnhancedCommandExecutionErrorCodes.INVALID_SYSTEM_PROGRAM_STATE)
                {
                  ReportState(stateCallback, $"Sending {updateType} ... Failed (INVALID_SYSTEM_PROGRAM_STATE)", 0);
                  Log.ErrorFormat("Sending {0} block {1} of {2} failed with error INVALID_SYSTEM_PROGRAM_STATE (errorCnt={3})", updateType, i, n, errorCount);
                  Thread.Sleep(3000);
                  // Reports the error, waits 3 s and then throws, so the caller receives
                  // InvalidSysProgStateException instead of false.
                  throw new InvalidSysProgStateException();
                }
                else if (wendyCommunicationException.ErrorCode == (uint)EnhancedCommandExecutionErrorCodes.INVALID_DATA_DIODE_STATE)
                {
                  ReportState(stateCallback, $"Sending {updateType} ... Failed (INVALID_DATA_DIODE_STATE)", 0);
                  Log.ErrorFormat("Sending {0} block {1} of {2} failed with error INVALID_DATA_DIODE_STATE (errorCnt={3})", updateType, i, n, errorCount);
                  Thread.Sleep(3000);
                  // Handled the same way, but ends with InvalidDataDiodeStateException.
                  throw new InvalidDataDiodeStateException();
                }
                else
                {
                  Log.ErrorFormat("Sending {0} block {1} of {2} failed with ErrorCode={3} (errorCnt={4})", updateType, i, n, wendyCommunicationException.ErrorCode, errorCount);
                  // Any other command error code is retried with the 1/2/4 s backoff.
                  SleepDependentOfErrorCount(errorCount);
                }
              }
              else
              {
                Log.Error($"Sending {updateType} block {i} of {n} failed (errCnt={errorCount})", ex);
                SleepDependentOfErrorCount(errorCount);
              }
            }
          }
        } while (!success);
      }

      ReportState(stateCallback, $"Sending {updateType} ... Done", 90);

      ReportState(stateCallback, $"Verifying {updateType} ... ", 90);
      Thread.Sleep(5000);
      success = false;
      errorCount = 0;
      EnhancedCommandErrorException ioCause = null;
      do
      {
        try
        {
          // The verify command is sent without the extra 15000 argument used for the blocks.
          _commandExecution.ExcuteCmd(new BootLoaderCommands.DoFirmwareCommand(), null);
          ReportState(stateCallback, $"Verifying {updateType} ... Done", 100);
          Thread.Sleep(3000);
          success = true;
        }
        catch (Exception ex) 
        {
          var wendyCommunicationException = ex as EnhancedCommandErrorException;
          if (wendyCommunicationException != null && wendyCommunicationException.ErrorCode == 0xFFFF)
          {
            ioCause = wendyCommunicationException; // IO
          }
          else
          {
            // During verification these two codes throw at once, without the 3 s pause used while
            // sending blocks.
            if (wendyCommunicationException != null && wendyCommunicationException.ErrorCode == (uint)EnhancedCommandExecutionErrorCodes.INVALID_SYSTEM_PROGRAM_STATE)
            {
              ReportState(stateCallback, $"Verifying {updateType} ... Failed (INVALID_SYSTEM_PROGRAM_STATE)", 0);
              Log.ErrorFormat("Verifying {0} failed: INVALID_SYSTEM_PROGRAM_STATE", updateType);
              throw new InvalidSysProgStateException();
            }
            else if (wendyCommunicationException != null && wendyCommunicationException.ErrorCode == (uint)EnhancedCommandExecutionErrorCodes.INVALID_DATA_DIODE_STATE)
            {
              ReportState(stateCallback, $"Verifying {updateType} ... Failed (INVALID_DATA_DIODE_STATE)", 0);
              Log.ErrorFormat("Verifying {0} failed: INVALID_DATA_DIODE_STATE", updateType);
              throw new InvalidDataDiodeStateException();
            }
            else if (ioCause != null)
            {
              var ioEx = ex as System.IO.IOException;
              if (ioEx != null && ioEx.Message.Equals("Socket is null!"))
              {
                break;   // Break, because of IO exception 65535. Assumption: during this send the device reboot and lost the socket. This means that the process was successful at this point!
              }
            }
          }


          // Same limit as in the base class: the 12th failed verify attempt returns false.
          if (errorCount > 10)
          {
            ReportState(stateCallback, $"Verifying {updateType} ... Failed", 0);
            Thread.Sleep(3000);
            return false;
          }


          errorCount++;
          if (wendyCommunicationException != null && wendyCommunicationException.ErrorCode == (uint)EnhancedCommandExecutionErrorCodes.BUSY)
          {
            Log.WarnFormat("Verifying {0} ... device is busy ({1})", updateType, errorCount);
          }
          else
          {
            Log.Error(ex, ex);
          }
          Thread.Sleep(1000);
        }
      } while (!success);

      return true;

    }

    /// <summary>
    /// Maps the incremented count to a wait of 1 s for 1, 2 s for 2, and 4 s for 3 or more. A count
    /// of 0 would also give 1 s.
    /// </summary>
    private static void SleepDependentOfErrorCount(int errorCount)
    {
      Thread.Sleep(errorCount <= 1 ? 1000 : (errorCount == 2 ? 2000 : 4000));
    }

    /// <summary>
    /// Has the same null and profile-mode shortcuts as the base class, but then accepts any version
    /// whose major number is 0 or 1 (for example 0.3 or 1.5). A 2.x version is rejected here, while
    /// the base class accepts it, and because of Math.Abs a major of -1 is also accepted.
    /// </summary>
    protected override bool CheckBootLoaderVersion()
    {
        Log.DebugFormat("info != null: {0}; (v0.x)||(v1.x)? --> v{1}.{2}", UnifiedVersions != null, UnifiedVersions?.BootloaderVersion.Major, UnifiedVersions?.BootloaderVersion.Minor);

        if (UnifiedVersions == null)
        {
            return false;
        }

        if (ProfileHelper.DeveloperModeActive() || ProfileHelper.EmergencyFirmwareUpdateActive())
        {
            return true;
        }

        return Math.Abs(UnifiedVersions.BootloaderVersion.Major) == 0 || Math.Abs(UnifiedVersions.BootloaderVersion.Major) == 1;
    }
  }
}
