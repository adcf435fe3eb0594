/*
 * Holds the state of one in-flight command. CmdId and SeqNo are fixed at construction and form the
 * key a response is matched on. Done, ErrCode and PayloadBytes are written by the socket event
 * thread and read by the thread waiting in ExcuteCmd, which also uses the instance itself as its
 * Monitor lock.
 */
using System;
using WendyBaseInterface.WendyProtocol.EnhancedCommandExecutionProtocol;

namespace WendyProtocolModule.EnhancedCommandExecutionProtocol
{
  public class CommandHandel
  {
    #region Fields

    private UInt16 _seqNo;
    private UInt16 _cmdId;
    private Boolean _done;
    private UInt32 _errCode;
    private Byte[] _payloadBytes;
    #endregion

    #region Constructor

    public CommandHandel(IWendyCommand command, UInt16 seqNo)
    {
      _cmdId = command.GetCmdId();
      _seqNo = seqNo;
    }
    #endregion

    #region Properties

    public UInt16 CmdId
    {
      get
      {
        return _cmdId;
      }
    }

    public UInt16 SeqNo
    {
      get
      {
        return _seqNo;
      }
    }

		public bool Done
		{
			get
			{
				return _done;
			}
			set
			{
				_done = value;
			}
		}

		public UInt32 ErrCode
		{
			get
			{
				return _errCode;
			}
			set
			{
				_errCode = value;
			}
		}

    public Byte[] PayloadBytes
    {
      get
      {
        return _payloadBytes;
      }
      set
      {
        _payloadBytes = value;
      }
    }

    #endregion
  }
}
