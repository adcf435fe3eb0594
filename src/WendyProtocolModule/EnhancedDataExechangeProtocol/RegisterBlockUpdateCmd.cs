/*
 * Asks the card to start sending change notifications for the block addressed by component id and
 * index. The payload names the BlockChange event type and the block. The reply carries no data, so
 * HandleResponse only records the error code and sets Done. It then reports success or a mapped
 * exception through ErrorException and the Callback.
 */
using System;
using WendyBaseInterface.WendyProtocol.EnhancedDataExechangeProtocol;

namespace WendyProtocolModule.EnhancedDataExechangeProtocol
{
  /// <summary>
  /// Command that starts the change notifications of one block.
  /// </summary>
  public class RegisterBlockUpdateCmd : AbstractDataExchangeCmd
  {
    private readonly byte componentId;
    private readonly byte index;

    public RegisterBlockUpdateCmd(byte componentId, byte index, UInt16 seqNo)
      : base(seqNo, (UInt16)ExchangeCmd.Fi_RegisterNotification)
    {
      this.componentId = componentId;
      this.index = index;
    }

    /// <summary>
    /// Called with null on success and with an exception otherwise, including on timeout; it may be
    /// left unset.
    /// </summary>
    public Action<Exception> Callback { get; set; }

    public override byte[] GetCommandPayload()
    {
      // Payload is 8 bytes: the event type BlockChange in bytes 0-1, component and index in bytes
      // 4 and 5; bytes 2-3 and 6-7 stay zero.
      byte[] a = new byte[8];
      Array.Copy(BitConverter.GetBytes((UInt16)EventTypes.BlockChange), 0, a, 0, 2);
      // Component and index are single bytes, so byte order plays no part here.
      a[4] = componentId;
      a[5] = index;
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

        // Code 1 reports the component id and index that were asked for.
        case 1u: // Invalid Block
          ErrorException = new EnhancedInvalidBlockException(componentId, index);
          if (Callback != null) Callback(new EnhancedInvalidBlockException(componentId, index));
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

    public override void TimedOut()
    {
      ErrorException = new TimeoutException();
      if (Callback != null) Callback(new TimeoutException());
    }
  }
}
