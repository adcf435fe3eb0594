/*
 * Tracks which object has focus and exposes it to subclasses as a calibratable device. Focus
 * changes arrive through weak "FocusedObject" notifications. Each one re-reads the focused object
 * into CalibratableDevice. That setter moves the "CalState" subscription from the old device to
 * the new one and then calls OnCalibratableDeviceChanged.
 */
using CommonDeviceInterface.Device;
using CommonDeviceInterfaces.Device;
using CommonUIInterface.Ribbon;
using System.ComponentModel;

namespace SpeedyConverterModule.Ribbon
{
    public abstract class AbstractCalibratableDeviceRibbonBtn : I18nRibbonItem
    {
        private IObjectFocusManager _objectFocusManager;
        private ICalibratableDevice _calibratableDevice;

        protected abstract void OnCalibratableDeviceChanged();

        public AbstractCalibratableDeviceRibbonBtn(string moduleKey, string stringId) : base(moduleKey, stringId)
        { 
            // The constructor calls OnFocusDeviceChanged directly so the button starts with the
            // current focus. This runs the abstract OnCalibratableDeviceChanged before the derived
            // constructor body has run.
            _objectFocusManager = CommonServiceLocator.ServiceLocator.Current.GetInstance<IObjectFocusManager>();
            PropertyChangedEventManager.AddHandler(_objectFocusManager, OnFocusDeviceChanged, "FocusedObject");
            OnFocusDeviceChanged(null, null);
        }

        private void OnFocusDeviceChanged(object sender, PropertyChangedEventArgs evt)
            => CalibratableDevice = _objectFocusManager.FocusedObject as ICalibratableDevice;

        protected virtual ICalibratableDevice CalibratableDevice
        {
            get => _calibratableDevice;
            set
            {
                // The old device is unsubscribed first, so OnCalStateChanged only ever hears from
                // the current device.
                if (_calibratableDevice != null)
                {
                    PropertyChangedEventManager.RemoveHandler(_calibratableDevice, OnCalStateChanged, "CalState");
                }
                _calibratableDevice = value;
                if (value != null)
                {
                    PropertyChangedEventManager.AddHandler(_calibratableDevice, OnCalStateChanged, "CalState");
                }
                OnCalibratableDeviceChanged();
            }
        }

        protected virtual void OnCalStateChanged(object sender, PropertyChangedEventArgs evt) { }
    }
}
