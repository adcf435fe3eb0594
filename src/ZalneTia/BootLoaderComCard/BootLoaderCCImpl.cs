/*
 * Uploads a firmware or bootloader image to a device through an enhanced command-execution channel
 * and an enhanced data-exchange channel, as an IBootLoader. Every upload entry point leads into
 * the protected UploadImage, which checks the target hardware string and the bootloader version,
 * sends the image in blocks of at most MaxBlockSize bytes with retries per block, and then sends a
 * verify command that is also retried. The version data comes from an info block that is read once
 * and cached in _unifiedVersions, and both the upload path and CanUploadImage use it. Subclasses
 * can change the block size, the hardware string, the version rule and the whole upload through
 * virtual members. Progress goes to an optional callback, and EEPROM erase and the combined upload
 * only report failure.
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
using WendyBaseInterface.WendyProtocol.EnhancedCommandExecutionProtocol;
using WendyBaseInterface.WendyProtocol.EnhancedDataExechangeProtocol;
using WendyProfileModule;


namespace ZalneTia.BootLoaderComCard
{
  // ReSharper disable once InconsistentNaming
  public class BootLoaderCCImpl : IBootLoader
  {
    private static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

    protected readonly IEnhancedCommandExecution _commandExecution;
    protected readonly IEnhancedDataExechange _dataExchange;

    /// <summary>
    /// Stays null until an info block has been parsed. If the constructor throws, the exception is
    /// swallowed, so the next read of UnifiedVersions tries again and may again spend up to five
    /// 1-second waits in GetInfoBlock.
    /// </summary>
    private UnifiedInfoBlockVersionData _unifiedVersions;
    protected UnifiedInfoBlockVersionData UnifiedVersions
    {
      get
      {
        if (_unifiedVersions == null)
        {
          var infoBlock = GetInfoBlock();
          try
          {
            _unifiedVersions = new UnifiedInfoBlockVersionData(infoBlock);
          }
          catch { }
        }

        return _unifiedVersions;
      }
    }

    protected virtual int MaxBlockSize => 65536;

    public BootLoaderCCImpl(IEnhancedCommandExecution commandExecution, IEnhancedDataExechange dataExchange)
    {
      _commandExecution = commandExecution;
      _dataExchange = dataExchange;
    }

    /// <summary>
    /// Compared by exact string equality with the targetHw argument of UploadImage and with
    /// contentDescription.TargetDevice in CanUploadImage.
    /// </summary>
    protected virtual string TargetHardware => "A6500-CC";

    /// <summary>
    /// A null callback is allowed and the call is then skipped. The callback receives the progress
    /// value first and the message second, which is the reverse of this method's parameter order.
    /// </summary>
    protected static void ReportState(Action<int, string> stateCallback, string msg, int progress)
    {
      if (stateCallback != null)
      {
        stateCallback(progress, msg);
      }
    }


    /// <summary>
    /// Tries up to 5 times, pausing 1 s after each failed attempt (an exception or no block).
    /// Returns null if every attempt fails.
    /// </summary>
    private AbstractBlock GetInfoBlock()
    {
      AbstractBlock infoBlock = null;

      var connectErrCnt = 0;
      // An exception is logged and handled the same way as a null block, so at most 5 attempts are
      // made before null is returned.
      while (infoBlock == null && connectErrCnt < 5)
      {
        try
        {
          infoBlock = _dataExchange.GetBlock(20, 0x01);
        }
        catch (Exception ex)
        {
          Log.Error($"Failed to get Info Block. Retries={connectErrCnt}", ex);
        }

        if (infoBlock == null)
        {
          Thread.Sleep(1000);
          connectErrCnt++;
        }
      }
      return infoBlock;
    }

    /// <summary>
    /// Returns false when there is no version data, and true under developer or emergency-update
    /// profile mode whatever the version. Otherwise it accepts exactly 0.1 or any 2.x, so 0.2 and
    /// 1.0 are rejected and 2.7 is accepted.
    /// </summary>
    protected virtual bool CheckBootLoaderVersion()
    {
        // The first read of UnifiedVersions here triggers the info block fetch.
        Log.DebugFormat("UnifiedVersions != null: {0}; Bootloader version must be (v0.1)||(v2.x)? --> {1}", UnifiedVersions != null, UnifiedVersions?.BootloaderVersion);

        if (UnifiedVersions == null)
        {
            return false;
        }

        if (ProfileHelper.DeveloperModeActive() || ProfileHelper.EmergencyFirmwareUpdateActive())
        {
            return true;
        }

        return (UnifiedVersions.BootloaderVersion.Major == 0 && UnifiedVersions.BootloaderVersion.Minor == 1) || UnifiedVersions.BootloaderVersion.Major == 2;
    }

    public virtual bool UploadImage(Action<int, string> stateCallback, byte[] image, string targetHw)
    {
      return UploadImage(stateCallback, image, targetHw, "firmware");
    }

    /// <summary>
    /// updateType only changes the status and log text, and the same commands are sent for a
    /// firmware or a bootloader image.
    /// </summary>
    protected virtual bool UploadImage(Action<int, string> stateCallback, byte[] image, string targetHW, string updateType = "firmware")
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

      // Ceiling division that gives the number of blocks. For example, 150000 bytes gives
      // (150000+65535)/65536 = 3 blocks of 65536, 65536 and 18928 bytes. An empty image gives 0
      // blocks and goes straight to verification.
      int n = (image.Length + (MaxBlockSize -1)) / MaxBlockSize;
      bool success = false;
      var errorCount = 0;

      for (int i = 0; i < n; i++)
      {
        var imageBlock = new byte[Math.Min(image.Length - i * MaxBlockSize, MaxBlockSize)];
        Array.Copy(image, i * MaxBlockSize, imageBlock, 0, imageBlock.Length);
        success = false;
        // The error count is reset for every block, so the retry limit applies to each block
        // separately.
        errorCount = 0;
        do
        {
          try
          {
            // Each block is sent together with its byte offset in the image, which is i *
            // MaxBlockSize cast to uint.
            _commandExecution.ExcuteCmd(new BootLoaderCommands.SendFirmwareBlockCommand(imageBlock, (uint)(i * MaxBlockSize)), null);
            Thread.Sleep(1500);
            // Progress is reported with the index of the block just sent, so with n=3 the values
            // are 0, 30 and 60 (0.0, 33.3 and 66.7 %), and 90 is reached only at "Done".
            ReportState(stateCallback, $"Sending {updateType} ... {100.0 * i / n:0.0} %", 90 * i / n);
            success = true;
          }
          catch (Exception ex)
          {
            // The count is checked before it is incremented, so the failures at counts 0 to 6 are
            // retried and the 8th failure in a row returns false. AbortByUserException ends the
            // upload at once.
            if (errorCount > 6 || ex is AbortByUserException)
            {
              ReportState(stateCallback, $"Sending {updateType} ... Failed", 0);
              Thread.Sleep(3000);
              return false;
            }
            else
            {
              errorCount++;

              var wendyCommunicationException = ex as EnhancedCommandErrorException;
              if (wendyCommunicationException != null)
              {
                // BUSY is only logged here and is still retried with the normal backoff.
                if (wendyCommunicationException.ErrorCode == (uint)EnhancedCommandExecutionErrorCodes.BUSY)
                {
                  Log.WarnFormat("Sending {0} ... device is busy ({1})", updateType, errorCount);
                }

                if (wendyCommunicationException.ErrorCode == (uint)EnhancedCommandExecutionErrorCodes.FWUPDATE_NOBOOTLOADER)
                {
                  ReportState(stateCallback, $"Sending {updateType} ... Failed (FWUPDATE_NOBOOTLOADER)", 0);
                  Log.ErrorFormat("Sending {0} failed: FWUPDATE_NOBOOTLOADER", updateType); 
                  Thread.Sleep(3000);
                  return false;
                }
              }
              else
              {
                Log.Error(ex, ex);
              }
              // Backoff after a failure is 1 s for the first, 2 s for the second and 4 s from the
              // third on.
              Thread.Sleep(errorCount > 1  ? (errorCount > 2 ? 4000 : 2000) : 1000);
            }
          }
        } while (!success);
      }

      ReportState(stateCallback, $"Sending {updateType} ... Done", 90);

      ReportState(stateCallback, $"Verifying {updateType} ... ", 90);
      Thread.Sleep(5000);
      success = false;
      errorCount = 0;
      // Records that a 0xFFFF command error has been seen during verification, which enables the
      // socket check in later attempts.
      EnhancedCommandErrorException ioCause = null;
      do
      {
        try
        {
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
          else if (ioCause != null)
          {
            // The socket check is only made after an earlier 0xFFFF error and needs the exact
            // message text. When it matches, the loop is left without the "Done" report, so the
            // callback's last progress is 90 while the method still returns true.
            var ioEx = ex as System.IO.IOException;
            if (ioEx != null && ioEx.Message.Equals("Socket is null!"))
            {
              break;   // Break, because of IO exception 65535. Assumption: during this send the device reboot and lost the socket. This means that the process was successful at this point!
            }
          };

          // The 0xFFFF error itself counts toward this limit. Because the check comes before the
          // increment, the 12th failed verify attempt returns false, and each failure before it
          // waits 1 s.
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
    /// Takes the same path as a firmware upload, because the virtual call reaches any subclass
    /// override and only the message wording changes.
    /// </summary>
    public bool UploadBootloaderImage(Action<int, string> stateCallback, byte[] image, string targetHw)
    {
      return UploadImage(stateCallback, image, targetHw, "bootloader");
    }

    public bool CanEraseEeprom()
    {
      return false;
    }

    public void EraseEeprom(Action<int, string> stateCallback)
    {
      ReportState(stateCallback, "Erase EEPROM... Failed", 0);
      Thread.Sleep(3000);
    }

    /// <summary>
    /// Short-circuit order matters: UnifiedVersions is read first, which may fetch the info block,
    /// and then come the hardware string, the VersionHelper compatibility check against the
    /// device's hardware revision, and the bootloader version rule.
    /// </summary>
    public bool CanUploadImage(byte[] image, IContentDescription contentDescription)
    {
      if (UnifiedVersions == null
          || contentDescription.TargetDevice != TargetHardware
          || !VersionHelper.IsFwpCompatibleToDevice(contentDescription, UnifiedVersions.HardwareRevision)
          || !CheckBootLoaderVersion()
          )
      {
        return false;
      }
      return true;
    }

    /// <summary>
    /// Uses exactly the same checks as a firmware image.
    /// </summary>
    public bool CanUploadBootloaderImage(byte[] image, IContentDescription contentDescription)
    {
      return CanUploadImage(image, contentDescription);
    }

    public bool UploadBootloaderImageAndImage(Action<int, string> stateCallback, byte[] bootloaderImage, byte[] image, string targetHw)
    {
      return false;
    }
  }
}
