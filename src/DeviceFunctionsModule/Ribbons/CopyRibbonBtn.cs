/*
 * Keeps ContextObject in step with the focused object of the shared IObjectFocusManager, so the
 * copy command is enabled only while that object is an IClipboardSource. The constructor
 * subscribes to FocusedObject changes through the weak event manager, then calls the handler once
 * to pick up the focus that exists already. Copying replaces the ClipboardStore content with
 * whatever the source's Copy returns.
 */
using System.ComponentModel;
using CommonDeviceInterface.Device;
using CommonUIInterface.Clipboard;
using CommonUIInterface.GlobalResources;
using CommonUIInterface.Ribbon;
using Prism.Commands;

namespace DeviceFunctionsModule.Ribbons
{
    /// <summary>
    /// Clipboard-group copy button: puts the copy of the focused clipboard source into the
    /// program's clipboard, from where PasteRibbonBtn pastes it.
    /// </summary>
    [RibbonExport(typeof(RibbonItem), "RibbonClipboardGroup", 10)]
    public class CopyRibbonBtn : I18nRibbonItem
    {
        private readonly IObjectFocusManager _deviceFocusManager;
        private readonly DelegateCommand delegateCommand;

        private readonly GlobalResourceDictionary grd = new GlobalResourceDictionary();

        public CopyRibbonBtn() : base("DeviceFunctionsModule", "lblCopy")
        {
            // CanExecute reads ContextObject, so it must be re-queried after every focus change.
            delegateCommand = new DelegateCommand(Copy, () => ContextObject != null);
            Command = delegateCommand;
            LargeImage = grd["ico_copy"] as System.Windows.Media.ImageSource;

            _deviceFocusManager = CommonServiceLocator.ServiceLocator.Current.GetInstance<IObjectFocusManager>();
            PropertyChangedEventManager.AddHandler(_deviceFocusManager, OnFocusDeviceChanged, "FocusedObject");
            OnFocusDeviceChanged(null, null);
        }

        public IClipboardSource ContextObject { get; set; }

        private void OnFocusDeviceChanged(object sender, PropertyChangedEventArgs evt)
        {
            ContextObject = _deviceFocusManager.FocusedObject as IClipboardSource;
            delegateCommand.RaiseCanExecuteChanged();
        }

        private void Copy()
        {
            // ContextObject has a public setter and can be null here even though CanExecute was
            // true earlier.
            if (ContextObject == null) return;
            ClipboardStore.Instance.Content = ContextObject.Copy();
        }
    }
}
