/*
 * Base for ribbon buttons that act on the focused object when it implements TDevice. Each
 * FocusedObject change casts that object into CurrentDevice, which reports the old and new values
 * to the abstract OnDeviceChanged. A match shows the button, while a non-matching object leaves
 * its visibility unchanged unless HideIfInterfaceIsNotImplemented collapses it.
 */
using CommonDeviceInterface.Device;
using CommonServiceLocator;
using CommonUIInterface.Ribbon;
using DeviceUtilityConfigureModule;
using System.ComponentModel;

namespace DeviceFunctionsModule.Ribbons
{
    /// <summary>
    /// Base Button for Devices
    /// </summary>
    public abstract class AbstractFocusedDeviceRibbonBtn<TDevice> : I18nRibbonItem
        where TDevice : class
    {
        private IObjectFocusManager _deviceFocusManager;
        protected bool HideIfInterfaceIsNotImplemented = false;
        private TDevice _currentDevice;
        protected TDevice CurrentDevice
        {
            get { return _currentDevice; }
            set
            {
                TDevice old = _currentDevice;
                _currentDevice = value;
                // This runs on every assignment, even when old and new are the same or both null,
                // and once from the base constructor before a derived constructor body has run.
                OnDeviceChanged(old, value);
            }
        }

        protected abstract void OnDeviceChanged(TDevice oldDevice, TDevice newDevice);

        public AbstractFocusedDeviceRibbonBtn(string stringId, string moduleId) : base(moduleId, stringId)
        {
            _deviceFocusManager = ServiceLocator.Current.GetInstance<IObjectFocusManager>();
            PropertyChangedEventManager.AddHandler(_deviceFocusManager, OnFocusDeviceChanged, nameof(_deviceFocusManager.FocusedObject));
            OnFocusDeviceChanged(null, null);
        }

        private void OnFocusDeviceChanged(object sender, PropertyChangedEventArgs evt)
        {
            CurrentDevice = _deviceFocusManager.FocusedObject as TDevice;
            if (CurrentDevice != null)
            {
                Visibility = System.Windows.Visibility.Visible;
            }
            else if (HideIfInterfaceIsNotImplemented)
            {
                Visibility = System.Windows.Visibility.Collapsed;
            }
        }
    }
}
