/*
 * Lists an SD card directory page by page. EnterState posts a FileListReceivedEvt with a null
 * result, which requests page 0. Each page's files are appended to one list, and a page with
 * MoreAvailable above zero requests the next index. The last page hands the path and the full list
 * to the callback and moves to NormalState. Results come back through ListFilesCallback as state
 * machine events; a failure or a disconnection leads to OfflineState.
 */
using DravaRia.StateMaschine;
using RalveZo;
using SeldaRen.SdCardEvents;
using SeldaRen.Services.SDCardService.StateMaschine;
using WendyBaseInterface.StateMachine.StateMachineEvents;
using System;
using System.Collections.Generic;
using System.Linq;

namespace SyvaTec.Services.SDCardService.StateMaschine
{
    public class UpdateDirectoryState : AbstractSDCardBaseState
    {
        /// <summary>
        /// Index of the page being requested; it starts at 0 and grows by one per page that reports
        /// more files.
        /// </summary>
        ushort CurrentIndex;
        Action<object, String, IEnumerable<WendyBaseInterface.WendyProtocol.EnhancedDataExechangeProtocol.SdListFileInfo>> callBack;
        Object callbackContext;

        public UpdateDirectoryState(String path, Action<object, String, IEnumerable<WendyBaseInterface.WendyProtocol.EnhancedDataExechangeProtocol.SdListFileInfo>> callBack, Object context)
        {
            this.path = path;
            this.callBack = callBack;
            this.callbackContext = context;
        }

        private String path = "";
        List<WendyBaseInterface.WendyProtocol.EnhancedDataExechangeProtocol.SdListFileInfo> result = new List<WendyBaseInterface.WendyProtocol.EnhancedDataExechangeProtocol.SdListFileInfo>();

        #region Events
        public AbstractState OnRequestFileList(RequestFileListEvt evt)
        {
            Context.OnStateMachineEvent(evt);
            return this;
        }

        /// <summary>
        /// A request that is still needed is posted again to the context and the state is kept; any
        /// other request goes to the base handler.
        /// </summary>
        public override AbstractState OnRequestFile(RequestFileEvt evt)
        {
            if(evt.IsStillNeeded)
            {
                Context.OnStateMachineEvent(evt);
                return this;
            }
            return base.OnRequestFile(evt);
        }

        public AbstractState OnDisconnection(OnDisconnectionEvent evt)
        {
            return new OfflineState();
        }

        public AbstractState OnFileListReceivedFailed(FileListReceivedFailedEvt evt)
        {
            return new OfflineState();
        }

        /// <summary>
        /// A null result comes from EnterState and asks for the page at CurrentIndex without
        /// advancing. For example, pages reporting MoreAvailable 1, 1 and 0 lead to requests for
        /// indices 0, 1 and 2, and the callback runs once, after index 2.
        /// </summary>
        public AbstractState OnFileListReceived(FileListReceivedEvt evt)
        {
            if (evt.Result != null)
            {
                // Only the first NumberOfFiles entries of FileItems are kept.
                var files = evt.Result.FileItems.Take(evt.Result.NumberOfFiles);
                result.AddRange(files);
                if (evt.Result.MoreAvailable > 0)
                {
                    this.CurrentIndex++;
                    Service.EnhancedDataExechange.ListFilesAsync(CurrentIndex, path, this.ListFilesCallback);
                }
                else
                {
                    this.callBack(callbackContext, path, result);

                    return new NormalState();
                }
            }
            else
            {
                Service.EnhancedDataExechange.ListFilesAsync(CurrentIndex, path, this.ListFilesCallback);
            }
            return this;
        }
        #endregion


        public override void EnterState()
        {
            this.Context.OnStateMachineEvent(new FileListReceivedEvt(null));
        }
        /// <summary>
        /// An exception is turned into FileListReceivedFailedEvt, which moves the machine to
        /// OfflineState. A result, even an empty one, is posted as FileListReceivedEvt.
        /// </summary>
        private void ListFilesCallback(Exception ex, WendyBaseInterface.WendyProtocol.EnhancedDataExechangeProtocol.ListFilesResult result)
        {
            if (ex != null)
            {
                this.Context.OnStateMachineEvent(new FileListReceivedFailedEvt(ex));
            }
            else
            {
                this.Context.OnStateMachineEvent(new FileListReceivedEvt(result));
            }
        }
    }
}
