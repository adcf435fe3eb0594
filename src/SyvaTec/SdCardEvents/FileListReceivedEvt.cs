/*
 * Immutable event that carries a file list result into the state machine as an IStateMachineEvent.
 */
using DravaRia.StateMaschine;
using WendyBaseInterface.WendyProtocol.EnhancedDataExechangeProtocol;

namespace SyvaTec.SdCardEvents
{
    public class FileListReceivedEvt : IStateMachineEvent
    {
        public FileListReceivedEvt(ListFilesResult result)
        {
            Result = result;
        }

        public ListFilesResult Result { get; }
    }
}
