/*
 * Ties a device to a typed configuration stored in the current project under the device's Key.
 * RunningConfig reads and writes that store, notifies bindings and sends a state machine event;
 * RunningConfigGen and AcceptsConfig adapt it to the untyped base.
 */
using CommonDeviceInterface.DeviceFunctions;
using CommonDeviceInterfaces.Device;
using System.Xml.Serialization;
using WendyBaseInterface.StateMachine;
using WendyBaseInterface.StateMachine.StateMachineEvents;

namespace WendyBaseInterface
{
    public abstract class WendyBaseDevice<T> : WendyBaseDevice, IAdditionalRibbonItems, IConfigurableDevice<T> where T : class, IDeviceConfig
    {

        [XmlIgnore]
        public virtual T RunningConfig
        {
            get { return (T)ProjectMgr.CurrentProject.GetRunningConfig(Key); }
            set
            {
                ProjectMgr.CurrentProject.SetRunningConfig(this.Key, value);
                RaisePropertyChanged(nameof(RunningConfig));
                // Sent after storing, so handlers reading RunningConfig see the new value.
                OnStateMachineEvent(new OnRunningConfigChangedEvent(value));
            }
        }


        [XmlIgnore]
        override public IDeviceConfig RunningConfigGen
        {
            get { return this.RunningConfig; }
            // A config of another type becomes null through 'as' and is passed on as null.
            set { this.RunningConfig = value as T; }
        }

        public override bool AcceptsConfig(IDeviceConfig config)
        {
            // The short-circuit means the compatibility check runs only for configs of type T.
            return (config is T &&
                ConfigProfileManager.DevicenIsCompatibleToConfig(config, this));
        }

    }

}
