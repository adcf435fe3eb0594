/*
 * Contract for a protocol task run with a progress callback, normally or in emergency mode,
 * exposing a result and a finished flag.
 */
using System;

namespace SpeedyConverterModule.Protocol.Tasks
{
    public interface ITask
    {
        void Execute(Action<int, string> stateCallback);

        void ExecuteEmergency(Action<int, string> stateCallback);

        object Result { get; set; }

        bool Finished { get; set; }
    }
}
