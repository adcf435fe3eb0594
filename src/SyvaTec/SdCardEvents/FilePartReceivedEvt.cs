/*
 * Immutable event that carries one received file data result, a part of a file, into the state
 * machine.
 */
using DravaRia.StateMaschine;
using WendyBaseInterface.WendyProtocol.EnhancedDataExechangeProtocol;

namespace SyvaTec.SdCardEvents
{
    public class FilePartReceivedEvt : IStateMachineEvent
    {
        public FilePartReceivedEvt(FileDataResult result)
        {
            Result = result;
        }

        public FileDataResult Result { get; }
    }
}
