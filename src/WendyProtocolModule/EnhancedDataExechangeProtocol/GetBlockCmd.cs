using System;
using System.Linq;
using DravaRia.AtgCommunication;
using WendyBaseInterface.WendyProtocol.EnhancedDataExechangeProtocol;

namespace WendyProtocolModule.EnhancedDataExechangeProtocol
{
  /// <summary>
  /// Reads one block. Payload is 4 bytes: component, index, bytes 2-3 zero (a BlockAddress with
  /// value id 0); the answer is the block with its 12-byte header.
  /// </summary>
  public class GetBlockCmd : AbstractDataExchangeCmdWithResult<AbstractBlock>
  {
    private readonly byte componentId;
    private readonly byte index;

    public GetBlockCmd(byte componentId, byte index, UInt16 seqNo)
      : base(seqNo, (UInt16)ExchangeCmd.Fi_GetBlock)
    {
      this.componentId = componentId;
      this.index = index;
    }

    public override byte[] GetCommandPayload()
    {
      return new byte[] { componentId, index, 0, 0 };
    }

    public override void HandleResponse(UInt32 errorCode, Byte[] responsePayload)
    {
      try
      {
        if (errorCode == 0u)
          Result = AbstractBlock.GetBlockFrom(responsePayload).First();

        ErrorCode = errorCode;
        Done = true;
      }
      catch (Exception ex)
      {
        // An answer that does not parse is reported to the callback and rethrown; Done stays
        // false, so a waiting caller times out.
        ErrorException = ex;
        if (Callback != null) Callback(ex, null);
        throw;
      }

      switch (errorCode)
      {
        case 0u: // OK
          if (Callback != null) Callback(null, Result);
          break;

        case 1u: // Invalid Block
          ErrorException = new EnhancedInvalidBlockException(componentId, index);
          if (Callback != null) Callback(new EnhancedInvalidBlockException(componentId, index), null);
          break;

        case 7u: // AuthorisationRequired
          ErrorException = new AuthorisationRequiredException("");
          if (Callback != null) Callback(new AuthorisationRequiredException(""), null);
          break;

        default:
          ErrorException = new EnhancedDataExchangeException(ErrorCode, "");
          if (Callback != null) Callback(new EnhancedDataExchangeException(ErrorCode, ""), null);
          break;
      }
    }

    public override void TimedOut()
    {
      ErrorException = new TimeoutException();
      if (Callback != null) Callback(new TimeoutException(), null);
    }
  }
}
