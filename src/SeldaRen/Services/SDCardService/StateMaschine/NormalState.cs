/*
 * Idle state once a card is usable: a disconnection goes offline and a listing request starts
 * UpdateDirectoryState. A still-needed file request starts GetFileState with the request's path,
 * stream, callback and context.
 */
using DravaRia.StateMaschine;
using WendyBaseInterface.StateMachine.StateMachineEvents;
using SeldaRen.SdCardEvents;

namespace SeldaRen.Services.SDCardService.StateMaschine
{
    public class NormalState:AbstractSDCardBaseState
    {
        public AbstractState OnDisconnection(OnDisconnectionEvent evt)
        {
            return new OfflineState();
        }

        public override void EnterState()
        {
            
        }

        public AbstractState OnRequestFileList(RequestFileListEvt evt)
        {
            return new UpdateDirectoryState(evt.Path, evt.CallBack, evt.Context);
    }

        public override AbstractState OnRequestFile(RequestFileEvt evt)
        {
            // A request no longer needed is refused, which closes its stream.
            if(evt.IsStillNeeded)
            {
                return new GetFileState(evt.SourcePath, evt.TargetStream, evt.Callback, evt.Context);
            }
            return base.OnRequestFile(evt);
        }
    }
}
