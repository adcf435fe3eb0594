/*
 * Sends a delete request as a data exchange command, then turns the card's error code into an
 * exception that is kept in ErrorException and passed to Callback.
 */
using System;
using System.Text;
using WendyBaseInterface.WendyProtocol.EnhancedDataExechangeProtocol;

namespace WendyProtocolModule.EnhancedDataExechangeProtocol
{
  /// <summary>
  /// Deletes a file or folder. Payload is the path as 256 zero-padded ASCII bytes; the answer has
  /// no payload.
  /// </summary>
  public class DeleteCmd : AbstractDataExchangeCmd
  {
    private readonly string path;

    public DeleteCmd(string path, UInt16 seqNo)
      : base(seqNo, (UInt16)ExchangeCmd.Fi_Delete)
    {
      this.path = path;
    }

    public Action<Exception> Callback { get; set; }

    public override byte[] GetCommandPayload()
    {
      return ByteSerializer.ByteSerializer.ToByteArray(path, 256, Encoding.ASCII, true);
    }

    public override void HandleResponse(UInt32 errorCode, Byte[] responsePayload)
    {
      ErrorCode = errorCode;
      // Done is set before the callback runs, so a caller waiting on Done sees the command as
      // finished even if the callback throws.
      Done = true;

      // Code 7 gets its own exception type so a missing login can be told apart; any other
      // non-zero code becomes a generic exception carrying the code.
      switch (errorCode)
      {
        case 0u: // OK
          if (Callback != null) Callback(null);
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
    /// A timeout leaves Done and ErrorCode unchanged; only the exception and the callback report
    /// it.
    /// </summary>
    public override void TimedOut()
    {
      ErrorException = new TimeoutException();
      if (Callback != null) Callback(new TimeoutException());
    }
  }
}
