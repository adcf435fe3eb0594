/*
 * Configures which of five digital input pins drives each speed-profile function, and reads and
 * writes that choice to and from a configuration container. Each function is a property object
 * with a fixed block address in component 14. The UI marks a pin with the UseDin1-5 flags or marks
 * the function off with UseOff. GetInputAddrForFct and SetInputAddrForFct translate between those
 * flags and pin addresses of the form (2, pin, 1). The event-trigger function is handled on its
 * own path: its pins are stored as data sources in the DataCaptureEvt block at (97, 1) and in
 * status metadata. Redundant mode drops the second test-value functions and switches label keys.
 */
using DravaRia.AtgCommunication;
using PelraVia.GeneratedCode;
using BsonParser;
using CommonAdministrativeInterface.Reporting;
using CommonDAVFramework.Attributes;
using CommonDeviceInterface.Profile;
using CommonProfileModule.Profile.OPCData;
using CommonUIInterfaces.I18n;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using WendyBaseInterface.WendyProfile;
using WendyProfileModule;
using WendyProfileModule.Common;
using WendyProfileModule.Interfaces;
using static WendyProfileModule.ProfileHelper;

namespace CommonProfileModule.Profile.Speed
{
    [I18N("CommonProfileModule")]
    public class SpeedDigitalInViewModel : AbstarctDigitalInProcessingPart<WendyMonitorFunctionProperty>
    {
        /// <summary>
        /// Written to all five DigitalIn blocks on save and required on load; a container holding
        /// any other debounce value makes ReadDigitalInputsFromContainer throw.
        /// </summary>
        private const short DebounceTimeMs = 20;
        /// <summary>
        /// Decides whether the second test-value functions are listed and which label keys are
        /// used. The setter only stores the flag, so labels already passed to function objects keep
        /// the value they had when those objects were created.
        /// </summary>
        private bool _isRedundant;
        public bool IsRedundant { get => _isRedundant; set => _isRedundant = value; }
        /// <summary>
        /// Block addresses shared by all instances and assigned once in the static constructor, all
        /// in component 14 with consecutive indices.
        /// </summary>
        public static BlockAddress _ba_FunctionBypass;
        public static BlockAddress _ba_FunctionResetLatch1;
        public static BlockAddress _ba_FunctionResetLatch2;
        public static BlockAddress _ba_FunctionResetRotationalDirection;
        public static BlockAddress _ba_FunctionResetMaxSpeed1;
        public static BlockAddress _ba_FunctionResetMaxSpeed2;
        public static BlockAddress _ba_FunctionAuthend;
        public static BlockAddress _ba_FunctionTestValue1Active;
        public static BlockAddress _ba_FunctionTestValue2Active;
        public static BlockAddress _ba_FunctionTestValue1Deactive;
        public static BlockAddress _ba_FunctionTestValue2Deactive;
        public static BlockAddress _ba_FunctionResetLatch4;
        public static BlockAddress _ba_FunctionResetLatch5;
        public static BlockAddress _ba_FunctionResetLatchAll;
        public static BlockAddress _ba_SnapShot;
        public static BlockAddress _ba_EvtTrigger;
        public static BlockAddress _ba_FunctionOff;
        /// <summary>
        /// Backing fields are replaced with new objects each time CreateAllAvailableFunctions runs;
        /// the read-only properties below expose them.
        /// </summary>
        private WendyMonitorFunctionProperty _identify;
        private WendyMonitorFunctionProperty _bypass;
        private WendyMonitorFunctionProperty _resetLatchOut1;
        private WendyMonitorFunctionProperty _resetLatchOut2;
        private WendyMonitorFunctionProperty _resetLatchOut4;
        private WendyMonitorFunctionProperty _resetLatchOut5;
        private WendyMonitorFunctionProperty _resetLatchAll;
        private WendyMonitorFunctionProperty _resetRotationalDirection;
        private WendyMonitorFunctionProperty _resetMaxSpeed1;
        private WendyMonitorFunctionProperty _resetMaxSpeed2;
        private WendyMonitorFunctionProperty _testValue1Active;
        private WendyMonitorFunctionProperty _testValue2Active;
        private WendyMonitorFunctionProperty _testValue1Deactive;
        private WendyMonitorFunctionProperty _testValue2Deactive;
        private WendyMonitorFunctionProperty _SnapShot;
        /// <summary>
        /// The one function of type FunctionPropertyTrigger, which the read and write overrides
        /// detect with a type check and handle through DataCaptureEvt instead of the base path.
        /// </summary>
        private FunctionPropertyTrigger _evtTrigger;
        /// <summary>
        /// Resolved from the service locator when the instance is created; used for the name,
        /// summary lines and pin text.
        /// </summary>
        Ii18nManager i18nManager = CommonServiceLocator.ServiceLocator.Current.GetInstance<Ii18nManager>();
        public SpeedDigitalInViewModel(bool isRedundant = false)
        {
            // The flag is stored before UpdateAvailableFunctions runs, so anything that reads
            // IsRedundant during that call sees the constructor argument.
            _isRedundant = isRedundant;
            UpdateAvailableFunctions();
        }


        /// <summary>
        /// The pin counter starts at 1 and is post-incremented, so Authend gets index 1, Bypass 2,
        /// ResetMaxSpeed1 3, and so on up to EvtTrigger at 16. Reordering these lines changes the
        /// addresses written to containers.
        /// </summary>
        static SpeedDigitalInViewModel()
        {
            var pin = (byte)1;
            _ba_FunctionAuthend = new BlockAddress((byte)14, pin++, (short)1);
            _ba_FunctionBypass = new BlockAddress((byte)14, pin++, (short)1);
            _ba_FunctionResetMaxSpeed1 = new BlockAddress((byte)14, pin++, (short)1);
            _ba_FunctionResetMaxSpeed2 = new BlockAddress((byte)14, pin++, (short)1);
            _ba_FunctionResetRotationalDirection = new BlockAddress((byte)14, pin++, (short)1);
            _ba_FunctionTestValue1Active = new BlockAddress((byte)14, pin++, (short)1);
            _ba_FunctionTestValue2Active = new BlockAddress((byte)14, pin++, (short)1);
            _ba_FunctionTestValue1Deactive = new BlockAddress((byte)14, pin++, (short)1);
            _ba_FunctionTestValue2Deactive = new BlockAddress((byte)14, pin++, (short)1);
            _ba_FunctionResetLatch1 = new BlockAddress((byte)14, pin++, (short)1);
            _ba_FunctionResetLatch2 = new BlockAddress((byte)14, pin++, (short)1);
            _ba_FunctionResetLatch4 = new BlockAddress((byte)14, pin++, (short)1);
            _ba_FunctionResetLatch5 = new BlockAddress((byte)14, pin++, (short)1);
            _ba_FunctionResetLatchAll = new BlockAddress((byte)14, pin++, (short)1);
            _ba_SnapShot = new BlockAddress((byte)14, pin++, (short)1);
            _ba_EvtTrigger = new BlockAddress((byte)14, pin++, (short)1);
            _ba_FunctionOff = new BlockAddress((byte)0, (byte)0, (short)0);
        }

        [DisplayName("lblBypass"), Order(10), Group("DigitalIn")]
        public WendyMonitorFunctionProperty Identify => _identify;

        [DisplayName("lblBypass"), Order(20), Group("DigitalIn")]
        public WendyMonitorFunctionProperty Bypass => _bypass;

        [DisplayName("lblResetlatchout1"), Order(100), Group("DigitalIn")]
        public WendyMonitorFunctionProperty ResetLatchOut1 => _resetLatchOut1;
        [DisplayName("lblResetlatchout2"), Order(110), Group("DigitalIn")]
        public WendyMonitorFunctionProperty ResetLatchOut2 => _resetLatchOut2;
        [DisplayName("lblResetlatchout4"), Order(120), Group("DigitalIn")]
        public WendyMonitorFunctionProperty ResetLatchOut4 => _resetLatchOut4;
        [DisplayName("lblResetlatchout5"), Order(130), Group("DigitalIn")]
        public WendyMonitorFunctionProperty ResetLatchOut5 => _resetLatchOut5;
        public WendyMonitorFunctionProperty ResetLatchAll => _resetLatchAll;
        [DisplayName("lblResetrotationdirectionBtn"), Order(50), Group("DigitalIn")]
        public WendyMonitorFunctionProperty ResetRotationalDirection => _resetRotationalDirection;
        [DisplayName("lblResetminmaxvaluesmeasurement1"), Order(30), Group("DigitalIn")]
        public WendyMonitorFunctionProperty ResetMaxSpeed1 => _resetMaxSpeed1;
        [DisplayName("lblResetminmaxvaluesmeasurement2"), Order(40), Group("DigitalIn")]
        public WendyMonitorFunctionProperty ResetMaxSpeed2 => _resetMaxSpeed2;
        [DisplayName("!ActivateTestValueLabel"), Order(60), Group("DigitalIn")]
        public WendyMonitorFunctionProperty TestValue1Active => _testValue1Active;

        [DisplayName("lblActivatetestvalue2"), Order(70), Group("DigitalIn")]
        public WendyMonitorFunctionProperty TestValue2Active => _testValue2Active;
        [DisplayName("!DeactivateTestValueLabel"), Order(80), Group("DigitalIn")]
        public WendyMonitorFunctionProperty TestValue1Deactive => _testValue1Deactive;
        [DisplayName("lblDeactivatetestvalue2"), Order(90), Group("DigitalIn")]
        public WendyMonitorFunctionProperty TestValue2Deactive => _testValue2Deactive;
        public WendyMonitorFunctionProperty SnapShot => _SnapShot;
        public WendyMonitorFunctionProperty EventTrigger => _evtTrigger;

        /// <summary>
        /// Non-redundant profiles use the numbered label keys, such as the one ending in 1, and
        /// redundant profiles use the unnumbered ones. Both ribbon group keys become empty strings
        /// in redundant mode.
        /// </summary>
        public string ActivateTestValueLabel => !IsRedundant ? "lblActivatetestvalue1" : "lblActivatetestvalue";
        public string DeactivateTestValueLabel => !IsRedundant ? "lblDeactivatetestvalue1" : "lblDeactivatetestvalue";
        public string ActivateTestValueRibbonGroup => !IsRedundant ? "lblActivateTestValues" : string.Empty;
        public string DeactivateTestValueRibbonGroup => !IsRedundant ? "lblDeactivateTestValues" : string.Empty;

        /// <summary>
        /// Virtual so a derived profile can supply a different blocking function. The bypass
        /// defaults to pin 2 and is subscribed through the weak-event PropertyChangedEventManager.
        /// Its address is published in ProfileFunctions.Ba_ExternBlockingFct.
        /// </summary>
        protected virtual void AddExternalBlockingFunctions(ObservableCollection<WendyMonitorFunctionProperty> allFunctions)
        {
            _bypass = new WendyMonitorFunctionProperty(FunctionId.BYPASS, _ba_FunctionBypass, "CommonProfileModule", "lblBypass")
            {
                UseDin2 = true,
                UseOff = false
            };
            PropertyChangedEventManager.AddHandler(_bypass, _bypass_PropertyChanged, string.Empty);
            allFunctions.Add(_bypass);
            ProfileFunctions.Ba_ExternBlockingFct = _ba_FunctionBypass;
        }

        /// <summary>
        /// Only pin flag changes, whose property names start with UseDin, raise the
        /// external-blocking notification; a change to UseOff alone does not.
        /// </summary>
        protected void _bypass_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName.StartsWith("UseDin"))
            {
                RaiseOnExternalBlockingChanged();
            }
        }

        /// <summary>
        /// True when the bypass is assigned to any of the five pins. Returns false before
        /// CreateAllAvailableFunctions has created the bypass, because Bypass is still null then.
        /// </summary>
        public override bool IsExternalBlockingSelected(int channelNo)
        {
            return (Bypass != null) && (Bypass.UseDin1 || Bypass.UseDin2 || Bypass.UseDin3 || Bypass.UseDin4 || Bypass.UseDin5);
        }

        /// <summary>
        /// Builds fresh function objects with their default pins: bypass on 2, rotation reset on 5,
        /// test value 1 active on 4, test value 2 active on 1, and all four latch resets on 3.
        /// Functions created with AddToDigitalIn set to false are left out of the report. The order
        /// of the Add calls sets the list order.
        /// </summary>
        protected override ObservableCollection<WendyMonitorFunctionProperty> CreateAllAvailableFunctions()
        {
            _identify = new WendyMonitorFunctionProperty(FunctionId.AUTHEND, _ba_FunctionAuthend, "CommonProfileModule", "lblIdentify");

            _resetMaxSpeed1 = new WendyMonitorFunctionProperty(FunctionId.RESET_MAX_MEASUREMENT1, _ba_FunctionResetMaxSpeed1, "CommonProfileModule", "lblResetminmaxvaluesmeasurement1");
            _resetMaxSpeed2 = new WendyMonitorFunctionProperty(FunctionId.RESET_MAX_MEASUREMENT2, _ba_FunctionResetMaxSpeed2, "CommonProfileModule", "lblResetminmaxvaluesmeasurement2");
            _resetRotationalDirection = new WendyMonitorFunctionProperty(FunctionId.RESET_ROTATION_DIRECTION, _ba_FunctionResetRotationalDirection, "CommonProfileModule", "lblResetrotationdirectionBtn")
            {
                UseDin5 = true,
                UseOff = false
            };

            // The label key is read from IsRedundant now and is fixed into the object, not re-read
            // later.
            _testValue1Active = new WendyMonitorFunctionProperty(FunctionId.TESTVALUE1_ACTIVE, _ba_FunctionTestValue1Active, "CommonProfileModule", ActivateTestValueLabel)
            {
                UseDin4 = true,
                UseOff = false
            };
            _testValue2Active = new WendyMonitorFunctionProperty(FunctionId.TESTVALUE2_ACTIVE, _ba_FunctionTestValue2Active, "CommonProfileModule", "lblActivatetestvalue2")
            {
                UseDin1 = true,
                UseOff = false
            };
            // The second test-value objects are created even in redundant mode, so their
            // properties are never null, but they are only added to the list below when
            // IsRedundant is false.
            _testValue1Deactive = new WendyMonitorFunctionProperty(FunctionId.TESTVALUE1_DEACTIVE, _ba_FunctionTestValue1Deactive, "CommonProfileModule", DeactivateTestValueLabel)
            {
                AddToDigitalIn = false
            };
            _testValue2Deactive = new WendyMonitorFunctionProperty(FunctionId.TESTVALUE2_DEACTIVE, _ba_FunctionTestValue2Deactive, "CommonProfileModule", "lblDeactivatetestvalue2")
            {
                AddToDigitalIn = false
            };
            _resetLatchOut1 = new WendyMonitorFunctionProperty(FunctionId.RESET_LATCH_OUT1, _ba_FunctionResetLatch1, "CommonProfileModule", "lblResetlatchout1")
            {
                UseDin3 = true,
                UseOff = false
            };
            _resetLatchOut2 = new WendyMonitorFunctionProperty(FunctionId.RESET_LATCH_OUT2, _ba_FunctionResetLatch2, "CommonProfileModule", "lblResetlatchout2")
            {
                UseDin3 = true,
                UseOff = false
            };
            _resetLatchOut4 = new WendyMonitorFunctionProperty(FunctionId.RESET_LATCH_OUT4, _ba_FunctionResetLatch4, "CommonProfileModule", "lblResetlatchout4")
            {
                UseDin3 = true,
                UseOff = false
            };
            _resetLatchOut5 = new WendyMonitorFunctionProperty(FunctionId.RESET_LATCH_OUT5, _ba_FunctionResetLatch5, "CommonProfileModule", "lblResetlatchout5")
            {
                UseDin3 = true,
                UseOff = false
            };
            _resetLatchAll = new WendyMonitorFunctionProperty(FunctionId.DEPRECATED_RESET_LATCH_ALL, _ba_FunctionResetLatchAll, "CommonProfileModule", "lblResetlatchall")
            {
                AddToDigitalIn = false
            };
            _SnapShot = new WendyMonitorFunctionProperty(FunctionId.GET_SNAPSHOT, _ba_SnapShot, "CommonProfileModule", "lblSnapShot")
            {
                AddToDigitalIn = false
            };
            _evtTrigger = new FunctionPropertyTrigger(FunctionId.DI_AS_TRIGGER, _ba_EvtTrigger, "CommonProfileModule", "lblDigitalinaseventtrigger");
            // Subscribed with a normal event handler, unlike the bypass. The handler keeps UseOff
            // and the pin flags mutually exclusive.
            _evtTrigger.PropertyChanged += _evtTrigger_PropertyChanged;
            var allFunctions = new ObservableCollection<WendyMonitorFunctionProperty>();
            // The bypass is inserted second, after Identify, through the virtual hook, so an
            // override changes what occupies that position.
            allFunctions.Add(Identify);
            AddExternalBlockingFunctions(allFunctions);
            allFunctions.Add(ResetMaxSpeed1);
            allFunctions.Add(ResetMaxSpeed2);
            allFunctions.Add(ResetRotationalDirection);
            allFunctions.Add(TestValue1Active);
            if (!IsRedundant)
                allFunctions.Add(TestValue2Active);
            allFunctions.Add(TestValue1Deactive);
            if (!IsRedundant)
                allFunctions.Add(TestValue2Deactive);
            allFunctions.Add(ResetLatchOut1);
            allFunctions.Add(ResetLatchOut2);
            allFunctions.Add(ResetLatchOut4);
            allFunctions.Add(ResetLatchOut5);
            allFunctions.Add(ResetLatchAll);
            allFunctions.Add(SnapShot);
            allFunctions.Add(EventTrigger);

            return allFunctions;
        }

        /// <summary>
        /// Keeps the trigger's off flag and pin flags consistent. The trigger may have several pins
        /// at once; only the off state excludes them. Each of its own writes happens with the
        /// handler detached, so they do not re-enter it.
        /// </summary>
        private void _evtTrigger_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            FunctionPropertyTrigger fpt = sender as FunctionPropertyTrigger;
            if (fpt != null)
            {
                if (e.PropertyName == "UseOff")
                {                   
                    // Turning off clears every pin. For example, with pin 3 set, setting UseOff to
                    // true clears pin 3, and the pin check below then finds none and leaves UseOff
                    // true.
                    if (fpt.UseOff)
                    {
                        _evtTrigger.PropertyChanged -= _evtTrigger_PropertyChanged;
                        fpt.UseDin1 = false;
                        fpt.UseDin2 = false;
                        fpt.UseDin3 = false;
                        fpt.UseDin4 = false;
                        fpt.UseDin5 = false;
                        _evtTrigger.PropertyChanged += _evtTrigger_PropertyChanged;

                    }
                    // If any pin is still set while UseOff is true, UseOff is cleared so the pins
                    // win.
                    if (fpt.UseDin1 || fpt.UseDin2 || fpt.UseDin3 || fpt.UseDin4 || fpt.UseDin5)
                    {
                        if (fpt.UseOff)
                        {
                            _evtTrigger.PropertyChanged -= _evtTrigger_PropertyChanged;
                            fpt.UseOff = false;
                            _evtTrigger.PropertyChanged += _evtTrigger_PropertyChanged;
                        }
                    }

                }
               
                // Setting any pin while the trigger is off clears the off flag. For example,
                // setting UseDin2 to true with UseOff true leaves pin 2 on and UseOff false. Other
                // pins are not touched.
                if (e.PropertyName.StartsWith("UseDin"))
                {
                    if (fpt.UseDin1 || fpt.UseDin2 || fpt.UseDin3 || fpt.UseDin4 || fpt.UseDin5)
                    {
                        if (fpt.UseOff)
                        {
                            _evtTrigger.PropertyChanged -= _evtTrigger_PropertyChanged;
                            fpt.UseOff = false;
                            _evtTrigger.PropertyChanged += _evtTrigger_PropertyChanged;
                        }
                    }
                }
            }
        }


        /// <summary>
        /// Defining pins for the selected Function
        /// </summary>
        /// <param name="fct"> Selected function</param>
        protected override BlockAddress GetInputAddrForFct(WendyMonitorFunctionProperty fct)
        {
            // The cast does nothing beyond the parameter type, so a null function falls through to
            // the zero address.
            WendyMonitorFunctionProperty currFct = fct as WendyMonitorFunctionProperty;
            if (currFct != null)
            {
                // The first set flag wins, checked from pin 1 to pin 5. With pins 2 and 4 both
                // set, this returns (2, 2, 1).
                if (currFct.UseDin1) return new BlockAddress(2, 1, 1);
                if (currFct.UseDin2) return new BlockAddress(2, 2, 1);
                if (currFct.UseDin3) return new BlockAddress(2, 3, 1);
                if (currFct.UseDin4) return new BlockAddress(2, 4, 1);
                if (currFct.UseDin5) return new BlockAddress(2, 5, 1);
            }
            // With no pin selected, the zero address is returned. Passed back to
            // SetInputAddrForFct, its component is not 2, so the function is set to off.
            return new BlockAddress(0, 0, 0);
        }



        /// <summary>
        /// Setter function of DigitalInput functions selction UI item
        /// </summary>
        /// <param name="fct"> Selected Function</param>
        /// <param name="addr"> Selcted Din pin address for the function</param>
        protected override void SetInputAddrForFct(WendyMonitorFunctionProperty fct, BlockAddress addr)
        {
            WendyMonitorFunctionProperty currFct = fct as WendyMonitorFunctionProperty;
            if (currFct != null)
            {
                // Every flag is cleared first, so afterwards exactly one of the five pins or
                // UseOff is set.
                currFct.UseDin1 = false;
                currFct.UseDin2 = false;
                currFct.UseDin3 = false;
                currFct.UseDin4 = false;
                currFct.UseDin5 = false;
                currFct.UseOff = false;
                // Only component 2 with index 1 to 5 selects a pin. For example, (2, 3, 1) sets
                // UseDin3, while (2, 7, 1) or any other component sets UseOff.
                if (addr.Component == 2)
                {
                    switch (addr.Index)
                    {
                        case 1:
                            currFct.UseDin1 = true;
                            break;
                        case 2:
                            currFct.UseDin2 = true;
                            break;
                        case 3:
                            currFct.UseDin3 = true;
                            break;
                        case 4:
                            currFct.UseDin4 = true;
                            break;
                        case 5:
                            currFct.UseDin5 = true;
                            break;
                        default:
                            currFct.UseOff = true;
                            break;
                    }

                }
                else
                {
                    currFct.UseOff = true;
                }
            }
        }


        /// <summary>
        /// Writing digital input container 
        /// </summary>
        protected override void WriteDigitalInputsToContainer(AtgContainer configContainer)
        {
            // All five input blocks at (2, pin, 0) get the same fixed pin type, polarity and
            // debounce, whatever functions are assigned. Function inputs use (2, pin, 1) instead.
            for (byte din = 1; din <= 5; din++)
            {
                DigitalIn dinBlock = configContainer.GetBlock<DigitalIn>(new BlockAddress(2, din, 0));
                dinBlock.Pintype = PinType.INPUT;
                dinBlock.Polarity = true;
                dinBlock.Debouncetimems = DebounceTimeMs;
            }
        }


        /// <summary>
        /// writing functions to Parametrization conatiner
        /// </summary>
        /// <param name="fct">Setting event trigger propery to Digital in container.
        /// The Event Trigger can used to trigger FunctionExternReset if UseDim is true returns DataSaveEvt block adrress</param>
        /// <param name="configContainer"> Container</param>
        protected override void WriteFunctionToContainer(WendyMonitorFunctionProperty fct, AtgContainer configContainer)
        {
            // Non-trigger functions go straight to the base writer. A trigger that is off writes
            // nothing at all, not even through the base call.
            var tmpFct = fct as FunctionPropertyTrigger;
            if (tmpFct != null)
            {
                if (!fct.UseOff)
                {
                    // Metadata is read once, extended for each selected pin, then stored back with
                    // SetStatusMetaData. That store must follow all the AddEventTriggerToDigitalIn
                    // calls, or the later additions are lost.
                    BsonDocument meta = ProfileHelper.GetStatusMetaData(configContainer);

                    DataCaptureEvt dataCapEvt = configContainer.GetBlock<DataCaptureEvt>(97, 1);

                    // For each selected pin, an event trigger entry is added and the
                    // DataCaptureEvt data-source slot for that pin's event index is pointed at the
                    // pin's input address. Several pins can be written in one call.
                    if (fct.UseDin1)
                    {
                        HardwareState.AddEventTriggerToDigitalIn(meta, "Data", 1, EventIdHelper.GetIDEventID((uint)EventIdHelper.DIGITAL_IN_1));
                        dataCapEvt.Datasource[EventIdHelper.GetIDEventIndex((uint)EventIdHelper.DIGITAL_IN_1)] = new BlockAddress(2, 1, 1);
                    }
                    if (fct.UseDin2)
                    {
                        HardwareState.AddEventTriggerToDigitalIn(meta, "Data", 2, EventIdHelper.GetIDEventID((uint)EventIdHelper.DIGITAL_IN_2));
                        dataCapEvt.Datasource[EventIdHelper.GetIDEventIndex((uint)EventIdHelper.DIGITAL_IN_2)] = new BlockAddress(2, 2, 1);
                    }
                    if (fct.UseDin3)
                    {
                        HardwareState.AddEventTriggerToDigitalIn(meta, "Data", 3, EventIdHelper.GetIDEventID((uint)EventIdHelper.DIGITAL_IN_3));
                        dataCapEvt.Datasource[EventIdHelper.GetIDEventIndex((uint)EventIdHelper.DIGITAL_IN_3)] = new BlockAddress(2, 3, 1);
                    }
                    if (fct.UseDin4)
                    {
                        HardwareState.AddEventTriggerToDigitalIn(meta, "Data", 4, EventIdHelper.GetIDEventID((uint)EventIdHelper.DIGITAL_IN_4));
                        dataCapEvt.Datasource[EventIdHelper.GetIDEventIndex((uint)EventIdHelper.DIGITAL_IN_4)] = new BlockAddress(2, 4, 1);
                    }
                    if (fct.UseDin5)
                    {
                        HardwareState.AddEventTriggerToDigitalIn(meta, "Data", 5, EventIdHelper.GetIDEventID((uint)EventIdHelper.DIGITAL_IN_5));
                        dataCapEvt.Datasource[EventIdHelper.GetIDEventIndex((uint)EventIdHelper.DIGITAL_IN_5)] = new BlockAddress(2, 5, 1);
                    }

                    ProfileHelper.SetStatusMetaData(configContainer, meta);
                    // The base writer runs after the metadata and data-capture block are updated,
                    // and only for a trigger that is not off.
                    base.WriteFunctionToContainer(fct, configContainer);
                }
            }
            else
            {
                base.WriteFunctionToContainer(fct, configContainer);
            }

        }

   

        /// <summary>
        /// Reading digital input container 
        /// </summary>
        protected override void ReadDigitalInputsFromContainer(AtgContainer configContainer)
        {
            // When checkInactive returns true, the input blocks are not validated at all.
            if (ProfileHelper.checkInactive()) return;
            for (byte din = 1; din <= 5; din++)
            {
                DigitalIn dinBlock = configContainer.GetBlock<DigitalIn>(new BlockAddress(2, din, 0));
                // Each check names the mismatched field in the exception. The values must match
                // exactly what WriteDigitalInputsToContainer writes.
                if (dinBlock.Pintype != PinType.INPUT) throw new ProfileConstandException("DigitalIn.Pintype");
                if (!dinBlock.Polarity) throw new ProfileConstandException("DigitalIn.Polarity");
                if (dinBlock.Debouncetimems != DebounceTimeMs) throw new ProfileConstandException("DigitalIn.Debouncetimems");
            }
        }
        /// <summary>
        /// Readiong event trigger form Parametrization Container.
        /// The Event Trigger can used to trigger FunctionExternReset if UseDim is true returns DataSaveEvt block adrress
        /// </summary>
        /// <param name="fct"> function need to be checked with configContainer</param>
        /// <param name="configContainer"> Container</param>
        protected override void ReadFunctionFromContainer(WendyMonitorFunctionProperty fct, AtgContainer configContainer)
        {
            // For the trigger, the function block is only validated, and the base reader is not
            // called. Its pin flags are rebuilt from the DataCaptureEvt data sources.
            var tmpFct = fct as FunctionPropertyTrigger;
            if (tmpFct != null)
            {
                Function fctBlock = configContainer.GetBlock<Function>(fct.BlockAddress);
                if (!ProfileHelper.checkInactive())
                {
                    // A stored function id must be the trigger's id or OFF, and a command id must
                    // equal the trigger's id or be 0; anything else throws. The check is skipped
                    // when checkInactive is true.
                    if (fctBlock.Funcid != fct.FunctionId && fctBlock.Funcid != FunctionId.OFF) throw new ProfileConstandException("Function.Funcid");
                    if ((int)fctBlock.Commandid != (int)fct.FunctionId && fctBlock.Commandid != 0) { throw new ProfileConstandException("Function.Commandid"); }
                }

                DataCaptureEvt dataCapEvt = configContainer.GetBlock<DataCaptureEvt>(97, 1);

                // Whether each pin is set is decided by CheckBlockAddress on that pin's event id
                // in the data-capture block.
                tmpFct.UseDin1 = CheckBlockAddress(dataCapEvt, (uint)EventIdHelper.DIGITAL_IN_1);
                tmpFct.UseDin2 = CheckBlockAddress(dataCapEvt, (uint)EventIdHelper.DIGITAL_IN_2);
                tmpFct.UseDin3 = CheckBlockAddress(dataCapEvt, (uint)EventIdHelper.DIGITAL_IN_3);
                tmpFct.UseDin4 = CheckBlockAddress(dataCapEvt, (uint)EventIdHelper.DIGITAL_IN_4);
                tmpFct.UseDin5 = CheckBlockAddress(dataCapEvt, (uint)EventIdHelper.DIGITAL_IN_5);
                // UseOff is assigned last and derived from the pins. For example, pins 1 and 3
                // found gives UseOff false, and none found gives true, whatever the change handler
                // did during the pin assignments.
                tmpFct.UseOff = (!tmpFct.UseDin1 && !tmpFct.UseDin2 && !tmpFct.UseDin3 && !tmpFct.UseDin4 && !tmpFct.UseDin5);
            }
            else
            {
                base.ReadFunctionFromContainer(fct, configContainer);
            }

        }



        protected override FrameworkElement CreateView()
        {
            // The view is bound to this instance, so its bindings read the function properties and
            // labels above.
            return new WendyMonitorDigitalInputView() { DataContext = this };
        }

        public string Name => (i18nManager.GetResourceDictionary("CommonProfileModule"))["lblDigitalInputs"] as string;
        /// <summary>
        /// Counts every entry in AllAvailableFunctions whose UseOff is false, including entries
        /// excluded from the report by AddToDigitalIn, and formats that count into the
        /// lblDigitalInFct text.
        /// </summary>
        public override string Line1 => string.Format((i18nManager.GetResourceDictionary("CommonProfileModule"))["lblDigitalInFct"] as string, AllAvailableFunctions.Count(f => !f.UseOff));
        /// <summary>
        /// The pin range text is passed as a literal with surrounding spaces into the lblInputPin
        /// format.
        /// </summary>
        public override string LblLine1 => string.Format((i18nManager.GetResourceDictionary("CommonProfileModule"))["lblInputPin"] as string, " 1-5 ");
        public override string Line2 => string.Empty;



        public override string LblLine2
        {
            get
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// One report item is made per function that is meant for the digital-input list, not off,
        /// and whose id is not OFF. PropsOrder starts at 400 and increases per item, so three
        /// qualifying functions get 400, 401 and 402. GroupOrder falls back to 400 when there are
        /// no config groups.
        /// </summary>
        protected override List<ReportItem> GetReportItems(int hierarchie)
        {
            var items = new List<ReportItem>();

            int propsOrder = 400;
            foreach (var item in AllAvailableFunctions.Where(f => f.AddToDigitalIn && !f.UseOff && f.FunctionId != FunctionId.OFF))
            {
                items.Add(new ReportItem
                {
                    Group = ConfigGroups.FirstOrDefault()?.DisplayName,
                    Description = item.DisplayName,
                    StringValue = GetInputPins(item),
                    GroupKey = "lblDigitalIn",
                    GroupOrder = ConfigGroups.FirstOrDefault() == null ? 400 : ConfigGroups.FirstOrDefault().UiOrder,
                    PropsOrder = propsOrder++
                });
            }



            return items;
        }

        /// <summary>
        /// Formats each selected pin with the lblInputPin text and joins them with commas. A
        /// trigger on pins 1 and 3 yields two entries, and a function with no pin yields an empty
        /// string.
        /// </summary>
        private string GetInputPins(WendyMonitorFunctionProperty item)
        {
            var pinDispaly = i18nManager.GetResourceDictionary("CommonProfileModule")["lblInputPin"] as string;
            var pins = new List<string>();
            if (item.UseDin1) pins.Add(string.Format(pinDispaly, 1));
            if (item.UseDin2) pins.Add(string.Format(pinDispaly, 2));
            if (item.UseDin3) pins.Add(string.Format(pinDispaly, 3));
            if (item.UseDin4) pins.Add(string.Format(pinDispaly, 4));
            if (item.UseDin5) pins.Add(string.Format(pinDispaly, 5));

            return string.Join(", ", pins);
        }
    }
}
