/*
 * Backs a digital-input configuration page with two usable input pins. It offers a fixed set of
 * function properties: identify, bypass, a max-measurement reset, sixteen latch resets, reset-all
 * and an event trigger, each assignable to pin 1, pin 2 or off through UseDin and UseOff flags.
 * CreateAllAvailableFunctions builds these properties and wires their change handlers. The read
 * overrides check the fixed pin settings and turn container blocks back into flags. The write
 * overrides store the pin settings and function blocks, and for the event trigger also a
 * data-capture block and status metadata. Summary texts, report rows and the external-blocking
 * query are all computed on demand from the same flags.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.ComponentModel;
using Prism.Mvvm;
using DravaRia.AtgCommunication;
using PelraVia.GeneratedCode;
using WendyProfileModule;
using WendyProfileModule.Common;
using WendyProfileModule.Interfaces;
using WendyBaseInterface.WendyProfile;
using BsonParser;
using CommonUIInterfaces.I18n;
using CommonServiceLocator;
using CommonDAVFramework.Attributes;

namespace GalveTo.Profile
{
    /// <summary>
    /// View model for the pin-assignment grid. Every function built here has pins 3 to 5 hidden and
    /// disabled, so only the UseDin1, UseDin2 and UseOff flags carry meaning in the read and write
    /// code below.
    /// </summary>
    [I18N("GalveTo")]
    public class TempProcDigitalInViewModel : AbstarctDigitalInProcessingPart<WendyMonitorFunctionProperty>
    {
        /// <summary>
        /// These fields are set by CreateAllAvailableFunctions and stay null until it runs. Each
        /// call replaces them with new instances, so the UI getters below also return null before
        /// that.
        /// </summary>
        protected WendyMonitorFunctionProperty _identify;
        protected WendyMonitorFunctionProperty _bypass;
        protected WendyMonitorFunctionProperty _resetMaxTemp;
        protected WendyMonitorFunctionProperty _resetLatchOut1;
        protected WendyMonitorFunctionProperty _resetLatchOut2;
        protected WendyMonitorFunctionProperty _resetLatchOut3;
        protected WendyMonitorFunctionProperty _resetLatchOut4;
        protected WendyMonitorFunctionProperty _resetLatchOut5;
        protected WendyMonitorFunctionProperty _resetLatchOut6;
        protected WendyMonitorFunctionProperty _resetLatchOut7;
        protected WendyMonitorFunctionProperty _resetLatchOut8;
        protected WendyMonitorFunctionProperty _resetLatchOut9;
        protected WendyMonitorFunctionProperty _resetLatchOut10;
        protected WendyMonitorFunctionProperty _resetLatchOut11;
        protected WendyMonitorFunctionProperty _resetLatchOut12;
        protected WendyMonitorFunctionProperty _resetLatchOut13;
        protected WendyMonitorFunctionProperty _resetLatchOut14;
        protected WendyMonitorFunctionProperty _resetLatchOut15;
        protected WendyMonitorFunctionProperty _resetLatchOut16;
        protected WendyMonitorFunctionProperty _resetLatchAll;
        /// <summary>
        /// Typed as FunctionPropertyTrigger so its own change handler and the trigger branches in
        /// the read and write overrides can tell it apart. It is still added to the common function
        /// list.
        /// </summary>
        private FunctionPropertyTrigger _evtTrigger;

        #region Block Address

        /// <summary>
        /// Resolved from the service locator when an instance is constructed, so the locator must
        /// be set up before this view model is created. Every localized label below is looked up
        /// through it.
        /// </summary>
        protected Ii18nManager i18nManager = ServiceLocator.Current.GetInstance<Ii18nManager>();

        /// <summary>
        /// Function block addresses shared by all instances and assigned once in the static
        /// constructor.
        /// </summary>
        public static BlockAddress _ba_FunctionOff;
        public static BlockAddress _ba_AuthentFct;
        public static BlockAddress _ba_FunctionBypass;
        public static BlockAddress _ba_FunctionResetMaxTemp;
        public static BlockAddress _ba_FunctionResetLatch1;
        public static BlockAddress _ba_FunctionResetLatch2;
        public static BlockAddress _ba_FunctionResetLatch3;
        public static BlockAddress _ba_FunctionResetLatch4;
        public static BlockAddress _ba_FunctionResetLatch5;
        public static BlockAddress _ba_FunctionResetLatch6;
        public static BlockAddress _ba_FunctionResetLatch7;
        public static BlockAddress _ba_FunctionResetLatch8;
        public static BlockAddress _ba_FunctionResetLatch9;
        public static BlockAddress _ba_FunctionResetLatch10;
        public static BlockAddress _ba_FunctionResetLatch11;
        public static BlockAddress _ba_FunctionResetLatch12;
        public static BlockAddress _ba_FunctionResetLatch13;
        public static BlockAddress _ba_FunctionResetLatch14;
        public static BlockAddress _ba_FunctionResetLatch15;
        public static BlockAddress _ba_FunctionResetLatch16;
        public static BlockAddress _ba_FunctionResetLatchAll;
        public static BlockAddress _ba_EvtTrigger;

        /// <summary>
        /// Numbers the function blocks one after another inside FunctionComponent, starting at
        /// index 1, so the order of these lines fixes each address. Identify gets index 1, bypass 2
        /// and the max reset 3. Latches 1 to 16 get 4 to 19, reset-all gets 20 and the event
        /// trigger 21. Moving or inserting a line shifts every later function onto a different
        /// container block.
        /// </summary>
        static TempProcDigitalInViewModel()
        {
            byte index = 1;
            _ba_AuthentFct = new BlockAddress(FunctionComponent, index++, 1);
            _ba_FunctionBypass = new BlockAddress(FunctionComponent, index++, 1);
            _ba_FunctionResetMaxTemp = new BlockAddress(FunctionComponent, index++, 1);
            _ba_FunctionResetLatch1 = new BlockAddress(FunctionComponent, index++, 1);
            _ba_FunctionResetLatch2 = new BlockAddress(FunctionComponent, index++, 1);
            _ba_FunctionResetLatch3 = new BlockAddress(FunctionComponent, index++, 1);
            _ba_FunctionResetLatch4 = new BlockAddress(FunctionComponent, index++, 1);
            _ba_FunctionResetLatch5 = new BlockAddress(FunctionComponent, index++, 1);
            _ba_FunctionResetLatch6 = new BlockAddress(FunctionComponent, index++, 1);
            _ba_FunctionResetLatch7 = new BlockAddress(FunctionComponent, index++, 1);
            _ba_FunctionResetLatch8 = new BlockAddress(FunctionComponent, index++, 1);
            _ba_FunctionResetLatch9 = new BlockAddress(FunctionComponent, index++, 1);
            _ba_FunctionResetLatch10 = new BlockAddress(FunctionComponent, index++, 1);
            _ba_FunctionResetLatch11 = new BlockAddress(FunctionComponent, index++, 1);
            _ba_FunctionResetLatch12 = new BlockAddress(FunctionComponent, index++, 1);
            _ba_FunctionResetLatch13 = new BlockAddress(FunctionComponent, index++, 1);
            _ba_FunctionResetLatch14 = new BlockAddress(FunctionComponent, index++, 1);
            _ba_FunctionResetLatch15 = new BlockAddress(FunctionComponent, index++, 1);
            _ba_FunctionResetLatch16 = new BlockAddress(FunctionComponent, index++, 1);
            _ba_FunctionResetLatchAll = new BlockAddress(FunctionComponent, index++, 1);
            _ba_EvtTrigger = new BlockAddress(FunctionComponent, index++, 1);
            // The all-zero address, the same value GetInputAddrForFct returns for a function that
            // is off.
            _ba_FunctionOff = new BlockAddress(0, 0, 0);
        }

        #endregion Block Address

        #region Const

        /// <summary>
        /// Written to both pins' DigitalIn blocks and demanded again on read; a container holding
        /// any other debounce time is rejected.
        /// </summary>
        private const short DebounceTimeMs = 20;
        /// <summary>
        /// Component number of every function block addressed in the static constructor.
        /// </summary>
        private const byte FunctionComponent = 14;
        /// <summary>
        /// Component of the digital input blocks, where pin n is index n. Sub-index 1 is used when
        /// a function or event refers to a pin, and sub-index 0 for the pin's own configuration
        /// block.
        /// </summary>
        private const byte DigitalInputComponent = 2;
        /// <summary>
        /// Only index 1 of this component is used, by both the write and the read path of the event
        /// trigger.
        /// </summary>
        private const byte DataCaptureEvtComponent = 97;
        /// <summary>
        /// Per-pin event constants, each split by EventIdHelper into a metadata event id and a
        /// DataCaptureEvt data-source index. Write and read must use the same constant for a pin,
        /// or a stored trigger will not be found again.
        /// </summary>
        private const uint EventTriggerDin1 = 2817u;
        private const uint EventTriggerDin2 = 2818u;

        #endregion Const

        /// <summary>
        /// The view is bound to this instance, so the UI properties below are its binding sources.
        /// </summary>
        protected override FrameworkElement CreateView()
        {
            FrameworkElement retval = new WendyMonitorDigitalInputView()
            {
                DataContext = this
            };

            return retval;
        }

        #region UI Properties

        public string Name
        {
            get
            {
                // The as-cast gives null instead of throwing when the resource value is not a
                // string.
                return i18nManager.GetResourceDictionary("GalveTo")["lblDigitalInputs"] as string;
            }
        }

        #region Identify Fct

        public WendyMonitorFunctionProperty Identify
        {
            get
            {
                return _identify;
            }
        }

        #endregion Identify Fct
        #region Bypass Fct

        public WendyMonitorFunctionProperty Bypass
        {
            get
            {
                return _bypass;
            }
        }

        #endregion Bypass Fct
        #region ResetMaxTemp
        public WendyMonitorFunctionProperty ResetMaxTemp
        {
            get
            {
                return _resetMaxTemp;
            }
        }
        #endregion ResetMaxTemp
        #region ResetLatchOut1

        public WendyMonitorFunctionProperty ResetLatchOut1
        {
            get
            {
                return _resetLatchOut1;
            }
        }

        #endregion ResetLatchOut1
        #region ResetLatchOut2

        public WendyMonitorFunctionProperty ResetLatchOut2
        {
            get
            {
                return _resetLatchOut2;
            }
        }

        #endregion ResetLatchOut2
        #region ResetLatchOut3

        public WendyMonitorFunctionProperty ResetLatchOut3
        {
            get
            {
                return _resetLatchOut3;
            }
        }
        #endregion ResetLatchOut3
        #region ResetLatchOut4

        public WendyMonitorFunctionProperty ResetLatchOut4
        {
            get
            {
                return _resetLatchOut4;
            }
        }

        #endregion ResetLatchOut4
        #region ResetLatchOut5

        public WendyMonitorFunctionProperty ResetLatchOut5
        {
            get
            {
                return _resetLatchOut5;
            }
        }

        #endregion ResetLatchOut5
        #region ResetLatchOut6

        public WendyMonitorFunctionProperty ResetLatchOut6
        {
            get
            {
                return _resetLatchOut6;
            }
        }

        #endregion ResetLatchOut6
        #region ResetLatchOut7

        public WendyMonitorFunctionProperty ResetLatchOut7
        {
            get
            {
                return _resetLatchOut7;
            }
        }

        #endregion ResetLatchOut7
        #region ResetLatchOut8

        public WendyMonitorFunctionProperty ResetLatchOut8
        {
            get
            {
                return _resetLatchOut8;
            }
        }

        #endregion ResetLatchOut8
        #region ResetLatchOut9

        public WendyMonitorFunctionProperty ResetLatchOut9
        {
            get
            {
                return _resetLatchOut9;
            }
        }

        #endregion ResetLatchOut9
        #region ResetLatchOut10

        public WendyMonitorFunctionProperty ResetLatchOut10
        {
            get
            {
                return _resetLatchOut10;
            }
        }

        #endregion ResetLatchOut10
        #region ResetLatchOut11

        public WendyMonitorFunctionProperty ResetLatchOut11
        {
            get
            {
                return _resetLatchOut11;
            }
        }

        #endregion ResetLatchOut11
        #region ResetLatchOut12

        public WendyMonitorFunctionProperty ResetLatchOut12
        {
            get
            {
                return _resetLatchOut12;
            }
        }

        #endregion ResetLatchOut12
        #region ResetLatchOut13

        public WendyMonitorFunctionProperty ResetLatchOut13
        {
            get
            {
                return _resetLatchOut13;
            }
        }

        #endregion ResetLatchOut13
        #region ResetLatchOut14

        public WendyMonitorFunctionProperty ResetLatchOut14
        {
            get
            {
                return _resetLatchOut14;
            }
        }

        #endregion ResetLatchOut14
        #region ResetLatchOut15

        public WendyMonitorFunctionProperty ResetLatchOut15
        {
            get
            {
                return _resetLatchOut15;
            }
        }

        #endregion ResetLatchOut15
        #region ResetLatchOut16

        public WendyMonitorFunctionProperty ResetLatchOut16
        {
            get
            {
                return _resetLatchOut16;
            }
        }

        #endregion ResetLatchOut16

        #region EventTrigger

        /// <summary>
        /// Returns the trigger typed as its base class so the view can bind it like every other
        /// row. The property is virtual, so a derived view model can supply a different property
        /// here.
        /// </summary>
        public virtual WendyMonitorFunctionProperty EventTrigger
        {
            get
            {
                return _evtTrigger;
            }
        }

        #endregion EventTrigger

        #endregion UI Properties

        /// <summary>
        /// Creates all twenty-one function properties, wires their handlers and returns them in
        /// display order. The sixteen reset latches start assigned to pin 1 with Off cleared.
        /// Reset-all gets AddToDigitalIn false, which keeps it out of the report rows. Because
        /// every call builds new objects, handlers are attached to the new instances only.
        /// </summary>
        protected override ObservableCollection<WendyMonitorFunctionProperty> CreateAllAvailableFunctions()
        {
            _identify = new WendyMonitorFunctionProperty(FunctionId.AUTHEND, _ba_AuthentFct, "GalveTo", "lblIdentify");

            // Bypass
            _bypass = new WendyMonitorFunctionProperty(FunctionId.BYPASS, _ba_FunctionBypass, "GalveTo", "lblBypass");
            // A weak subscription with an empty property name, so the handler sees every property
            // change of bypass without the bypass object keeping this view model alive.
            PropertyChangedEventManager.AddHandler(_bypass, Bypass_PropertyChanged, string.Empty);
            // ResetMaxTemp
            _resetMaxTemp = new WendyMonitorFunctionProperty(FunctionId.RESET_MAX_MEASUREMENT1, _ba_FunctionResetMaxTemp, "GalveTo", "lblResetminmaxvaluesmeasurement");
            // ResetLatch1
            _resetLatchOut1 = new WendyMonitorFunctionProperty(FunctionId.RESET_LATCH_OUT1, _ba_FunctionResetLatch1, "GalveTo", "lblResetlatchout1")
            {
                UseDin1 = true,
                UseOff = false
            };
            // ResetLatch2
            _resetLatchOut2 = new WendyMonitorFunctionProperty(FunctionId.RESET_LATCH_OUT2, _ba_FunctionResetLatch2, "GalveTo", "lblResetlatchout2")
            {
                UseDin1 = true,
                UseOff = false
            };
            // ResetLatch3
            _resetLatchOut3 = new WendyMonitorFunctionProperty(FunctionId.RESET_LATCH_OUT3, _ba_FunctionResetLatch3, "GalveTo", "lblResetlatchout3")
            {
                UseDin1 = true,
                UseOff = false
            };
            // ResetLatch4
            _resetLatchOut4 = new WendyMonitorFunctionProperty(FunctionId.RESET_LATCH_OUT4, _ba_FunctionResetLatch4, "GalveTo", "lblResetlatchout4")
            {
                UseDin1 = true,
                UseOff = false
            };
            // ResetLatch5
            _resetLatchOut5 = new WendyMonitorFunctionProperty(FunctionId.RESET_LATCH_OUT5, _ba_FunctionResetLatch5, "GalveTo", "lblResetlatchout5")
            {
                UseDin1 = true,
                UseOff = false
            };
            // ResetLatch6
            _resetLatchOut6 = new WendyMonitorFunctionProperty(FunctionId.RESET_LATCH_OUT6, _ba_FunctionResetLatch6, "GalveTo", "lblResetlatchout6")
            {
                UseDin1 = true,
                UseOff = false
            };
            // ResetLatch7
            _resetLatchOut7 = new WendyMonitorFunctionProperty(FunctionId.RESET_LATCH_OUT7, _ba_FunctionResetLatch7, "GalveTo", "lblResetlatchout7")
            {
                UseDin1 = true,
                UseOff = false
            };
            // ResetLatch8
            _resetLatchOut8 = new WendyMonitorFunctionProperty(FunctionId.RESET_LATCH_OUT8, _ba_FunctionResetLatch8, "GalveTo", "lblResetlatchout8")
            {
                UseDin1 = true,
                UseOff = false
            };
            // ResetLatch9
            _resetLatchOut9 = new WendyMonitorFunctionProperty(FunctionId.RESET_LATCH_OUT9, _ba_FunctionResetLatch9, "GalveTo", "lblResetlatchout9")
            {
                UseDin1 = true,
                UseOff = false
            };
            // ResetLatch10
            _resetLatchOut10 = new WendyMonitorFunctionProperty(FunctionId.RESET_LATCH_OUT10, _ba_FunctionResetLatch10, "GalveTo", "lblResetlatchout10")
            {
                UseDin1 = true,
                UseOff = false
            };
            // ResetLatch11
            _resetLatchOut11 = new WendyMonitorFunctionProperty(FunctionId.RESET_LATCH_OUT11, _ba_FunctionResetLatch11, "GalveTo", "lblResetlatchout11")
            {
                UseDin1 = true,
                UseOff = false
            };
            // ResetLatch12
            _resetLatchOut12 = new WendyMonitorFunctionProperty(FunctionId.RESET_LATCH_OUT12, _ba_FunctionResetLatch12, "GalveTo", "lblResetlatchout12")
            {
                UseDin1 = true,
                UseOff = false
            };
            // ResetLatch13
            _resetLatchOut13 = new WendyMonitorFunctionProperty(FunctionId.RESET_LATCH_OUT13, _ba_FunctionResetLatch13, "GalveTo", "lblResetlatchout13")
            {
                UseDin1 = true,
                UseOff = false
            };
            // ResetLatch14
            _resetLatchOut14 = new WendyMonitorFunctionProperty(FunctionId.RESET_LATCH_OUT14, _ba_FunctionResetLatch14, "GalveTo", "lblResetlatchout14")
            {
                UseDin1 = true,
                UseOff = false
            };
            // ResetLatch15
            _resetLatchOut15 = new WendyMonitorFunctionProperty(FunctionId.RESET_LATCH_OUT15, _ba_FunctionResetLatch15, "GalveTo", "lblResetlatchout15")
            {
                UseDin1 = true,
                UseOff = false
            };
            // ResetLatch16
            _resetLatchOut16 = new WendyMonitorFunctionProperty(FunctionId.RESET_LATCH_OUT16, _ba_FunctionResetLatch16, "GalveTo", "lblResetlatchout16")
            {
                UseDin1 = true,
                UseOff = false
            };
            // ResetLatchAll
            _resetLatchAll = new WendyMonitorFunctionProperty(FunctionId.DEPRECATED_RESET_LATCH_ALL, _ba_FunctionResetLatchAll, "GalveTo", "lblResetlatchall")
            {
                AddToDigitalIn = false
            };
            // EventTrigger
            _evtTrigger = new FunctionPropertyTrigger(FunctionId.DI_AS_TRIGGER, _ba_EvtTrigger, "GalveTo", "lblDigitalinaseventtrigger");
            // A plain strong subscription. EvtTrigger_PropertyChanged detaches and reattaches this
            // exact handler while it adjusts flags, so the handler named here must stay the same
            // as in those lines.
            _evtTrigger.PropertyChanged += EvtTrigger_PropertyChanged;

            ObservableCollection<WendyMonitorFunctionProperty> retval = new ObservableCollection<WendyMonitorFunctionProperty>();

            // The order of these Add calls is the collection order. GetReportItems numbers its
            // rows in this order.
            retval.Add(_identify);
            retval.Add(_bypass);
            retval.Add(_resetMaxTemp);
            retval.Add(_resetLatchOut1);
            retval.Add(_resetLatchOut2);
            retval.Add(_resetLatchOut3);
            retval.Add(_resetLatchOut4);
            retval.Add(_resetLatchOut5);
            retval.Add(_resetLatchOut6);
            retval.Add(_resetLatchOut7);
            retval.Add(_resetLatchOut8);
            retval.Add(_resetLatchOut9);
            retval.Add(_resetLatchOut10);
            retval.Add(_resetLatchOut11);
            retval.Add(_resetLatchOut12);
            retval.Add(_resetLatchOut13);
            retval.Add(_resetLatchOut14);
            retval.Add(_resetLatchOut15);
            retval.Add(_resetLatchOut16);
            retval.Add(_resetLatchAll);
            retval.Add(_evtTrigger);

            // Hides and disables pins 3 to 5 for every function, including the trigger. As a
            // result ShowCol3 to ShowCol5 return false and GetInputPins lists only pins 1 and 2,
            // unless those flags are set again later.
            foreach (WendyMonitorFunctionProperty fct in retval)
            {
                fct.VisibleDin3 = false;
                fct.UseDin3 = false;
                fct.VisibleDin4 = false;
                fct.UseDin4 = false;
                fct.VisibleDin5 = false;
                fct.UseDin5 = false;
            }
            return retval;
        }

        #region Eventhandler

        /// <summary>
        /// Forwards any change of a UseDin flag on bypass as an external-blocking change, because
        /// IsExternalBlockingSelected is computed from exactly those flags. A change of UseOff
        /// alone is not forwarded.
        /// </summary>
        protected virtual void Bypass_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName.StartsWith("UseDin"))
            {
                RaiseOnExternalBlockingChanged();
            }
        }

        /// <summary>
        /// Keeps the trigger's Off choice exclusive of pins 1 and 2. With UseDin1 true, setting
        /// UseOff true clears UseDin1 and UseDin2. With UseOff true, setting UseDin2 true clears
        /// UseOff. Clearing both pins here does not set UseOff, so the trigger can hold no flag
        /// until ReadFunctionFromContainer derives UseOff again.
        /// </summary>
        private void EvtTrigger_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            FunctionPropertyTrigger fct = sender as FunctionPropertyTrigger;
            if (fct != null)
            {
                if (e.PropertyName == "UseOff")
                {
                    if (fct.UseOff)
                    {
                        // The handler is detached while it writes flags so its own changes do not
                        // re-enter it and trigger further corrections; it is reattached right
                        // afterwards.
                        this._evtTrigger.PropertyChanged -= this.EvtTrigger_PropertyChanged;
                        fct.UseDin1 = false;
                        fct.UseDin2 = false;
                        this._evtTrigger.PropertyChanged += this.EvtTrigger_PropertyChanged;
                    }
                    if (fct.UseDin1 || fct.UseDin2)
                    {
                        if (fct.UseOff)
                        {
                            this._evtTrigger.PropertyChanged -= this.EvtTrigger_PropertyChanged;
                            fct.UseOff = false;
                            this._evtTrigger.PropertyChanged += this.EvtTrigger_PropertyChanged;
                        }
                    }
                }

                // Any pin change that leaves pin 1 or pin 2 set clears Off. Setting both pins to
                // false leaves Off as it was.
                if (e.PropertyName.StartsWith("UseDin"))
                {
                    if (fct.UseDin1 || fct.UseDin2)
                    {
                        if (fct.UseOff)
                        {
                            this._evtTrigger.PropertyChanged -= this.EvtTrigger_PropertyChanged;
                            fct.UseOff = false;
                            this._evtTrigger.PropertyChanged += this.EvtTrigger_PropertyChanged;
                        }
                    }
                }
            }
        }
        #endregion

        #region Container write

        /// <summary>
        /// Returns the input pin, which is assigned to the function. Returns 0-Block-Adress for Off.
        /// </summary>
        /// <param name="fct"></param>
        /// <returns></returns>
        protected override BlockAddress GetInputAddrForFct(WendyMonitorFunctionProperty fct)
        {
            // Pin 1 wins when both pins are set: UseDin1 and UseDin2 both true give
            // (DigitalInputComponent, 1, 1), because only one address can be returned. A null
            // function, or one with neither pin set, falls through to the all-zero address.
            if (fct != null)
            {
                if (fct.UseDin1)
                {
                    return new BlockAddress(DigitalInputComponent, 1, 1);
                }
                if (fct.UseDin2)
                {
                    return new BlockAddress(DigitalInputComponent, 2, 1);
                }
            }
            return new BlockAddress(0, 0, 0);
        }

        protected override void SetInputAddrForFct(WendyMonitorFunctionProperty fct, BlockAddress addr)
        {
            // Reverses GetInputAddrForFct. All three flags are cleared first so exactly one ends
            // up set, while UseDin3 to UseDin5 are left untouched. For the trigger, each
            // assignment also runs its change handler.
            if (fct != null)
            {
                fct.UseDin1 = false;
                fct.UseDin2 = false;
                fct.UseOff = false;

                // Any address outside DigitalInputComponent, including the all-zero off address,
                // maps to Off. Inside that component, index 1 or 2 selects that pin and any other
                // index also maps to Off; the sub-index is not checked. Example: (2, 2, 1) sets
                // only UseDin2.
                if (addr.Component == DigitalInputComponent)
                {
                    switch (addr.Index)
                    {
                        case 1:
                            {
                                fct.UseDin1 = true;
                                break;
                            }
                        case 2:
                            {
                                fct.UseDin2 = true;
                                break;
                            }
                        default:
                            {
                                fct.UseOff = true;
                                break;
                            }
                    }
                }
                else
                {
                    fct.UseOff = true;
                }
            }
        }

        /// <summary>
        /// Writes the fixed settings to both input blocks: input pin type, polarity true and the
        /// debounce time. These are the same three values ReadDigitalInputsFromContainer demands,
        /// so a container written here passes that check.
        /// </summary>
        protected override void WriteDigitalInputsToContainer(AtgContainer configContainer)
        {
            // Write digital in
            for (byte i = 1; i <= 2; i++)
            {
                DigitalIn digitalIn = configContainer.GetBlock<DigitalIn>(new BlockAddress(DigitalInputComponent, i, 0));
                digitalIn.Pintype = PinType.INPUT;
                digitalIn.Polarity = true;
                digitalIn.Debouncetimems = DebounceTimeMs;
            }
        }

        /// <summary>
        /// The event trigger is written only when it is assigned to a pin. Its pins then go into
        /// the status metadata and the DataCaptureEvt data sources before the base writes its
        /// function block. When the trigger is Off, neither this code nor the base writes anything
        /// for it. Every other function goes straight to the base implementation.
        /// </summary>
        protected override void WriteFunctionToContainer(WendyMonitorFunctionProperty fct, AtgContainer configContainer)
        {
            if (fct is FunctionPropertyTrigger)
            {
                if (!fct.UseOff)
                {
                    // Read meta data block container GM
                    BsonDocument metaBlockContainer = ProfileHelper.GetStatusMetaData(configContainer);

                    // Write DataCaptureEvt to container
                    DataCaptureEvt evtTrigger = configContainer.GetBlock<DataCaptureEvt>(DataCaptureEvtComponent, 1);

                    // Both pins may be set at once. Each gets its own metadata entry and its own
                    // data-source slot, taken from that pin's event constant. The metadata
                    // document is read once, changed for both pins and then stored back as a
                    // whole.
                    if (fct.UseDin1)
                    {
                        AddEventTriggerToDigitalIn(metaBlockContainer, "Data", 1, EventIdHelper.GetIDEventID(EventTriggerDin1));
                        evtTrigger.Datasource[EventIdHelper.GetIDEventIndex(EventTriggerDin1)] = new BlockAddress(DigitalInputComponent, 1, 1);
                    }
                    if (fct.UseDin2)
                    {
                        AddEventTriggerToDigitalIn(metaBlockContainer, "Data", 2, EventIdHelper.GetIDEventID(EventTriggerDin2));
                        evtTrigger.Datasource[EventIdHelper.GetIDEventIndex(EventTriggerDin2)] = new BlockAddress(DigitalInputComponent, 2, 1);
                    }
                    // Write meta data to card container.
                    ProfileHelper.SetStatusMetaData(configContainer, metaBlockContainer);
                    // Runs only after the metadata has been stored back to the container, so the
                    // trigger-specific blocks are in place before the function block is written.
                    base.WriteFunctionToContainer(fct, configContainer);
                    return;
                }
            }
            else
            {
                base.WriteFunctionToContainer(fct, configContainer);
            }
        }

        /// <summary>
        /// Stores the event id under a dotted key built from path. Example: path "Data" with
        /// digitalIn 2 gives key "Data.IO.DigitalIn2.EVT". The appended suffix changes only the
        /// local copy of path, not the caller's string.
        /// </summary>
        protected void AddEventTriggerToDigitalIn(BsonDocument bson, string path, byte digitalIn, byte EventId)
        {
            path += ".IO.";
            bson.SetElement(path + "DigitalIn" + digitalIn.ToString() + ".EVT", EventId);
        }

        #endregion Container write

        #region Container read

        /// <summary>
        /// Checks rather than loads. Both pin blocks must hold exactly the values
        /// WriteDigitalInputsToContainer writes, or a ProfileConstandException naming the
        /// mismatched field stops the read. When ProfileHelper.checkInactive() returns true, the
        /// whole check is skipped.
        /// </summary>
        protected override void ReadDigitalInputsFromContainer(AtgContainer configContainer)
        {
            if (ProfileHelper.checkInactive())
            {
                return;
            }

            // Read digital in
            for (byte i = 1; i <= 2; i++)
            {
                DigitalIn digitalIn = configContainer.GetBlock<DigitalIn>(new BlockAddress(DigitalInputComponent, i, 0));
                if (digitalIn.Pintype != PinType.INPUT)
                {
                    throw new ProfileConstandException("DigitalIn.Pintype");
                }
                if (digitalIn.Polarity != true)
                {
                    throw new ProfileConstandException("DigitalIn.Polarity");
                }
                if (digitalIn.Debouncetimems != DebounceTimeMs)
                {
                    throw new ProfileConstandException("DigitalIn.Debouncetimems");
                }
            }
        }

        /// <summary>
        /// For the event trigger, the function block is only checked, and only while
        /// checkInactive() is false. Its Funcid must be the trigger's id or OFF, and its Commandid
        /// must be that id as an int or 0. The pin flags come from the DataCaptureEvt block
        /// instead. Other functions are read by the base implementation.
        /// </summary>
        protected override void ReadFunctionFromContainer(WendyMonitorFunctionProperty fct, AtgContainer configContainer)
        {
            if (fct is FunctionPropertyTrigger)
            {
                // Read Function
                Function fctContainer = configContainer.GetBlock<Function>(fct.BlockAddress);
                if (!ProfileHelper.checkInactive())
                {
                    if (fctContainer.Funcid != fct.FunctionId && fctContainer.Funcid != FunctionId.OFF)
                    {
                        throw new ProfileConstandException("Function.Funcid");
                    }
                    if (fctContainer.Commandid != (int)fct.FunctionId && fctContainer.Commandid != 0)
                    {
                        throw new ProfileConstandException("Function.Commandid");
                    }
                }
                // Read DataCaptureEvt from container
                DataCaptureEvt evtTrigger = configContainer.GetBlock<DataCaptureEvt>(DataCaptureEvtComponent, 1);
                // Pins are assigned first and UseOff last, so the change handler sees the pins
                // already settled. UseOff becomes true only when neither pin has a matching data
                // source. In that case setting it clears nothing further, and setting it false
                // leaves the pins as read.
                fct.UseDin1 = CheckBlockAddress(evtTrigger, EventTriggerDin1);
                fct.UseDin2 = CheckBlockAddress(evtTrigger, EventTriggerDin2);
                fct.UseOff = (!fct.UseDin1 && !fct.UseDin2);
            }
            else
            {
                base.ReadFunctionFromContainer(fct, configContainer);
            }
        }

        #endregion Container read

        #region IDigitalInputProfile

        /// <summary>
        /// Summary for pin 1. With exactly one function on the pin, its display name is shown;
        /// otherwise the localized count text is formatted, including for zero. Example: the
        /// sixteen latch resets start on pin 1, so before a container is read the count is at least
        /// 16.
        /// </summary>
        public override string Line1
        {
            get
            {
                int functionCount = AllAvailableFunctions.Count(f => f.UseDin1);
                if (functionCount == 1)
                    return AllAvailableFunctions.First(f => f.UseDin1).DisplayName;
                return string.Format(i18nManager.GetResourceDictionary("GalveTo")["lblDigitalInFct"] as string, functionCount);
            }
        }

        /// <summary>
        /// Column label: the localized input-pin format filled with pin number 1.
        /// </summary>
        public override string LblLine1
        {
            get
            {
                return string.Format(i18nManager.GetResourceDictionary("GalveTo")["lblInputPin"] as string, 1);
            }
        }

        /// <summary>
        /// Same rule as Line1, counting functions with UseDin2.
        /// </summary>
        public override string Line2
        {
            get
            {
                int functionCount = AllAvailableFunctions.Count(f => f.UseDin2);
                if (functionCount == 1)
                    return AllAvailableFunctions.First(f => f.UseDin2).DisplayName;
                return string.Format(i18nManager.GetResourceDictionary("GalveTo")["lblDigitalInFct"] as string, functionCount);
            }
        }

        public override string LblLine2
        {
            get
            {
                return string.Format(i18nManager.GetResourceDictionary("GalveTo")["lblInputPin"] as string, 2);
            }
        }

        /// <summary>
        /// True when any function shows pin 3. The creation loop clears VisibleDin3 on every
        /// function, so this stays false unless the flag is set elsewhere. OfType also skips null
        /// entries.
        /// </summary>
        public override bool ShowCol3
        {
            get
            {
                return AllAvailableFunctions.OfType<WendyMonitorFunctionProperty>().Any(f => f.VisibleDin3);
            }
        }

        public override bool ShowCol4
        {
            get
            {
                return AllAvailableFunctions.OfType<WendyMonitorFunctionProperty>().Any(f => f.VisibleDin4);
            }
        }

        public override bool ShowCol5
        {
            get
            {
                return AllAvailableFunctions.OfType<WendyMonitorFunctionProperty>().Any(f => f.VisibleDin5);
            }
        }

        public object BobTempProcProfile
        {
            get;
            private set;
        }
        #endregion

        /// <summary>
        /// Builds one report row per function that appears in the digital-input list, is assigned
        /// to a pin and does not have the OFF id; reset-all is skipped through its AddToDigitalIn
        /// flag. Rows are numbered from 400 in collection order. Example: bypass on pin 2 and latch
        /// 1 on pin 1 give PropsOrder 400 and 401.
        /// </summary>
        protected override List<CommonAdministrativeInterface.Reporting.ReportItem> GetReportItems(int hierarchie)
        {
            List<CommonAdministrativeInterface.Reporting.ReportItem> reportItems = new List<CommonAdministrativeInterface.Reporting.ReportItem>();

            int orderID = 400;

            // add digin assignments
            foreach (var item in AllAvailableFunctions.Where(f => f.AddToDigitalIn && !f.UseOff && f.FunctionId != FunctionId.OFF))
            {
                // Without any config group, Group stays null and GroupOrder falls back to 400.
                reportItems.Add(new CommonAdministrativeInterface.Reporting.ReportItem()
                {
                    Group = ConfigGroups.FirstOrDefault()?.DisplayName,
                    Description = item.DisplayName,
                    StringValue = GetInputPins(item),
                    GroupKey = "lblDigitalIn",
                    GroupOrder = ConfigGroups.FirstOrDefault()?.UiOrder ?? 400,
                    PropsOrder = orderID++,
                });
            }
            return reportItems;
        }

        /// <summary>
        /// Lists every pin the function uses, in pin order, joined with a comma and a space.
        /// Example: UseDin1 and UseDin2 give the input-pin text for 1, then for 2. A function with
        /// no pin flag set gives an empty string.
        /// </summary>
        protected virtual string GetInputPins(WendyMonitorFunctionProperty item)
        {
            string inputPinFormat = i18nManager.GetResourceDictionary("GalveTo")["lblInputPin"] as string;
            List<string> source = new List<string>();
            if (item.UseDin1)
                source.Add(string.Format(inputPinFormat, 1));
            if (item.UseDin2)
                source.Add(string.Format(inputPinFormat, 2));
            if (item.UseDin3)
                source.Add(string.Format(inputPinFormat, 3));
            if (item.UseDin4)
                source.Add(string.Format(inputPinFormat, 4));
            if (item.UseDin5)
                source.Add(string.Format(inputPinFormat, 5));
            return string.Join(", ", source);
        }

        /// <summary>
        /// Blocking is reported whenever bypass is assigned to any pin. The result is false before
        /// CreateAllAvailableFunctions has created bypass. Bypass_PropertyChanged announces changes
        /// of these same flags.
        /// </summary>
        public override bool IsExternalBlockingSelected(int channelNo = -1)
        {
            return Bypass != null && (Bypass.UseDin1 || Bypass.UseDin2 || Bypass.UseDin3 || Bypass.UseDin4 || Bypass.UseDin5);
        }

    }
}
