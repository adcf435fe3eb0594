namespace DixonProfileModule.ProfileDixon
{
    using DravaRia.AtgCommunication;
    using PelraVia.GeneratedCode;
    using CommonAdministrativeInterface.Reporting;
    using CommonDAVFramework.Attributes;
    using CommonDeviceInterface.Profile;
    using CommonServiceLocator;
    using CommonUIInterfaces.I18n;
    using global::DixonProfileModule.Interfaces;
    using global::CommonProfileModule.Profile.OPCData;
    using log4net;
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.Linq;
    using System.Reflection;
    using System.Windows;
    using WendyBaseInterface.WendyProfile;
    using WendyProfileModule;
    using WendyProfileModule.Common;

    [I18NAttribute("DixonProfileModule")]
    public abstract class AbstractDigitalInViewModel : AbstractDigitalInProcessingPart<DixonMonitorFunctionProperty>
    {
        #region Private & protected Fields

        public static BlockAddress _ba_FunctionOff = new BlockAddress(0, 0, 0);

        private static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        private const short DebounceTimeMs = 20;

        protected Ii18nManager i18nManager = ServiceLocator.Current.GetInstance<Ii18nManager>();

        private string _keyAktive = "lblDisabled";

        public static BlockAddress _ba_ResetLatchCh1Fct =   new BlockAddress(14, 01, 1);
        public static BlockAddress _ba_ResetLatchCh2Fct =   new BlockAddress(14, 02, 1);
        public static BlockAddress _ba_ResetLatchAll =    new BlockAddress(14, 03, 1);
        public static BlockAddress _ba_AuthentFct =    new BlockAddress(14, 04, 1);
        public static BlockAddress _ba_ExternBlockingFct =   new BlockAddress(14, 05, 1);
        public static BlockAddress _ba_GwmFct =    new BlockAddress(14, 06, 1);
        public static BlockAddress _ba_SnapShot =   new BlockAddress(14, 07, 1);
        public static BlockAddress _ba_EvtTrigger =   new BlockAddress(14, 08, 1);
        public static BlockAddress _ba_ExternBlockingCh1Fct =   new BlockAddress(14, 09, 1);
        public static BlockAddress _ba_ExternBlockingCh2Fct =   new BlockAddress(14, 10, 1);
        public static BlockAddress _ba_OperationModeFct =   new BlockAddress(14, 11, 1);

        protected DixonMonitorFunctionProperty _ResetLatchCh1Fct;
        protected DixonMonitorFunctionProperty _ResetLatchCh2Fct;
        protected DixonMonitorFunctionProperty _ResetLatchAll;
        protected DixonMonitorFunctionProperty _IdentifyFct;
        protected DixonMonitorFunctionProperty _ExternBlockingFct;
        protected DixonMonitorFunctionProperty _ExternBlockingFctCh1;
        protected DixonMonitorFunctionProperty _ExternBlockingFctCh2;
        protected DixonMonitorFunctionProperty _GwmFct;
        protected MonitorKey1FunctionProperty _Key1Fct;
        protected MonitorKey2FunctionProperty _Key2Fct;
        protected DixonMonitorFunctionProperty _SnapShot;
        protected FunctionPropertyTrigger _evtTrigger;
        #endregion Private & protected Fields

        #region Public Properties

        public DixonMonitorFunctionProperty ResetLatchCh1Fct => _ResetLatchCh1Fct;
        public DixonMonitorFunctionProperty ResetLatchCh2Fct => _ResetLatchCh2Fct;
        public DixonMonitorFunctionProperty IdentifyFct => _IdentifyFct;
        public DixonMonitorFunctionProperty ExternBlockingFct => _ExternBlockingFct;
        public DixonMonitorFunctionProperty ExternBlockingFctCh1 => _ExternBlockingFctCh1;
        public DixonMonitorFunctionProperty ExternBlockingFctCh2 => _ExternBlockingFctCh2;
        public DixonMonitorFunctionProperty GwmFct => _GwmFct;
        public DixonMonitorFunctionProperty Identify => _IdentifyFct;
        public DixonMonitorFunctionProperty ExternBlocking => _ExternBlockingFct;
        public DixonMonitorFunctionProperty ResetLatchCh1 => _ResetLatchCh1Fct;
        public DixonMonitorFunctionProperty ResetLatchCh2 => _ResetLatchCh2Fct;
        public DixonMonitorFunctionProperty Gwm => _GwmFct;
        public MonitorKey1FunctionProperty Key1Fct => _Key1Fct;
        public MonitorKey2FunctionProperty Key2Fct => _Key2Fct;
        public DixonMonitorFunctionProperty SnapShot => _SnapShot;
        public FunctionPropertyTrigger EventTrigger => _evtTrigger;
        #endregion Public Properties

        #region Constructors

        #endregion Constructors

        #region Methods

        protected virtual void AddExternalBlockingFunctions(ObservableCollection<DixonMonitorFunctionProperty> allFunctions)
        {
            // The numeric argument appears to set the display order, as it does for the other
            // functions; 20 puts bypass between identify (10) and the limit multiplier (40).
            _ExternBlockingFct = new DixonMonitorFunctionProperty(FunctionId.BYPASS, _ba_ExternBlockingFct, "DixonProfileModule", "lblBypass",
                20u, true);
            // A weak event handler is used, so the function property does not keep this view model
            // alive. Any UseDin change on bypass raises the external blocking notification.
            PropertyChangedEventManager.AddHandler(_ExternBlockingFct, _bypass_PropertyChanged, string.Empty);
            allFunctions.Add(_ExternBlockingFct);
            // Publishes the address so that other profile code can locate the bypass function
            // block.
            ProfileFunctions.Ba_ExternBlockingFct = _ba_ExternBlockingFct;
        }

        protected void _bypass_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName.StartsWith("UseDin"))
                RaiseOnExternalBlockingChanged();
        }

        /// <summary>
        /// Base profiles have no trip limit functions; derived classes add them at this point so
        /// that they fall inside the pin 1 lock below.
        /// </summary>
        protected virtual void AddTripLimitFunctions(ObservableCollection<DixonMonitorFunctionProperty> allFunctions)
        {
            return;
        }

        /// <summary>
        /// Creates every function that the input screen offers. The order of the steps matters:
        /// only functions added before the loop lose pin 1, while keys, snapshot and event trigger
        /// are added after it.
        /// </summary>
        protected override ObservableCollection<DixonMonitorFunctionProperty> CreateAllAvailableFunctions()
        {
            _ResetLatchCh1Fct = new DixonMonitorFunctionProperty(FunctionId.RESET_LATCH_OUT1, _ba_ResetLatchCh1Fct, "DixonProfileModule", "lblResetLatchCh1",
                51u, true);
            _ResetLatchCh2Fct = new DixonMonitorFunctionProperty(FunctionId.RESET_LATCH_OUT2, _ba_ResetLatchCh2Fct, "DixonProfileModule", "lblResetLatchCh2",
                52u, true);
            // Reset-all and snapshot are created without the numeric argument and with
            // AddToDigitalIn false, so they never appear in the report lines.
            _ResetLatchAll = new DixonMonitorFunctionProperty(FunctionId.DEPRECATED_RESET_LATCH_ALL, _ba_ResetLatchAll, "DixonProfileModule", "lblResetlatchall")
            {
                AddToDigitalIn = false
            };
            _IdentifyFct = new DixonMonitorFunctionProperty(FunctionId.AUTHEND, _ba_AuthentFct, "DixonProfileModule", "lblIdentify",
                10u, true);

            _GwmFct = new DixonMonitorFunctionProperty(FunctionId.GWM, _ba_GwmFct, "DixonProfileModule", "lblLimitLevelMultiplier",
                40u, true);
            _SnapShot = new DixonMonitorFunctionProperty(FunctionId.GET_SNAPSHOT, _ba_SnapShot, "DixonProfileModule", "lblSnapShot")
            {
                AddToDigitalIn = false
            };
            _evtTrigger = new FunctionPropertyTrigger(FunctionId.DI_AS_TRIGGER, _ba_EvtTrigger, "DixonProfileModule", "lblDigitalinaseventtrigger", 100u, true);
            // The event trigger cannot use pin 1 and starts with Off locked; Off is unlocked only
            // after a pin is chosen.
            _evtTrigger.Din1Enabled = false;
            _evtTrigger.OffEnabled = false;
            _evtTrigger.PropertyChanged += EvtTrigger_PropertyChanged;

            _Key1Fct = new MonitorKey1FunctionProperty("DixonProfileModule", "lblKey1", 90u);
            _Key1Fct.PropertyChanged += _KeyFct_PropertyChanged;
            _Key2Fct = new MonitorKey2FunctionProperty("DixonProfileModule", "lblKey2", 91u);
            _Key2Fct.PropertyChanged += _KeyFct_PropertyChanged;

            ObservableCollection<DixonMonitorFunctionProperty> allFunctions =
                new ObservableCollection<DixonMonitorFunctionProperty>();
            allFunctions.Add(_ResetLatchCh1Fct);
            allFunctions.Add(_ResetLatchCh2Fct);
            allFunctions.Add(_ResetLatchAll);
            allFunctions.Add(_IdentifyFct);
            AddExternalBlockingFunctions(allFunctions);
            allFunctions.Add(_GwmFct);
            AddTripLimitFunctions(allFunctions);

            // Pin 1 is disabled here for the latching, identify, bypass, limit multiplier and trip
            // limit functions only.
            foreach (DixonMonitorFunctionProperty diFunc in allFunctions)
                diFunc.Din1Enabled = false;

            allFunctions.Add(_Key1Fct);
            allFunctions.Add(_Key2Fct);
            allFunctions.Add(_SnapShot);
            allFunctions.Add(_evtTrigger);

            // These addresses are published for use outside this class. Bypass publishes its own
            // address in AddExternalBlockingFunctions.
            ProfileFunctions.Ba_ResetLatchCh1Fct = _ba_ResetLatchCh1Fct;
            ProfileFunctions.Ba_ResetLatchCh2Fct = _ba_ResetLatchCh2Fct;
            ProfileFunctions.Ba_AuthentFct = _ba_AuthentFct;
            ProfileFunctions.Ba_GwmFct = _ba_GwmFct;

            return allFunctions;
        }

        protected void EvtTrigger_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            FunctionPropertyTrigger fctTrig = sender as FunctionPropertyTrigger;
            if (fctTrig != null)
            {
                if (e.PropertyName == "UseOff")
                {
                    if (fctTrig.UseOff == true)
                    {
                        // Unhooks the handler before forcing the pins off so the nested UseDin
                        // changes do not re-enter this method and undo the Off state half way
                        // through.
                        _evtTrigger.PropertyChanged -= EvtTrigger_PropertyChanged;
                        // Wird die Funktion auf OFF gesetzt, müssen alle trigger (DIN, DIN2,DIN3 und DIN4) auf false gesetzt werden.
                        fctTrig.UseDin1 = false;
                        fctTrig.UseDin2 = false;
                        fctTrig.UseDin3 = false;
                        fctTrig.UseDin4 = false;
                        fctTrig.UseDin5 = false;
                        fctTrig.OffEnabled = false;
                        _evtTrigger.PropertyChanged += EvtTrigger_PropertyChanged;
                    }

                    // Wenn einer der Trigger (DIN, DIN2,DIN3,DIN4 oder DIN5) auf true gesetzt wird, muss die OFF funktion auf false gesetzt werden. 
                    if ((fctTrig.UseDin1 || fctTrig.UseDin2 || fctTrig.UseDin3 || fctTrig.UseDin4 || fctTrig.UseDin5) && fctTrig.UseOff == true)
                    {
                        _evtTrigger.PropertyChanged -= EvtTrigger_PropertyChanged;
                        fctTrig.UseOff = false;
                        _evtTrigger.PropertyChanged += EvtTrigger_PropertyChanged;
                    }
                }

                else if (e.PropertyName.StartsWith("UseDin"))
                {
                    // Wenn einer der Din mindestens auf True gesetzt ist, muss die OFF funktion auf False gesetzt werden. 
                    if ((fctTrig.UseDin1 || fctTrig.UseDin2 || fctTrig.UseDin3 || fctTrig.UseDin4 || fctTrig.UseDin5) == true)
                    {
                        // Detached while Off and OffEnabled are adjusted, because changing UseOff
                        // would otherwise raise "UseOff" and run the branch above inside this one.
                        _evtTrigger.PropertyChanged -= EvtTrigger_PropertyChanged;

                        if (fctTrig.UseOff == true)
                        {
                            fctTrig.UseOff = false;
                        }

                        // Once at least one pin is chosen the user may switch to Off again, which
                        // clears all pins through the "UseOff" branch.
                        fctTrig.OffEnabled = true;
                        _evtTrigger.PropertyChanged += EvtTrigger_PropertyChanged;
                    }

                    // Wenn alle Din-Parameters false sind, muss OFF wieder auf True gesetzt werden

                    else if (fctTrig.UseOff == false)
                    {
                        _evtTrigger.PropertyChanged -= EvtTrigger_PropertyChanged;
                        fctTrig.UseOff = true;
                        fctTrig.OffEnabled = false;
                        _evtTrigger.PropertyChanged += EvtTrigger_PropertyChanged;
                    }

                }
                // Runs for every property change on the trigger, including the ones raised while
                // the handler is still attached, so the key display text is refreshed each time.
                UpdateKeyFunction(_Key1Fct.UseDin1, _Key2Fct.UseDin2);
            }
        }

        protected void _KeyFct_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Both key functions are excluded because they own pins 1 and 2 and must not block
            // themselves. Where is lazy, so the collection is read again in each loop below.
            IEnumerable<DixonMonitorFunctionProperty> diFctListEnabledOnly = AllAvailableFunctions.Where(x => !(x is MonitorKey1FunctionProperty) && !(x is MonitorKey2FunctionProperty));

            if (e.PropertyName == "UseDin1")
            {
                foreach (DixonMonitorFunctionProperty diFctItem in diFctListEnabledOnly)
                {
                    // While key 1 holds pin 1, every other function loses pin 1 and cannot select
                    // it. A function left with no pin falls back to Off.
                    if (_Key1Fct.UseDin1)
                    {
                        if (diFctItem.UseDin1)
                        {
                            diFctItem.UseDin1 = false;
                            // Recomputed after the pin is cleared, so the function shows Off only
                            // when no other pin is still selected.
                            diFctItem.UseOff = !diFctItem.UseDin1 && !diFctItem.UseDin2 && !diFctItem.UseDin3 && !diFctItem.UseDin4 && !diFctItem.UseDin5;
                        }
                        // Set for every function, even those that were not using pin 1, so nothing
                        // can choose pin 1 while the key owns it.
                        diFctItem.Din1Enabled = false; ;
                    }
                    else
                    {
                        // Re-enables pin 1 first, then lets the derived class narrow it again
                        // through SetEnabledDin; the base implementation does nothing, so here pin
                        // 1 stays enabled.
                        diFctItem.Din1Enabled = true;
                        SetEnabledDin(diFctItem, !_Key1Fct.UseDin1, 1);
                    }
                }
            }

            if (e.PropertyName == "UseDin2")
            {
                foreach (DixonMonitorFunctionProperty diFctItem in diFctListEnabledOnly)
                {
                    // Same rule as for key 1, applied to pin 2 and key 2.
                    if (_Key2Fct.UseDin2)
                    {
                        if (diFctItem.UseDin2)
                        {
                            diFctItem.UseDin2 = false;
                            diFctItem.UseOff = !diFctItem.UseDin1 && !diFctItem.UseDin2 && !diFctItem.UseDin3 && !diFctItem.UseDin4 && !diFctItem.UseDin5;
                        }
                        diFctItem.Din2Enabled = false; ;
                    }
                    else
                    {
                        diFctItem.Din2Enabled = true;
                        SetEnabledDin(diFctItem, !_Key2Fct.UseDin2, 2);
                    }
                }
            }

            // Key 1 on pin 1 takes precedence in the displayed text when both keys are active.
            UpdateKeyFunction(_Key1Fct.UseDin1, _Key2Fct.UseDin2);
        }

        /// <summary>
        /// Hook for derived classes to restrict which pins a function may use. The base version
        /// leaves the enabled flags unchanged.
        /// </summary>
        protected virtual void SetEnabledDin(DixonMonitorFunctionProperty _func, bool enable = true, int Din = 0)
        {
            return;
        }

        /// <summary>
        /// Builds the localized key status text, for example "Enabled (Input 1)". The result
        /// depends only on the two flags passed in, with din1 checked first.
        /// </summary>
        protected void UpdateKeyFunction(bool din1, bool din2)
        {
            if (din1)
                KeyAktive = $"{i18nManager.GetResourceDictionary("DixonProfileModule")["lblEnabled"] as string} ({i18nManager.GetResourceDictionary("DixonProfileModule")["lblInputPin1"] as string})";
            else if (din2)
                KeyAktive = $"{i18nManager.GetResourceDictionary("DixonProfileModule")["lblEnabled"] as string} ({i18nManager.GetResourceDictionary("DixonProfileModule")["lblInputPin2"] as string})";
            else
                KeyAktive = i18nManager.GetResourceDictionary("DixonProfileModule")["lblDisabled"] as string;

        }
        #endregion Methods

        #region Properties

        [CommonDAVFramework.Attributes.Important(true)]
        [DisplayName("lblFctKey")]
        [Group("DigitalInput")]
        [Order(10)]
        public string KeyAktive
        {
            get => _keyAktive;
            set => SetProperty(ref _keyAktive, value);
        }
        #endregion Properties

        #region Methods
        /// <summary>
        /// Points the simulation block of a function at its source. Exactly one source is used, in
        /// priority order pin 1 to pin 5, then Modbus, then Inactive. Returns the simulation item's
        /// own block address, or an Inactive address (0, 0) when fct is null or on an error.
        /// </summary>
        protected override BlockAddress GetInputAddrForFct(DixonMonitorFunctionProperty fct)
        {
            if (fct != null)
            {
                if (Log.IsDebugEnabled)
                    Log.DebugFormat("GetInputAddrForFct - Function: {0}", fct.DisplayName);

                try
                {
                    if (fct.UseDin1)
                    {
                        fct.SimItem.MySimulatioBlock.Datasource = new BlockAddress((byte)BlockAddress.COMPONENT_DIGITAL_INPUT, (byte)1, 1);
                        fct.SimItem.InputChannelType = SimChannelType.Di_Ch_1;
                        fct.SimItem.InputChannelNames = new List<string>() { $"DI 1" };
                        fct.SimItem.Evaluation = fct.DisplayNameId;
                    }
                    else if (fct.UseDin2)
                    {
                        fct.SimItem.MySimulatioBlock.Datasource = new BlockAddress((byte)BlockAddress.COMPONENT_DIGITAL_INPUT, (byte)2, 1);
                        fct.SimItem.InputChannelType = SimChannelType.Di_Ch_2;
                        fct.SimItem.InputChannelNames = new List<string>() { $"DI 2" };
                        fct.SimItem.Evaluation = fct.DisplayNameId;
                    }
                    else if (fct.UseDin3)
                    {
                        fct.SimItem.MySimulatioBlock.Datasource = new BlockAddress((byte)BlockAddress.COMPONENT_DIGITAL_INPUT, (byte)3, 1);
                        fct.SimItem.InputChannelType = SimChannelType.Di_Ch_3;
                        fct.SimItem.InputChannelNames = new List<string>() { $"DI 3" };
                        fct.SimItem.Evaluation = fct.DisplayNameId;
                    }
                    else if (fct.UseDin4)
                    {
                        fct.SimItem.MySimulatioBlock.Datasource = new BlockAddress((byte)BlockAddress.COMPONENT_DIGITAL_INPUT, (byte)4, 1);
                        fct.SimItem.InputChannelType = SimChannelType.Di_Ch_4;
                        fct.SimItem.InputChannelNames = new List<string>() { $"DI 4" };
                        fct.SimItem.Evaluation = fct.DisplayNameId;
                    }
                    else if (fct.UseDin5)
                    {
                        fct.SimItem.MySimulatioBlock.Datasource = new BlockAddress((byte)BlockAddress.COMPONENT_DIGITAL_INPUT, (byte)5, 1);
                        fct.SimItem.InputChannelType = SimChannelType.Di_Ch_5;
                        fct.SimItem.InputChannelNames = new List<string>() { $"DI 5" };
                        fct.SimItem.Evaluation = fct.DisplayNameId;
                    }
                    else if (fct.UseModbus)
                    {
                        // For Modbus the channel number of the simulation item is used as the
                        // block index, rather than a pin number.
                        fct.SimItem.MySimulatioBlock.Datasource = new BlockAddress((byte)BlockAddress.COMPONENT_SOFTWARE_INPUT, (byte)fct.SimItem.Channel, 1);
                        fct.SimItem.InputChannelType = SimChannelType.Di_Modbus;
                        fct.SimItem.InputChannelNames = new List<string>() { $"Modbus/OPC UA" };
                        fct.SimItem.Evaluation = fct.DisplayNameId;
                    }
                    else
                    {
                        fct.SimItem.MySimulatioBlock.Datasource = new BlockAddress((byte)BlockAddress.COMPONENT_UNDEFINED, 0, 0);
                        fct.SimItem.InputChannelType = SimChannelType.NA;
                        fct.SimItem.InputChannelNames = new List<string>() { $"" };
                        fct.SimItem.Evaluation = fct.DisplayNameId;
                    }

                    // Runs after InputChannelNames has been replaced, so the extra pins are
                    // appended to the fresh list holding the first pin.
                    SetNamesForMultiSelectFcts(fct);

                    return fct.SimItem.MyBlockAddress;

                }
                catch (Exception ex)
                {
                    Log.Error($"GetInputAddrForFct - Exception: {fct.DisplayName} {ex.Message}", ex);
                }
            }

            return new BlockAddress((byte)BlockAddress.COMPONENT_UNDEFINED, 0, 0);
        }

        /// <summary>
        /// Only the operation mode and event trigger functions may select several pins. For these,
        /// the second and later selected pins are appended to InputChannelNames, because
        /// GetInputAddrForFct has already added the first one. Example: pins 1 and 3 selected gives
        /// the list "DI 1", "DI 3".
        /// </summary>
        protected void SetNamesForMultiSelectFcts(DixonMonitorFunctionProperty fct)
        {
            if (fct.SimItem.Channel == SimChannelType.Di_Fct_Operation_Mode || fct.SimItem.Channel == SimChannelType.Di_Fct_EventTrigger)
            {
                var names = new List<string>() { fct.UseDin1 ? "DI 1" : "", fct.UseDin2 ? "DI 2" : "", fct.UseDin3 ? "DI 3" : "", fct.UseDin4 ? "DI 4" : "", fct.UseDin5 ? "DI 5" : "" }.Where(x => x != "");

                if (names.Count() > 1)
                    fct.SimItem.InputChannelNames.Add(names.ElementAt(1));

                if (names.Count() > 2)
                    fct.SimItem.InputChannelNames.Add(names.ElementAt(2));

                if (names.Count() > 3)
                    fct.SimItem.InputChannelNames.Add(names.ElementAt(3));

                if (names.Count() > 4)
                    fct.SimItem.InputChannelNames.Add(names.ElementAt(4));
            }
        }

        /// <summary>
        /// Rebuilds the selection flags from a stored address. All flags are cleared first, so that
        /// at most one source remains selected. A Modbus datasource on the simulation item
        /// overrides the pin decoded from addr, and for simulated functions the datasource index
        /// decides the pin.
        /// </summary>
        protected override void SetInputAddrForFct(DixonMonitorFunctionProperty fct, BlockAddress addr)
        {
            DixonMonitorFunctionProperty dixonMonitorFunctionProperty = (DixonMonitorFunctionProperty)fct;
            if (dixonMonitorFunctionProperty != null)
            {
                dixonMonitorFunctionProperty.UseDin1 = false;
                dixonMonitorFunctionProperty.UseDin2 = false;
                dixonMonitorFunctionProperty.UseDin3 = false;
                dixonMonitorFunctionProperty.UseDin4 = false;
                dixonMonitorFunctionProperty.UseDin5 = false;
                dixonMonitorFunctionProperty.UseOff = false;
                if (addr.Component == (byte)BlockAddress.COMPONENT_DIGITAL_INPUT)
                {
                    switch (addr.Index)
                    {
                        case 1:

                            //change din1
                            dixonMonitorFunctionProperty.UseDin1 = true;
                            break;
                        case 2:

                            //change din2
                            dixonMonitorFunctionProperty.UseDin2 = true;
                            break;
                        case 3:

                            //change din3
                            dixonMonitorFunctionProperty.UseDin3 = true;
                            break;
                        case 4:

                            //change din4
                            dixonMonitorFunctionProperty.UseDin4 = true;
                            break;
                        case 5:

                            //change din5
                            dixonMonitorFunctionProperty.UseDin5 = true;
                            break;
                        default:
                            // Covers a DigitalIn address whose index is outside 1 to 5.
                            dixonMonitorFunctionProperty.UseOff = true;
                            break;
                    }
                }

                if (dixonMonitorFunctionProperty.SimItem != null && dixonMonitorFunctionProperty.SimItem.MySimulatioBlock.Datasource.Component == (byte)BlockAddress.COMPONENT_SOFTWARE_INPUT)
                {
                    // change som from mod var
                    if (SimChannelConverter.GetChannelFromIndex(dixonMonitorFunctionProperty.SimItem.MySimulatioBlock.Datasource.Index) == SimChannelType.NA)
                    {
                        dixonMonitorFunctionProperty.UseOff = true;
                    }
                    else
                    {
                        dixonMonitorFunctionProperty.UseModbus = true;
                    }
                }
                else if (fct.SimulatedFunction && fct.SimItem != null)
                {
                    switch (fct.SimItem.MySimulatioBlock.Datasource.Index)
                    {
                        case 1:
                            // Returns straight away, so the trailing else that sets Off is never
                            // reached for simulated functions.
                            dixonMonitorFunctionProperty.UseDin1 = true; return;
                        case 2:
                            dixonMonitorFunctionProperty.UseDin2 = true; return;
                        case 3:
                            dixonMonitorFunctionProperty.UseDin3 = true; return;
                        case 4:
                            dixonMonitorFunctionProperty.UseDin4 = true; return;
                        case 5:
                            dixonMonitorFunctionProperty.UseDin5 = true; return;
                        default:
                            dixonMonitorFunctionProperty.UseOff = true; return;

                    }
                }
                else
                    dixonMonitorFunctionProperty.UseOff = !dixonMonitorFunctionProperty.UseDin1 && !dixonMonitorFunctionProperty.UseDin2 && !dixonMonitorFunctionProperty.UseDin3 && !dixonMonitorFunctionProperty.UseDin4 && !dixonMonitorFunctionProperty.UseDin5;//if all off use OFF
            }
        }

        /// <summary>
        /// Read simulation from container
        /// </summary>
        /// <param name="configContainer"></param>
        protected override void ReadSimulationFromContainer(AtgContainer configContainer, ObservableCollection<DixonMonitorFunctionProperty> allAvailableFunctions)
        {
            // Uses ToList so the collection is copied before the loop. Each simulated function is
            // bound to its software switch block by its simulation index.
            foreach (DixonMonitorFunctionProperty diFunc in allAvailableFunctions.Where(x => x.SimulatedFunction).ToList())
            {
                var Block = configContainer.GetBlock<SoftwareSwitch>(new BlockAddress((byte)BlockAddress.COMPONENT_SOFTWARE_SWITCH,
                    diFunc.SimItem.Index, 0));
                diFunc.SimItem.MySimulatioBlock = Block;
            }

        }
        /// <summary>
        /// Write digital inputs to container. <see cref="InitItem(IConfigContainer)"/>
        /// </summary>
        /// <param name="configContainer"></param>
        protected override void WriteDigitalInputsToContainer(AtgContainer configContainer)
        {
            if (Log.IsDebugEnabled) Log.Debug($">{MethodBase.GetCurrentMethod().Name}");

            // Pins 1 and 2 become active only when the matching key owns them. Pins 3 to 5 are
            // always written inactive. Polarity and debounce are written as fixed values, which
            // the reading code then checks.
            var digitalIn1 = configContainer.GetBlock<DigitalIn>(new BlockAddress((byte)BlockAddress.COMPONENT_DIGITAL_INPUT, 1, 0));
            digitalIn1.Pintype = _Key1Fct.UseDin1 ? PinType.TACH : PinType.INPUT;
            digitalIn1.Polarity = true;
            digitalIn1.Debouncetimems = DebounceTimeMs;

            var digitalIn2 = configContainer.GetBlock<DigitalIn>(new BlockAddress((byte)BlockAddress.COMPONENT_DIGITAL_INPUT, 2, 0));
            digitalIn2.Pintype = _Key2Fct.UseDin2 ? PinType.TACH : PinType.INPUT;
            digitalIn2.Polarity = true;
            digitalIn2.Debouncetimems = DebounceTimeMs;

            for (byte indx = 3; indx <= 5; indx++)
            {
                var digitalInX = configContainer.GetBlock<DigitalIn>(new BlockAddress((byte)BlockAddress.COMPONENT_DIGITAL_INPUT, indx, 0));
                digitalInX.Pintype = PinType.INPUT;
                digitalInX.Polarity = true;
                digitalInX.Debouncetimems = DebounceTimeMs;
            }

            if (Log.IsDebugEnabled) Log.Debug($"<{MethodBase.GetCurrentMethod().Name}");
        }

        /// <summary>
        /// Read digital inputs from container. <see cref="InitItem(IConfigContainer)"/>
        /// </summary>
        /// <param name="configContainer"></param>
        protected override void ReadDigitalInputsFromContainer(AtgContainer configContainer)
        {
            var digitalIn1 = configContainer.GetBlock<DigitalIn>(new BlockAddress((byte)BlockAddress.COMPONENT_DIGITAL_INPUT, 1, 0));
            // The key flags come from the pin type alone. Pin 1 belongs only to key 1, and pin 2
            // only to key 2.
            _Key1Fct.UseDin1 = digitalIn1.Pintype == PinType.TACH ? true : false;

            var digitalIn2 = configContainer.GetBlock<DigitalIn>(new BlockAddress((byte)BlockAddress.COMPONENT_DIGITAL_INPUT, 2, 0));
            _Key2Fct.UseDin2 = digitalIn2.Pintype == PinType.TACH ? true : false;

            // The fixed-value checks are skipped when ProfileHelper.checkInactive returns true.
            // Otherwise any deviation from what WriteDigitalInputsToContainer writes throws a
            // ProfileConstandException naming the field.
            if (!ProfileHelper.checkInactive())
            {

                if (!digitalIn1.Polarity)
                    throw new ProfileConstandException("DigitalIn.Polarity");

                if (digitalIn1.Debouncetimems != DebounceTimeMs)
                    throw new ProfileConstandException("DigitalIn.Debouncetimems");

                if (!digitalIn2.Polarity)
                    throw new ProfileConstandException("DigitalIn.Polarity");

                if (digitalIn2.Debouncetimems != DebounceTimeMs)
                    throw new ProfileConstandException("DigitalIn.Debouncetimems");

                for (byte indx = 3; indx <= 5; indx++)
                {
                    var digitalInX = configContainer.GetBlock<DigitalIn>(new BlockAddress((byte)BlockAddress.COMPONENT_DIGITAL_INPUT, indx, 0));

                    if (digitalInX.Pintype != PinType.INPUT)
                        throw new ProfileConstandException("DigitalIn.Pintype");

                    if (!digitalInX.Polarity)
                        throw new ProfileConstandException("DigitalIn.Polarity");

                    if (digitalInX.Debouncetimems != DebounceTimeMs)
                        throw new ProfileConstandException("DigitalIn.Debouncetimems");
                }
            }
        }

        protected override void ReadFunctionFromContainer(DixonMonitorFunctionProperty fct, AtgContainer configContainer)
        {
            if (fct is MonitorKey1FunctionProperty)
            {
                // Key functions keep no block of their own; Off is derived from the pin flag that
                // was read in ReadDigitalInputsFromContainer.
                fct.UseOff = !fct.UseDin1;
            }
            else if (fct is MonitorKey2FunctionProperty)
            {
                fct.UseOff = !fct.UseDin2;
            }
            else if (fct is FunctionPropertyTrigger)
            {
                // The function block is checked only when the trigger is currently not Off, and
                // that state comes from earlier values, not from the container. The funcid and the
                // commandid must both equal the trigger's function id.
                if (fct.UseOff == false)
                {
                    Function function = configContainer.GetBlock<Function>(fct.BlockAddress);

                    if (!ProfileHelper.checkInactive())
                    {
                        if (function.Funcid != fct.FunctionId)
                            throw new ProfileConstandException("Function.Funcid");

                        if (function.Commandid != (int)fct.FunctionId)
                            throw new ProfileConstandException("Function.Commandid");
                    }
                }

                FunctionPropertyTrigger trigger = (FunctionPropertyTrigger)fct;
                // The event IDs 2817 to 2821 map in order to pins 1 to 5. A pin counts as selected
                // when its datasource entry in data capture block 97/1 matches, as tested by
                // CheckBlockAddress.
                DataCaptureEvt blgCapture = configContainer.GetBlock<DataCaptureEvt>(97, 1);
                trigger.UseDin1 = this.CheckBlockAddress(blgCapture, 2817u);
                trigger.UseDin2 = this.CheckBlockAddress(blgCapture, 2818u);
                trigger.UseDin3 = this.CheckBlockAddress(blgCapture, 2819u);
                trigger.UseDin4 = this.CheckBlockAddress(blgCapture, 2820u);
                trigger.UseDin5 = this.CheckBlockAddress(blgCapture, 2821u);
                // With no pin found, the trigger is set to Off and locked, matching the rule in
                // EvtTrigger_PropertyChanged.
                trigger.UseOff = !trigger.UseDin1 && !trigger.UseDin2 && !trigger.UseDin3 && !trigger.UseDin4 && !trigger.UseDin5;
                if (trigger.UseOff)
                    trigger.OffEnabled = false;
            }
            else
                base.ReadFunctionFromContainer(fct, configContainer);
        }

        protected override void WriteFunctionToContainer(DixonMonitorFunctionProperty fct, AtgContainer configContainer)
        {
            if (fct is MonitorKey1FunctionProperty)
            {
                // Only fetches the tach input block for the key; nothing is assigned to it here.
                if (fct.UseDin1)
                    configContainer.GetBlock<TachIn>(16, 1);
            }
            else if (fct is MonitorKey2FunctionProperty)
            {
                if (fct.UseDin2)
                    configContainer.GetBlock<TachIn>(16, 2);
            }
            else if (fct is FunctionPropertyTrigger)
            {
                // Nothing is written while the trigger is Off, and the base function block is
                // skipped as well. For each selected pin, an event is registered in the status
                // metadata, and the matching data capture slot is pointed at that pin's software
                // switch, from 20 for pin 1 up to 24 for pin 5.
                if (fct.UseOff != true)
                {
                    BsonParser.BsonDocument statusMetaData = ProfileHelper.GetStatusMetaData(configContainer);
                    DataCaptureEvt dataCapture = configContainer.GetBlock<DataCaptureEvt>(97, 1);

                    if (fct.UseDin1)
                    {
                        HardwareState.AddEventTriggerToDigitalIn(statusMetaData, "Data", 1, EventIdHelper.GetIDEventID(2817u));
                        dataCapture.Datasource[EventIdHelper.GetIDEventIndex(2817u)] =
                            new BlockAddress((byte)BlockAddress.COMPONENT_SOFTWARE_SWITCH, (byte)WendyBlockIndexRemote.SoftwareSwitch_20, 0);
                    }

                    if (fct.UseDin2)
                    {
                        HardwareState.AddEventTriggerToDigitalIn(statusMetaData, "Data", 2, EventIdHelper.GetIDEventID(2818u));
                        dataCapture.Datasource[EventIdHelper.GetIDEventIndex(2818u)] =
                            new BlockAddress((byte)BlockAddress.COMPONENT_SOFTWARE_SWITCH, (byte)WendyBlockIndexRemote.SoftwareSwitch_21, 0);
                    }

                    if (fct.UseDin3)
                    {
                        HardwareState.AddEventTriggerToDigitalIn(statusMetaData, "Data", 3, EventIdHelper.GetIDEventID(2819u));
                        dataCapture.Datasource[EventIdHelper.GetIDEventIndex(2819u)] =
                            new BlockAddress((byte)BlockAddress.COMPONENT_SOFTWARE_SWITCH, (byte)WendyBlockIndexRemote.SoftwareSwitch_22, 0);
                    }

                    if (fct.UseDin4)
                    {
                        HardwareState.AddEventTriggerToDigitalIn(statusMetaData, "Data", 4, EventIdHelper.GetIDEventID(2820u));
                        dataCapture.Datasource[EventIdHelper.GetIDEventIndex(2820u)] =
                            new BlockAddress((byte)BlockAddress.COMPONENT_SOFTWARE_SWITCH, (byte)WendyBlockIndexRemote.SoftwareSwitch_23, 0);
                    }

                    if (fct.UseDin5)
                    {
                        HardwareState.AddEventTriggerToDigitalIn(statusMetaData, "Data", 5, EventIdHelper.GetIDEventID(2821u));
                        dataCapture.Datasource[EventIdHelper.GetIDEventIndex(2821u)] =
                            new BlockAddress((byte)BlockAddress.COMPONENT_SOFTWARE_SWITCH, (byte)WendyBlockIndexRemote.SoftwareSwitch_24, 0);

                    }
                    // The metadata is written back once, after all pins have been added.
                    ProfileHelper.SetStatusMetaData(configContainer, statusMetaData);
                    base.WriteFunctionToContainer(fct, configContainer);
                }
            }
            else
                base.WriteFunctionToContainer(fct, configContainer);
        }

        /// <summary>
        /// See <see cref="AbstractProfileViewModel.Name"/>
        /// </summary>
        public string Name
        {
            get
            {
                return i18nManager.GetResourceDictionary("DixonProfileModule")["lblDigitalInputs"] as string;
            }
        }

        /// <summary>
        /// See <see cref="AbstractProfileViewModel.Line1"/>
        /// </summary>
        public override string Line1
        {
            get
            {
                // With exactly one function on pin 1 its name is shown. Otherwise the count is
                // formatted into the text, which also happens for zero, for example "0 functions".
                int count = this.AllAvailableFunctions.Count(f => f.UseDin1);
                if (count == 1)
                {
                    return this.AllAvailableFunctions.First(f => f.UseDin1).DisplayName;
                }
                else
                {
                    string output = i18nManager.GetResourceDictionary("DixonProfileModule")["lblDigitalInFct"] as string;
                    return String.Format(output, count);
                }
            }
        }

        public override string LblLine1
        {
            get
            {
                string output = i18nManager.GetResourceDictionary("DixonProfileModule")["lblInputPin"] as string;
                return String.Format(output, 1);
            }
        }

        /// <summary>
        /// See <see cref="AbstractProfileViewModel.Line2"/>
        /// </summary>
        public override string Line2
        {
            get
            {
                int count = this.AllAvailableFunctions.Count(f => f.UseDin2);
                if (count == 1)
                {
                    return AllAvailableFunctions.First(f => f.UseDin2).DisplayName;
                }
                else
                {
                    string output = i18nManager.GetResourceDictionary("DixonProfileModule")["lblDigitalInFct"] as string;
                    return String.Format(output, count);
                }
            }
        }

        public override string LblLine2
        {
            get
            {
                string output = i18nManager.GetResourceDictionary("DixonProfileModule")["lblInputPin"] as string;
                return String.Format(output, 2);
            }
        }

        /// <summary>
        /// Get report items
        /// </summary>
        /// <returns>A list of ReportItems</returns>
        protected override List<ReportItem> GetReportItems(int hierarchie)
        {
            List<ReportItem> reportItems = new List<ReportItem>();
            int localOrder = 400;
            // Functions excluded from the report: those marked AddToDigitalIn false, those set to
            // Off, and those whose FunctionId is 0, which includes the two keys unless their id is
            // set elsewhere. Rows are numbered from 400 upward.
            var aoItems = AllAvailableFunctions.Where(f => f.AddToDigitalIn == true && f.UseOff == false && (int)f.FunctionId != 0).ToList();
            foreach (var aoItem in aoItems)
            {
                ReportItem item = new ReportItem() { Group = ConfigGroups.FirstOrDefault()?.DisplayName, Description = aoItem.DisplayName, StringValue = GetInputPins(aoItem), GroupKey = "lblDigitalIn", GroupOrder = ConfigGroups.FirstOrDefault() == null ? 400 : ConfigGroups.FirstOrDefault().UiOrder, PropsOrder = localOrder++ };
                reportItems.Add(item);
            }
            return reportItems;
        }

        private string GetInputPins(DixonMonitorFunctionProperty item)
        {
            var dict = i18nManager.GetResourceDictionary("DixonProfileModule");
            // A Modbus source returns only the Modbus label, even when pin flags are also set.
            if (item.UseModbus == true)
            {
                return dict["lblInputModbus"] as string;
            }
            List<string> itemUsedPin = new List<string>();
            string pin = dict["lblInputPin"] as string;

            if (item.UseDin1)
            {
                itemUsedPin.Add(String.Format(pin, 1));
            }
            if (item.UseDin2)
            {
                itemUsedPin.Add(String.Format(pin, 2));
            }
            if (item.UseDin3)
            {
                itemUsedPin.Add(String.Format(pin, 3));
            }
            if (item.UseDin4)
            {
                itemUsedPin.Add(String.Format(pin, 4));
            }
            if (item.UseDin5)
            {
                itemUsedPin.Add(String.Format(pin, 5));
            }

            // Selected pins are joined with commas, for example "Input 1, Input 3". With no pin
            // and no Modbus the result is an empty string.
            return string.Join(", ", itemUsedPin);
        }

        public override void HideLimitLevelMultiplier()
        {
            // Takes the limit multiplier function out of the list, so it no longer appears in the
            // report, in Line1 or Line2, or in the key handling.
            AllAvailableFunctions.Remove(_GwmFct);
        }
        #endregion Methods
    }
}
