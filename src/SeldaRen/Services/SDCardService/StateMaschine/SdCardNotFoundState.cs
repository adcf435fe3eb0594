/*
 * Marks the card as missing on entry. It moves to OfflineState on disconnection, or once an update
 * request arrives more than 15 seconds after entry.
 */
using System;
using DravaRia.StateMaschine;
using WendyBaseInterface.StateMachine.StateMachineEvents;
using WendyBaseInterface.WendyProtocol.EnhancedDataExechangeProtocol;
using SeldaRen.SdCardEvents;

namespace SeldaRen.Services.SDCardService.StateMaschine
{
    class SdCardNotFoundState:AbstractSDCardBaseState
    {
        readonly TimeSpan _timeOut = new TimeSpan(0, 0, 15);
        private DateTime _enterTimeUtc;

        public AbstractState OnUpdateRequested(OnUpdateRequestedEvent evt)
        {
            // Example: a request stamped 16 s after entry goes offline; at exactly 15 s the state
            // stays.
            if ((evt.Time - _enterTimeUtc) > _timeOut)
            {
                return new OfflineState();
            }
            return this;
        }

        public AbstractState OnDisconnection(OnDisconnectionEvent evt)
        {
            return new OfflineState();
        }

        public override void EnterState()
        {
            this.Service.SdCardNotFound = true;
            _enterTimeUtc = DateTime.UtcNow;            
        }
    }
}
