/*
 * Builds a WPF profile view model in which monitoring functions are assigned to digital input pins
 * 1 and 2, or, for the four per-channel bypass functions, to a Modbus software input, and converts
 * those choices to and from the blocks of an AtgContainer. The static constructor gives every
 * function a sequential function block index. CreateAllAvailableFunctions builds the function
 * objects and hooks their change handlers, so it must run before the bypass properties or
 * IsExternalBlockingSelected give useful results. WriteFunctionToContainer and
 * ReadFunctionFromContainer move selections into blocks and status metadata and back, using
 * GetInputAddrForFct and SetInputAddrForFct to map a selection to a source address.
 * EvtTrigger_PropertyChanged keeps the event trigger's Off choice and its pin choices from being
 * selected together.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using System.Windows;
using System.Windows.Markup;

using DravaRia.AtgCommunication;

using PelraVia.GeneratedCode;

using BsonParser;

using GalveTo.Profile;

using WendyBaseInterface.WendyProfile;

using WendyProfileModule;
using WendyProfileModule.Common;
using WendyProfileModule.Interfaces;

using Binding = System.Windows.Data.Binding;
using DixonProfileModule.ProfileDixon;
using FunctionPropertyTrigger = DixonProfileModule.ProfileDixon.FunctionPropertyTrigger;
using System.Collections.ObjectModel;
using PelraVia.DefaultDataDescriptions;


namespace QuariLix.Profile
{
    public class Dixon3TempProcDigitalInViewModel : TempProcDigitalInViewModel
    {
        /// <summary>
        /// Function block addresses of the four bypass channels. The static constructor assigns
        /// them after the event trigger address, so they take indices 22 to 25.
        /// </summary>
        public static BlockAddress _ba_FunctionBypassCh1;
        public static BlockAddress _ba_FunctionBypassCh2;
        public static BlockAddress _ba_FunctionBypassCh3;
        public static BlockAddress _ba_FunctionBypassCh4;

        /// <summary>
        /// Assigns function block indices from a counter that starts at 1 and rises by one per
        /// address. Traced: authentication 1, bypass 2, reset max 3, latches 1 to 16 take 4 to 19,
        /// reset all 20, event trigger 21, bypass channels 1 to 4 take 22 to 25. Inserting or
        /// moving a line shifts the index of every address after it.
        /// </summary>
        static Dixon3TempProcDigitalInViewModel()
        {
            //0,bloock 1,Block wert 2
            byte indexNoBl = 1;
            // Every function address uses the same third argument, GenericBlockAddress.Value, so
            // the function blocks differ only by their index.
            _ba_AuthentFct = new BlockAddress(BlockAddress.COMPONENT_FUNCTION, indexNoBl++, (short)GenericBlockAddress.Value);
            _ba_FunctionBypass = new BlockAddress(BlockAddress.COMPONENT_FUNCTION, indexNoBl++, (short)GenericBlockAddress.Value);
            _ba_FunctionResetMaxTemp = new BlockAddress(BlockAddress.COMPONENT_FUNCTION, indexNoBl++, (short)GenericBlockAddress.Value);
            _ba_FunctionResetLatch1 = new BlockAddress(BlockAddress.COMPONENT_FUNCTION, indexNoBl++, (short)GenericBlockAddress.Value);
            _ba_FunctionResetLatch2 = new BlockAddress(BlockAddress.COMPONENT_FUNCTION, indexNoBl++, (short)GenericBlockAddress.Value);
            _ba_FunctionResetLatch3 = new BlockAddress(BlockAddress.COMPONENT_FUNCTION, indexNoBl++, (short)GenericBlockAddress.Value);
            _ba_FunctionResetLatch4 = new BlockAddress(BlockAddress.COMPONENT_FUNCTION, indexNoBl++, (short)GenericBlockAddress.Value);
            _ba_FunctionResetLatch5 = new BlockAddress(BlockAddress.COMPONENT_FUNCTION, indexNoBl++, (short)GenericBlockAddress.Value);
            _ba_FunctionResetLatch6 = new BlockAddress(BlockAddress.COMPONENT_FUNCTION, indexNoBl++, (short)GenericBlockAddress.Value);
            _ba_FunctionResetLatch7 = new BlockAddress(BlockAddress.COMPONENT_FUNCTION, indexNoBl++, (short)GenericBlockAddress.Value);
            _ba_FunctionResetLatch8 = new BlockAddress(BlockAddress.COMPONENT_FUNCTION, indexNoBl++, (short)GenericBlockAddress.Value);
            _ba_FunctionResetLatch9 = new BlockAddress(BlockAddress.COMPONENT_FUNCTION, indexNoBl++, (short)GenericBlockAddress.Value);
            _ba_FunctionResetLatch10 = new BlockAddress(BlockAddress.COMPONENT_FUNCTION, indexNoBl++, (short)GenericBlockAddress.Value);
            _ba_FunctionResetLatch11 = new BlockAddress(BlockAddress.COMPONENT_FUNCTION, indexNoBl++, (short)GenericBlockAddress.Value);
            _ba_FunctionResetLatch12 = new BlockAddress(BlockAddress.COMPONENT_FUNCTION, indexNoBl++, (short)GenericBlockAddress.Value);
            _ba_FunctionResetLatch13 = new BlockAddress(BlockAddress.COMPONENT_FUNCTION, indexNoBl++, (short)GenericBlockAddress.Value);
            _ba_FunctionResetLatch14 = new BlockAddress(BlockAddress.COMPONENT_FUNCTION, indexNoBl++, (short)GenericBlockAddress.Value);
            _ba_FunctionResetLatch15 = new BlockAddress(BlockAddress.COMPONENT_FUNCTION, indexNoBl++, (short)GenericBlockAddress.Value);
            _ba_FunctionResetLatch16 = new BlockAddress(BlockAddress.COMPONENT_FUNCTION, indexNoBl++, (short)GenericBlockAddress.Value);
            _ba_FunctionResetLatchAll = new BlockAddress(BlockAddress.COMPONENT_FUNCTION, indexNoBl++, (short)GenericBlockAddress.Value);
            _ba_EvtTrigger = new BlockAddress(BlockAddress.COMPONENT_FUNCTION, indexNoBl++, (short)GenericBlockAddress.Value);
            _ba_FunctionBypassCh1 = new BlockAddress(BlockAddress.COMPONENT_FUNCTION, indexNoBl++, (short)GenericBlockAddress.Value);
            _ba_FunctionBypassCh2 = new BlockAddress(BlockAddress.COMPONENT_FUNCTION, indexNoBl++, (short)GenericBlockAddress.Value);
            _ba_FunctionBypassCh3 = new BlockAddress(BlockAddress.COMPONENT_FUNCTION, indexNoBl++, (short)GenericBlockAddress.Value);
            _ba_FunctionBypassCh4 = new BlockAddress(BlockAddress.COMPONENT_FUNCTION, indexNoBl++, (short)GenericBlockAddress.Value);
            _ba_FunctionOff = new BlockAddress(0, 0, 0);
        }

        /// <summary>
        /// Bypass function ch1.
        /// </summary>
        protected DixonMonitorFunctionProperty _bypassCh1;
        /// <summary>
        /// Read-only access to the field set in CreateAllAvailableFunctions. It is null until that
        /// method has run, which is why IsExternalBlockingSelected tests all four channels for
        /// null.
        /// </summary>
        public DixonMonitorFunctionProperty BypassCh1 { get => _bypassCh1; }

        /// <summary>
        /// Bypass function ch2.
        /// </summary>
        protected DixonMonitorFunctionProperty _bypassCh2;
        public DixonMonitorFunctionProperty BypassCh2 { get => _bypassCh2; }

        /// <summary>
        /// Bypass function ch3.
        /// </summary>
        protected DixonMonitorFunctionProperty _bypassCh3;
        public DixonMonitorFunctionProperty BypassCh3 { get => _bypassCh3; }

        /// <summary>
        /// Bypass function ch4.
        /// </summary>
        protected DixonMonitorFunctionProperty _bypassCh4;
        public DixonMonitorFunctionProperty BypassCh4 { get => _bypassCh4; }



        /// <summary>
        /// Held with its concrete type so the change handler and the read path can reach UseOff and
        /// OffEnabled. The EventTrigger override exposes it through the base type.
        /// </summary>
        private FunctionPropertyTrigger _evtTrigger;

        public override WendyMonitorFunctionProperty EventTrigger { get => _evtTrigger; }
        /// <summary>
        /// Creates the functions that are supported by this profile.
        /// </summary>
        /// <returns>List of monitoring functions.</returns>
        protected override ObservableCollection<WendyMonitorFunctionProperty> CreateAllAvailableFunctions()
        {
            // Each function gets an id, its block address, the resource dictionary name, a label
            // key and a number. The numbers are grouped: 10 for identify, 21 to 24 for bypass, 30
            // for reset max, 51 to 66 for the latches, 0 for reset all and 100 for the trigger.
            _identify = new DixonMonitorFunctionProperty(
                            FunctionId.AUTHEND, _ba_AuthentFct,
                            "QuariLix", "lblIdentify", 10, false); // set new index 10

            _bypassCh1 = new DixonMonitorFunctionProperty(
                            FunctionId.BYPASS_CH1, _ba_FunctionBypassCh1,
                            "QuariLix", "lblBypassCH1", 21, false); // set new index 21

            _bypassCh2 = new DixonMonitorFunctionProperty(
                            FunctionId.BYPASS_CH2, _ba_FunctionBypassCh2,
                            "QuariLix", "lblBypassCH2", 22, false); // set new index 22

            _bypassCh3 = new DixonMonitorFunctionProperty(
                            FunctionId.BYPASS_CH3, _ba_FunctionBypassCh3,
                            "QuariLix", "lblBypassCH3", 23, false); // set new index 23

            _bypassCh4 = new DixonMonitorFunctionProperty(
                             FunctionId.BYPASS_CH4, _ba_FunctionBypassCh4,
                             "QuariLix", "lblBypassCH4", 24, false); // set new index 24
            // All four channels share one handler, so turning Modbus on or off for any channel
            // raises the external blocking notification.
            _bypassCh1.PropertyChanged += Bypass_PropertyChanged;
            _bypassCh2.PropertyChanged += Bypass_PropertyChanged;
            _bypassCh3.PropertyChanged += Bypass_PropertyChanged;
            _bypassCh4.PropertyChanged += Bypass_PropertyChanged;

            _resetMaxTemp = new DixonMonitorFunctionProperty(
                                FunctionId.RESET_MAX_MEASUREMENT1, _ba_FunctionResetMaxTemp,
                                "QuariLix", "lblResetminmaxvaluesmeasurement", 30, false);  // set new inde 30

            _resetLatchOut1 = new DixonMonitorFunctionProperty(
                                FunctionId.RESET_LATCH_OUT1, _ba_FunctionResetLatch1,
                                "QuariLix", "lblResetlatchout1", 51, false); // set new inde 51

            _resetLatchOut2 = new DixonMonitorFunctionProperty(
                                FunctionId.RESET_LATCH_OUT2, _ba_FunctionResetLatch2,
                                "QuariLix", "lblResetlatchout2", 52, false); // set new inde 52

            _resetLatchOut3 = new DixonMonitorFunctionProperty(
                                FunctionId.RESET_LATCH_OUT3, _ba_FunctionResetLatch3,
                                "QuariLix", "lblResetlatchout3", 53, false); // set new inde 53

            _resetLatchOut4 = new DixonMonitorFunctionProperty(
                                FunctionId.RESET_LATCH_OUT4, _ba_FunctionResetLatch4,
                                "QuariLix", "lblResetlatchout4", 54, false); // set new inde 54

            _resetLatchOut5 = new DixonMonitorFunctionProperty(
                                FunctionId.RESET_LATCH_OUT5, _ba_FunctionResetLatch5,
                                "QuariLix", "lblResetlatchout5", 55, false); // set new inde 55

            _resetLatchOut6 = new DixonMonitorFunctionProperty(
                                FunctionId.RESET_LATCH_OUT6, _ba_FunctionResetLatch6,
                                "QuariLix", "lblResetlatchout6", 56, false); // set new inde 56

            _resetLatchOut7 = new DixonMonitorFunctionProperty(
                                FunctionId.RESET_LATCH_OUT7, _ba_FunctionResetLatch7,
                                "QuariLix", "lblResetlatchout7", 57, false); // set new inde 57

            _resetLatchOut8 = new DixonMonitorFunctionProperty(
                                FunctionId.RESET_LATCH_OUT8, _ba_FunctionResetLatch8,
                                "QuariLix", "lblResetlatchout8", 58, false); // set new inde 58

            _resetLatchOut9 = new DixonMonitorFunctionProperty(
                                FunctionId.RESET_LATCH_OUT9, _ba_FunctionResetLatch9,
                                "QuariLix", "lblResetlatchout9", 59, false); // set new inde 59

            _resetLatchOut10 = new DixonMonitorFunctionProperty(
                                FunctionId.RESET_LATCH_OUT10, _ba_FunctionResetLatch10,
                                "QuariLix", "lblResetlatchout10", 60, false); // set new inde 60

            _resetLatchOut11 = new DixonMonitorFunctionProperty(
                                FunctionId.RESET_LATCH_OUT11, _ba_FunctionResetLatch11,
                                "QuariLix", "lblResetlatchout11", 61, false); // set new inde 61

            _resetLatchOut12 = new DixonMonitorFunctionProperty(
                                FunctionId.RESET_LATCH_OUT12, _ba_FunctionResetLatch12,
                                "QuariLix", "lblResetlatchout12", 62, false); // set new inde 62

            _resetLatchOut13 = new DixonMonitorFunctionProperty(
                                FunctionId.RESET_LATCH_OUT13, _ba_FunctionResetLatch13,
                                "QuariLix", "lblResetlatchout13", 63, false); // set new inde 63

            _resetLatchOut14 = new DixonMonitorFunctionProperty(
                                FunctionId.RESET_LATCH_OUT14, _ba_FunctionResetLatch14,
                                "QuariLix", "lblResetlatchout14", 64, false); // set new inde 64

            _resetLatchOut15 = new DixonMonitorFunctionProperty(
                                FunctionId.RESET_LATCH_OUT15, _ba_FunctionResetLatch15,
                                "QuariLix", "lblResetlatchout15", 65, false); // set new inde 65

            _resetLatchOut16 = new DixonMonitorFunctionProperty(
                                FunctionId.RESET_LATCH_OUT16, _ba_FunctionResetLatch16,
                                "QuariLix", "lblResetlatchout16", 66, false); // set new inde 66

            // Unlike the other functions, reset-all gets the number 0 and has AddToDigitalIn
            // cleared. It uses the deprecated reset-all id.
            _resetLatchAll = new DixonMonitorFunctionProperty(
                                FunctionId.DEPRECATED_RESET_LATCH_ALL, _ba_FunctionResetLatchAll,
                                "QuariLix", "lblResetlatchall", 0)
            {
                AddToDigitalIn = false
            };

            // OffEnabled starts false. The change handler turns it on once a pin is chosen and off
            // again when Off is chosen.
            _evtTrigger = new FunctionPropertyTrigger(
                                FunctionId.DI_AS_TRIGGER, _ba_EvtTrigger,
                                "QuariLix", "lblDigitalinaseventtrigger", 100)  // set new inde 100
            {
                OffEnabled = false
            };

            // Subscribes the handler that keeps Off and the pin choices apart. It is removed and
            // added back around its own writes.
            _evtTrigger.PropertyChanged += EvtTrigger_PropertyChanged;
            // The order of this collection is the order in which the functions are returned to the
            // caller.
            ObservableCollection<WendyMonitorFunctionProperty> allFunctions = new ObservableCollection<WendyMonitorFunctionProperty>()
			{
                _identify,
                BypassCh1,
                BypassCh2,
                BypassCh3,
                BypassCh4,
				_resetMaxTemp,
				_resetLatchOut1,
				_resetLatchOut2,
				_resetLatchOut3,
				_resetLatchOut4,
				_resetLatchOut5,
				_resetLatchOut6,
				_resetLatchOut7,
				_resetLatchOut8,
				_resetLatchOut9,
				_resetLatchOut10,
				_resetLatchOut11,
				_resetLatchOut12,
				_resetLatchOut13,
				_resetLatchOut14,
				_resetLatchOut15,
				_resetLatchOut16,
				_resetLatchAll,
				_evtTrigger
            };
            // Pins 3 to 5 are hidden and cleared on every function, so only pins 1 and 2 can be
            // chosen. GetInputPins and IsExternalBlockingSelected rely on this.
            foreach (var item in allFunctions)
            {
				item.VisibleDin3 = false;
				item.UseDin3 = false;
				item.VisibleDin4 = false;
				item.UseDin4 = false;
				item.VisibleDin5 = false;
				item.UseDin5 = false;
            }
            return allFunctions;
        }


        /// <summary>
        /// Keeps UseOff and the pin flags apart. Each write here is made with the handler
        /// unsubscribed, so a setter's own PropertyChanged does not call this method again. Traced:
        /// checking pin 1 clears Off and enables it. Then unchecking pin 1, with pin 2 clear and
        /// Off clear, sets Off and disables it. Setting Off clears pins 1 and 2 and disables Off,
        /// so Off can only be left by choosing a pin.
        /// </summary>
        private void EvtTrigger_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			FunctionPropertyTrigger fctProp = sender as FunctionPropertyTrigger;
			if (fctProp != null)
			{
				// Choosing Off clears both pins. OffEnabled is set false so the Off choice cannot
				// be cleared directly and leave the trigger with no selection.
				if (e.PropertyName == "UseOff")
				{
					if (fctProp.UseOff)
					{
                        _evtTrigger.PropertyChanged -= EvtTrigger_PropertyChanged;
                        fctProp.UseDin1 = false;
                        fctProp.UseDin2 = false;
                        fctProp.OffEnabled = false;
                        _evtTrigger.PropertyChanged += EvtTrigger_PropertyChanged;
                    }
					if (fctProp.UseDin1 || fctProp.UseDin2)
					{
						if (fctProp.UseOff)
						{
                            _evtTrigger.PropertyChanged -= EvtTrigger_PropertyChanged;
                            fctProp.UseOff = false;
                            _evtTrigger.PropertyChanged += EvtTrigger_PropertyChanged;
                        }
					}
				}
				// Matches any pin flag name, UseDin1 through UseDin5, but only pins 1 and 2 decide
				// the result.
				if (e.PropertyName.StartsWith("UseDin"))
				{
					if (fctProp.UseDin1 || fctProp.UseDin2)
					{
						// Unsubscribed before both writes so that neither the UseOff nor the
						// OffEnabled write comes back into this method.
						_evtTrigger.PropertyChanged -= EvtTrigger_PropertyChanged;
                        if (fctProp.UseOff)
						{
							fctProp.UseOff = false;
						}
						fctProp.OffEnabled = true;
                        _evtTrigger.PropertyChanged += EvtTrigger_PropertyChanged;
                    }
                    else if (!fctProp.UseOff)
                    {
                        // No pin is left and Off is not set, so Off is forced on to keep one
                        // choice active.
                        _evtTrigger.PropertyChanged -= EvtTrigger_PropertyChanged;
                        fctProp.UseOff = true;
                        fctProp.OffEnabled = false;
                        _evtTrigger.PropertyChanged += EvtTrigger_PropertyChanged;
                    }
                }
            }
        }
        /// <summary>
        /// channelNo is not used; the result covers all channels. Returns true when all four bypass
        /// objects exist and any channel takes pin 1, pin 2 or Modbus. It returns false before
        /// CreateAllAvailableFunctions has run.
        /// </summary>
        public override bool IsExternalBlockingSelected(int channelNo = -1)
        {
            return BypassCh1 != null &&  BypassCh2 != null && BypassCh3!=null && BypassCh4!=null && 
                (BypassCh1.UseDin1 || BypassCh1.UseDin2 || BypassCh1.UseModbus ||
                BypassCh2.UseDin1 || BypassCh2.UseDin2 || BypassCh2.UseModbus ||
                BypassCh3.UseDin1 || BypassCh3.UseDin2 || BypassCh3.UseModbus ||
                BypassCh4.UseDin1 || BypassCh4.UseDin2 || BypassCh4.UseModbus);
        }
        /// <summary>
        /// Writes the bus block data for the specified function.
        /// </summary>
        /// <param name="fct">Function to be written.</param>
        /// <param name="configContainer">Container that holds all bus block data.</param>
        protected override void WriteFunctionToContainer(WendyMonitorFunctionProperty fct, AtgContainer configContainer)
        {

            // A function that is not a DixonMonitorFunctionProperty goes straight to base handling
            // and skips the Modbus and trigger steps below.
            var dixonFct = fct as DixonMonitorFunctionProperty;
            if (dixonFct is null)
            {
                base.WriteFunctionToContainer(fct, configContainer);
                return;
            }
            // With Modbus chosen, only the bypass ids map to a software input index. Any other id
            // returns at once without base handling, so nothing is written for it. Traced for
            // BYPASS_CH3: index 3 selects software input block 3, sets identifier 3 and range 0 to
            // 1, and points a data source at slot 2 of activate block 1. It then sets the metadata
            // rows Data.Command.BypassCh3.DS and Data.Command.BypassCh3.W to true.
            if (dixonFct.UseModbus)
            {
                byte index;
                switch (fct.FunctionId)
                {
                    case FunctionId.BYPASS_CH1:
                        index = 1;
                        break;
                    case FunctionId.BYPASS_CH2:
                        index = 2;
                        break;
                    case FunctionId.BYPASS_CH3:
                        index = 3;
                        break;
                    case FunctionId.BYPASS_CH4:
                        index = 4;
                        break;
                    default:
                        return;
                }

                // Software input blocks are numbered like the channels, 1 to 4.
                var softwareInput = configContainer.GetBlock<SoftwareInput>(BlockAddress.COMPONENT_SOFTWARE_INPUT, index);
                softwareInput.Identifier = index;
                softwareInput.Rangemin = 0;
                softwareInput.Rangemax = 1;

                var source = new BlockAddress(BlockAddress.COMPONENT_SOFTWARE_INPUT_ACTIVATE, 1, 0);
                // index - 1 turns the 1-based channel number into the 0-based slot of the activate
                // block's value array.
                BlockDataSource commandSource = BlockDataSourceHelper.CreateBlockDataSource<SoftwareInputActivate, int>(source, x => x._Values[index - 1], (ushort)4, 1u);

                // The metadata is read, changed and then stored again with SetStatusMetaData.
                // Changes made to it take effect only after that store.
                var containerMeta = ProfileHelper.GetStatusMetaData(configContainer);
                var row = "Data.Command.BypassCh" + index;
                containerMeta.SetElement(row + ".DS", commandSource);
                containerMeta.SetElement(row + ".W", true);

                ProfileHelper.SetStatusMetaData(configContainer, containerMeta);


            }
            else if (fct is FunctionPropertyTrigger && !fct.UseOff)
            {
                // Runs only for a trigger that is not set to Off. An Off trigger writes no event
                // entries here.
                var containerMeta = ProfileHelper.GetStatusMetaData(configContainer);

                // Event manager block 1 holds the data capture sources. For each chosen pin, an
                // event id is added to the digital input metadata, and the slot of that event
                // points at digital input block n, element 1.
                var dataCaptureEvt = configContainer.GetBlock<DataCaptureEvt>(BlockAddress.COMPONENT_EVENT_MGR, 1/*!*/);
                if (fct.UseDin1)
                {
                    AddEventTriggerToDigitalIn(containerMeta, "Data", 1, EventIdHelper.GetIDEventID((int)EvtTrigger_Evts.Digital1));
                    dataCaptureEvt.Datasource[EventIdHelper.GetIDEventIndex((int)EvtTrigger_Evts.Digital1)] = new BlockAddress(BlockAddress.COMPONENT_DIGITAL_INPUT, 1, 1);
                }

                if (fct.UseDin2)
                {
                    AddEventTriggerToDigitalIn(containerMeta, "Data", 2, EventIdHelper.GetIDEventID((int)EvtTrigger_Evts.Digital2));
                    dataCaptureEvt.Datasource[EventIdHelper.GetIDEventIndex((int)EvtTrigger_Evts.Digital2)] = new BlockAddress(BlockAddress.COMPONENT_DIGITAL_INPUT, 2, 1);
                }
                ProfileHelper.SetStatusMetaData(configContainer, containerMeta);
            }
            // Base handling still runs after the Modbus and trigger steps, and for any function
            // that took neither branch.
            base.WriteFunctionToContainer(fct, configContainer);
        }

        /// <summary>
        /// Reads the bus block data for the specified function.
        /// </summary>
        /// <param name="fct">Function to be read.</param>
        /// <param name="configContainer">Container that holds all bus block data.</param>
        protected override void ReadFunctionFromContainer(WendyMonitorFunctionProperty fct, AtgContainer configContainer)
        {
            // The trigger is checked first so that it takes the event-based path. This matters if
            // it is also a DixonMonitorFunctionProperty.
            if (fct is FunctionPropertyTrigger)
            {
                var function = configContainer.GetBlock<Function>(fct.BlockAddress);
                // The id checks run only when ProfileHelper.checkInactive() returns false. Funcid
                // and Commandid must each equal the function's own id or OFF, or a
                // ProfileConstandException naming the field is thrown.
                if (ProfileHelper.checkInactive() == false)
                {
                    if (function.Funcid != fct.FunctionId && function.Funcid != FunctionId.OFF)
                    {
                        throw new ProfileConstandException("Function.Funcid", "Dixon3TempProcDigitalInViewModel.cs", "ReadFunctionFromContainer", 307);
                    }
                    if (function.Commandid != (int)fct.FunctionId && function.Commandid != (int)FunctionId.OFF)
                    {
                        throw new ProfileConstandException("Function.Commandid", "Dixon3TempProcDigitalInViewModel.cs", "ReadFunctionFromContainer", 311);
                    }
                }

                var trigger = fct as FunctionPropertyTrigger;
                if (trigger != null)
                {
                    // Pin choices for the trigger come from the event manager's capture sources,
                    // not from the function block's data source. Off is set exactly when neither
                    // pin was found, and OffEnabled is then cleared, the same state the change
                    // handler sets.
                    var blockEvt = configContainer.GetBlock<DataCaptureEvt>(BlockAddress.COMPONENT_EVENT_MGR, 1/*!*/);
                    trigger.UseDin1 = CheckBlockAddress(blockEvt, (int)EvtTrigger_Evts.Digital1);
                    trigger.UseDin2 = CheckBlockAddress(blockEvt, (int)EvtTrigger_Evts.Digital2);
                    trigger.UseOff = !trigger.UseDin1 && !trigger.UseDin2 ;
                    if (trigger.UseOff)
                    {
                        trigger.OffEnabled = false;
                    }
                }
            }
            else if (fct is DixonMonitorFunctionProperty)
            {
                var function = configContainer.GetBlock<Function>(fct.BlockAddress);
                if (ProfileHelper.checkInactive() == false)
                {
                    if (function.Funcid != fct.FunctionId && function.Funcid != FunctionId.OFF)
                    {
                        throw new ProfileConstandException("Function.Funcid", "Dixon3TempProcDigitalInViewModel.cs", "ReadFunctionFromContainer", 335);
                    }
                    if (function.Commandid != (int)fct.FunctionId && function.Commandid != (int)FunctionId.OFF)
                    {
                        throw new ProfileConstandException("Function.Commandid", "Dixon3TempProcDigitalInViewModel.cs", "ReadFunctionFromContainer", 336);
                    }
                }

                var dixonFct = fct as DixonMonitorFunctionProperty;
 
                // Restores the pin or Modbus choice from the source address held in the function
                // block.
                SetInputAddrForFct(dixonFct, function.Datasource);
            
            }
            else
            {
                // Functions of any other type are read by the base class.
                base.ReadFunctionFromContainer(fct, configContainer);
            }
        }
        /// <summary>
        /// With Modbus chosen on a bypass channel, returns software input block n for channel n.
        /// With Modbus chosen on any other id, returns the all-zero address. Without Modbus, the
        /// base class decides.
        /// </summary>
        protected override BlockAddress GetInputAddrForFct(WendyMonitorFunctionProperty fct)
        {
            var dixonFct = fct as DixonMonitorFunctionProperty;
            if (dixonFct?.UseModbus == true)
            {
                switch (dixonFct.FunctionId)
                {
                    case FunctionId.BYPASS_CH1:
                        return new BlockAddress(BlockAddress.COMPONENT_SOFTWARE_INPUT, (byte)1, (byte)GenericBlockAddress.Value);
                    case FunctionId.BYPASS_CH2:
                        return new BlockAddress(BlockAddress.COMPONENT_SOFTWARE_INPUT, (byte)2, (byte)GenericBlockAddress.Value);
                    case FunctionId.BYPASS_CH3:
                        return new BlockAddress(BlockAddress.COMPONENT_SOFTWARE_INPUT, (byte)3, (byte)GenericBlockAddress.Value);
                    case FunctionId.BYPASS_CH4:
                        return new BlockAddress(BlockAddress.COMPONENT_SOFTWARE_INPUT, (byte)4, (byte)GenericBlockAddress.Value);
                    default:
                        return new BlockAddress(0, 0, 0);
                }
            }

            return base.GetInputAddrForFct(fct);

        }
        /// <summary>
        /// Clears pin 1, pin 2, Modbus and Off, then sets one of them from the address. Traced:
        /// digital input index 2 sets pin 2, and digital input index 3 sets Off. Software input
        /// index 3 on BYPASS_CH3 sets Modbus. Software input index 1 on BYPASS_CH3, or any software
        /// input on a non-bypass id, leaves every flag false, Off included. Any other component
        /// sets Off. Pins 3 to 5 are not touched here.
        /// </summary>
        protected override void SetInputAddrForFct(WendyMonitorFunctionProperty fct , BlockAddress addr)
        {
           var dixonFct = fct as DixonMonitorFunctionProperty;
            if (dixonFct != null)
            {
                fct.UseDin1 = false;
                fct.UseDin2 = false;
                dixonFct.UseModbus = false;
                fct.UseOff = false;
                if (addr.Component == (int)BlockAddress.COMPONENT_DIGITAL_INPUT)
                {
                    switch (addr.Index)
                    {
                        case 1:
                            fct.UseDin1 = true;
                            break;
                        case 2:
                            fct.UseDin2 = true;
                            break;
                        default:
                            fct.UseOff = true;
                            break;
                    }
                }
                else if (addr.Component == (int)BlockAddress.COMPONENT_SOFTWARE_INPUT)
                {


                    // Modbus counts only when the software input index matches the function's own
                    // channel, the same pairing GetInputAddrForFct writes.
                    switch (fct.FunctionId)
                    {
                        case FunctionId.BYPASS_CH1:
                            dixonFct.UseModbus = addr.Index == 1;
                            break;
                        case FunctionId.BYPASS_CH2:
                            dixonFct.UseModbus = addr.Index == 2;
                            break;
                        case FunctionId.BYPASS_CH3:
                            dixonFct.UseModbus = addr.Index == 3;
                            break;
                        case FunctionId.BYPASS_CH4:
                            dixonFct.UseModbus = addr.Index == 4;
                            break;
                    }
                }
                else
                {
                    fct.UseOff = true;
                }
            }
            else
            {
                 base.SetInputAddrForFct(fct,addr);
            }
        }
        /// <summary>
        /// Builds the input column text. Modbus takes priority and returns its fixed label.
        /// Otherwise each chosen pin is formatted with the lblInputPin pattern, and the results are
        /// joined with ", ". The text is empty when no pin is chosen. For example, pins 1 and 2
        /// give two formatted entries separated by a comma.
        /// </summary>
        protected override string GetInputPins(WendyMonitorFunctionProperty item)
        {
            ResourceDictionary inMeta = i18nManager.GetResourceDictionary("QuariLix");

            if (((item as DixonMonitorFunctionProperty)?.UseModbus ?? false))
            {
                return inMeta["lblInputModbus"] as string;
            }
            else
            {
                var used = new List<string>();
                var format = inMeta["lblInputPin"] as string;
                if (item.UseDin1)
                {
                    used.Add(String.Format(format, 1));
                }

                if (item.UseDin2)
				{
					used.Add(String.Format(format, 2));
				}

				if (item.UseDin3)
				{
					used.Add(String.Format(format, 3));
				}

				if (item.UseDin4)
				{
					used.Add(String.Format(format, 4));
				}

				if (item.UseDin5)
				{
					used.Add(String.Format(format, 5));
				}
				return String.Join(", ", used);
			}
		}
        /// <summary>
        /// A UseModbus change raises the external blocking notification before base handling,
        /// because IsExternalBlockingSelected counts Modbus. Other property names go only to the
        /// base class.
        /// </summary>
        protected override void Bypass_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "UseModbus")
            {
                RaiseOnExternalBlockingChanged();
            }
            base.Bypass_PropertyChanged(sender, e);
        }

        /// <summary>
        /// The view binds to this instance through its DataContext.
        /// </summary>
        protected override FrameworkElement CreateView()
        {
            return new DixonProfileModule.Interfaces.DixonMonitorDigitalInputView
            {
                DataContext = this,
            };
        }


        #region ThisSucks
        /// <summary>
        /// Fixed values for view bindings: column 6 shown, table collapsed, both count error
        /// messages collapsed.
        /// </summary>
        public virtual bool ShowCol6 => true;
        public Visibility TableVisible => Visibility.Collapsed;
        public virtual Visibility Error_ToMuchDis => Visibility.Collapsed;
        public virtual Visibility Error_ToLessDis => Visibility.Collapsed;

        /// <summary>
        /// Private list exposed read-only as OpModes4View. No items are added to it in this class.
        /// </summary>
        private readonly List<OpMode4View> _opModes4View = new List<OpMode4View>();
		public IEnumerable<OpMode4View> OpModes4View => _opModes4View;


		#endregion
	}
}
