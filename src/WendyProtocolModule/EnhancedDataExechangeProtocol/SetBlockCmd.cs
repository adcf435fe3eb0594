/*
 * Sends one block, header included, to the card to be written, using the block's own GetBlockBytes
 * as the payload. The reply carries no data, so HandleResponse records the code, sets Done and
 * maps the code to an exception. An invalid-block answer uses the block's component address and
 * index. A validation failure is also thrown to the caller after the callback has run.
 */
using System;
using DravaRia.AtgCommunication;
using WendyBaseInterface.WendyProtocol.EnhancedDataExechangeProtocol;

namespace WendyProtocolModule.EnhancedDataExechangeProtocol
{
  /// <summary>
  /// Writes one block. Payload is the block with its 12-byte header; the answer has no payload.
  /// </summary>
  public class SetBlockCmd : AbstractDataExchangeCmd
  {
    /// <summary>
    /// The same block object is read again in HandleResponse to build the invalid-block exception,
    /// so it serves both the request and the report.
    /// </summary>
    private readonly AbstractBlock block;

    public SetBlockCmd(AbstractBlock block, UInt16 seqNo)
      : base(seqNo, (UInt16)ExchangeCmd.Fi_SetBlock)
    {
      this.block = block;
    }

    public Action<Exception> Callback { get; set; }

    public override byte[] GetCommandPayload()
    {
      // The payload is whatever GetBlockBytes returns at the moment the command is sent.
      return block.GetBlockBytes();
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

        case 1u: // Invalid Block
          ErrorException = new EnhancedInvalidBlockException(block.ComponentAddr, block.Index);
          if (Callback != null) Callback(new EnhancedInvalidBlockException(block.ComponentAddr, block.Index));
          break;

        case 7u: // AuthorisationRequired
          ErrorException = new AuthorisationRequiredException("");
          if (Callback != null) Callback(new AuthorisationRequiredException(""));
          break;

        // Code 22 is only reported; code 23 below is both reported and thrown, after ErrorCode and
        // Done are already set.
        case 22u: // Invalid system program state
          ErrorException = new InvalidSysProgStateDataExchangeException("");
          if (Callback != null) Callback(new InvalidSysProgStateDataExchangeException(""));
          break;

        case 23u: // Validation Error
          ErrorException = new BlockValidationFailedException("");
          if (Callback != null) Callback(new BlockValidationFailedException(""));
          // Thrown on as well, so the exchange shows the validation message.
          throw new BlockValidationFailedException("");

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
