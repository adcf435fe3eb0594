/*
 * Builds the digital-input functions of a speed profile and maps each one to a digital input pin
 * 1-5, with Modbus or off as further choices for the bypass function. Each function is given a
 * fixed block address in component 14 when the class is first used. CreateAllAvailableFunctions
 * creates the function properties and the list that the base class works on. The overridden
 * Read/Write, Get/SetInputAddrForFct and report members convert between those properties, the
 * configuration container and report text. The bypass function also goes through a simulation item
 * whose software-switch block is attached from the container. The event-trigger function keeps its
 * pin choices and its off choice mutually exclusive through its own change handler.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Windows;
using PelraVia.GeneratedCode;
using BsonParser;
using CommonAdministrativeInterface.Reporting;
using CommonDAVFramework.Attributes;
using CommonDeviceInterface.Profile;
using CommonUIInterfaces.I18n;
using DixonProfileModule.Common;
using CommonProfileModule.Profile.OPCData;
using CommonServiceLocator;
using WendyProfileModule;
using WendyProfileModule.Common;
using DixonProfileModule.Interfaces;
using WendyBaseInterface.WendyProfile;
using StatusHelper = DixonProfileModule.Common.StatusHelper;

namespace DixonProfileModule.ProfileDixon.Speed
{
    /// <summary>
    /// Define the VM, which handles the SigleChannel Settings in the Settings-View in the Component-Ribbon
    /// </summary>
    ///
    [I18N("DixonProfileModule")]
    public class SpeedDigitalInViewModel : AbstractDigitalInProcessingPart<DixonMonitorFunctionProperty>
    {
        #region private fields, properties

        /// <summary>
        /// The logger
        /// </summary>
        private static readonly log4net.ILog Log = log4net.LogManager.GetLogger(MethodInfo.GetCurrentMethod().DeclaringType);
        /// <summary>
        /// Resolved from the service locator when each instance is constructed, so the locator must
        /// already be configured by then. It supplies the localized strings for Name, Line1,
        /// LblLine1 and GetInputPins.
        /// </summary>
        private Ii18nManager i18nManager = ServiceLocator.Current.GetInstance<Ii18nManager>();

        /// <summary>
        /// Is this task redundant?
        /// </summary>
        public bool IsRedundant { get; set; }

        /// <summary>
        /// These three get-only visibilities are fixed at Collapsed and never change after
        /// construction.
        /// </summary>
        public Visibility TableVisible { get; } = Visibility.Collapsed;
        public Visibility Error_ToMuchDis { get; } = Visibility.Collapsed;
        public Visibility Error_ToLessDis { get; } = Visibility.Collapsed;

        #endregion


        #region ctor

        /// <summary>
        /// The flag defaults to false, which is the non-redundant layout with two test values.
        /// </summary>
        public SpeedDigitalInViewModel(bool isRedundant = false)
            : base()
        {
            // IsRedundant is assigned before UpdateAvailableFunctions runs, so anything read
            // during that call already sees the requested mode. Both the test-value labels and
            // whether the second test-value functions are added depend on it.
            IsRedundant = isRedundant;
            UpdateAvailableFunctions();
        }

        #endregion

        #region Functions

        #region half-fixed

        /// <summary>
        /// Common IOTAG
        /// </summary>
        private const short DebounceTimeMs = 20;

        /// <summary>
        /// Bypass
        /// </summary>
        public static DravaRia.AtgCommunication.BlockAddress _ba_FunctionBypass;

        /// <summary>
        /// ResetLatchOut1
        /// </summary>
        public static DravaRia.AtgCommunication.BlockAddress _ba_FunctionResetLatch1;

        /// <summary>
        /// ResetLatchOut2
        /// </summary>
        public static DravaRia.AtgCommunication.BlockAddress _ba_FunctionResetLatch2;

        /// <summary>
        /// ResetRotationalDirection
        /// </summary>
        public static DravaRia.AtgCommunication.BlockAddress _ba_FunctionResetRotationalDirection;

        /// <summary>
        /// ResetMaxSpeed1
        /// </summary>
        public static DravaRia.AtgCommunication.BlockAddress _ba_FunctionResetMaxSpeed1;

        /// <summary>
        /// ResetMaxSpeed2
        /// </summary>
        public static DravaRia.AtgCommunication.BlockAddress _ba_FunctionResetMaxSpeed2;

        /// <summary>
        /// Identify
        /// </summary>
        public static DravaRia.AtgCommunication.BlockAddress _ba_FunctionAuthend;

        /// <summary>
        /// TestValue1Active
        /// </summary>
        public static DravaRia.AtgCommunication.BlockAddress _ba_FunctionTestValue1Active;

        /// <summary>
        /// TestValue2Active
        /// </summary>
        public static DravaRia.AtgCommunication.BlockAddress _ba_FunctionTestValue2Active;

        /// <summary>
        /// TestValue1Deactive
        /// </summary>
        public static DravaRia.AtgCommunication.BlockAddress _ba_FunctionTestValue1Deactive;

        /// <summary>
        /// TestValue2Deactive
        /// </summary>
        public static DravaRia.AtgCommunication.BlockAddress _ba_FunctionTestValue2Deactive;

        /// <summary>
        /// ResetLatchOut4
        /// </summary>
        public static DravaRia.AtgCommunication.BlockAddress _ba_FunctionResetLatch4;

        /// <summary>
        /// ResetLatchOut5
        /// </summary>
        public static DravaRia.AtgCommunication.BlockAddress _ba_FunctionResetLatch5;

        /// <summary>
        /// ResetLatchAll
        /// </summary>
        public static DravaRia.AtgCommunication.BlockAddress _ba_FunctionResetLatchAll;

        /// <summary>
        /// SnapShot
        /// </summary>
        public static DravaRia.AtgCommunication.BlockAddress _ba_SnapShot;

        /// <summary>
        /// Event trigger
        /// </summary>
        public static DravaRia.AtgCommunication.BlockAddress _ba_EvtTrigger;

        /// <summary>
        /// Function off
        /// </summary>
        public static DravaRia.AtgCommunication.BlockAddress _ba_FunctionOff;

        #endregion

        #region core

        /// <summary>
        /// Speed
        /// </summary>
        static SpeedDigitalInViewModel()
        {
            // Addresses are handed out in the order of the lines below because index is
            // post-incremented: Authend gets 1, Bypass 2, ResetMaxSpeed1 3, and so on up to
            // EvtTrigger at 16. Inserting or reordering a line shifts every address after it.
            byte index = 1;
            _ba_FunctionAuthend = new DravaRia.AtgCommunication.BlockAddress(            14, index++,            1);
            _ba_FunctionBypass = new DravaRia.AtgCommunication.BlockAddress(            14, index++,            1);
            _ba_FunctionResetMaxSpeed1 = new DravaRia.AtgCommunication.BlockAddress(            14, index++,            1);
            _ba_FunctionResetMaxSpeed2 = new DravaRia.AtgCommunication.BlockAddress(            14, index++,            1);
            _ba_FunctionResetRotationalDirection = new DravaRia.AtgCommunication.BlockAddress(            14, index++,            1);
            _ba_FunctionTestValue1Active = new DravaRia.AtgCommunication.BlockAddress(            14, index++,            1);
            _ba_FunctionTestValue2Active = new DravaRia.AtgCommunication.BlockAddress(            14, index++,            1);
            _ba_FunctionTestValue1Deactive = new DravaRia.AtgCommunication.BlockAddress(            14, index++,            1);
            _ba_FunctionTestValue2Deactive = new DravaRia.AtgCommunication.BlockAddress(            14, index++,            1);
            _ba_FunctionResetLatch1 = new DravaRia.AtgCommunication.BlockAddress(            14, index++,            1);
            _ba_FunctionResetLatch2 = new DravaRia.AtgCommunication.BlockAddress(            14, index++,            1);
            _ba_FunctionResetLatch4 = new DravaRia.AtgCommunication.BlockAddress(            14, index++,            1);
            _ba_FunctionResetLatch5 = new DravaRia.AtgCommunication.BlockAddress(            14, index++,            1);
            _ba_FunctionResetLatchAll = new DravaRia.AtgCommunication.BlockAddress(            14, index++,            1);
            _ba_SnapShot = new DravaRia.AtgCommunication.BlockAddress(            14, index++,            1);
            _ba_EvtTrigger = new DravaRia.AtgCommunication.BlockAddress(            14, index++,            1);
            // Uses the same (0, 0, 0) triple that GetInputAddrForFct returns when no input is
            // selected.
            _ba_FunctionOff = new DravaRia.AtgCommunication.BlockAddress(0, 0, 0);
        }

        /// <summary>
        /// Identify
        /// </summary>
        [Order(10), Group("DigitalIn"), DisplayName("lblBypass")]
        public DixonMonitorFunctionProperty Identify { get; private set; }

        /// <summary>
        /// Bypass
        /// </summary>
        [Order(20), Group("DigitalIn"), DisplayName("lblBypass")]
        public DixonMonitorFunctionProperty Bypass { get; private set; }

        /// <summary>
        /// ResetLatchOut1
        /// </summary>
        [Order(100), Group("DigitalIn"), DisplayName("lblResetlatchout1")]
        public DixonMonitorFunctionProperty ResetLatchOut1 { get; private set; }

        /// <summary>
        /// ResetLatchOut2
        /// </summary>
        [Order(110), Group("DigitalIn"), DisplayName("lblResetlatchout2")]
        public DixonMonitorFunctionProperty ResetLatchOut2 { get; private set; }

        /// <summary>
        /// ResetLatchOut4
        /// </summary>
        [Order(120), Group("DigitalIn"), DisplayName("lblResetlatchout4")]
        public DixonMonitorFunctionProperty ResetLatchOut4 { get; private set; }

        /// <summary>
        /// ResetLatchOut5
        /// </summary>
        [Order(130), Group("DigitalIn"), DisplayName("lblResetlatchout5")]
        public DixonMonitorFunctionProperty ResetLatchOut5 { get; private set; }

        /// <summary>
        /// ResetLatchAll
        /// </summary>
        public DixonMonitorFunctionProperty ResetLatchAll { get; private set; }

        /// <summary>
        /// ResetRotationalDirection
        /// </summary>
        [Order(50), Group("DigitalIn"), DisplayName("lblResetrotationdirectionBtn")]
        public DixonMonitorFunctionProperty ResetRotationalDirection { get; private set; }

        /// <summary>
        /// ResetMaxSpeed1
        /// </summary>
        [Order(30), Group("DigitalIn"), DisplayName("lblResetminmaxvaluesmeasurement1")]
        public DixonMonitorFunctionProperty ResetMaxSpeed1 { get; private set; }

        /// <summary>
        /// ResetMaxSpeed2
        /// </summary>
        [Order(40), Group("DigitalIn"), DisplayName("lblResetminmaxvaluesmeasurement2")]
        public DixonMonitorFunctionProperty ResetMaxSpeed2 { get; private set; }

        /// <summary>
        /// TestValue1Mode1
        /// </summary>
        [Order(60), Group("DigitalIn"), DisplayName("!ActivateTestValueLabel")]
        public DixonMonitorFunctionProperty TestValue1Active { get; private set; }

        /// <summary>
        /// TestValue2Mode1
        /// </summary>
        [Order(70), Group("DigitalIn"), DisplayName("lblActivatetestvalue2")]
        public DixonMonitorFunctionProperty TestValue2Active { get; private set; }

        /// <summary>
        /// TestValue1Mode
        /// </summary>
        [Order(80), Group("DigitalIn"), DisplayName("!DeactivateTestValueLabel")]
        public DixonMonitorFunctionProperty TestValue1Deactive { get; private set; }

        /// <summary>
        /// TestValue1Mode2
        /// </summary>
        [Order(90), Group("DigitalIn"), DisplayName("lblDeactivatetestvalue2")]
        public DixonMonitorFunctionProperty TestValue2Deactive { get; private set; }


        /// <summary>
        /// SnapShot
        /// </summary>
        public DixonMonitorFunctionProperty SnapShot { get; private set; }

        /// <summary>
        /// Backing field for EventTrigger. It is null until CreateAllAvailableFunctions runs, and
        /// each run replaces it with a new trigger.
        /// </summary>
        private FunctionPropertyTrigger _evtTrigger;

        /// <summary>
        /// Event trigger
        /// </summary>
        public DixonMonitorFunctionProperty EventTrigger
        {
            // A FunctionPropertyTrigger is returned as a DixonMonitorFunctionProperty, so it sits
            // in the same list as the other functions and can be told apart later with an is or as
            // check.
            get { return _evtTrigger; }
        }

        /// <summary>
        /// This label is read once, when TestValue1Active is built in CreateAllAvailableFunctions.
        /// Changing IsRedundant afterwards does not relabel an existing property until the
        /// functions are created again.
        /// </summary>
        public string ActivateTestValueLabel
        {
            get
            {
                return !IsRedundant ? "lblActivatetestvalue1"
                    : "lblActivatetestvalue";
            }
        }

        /// <summary>
        /// Used the same way as ActivateTestValueLabel, but for TestValue1Deactive.
        /// </summary>
        public string DeactivateTestValueLabel
        {
            get
            {
                return !IsRedundant ? "lblDeactivatetestvalue1"
                    : "lblDeactivatetestvalue";
            }
        }

        /// <summary>
        /// In redundant mode this returns an empty string instead of a resource key, because there
        /// is only one test value.
        /// </summary>
        public string ActivateTestValueRibbonGroup
        {
            get
            {
                return !IsRedundant ? "lblActivateTestValues"
                    : "";
            }
        }

        /// <summary>
        /// Mirrors ActivateTestValueRibbonGroup for the deactivate functions.
        /// </summary>
        public string DeactivateTestValueRibbonGroup
        {
            get
            {
                return !IsRedundant ? "lblDeactivateTestValues"
                    : "";
            }
        }

        #endregion

        #region Common

        #region half-fixed

        /// <summary>
        /// Add functions that can block other command (bypassing)
        /// </summary>
        /// <param name="allFunctions"></param>
        protected virtual void AddExternalBlockingFunctions(ObservableCollection<DixonMonitorFunctionProperty> allFunctions)
        {
            // The bypass function starts on DIN2 with off deselected. The trailing true argument
            // is passed only here and at no other creation site.
            Bypass = new DixonMonitorFunctionProperty(FunctionId.BYPASS,
                _ba_FunctionBypass, "DixonProfileModule", "lblBypass", 20, true) { UseDin2 = true, UseOff = false };
            // Uses the weak-event manager with an empty property name, so the handler sees every
            // property change of Bypass. The handler itself filters out everything except pin
            // changes.
            PropertyChangedEventManager.AddHandler(Bypass, _bypass_PropertyChanged, string.Empty);
            // Being virtual, this method lets a subclass add different blocking functions. It is
            // called right after Identify is added, so Bypass is the second entry in the list.
            allFunctions.Add(Bypass);
            // Publishes the bypass block address through the static ProfileFunctions holder so
            // that other code can look it up.
            ProfileFunctions.Ba_ExternBlockingFct = _ba_FunctionBypass;
        }
        /// <summary>
        /// Only changes to a UseDin property raise the external-blocking notification. Changes to
        /// UseOff or UseModbus on Bypass are ignored here.
        /// </summary>
        protected void _bypass_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName.StartsWith("UseDin"))
            {
                RaiseOnExternalBlockingChanged();
            }
        }

        /// <summary>
        /// Check if a external blocking is selected
        /// </summary>
        public override bool IsExternalBlockingSelected(int channelNo)
        {
            // The channelNo argument is not used. The result is false while Bypass is still null,
            // that is, before the functions have been created. A Modbus selection does not count,
            // because UseModbus is not checked.
            return Bypass != null && (Bypass.UseDin1 || Bypass.UseDin2 || Bypass.UseDin3 ||
                Bypass.UseDin4 || Bypass.UseDin5);
        }

        #region Functions

        /// <summary>
        /// Creates a new property for every function on each call and returns a new collection. The
        /// fifth constructor argument differs per function, and the initializers set the default
        /// pins: Bypass DIN2, TestValue2Active DIN1, ResetLatchOut1/2/4/5 DIN3, TestValue1Active
        /// DIN4 and ResetRotationalDirection DIN5.
        /// </summary>
        protected override ObservableCollection<DixonMonitorFunctionProperty> CreateAllAvailableFunctions()
        {
            #region Common settings

            // Identify is created without initializers, so its pin and off flags stay at whatever
            // the property class defaults to.
            Identify = new DixonMonitorFunctionProperty(FunctionId.AUTHEND,
                _ba_FunctionAuthend, "DixonProfileModule", "lblIdentify", 10);
            ResetMaxSpeed1 = new DixonMonitorFunctionProperty(FunctionId.RESET_MAX_MEASUREMENT1,
                _ba_FunctionResetMaxSpeed1, "DixonProfileModule", "lblResetminmaxvaluesmeasurement1", 30);
            ResetMaxSpeed2 = new DixonMonitorFunctionProperty(FunctionId.RESET_MAX_MEASUREMENT2,
                _ba_FunctionResetMaxSpeed2, "DixonProfileModule", "lblResetminmaxvaluesmeasurement2", 31);
            ResetRotationalDirection = new DixonMonitorFunctionProperty(FunctionId.RESET_ROTATION_DIRECTION,
                _ba_FunctionResetRotationalDirection, "DixonProfileModule", "lblResetrotationdirectionBtn", 32)
            { UseDin5 = true, UseOff = false };

            // The label comes from ActivateTestValueLabel, so its resource key depends on
            // IsRedundant at this moment.
            TestValue1Active = new DixonMonitorFunctionProperty(FunctionId.TESTVALUE1_ACTIVE,
                _ba_FunctionTestValue1Active, "DixonProfileModule", ActivateTestValueLabel, 33)
            { UseDin4 = true, UseOff = false };
            TestValue2Active = new DixonMonitorFunctionProperty(FunctionId.TESTVALUE2_ACTIVE,
                _ba_FunctionTestValue2Active, "DixonProfileModule", "lblActivatetestvalue2", 34)
            { UseDin1 = true, UseOff = false };
            // AddToDigitalIn = false keeps this function out of GetReportItems. The same applies
            // to TestValue2Deactive, ResetLatchAll and SnapShot.
            TestValue1Deactive = new DixonMonitorFunctionProperty(FunctionId.TESTVALUE1_DEACTIVE,
                _ba_FunctionTestValue1Deactive, "DixonProfileModule", DeactivateTestValueLabel) { AddToDigitalIn = false };
            TestValue2Deactive = new DixonMonitorFunctionProperty(FunctionId.TESTVALUE2_DEACTIVE,
                _ba_FunctionTestValue2Deactive, "DixonProfileModule", "lblDeactivatetestvalue2") { AddToDigitalIn = false };


            ResetLatchOut1 = new DixonMonitorFunctionProperty(FunctionId.RESET_LATCH_OUT1,
                _ba_FunctionResetLatch1, "DixonProfileModule", "lblResetlatchout1", 51)
            { UseDin3 = true, UseOff = false };
            ResetLatchOut2 = new DixonMonitorFunctionProperty(FunctionId.RESET_LATCH_OUT2,
                _ba_FunctionResetLatch2, "DixonProfileModule", "lblResetlatchout2", 52)
            { UseDin3 = true, UseOff = false };
            ResetLatchOut4 = new DixonMonitorFunctionProperty(FunctionId.RESET_LATCH_OUT4,
                _ba_FunctionResetLatch4, "DixonProfileModule", "lblResetlatchout4", 54)
            { UseDin3 = true, UseOff = false };
            ResetLatchOut5 = new DixonMonitorFunctionProperty(FunctionId.RESET_LATCH_OUT5,
                _ba_FunctionResetLatch5, "DixonProfileModule", "lblResetlatchout5", 55)
            { UseDin3 = true, UseOff = false };
            // The FunctionId used here is named as deprecated. Even so, the function is created
            // and added to the list like the others.
            ResetLatchAll = new DixonMonitorFunctionProperty(FunctionId.DEPRECATED_RESET_LATCH_ALL,
                _ba_FunctionResetLatchAll, "DixonProfileModule", "lblResetlatchall") { AddToDigitalIn = false };
            SnapShot = new DixonMonitorFunctionProperty(FunctionId.GET_SNAPSHOT,
                _ba_SnapShot, "DixonProfileModule", "lblSnapShot") { AddToDigitalIn = false };
            // The event trigger is a FunctionPropertyTrigger, which makes the overridden
            // Write/ReadFunctionFromContainer store it in the event manager block instead of
            // through the base class path.
            _evtTrigger = new FunctionPropertyTrigger(FunctionId.DI_AS_TRIGGER,
                _ba_EvtTrigger, "DixonProfileModule", "lblDigitalinaseventtrigger", 100);
            // This is a normal strong subscription, unlike the weak one used for Bypass. The
            // handler enforces that off and pin selections exclude each other.
            _evtTrigger.PropertyChanged += _evtTrigger_PropertyChanged;

            #endregion

            // With the base AddExternalBlockingFunctions, the list ends up with 16 entries when
            // not redundant and 14 when redundant, because TestValue2Active and TestValue2Deactive
            // are skipped.
            ObservableCollection<DixonMonitorFunctionProperty> allFunctions = new ObservableCollection<DixonMonitorFunctionProperty>();

            #region Add Functions to UI

            allFunctions.Add(Identify);
            AddExternalBlockingFunctions(allFunctions);
            allFunctions.Add(ResetMaxSpeed1);
            allFunctions.Add(ResetMaxSpeed2);
            allFunctions.Add(ResetRotationalDirection);

            allFunctions.Add(TestValue1Active);
            // In redundant mode the second test-value properties are still created and assigned,
            // but they never enter the list. Code that walks AllAvailableFunctions therefore does
            // not see them.
            if (!IsRedundant)
            {
                allFunctions.Add(TestValue2Active);
            }
            allFunctions.Add(TestValue1Deactive);
            if (!IsRedundant)
            {
                allFunctions.Add(TestValue2Deactive);
            }

            allFunctions.Add(ResetLatchOut1);
            allFunctions.Add(ResetLatchOut2);
            allFunctions.Add(ResetLatchOut4);
            allFunctions.Add(ResetLatchOut5);
            allFunctions.Add(ResetLatchAll);
            allFunctions.Add(SnapShot);
            // EventTrigger is added last, after the functions that are not shown in the
            // digital-input report.
            allFunctions.Add(EventTrigger);
            #endregion

            return allFunctions;
        }

        #endregion

        /// <summary>
        /// Keeps the trigger's UseOff and UseDin flags mutually exclusive. Each corrective
        /// assignment is wrapped in an unsubscribe and resubscribe so that the handler does not
        /// re-enter itself. For example, setting UseOff to true clears UseDin1-5. Setting UseDin3
        /// to true while UseOff is true clears UseOff.
        /// </summary>
        private void _evtTrigger_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            FunctionPropertyTrigger s = sender as FunctionPropertyTrigger;
            if (s != null)
            {
                if (e.PropertyName == "UseOff")
                {
                    // Disable OFF selection for event "Trigger"
                    if (s.UseOff)
                    {
                        // The handler detaches from _evtTrigger while it sets properties on s,
                        // which assumes that the sender is the current _evtTrigger.
                        _evtTrigger.PropertyChanged -= _evtTrigger_PropertyChanged;
                        s.UseDin1 = false;
                        s.UseDin2 = false;
                        s.UseDin3 = false;
                        s.UseDin4 = false;
                        s.UseDin5 = false;
                        _evtTrigger.PropertyChanged += _evtTrigger_PropertyChanged;
                    }
                    // This check runs after the pins may have been cleared above. Setting UseOff
                    // to false never reaches this assignment, because UseOff is already false at
                    // that point.
                    if (s.UseDin1 || s.UseDin2 || s.UseDin3 || s.UseDin4 || s.UseDin5)
                    {
                        if (s.UseOff)
                        {
                            _evtTrigger.PropertyChanged -= _evtTrigger_PropertyChanged;
                            s.UseOff = false;
                            _evtTrigger.PropertyChanged += _evtTrigger_PropertyChanged;
                        }
                    }
                }
                // A pin change only ever clears UseOff. Deselecting the last pin does not switch
                // UseOff back on.
                if (e.PropertyName.StartsWith("UseDin"))
                {
                    if (s.UseDin1 || s.UseDin2 || s.UseDin3 || s.UseDin4 || s.UseDin5)
                    {
                        if (s.UseOff)
                        {
                            _evtTrigger.PropertyChanged -= _evtTrigger_PropertyChanged;
                            s.UseOff = false;
                            _evtTrigger.PropertyChanged += _evtTrigger_PropertyChanged;
                        }
                    }
                }
            }
        }


        /// <summary>
        /// Check if DIN is *really* used
        /// </summary>
        protected override DravaRia.AtgCommunication.BlockAddress GetInputAddrForFct(DixonMonitorFunctionProperty fct)
        {
            // Bypass functions are resolved through their simulation item and the others through
            // their pin flags. The priority in both cases is DIN1 over DIN2 and so on up to DIN5.
            // If no pin applies, or an exception is caught, the result is the (0, 0, 0) address.
            DixonMonitorFunctionProperty fct2 = fct;
            if (fct.FunctionId == FunctionId.BYPASS
                || fct.FunctionId == FunctionId.BYPASS_CH1
                || fct.FunctionId == FunctionId.BYPASS_CH2)
            {
                // In the bypass branch, the selected input is written into the simulation block's
                // Datasource. The returned value is SimItem.MyBlockAddress, not the pin address,
                // so the function's input is routed through its simulation item.
                try
                {
                    if (fct2.UseDin1)
                    {
                        // The pin address follows the pattern (COMPONENT_DIGITAL_INPUT, pin
                        // number, 1). The SimItem channel type, display names and evaluation are
                        // kept in step with it for the views.
                        fct2.SimItem.MySimulatioBlock.Datasource = new DravaRia.AtgCommunication.BlockAddress(
                            DravaRia.AtgCommunication.BlockAddress.COMPONENT_DIGITAL_INPUT, 1, 1);
                        fct2.SimItem.InputChannelType = SimChannelType.Di_Ch_1;
                        fct2.SimItem.InputChannelNames = new List<string> { "DI 1" };
                        fct2.SimItem.Evaluation = fct.DisplayNameId;
                    }
                    else if (fct2.UseDin2)
                    {
                        fct2.SimItem.MySimulatioBlock.Datasource = new DravaRia.AtgCommunication.BlockAddress(
                            DravaRia.AtgCommunication.BlockAddress.COMPONENT_DIGITAL_INPUT, 2, 1);
                        fct2.SimItem.InputChannelType = SimChannelType.Di_Ch_2;
                        fct2.SimItem.InputChannelNames = new List<string> { "DI 2" };
                        fct2.SimItem.Evaluation = fct.DisplayNameId;
                    }
                    else if (fct2.UseDin3)
                    {
                        fct2.SimItem.MySimulatioBlock.Datasource = new DravaRia.AtgCommunication.BlockAddress(
                            DravaRia.AtgCommunication.BlockAddress.COMPONENT_DIGITAL_INPUT, 3, 1);
                        fct2.SimItem.InputChannelType = SimChannelType.Di_Ch_3;
                        fct2.SimItem.InputChannelNames = new List<string> { "DI 3" };
                        fct2.SimItem.Evaluation = fct.DisplayNameId;
                    }
                    else if (fct2.UseDin4)
                    {
                        fct2.SimItem.MySimulatioBlock.Datasource = new DravaRia.AtgCommunication.BlockAddress(
                            DravaRia.AtgCommunication.BlockAddress.COMPONENT_DIGITAL_INPUT, 4, 1);
                        fct2.SimItem.InputChannelType = SimChannelType.Di_Ch_4;
                        fct2.SimItem.InputChannelNames = new List<string> { "DI 4" };
                        fct2.SimItem.Evaluation = fct.DisplayNameId;
                    }
                    else if (fct2.UseDin5)
                    {
                        fct2.SimItem.MySimulatioBlock.Datasource = new DravaRia.AtgCommunication.BlockAddress(
                            DravaRia.AtgCommunication.BlockAddress.COMPONENT_DIGITAL_INPUT, 5, 1);
                        fct2.SimItem.InputChannelType = SimChannelType.Di_Ch_5;
                        fct2.SimItem.InputChannelNames = new List<string> { "DI 5" };
                        fct2.SimItem.Evaluation = fct.DisplayNameId;
                    }
                    else if (fct2.UseModbus)
                    {
                        // For Modbus/OPC UA, the source is a software input whose index is the
                        // simulation item's channel cast to byte. A channel above 255 would wrap
                        // when cast.
                        fct2.SimItem.MySimulatioBlock.Datasource = new DravaRia.AtgCommunication.BlockAddress(
                            DravaRia.AtgCommunication.BlockAddress.COMPONENT_SOFTWARE_INPUT, (byte)fct2.SimItem.Channel, 1);
                        fct2.SimItem.InputChannelType = SimChannelType.Di_Modbus;
                        fct2.SimItem.InputChannelNames = new List<string> { "Modbus/OPC UA" };
                        fct2.SimItem.Evaluation = fct.DisplayNameId;
                    }
                    else
                    {
                        // OFF
                        fct2.SimItem.MySimulatioBlock.Datasource = new DravaRia.AtgCommunication.BlockAddress(0, 0, 0);
                        fct2.SimItem.InputChannelType = SimChannelType.NA;
                        fct2.SimItem.InputChannelNames = new List<string> { "" };
                        fct2.SimItem.Evaluation = fct.DisplayNameId;
                    }
                    // Every bypass branch falls through to here, including the off branch, so the
                    // caller always gets the simulation item's address whenever no exception
                    // occurs.
                    return fct2.SimItem.MyBlockAddress;
                }
                catch (Exception ex)
                {
                    // Any failure is logged with the function name, for example a null SimItem or
                    // a null MySimulatioBlock. Execution then falls through to the (0, 0, 0)
                    // address.
                    Log.Error(string.Format("GetInputAddrForFct - Exception: {0} {1}", fct.DisplayName, ex.Message), ex);
                }
            }
            else
            {
                // For functions that are not bypass, only the pin flags matter. With UseDin2 and
                // UseDin4 both set, the result is (COMPONENT_DIGITAL_INPUT, 2, 1). UseModbus or
                // UseOff alone yields (0, 0, 0).
                if (fct2 != null)
                {
                    if (fct2.UseDin1)
                    {
                        return new DravaRia.AtgCommunication.BlockAddress(DravaRia.AtgCommunication.BlockAddress.COMPONENT_DIGITAL_INPUT, 1, 1);
                    }
                    if (fct2.UseDin2)
                    {
                        return new DravaRia.AtgCommunication.BlockAddress(DravaRia.AtgCommunication.BlockAddress.COMPONENT_DIGITAL_INPUT, 2, 1);
                    }
                    if (fct2.UseDin3)
                    {
                        return new DravaRia.AtgCommunication.BlockAddress(DravaRia.AtgCommunication.BlockAddress.COMPONENT_DIGITAL_INPUT, 3, 1);
                    }
                    if (fct2.UseDin4)
                    {
                        return new DravaRia.AtgCommunication.BlockAddress(DravaRia.AtgCommunication.BlockAddress.COMPONENT_DIGITAL_INPUT, 4, 1);
                    }
                    if (fct2.UseDin5)
                    {
                        return new DravaRia.AtgCommunication.BlockAddress(DravaRia.AtgCommunication.BlockAddress.COMPONENT_DIGITAL_INPUT, 5, 1);
                    }
                }
            }
            return new DravaRia.AtgCommunication.BlockAddress(0, 0, 0);
        }


        /// <summary>
        /// Reverses GetInputAddrForFct. It first clears the five pin flags and UseOff, then sets
        /// exactly one of them from the given address. For bypass functions it uses the simulation
        /// item's datasource instead.
        /// </summary>
        protected override void SetInputAddrForFct(DixonMonitorFunctionProperty fct, DravaRia.AtgCommunication.BlockAddress addr)
        {
            DixonMonitorFunctionProperty fctMonitor = fct;
            if (fctMonitor != null)
            {
                fctMonitor.UseDin1 = false;
                fctMonitor.UseDin2 = false;
                fctMonitor.UseDin3 = false;
                fctMonitor.UseDin4 = false;
                fctMonitor.UseDin5 = false;
                fctMonitor.UseOff = false;

                // For bypass functions, addr is ignored. A software-input datasource whose channel
                // is 0 means off, and any other channel means Modbus. A simulated item with index
                // 1-5 selects that pin, and any other index means off.
                if (fct.FunctionId == FunctionId.BYPASS
                    || fct.FunctionId == FunctionId.BYPASS_CH1
                    || fct.FunctionId == FunctionId.BYPASS_CH2)
                {
                    if (fctMonitor.SimItem != null && fctMonitor.SimItem.MySimulatioBlock.Datasource.Component == DravaRia.AtgCommunication.BlockAddress.COMPONENT_SOFTWARE_INPUT)
                    {
                        if ((ushort)SimChannelConverter.GetChannelFromIndex(fctMonitor.SimItem.MySimulatioBlock.Datasource.Index) == 0)
                        {
                            fctMonitor.UseOff = true;
                        }
                        else
                        {
                            fctMonitor.UseModbus = true;
                        }
                    }
                    else if (fctMonitor.SimulatedFunction && fctMonitor.SimItem != null)
                    {
                        switch (fctMonitor.SimItem.MySimulatioBlock.Datasource.Index)
                        {
                            case 1:
                                fctMonitor.UseDin1 = true;
                                break;
                            case 2:
                                fctMonitor.UseDin2 = true;
                                break;
                            case 3:
                                fctMonitor.UseDin3 = true;
                                break;
                            case 4:
                                fctMonitor.UseDin4 = true;
                                break;
                            case 5:
                                fctMonitor.UseDin5 = true;
                                break;
                            default:
                                fctMonitor.UseOff = true;
                                break;
                        }
                    }
                }
                else
                {
                    // Only an address in the digital-input component selects a pin. For example,
                    // (COMPONENT_DIGITAL_INPUT, 3, x) sets UseDin3, while index 0 or 6, or any
                    // other component, sets UseOff.
                    if (addr.Component == DravaRia.AtgCommunication.BlockAddress.COMPONENT_DIGITAL_INPUT)
                    {
                        switch (addr.Index)
                        {
                            case 1:
                                fctMonitor.UseDin1 = true;
                                break;
                            case 2:
                                fctMonitor.UseDin2 = true;
                                break;
                            case 3:
                                fctMonitor.UseDin3 = true;
                                break;
                            case 4:
                                fctMonitor.UseDin4 = true;
                                break;
                            case 5:
                                fctMonitor.UseDin5 = true;
                                break;
                            default:
                                fctMonitor.UseOff = true;
                                break;
                        }
                    }
                    else
                    {
                        fctMonitor.UseOff = true;
                    }
                }
                return;
            }
            fct.UseOff = true;
        }

        /// <summary>
        /// Read the simulation content from the container
        /// </summary>
        protected override void ReadSimulationFromContainer(DravaRia.AtgCommunication.AtgContainer configContainer, ObservableCollection<DixonMonitorFunctionProperty> allAvailableFunctions)
        {
            // OfType drops null entries, and ToList takes a snapshot before the loop. Each
            // simulated function gets the software-switch block at (COMPONENT_SOFTWARE_SWITCH,
            // SimItem.Index, 0) from the container as its simulation block. GetInputAddrForFct
            // later changes that block's Datasource.
            foreach (DixonMonitorFunctionProperty f in allAvailableFunctions.OfType<DixonMonitorFunctionProperty>().Where(x => x.SimulatedFunction).ToList())
            {
                SoftwareSwitch switchChannel = configContainer.GetBlock<SoftwareSwitch>(new DravaRia.AtgCommunication.BlockAddress(
                                DravaRia.AtgCommunication.BlockAddress.COMPONENT_SOFTWARE_SWITCH, f.SimItem.Index, 0));
                f.SimItem.MySimulatioBlock = switchChannel;
            }
        }

        /// <summary>
        /// Write simulation values for config
        /// </summary>
        protected override void WriteSimulationForDigitalInputsToContainer(DravaRia.AtgCommunication.AtgContainer configContainer, ObservableCollection<DixonMonitorFunctionProperty> allAvailableFunctions)
        {
            // Any exception is logged and swallowed. If a later function or the metadata step
            // fails, the switches already written stay changed and the status metadata is not
            // saved.
            try
            {
                List<DixonMonitorFunctionProperty> simulatedFunctions = allAvailableFunctions.OfType<DixonMonitorFunctionProperty>().Where(x => x.SimulatedFunction).ToList();

                foreach (DixonMonitorFunctionProperty f in simulatedFunctions)
                {
                    SoftwareSwitch swChannel = configContainer.GetBlock<SoftwareSwitch>(new DravaRia.AtgCommunication.BlockAddress(
                        DravaRia.AtgCommunication.BlockAddress.COMPONENT_SOFTWARE_SWITCH, f.SimItem.Index, 0));
                    // Copies each function's current simulation datasource into the container's
                    // switch block at the same index that ReadSimulationFromContainer reads from.
                    swChannel.Datasource = f.SimItem.MySimulatioBlock.Datasource;
                }

                #region MetaData to control the Profile itself

                if (Log.IsDebugEnabled)
                {
                    Log.Debug("WriteSimulationForDigitalInputsToContainer");
                }
                // The status metadata document is read, updated for the simulated functions and
                // written back. The set call is needed for the changes to reach the container.
                BsonDocument controlDocument = ProfileHelper.GetStatusMetaData(configContainer);
                // The mask lookup is passed as a delegate, so a subclass that overrides
                // GetActiveMaskSimModeByIndex changes which mask is written for each function
                // index.
                SimulationModeManager.WriteMetaDataForFunctionsToContainer(controlDocument, simulatedFunctions, 0, new string[] { }, GetActiveMaskSimModeByIndex);
                ProfileHelper.SetStatusMetaData(configContainer, controlDocument);

                #endregion
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex);
            }
        }

        /// <summary>
        /// The default lookup goes to the module's StatusHelper, as the alias at the top of the
        /// file selects.
        /// </summary>
        protected virtual BsonParser.BlockDataSource GetActiveMaskSimModeByIndex(int index)
        {
            return StatusHelper.GetActiveMaskSimModeByIndex(index);
        }

        /// <summary>
        /// Fix Digital In properties
        /// </summary>
        /// <param name="configContainer"></param>
        /// 
        protected override void WriteDigitalInputsToContainer(DravaRia.AtgCommunication.AtgContainer configContainer)
        {
            // Forces pins 1-5 to input, polarity true and the 20 ms debounce constant.
            // ReadDigitalInputsFromContainer later requires exactly these values.
            for (byte indexDi = 1; indexDi <= 5; indexDi++)
            {
                DigitalIn diChannel = configContainer.GetBlock<DigitalIn>(new DravaRia.AtgCommunication.BlockAddress(DravaRia.AtgCommunication.BlockAddress.COMPONENT_DIGITAL_INPUT,                    indexDi, 0));
                diChannel.Pintype = PinType.INPUT;
                diChannel.Polarity = true;
                diChannel.Debouncetimems = DebounceTimeMs;
            }
            configContainer.GetBlock<TachIn>(16, 1);
            configContainer.GetBlock<TachIn>(16, 2);
        }

        protected override void WriteFunctionToContainer(DixonMonitorFunctionProperty fct,
            DravaRia.AtgCommunication.AtgContainer configContainer)
        {
            // A trigger that is switched off writes nothing at all: no metadata, no event source,
            // and no base call. Its function block is therefore left as it was.
            if (fct is FunctionPropertyTrigger)
            {
                if (!fct.UseOff)
                {
                    BsonDocument controlDocument = ProfileHelper.GetStatusMetaData(configContainer);
                    // All trigger pins share the event manager's data-capture block 1. Each
                    // selected pin gets its own event entry in the metadata and its own slot in
                    // Datasource, so several pins can trigger at once.
                    DataCaptureEvt evt = configContainer.GetBlock<DataCaptureEvt>(DravaRia.AtgCommunication.BlockAddress.COMPONENT_EVENT_MGR,                        1);
                    if (fct.UseDin1)
                    {
                        // DI1, Event 0
                        HardwareState.AddEventTriggerToDigitalIn(controlDocument, "Data", 1, EventIdHelper.GetIDEventID(EventIdHelper.DIGITAL_IN_1));
                        // The slot index comes from EventIdHelper for that pin. The source is the
                        // pin address (COMPONENT_DIGITAL_INPUT, pin, 1), the same form that
                        // GetInputAddrForFct returns.
                        evt.Datasource[EventIdHelper.GetIDEventIndex(EventIdHelper.DIGITAL_IN_1)] = new DravaRia.AtgCommunication.BlockAddress(DravaRia.AtgCommunication.BlockAddress.COMPONENT_DIGITAL_INPUT, 1, 1);
                    }
                    if (fct.UseDin2)
                    {
                        // DI2, Event 1
                        HardwareState.AddEventTriggerToDigitalIn(controlDocument, "Data", 2, EventIdHelper.GetIDEventID(EventIdHelper.DIGITAL_IN_2));
                        evt.Datasource[EventIdHelper.GetIDEventIndex(EventIdHelper.DIGITAL_IN_2)] = new DravaRia.AtgCommunication.BlockAddress(DravaRia.AtgCommunication.BlockAddress.COMPONENT_DIGITAL_INPUT, 2, 1);
                    }
                    if (fct.UseDin3)
                    {
                        // DI3, Event 2
                        HardwareState.AddEventTriggerToDigitalIn(controlDocument, "Data", 3, EventIdHelper.GetIDEventID(EventIdHelper.DIGITAL_IN_3));
                        evt.Datasource[EventIdHelper.GetIDEventIndex(EventIdHelper.DIGITAL_IN_3)] = new DravaRia.AtgCommunication.BlockAddress(DravaRia.AtgCommunication.BlockAddress.COMPONENT_DIGITAL_INPUT, 3, 1);
                    }
                    if (fct.UseDin4)
                    {
                        // DI4, Event 3
                        HardwareState.AddEventTriggerToDigitalIn(controlDocument, "Data", 4, EventIdHelper.GetIDEventID(EventIdHelper.DIGITAL_IN_4));
                        evt.Datasource[EventIdHelper.GetIDEventIndex(EventIdHelper.DIGITAL_IN_4)] = new DravaRia.AtgCommunication.BlockAddress(DravaRia.AtgCommunication.BlockAddress.COMPONENT_DIGITAL_INPUT, 4, 1);
                    }
                    if (fct.UseDin5)
                    {
                        // DI5, Event 4
                        HardwareState.AddEventTriggerToDigitalIn(controlDocument, "Data", 5, EventIdHelper.GetIDEventID(EventIdHelper.DIGITAL_IN_5));
                        evt.Datasource[EventIdHelper.GetIDEventIndex(EventIdHelper.DIGITAL_IN_5)] = new DravaRia.AtgCommunication.BlockAddress(DravaRia.AtgCommunication.BlockAddress.COMPONENT_DIGITAL_INPUT, 5, 1);
                    }
                    // The metadata is saved only after all selected pins have been added, and
                    // before the base class writes the function block itself.
                    ProfileHelper.SetStatusMetaData(configContainer, controlDocument);
                    base.WriteFunctionToContainer(fct, configContainer);
                }
            }
            else
            {
                base.WriteFunctionToContainer(fct, configContainer);
            }
        }


        /// <summary>
        /// Checks the fixed pin settings written by WriteDigitalInputsToContainer. The first
        /// mismatch throws ProfileConstandException with the field name. Changing DebounceTimeMs
        /// makes containers that were written with the old value fail here.
        /// </summary>
        protected override void ReadDigitalInputsFromContainer(DravaRia.AtgCommunication.AtgContainer configContainer)
        {
            // When ProfileHelper reports the profile as inactive, no validation takes place.
            if (ProfileHelper.checkInactive())
            {
                return;
            }

            for (byte indexDi = 1; indexDi <= 5; indexDi++)
            {
                DigitalIn diChannel = configContainer.GetBlock<DigitalIn>(new DravaRia.AtgCommunication.BlockAddress(DravaRia.AtgCommunication.BlockAddress.COMPONENT_DIGITAL_INPUT,                    indexDi, 0));

                if (diChannel.Pintype != PinType.INPUT)
                {
                    throw new ProfileConstandException("DigitalIn.Pintype");
                }
                if (diChannel.Polarity != true)
                {
                    throw new ProfileConstandException("DigitalIn.Polarity");
                }
                if (diChannel.Debouncetimems != DebounceTimeMs)
                {
                    throw new ProfileConstandException("DigitalIn.Debouncetimems");
                }
            }
        }

        protected override void ReadFunctionFromContainer(DixonMonitorFunctionProperty fct,
            DravaRia.AtgCommunication.AtgContainer configContainer)
        {
            // Only the event trigger is read here. Every other function goes to the base class.
            FunctionPropertyTrigger trigger = fct as FunctionPropertyTrigger;
            if (trigger != null)
            {
                Function function = configContainer.GetBlock<Function>(fct.BlockAddress);

                if (!ProfileHelper.checkInactive())
                {
                    // The stored function ID must be either this function's ID or OFF. The command
                    // ID must equal the numeric function ID or be 0. Otherwise reading stops with
                    // an exception. Both checks are skipped when the profile is inactive.
                    if ((function.Funcid != fct.FunctionId) && (function.Funcid != FunctionId.OFF))
                    {
                        throw new ProfileConstandException("Function.Funcid");
                    }
                    if ((function.Commandid != ((int)fct.FunctionId)) && (function.Commandid != 0))
                    {
                        throw new ProfileConstandException("Function.Commandid");
                    }
                }

                DataCaptureEvt evt = configContainer.GetBlock<DataCaptureEvt>(DravaRia.AtgCommunication.BlockAddress.COMPONENT_EVENT_MGR,                    1);
                // The pins are restored from the event manager block, mirroring how
                // WriteFunctionToContainer filled it. Each assignment also passes through
                // _evtTrigger_PropertyChanged.
                trigger.UseDin1 = CheckBlockAddress(evt, EventIdHelper.DIGITAL_IN_1);
                trigger.UseDin2 = CheckBlockAddress(evt, EventIdHelper.DIGITAL_IN_2);
                trigger.UseDin3 = CheckBlockAddress(evt, EventIdHelper.DIGITAL_IN_3);
                trigger.UseDin4 = CheckBlockAddress(evt, EventIdHelper.DIGITAL_IN_4);
                trigger.UseDin5 = CheckBlockAddress(evt, EventIdHelper.DIGITAL_IN_5);
                // UseOff is set last and only when no pin was found. This keeps the result
                // consistent with the exclusivity rule of the change handler.
                trigger.UseOff = (!trigger.UseDin1 && !trigger.UseDin2 && !trigger.UseDin3 && !trigger.UseDin4 && !trigger.UseDin5);
            }
            else
            {
                base.ReadFunctionFromContainer(fct, configContainer);
            }
        }

        #endregion

        #endregion

        #endregion

        #region IProfileReport

        public string Name
        {
            // The as string cast gives null when the resource key is missing or is not a string.
            get { return i18nManager.GetResourceDictionary("DixonProfileModule")["lblDigitalInputs"] as string; }
        }

        public override string Line1
        {
            get
            {
                // Counts every function in AllAvailableFunctions whose off flag is not set,
                // including those with AddToDigitalIn false. The count can therefore differ from
                // the number of rows that GetReportItems produces.
                int pinCount = AllAvailableFunctions.Count(f => !f.UseOff);

                return string.Format(i18nManager.GetResourceDictionary("DixonProfileModule")["lblDigitalInFct"] as string,                    pinCount);
            }
        }

        public override string LblLine1
        {
            get
            {
                // The pin-label format is filled with the range text " 1-5 " instead of a single
                // pin number.
                return string.Format(i18nManager.GetResourceDictionary("DixonProfileModule")["lblInputPin"] as string,                  " 1-5 ");
            }
        }

        public override string Line2
        {
            get
            {
                return "";
            }
        }

        public override string LblLine2
        {
            get
            {
                return "";
            }
        }
        /// <summary>
        /// Reports one row for each function that belongs in the digital-input list, is not off and
        /// has a nonzero FunctionId. The hierarchie argument is not used. Rows are numbered from
        /// 400 upward, so the first gets PropsOrder 400 and the second 401.
        /// </summary>
        protected override List<ReportItem> GetReportItems(int hierarchie)
        {
            List<ReportItem> items = new List<ReportItem>();

            int propsOrder = 400;
            foreach (DixonMonitorFunctionProperty function in AllAvailableFunctions.Where(f => f.AddToDigitalIn && !f.UseOff && (int)f.FunctionId != 0))
            {
                items.Add(new ReportItem
                {
                    Group = (ConfigGroups.FirstOrDefault()).DisplayName,
                    Description = function.DisplayName,
                    StringValue = GetInputPins(function),
                    GroupKey = "lblDigitalIn",
                    GroupOrder = (ConfigGroups.FirstOrDefault() == null ? 400 : (ConfigGroups.FirstOrDefault()).UiOrder),
                    PropsOrder = propsOrder++,
                });
            }
            return items;
        }

        /// <summary>
        /// Formats one localized pin label for each selected DIN and joins them with ", ". With
        /// UseDin1 and UseDin3 set, the result is the label for 1, then ", ", then the label for 3.
        /// With no pin selected, as with a Modbus-only bypass, the result is an empty string.
        /// </summary>
        private string GetInputPins(DixonMonitorFunctionProperty item)
        {
            string off = i18nManager.GetResourceDictionary("DixonProfileModule")["lblOff"] as string;
            string lblDigitalInput = i18nManager.GetResourceDictionary("DixonProfileModule")["lblInputPin"] as string;
            List<string> u = new List<string>();

            if (item.UseDin1)
            {
                u.Add(string.Format(lblDigitalInput, 1));
            }
            if (item.UseDin2)
            {
                u.Add(string.Format(lblDigitalInput, 2));
            }
            if (item.UseDin3)
            {
                u.Add(string.Format(lblDigitalInput, 3));
            }
            if (item.UseDin4)
            {
                u.Add(string.Format(lblDigitalInput, 4));
            }
            if (item.UseDin5)
            {
                u.Add(string.Format(lblDigitalInput, 5));
            }

            return string.Join(", ", u);

        }

        #endregion
    }
}
