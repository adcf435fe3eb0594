/*
 * Builds the payload that unregisters a notification and turns the reply into a stored error plus
 * a callback. HandleResponse records the error code and marks the command Done. It then reports
 * code 0 as success, 7 as missing authorisation and any other code as a generic data-exchange
 * failure.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using WendyBaseInterface.WendyProtocol.EnhancedDataExechangeProtocol;

namespace WendyProtocolModule.EnhancedDataExechangeProtocol
{
  public class UnRegisterNotificationCmd : AbstractDataExchangeCmd
  {
    private UInt16 _notificationType;
    private byte[] _optionalParam;
    private Action<Exception> _callback;
    public UnRegisterNotificationCmd(UInt16 seqNo, UInt16 notificationType,byte[] optionalParam = null)
      : base(seqNo, 10)
    {
      this._notificationType = notificationType;
      this._optionalParam = optionalParam;
    }

    public override byte[] GetCommandPayload()
    {
      // Four bytes: the notification type in 0-1 (machine byte order), with 2-3 left zero. A
      // non-null optional parameter is appended, so type 3 with {1, 2} gives 6 bytes.
      byte[] userNotificationWithoutOptionalParam = new byte[4];
      Array.Copy(BitConverter.GetBytes((UInt16)this._notificationType), 0, userNotificationWithoutOptionalParam, 0, 2);

      if (this._optionalParam != null)
      {
        return ((IEnumerable<byte>)userNotificationWithoutOptionalParam).Concat(this._optionalParam).ToArray();
      }
      else
      {
        return userNotificationWithoutOptionalParam;
      }
    }

    public override void HandleResponse(UInt32 errorCode, Byte[] responsePayload)
    {
      ErrorCode = errorCode;
      Done = true;

      switch(errorCode)
      {
        case 0u: // OK
          if (Callback != null) Callback(null);
          break;

        // this means that an already logged in user could not logged in (that is checked at very beginning)
        // means that there was no current user related to this channel
        case 7u: // AuthorisationRequired
          // The callback receives its own new exception instance, not the object stored in
          // ErrorException.
          ErrorException = new AuthorisationRequiredException("");
          if (Callback != null) Callback(new AuthorisationRequiredException(""));
          break; 

        default:
          ErrorException = new EnhancedDataExchangeException(ErrorCode, "");
          if (Callback != null) Callback(new EnhancedDataExchangeException(ErrorCode, ""));
          break;
      }
    }

    public Action<Exception> Callback
    {
      get
      {
        return _callback;
      }
      set
      {
        _callback = value;
      }
    }


    /// <summary>
    /// Reports the timeout through ErrorException and the callback without setting Done or
    /// ErrorCode.
    /// </summary>
    public override void TimedOut()
    {
      ErrorException = new TimeoutException();
      if (Callback != null) Callback(new TimeoutException());
    }
  }
}
