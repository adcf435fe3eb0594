/*
 * Online operating state that decides when the configuration must be reloaded. Update requests,
 * configuration sends and removal of the status metadata block lead to GetConfigState. A recent
 * block change or an unconfigured device holds off the reload.
 */
using DravaRia.StateMaschine;
using CommonDeviceInterface.Device;
using System;
using WendyBaseInterface.StateMachine.StateMachineEvents;
using WendyProfileModule;

namespace IxveRa.StateMachine
{
    public class NormalState : WendyComCardBaseState
    {
        /// <summary>
        /// Set at construction, so update requests in the first 60 seconds after entering this
        /// state are ignored as well.
        /// </summary>
        private DateTime _lastBlockChangedUtc = DateTime.UtcNow;
        private const double _blockChangeTimeOut = 60;

        public AbstractState OnDisconnection(OnDisconnectionEvent evt)
        {
            return new OfflineState();
        }

        /// <summary>
        /// Example: a request 45 s after the last block change stays here, while one 61 s after it
        /// moves to GetConfigState. A null RunningConfig counts as configured. evt.Time is
        /// subtracted from a UTC time, so it has to be UTC too.
        /// </summary>
        public AbstractState OnUpdateRequested(OnUpdateRequestedEvent evt)
        {
            // Don't load cfg after block changed events, wait until seconds are gone by
            if (evt.Time.Subtract(_lastBlockChangedUtc).TotalSeconds < _blockChangeTimeOut 
                || (Device.RunningConfig?.IsUnconfigured ?? false)  )
            {
                return this;
            }
            return new GetConfigState();
        }

        public AbstractState OnConfigSend(OnConfigSendEvent evt)
        {
            return new GetConfigState();
        }

        public override AbstractState OnBlockChanged(OnBlockChangedEvent evt)
        {
            // Store date of last block change
            _lastBlockChangedUtc = DateTime.UtcNow;
            return base.OnBlockChanged(evt);
        }

        public AbstractState OnBlockRemoved(OnBlockRemovedEvent evt)
        {
            if (new DravaRia.AtgCommunication.BlockAddress(
                evt.Component,
                evt.Index,
                0
                ) == ProfileHelper.StatusMetaDataBlockAddress)
            {
                // Status meta data block removed, reload config
                return new GetConfigState();
            }
            return this;
        }

        public override void EnterState()
        {
            Device.OnlineState = CommonDeviceInterface.Device.OnlineStateEnum.Online;
        }
    }
}
