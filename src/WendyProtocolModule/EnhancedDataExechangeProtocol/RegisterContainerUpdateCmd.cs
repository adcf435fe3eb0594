/*
 * Asks the card to start sending updates for one container, given by its id. The payload names the
 * ContainerChange event type and the container. The reply carries no data, so HandleResponse only
 * records the error code and marks the command done. It then reports success or a mapped exception
 * through ErrorException and the Callback.
 */
using System;
using WendyBaseInterface.WendyProtocol.EnhancedDataExechangeProtocol;

namespace WendyProtocolModule.EnhancedDataExechangeProtocol
{
  /// <summary>
  /// Command that starts updates for one container.
  /// </summary>
  public class RegisterContainerUpdateCmd : AbstractDataExchangeCmd
  {
    private readonly UInt16 containerId;

    public RegisterContainerUpdateCmd(UInt16 containerId, UInt16 seqNo)
      : base(seqNo, (UInt16)ExchangeCmd.Fi_RegisterNotification)
    {
      this.containerId = containerId;
    }

    public Action<Exception> Callback { get; set; }

    public override byte[] GetCommandPayload()
    {
      // Payload is 8 bytes: the event type ContainerChange in bytes 0-1, the container id in
      // bytes 4-5; bytes 2-3 and 6-7 stay zero.
      byte[] a = new byte[8];
      Array.Copy(BitConverter.GetBytes((UInt16)EventTypes.ContainerChange), 0, a, 0, 2);
      // The 16-bit id takes bytes 4-5 in machine byte order: id 300 gives 2C 01 on a little-endian
      // machine.
      Array.Copy(BitConverter.GetBytes(containerId), 0, a, 4, 2);
      return a;
    }

    public override void HandleResponse(UInt32 errorCode, Byte[] responsePayload)
    {
      ErrorCode = errorCode;
      Done = true;

      switch (errorCode)
      {
        case 0u: // OK
          if (Callback != null) Callback(null);
          break;

        // Code 2 is reported with the container id that was asked for.
        case 2u: // Invalid Container
          ErrorException = new EnhancedInvalidContainerException(containerId);
          if (Callback != null) Callback(new EnhancedInvalidContainerException(containerId));
          break;

        case 7u: // AuthorisationRequired
          ErrorException = new AuthorisationRequiredException("");
          if (Callback != null) Callback(new AuthorisationRequiredException(""));
          break;

        default:
          ErrorException = new EnhancedDataExchangeException(ErrorCode, "");
          if (Callback != null) Callback(new EnhancedDataExchangeException(ErrorCode, ""));
          break;
      }
    }

    /// <summary>
    /// Only the exception is reported; ErrorCode and Done are left as they were.
    /// </summary>
    public override void TimedOut()
    {
      ErrorException = new TimeoutException();
      if (Callback != null) Callback(new TimeoutException());
    }
  }
}
