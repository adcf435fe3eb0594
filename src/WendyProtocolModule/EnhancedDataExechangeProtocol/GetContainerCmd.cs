using System;
using DravaRia.AtgCommunication;
using WendyBaseInterface.WendyProtocol.EnhancedDataExechangeProtocol;

namespace WendyProtocolModule.EnhancedDataExechangeProtocol
{
  /// <summary>
  /// Reads one container. Payload is 4 bytes: the container id in bytes 0-1, bytes 2-3 zero; the
  /// answer is the container as AtgContainer.GetBytes writes it (8-byte header, then the blocks).
  /// </summary>
  public class GetContainerCmd : AbstractDataExchangeCmdWithResult<AtgContainer>
  {
    private readonly UInt16 containerId;

    public GetContainerCmd(UInt16 containerId, UInt16 seqNo)
      : base(seqNo, (UInt16)ExchangeCmd.Fi_GetContainer)
    {
      this.containerId = containerId;
    }

    public override byte[] GetCommandPayload()
    {
      byte[] a = new byte[4];
      Array.Copy(BitConverter.GetBytes(containerId), 0, a, 0, 2);
      return a;
    }

    public override void HandleResponse(UInt32 errorCode, Byte[] responsePayload)
    {
      try
      {
        if (errorCode == 0u)
          Result = AtgContainer.FromBytes(responsePayload);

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

        case 2u: // Invalid Container
          ErrorException = new EnhancedInvalidContainerException(containerId);
          if (Callback != null) Callback(new EnhancedInvalidContainerException(containerId), null);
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
