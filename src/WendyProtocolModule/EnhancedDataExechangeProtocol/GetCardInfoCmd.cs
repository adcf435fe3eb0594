/*
 * Builds the request that reads a card's base info and parses the reply into a CardBaseInfo
 * record, reporting the outcome through the inherited Result, ErrorCode, ErrorException and Done
 * members and through the optional Callback.
 */
using System;
using WendyBaseInterface.WendyProtocol.EnhancedDataExechangeProtocol;

namespace WendyProtocolModule.EnhancedDataExechangeProtocol
{
  /// <summary>
  /// Reads the card's base info. No payload; the answer is a CardBaseInfo (12 bytes).
  /// </summary>
  public class GetCardInfoCmd : AbstractDataExchangeCmdWithResult<CardBaseInfo>
  {
    public GetCardInfoCmd(UInt16 seqNo)
      : base(seqNo, (UInt16)ExchangeCmd.Fi_GetCardInfo)
    {
    }

    public override byte[] GetCommandPayload()
    {
      // The command carries no payload, so an empty array is returned rather than null.
      return new byte[0];
    }

    public override void HandleResponse(UInt32 errorCode, Byte[] responsePayload)
    {
      // Parsing comes first: if FillRecord throws, Done is never set, the callback gets the parse
      // exception and it is rethrown, so the switch below never runs.
      try
      {
        if (errorCode == 0u)
          Result = FillRecord<CardBaseInfo>(responsePayload);

        ErrorCode = errorCode;
        Done = true;
      }
      catch (Exception ex)
      {
        ErrorException = ex;
        if (Callback != null) Callback(ex, null);
        throw;
      }

      // Each error branch stores one exception in ErrorException and hands the callback a separate
      // new instance of the same type.
      switch (errorCode)
      {
        case 0u: // OK
          if (Callback != null) Callback(null, Result);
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
