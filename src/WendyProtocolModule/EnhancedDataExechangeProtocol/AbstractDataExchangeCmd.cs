using System;

namespace WendyProtocolModule.EnhancedDataExechangeProtocol
{
  /// <summary>
  /// Error codes of the data exchange answers that the exchange itself acts on.
  /// </summary>
  public enum ExchangeErrCode : uint
  {
    Ok = 0,
    /// <summary>
    /// No user is logged in on this channel: the exchange authenticates and sends the command again.
    /// </summary>
    Unauthorized = 7
  }

  /// <summary>
  /// Base of all data exchange commands. Request: cmd id in bytes 0-1, sequence number in bytes
  /// 2-3, then GetCommandPayload(). Answer: cmd id, sequence number, 32-bit error code, payload.
  /// </summary>
  public abstract class AbstractDataExchangeCmd
  {
    private readonly UInt16 cmdId;
    private readonly UInt16 seqNo;

    protected AbstractDataExchangeCmd(UInt16 seqNo, UInt16 cmdId)
    {
      this.cmdId = cmdId;
      this.seqNo = seqNo;
    }

    /// <summary>
    /// The bytes sent after the 4-byte header; never null.
    /// </summary>
    public abstract byte[] GetCommandPayload();

    /// <summary>
    /// Called with the card's error code and the payload after the 8-byte answer header, or with
    /// UInt32.MaxValue and a null payload when the command could not be sent or the connection
    /// was lost.
    /// </summary>
    public abstract void HandleResponse(UInt32 errorCode, Byte[] responsePayload);

    /// <summary>
    /// Called by the timeout sweep once the command is 5 s old without an answer.
    /// </summary>
    public abstract void TimedOut();

    public UInt16 CmdId { get { return cmdId; } }

    public UInt16 SeqNo { get { return seqNo; } }

    public DateTime SendTime { get; set; }

    /// <summary>
    /// Set when an answer (or the local error) was handled.
    /// </summary>
    public bool Done { get; protected set; }

    public UInt32 ErrorCode { get; set; }

    /// <summary>
    /// The exception that describes a non-zero ErrorCode.
    /// </summary>
    public Exception ErrorException { get; set; }

    /// <summary>
    /// Makes the command ready to be sent once more, e.g. after a re-authentication.
    /// </summary>
    public void ResetDone()
    {
      Done = false;
    }

    public byte[] GetCmdHeader()
    {
      byte[] result = new byte[4];
      Array.Copy(BitConverter.GetBytes(CmdId), 0, result, 0, 2);
      Array.Copy(BitConverter.GetBytes(SeqNo), 0, result, 2, 2);
      return result;
    }
  }

  /// <summary>
  /// Data exchange command whose answer is decoded into Result.
  /// </summary>
  public abstract class AbstractDataExchangeCmdWithResult<T> : AbstractDataExchangeCmd
  {
    protected AbstractDataExchangeCmdWithResult(UInt16 seqNo, UInt16 cmdId)
      : base(seqNo, cmdId)
    {
    }

    public T Result { get; protected set; }

    /// <summary>
    /// Called with (null, Result) on success, else with the exception and default(T).
    /// </summary>
    public Action<Exception, T> Callback { get; set; }

    /// <summary>
    /// Reads an answer record of fixed size; a shorter answer leaves the rest of the record zero.
    /// </summary>
    protected static TRecord FillRecord<TRecord>(byte[] payload) where TRecord : new()
    {
      TRecord record = new TRecord();
      byte[] buffer = new byte[Math.Max(payload.Length, ByteSerializer.ByteSerializer.ByteLength(record))];
      Array.Copy(payload, buffer, payload.Length);
      ByteSerializer.ByteSerializer.FillFields(record, buffer);
      return record;
    }
  }
}
