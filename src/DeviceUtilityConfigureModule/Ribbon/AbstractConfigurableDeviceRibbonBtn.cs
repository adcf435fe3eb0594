/*
 * Exposes the application's focused object to subclasses as a configurable device. The constructor
 * weakly subscribes to focus changes and runs the handler once to pick up the current focus. Each
 * change casts the focused object, giving null when it is not a configurable device, and the
 * setter then calls OnConfigurableDeviceChanged.
 */
using CommonDeviceInterface.Device;
using CommonDeviceInterfaces.Device;
using CommonServiceLocator;
using CommonUIInterface.GlobalResources;
using CommonUIInterface.Ribbon;
using System.ComponentModel;

namespace DeviceUtilityConfigureModule.Ribbon
{
    public abstract class AbstractConfigurableDeviceRibbonBtn : I18nRibbonItem
    {
        protected abstract void OnConfigurableDeviceChanged();

        public AbstractConfigurableDeviceRibbonBtn(string moduleKey, string stringId) : base(moduleKey, stringId)
        {
            _objectFocusManager = ServiceLocator.Current.GetInstance<IObjectFocusManager>();
            PropertyChangedEventManager.AddHandler(_objectFocusManager, OnFocusDeviceChanged, nameof(IObjectFocusManager.FocusedObject));
            // This runs inside the base constructor, so derived overrides of ConfigurableDevice
            // and OnConfigurableDeviceChanged execute before the derived constructor body.
            OnFocusDeviceChanged(null, null);
        }

        private void OnFocusDeviceChanged(object sender, PropertyChangedEventArgs evt)
        {          
            ConfigurableDevice = _objectFocusManager.FocusedObject as IConfigurableDevice;
        }

        private readonly IObjectFocusManager _objectFocusManager;
        private IConfigurableDevice _configurableDevice;

        protected virtual IConfigurableDevice ConfigurableDevice
        {
            get { return _configurableDevice; }
            set
            {
                _configurableDevice = value;
                OnConfigurableDeviceChanged();
            }
        }
    }
}
