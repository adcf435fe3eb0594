/*
 * Registers for one notification type given as a raw number, with an optional byte array appended
 * unchanged to the payload. HandleResponse records the code and sets Done. It then reports
 * success, an authorisation failure or a generic error through ErrorException and the Callback;
 * there is no type-specific error case.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using WendyBaseInterface.WendyProtocol.EnhancedDataExechangeProtocol;

namespace WendyProtocolModule.EnhancedDataExechangeProtocol
{
  /// <summary>
  /// Command that starts one notification type, with optional extra bytes appended to the payload.
  /// </summary>
  public class RegisterNotificationCmd : AbstractDataExchangeCmd
  {
    private readonly UInt16 _notificationType;
    private readonly byte[] _optionalParam;

    public RegisterNotificationCmd(UInt16 seqNo, UInt16 notificationType, byte[] optionalParam = null)
      : base(seqNo, (UInt16)ExchangeCmd.Fi_RegisterNotification)
    {
      this._notificationType = notificationType;
      // The array is stored by reference, so changes made to it before GetCommandPayload runs show
      // up in the payload.
      this._optionalParam = optionalParam;
    }

    public Action<Exception> Callback { get; set; }

    public override byte[] GetCommandPayload()
    {
      // The fixed part is 4 bytes: the notification type in bytes 0-1, bytes 2-3 zero; optional
      // bytes follow.
      byte[] a = new byte[4];
      Array.Copy(BitConverter.GetBytes(this._notificationType), 0, a, 0, 2);
      // With no extra bytes, the 4-byte array is returned as is. With, say, 2 extra bytes, the
      // result is a new 6-byte array with the type first and the extra bytes at positions 4-5.
      return this._optionalParam != null ? ((IEnumerable<byte>)a).Concat(this._optionalParam).ToArray() : a;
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
