/*
 * Paste button whose enabled state is cached in CanPaste and recomputed whenever the focused
 * object or developer mode changes. The focused object becomes ContextObject when it is an
 * IClipboardTarget. In developer mode, a focused WendySystemDevice or IRackDevice is checked
 * against the clipboard content with CopySystemHelper. In every other case the target's
 * AcceptsObject decides. Pasting a copied system onto a system goes through
 * CopySystemHelper.PasteSystem; all other pastes call the target's Paste.
 */
using System.ComponentModel;
using System.ComponentModel.Composition;
using CommonDeviceInterface.Device;
using CommonDeviceInterfaces.Device;
using CommonUIInterface;
using CommonUIInterface.AppHandling;
using CommonUIInterface.Clipboard;
using CommonUIInterface.GlobalResources;
using CommonUIInterface.Ribbon;
using Prism.Commands;
using Prism.Events;
using WendyBaseInterface;
using SeldaRen;

namespace DeviceFunctionsModule.Ribbons
{
    [RibbonExport(typeof(RibbonItem), "RibbonClipboardGroup", 20)]
    public class PasteRibbonBtn : I18nRibbonItem
    {
  
        private readonly IObjectFocusManager _deviceFocusManager;
        private readonly DelegateCommand delegateCommand;

        private readonly GlobalResourceDictionary grd = new GlobalResourceDictionary();

        private bool _canPaste;

        
        private bool _devModeActive;

        public PasteRibbonBtn() : base("DeviceFunctionsModule", "lblPaste")
        {
            // Can-execute reads the cached flag, so it only changes through the CanPaste setter.
            delegateCommand = new DelegateCommand(Paste, () => CanPaste);
            Command = delegateCommand;
            LargeImage = grd["ico_paste"] as System.Windows.Media.ImageSource;

            _deviceFocusManager = CommonServiceLocator.ServiceLocator.Current.GetInstance<IObjectFocusManager>();
            PropertyChangedEventManager.AddHandler(_deviceFocusManager, OnFocusDeviceChanged, "FocusedObject");
            // Initial evaluation so the button matches whatever is focused when it is built.
            OnFocusDeviceChanged(null, null);
            CommonServiceLocator.ServiceLocator.Current.GetInstance<IEventAggregator>().GetEvent<DeveloperModeChangedEvent>().Subscribe(OnDeveloperModeChanged);
        }


        private void OnDeveloperModeChanged(bool active)
        {
            DevModeActive = active;
            // Re-evaluates because developer mode decides which copy check applies.
            OnFocusDeviceChanged(null, null);
        }

        private void Paste()
        {
            if (!CanPaste) return;
            // This system-to-system path is taken whenever both sides are WendySystemDevice,
            // whether or not developer mode is on; CanPaste has already gated the call.
            var system = ContextObject as WendySystemDevice;
            if (system != null)
            {
                var copiedSys = ClipboardStore.Instance.Content as WendySystemDevice;
                if (copiedSys != null)
                {
                    CopySystemHelper.PasteSystem(copiedSys, system);
                    return;
                }
            }
            ContextObject.Paste(ClipboardStore.Instance.Content);
        }

        private bool CanPaste
        {
            get { return _canPaste; }
            set
            {
                // Raising only on a real change avoids needless can-execute re-queries.
                if (value == _canPaste) return;
                _canPaste = value;
                delegateCommand.RaiseCanExecuteChanged();
            }
        }

        public IClipboardTarget ContextObject { get; set; }

        private void OnFocusDeviceChanged(object sender, PropertyChangedEventArgs evt)
        {
            ContextObject = _deviceFocusManager.FocusedObject as IClipboardTarget;
            if (DevModeActive)
            {
                var system = ContextObject as WendySystemDevice;
                if (system != null)
                {
                    var copiedSys = ClipboardStore.Instance.Content as WendySystemDevice;
                    // copiedSys is null when the clipboard holds anything other than a system; it
                    // is passed to SystemCopyIsPossible as is.
                    CanPaste = CopySystemHelper.SystemCopyIsPossible(copiedSys, system);
                    return;
                }

                var rack = ContextObject as IRackDevice;
                if (rack != null)
                {
                    var content = ClipboardStore.Instance.Content as IRackDevice;
                    CanPaste = CopySystemHelper.RackCopyIsPossible(content, rack);
                    return;
                }
            }

            // Also the developer-mode fallback when the target is neither a system nor a rack; a
            // null target disables pasting.
            CanPaste = ContextObject != null && ContextObject.AcceptsObject(ClipboardStore.Instance.Content);
        }

        public bool DevModeActive
        {
            get { return _devModeActive; }
            // Raises PropertyChanged on every set, even when the value is unchanged.
            set { _devModeActive = value;
                RaisePropertyChanged("DevModeActive");
            }
        }
    }
}
