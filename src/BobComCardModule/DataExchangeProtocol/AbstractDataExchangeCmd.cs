using System;

namespace BobComCardModule.DataExchangeProtocol
{
    /// <summary>
    /// Definition of all DataExchange Error codes
    /// </summary>
    public class DataExchangeErrorCodes
    {
        /// OK (no error)
        public const ushort OK                          = 0x0000;
        /// Invalid block id
        public const ushort INVALID_BLOCK               = 0x0001;
        /// Invalid container
        public const ushort INVALID_CONTAINER           = 0x0002;
        /// Invalid block type
        public const ushort INVALID_BLOCKTYPE           = 0x0003;
        /// Invalid length
        public const ushort INVALID_LENGTH              = 0x0004;
        /// Invalid revision index
        public const ushort INVALID_REVISIONINDEX       = 0x0005;
        /// Busy
        public const ushort BUSY                        = 0x0006;
        /// Authorisation required
        public const ushort AUTHORISATION_REQUIRED      = 0x0007;


    }

    /// <summary>
    /// This is the abstract class for all data exchange commands.
    /// </summary>
    public abstract class AbstractDataExchangeCmd
    {
        /// <summary>
        /// Returns the bytes sent after the 4-byte header; must not return null, since Send copies
        /// its length.
        /// </summary>
        public abstract byte[] GetCommandPayload();
        /// <summary>
        /// Called with 0xFFFF and a null payload when the connection is lost or sending fails, so
        /// implementations must accept null.
        /// </summary>
        public abstract void HandleResponse(ushort errorCode, byte[] responsePayload);
        /// <summary>
        /// Called from the timer thread once SendTime is at least 5000 ms old.
        /// </summary>
        public abstract void TimedOut();

        private readonly ushort cmdId;
        private readonly ushort seqNo;
        private ushort errorCode;
        private Exception errorException;
        private DateTime sendTime;
        private bool done;

        /// <summary>
        /// Gets or sets the time when the command was send.
        /// </summary>
        public DateTime SendTime
        {
            get { return sendTime; }
            set { sendTime = value; }
        }

        /// <summary>
        /// Gets or sets the flag done.
        /// </summary>
        public bool Done
        {
            // Polled by SendAndWait; a command that never sets it is reported as timed out.
            get { return done; }
            protected set { done = value; }
        }

        /// <summary>
        /// Creates command object with specific seqNo and cmdId.
        /// </summary>
        /// <param name="seqNo"></param>
        /// <param name="cmdId"></param>
        public AbstractDataExchangeCmd(ushort seqNo, ushort cmdId)
        {
            this.cmdId = cmdId;
            this.seqNo = seqNo;
        }

        /// <summary>
        /// Gets the command header consisting of the command ID and the sequence number.
        /// </summary>
        /// <returns></returns>
        public byte[] getCmdHeader()
        {
            byte[] result = new byte[4];
            Array.Copy(BitConverter.GetBytes(this.CmdId), 0, result, 0, 2);
            Array.Copy(BitConverter.GetBytes(this.SeqNo), 0, result, 2, 2);
            return result;
        }

        /// <summary>
        /// Gets the command ID.
        /// </summary>
        public ushort CmdId { get { return cmdId; } }

        /// <summary>
        /// Gets the sequence number.
        /// </summary>
        public ushort SeqNo { get { return seqNo; } }

        /// <summary>
        /// Gets or sets the error code.
        /// </summary>
        public ushort ErrorCode { get { return errorCode; } set { errorCode = value; } }

        /// <summary>
        /// Gets or sets an optional exception if ErrorCode is non-zero.
        /// </summary>
        public Exception ErrorException { get { return errorException; } set { errorException = value; } }

    }
}
