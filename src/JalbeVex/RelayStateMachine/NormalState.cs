/*
 * Steady online state that decides when to poll the card. Block-change notifications hold polling
 * off for a randomly chosen 15 to 29 seconds; after that, an update request leads to
 * GetStatusState or GetConfigState. It also keeps the optional block subscriptions in step with
 * whether the device is the active view, by comparing the flag it was built with against
 * OnActiveChangedEvent. EnterState raises that event once, so a view change made while other
 * states ran is caught up.
 */
using DravaRia.AtgCommunication;
using DravaRia.StateMaschine;
using CommonDeviceInterface.Device;
using CommonUIInterfaces.Regions;
using System;
using WendyBaseInterface;
using WendyBaseInterface.StateMachine.StateMachineEvents;
using WendyBaseInterface.StatusParser;

namespace JalbeVex.RelayStateMachine
{
    public class NormalState : WendyRelayCardBaseState
    {
        /// <summary>
        /// Whether the optional blocks are subscribed, as passed by the state that created this
        /// one.
        /// </summary>
        private bool _active;
        private DateTime _lastBlockChangedUtc = DateTime.UtcNow;

        private readonly double BlockChangeTimeOut;

        public NormalState(bool active)
        {
            _active = active;

            var rnd = new Random();
            // Random.Next excludes its upper bound, so the hold-off is 15 to 29 whole seconds.
            BlockChangeTimeOut = rnd.Next(15, 30);//sec.
        }

        [HandleEvent]
        public AbstractState OnUpdateRequested(OnUpdateRequestedEvent evt)
        {
            try
            {
                // Example: with a 20 s hold-off and the last block change 12 s before the request,
                // the state stays; at 25 s it moves on, unless the running config is unconfigured.
                // The start time is the construction time, so the first poll also waits out the
                // hold-off.
                if (evt.Time.Subtract(_lastBlockChangedUtc).TotalSeconds < BlockChangeTimeOut || Device.RunningConfig?.IsUnconfigured == true)
                {
                    return this;
                }
                else if (this.Device.AtgSocket?.ConnectionQuality == ConnectionQualityEnum.OK && !this.Device.IsActiveView())
                {
                    return new GetStatusState();
                }
                else //not OK or is selected device
                {
                    return new GetConfigState();
                }
            }
            catch
            {
                return this;
            }
        }

        /// <summary>
        /// A configuration sent to the card (or a reset to factory defaults) is read back.
        /// </summary>
        [HandleEvent]
        public AbstractState OnConfigSend(OnConfigSendEvent evt)
        {
            return new GetConfigState();
        }

        [HandleEvent]
        public AbstractState OnDisconnection(OnDisconnectionEvent evt)
        {
            return new OffineState();
        }

        [HandleEvent]
        public AbstractState OnWaitDisconnection(OnWaitDisconnectionEvent evt)
        {
            return new WaitDisconnectState();
        }

        [HandleEvent]
        public AbstractState OnActiveChangedEvent(OnActiveChangedEvent evt)
        {
            if (evt.Active)
            {
                if (!_active)
                {
                    return new RegisterForOptionalBlockChangesState();
                }
            }
            else
            {
                if (_active)
                {
                    return new UnregisterForOptionalBlockChangesState();
                }
            }
            return this;
        }

        public override void EnterState()
        {
            Device.OnlineState = OnlineStateEnum.Online;
            Context.OnStateMachineEvent(new OnActiveChangedEvent(this.Device.IsActiveView()));
        }

        public override AbstractState OnBlockChanged(OnBlockChangedEvent evt)
        {
            _lastBlockChangedUtc = DateTime.UtcNow;
            return base.OnBlockChanged(evt);
        }
    }
}
