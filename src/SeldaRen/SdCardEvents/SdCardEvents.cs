/*
 * Event objects posted into the state machine to request a file or a file listing and to report
 * what came back. Result events wrap a FileDataResult or ListFilesResult, and failure events wrap
 * the exception. Request events carry the source path, a callback and an opaque context object
 * that goes back to the caller. A file request also carries the stream the data goes into and an
 * optional predicate a handler can use to check whether the request still matters.
 */
using DravaRia.StateMaschine;
using System;
using WendyBaseInterface.WendyProtocol.EnhancedDataExechangeProtocol;

namespace SeldaRen.SdCardEvents
{
    public class FilePartReceivedFailedEvt : IStateMachineEvent
    {
        public Exception Exception { get; }

        public FilePartReceivedFailedEvt(Exception ex)
        {
            Exception = ex;
        }
    }

    public class FilePartReceivedEvt : IStateMachineEvent
    {
        public FileDataResult Result { get; }

        public FilePartReceivedEvt(FileDataResult result)
        {
            Result = result;
        }
    }

    public class FileListReceivedEvt : IStateMachineEvent
    {
        public ListFilesResult Result { get; }

        public FileListReceivedEvt(ListFilesResult result)
        {
            Result = result;
        }
    }
    public class FileListReceivedFailedEvt : IStateMachineEvent
    {
        public Exception Exception { get; }

        public FileListReceivedFailedEvt(Exception ex)
        {
            Exception = ex;
        }
    }

    public class RequestFileEvt : IStateMachineEvent
    {
        private readonly Func<bool> _isStillNeededFct;
        public System.IO.Stream TargetStream { get; }
        public Action<object, string, uint, Exception> Callback { get; }
        public object Context { get; }
        public string SourcePath { get; }

        /// <summary>
        /// Calls the predicate on every read, so the answer can change while the request waits;
        /// with no predicate given it is always true.
        /// </summary>
        public bool IsStillNeeded => _isStillNeededFct();

        public RequestFileEvt(string sourcePath, System.IO.Stream targetStream, Action<object, string, uint, Exception> callback, object context, Func<bool> isStillNeededFct = null)
        {
            Callback = callback;
            SourcePath = sourcePath;
            TargetStream = targetStream;
            Context = context;
            // A null predicate is replaced here, so IsStillNeeded never invokes a null delegate.
            _isStillNeededFct = isStillNeededFct ?? (() => true);
        }
    }

    public class RequestFileListEvt : IStateMachineEvent
    {

        public RequestFileListEvt(string path, Action<object, string, System.Collections.Generic.IEnumerable<SdListFileInfo>> callBack, object context)
        {
            CallBack = callBack;
            Path = path;
            Context = context;
        }

        public Action<object, string, System.Collections.Generic.IEnumerable<SdListFileInfo>> CallBack { get; }
        public string Path { get; }
        public object Context { get; }
    }
}
