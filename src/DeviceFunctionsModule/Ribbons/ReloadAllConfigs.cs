/*
 * A reload button that re-sends every online card of the focused system device, with each card's
 * configuration converted to a fresh default config. A click queues a busy task that picks the
 * cards, starts one thread per card running SendToDevice, and waits for all of them. Each thread
 * reads its card's config, carries the values into a new default config on the GUI thread, sends
 * it, reads it back and compares. Failures go into two shared lists, which the busy task's
 * callback turns into warning messages and then clears.
 */
namespace DeviceFunctionsModule.Ribbons
{
    using CommonDeviceInterface.Device;

    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.ComponentModel.Composition;
    using System.Linq;
    using System.Reflection;
    using System.Threading;
    using System.Windows.Media;
    using CommonDeviceInterface.Profile;
    using CommonUIInterface.BusyIndicator;
    using CommonUIInterface.GlobalResources;
    using CommonUIInterface.Ribbon;
    using CommonUIInterfaces.UiMessages;
    using CommonUIInterface.UiTaskHandler;

    using CommonDAVFramework.Helper;

    using Prism.Commands;
    using SeldaRen;
    using CommonDeviceInterfaces.Device;

    /// <summary>
    /// This parent name matches the filter in ReloadConfigGroup, which adds the button at order
    /// 220.
    /// </summary>
    [RibbonExport(typeof(RibbonItem), "RibbonRealoadGroup", 220)]
    class ReloadAllConfigs : I18nRibbonItem
    {
        private static readonly log4net.ILog Log = log4net.LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        [Import]
        private CommonUIInterfaces.UiMessages.IMsgProvider _msgProvider;
        [Import]
        private IBusyIndicator _busyIndicator;
        [Import]
        private IConfigProfileManager _configProfileManager;
        [Import]
        private IConfigEditor _configEditor;

        private readonly GlobalResourceDictionary grd = new GlobalResourceDictionary();
        private readonly DelegateCommand _reloadConfigs;
        private readonly IObjectFocusManager _deviceFocusManager;

        private WendySystemDevice _contextObject;
        /// <summary>
        /// Holds cards that threw or had no default config; they are reported together in one
        /// configure-manually warning.
        /// </summary>
        private readonly List<IConfigurableDevice> _errorCards = new List<IConfigurableDevice>();
        /// <summary>
        /// Holds per-card messages for configs whose read-back did not equal what was sent.
        /// </summary>
        private List<string> _errorMessage = new List<string>();


        public ReloadAllConfigs([Import]IObjectFocusManager deviceFocusManager)
            : base("DeviceFunctionsModule", "lblReload")
        {
            this._deviceFocusManager = deviceFocusManager;

            LargeImage = grd["ico_add_host"] as ImageSource;
            _reloadConfigs = new DelegateCommand(SendToDeviceTask, CanReload);
            Command = _reloadConfigs;

            PropertyChangedEventManager.AddHandler((INotifyPropertyChanged)_deviceFocusManager, OnFocusDeviceChanged, "FocusedObject");
            OnFocusDeviceChanged(null, null);
        }

        private void OnFocusDeviceChanged(object sender, PropertyChangedEventArgs e)
        {
            // Any focused object that is not a WendySystemDevice sets the context to null, which
            // leaves no cards to reload.
            ContextObject = _deviceFocusManager.FocusedObject as WendySystemDevice;
        }

        public WendySystemDevice ContextObject
        {
            get
            {
                return _contextObject;
            }
            set
            {
                _contextObject = value;
                _reloadConfigs.RaiseCanExecuteChanged();
            }
        }

        public IDeviceConfig Config { get; set; }
        public AbstractConfigProfile Profile { get; set; }


        private void SendToDeviceTask()
        {
            // The card list is built inside the task, so it reflects the devices that are online
            // when the task runs; msgSendingConfig is the busy text.
            _busyIndicator.QueueBusyTask(
                x => Reload(x, GetReloadableCards()),
                SendToDeviceTaskCallback,
                "msgSendingConfig");

        }

        private List<IConfigurableDevice> GetReloadableCards()
        {
            // GetSystemCards already keeps only the online IConfigurableDevice cards of the
            // context object.
            List<IConfigurableDevice> systemCards = GetSystemCards();
            List<IConfigurableDevice> needReloadedCards = new List<IConfigurableDevice>();
            if (systemCards != null)
            {
                foreach (var systemCard in systemCards)
                {
                    var devType = systemCard.DeviceType as CommonDeviceInterface.Device.IDowngradeableDeviceType;
                    if (devType != null)
                    {
                        // Com cards (CC and CP) are skipped. So are cards whose type is not
                        // IDowngradeableDeviceType.
                        if (devType.BaseType != BaseDeviceTypeEnum.DEVICETYPE_CC && !(devType.BaseType == BaseDeviceTypeEnum.DEVICETYPE_CP))
                        {
                            needReloadedCards.Add(systemCard);
                        }
                    }
                }
            }
            return needReloadedCards;
        }

        private void SendToDeviceTaskCallback(Exception ex, object con)
        {
            if (_errorCards != null && _errorCards.Count > 0)
            {
                string cardAndSlots = "";
                foreach (var errorCard in _errorCards)
                {
                    // Builds a string such as "A (Rack: 1 Slot: 2), B (Rack: 1 Slot: 5), ", and
                    // the Remove below drops the final comma and space. Each card here is cast to
                    // IRackMounted for its rack and slot.
                    cardAndSlots +=
                        errorCard.DisplayName + " (Rack: " + ((IRackMounted)errorCard).RackNo + " Slot: " + ((IRackMounted)errorCard).SlotNo +
                        "), ";
                }
                cardAndSlots = cardAndSlots.Remove(cardAndSlots.Length - 2);
                _msgProvider.ShowMsg(
                    string.Format(
                        PropertyHelper.GetLocalizedString("lblConfigure0manually", "DeviceFunctionsModule"),
                        cardAndSlots), ErrorLevelEnum.Warning);
                // Both lists are cleared after reporting so the next run starts empty.
                _errorCards.Clear();
            }

            foreach (string error in _errorMessage)
            {
                _msgProvider.ShowMsg(error, ErrorLevelEnum.Warning);
            }
            _errorMessage.Clear();
        }
        

        private object Reload(ITaskInfo tinfo, List<IConfigurableDevice> cards)
        {
            // Threads are named thread0, thread1 and so on, and each receives its card as the
            // start argument.
            int i = 0;
            List<Thread> threads = new List<Thread>();
            foreach (var card in cards)
            {
                Thread sendThread = new Thread(SendToDevice){Name = "thread" + i };
                sendThread.Start(card);
                threads.Add(sendThread);
                i++;
            }
            // Polls every 250 ms until no thread is alive; with no cards the loop is skipped. The
            // task result is always null.
            while (threads.Count > 0)
            {
                if(threads.Any(x => x.IsAlive))
                { 
                    Thread.Sleep(250);
                }
                else
                {
                    break;
                }
            }
            return null;
        }

        
        private void SendToDevice(object cardObject)
        {
            var cf = cardObject as IConfigurableDevice;
            try
            {
                var config = cf.RecvConfig();
                var profile = _configProfileManager.CreateProfileFromConfig(config as IDeviceConfig);

                // this is a typeconversion to take over changed properties made by a wendy6 device in line
                // this is only permitted in a config with current the new fw version
                var newCfg = profile.CreateNewDefaultConfig();
                // A null default config puts the card on the error list for manual configuration
                // instead of sending anything.
                if (newCfg != null)
                {
                    _configEditor.SetLastChange(newCfg);

                    var ctx = new ReadWriteContextImpl()
                    {
                        Type = WriteContextType.DEFAULT
                    };

                    // The profile writes the read values into the new config with a DEFAULT
                    // context and then reloads from it. Both steps run synchronously on the GUI
                    // thread, so this worker waits for them.
                    UiTaskHandler.DoInGUISync(() =>
                        {
                            profile.WriteToContainerSpecial(newCfg, ctx);
                            profile.ReadFromContainer(newCfg);
                        });


                    cf.SendConfig(newCfg);

                    IDeviceConfig readBackCfg = null;
                    // After sending, the thread waits 2 s, then makes up to 27 read attempts 750
                    // ms apart while the card is Online, stopping at the first success. That is at
                    // most 2000 + 27 × 750 = 22250 ms. A failed read is logged and retried.
                    Thread.Sleep(2000);

                    for (int i = 0; i <= 26; i++)
                    {
                        if (readBackCfg != null) break;
                        Thread.Sleep(250 * 3);
                        try
                        {
                            if (cf.OnlineState == OnlineStateEnum.Online)
                            {
                                readBackCfg = cf.RecvConfig();
                            }
                        }
                        catch (Exception e)
                        {
                            if (Log.IsErrorEnabled) Log.Error("Error while sending configuration (read back)", e);
                            readBackCfg = null;
                        }



                    }

                    if (!newCfg.ContentEquals(readBackCfg))
                    {
                        // The message is the localized lblSendConfigError0 text with the card's
                        // display name.
                        _errorMessage.Add(
                            string.Format(
                                PropertyHelper.GetLocalizedString("lblSendConfigError0", "DeviceFunctionsModule"),
                                cf.DisplayName));
                    }
                }
                else
                {
                    _errorCards.Add(cf);
                }
            }
            catch (Exception e)
            {
                // Any exception during read, conversion or send marks the card for manual
                // configuration and is logged.
                _errorCards.Add(cf);
                if (Log.IsErrorEnabled) Log.Error("Error:", e);
            }
        }

        private bool CanReload()
        {
            // The command is always enabled; with no system device focused it runs over an empty
            // card list.
            return true;
        }

        private List<IConfigurableDevice> GetSystemCards()
        {
            List<IConfigurableDevice> cards = new List<IConfigurableDevice>();

            if (ContextObject != null)
            {
                if (ContextObject != null)
                {
                    if (ContextObject != null)
                    {
                        var devices = _contextObject.GetAllDevice();
                        foreach (var configurableDevice in devices.OfType<IConfigurableDevice>())
                        {
                            if (configurableDevice.OnlineState == OnlineStateEnum.Online)
                            {
                                cards.Add(configurableDevice);
                            }
                        }
                    }
                }
            }
            return cards;

        }
    }
}
