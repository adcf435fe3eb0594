/*
 * Requests one block by component ID and index with command ID 0x0001 and turns the reply into a
 * result or an exception. On an OK reply the payload is parsed and its first block kept as Result;
 * error codes map to InvalidBlockException or EnhancedDataExchangeException in ErrorException. An
 * optional Callback receives the same outcome from whichever thread delivers the reply or timeout.
 */
using DravaRia.AtgCommunication;
using System;
using WendyBaseInterface.WendyProtocol.EnhancedDataExechangeProtocol;
using System.Linq;

namespace BobComCardModule.DataExchangeProtocol
{
    public class GetBlockCmd : AbstractDataExchangeCmd
    {
        private byte componentId;
        private byte index;

        public GetBlockCmd(byte componentId, byte index, ushort seqNo)
            : base(seqNo, 0x0001)
        {
            this.componentId = componentId;
            this.index = index;
        }
        public override byte[] GetCommandPayload()
        {
            // The payload is two bytes: component ID, then index.
            return new byte[] { componentId, index };
        }
        public override void HandleResponse(ushort errorCode, byte[] responsePayload)
        {
            try
            {
                // The parse and First throw on an unreadable or empty payload; Done then stays
                // false.
                if (errorCode == DataExchangeErrorCodes.OK)
                    Result = AbstractBlock.GetBlockFrom (responsePayload).First();

                ErrorCode = errorCode;
                Done = true;
            }
            catch (Exception ex)
            {
                // A parse failure is passed to the callback, stored and rethrown to the caller of
                // HandleResponse.
                if (Callback != null)
                    Callback(ex, null);

                ErrorException = ex;
                throw;
            }

            if (errorCode == DataExchangeErrorCodes.OK)
            {
                if (Callback != null)
                    Callback(null, Result);
            }
            else if (errorCode == DataExchangeErrorCodes.INVALID_BLOCK)
            {
                // For componentId 20 and index 1 the message reads "Block (c:20 i:1) is invalid".
                ErrorException = new InvalidBlockException(componentId, index);
                if (Callback != null)
                    Callback(new InvalidBlockException(componentId, index), null);
            }
            else
            {
                // Every other non-zero code, including 0xFFFF for a lost connection, becomes a
                // generic EnhancedDataExchangeException.
                ErrorException = new EnhancedDataExchangeException(ErrorCode, "");
                if (Callback != null)
                    Callback(new EnhancedDataExchangeException(this.ErrorCode, ""), null);
            }
        }

        private Action<Exception, AbstractBlock> _callback;
        /// <summary>
        /// Callback that will be called with results or error condition. If callback is not assigned the function will block
        /// until response is received or a timeout exception is triggered.
        /// </summary>
        public Action<Exception, AbstractBlock> Callback
        {
            get { return _callback; }
            set { _callback = value; }
        }

        private AbstractBlock _result;
        public AbstractBlock Result
        {
            get { return _result; }
            protected set { _result = value; }
        }

        /// <summary>
        /// Sets only ErrorException; Done and ErrorCode are left unchanged.
        /// </summary>
        public override void TimedOut()
        {
            ErrorException = new TimeoutException();
            if (Callback != null)
                Callback(new TimeoutException(), null);
        }
    }
}
