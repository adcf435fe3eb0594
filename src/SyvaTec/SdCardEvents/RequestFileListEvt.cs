/*
 * State machine event that asks for the file list of a path. It carries a callback that takes the
 * caller's context object, a string and the listed SdListFileInfo entries, plus the context
 * itself.
 */
using DravaRia.StateMaschine;
using System;
using System.Collections.Generic;
using WendyBaseInterface.WendyProtocol.EnhancedDataExechangeProtocol;

namespace SyvaTec.SdCardEvents
{
    public class RequestFileListEvt : IStateMachineEvent
    {
        public RequestFileListEvt(string path, Action<object, string, IEnumerable<SdListFileInfo>> callBack, object context)
        {
            CallBack = callBack;
            Path = path;
            Context = context;
        }

        public Action<object, string, IEnumerable<SdListFileInfo>> CallBack { get; }

        public string Path { get; }

        public object Context { get; }
    }
}
