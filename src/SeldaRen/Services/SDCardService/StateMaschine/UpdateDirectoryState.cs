/*
 * Reads an SD card directory listing page by page as one state of the SD card state machine.
 * EnterState posts a received event with a null result, which makes OnFileListReceived request the
 * first page. Each later page is appended, and while more pages are reported the next page index
 * is requested; once none remain, the collected list goes to the callback and the machine moves to
 * NormalState. A failed page or a disconnection switches to OfflineState without invoking the
 * callback. File requests that are still needed, and list requests, are passed to the context
 * while this state stays active.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DravaRia.StateMaschine;
using log4net;
using WendyBaseInterface.StateMachine.StateMachineEvents;
using WendyBaseInterface.WendyProtocol.EnhancedDataExechangeProtocol;

namespace SeldaRen.Services.SDCardService.StateMaschine
{
    public class UpdateDirectoryState: AbstractSDCardBaseState
    {
        public UpdateDirectoryState(string path,Action<object,string,IEnumerable<SdListFileInfo>> callBack,object context)
        { 
            this.path         = path;
            this.callBack     = callBack;
            this.callbackContext = context;

        }

        public override AbstractState OnRequestFile(SdCardEvents.RequestFileEvt evt)
        {
            if (evt.IsStillNeeded)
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

        public AbstractState OnRequestFileList(SdCardEvents.RequestFileListEvt evt)
        { 
          Context.OnStateMachineEvent(evt);
          return this;    
        }
        public AbstractState OnFileListReceivedFailed(SdCardEvents.FileListReceivedFailedEvt evt)
        {
            return new OfflineState();
        }
        public AbstractState OnFileListReceived(SdCardEvents.FileListReceivedEvt evt)
        {
            
            if (evt.Result != null)
            {
                // Only the first NumberOfFiles items of the page are taken, e.g. a count of 3
                // keeps three entries even if FileItems holds more.
                var files = evt.Result.FileItems.Take(evt.Result.NumberOfFiles);
                result.AddRange(files);
                if (evt.Result.MoreAvailable > 0)
                {
                    CurrentIndex++;
                   Service.EnhancedDataExechange.ListFilesAsync(CurrentIndex, path, ListFilesCallback);
               }else
               {
                    callBack(callbackContext, path, result);
                    return new NormalState();
                }
            }
            else
            {
                Service.EnhancedDataExechange.ListFilesAsync(CurrentIndex, path, ListFilesCallback);
            }
        
            return this;
        }
       
        public override void EnterState()
        {
            Context.OnStateMachineEvent(new SdCardEvents.FileListReceivedEvt(null));
        }

        void ListFilesCallback(Exception ex, ListFilesResult result)
        {
            if (ex != null)
            {
                 Context.OnStateMachineEvent(new SdCardEvents.FileListReceivedFailedEvt( ex));
            }
            else
            {
                Context.OnStateMachineEvent(new SdCardEvents.FileListReceivedEvt(result));
            }
        }

        /// <summary>
        /// The page index and the collected files live in the state instance and are set only at
        /// construction, so each listing needs a new instance.
        /// </summary>
        ushort CurrentIndex = 0;
        string path = "";
        private Action<object,string, IEnumerable<SdListFileInfo>> callBack;
        private object callbackContext;
        List<SdListFileInfo> result = new List<SdListFileInfo>();


    }
}
