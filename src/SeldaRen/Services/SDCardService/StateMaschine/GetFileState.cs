/*
 * Downloads one file from the card into a caller-supplied stream, one block per request.
 * EnterState posts an empty FilePartReceivedEvt, so the part handler issues the first request at
 * offset zero. GetFileCallback turns each async reply into a received or failed event. Each
 * received block is appended to the stream before the next block is requested at the new byte
 * count.
 */
using DravaRia.StateMaschine;
using System;
using WendyBaseInterface.WendyProtocol;
using WendyBaseInterface.WendyProtocol.EnhancedDataExechangeProtocol;
using SeldaRen.SdCardEvents;
using DravaRia.AtgCommunication;
using PelraVia.GeneratedCode;
using WendyBaseInterface.StateMachine.StateMachineEvents;
using System.IO;
using System.Threading;

namespace SeldaRen.Services.SDCardService.StateMaschine
{
    internal class GetFileState : AbstractSDCardBaseState
    {
        private readonly string sourcePath;
        private readonly Stream targetStream;
        /// <summary>
        /// Running offset for the next request and the byte count reported to the callback.
        /// </summary>
        private UInt32 receivedBytes = 0;
        private readonly Action<object, string, UInt32, Exception> callback;
        private readonly object callbackContext;
        private int errorCnt = 0;
        
        public GetFileState(string sourcePath, Stream targetStream, Action<object, string, UInt32, Exception> callback, object callbackContext)
        {
            this.sourcePath = sourcePath;
            this.targetStream = targetStream;
            this.callback = callback;
            this.callbackContext = callbackContext;
        }

        public override void EnterState()
        {
            Context.OnStateMachineEvent(new FilePartReceivedEvt(null));
        }

        public AbstractState OnFilePartReceivedFailedEvt(FilePartReceivedFailedEvt evt)
        {
            // A missing file is not retried: the stream is closed and the caller gets the
            // exception before the return to NormalState.
            if(evt.Exception != null && evt.Exception is FileNotFoundException)
            {
                this.targetStream.Close();
                callback(callbackContext, this.sourcePath, this.receivedBytes, evt.Exception);
                return new NormalState();
            }

            // Other failures retry from the same offset after blocking for 500 ms. errorCnt
            // reaches 3 after three retries, so a fourth consecutive failure reports the error,
            // closes the stream and goes offline.
            if(errorCnt < 3)
            {
                errorCnt++;
                Thread.Sleep(500);
                Service.EnhancedDataExechange.GetFileDataAsync(this.sourcePath, this.receivedBytes, FileDataResult.MAX_READBLOCKSIZE, GetFileCallback);
                return this;
            }

            callback(callbackContext, this.sourcePath, this.receivedBytes, evt.Exception);
            if (this.targetStream != null)
            {
                this.targetStream.Close();
            }
            
            return new OfflineState();
        }

        public AbstractState OnFilePartReceivedEvt(FilePartReceivedEvt evt)
        {
            errorCnt = 0;
            // A null Result, as posted by EnterState, writes nothing and just requests the block
            // at the current offset.
            if(evt.Result != null)
            { 
                this.receivedBytes += evt.Result.Size;
                this.targetStream.Write(evt.Result.FileData, 0, (Int32)evt.Result.Size);

                // A short block ends the transfer; a file whose length is an exact multiple of
                // MAX_READBLOCKSIZE ends when a later request returns Size 0.
                if (evt.Result.Size < FileDataResult.MAX_READBLOCKSIZE)
                {
                    this.targetStream.Close();
                    callback(callbackContext, this.sourcePath, this.receivedBytes, null);
                    return new NormalState();
                }
            }
            Service.EnhancedDataExechange.GetFileDataAsync(this.sourcePath, this.receivedBytes, FileDataResult.MAX_READBLOCKSIZE, GetFileCallback);
            return this;
        }

        void GetFileCallback(Exception ex, FileDataResult result)
        {
            if (this.Context != null)
            {
                if (ex != null)
                {
                    Context.OnStateMachineEvent(new FilePartReceivedFailedEvt(ex));
                }
                else
                {
                    Context.OnStateMachineEvent(new FilePartReceivedEvt(result));
                }
            }
        }

        public AbstractState OnRequestFileList(RequestFileListEvt evt)
        {
            this.Context.OnStateMachineEvent(evt);
            return this;
        }

        /// <summary>
        /// A still-needed request is posted back to the context rather than served here; otherwise
        /// the base class closes its stream.
        /// </summary>
        public override AbstractState OnRequestFile(RequestFileEvt evt)
        {
            if(evt.IsStillNeeded)
            {
                this.Context.OnStateMachineEvent(evt);
                return this;
            }
            return base.OnRequestFile(evt);
        }
    }
}
