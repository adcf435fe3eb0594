/*
 * Builds and persists the digital-input setup of a profile, meaning which of five input pins
 * drives each function. CreateAllAvailableFunctions builds the function objects and hooks their
 * change handlers. Those handlers keep pin choices consistent: a pin held by a key function is
 * withdrawn from all other functions, and choosing a pin clears a trigger's off flag. They also
 * refresh the KeyAktive text. The container overrides map pin n to block address (2, n, 1), write
 * pin and event-trigger settings, and reject containers whose fixed pin settings differ. Line1,
 * Line2 and the report items summarise the result.
 */
using DravaRia.AtgCommunication;
using PelraVia.GeneratedCode;
using BsonParser;
using CommonAdministrativeInterface.Reporting;
using CommonDAVFramework.Attributes;
using CommonDeviceInterface.Profile;
using CommonProfileModule.Profile.OPCData;
using CommonServiceLocator;
using CommonUIInterfaces.I18n;
using Prism.Mvvm;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using WendyBaseInterface.WendyProfile;
using WendyProfileModule;
using WendyProfileModule.Interfaces;

using WendyProfileModule.Common;

namespace CommonProfileModule.Profile
{
    [I18N("CommonProfileModule")]
    public abstract class AbstractDigitalInViewModel : AbstarctDigitalInProcessingPart<WendyMonitorFunctionProperty>
    {

        /// <summary>
        /// Written to every pin by WriteDigitalInputsToContainer and required again by
        /// ReadDigitalInputsFromContainer, so changing it also changes which stored configurations
        /// are accepted.
        /// </summary>
        private const short DebounceTimeMs = 20;

        /// <summary>
        /// Function block addresses, filled once by the static constructor. Their third part is 1
        /// and their index comes from a running counter.
        /// </summary>
        public static BlockAddress _ba_ResetLatchCh1Fct;
        public static BlockAddress _ba_ResetLatchCh2Fct;
        public static BlockAddress _ba_ResetLatchAll;
        public static BlockAddress _ba_AuthentFct;
        public static BlockAddress _ba_ExternBlockingFct;
        public static BlockAddress _ba_GwmFct;
        public static BlockAddress _ba_SnapShot;
        public static BlockAddress _ba_EvtTrigger;
        public static BlockAddress _ba_FunctionOff;
        public static BlockAddress _ba_ExternBlockingCh1Fct;
        public static BlockAddress _ba_ExternBlockingCh2Fct;
        public static BlockAddress _ba_OperationModeFct;

        protected WendyMonitorFunctionProperty _ResetLatchCh1Fct;
        protected WendyMonitorFunctionProperty _ResetLatchCh2Fct;
        protected WendyMonitorFunctionProperty _ResetLatchAll;
        protected WendyMonitorFunctionProperty _IdentifyFct;
        protected WendyMonitorFunctionProperty _ExternBlockingFct;
        protected WendyMonitorFunctionProperty _ExternBlockingFctCh1;
        protected WendyMonitorFunctionProperty _ExternBlockingFctCh2;
        protected WendyMonitorFunctionProperty _GwmFct;
        protected WendyMonitorKey1FunctionProperty _Key1Fct;
        protected WendyMonitorKey2FunctionProperty _Key2Fct;
        protected WendyMonitorFunctionProperty _SnapShot;
        protected FunctionPropertyTrigger _evtTrigger;
        
        
       
        /// <summary>
        /// The counter starts at 1 and is post-incremented, so the order of the assignments fixes
        /// each index. ResetLatchCh1 gets 1, ResetLatchAll 3 and EvtTrigger 8, then
        /// ExternBlockingCh1 9, Ch2 10 and OperationMode 11. Inserting or reordering a line shifts
        /// every later index.
        /// </summary>
        static AbstractDigitalInViewModel()
        {
            byte modID = 1;
            _ba_ResetLatchCh1Fct = new BlockAddress(14, modID++, 1);
            _ba_ResetLatchCh2Fct = new BlockAddress(14, modID++, 1);
            _ba_ResetLatchAll = new BlockAddress(14, modID++, 1);
            _ba_AuthentFct = new BlockAddress(14, modID++, 1);
            _ba_ExternBlockingFct = new BlockAddress(14, modID++, 1);
            _ba_GwmFct = new BlockAddress(14, modID++, 1);
            _ba_SnapShot = new BlockAddress(14, modID++, 1);
            _ba_EvtTrigger = new BlockAddress(14, modID++, 1);
            _ba_ExternBlockingCh1Fct = new BlockAddress(14, modID++, 1);
            _ba_ExternBlockingCh2Fct = new BlockAddress(14, modID++, 1);
            _ba_OperationModeFct = new BlockAddress(14, modID++, 1);
            // This is the same all-zero address that GetInputAddrForFct returns for a function
            // with no pin.
            _ba_FunctionOff = new BlockAddress(0, 0, 0);
        }

        public WendyMonitorFunctionProperty ResetLatchCh1Fct
        {
            get { return (_ResetLatchCh1Fct); }
        }

        public WendyMonitorFunctionProperty ResetLatchCh2Fct
        {
            get { return (_ResetLatchCh2Fct); }
        }

        public WendyMonitorFunctionProperty IdentifyFct
        {
            get { return (_IdentifyFct); }
        }

        public WendyMonitorFunctionProperty ExternBlockingFct
        {
            get { return (_ExternBlockingFct); }
        }

        public WendyMonitorFunctionProperty ExternBlockingFctCh1
        {
            get { return (_ExternBlockingFctCh1); }
        }

        public WendyMonitorFunctionProperty ExternBlockingFctCh2
        {
            get { return (_ExternBlockingFctCh2); }
        }

        public WendyMonitorFunctionProperty GwmFct
        {
            get { return (_GwmFct); }
        }

        /// <summary>
        /// Returns the same instance as IdentifyFct. ExternBlocking, ResetLatchCh1, ResetLatchCh2
        /// and Gwm below likewise share the fields behind their Fct-named counterparts.
        /// </summary>
        public WendyMonitorFunctionProperty Identify
        {
            get { return (_IdentifyFct); }
        }

        public WendyMonitorFunctionProperty ExternBlocking
        {
            get { return (_ExternBlockingFct); }
        }

        public WendyMonitorFunctionProperty ResetLatchCh1
        {
            get { return (_ResetLatchCh1Fct); }
        }

        public WendyMonitorFunctionProperty ResetLatchCh2
        {
            get { return (_ResetLatchCh2Fct); }
        }

        public WendyMonitorFunctionProperty Gwm
        {
            get { return (_GwmFct); }
        }

        public WendyMonitorKey1FunctionProperty Key1Fct
        {
            get { return (_Key1Fct); }
        }

        public WendyMonitorKey2FunctionProperty Key2Fct
        {
            get { return (_Key2Fct); }
        }

        public WendyMonitorFunctionProperty SnapShot
        {
            get { return (_SnapShot); }
        }

        /// <summary>
        /// The trigger is exposed through the base type, which works because
        /// FunctionPropertyTrigger is stored in the same WendyMonitorFunctionProperty collection.
        /// </summary>
        public WendyMonitorFunctionProperty EventTrigger
        {
            get { return (_evtTrigger); }
        }

        /// <summary>
        /// Resolved from the service locator when the instance is created. Each text lookup below
        /// fetches the module's resource dictionary again instead of caching strings.
        /// </summary>
        private Ii18nManager i18nManager = ServiceLocator.Current.GetInstance<Ii18nManager>();

        /// <summary>
        /// Virtual hook called by CreateAllAvailableFunctions while it is still building the list.
        /// Anything added here therefore gets Din1Enabled set to false by the loop that follows the
        /// call.
        /// </summary>
        protected virtual void AddExternalBlockingFunctions(ObservableCollection<WendyMonitorFunctionProperty> allFunctions)
        {
            _ExternBlockingFct = new WendyMonitorFunctionProperty(FunctionId.BYPASS, _ba_ExternBlockingFct, "CommonProfileModule", "lblBypass");
            // The empty property name subscribes to every property change through the weak event
            // manager, so the subscription does not keep this view model alive.
            PropertyChangedEventManager.AddHandler(_ExternBlockingFct, _bypass_PropertyChanged, string.Empty);
            allFunctions.Add(_ExternBlockingFct);
            // Provide bypass function to OPC Data
            ProfileFunctions.Ba_ExternBlockingFct = _ba_ExternBlockingFct;
        }

        /// <summary>
        /// Forwards any change of a UseDin flag on the bypass function as an external-blocking
        /// change. Other properties are ignored.
        /// </summary>
        protected void _bypass_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName.StartsWith("UseDin"))
            {
                RaiseOnExternalBlockingChanged();
            }
        }

        /// <summary>
        /// Empty hook; overrides add functions here, and because it runs before the Din1Enabled
        /// loop, those functions start with pin 1 disabled too.
        /// </summary>
        protected virtual void AddTripLimitFunctions(ObservableCollection<WendyMonitorFunctionProperty> allFunctions)
        {
        }
        /// <summary>
        /// The order matters here. Everything added before the foreach loop starts with pin 1
        /// disabled. The key functions, snapshot and trigger are added afterwards, so they keep
        /// their own Din1Enabled value; the trigger sets its own to false in its initializer.
        /// </summary>
        protected override ObservableCollection<WendyMonitorFunctionProperty> CreateAllAvailableFunctions()
        {
            _ResetLatchCh1Fct = new WendyMonitorFunctionProperty(FunctionId.RESET_LATCH_OUT1, _ba_ResetLatchCh1Fct, "CommonProfileModule", "lblResetlatchout1");
            _ResetLatchCh2Fct = new WendyMonitorFunctionProperty(FunctionId.RESET_LATCH_OUT2, _ba_ResetLatchCh2Fct, "CommonProfileModule", "lblResetlatchout2");
            // AddToDigitalIn = false keeps this entry, like the snapshot, out of GetReportItems
            // even when it has a pin selected.
            _ResetLatchAll = new WendyMonitorFunctionProperty(FunctionId.DEPRECATED_RESET_LATCH_ALL, _ba_ResetLatchAll, "CommonProfileModule", "lblResetlatchall") { AddToDigitalIn = false };
            _IdentifyFct = new WendyMonitorFunctionProperty(FunctionId.AUTHEND, _ba_AuthentFct, "CommonProfileModule", "lblIdentify");
            _GwmFct = new WendyMonitorFunctionProperty(FunctionId.GWM, _ba_GwmFct, "CommonProfileModule", "lblLimitLevelMultiplier");
            _SnapShot = new WendyMonitorFunctionProperty(FunctionId.GET_SNAPSHOT, _ba_SnapShot, "CommonProfileModule", "lblSnapShot") { AddToDigitalIn = false };
            _evtTrigger = new FunctionPropertyTrigger(FunctionId.DI_AS_TRIGGER, _ba_EvtTrigger, "CommonProfileModule", "lblDigitalinaseventtrigger") { Din1Enabled = false };
            // Ordinary event subscriptions rather than weak ones. The handlers below detach and
            // reattach them to change flags without re-entering themselves.
            _evtTrigger.PropertyChanged += _evtTrigger_PropertyChanged;
            _Key1Fct = new WendyMonitorKey1FunctionProperty("CommonProfileModule", "lblKey1");
            _Key1Fct.PropertyChanged += _KeyFct_PropertyChanged;
            _Key2Fct = new WendyMonitorKey2FunctionProperty("CommonProfileModule", "lblKey2");
            _Key2Fct.PropertyChanged += _KeyFct_PropertyChanged;

            ObservableCollection<WendyMonitorFunctionProperty> allFunctions = new ObservableCollection<WendyMonitorFunctionProperty>();
            allFunctions.Add(_ResetLatchCh1Fct);
            allFunctions.Add(_ResetLatchCh2Fct);
            allFunctions.Add(_ResetLatchAll);
            allFunctions.Add(_IdentifyFct);
            AddExternalBlockingFunctions(allFunctions);
            allFunctions.Add(_GwmFct);
            AddTripLimitFunctions(allFunctions);

            foreach (WendyMonitorFunctionProperty fct in allFunctions)
            {
                fct.Din1Enabled = false;
            }

            allFunctions.Add(_Key1Fct);
            allFunctions.Add(_Key2Fct);
            allFunctions.Add(_SnapShot);
            allFunctions.Add(_evtTrigger);

            // Provide reset functions to OPC Data
            ProfileFunctions.Ba_ResetLatchCh1Fct = _ba_ResetLatchCh1Fct;
            ProfileFunctions.Ba_ResetLatchCh2Fct = _ba_ResetLatchCh2Fct;
            ProfileFunctions.Ba_AuthentFct = _ba_AuthentFct;
            ProfileFunctions.Ba_GwmFct = _ba_GwmFct;

            return (allFunctions);
        }

        /// <summary>
        /// Keeps the trigger's off flag and pin flags mutually exclusive. Turning UseOff on clears
        /// all five pins, and turning any pin on clears UseOff. The handler is detached around
        /// these writes so that its own changes do not start nested calls. It ends by refreshing
        /// the KeyAktive text.
        /// </summary>
        protected void _evtTrigger_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            FunctionPropertyTrigger trigger = sender as FunctionPropertyTrigger;
            if (trigger != null)
            {
                if (e.PropertyName == "UseOff")
                {
                    if (trigger.UseOff)
                    {
                        _evtTrigger.PropertyChanged -= _evtTrigger_PropertyChanged;
                        trigger.UseDin1 = false;
                        trigger.UseDin2 = false;
                        trigger.UseDin3 = false;
                        trigger.UseDin4 = false;
                        trigger.UseDin5 = false;
                        _evtTrigger.PropertyChanged += _evtTrigger_PropertyChanged;
                    }
                    if (trigger.UseDin1 || trigger.UseDin2 || trigger.UseDin3 || trigger.UseDin4 || trigger.UseDin5)
                    {
                        if (trigger.UseOff)
                        {
                            _evtTrigger.PropertyChanged -= _evtTrigger_PropertyChanged;
                            trigger.UseOff = false;
                            _evtTrigger.PropertyChanged += _evtTrigger_PropertyChanged;
                        }
                    }
                }
                if (e.PropertyName.StartsWith("UseDin"))
                {
                    if (trigger.UseDin1 || trigger.UseDin2 || trigger.UseDin3 || trigger.UseDin4 || trigger.UseDin5)
                    {
                        if (trigger.UseOff)
                        {
                            _evtTrigger.PropertyChanged -= _evtTrigger_PropertyChanged;
                            trigger.UseOff = false;
                            _evtTrigger.PropertyChanged += _evtTrigger_PropertyChanged;
                        }
                    }
                }

                // Called for every trigger property change, not only the pin and off flags.
                UpdateKeyFunction(_Key1Fct.UseDin1, _Key2Fct.UseDin2);
            }
        }

        /// <summary>
        /// Enforces that a pin held by a key function belongs to no other function. The filter is
        /// lazy, so it is re-evaluated against AllAvailableFunctions on each loop.
        /// </summary>
        protected void _KeyFct_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            IEnumerable<WendyMonitorFunctionProperty> _funcs = AllAvailableFunctions.Where(x => !(x is WendyMonitorKey1FunctionProperty) && !(x is WendyMonitorKey2FunctionProperty));
            if (e.PropertyName == "UseDin1")
            {
                foreach (WendyMonitorFunctionProperty _func in _funcs)
                {
                    // Example: Key1 takes pin 1 while the reset-latch function uses only pin 1.
                    // The function loses pin 1 and becomes UseOff, and its pin-1 option is
                    // disabled for every non-key function.
                    if (_Key1Fct.UseDin1)
                    {
                        if (_func.UseDin1)
                        {
                            _func.UseDin1 = false;
                            _func.UseOff = !_func.UseDin1 && !_func.UseDin2 && !_func.UseDin3 && !_func.UseDin4 && !_func.UseDin5;
                        }
                        _func.Din1Enabled = false;
                    }
                    else
                    {
                        // Once the key releases the pin, the option is enabled again and the
                        // SetEnabledDin hook runs with enable true and pin number 1.
                        _func.Din1Enabled = true;
                        SetEnabledDin(_func, !_Key1Fct.UseDin1, 1);
                    }
                }
            }

            if (e.PropertyName == "UseDin2")
            {
                foreach (WendyMonitorFunctionProperty _func in _funcs)
                {
                    if (_Key2Fct.UseDin2)
                    {
                        if (_func.UseDin2)
                        {
                            _func.UseDin2 = false;
                            _func.UseOff = !_func.UseDin1 && !_func.UseDin2 && !_func.UseDin3 && !_func.UseDin4 && !_func.UseDin5;
                        }
                        _func.Din2Enabled = false;
                    }
                    else
                    {
                        _func.Din2Enabled = true;

                        // Same hook as for pin 1, here with pin number 2. The enable argument is
                        // true, since this branch runs only when Key2 does not hold pin 2.
                        SetEnabledDin(_func, !_Key2Fct.UseDin2, 2);
                    }
                }
            }

            // Runs after any key property change so that the displayed key state follows the key
            // flags.
            UpdateKeyFunction(_Key1Fct.UseDin1, _Key2Fct.UseDin2);
        }

        /// <summary>
        /// Empty virtual hook. In this class it is only called when a key releases pin 1 or 2,
        /// giving overrides a chance to narrow the re-enabled pin per function.
        /// </summary>
        protected virtual void SetEnabledDin(WendyMonitorFunctionProperty _func, bool enable = true, int Din = 0)
        {

        }

        /// <summary>
        /// Pin 1 takes precedence. If both flags are true, the text names input pin 1. The text is
        /// built from the localized "enabled" label followed by the pin label in parentheses.
        /// </summary>
        protected void UpdateKeyFunction(bool din1, bool din2)
        {
            if (din1)
            {
                KeyAktive = $"{i18nManager.GetResourceDictionary("CommonProfileModule")["lblEnabled"] as string} ({i18nManager.GetResourceDictionary("CommonProfileModule")["lblInputPin1"] as string})";
            }
            else if (din2)
            {
                KeyAktive = $"{i18nManager.GetResourceDictionary("CommonProfileModule")["lblEnabled"] as string} ({i18nManager.GetResourceDictionary("CommonProfileModule")["lblInputPin2"] as string})";
            }
            else
            {
                KeyAktive = i18nManager.GetResourceDictionary("CommonProfileModule")["lblDisabled"] as string;
            }
        }

        /// <summary>
        /// Holds the raw resource key, not localized text, until UpdateKeyFunction runs the first
        /// time.
        /// </summary>
        private string _keyAktive = "lblDisabled";
        [DisplayName("lblFctKey")]
        [Important(true)]
        [Group("DigitalInput")]
        [Order(10)]
        public string KeyAktive
        {
            get { return _keyAktive; }
            set
            {
                _keyAktive = value;
                // Raises the change notification on every set, even when the value is unchanged.
                RaisePropertyChanged("KeyAktive");
            }
        }

        /// <summary>
        /// Maps a function's pin flags to the input signal address (2, pin, 1). The lowest selected
        /// pin wins: with UseDin2 and UseDin4 both set, the result is (2, 2, 1). A null function,
        /// or one with no pin, gets (0, 0, 0).
        /// </summary>
        protected override BlockAddress GetInputAddrForFct(WendyMonitorFunctionProperty fct)
        {
            if (fct != null)
            {
                if (fct.UseDin1)
                {
                    return new BlockAddress(2, 1, 1);
                }
                else if (fct.UseDin2)
                {
                    return new BlockAddress(2, 2, 1);
                }
                else if (fct.UseDin3)
                {
                    return new BlockAddress(2, 3, 1);
                }
                else if (fct.UseDin4)
                {
                    return new BlockAddress(2, 4, 1);
                }
                else if (fct.UseDin5)
                {
                    return new BlockAddress(2, 5, 1);
                }
            }

            return new BlockAddress(0, 0, 0);
        }

        /// <summary>
        /// Inverse of GetInputAddrForFct. All six flags are cleared first, so exactly one ends up
        /// true. Component 2 with index 1 to 5 selects that pin. Any other component, or an index
        /// outside 1 to 5 such as 6, sets UseOff.
        /// </summary>
        protected override void SetInputAddrForFct(WendyMonitorFunctionProperty fct, BlockAddress addr)
        {
            WendyMonitorFunctionProperty _fct = fct as WendyMonitorFunctionProperty;
            if (_fct != null)
            {
                _fct.UseDin1 = false;
                _fct.UseDin2 = false;
                _fct.UseDin3 = false;
                _fct.UseDin4 = false;
                _fct.UseDin5 = false;
                _fct.UseOff = false;

                if (addr.Component == 2)
                {
                    switch (addr.Index)
                    {
                        case 1:
                            _fct.UseDin1 = true;
                            break;
                        case 2:
                            _fct.UseDin2 = true;
                            break;
                        case 3:
                            _fct.UseDin3 = true;
                            break;
                        case 4:
                            _fct.UseDin4 = true;
                            break;
                        case 5:
                            _fct.UseDin5 = true;
                            break;
                        default:
                            _fct.UseOff = true;
                            break;
                    }
                }
                else
                {
                    _fct.UseOff = true;
                }
            }
        }

        /// <summary>
        /// Pins 1 and 2 are written as TACH when the matching key function holds them, and as INPUT
        /// otherwise. All five pins get polarity true and the fixed debounce time, which is exactly
        /// what ReadDigitalInputsFromContainer later checks.
        /// </summary>
        protected override void WriteDigitalInputsToContainer(AtgContainer configContainer)
        {
            var din1 = configContainer.GetBlock<DigitalIn>(new BlockAddress(2, 1, 0));
            din1.Pintype = _Key1Fct.UseDin1 ? PinType.TACH : PinType.INPUT;
            din1.Polarity = true;
            din1.Debouncetimems = DebounceTimeMs;
            var din2 = configContainer.GetBlock<DigitalIn>(new BlockAddress(2, 2, 0));
            din2.Pintype = _Key2Fct.UseDin2 ? PinType.TACH : PinType.INPUT;
            din2.Polarity = true;
            din2.Debouncetimems = DebounceTimeMs;
            //
            // Pins 3 to 5 are for possible future "user pin"-type functions.
            // Do not set them here, as doing so would deactivate the function.
            // Only set their polarity and debounce count.
            //
            for (byte din3to5 = 3; din3to5 <= 5; ++din3to5)
            {
                // The DigitalIn pin blocks use third address part 0, whereas GetInputAddrForFct
                // hands out the same pin with third part 1.
                var din3to5Block = configContainer.GetBlock<DigitalIn>(new BlockAddress(2, (byte)din3to5, 0));
                din3to5Block.Pintype = PinType.INPUT;  // Default
                din3to5Block.Polarity = true;
                din3to5Block.Debouncetimems = DebounceTimeMs;
            }
        }

        /// <summary>
        /// Derives the two key flags from the stored pin types. Unless
        /// ProfileHelper.checkInactive() returns true, it then rejects any value that
        /// WriteDigitalInputsToContainer would not have written. Example: pin 2 stored with a
        /// debounce of 10 throws ProfileConstandException with "DigitalIn.Debouncetimems".
        /// </summary>
        protected override void ReadDigitalInputsFromContainer(AtgContainer configContainer)
        {
            var din1 = configContainer.GetBlock<DigitalIn>(new BlockAddress(2, 1, 0));
            // Assigning the key flags raises their PropertyChanged handlers, so reading can
            // withdraw pins 1 or 2 from other functions before their own flags are read.
            _Key1Fct.UseDin1 = (din1.Pintype == PinType.TACH);
            var din2 = configContainer.GetBlock<DigitalIn>(new BlockAddress(2, 2, 0));
            _Key2Fct.UseDin2 = (din2.Pintype == PinType.TACH);
            //
            // Pins 3 to 5 are intended for future "user pin" functions and are typically not set by the config.
            // So no verification of these pins will be made (accept whatever the user has selected).
            //
            if (!ProfileHelper.checkInactive())
            {
                if (!din1.Polarity)
                {
                    throw new ProfileConstandException(nameof(DigitalIn) + "." + nameof(din1.Polarity));
                }
                if (din1.Debouncetimems != DebounceTimeMs)
                {
                    throw new ProfileConstandException(nameof(DigitalIn) + "." + nameof(din1.Debouncetimems));
                }
                if (!din2.Polarity)
                {
                    throw new ProfileConstandException(nameof(DigitalIn) + "." + nameof(din2.Polarity));
                }
                if (din2.Debouncetimems != DebounceTimeMs)
                {
                    throw new ProfileConstandException(nameof(DigitalIn) + "." + nameof(din2.Debouncetimems));
                }
                // Pins 3 to 5 must also carry pin type INPUT, positive polarity and the fixed
                // debounce time; the first mismatch throws and stops the read.
                for (byte din3to5 = 3; din3to5 <= 5; ++din3to5)
                {
                    var din3to5Block = configContainer.GetBlock<DigitalIn>(new BlockAddress(2, (byte)din3to5, 0));
                    if (din3to5Block.Pintype != PinType.INPUT)
                    {
                        throw new ProfileConstandException(nameof(DigitalIn) + "." + nameof(din3to5Block.Pintype));
                    }
                    if (!din3to5Block.Polarity)
                    {
                        throw new ProfileConstandException(nameof(DigitalIn) + "." + nameof(din3to5Block.Polarity));
                    }
                    if (din3to5Block.Debouncetimems != DebounceTimeMs)
                    {
                        throw new ProfileConstandException(nameof(DigitalIn) + "." + nameof(din3to5Block.Debouncetimems));
                    }
                }
            }
        }

        protected override FrameworkElement CreateView()
        {
            return new WendyMonitorDigitalInputView() { DataContext = this };
        }

        /// <summary>
        /// Key functions take UseOff from the key flag that ReadDigitalInputsFromContainer sets, so
        /// their result depends on that flag already being read. The trigger is read from the
        /// capture event block. All other functions fall through to the base implementation.
        /// </summary>
        protected override void ReadFunctionFromContainer(WendyMonitorFunctionProperty fct, AtgContainer configContainer)
        {
            if (fct is WendyMonitorKey1FunctionProperty)
            {
                fct.UseOff = !fct.UseDin1;
                return;
            }

            if (fct is WendyMonitorKey2FunctionProperty)
            {
                fct.UseOff = !fct.UseDin2;
                return;
            }

            // The trigger's function block is only validated here. Its pins come from the
            // DataCaptureEvt block at (97, 1), through one constant per pin from 2817 to 2821.
            FunctionPropertyTrigger trigger = fct as FunctionPropertyTrigger;
            if (trigger != null)
            {
                var fctBlock = configContainer.GetBlock<Function>(trigger.BlockAddress);
                if (!ProfileHelper.checkInactive())
                {
                    // A stored function id is accepted when it is either the trigger's own id or
                    // OFF. A stored command id is accepted when it is that id as an int, or 0.
                    if (fctBlock.Funcid != trigger.FunctionId && fctBlock.Funcid != FunctionId.OFF)
                    {
                        throw new ProfileConstandException(nameof(Function) + "." + nameof(fctBlock.Funcid));
                    }
                    if (fctBlock.Commandid != (int)trigger.FunctionId && fctBlock.Commandid != 0)
                    {
                        throw new ProfileConstandException(nameof(Function) + "." + nameof(fctBlock.Commandid));
                    }
                }
                var evt = configContainer.GetBlock<DataCaptureEvt>(97, 1);
                trigger.UseDin1 = CheckBlockAddress(evt, 2817u);
                trigger.UseDin2 = CheckBlockAddress(evt, 2818u);
                trigger.UseDin3 = CheckBlockAddress(evt, 2819u);
                trigger.UseDin4 = CheckBlockAddress(evt, 2820u);
                trigger.UseDin5 = CheckBlockAddress(evt, 2821u);
                // UseOff is true exactly when CheckBlockAddress found none of the five pins.
                trigger.UseOff = !(trigger.UseDin1 || trigger.UseDin2 || trigger.UseDin3 || trigger.UseDin4 || trigger.UseDin5);

                return;
            }

            // Default
            base.ReadFunctionFromContainer(fct, configContainer);
        }

        /// <summary>
        /// Key functions never reach the base writer. They only request the TachIn block at (16, 1)
        /// or (16, 2) when they hold their pin. A trigger with UseOff writes nothing at all, not
        /// even through the base writer.
        /// </summary>
        protected override void WriteFunctionToContainer(WendyMonitorFunctionProperty fct, AtgContainer configContainer)
        {
            if (fct is WendyMonitorKey1FunctionProperty)
            {
                if (fct.UseDin1)
                {
                    configContainer.GetBlock<TachIn>(16, 1);
                }
                return;
            }

            if (fct is WendyMonitorKey2FunctionProperty)
            {
                if (fct.UseDin2)
                {
                    configContainer.GetBlock<TachIn>(16, 2);
                }
                return;
            }

            if (fct is FunctionPropertyTrigger)
            {
                if (!fct.UseOff)
                {
                    // The status metadata is read once, extended for each selected pin, and stored
                    // once by SetStatusMetaData before the base writer runs. Pin n uses constant
                    // 2816 + n both for its metadata event id and for its Datasource slot in the
                    // capture event block.
                    var bson = ProfileHelper.GetStatusMetaData(configContainer);
                    var evt = configContainer.GetBlock<DataCaptureEvt>(97, 1);
                    if (fct.UseDin1)
                    {
                        HardwareState.AddEventTriggerToDigitalIn(bson, "Data", 1, EventIdHelper.GetIDEventID(2817u));
                        // The slot receives the same (2, pin, 1) address that GetInputAddrForFct
                        // gives for this pin.
                        evt.Datasource[EventIdHelper.GetIDEventIndex(2817u)] = new BlockAddress(2, 1, 1);
                    }
                    if (fct.UseDin2)
                    {
                        HardwareState.AddEventTriggerToDigitalIn(bson, "Data", 2, EventIdHelper.GetIDEventID(2818u));
                        evt.Datasource[EventIdHelper.GetIDEventIndex(2818u)] = new BlockAddress(2, 2, 1);
                    }
                    if (fct.UseDin3)
                    {
                        HardwareState.AddEventTriggerToDigitalIn(bson, "Data", 3, EventIdHelper.GetIDEventID(2819u));
                        evt.Datasource[EventIdHelper.GetIDEventIndex(2819u)] = new BlockAddress(2, 3, 1);
                    }
                    if (fct.UseDin4)
                    {
                        HardwareState.AddEventTriggerToDigitalIn(bson, "Data", 4, EventIdHelper.GetIDEventID(2820u));
                        evt.Datasource[EventIdHelper.GetIDEventIndex(2820u)] = new BlockAddress(2, 4, 1);
                    }
                    if (fct.UseDin5)
                    {
                        HardwareState.AddEventTriggerToDigitalIn(bson, "Data", 5, EventIdHelper.GetIDEventID(2821u));
                        evt.Datasource[EventIdHelper.GetIDEventIndex(2821u)] = new BlockAddress(2, 5, 1);
                    }
                    ProfileHelper.SetStatusMetaData(configContainer, bson);
                    base.WriteFunctionToContainer(fct, configContainer);
                }
                return;
            }

            // Default for all other functions
            base.WriteFunctionToContainer(fct, configContainer);
        }

        /// <summary>
        /// Writes the event id under a dotted path built from the given prefix. For example, prefix
        /// "Data" and pin 3 give "Data.IO.DigitalIn3.EVT".
        /// </summary>
        private void AddEventTriggerToDigitalIn(BsonDocument bson, string path, byte digitalIn, byte EventId)
        {
            path += "." + "IO" + ".";
            bson.SetElement(path + "DigitalIn" + digitalIn.ToString() + ".EVT", EventId);
        }

        public string Name
        {
            get { return (i18nManager.GetResourceDictionary("CommonProfileModule")["lblDigitalInputs"] as string); }
        }

        /// <summary>
        /// Summarises pin 1. When exactly one function uses the pin, its display name is shown.
        /// Otherwise the count is formatted into the localized pattern, including zero, so three
        /// functions give the pattern filled with 3. Key functions count too, because they are part
        /// of AllAvailableFunctions.
        /// </summary>
        public override string Line1
        {
            get
            {
                var functionCount = AllAvailableFunctions.Count(f => f.UseDin1);
                if (functionCount == 1)
                {
                    return (AllAvailableFunctions.First(f => f.UseDin1).DisplayName);
                }
                return (string.Format(i18nManager.GetResourceDictionary("CommonProfileModule")["lblDigitalInFct"] as string, functionCount));
            }
        }

        public override string LblLine1
        {
            get
            {
                return (string.Format(i18nManager.GetResourceDictionary("CommonProfileModule")["lblInputPin"] as string, 1));
            }
        }

        /// <summary>
        /// Same rule as Line1, applied to pin 2.
        /// </summary>
        public override string Line2
        {
            get
            {
                var functionCount = AllAvailableFunctions.Count(f => f.UseDin2);
                if (functionCount == 1)
                {
                    return (AllAvailableFunctions.First(f => f.UseDin2).DisplayName);
                }
                return (string.Format(i18nManager.GetResourceDictionary("CommonProfileModule")["lblDigitalInFct"] as string, functionCount));
            }
        }

        public override string LblLine2
        {
            get
            {
                return (string.Format(i18nManager.GetResourceDictionary("CommonProfileModule")["lblInputPin"] as string, 2));
            }
        }


        /// <summary>
        /// Adds one report row per function that is marked AddToDigitalIn, is not UseOff and does
        /// not have function id OFF. PropsOrder counts up from 400 (400, 401, …) in collection
        /// order. GroupOrder is the first config group's UiOrder, or 400 when there are no groups.
        /// </summary>
        protected override List<ReportItem> GetReportItems(int hierarchie)
        {
            List<ReportItem> retVal = new List<ReportItem>();

            int uiOrderCounter = 400;
            var funcs = AllAvailableFunctions.Where(f => f.AddToDigitalIn && !f.UseOff && f.FunctionId != FunctionId.OFF);
            foreach (var item in funcs)
            {
                retVal.Add(new ReportItem()
                {
                    Group = ConfigGroups.FirstOrDefault()?.DisplayName,
                    Description = item.DisplayName,
                    StringValue = GetInputPins(item),
                    GroupKey = "lblDigitalIn",
                    GroupOrder = (this.ConfigGroups.FirstOrDefault() == null) ? 400 : this.ConfigGroups.FirstOrDefault().UiOrder,
                    PropsOrder = uiOrderCounter++,
                });
            }

            return retVal;
        }

        /// <summary>
        /// Formats each selected pin with the localized pin pattern and joins them with ", ". For
        /// example, pins 1 and 3 give pattern(1) + ", " + pattern(3). A function with no pin yields
        /// an empty string.
        /// </summary>
        private string GetInputPins(WendyMonitorFunctionProperty item)
        {
            var fmt = i18nManager.GetResourceDictionary("CommonProfileModule")["lblInputPin"] as string;

            List<string> retVal = new List<string>();
            if (item.UseDin1) retVal.Add(string.Format(fmt, 1));
            if (item.UseDin2) retVal.Add(string.Format(fmt, 2));
            if (item.UseDin3) retVal.Add(string.Format(fmt, 3));
            if (item.UseDin4) retVal.Add(string.Format(fmt, 4));
            if (item.UseDin5) retVal.Add(string.Format(fmt, 5));

            return string.Join(", ", retVal);
        }

        /// <summary>
        /// Removes the GWM function only from the collection, so Line1, Line2, the reports and the
        /// key handler stop seeing it. The field and the GwmFct and Gwm properties still return the
        /// same object.
        /// </summary>
        public override void HideLimitLevelMultiplier()
        {
            AllAvailableFunctions.Remove(_GwmFct);
        }
    }
}
