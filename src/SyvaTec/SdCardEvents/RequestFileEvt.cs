/*
 * State machine event that asks for the file at a source path to be copied into a target stream.
 * The callback and an opaque context object go along with the request. A predicate lets the
 * requester report whether the transfer is still wanted.
 */
using DravaRia.StateMaschine;
using System;
using System.IO;

namespace SyvaTec.SdCardEvents
{
    public class RequestFileEvt : IStateMachineEvent
    {
        private readonly Func<bool> _isStillNeededFct;

        public RequestFileEvt(string sourcePath, Stream targetStream, Action<object, string, uint, Exception> callback, object context, Func<bool> isStillNeededFct = null)
        {
            Callback = callback;
            SourcePath = sourcePath;
            TargetStream = targetStream;
            Context = context;
            // Without a predicate the request always counts as still needed.
            _isStillNeededFct = isStillNeededFct ?? (() => true);
        }

        public Stream TargetStream { get; }

        public Action<object, string, uint, Exception> Callback { get; }

        public object Context { get; }

        public string SourcePath { get; }

        /// <summary>
        /// Calls the predicate on every read, so the answer can change while the request waits.
        /// </summary>
        public bool IsStillNeeded => _isStillNeededFct();
    }
}
