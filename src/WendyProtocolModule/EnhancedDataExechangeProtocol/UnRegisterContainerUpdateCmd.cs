using System;
using System.Text;
using ByteSerializer;

using WendyBaseInterface.WendyProtocol.EnhancedDataExechangeProtocol;

namespace WendyProtocolModule.EnhancedDataExechangeProtocol
{
  /// <summary>
  /// Command that stops updates for one container; the 10 passed to the base goes with the sequence
  /// number.
  /// </summary>
  public class UnRegisterContainerUpdateCmd : AbstractDataExchangeCmd
  {
    private readonly ushort containerId;


    public UnRegisterContainerUpdateCmd(ushort containerId, ushort seqNo)
      : base(seqNo, 10)
      {
        this.containerId = containerId;
      }

    public override byte [] GetCommandPayload()
    {
      // Payload is 8 bytes: the event type ContainerChange in bytes 0-1, the container id in bytes
      // 4-5, bytes 2-3 and 6-7 stay zero.
      byte[] a = new byte[8];
      Array.Copy(BitConverter.GetBytes((UInt16)EventTypes.ContainerChange), 0, a, 0, 2);
      Array.Copy(BitConverter.GetBytes(containerId), 0, a, 4, 2);
      return a;
    }

    public override void HandleResponse(UInt32 errorCode, Byte[] responsePayload)
    {
      ErrorCode = errorCode;
      Done = true;

      // Every error path sets ErrorException and hands the callback a separate, equal exception
      // instance.
      switch(errorCode)
      {
        case 0u: //OK
          if (Callback != null) Callback(null);
          break;

        case 2u: //Invalid Container
          ErrorException = new EnhancedInvalidContainerException(containerId);
          if (Callback != null) Callback(new EnhancedInvalidContainerException(containerId));
          break;

        // this means that an already logged in user could not logged in (that is checked at very beginning)
        // means that there was no current user related to this channel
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

    public Action<Exception> Callback { get; set; }


    /// <summary>
    /// Done is not set here, so a timed-out command keeps its previous Done value.
    /// </summary>
    public override void TimedOut()
    {
      ErrorException = new TimeoutException();
      if (Callback != null) Callback(new TimeoutException());
    }
  }
}
