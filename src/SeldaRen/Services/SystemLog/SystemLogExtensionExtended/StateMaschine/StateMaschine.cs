/*
 * Drives the system-log service through connecting, registering for events, checking the SD card,
 * loading logs and transferring files, using a chain of state objects. Each handler returns the
 * next state, or the same instance to stay where it is. Device callbacks never switch state
 * themselves; they post an event back into the context. The base state turns live card log events
 * into items on the service, which is reached through the context. A connection leads from
 * OfflineState to RegisterForLogState, then through a five-second WaitState to GetSdCardState,
 * then on success to LoadSdCardLogsState and NormalState. From NormalState, file and directory
 * requests start GetFileState or UpdateDirectoryState, which return to NormalState when they
 * finish.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using DravaRia.AtgCommunication;
using DravaRia.StateMaschine;
using PelraVia.GeneratedCode;
using CommonDeviceInterface.Device;
using DixonBaseInterface.StateMachine.StateMachineEvents;
using WendyBaseInterface.StateMachine.StateMachineEvents;
using WendyBaseInterface.WendyProtocol.EnhancedDataExechangeProtocol;
using WendyBaseInterface.WendyProtocol.EnhancedNotificationProtocol;
using SeldaRen.SdCardEvents;
using SeldaRen.Services.SystemLog.SystemLogExtension;
using SeldaRen.Services.SystemLog.SystemLogExtensionExtended.StateMaschine.Events;

namespace SeldaRen.Services.SystemLog.SystemLogExtensionExtended.StateMaschine
{
    public abstract class AbstractSystemLogBaseState : AbstractState
    {
        /// <summary>
        /// Returning this keeps the current state for any event this handler receives.
        /// </summary>
        public override AbstractState DefaultEvtHandler(IStateMachineEvent evt)
        {
            return this;
        }
        
        public virtual AbstractState OnRequestFile(RequestFileEvt evt)
        {
            // A state that does not serve file requests closes the caller's target stream, and the
            // caller gets no callback.
            evt.TargetStream.Close();
            return this;
        }
        public AbstractState OnCardEvent(OnDixonLogEventEvent evt)
        {
            var dixonLogEvent = evt.Event;
            var logLevel = SysLogLevel.Debug;
            // Levels of zero or below stay Debug. A positive device level is multiplied by ten, so
            // a level of 2 becomes enum value 20.
            if (dixonLogEvent.LogLevel > 0)
            {
                try
                {
                    logLevel = (SysLogLevel)(dixonLogEvent.LogLevel * 10);
                }
                catch
                {
                    logLevel = SysLogLevel.Debug;
                }
            }

            var logEventItem = new SystemLogItemExtended(logLevel,
                dixonLogEvent.Time,
                dixonLogEvent.SeqNr,
                dixonLogEvent.Msg,
                dixonLogEvent.Channel,
                dixonLogEvent.RackId,
                dixonLogEvent.SlotId,
                dixonLogEvent.EventNr,
                dixonLogEvent.ExtendedId,
                LogSource.Live);

            // With auto refresh on, live items go straight to the service. Otherwise they are held
            // back, with the newest at index 0.
            if (Service.AutoRefreshLiveEvents)
            {
                Service.AddLogItem(logEventItem);
            }
            else
            {
                Service.AlreadyLoadedButHoldBackLogs.Insert(0, logEventItem);
                // The held-back list is capped at 10000 items by dropping the oldest entries from
                // its end.
                while (Service.AlreadyLoadedButHoldBackLogs.Count > 10000)
                {
                    Service.AlreadyLoadedButHoldBackLogs.RemoveAt(Service.AlreadyLoadedButHoldBackLogs.Count - 1);
                }
            }
            Service.RaiseCanExecuteRefreshEventList();

            return this;
        }
        /// <summary>
        /// This is null when there is no context or its additional context is another type. Every
        /// handler that touches Service depends on it being set.
        /// </summary>
        protected SystemLogExtensionExtendedImpl Service => Context?.AdditionalContext as SystemLogExtensionExtendedImpl;
    }
    
    /// <summary>
    /// Downloads a file block by block and appends each block to the target stream. Each request
    /// asks for MAX_READBLOCKSIZE bytes starting at offset receivedBytes.
    /// </summary>
    class GetFileState : AbstractSystemLogBaseState
    {
        private readonly string sourcePath;
        private readonly Stream targetStream;
        /// <summary>
        /// Counts the bytes written so far, which is also the offset of the next block request.
        /// </summary>
        private uint receivedBytes;
        private readonly Action<object, string, uint, Exception> callback;
        private readonly object callbackContext;
        /// <summary>
        /// Counts consecutive failures; every block that arrives resets it to zero.
        /// </summary>
        private int errorCnt;

        public GetFileState(string sourcePath, Stream targetStream, Action<object, string, uint, Exception> callback, object callbackContext)
        {
            this.sourcePath = sourcePath;
            this.targetStream = targetStream;
            this.callback = callback;
            this.callbackContext = callbackContext;
        }

        public override void EnterState()
        {
            // A FilePartReceivedEvt with no result starts the loop. The handler skips the write
            // and requests the first block at offset 0.
            Context.OnStateMachineEvent(new FilePartReceivedEvt(null));
        }
        public AbstractState OnFilePartReceivedFailedEvt(FilePartReceivedFailedEvt evt)
        {
            // A missing file ends the download at once: the stream is closed, the callback is
            // called and the state returns to NormalState without retrying.
            if (evt.Exception != null && evt.Exception is FileNotFoundException)
            {
                targetStream.Close();
                callback(callbackContext, sourcePath, this.receivedBytes, evt.Exception);
                return new NormalState();
            }
            // Any other failure retries the same offset after a 500 ms sleep on the calling
            // thread. After three retries, a fourth consecutive failure reports the error and goes
            // offline.
            if (errorCnt < 3)
            {
                errorCnt++;
                Thread.Sleep(500);
                Service.EnhancedDataExechange.GetFileDataAsync(sourcePath, receivedBytes, (uint)FileDataResult.MAX_READBLOCKSIZE, GetFileCallback);
                return this;
            }
            callback(callbackContext, sourcePath, receivedBytes, evt.Exception);
            targetStream?.Close();
            return new OfflineState();
        }
        public AbstractState OnFilePartReceivedEvt(FilePartReceivedEvt evt)
        {
            errorCnt = 0;
            if (evt.Result != null)
            {
                this.receivedBytes += evt.Result.Size;
                this.targetStream.Write(evt.Result.FileData, 0, (int)evt.Result.Size);
                // A block shorter than the maximum marks the end of the file. For a block size of
                // 512, a 1000-byte file arrives as 512 bytes and then 488, and the 488 finishes
                // it. A file whose length is an exact multiple ends only when a later request
                // returns fewer bytes.
                if (evt.Result.Size < FileDataResult.MAX_READBLOCKSIZE)
                {
                    this.targetStream.Close();
                    callback(callbackContext, sourcePath, this.receivedBytes, null);
                    return new NormalState();
                }
            }
            Service.EnhancedDataExechange.GetFileDataAsync(sourcePath, receivedBytes,
                (uint)FileDataResult.MAX_READBLOCKSIZE, GetFileCallback);
            return this;
        }
        
        private void GetFileCallback(Exception ex, FileDataResult result)
        {
            // Without an attached context, the block result is dropped.
            if (Context != null)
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
            // A listing request that arrives during a download is posted back into the context and
            // not served here, so the transfer keeps running.
            Context.OnStateMachineEvent(evt);
            return this;
        }
        public override AbstractState OnRequestFile(RequestFileEvt evt)
        {
            // A file request that is no longer needed falls through to the base handler, which
            // closes its stream.
            if (evt.IsStillNeeded)
            {
                Context.OnStateMachineEvent(evt);
                return this;
            }
            return base.OnRequestFile(evt);
        }
    }
    
    public class GetSdCardState : AbstractSystemLogBaseState
    {
        private const ushort SD_ERROR_OK = 0;
        private const ushort SD_ERROR_NO_CARD = 1;
        private const ushort SD_ERROR_NO_EMR_CARD = 2;
        private const ushort SD_ERROR_JOURNALING = 3;
        /// <summary>
        /// Reads the status block. A detected card with error 0 loads the logs and error 2 marks
        /// the wrong card type. Every other case, including a block that is not a WendyStatus,
        /// leads to card not found.
        /// </summary>
        public AbstractState OnBlockRecv(OnBlockRecvEvent evt)
        {
            if (evt.Block is WendyStatus)
            {
                var statusBlock = evt.Block as WendyStatus;
                if (statusBlock != null && statusBlock.Sdcarddetected > 0)
                {
                    switch (statusBlock.Sdcarderror)
                    {
                        case SD_ERROR_OK:
                            return new LoadSdCardLogsState();
                        case SD_ERROR_NO_EMR_CARD:
                            return new WrongSdCardTypeState();
                        case SD_ERROR_NO_CARD:
                        case SD_ERROR_JOURNALING:
                        default:
                            return new SdCardNotFoundState();
                    }
                }
                else
                {
                    return new SdCardNotFoundState();
                }
            }
            else
            {
                return new SdCardNotFoundState();
            }
        }
        public AbstractState OnBlockRecvFailed(OnBlockRecvFailedEvent evt)
        {
            return new OfflineState();
        }
        public AbstractState OnDisconnection(OnDisconnectionEvent evt)
        {
            return new OfflineState();
        }

        public override void EnterState()
        {
            // Both flags are cleared first so that results from an earlier check do not persist.
            Service.SdCardNotFound = false;
            Service.WrongSdCardType = false;
            // The callback posts either OnBlockRecvEvent or OnBlockRecvFailedEvent back into the
            // context.
            Service.EnhancedDataExechange.GetBlockAsync(4, 2, OnBlockRecv);
        }
        private void OnBlockRecv(Exception ex, AbstractBlock block)
        {
            if (ex != null)
            {
                Context.OnStateMachineEvent(new OnBlockRecvFailedEvent());
            }
            else
            {
                Context.OnStateMachineEvent(new OnBlockRecvEvent(block));
            }
        }
    }

    // Warum ein Initial State: Zum Warten bis die Factory fertig konfiguriert ist
    public class InitialState : AbstractSystemLogBaseState
    {
        /// <summary>
        /// The first key assignment chooses the mode. A virtual key goes to VirtualState; any other
        /// key goes to OfflineState to wait for a connection.
        /// </summary>
        public AbstractState OnKeyAssign(OnKeyAssignEvent evt)
        {
            if (evt.Key.IsVirtual)
            {
                return new VirtualState();
            }
            else
            {
                return new OfflineState();
            }
        }

        public override void EnterState()
        {
        }
    }

    public class LoadSdCardLogsState : AbstractSystemLogBaseState
    {
        public AbstractState OnLogFilesLoadedEvt(LogFilesLoadedEvt evt)
        {
            // Every loaded item is added to the service before buffered events are passed to the
            // GUI.
            foreach (var logItem in evt.LogItems)
            {
                Service.AddLogItem(logItem);
            }

            Service.BringBufferedEventsToGui();
            return new NormalState();
        }
        /// <summary>
        /// A failed load goes offline.
        /// </summary>
        public AbstractState OnLogFilesLoadedEvt(LogFilesLoadFailedEvt evt)
        {
            return new OfflineState();
        }
        public override void EnterState()
        {
            Service.State = StateEnum.Busy;

            var getLogFilesTask =  LogEventHelper.GetLogItems(Service.EnhancedDataExechange, 20000);
            var awaiter = getLogFilesTask.GetAwaiter();
            // The continuation reports success or failure as an event rather than switching state
            // itself. It null-checks Context because the context may be gone by the time the task
            // completes.
            awaiter.OnCompleted(() =>
            {
                try
                {
                    var resultLogItems = awaiter.GetResult();
                    Context?.OnStateMachineEvent(new LogFilesLoadedEvt(resultLogItems));
                }
                catch (Exception ex)
                {
                    Context?.OnStateMachineEvent(new LogFilesLoadFailedEvt(ex));
                }
            });
        }
        public AbstractState OnDisconnection(OnDisconnectionEvent evt)
        {
            return new OfflineState();
        }
    }
    
    public class NormalState : AbstractSystemLogBaseState
    {
        public AbstractState OnDisconnection(OnDisconnectionEvent evt)
        {
            return new OfflineState();
        }

        public AbstractState OnUpdateRequested(OnUpdateRequestedEvent evt)
        {
            return this;
        }

        public AbstractState OnRequestFileList(RequestFileListEvt evt)
        {
            // A listing request starts UpdateDirectoryState, which comes back here once all pages
            // are collected.
            return new UpdateDirectoryState(evt.Path, evt.CallBack, evt.Context);
        }

        public override AbstractState OnRequestFile(RequestFileEvt evt)
        {
            if (evt.IsStillNeeded)
            {
                // Only requests that are still needed start a download; the rest go to the base
                // handler, which closes their stream.
                return new GetFileState(evt.SourcePath, evt.TargetStream, evt.Callback, evt.Context);
            }
            else
            {
                return base.OnRequestFile(evt);
            }
        }

        public override void EnterState()
        {
            Service.State = StateEnum.Ok;
        }
    }


    public class MaintenanceState : AbstractSystemLogBaseState
    {
        public AbstractState OnDisconnection(OnDisconnectionEvent evt)
        {
            return new OfflineState();
        }
        public override void EnterState()
        {
            Service.State = StateEnum.OnlineNeedsMaintenance;
        }
    }

    // Der Offline-Zustand, wenn es keine Verbindung zu Wendy gibt, wird der OfflineState betreten
    public class OfflineState : AbstractSystemLogBaseState
    {
        public AbstractState OnConnection(OnConnectionEvent evt)
        {
            return new RegisterForLogState();
        }
        public override void EnterState()
        {
            // Going offline drops the socket and clears all loaded log items, so a reconnect
            // starts from an empty list.
            Service.AtgSocket = null;
            Service.State = StateEnum.Offline;
            Service.ClearLogItems();
        }
    }

    // Registrieren auf die Events (die Eigentlich noch nicht kommen können weil die Karte noch nicht initialisiert ist)
    public class RegisterForLogState : AbstractSystemLogBaseState
    {
        public override void EnterState()
        {
            Service.EnhancedDataExechange.RegisterEventsAsync(
                EventTypes.ExtendedLog
                , RegisterEventsCallback);
        }
        private void RegisterEventsCallback(EventTypes evtType, Exception ex)
        {
            if (ex == null)
            {
                Context.OnStateMachineEvent(new OnEventsRegisteredEvent(evtType));
            }
            else
            {
                Context.OnStateMachineEvent(new OnEventsRegisterFailedEvent(evtType, ex));
            }
        }
        public AbstractState OnEventsRegistered(OnEventsRegisteredEvent evt)
        {
            // The SD card is checked only after a WaitState sees an update event at least 5
            // seconds after it was entered.
            return new WaitState(new GetSdCardState(), 5);
        }
        public AbstractState OnEventsRegisterFailed(OnEventsRegisterFailedEvent evt)
        {
            return new OfflineState();
        }

        public AbstractState OnDisconnection(OnDisconnectionEvent evt)
        {
            return new OfflineState();
        }
    }

    class SdCardNotFoundState : AbstractSystemLogBaseState
    {
        public AbstractState OnDisconnection(OnDisconnectionEvent evt)
        {
            return new OfflineState();
        }
        public override void EnterState()
        {
            Service.State = StateEnum.Pending;
            Service.SdCardNotFound = true;
        }
    }

    public class UpdateDirectoryState : AbstractSystemLogBaseState
    {
        public UpdateDirectoryState(string path, Action<object, string, IEnumerable<SdListFileInfo>> callBack, object context)
        {
            this.path = path;
            this.callBack = callBack;
            this.callbackContext = context;
        }

        private string path = "";
        /// <summary>
        /// Page index passed to ListFilesAsync. It starts at 0 and grows by one for each page that
        /// reports more files.
        /// </summary>
        private ushort CurrentIndex = 0;
        private Action<object, string, IEnumerable<SdListFileInfo>> callBack = null;
        private object callbackContext = null;
        /// <summary>
        /// Collects the files from every page until the last page arrives.
        /// </summary>
        private List<SdListFileInfo> result = new List<SdListFileInfo>();

        public AbstractState OnRequestFileList(RequestFileListEvt evt)
        {
            Context.OnStateMachineEvent(evt);
            return this;
        }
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
        public AbstractState OnFileListReceived(FileListReceivedEvt evt)
        {
            if (evt.Result != null)
            {
                // Only the first NumberOfFiles entries of a page count, so a page reporting 3 adds
                // three items even if FileItems holds more.
                var tempResult = evt.Result.FileItems
                    .Take((int)evt.Result.NumberOfFiles);
                result.AddRange(tempResult);
                
                if(evt.Result.MoreAvailable > 0)
                {
                    CurrentIndex++;
                    Service.EnhancedDataExechange.ListFilesAsync(CurrentIndex, path, ListFilesCallback); 
                }
                else
                {
                    // The callback receives the list gathered from all pages.
                    callBack(callbackContext, path, result);
                    return new NormalState();
                }
            }
            else
            {
                // A null result, such as the seed event posted on entry, requests page
                // CurrentIndex, which is 0 when the state is entered.
                Service.EnhancedDataExechange.ListFilesAsync(CurrentIndex, path, ListFilesCallback);
            }
            return this;
        }
        public override void EnterState()
        {
            // The null-result event starts the paging loop without an initial request.
            Context.OnStateMachineEvent(new FileListReceivedEvt(null));
        }
        private void ListFilesCallback(Exception ex, ListFilesResult result)
        {
            if (ex != null)
            {
                Context.OnStateMachineEvent(new FileListReceivedFailedEvt(ex));
            }
            else
            {
                Context.OnStateMachineEvent(new FileListReceivedEvt(result));
            }
        }
    }
    public class VirtualState : AbstractSystemLogBaseState
    {
        public override void EnterState()
        {
            Service.State = StateEnum.Virtual;
        }
    }
    public class WaitState : AbstractSystemLogBaseState
    {
        public WaitState(AbstractSystemLogBaseState nextStateAfterTime, int waitTimeSeconds)
        {
            _nextStateAfterTime = nextStateAfterTime;
            _waitTimeSeconds = waitTimeSeconds;
        }

        public override void EnterState()
        {
            _enterStateTimeUtc = DateTime.UtcNow;
        }

        public AbstractState OnUpdateRequested(OnUpdateRequestedEvent evt)
        {
            // Time is checked only when update events arrive. With a 5-second wait, an update 4.9
            // s after entry stays here and one at 5.0 s moves on.
            if (evt.Time.Subtract(_enterStateTimeUtc).TotalSeconds < this._waitTimeSeconds)
                return this;
            else
                return _nextStateAfterTime;
        }
        
        /// <summary>
        /// This instance is returned unchanged once the wait has elapsed.
        /// </summary>
        private readonly AbstractSystemLogBaseState _nextStateAfterTime;
        private DateTime _enterStateTimeUtc;
        private readonly double _waitTimeSeconds;
    }

    class WrongSdCardTypeState : AbstractSystemLogBaseState
    {
        public AbstractState OnDisconnection(OnDisconnectionEvent evt)
        {
            return new OfflineState();
        }
        public override void EnterState()
        {
            Service.State = StateEnum.Invalid;
            Service.WrongSdCardType = true;
        }
    }
}
