/*
 * Configures which digital inputs, Modbus or Off select the device's operating mode, and manages
 * the bypass and simulation settings of the digital-input page. Changes from the basic
 * operation-mode model and from the operation-mode function's own flags both lead to
 * updateOpDiTable. That method rebuilds the bindable view state: the mode table rows, the LSB/MSB
 * input names, the visibility of the second bit column and the too-few/too-many input errors.
 * OperationModeFct is created once and reused, and AddTripLimitFunctions adds it to or removes it
 * from the available-function list depending on the mode count. Reading from and writing to an
 * AtgContainer maps the same flags onto converter, software-switch and simulation metadata blocks.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Windows;
using DravaRia.AtgCommunication;
using PelraVia.GeneratedCode;
using CommonDAVFramework.Helper;
using DixonProfileModule.Common;
using DixonProfileModule.Interfaces;
using log4net;
using Prism.Mvvm;
using WendyProfileModule;
using BsonParser;

namespace DixonProfileModule.ProfileDixon
{
    /// <summary>
    /// Extends the abstract digital-input view model with operating-mode selection; the key
    /// functions _Key1Fct/_Key2Fct and AllAvailableFunctions it consults come from the base class.
    /// </summary>
    public class DigitalInViewModel : AbstractDigitalInViewModel
    {
        /// <summary>
        /// Das für das Betriebsartmodell zuständige Device-Modell 
        /// </summary>
        private readonly IBasicOperationModeSettings _basicModel;


        /// <summary>
        /// The logger is named after the declaring type, so entries from this class can be filtered
        /// by its full type name.
        /// </summary>
        private static readonly ILog Log =
           LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);


        #region Operation Mode


        /// <summary>
        /// Die Schalterfunktion für die Betriebsart
        /// </summary>
        protected OperationModeFunctionProperty _operationModeFct;

        /// <summary>
        /// Digitaleingänge
        /// </summary>
        private bool[] _dins;

        #endregion


        /// <summary>
        /// Initialisiert eine neue Instanz der DigitalInViewModel-Klasse. 
        /// </summary>
        /// <param name="basicModel">Das für das Betriebsartmodell zuständige Device-Modell</param>
        public DigitalInViewModel(IBasicOperationModeSettings basicModel, bool isCombinedChannel = true)
        {
            IsCombinedChannel = isCombinedChannel;
            // The basic model is stored and subscribed before the update calls below, because
            // ShowOperationMode, OperationModeCount and the table updates in this class read it.
            _basicModel = basicModel;
            _basicModel.PropertyChanged += BasicModel_PropertyChanged;
            // Passes whether key 1 currently uses DIN1 and key 2 uses DIN2; these same two flags
            // later decide whether DIN1/DIN2 may be offered to the operation mode.
            UpdateKeyFunction(_Key1Fct.UseDin1, _Key2Fct.UseDin2);
            UpdateAvailableFunctions();
        }


        #region Handle PropertyChanged


        /// <summary>
        /// Routes basic-model changes to the matching refresh; property names not listed here are
        /// ignored.
        /// </summary>
        private void BasicModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "OperatingModeEnabled")
            {
                // Enabling or disabling operating modes adds or removes the operation-mode
                // function from the list, so the table and DIN enabled states are recomputed after
                // it.
                AddTripLimitFunctions(AllAvailableFunctions);
                updateOpDiTable();
                UpdateDinEnabled(OperationModeFct);
            }
            else if (e.PropertyName == "OperatingModesCount")
            {
                // With fewer than two modes there is nothing to switch, so every input source is
                // cleared; AddTripLimitFunctions below then also removes the function from the
                // list because its count check needs more than one mode.
                if (_basicModel.OperatingModesCount < 2)
                {
                    OperationModeFct.UseDin1 = false;
                    OperationModeFct.UseDin2 = false;
                    OperationModeFct.UseDin3 = false;
                    OperationModeFct.UseDin4 = false;
                    OperationModeFct.UseDin5 = false;
                    OperationModeFct.UseModbus = false;
                }
                AddTripLimitFunctions(AllAvailableFunctions);
                updateOpDiTable();
                UpdateDinEnabled(OperationModeFct);
            }
            else if (e.PropertyName.StartsWith("OperationModeName"))
            {
                // StartsWith covers OperationModeName_1 to _4; a renamed mode changes only the
                // table row labels, not which inputs are used.
                UpdateOpModes4View();
            }
        }


        #endregion


        #region -- Operation mode --


        /// <summary>
        /// Ruft ab oder legt fest, ob die Kanäle kombiniert sind.
        /// </summary>
        public bool IsCombinedChannel { get; set; }

        /// <summary>
        /// Ruft ab oder legt fest, ob die Betriebsart verfügbar ist.
        /// </summary>
        public bool ShowOperationMode
        {
            // Returns false while no basic model is set, so the operation mode stays hidden.
            get { return _basicModel != null && _basicModel.OperatingModeEnabled; }
        }


        /// <summary>
        /// Anzahl Betriebsarten
        /// </summary>
        public uint OperationModeCount
        {
            get { return _basicModel != null ? _basicModel.OperatingModesCount : 0; }
        }


        /// <summary>
        /// Ruft die Konfiguration der Schalterfunktion für die Betriebsart ab.
        /// </summary>
        public OperationModeFunctionProperty OperationModeFct
        {
            get
            {
                // Created lazily once and reused, so the Contains/Remove calls in
                // AddTripLimitFunctions and HideOperationMode match this exact instance.
                return _operationModeFct ?? (_operationModeFct = new OperationModeFunctionProperty(FunctionId.OPERATING_MODE, _ba_OperationModeFct, "DixonProfileModule", "lblOperationMode", uint.MaxValue));
            }
        }

        #endregion


        #region Bypass


        /// <summary>
        /// In combined mode the base class adds a single bypass function; otherwise one bypass
        /// function per channel is created and registered.
        /// </summary>
        protected override void AddExternalBlockingFunctions(
           ObservableCollection<DixonMonitorFunctionProperty> allFunctions)
        {
            if (IsCombinedChannel)
            {
                base.AddExternalBlockingFunctions(allFunctions);
            }
            else
            {
                _ExternBlockingFctCh1 = new DixonMonitorFunctionProperty(
                   FunctionId.BYPASS_CH1, _ba_ExternBlockingCh1Fct, "DixonProfileModule",
                   "lblBypassCh1", 21u, true);
                 // PropertyChangedEventManager keeps a weak subscription, and string.Empty
                 // subscribes to changes of every property of the bypass function.
                 PropertyChangedEventManager.AddHandler(_ExternBlockingFctCh1, _bypass_PropertyChanged, string.Empty);
                allFunctions.Add(_ExternBlockingFctCh1);
                // Publishes the channel's backing value through ProfileFunctions so other profile
                // code can reach the channel 1 bypass setting.
                ProfileFunctions.Ba_ExternBlockingFctCh1 = _ba_ExternBlockingCh1Fct;
                _ExternBlockingFctCh2 = new DixonMonitorFunctionProperty(
                   FunctionId.BYPASS_CH2, _ba_ExternBlockingCh2Fct, "DixonProfileModule",
                   "lblBypassCh2", 22u, true);
                 PropertyChangedEventManager.AddHandler(_ExternBlockingFctCh2, _bypass_PropertyChanged, string.Empty);
                allFunctions.Add(_ExternBlockingFctCh2);
                ProfileFunctions.Ba_ExternBlockingFctCh2 = _ba_ExternBlockingCh2Fct;
            }
        }
        #endregion


        #region Operation mode counts


        /// <summary>
        /// Shows the operation-mode function only when modes are enabled and there are at least
        /// two. The Contains check keeps the handlers from being attached twice, and removal
        /// detaches them. For example, two modes add it with both handlers; dropping to one mode
        /// removes it and its handlers.
        /// </summary>
        protected override void AddTripLimitFunctions(ObservableCollection<DixonMonitorFunctionProperty> allFunctions)
        {
            // handle operation counts
            if ((ShowOperationMode && OperationModeCount > 1))
            {
                if (!allFunctions.Contains(OperationModeFct))
                {
                    OperationModeFct.PropertyChanged += OperationModeFct_PropertyChanged;
                    OperationModeFct.PropertyChanged += Fct_PropertyChanged;
                    allFunctions.Add(OperationModeFct);
                }
            }
            else if (allFunctions.Contains(OperationModeFct))
            {
                OperationModeFct.PropertyChanged -= OperationModeFct_PropertyChanged;
                OperationModeFct.PropertyChanged -= Fct_PropertyChanged;
                allFunctions.Remove(OperationModeFct);
            }
        }


        #endregion


        #region Simulatio-Mode


        /// <summary>
        /// Liefert die Quelle für die Simulation einer Betriebsart in Abhängigkeit von der Maske über
        /// den Index in der Maske.
        /// </summary>
        /// <param name="index">Der Index einer Betriebsart in der Maske</param>
        /// <returns>Die Quelle für die Simulation einer Betriebsart in Abhängigkeit von der Maske</returns>
        protected virtual BlockDataSource GetActiveMaskSimModeByIndex(int index)
        {
            // Handed as a delegate to the simulation metadata writer, which calls it for each mode
            // index it needs a source for.
            return StatusHelper.GetActiveMaskSimModeByIndex(index);
        }


        /// <summary>
        /// Schreibt die Simulationsspeicherzellen für die Digitaleingänge mit den jeweiligen Informationen 
        /// in den Konfigurationscontainer.
        /// </summary>
        /// <param name="configContainer">Der Konfigurationscontainer</param>
        /// <param name="allAvailableFunctions">Alle verfügbaren Funktionen</param>
        protected override void WriteSimulationForDigitalInputsToContainer(AtgContainer configContainer,
            ObservableCollection<DixonMonitorFunctionProperty> allAvailableFunctions)
        {
            try
            {
                // Materialised once so the switch blocks and the metadata below are built from the
                // same set of simulated functions.
                var simulationFunctions = allAvailableFunctions.Where(x => x.SimulatedFunction).ToList();

                foreach (var fct in simulationFunctions)
                {
                    CreateSoftwareSwitchBlocks(configContainer, fct);
                }

                if (Log.IsDebugEnabled)
                {
                    Log.Debug("WriteSimulationForDigitalInputsToContainer");
                }


                var statusMonitors = ProfileHelper.GetStatusMetaData(configContainer); 

                // All four mode names are passed regardless of the mode count; the count argument
                // tells the writer how many of them apply.
                SimulationModeManager.WriteMetaDataForFunctionsToContainer(statusMonitors, simulationFunctions,_basicModel.OperatingModesCount,
                    new []{_basicModel.OperationModeName_1, _basicModel.OperationModeName_2, _basicModel.OperationModeName_3, _basicModel.OperationModeName_4}, 
                                                                               GetActiveMaskSimModeByIndex);
                ProfileHelper.SetStatusMetaData(configContainer, statusMonitors);

            }
            catch (Exception ex)
            {
                // Any failure is logged and swallowed, so the blocks written before the exception
                // stay in the container.
                Log.Error(ex, ex);
            }

        }

        /// <summary>
        /// A digital-input trigger function gets one software switch per used input; every other
        /// simulated function copies its simulation block's data source into the switch at its own
        /// SimItem index.
        /// </summary>
        private void CreateSoftwareSwitchBlocks(AtgContainer configContainer, DixonMonitorFunctionProperty fct)
        {
            if (fct.FunctionId == FunctionId.DI_AS_TRIGGER)
            {
                // Software switches 20 to 24 are paired with digital inputs 1 to 5 in order, so
                // DIN3 in use writes switch 22.
                if (fct.UseDin1) CreateSoftwareSwitchBlock(configContainer, 20, 1);
                if (fct.UseDin2) CreateSoftwareSwitchBlock(configContainer, 21, 2);
                if (fct.UseDin3) CreateSoftwareSwitchBlock(configContainer, 22, 3);
                if (fct.UseDin4) CreateSoftwareSwitchBlock(configContainer, 23, 4);
                if (fct.UseDin5) CreateSoftwareSwitchBlock(configContainer, 24, 5);
            }
            else
            {
                configContainer.GetBlock<SoftwareSwitch>(new BlockAddress((byte) BlockAddress.COMPONENT_SOFTWARE_SWITCH,
                    fct.SimItem.Index, 0)).Datasource = fct.SimItem.MySimulatioBlock.Datasource;
            }

        }


        /// <summary>
        /// Points a software switch at a digital input; for switchIndex 21 and digitalInputIndex 2,
        /// switch (SOFTWARE_SWITCH, 21, 0) gets the source (DIGITAL_INPUT, 2, 1).
        /// </summary>
        private void CreateSoftwareSwitchBlock(AtgContainer configContainer, byte switchIndex, byte digitalInputIndex)
        {
            configContainer.GetBlock<SoftwareSwitch>(
                new BlockAddress((byte) BlockAddress.COMPONENT_SOFTWARE_SWITCH, switchIndex, 0)).Datasource =
                new BlockAddress((byte) BlockAddress.COMPONENT_DIGITAL_INPUT, digitalInputIndex, 1);
        }


        #endregion


        #region Operation Mode Fct

        /// <summary>
        /// Keeps Off, Modbus and the DIN flags consistent: choosing Off or Modbus clears the
        /// others, choosing a DIN clears Off and Modbus, and clearing the last source falls back to
        /// Off.
        /// </summary>
        private void OperationModeFct_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (Log.IsDebugEnabled)
            {
                Log.DebugFormat("{0}", e.PropertyName);
            }
            if (sender is OperationModeFunctionProperty _opMode)
            {
                // Counted once before any flag is changed below; CountSelected stops at 2, so the
                // value means none, one, or two or more inputs.
                int iSelectedCnt = CountSelected(_opMode);
                if (e.PropertyName.Equals(@"UseOff"))
                {
                    if (_opMode.UseOff)
                    {
                        // The handler detaches itself while clearing the other flags so those
                        // assignments do not run the DIN branch again; it is reattached below.
                        OperationModeFct.PropertyChanged -= OperationModeFct_PropertyChanged;
                        _opMode.UseDin1 = _opMode.UseDin2 = _opMode.UseDin3 = _opMode.UseDin4 = _opMode.UseDin5 = _opMode.UseModbus = false;
                        // After clearing, DIN1 and DIN2 are offered again only when the keys do
                        // not use them, while DIN3 to DIN5 are offered unconditionally.
                        SetEnabledDin(_opMode, !_Key1Fct.UseDin1, 1);
                        SetEnabledDin(_opMode, !_Key2Fct.UseDin2, 2);
                        _opMode.Din3Enabled = _opMode.Din4Enabled = _opMode.Din5Enabled = true;
                        OperationModeFct.PropertyChanged += OperationModeFct_PropertyChanged;
                        // Off is made non-editable while selected, so it cannot be unticked
                        // directly and is only left by choosing a DIN or Modbus.
                        _opMode.OffEnabled = false;
                    }
                    updateOpDiTable();
                }
                if (e.PropertyName.StartsWith("UseModbus"))
                {
                    if (_opMode.UseModbus)
                    {
                        OperationModeFct.PropertyChanged -= OperationModeFct_PropertyChanged;
                        _opMode.UseDin1 = _opMode.UseDin2 = _opMode.UseDin3 = _opMode.UseDin4 = _opMode.UseDin5 = _opMode.UseOff = false;
                        SetEnabledDin(_opMode, !_Key1Fct.UseDin1, 1);
                        SetEnabledDin(_opMode, !_Key2Fct.UseDin2, 2);
                        _opMode.Din3Enabled = _opMode.Din4Enabled = _opMode.Din5Enabled = true;
                        // Unlike the Off branch, Off stays editable while Modbus is chosen, so the
                        // user can switch straight back to Off.
                        _opMode.OffEnabled = true;
                        OperationModeFct.PropertyChanged += OperationModeFct_PropertyChanged;
                    }
                    else if (iSelectedCnt == 0)
                    {
                        // Unticking Modbus with no DIN selected leaves no source, so Off is
                        // selected instead.
                        _opMode.UseOff = true;
                    }
                    updateOpDiTable();
                }
                if (e.PropertyName.StartsWith("UseDin"))
                {
                    try
                    {
                        // Stops offering more inputs once the selected ones can already encode
                        // every mode. With four modes and two DINs, 4 >= 4 disables the rest; with
                        // three modes and one DIN, 2 < 3 leaves them enabled.
                        if (iSelectedCnt * 2 >= _basicModel.OperatingModesCount)
                        {
                            // Din defaults to 0 here, so every unselected input is disabled;
                            // already selected inputs keep their state so they can still be
                            // unticked.
                            SetEnabledDin(_opMode, false);
                        }
                        else
                        {
                            UpdateDinEnabled(_opMode);
                        }

                        PropertyInfo pInfo = GetPropertyInfo(_opMode, "UseModbus");
                        PropertyInfo pInfo2 = GetPropertyInfo(_opMode, "UseOff");
                        if (iSelectedCnt > 0)
                        {
                            // Reads UseModbus/UseOff through reflection and clears them only when
                            // set, so a DIN choice never leaves Off or Modbus selected at the same
                            // time.
                            if (pInfo.GetValue(_opMode) as bool? ?? false) _opMode.UseModbus = false;
                            if (pInfo2.GetValue(_opMode) as bool? ?? false) _opMode.UseOff = false;
                            // Once a DIN is in use, Off is made editable again so the user can
                            // return to it.
                            _opMode.OffEnabled = true;
                        }
                        else
                        {
                            _opMode.UseOff = true;
                        }
                    }
                    finally
                    {
                        // Runs in finally so the table and error display are refreshed even if an
                        // exception leaves the DIN branch early.
                        updateOpDiTable();
                    }
                }
            }
        }
        /// <summary>
        /// Recomputes the enabled state of all five inputs: DIN1 and DIN2 depend on the key
        /// functions, DIN3 to DIN5 are always requested, and SetEnabledDin still applies its
        /// selection limit to each.
        /// </summary>
        private void UpdateDinEnabled(OperationModeFunctionProperty opModeFunc)
        {
            SetEnabledDin(opModeFunc, !_Key1Fct.UseDin1, 1);
            SetEnabledDin(opModeFunc, !_Key2Fct.UseDin2, 2);
            SetEnabledDin(opModeFunc, true, 3);
            SetEnabledDin(opModeFunc, true, 4);
            SetEnabledDin(opModeFunc, true, 5);
        }

        /// <summary>
        /// For the operation-mode function, sets DinNEnabled on unselected inputs only; Din 0 means
        /// all five, otherwise only the given number.
        /// </summary>
        protected override void SetEnabledDin(DixonMonitorFunctionProperty _Func, bool enable = true, int Din = 0)
        {
            if (_Func is OperationModeFunctionProperty _opMode)
            {
                // Any enable request is overridden to false once two or more inputs are selected,
                // which caps the mode selection at two inputs.
                enable &= CountSelected(_opMode) < 2;
                // Properties are matched by name, so an input number of 3 picks UseDin3 through
                // its trailing digit.
                foreach (PropertyInfo pInfo in _opMode.GetType().GetProperties().Where(p => p.Name.StartsWith("UseDin") && (Din == 0 || p.Name.EndsWith($"{Din}"))))
                {
                    // The input number is taken from the last character of the property name,
                    // which holds as long as the inputs are numbered 1 to 9.
                    int index = int.Parse(pInfo.Name.Substring(pInfo.Name.Length - 1));
                    if (!(pInfo.GetValue(_opMode) as bool? ?? false))//not true
                    {
                        PropertyInfo pInfoEnabled = GetPropertyInfo(_opMode, $"Din{index}Enabled");
                        // The null-conditional skips silently when no DinNEnabled property matches
                        // the index.
                        pInfoEnabled?.SetValue(_opMode, enable);
                    }
                }
            }

        }
        /// <summary>
        /// Returns the numbers of the selected inputs in ascending order, read through reflection;
        /// for UseDin5 and UseDin2 set it yields 2, 5.
        /// </summary>
        public IEnumerable<byte> GetEnabledDin(OperationModeFunctionProperty _opModeFunc)
        {
            List<byte> result = new List<byte>();
            foreach (PropertyInfo pInfo in _opModeFunc.GetType().GetProperties().Where(p => p.Name.StartsWith("UseDin")))
            {
                byte index = byte.Parse(pInfo.Name.Substring(pInfo.Name.Length - 1));
                if (pInfo.GetValue(_opModeFunc) as bool? ?? false) result.Add(index);
            }
            return result.OrderBy(b => b);
        }
        private PropertyInfo GetPropertyInfo(OperationModeFunctionProperty _opModeFunc, string _propName)
        {
            // Returns null when the type has no property with that exact name.
            return _opModeFunc.GetType().GetProperties().FirstOrDefault(p => p.Name.Equals(_propName));
        }

        /// <summary>
        /// Counts selected inputs in order DIN1..DIN5 but returns as soon as _max is reached, so
        /// the result never exceeds _max; DIN1, DIN3 and DIN4 set gives 2 after DIN3.
        /// </summary>
        private int CountSelected(OperationModeFunctionProperty _opModeFunc, int _max = 2)
        {
            int result = 0;
            result += _opModeFunc.UseDin1 ? 1 : 0;
            result += _opModeFunc.UseDin2 ? 1 : 0;
            if (result >= _max) return _max;
            result += _opModeFunc.UseDin3 ? 1 : 0;
            if (result >= _max) return _max;
            result += _opModeFunc.UseDin4 ? 1 : 0;
            if (result >= _max) return _max;
            result += _opModeFunc.UseDin5 ? 1 : 0;
            return result;
        }



        /// <summary>
        /// Restores the operation-mode flags from the container; other functions use the base
        /// implementation.
        /// </summary>
        protected override void ReadFunctionFromContainer(DixonMonitorFunctionProperty fct, AtgContainer configContainer)
        {
            if (fct is OperationModeFunctionProperty)
            {
                OperationModeFunctionProperty fctProp = fct as OperationModeFunctionProperty;
                // Converter block 1 holds the inputs that feed the mode selection; a DIN counts as
                // used when its digital-input address appears in the converter's source list.
                ConverterBlock converter = configContainer.GetBlock<ConverterBlock>
                    ((byte)BlockAddress.COMPONENT_CONVERTER_BLOCK, 1);
                fctProp.UseDin1 = converter.Datasource.Any(a => a.Component == (byte)BlockAddress.COMPONENT_DIGITAL_INPUT && a.Index == 1);
                fctProp.UseDin2 = converter.Datasource.Any(a => a.Component == (byte)BlockAddress.COMPONENT_DIGITAL_INPUT && a.Index == 2);
                fctProp.UseDin3 = converter.Datasource.Any(a => a.Component == (byte)BlockAddress.COMPONENT_DIGITAL_INPUT && a.Index == 3);
                fctProp.UseDin4 = converter.Datasource.Any(a => a.Component == (byte)BlockAddress.COMPONENT_DIGITAL_INPUT && a.Index == 4);
                fctProp.UseDin5 = converter.Datasource.Any(a => a.Component == (byte)BlockAddress.COMPONENT_DIGITAL_INPUT && a.Index == 5);
                // Without a simulation block or source, UseModbus keeps whatever value it already
                // had.
                if (fctProp != null && fctProp.SimItem != null && fctProp.SimItem.MySimulatioBlock != null && fctProp.SimItem.MySimulatioBlock.Datasource!=null)
                {
                    // Modbus counts as the source when the simulation block reads from a software
                    // input.
                    fctProp.UseModbus = fctProp.SimItem.MySimulatioBlock.Datasource.Component == (byte)BlockAddress.COMPONENT_SOFTWARE_INPUT;
                }
                // Off is derived last, true only when no DIN and no Modbus source was found; it is
                // then made non-editable, matching the handler's Off state.
                fctProp.UseOff = !(fctProp.UseDin1 || fctProp.UseDin2 || fctProp.UseDin3 || fctProp.UseDin4 || fctProp.UseDin5 || fctProp.UseModbus);
                if (fctProp.UseOff) fctProp.OffEnabled = false;
            }
            else
            {
                base.ReadFunctionFromContainer(fct, configContainer);
            }

        }


        /// <summary>
        /// A combined bypass function, when present, answers for every channel; otherwise channel 1
        /// or 2 is checked, and any other channel number returns false.
        /// </summary>
        public override bool IsExternalBlockingSelected(int channelNo)
        {
            if (ExternBlockingFct != null)
            {
                return (ExternBlockingFct.UseDin1 || ExternBlockingFct.UseDin2 || ExternBlockingFct.UseDin3 ||
                   ExternBlockingFct.UseDin4 || ExternBlockingFct.UseDin5);
            }
            else
            {
                if (channelNo == 1)
                {
                    return (ExternBlockingFctCh1.UseDin1 || ExternBlockingFctCh1.UseDin2 ||
                      ExternBlockingFctCh1.UseDin3 || ExternBlockingFctCh1.UseDin4 || ExternBlockingFctCh1.UseDin5);
                }
                else if (channelNo == 2)
                {
                    return (ExternBlockingFctCh2.UseDin1 || ExternBlockingFctCh2.UseDin2 ||
                      ExternBlockingFctCh2.UseDin3 || ExternBlockingFctCh2.UseDin4 || ExternBlockingFctCh2.UseDin5);
                }
            }
            return false;
        }

        #endregion

        /// <summary>
        /// Removes the operation-mode function from the visible list; the handlers it was given in
        /// AddTripLimitFunctions stay attached.
        /// </summary>
        public virtual void HideOperationMode()
        {
            AllAvailableFunctions.Remove(OperationModeFct);
        }

        #region Input table and Input Validation
        /// <summary>
        /// Recomputes all view state that depends on the current input selection and mode count;
        /// each step reads Dins afresh.
        /// </summary>
        private void updateOpDiTable()
        {
            UpdateOpModes4View();
            UpdateTableVisible();
            UpdateBit1Available();
            UpdateBit0Name();
            UpdateBit1Name();
            UpdateErrorDis();
        }

        /// <summary>
        /// Digitaleingänge
        /// </summary>

        public bool[] Dins
        {
            get
            {
                // Rebuilt on every read from the five UseDin flags, element 0 being DIN1, so it
                // always reflects the current selection.
                _dins = new bool[] {  OperationModeFct.UseDin1, OperationModeFct.UseDin2,
                                    OperationModeFct.UseDin3,OperationModeFct.UseDin4,
                                    OperationModeFct.UseDin5
                                   };
                return _dins;
            }
        }

        /// <summary>
        /// _bit0Name
        /// </summary>
        public string _bit0Name = "";

        private void UpdateBit0Name()
        {
            //updates name of LSB

            IEnumerable<int> numbers = Dins.Select((x, i) =>  x ? i + 1 : 0 );

           // The lowest selected input number becomes the LSB label; with DIN2 and DIN4 selected
           // it is "DI 2", and with none it is "DI 0".
           int result = numbers.Where(x => x != 0).Count() > 0 ? numbers.First(x => x != 0) : 0;

            Bit0Name = string.Format("DI {0}", result);
        }

        public string Bit0Name
        {
            get { return _bit0Name; }

            private set
            {
                if (_bit0Name != value)
                {
                    SetProperty(ref _bit0Name, value);
                }
            }
        }

        /// <summary>
        /// _bit1Name
        /// </summary>
        public string _bit1Name = "";

        private void UpdateBit1Name()
        {
            //updates name of MSB

            IEnumerable<int> numbers = Dins.Select((x, i) => x ? i + 1 : 0);

            // The highest selected input number becomes the MSB label; with DIN2 and DIN4 it is
            // "DI 4", and with only DIN3 both labels read "DI 3".
            int result = numbers.Where(x => x != 0).Count() > 0 ? numbers.Last(x => x != 0) : 0;

            Bit1Name = string.Format("DI {0}", result);
        }

        public string Bit1Name
        {
            get { return _bit1Name; }

            private set
            {
                if (_bit1Name != value)
                {
                    SetProperty(ref _bit1Name, value);
                }
            }
        }
        /// <summary>
        /// _bit1Available
        /// </summary>
        public bool _bit1Available=false;

        private void UpdateBit1Available()
        {
            // updates if only one input bit is used
            //the second bit is not displayed in opMode-table

            var result = Dins.Select(x => x ? 1 : 0).Sum();

            // True only when at least two inputs are selected, so with a single input the second
            // bit column stays hidden.
            Bit1Available = result >1 ;
        }

        public bool Bit1Available
        {
            get { return _bit1Available; }

            private set
            {
                if (_bit1Available != value)
                {
                    SetProperty(ref _bit1Available, value);
                }
            }
        }
        /// <summary>
        /// _tableVisible
        /// </summary>
        public Visibility _tableVisible = Visibility.Collapsed;

        private void UpdateTableVisible()
        {
            //updates if opTable is displayed
            //the bit-codes are used to fill the bits

            uint operatingModeCount = _basicModel.OperatingModesCount;

           

            var result = Dins.Select(x => x ? 1 : 0).Sum();

            // The number of modes the inputs can address, capped at the mode count; one input with
            // three modes gives min(2, 3) = 2, and no input gives 0 and hides the table.
            uint bitCode = Math.Min((uint)(result * 2), operatingModeCount);//only relevant !=0

             TableVisible = ((bitCode > 0) ? Visibility.Visible : Visibility.Collapsed);

        }

        public Visibility TableVisible
        {
            get { return _tableVisible; }

            private set
            {
                if (_tableVisible != value)
                {
                    SetProperty(ref _tableVisible, value);
                }
            }
        }
        /// <summary>
        /// _error_ToMuchDis
        /// </summary>
        public Visibility _error_ToMuchDis = Visibility.Collapsed;

        public Visibility Error_ToMuchDis
        {
            get { return _error_ToMuchDis; }

            private set
            {
                if (_error_ToMuchDis != value)
                {
                    SetProperty(ref _error_ToMuchDis, value);
                }
            }
        }
        /// <summary>
        /// _error_ToLessDis
        /// </summary>

        public Visibility _error_ToLessDis = Visibility.Collapsed;

        public Visibility Error_ToLessDis
        {
            get { return _error_ToLessDis; }

            private set
            {
                if (_error_ToLessDis != value)
                {
                    SetProperty(ref _error_ToLessDis, value);
                }
            }
        }

        private void UpdateErrorDis()
        {
            // With Modbus or Off no inputs are needed, so both errors are hidden and the group is
            // reported as OK.
            if (OperationModeFct.UseModbus || OperationModeFct.UseOff)
            {
                Error_ToLessDis = Error_ToMuchDis = Visibility.Collapsed;
                MyConfigGroup.CheckLevel = CheckLevel.Ok;
            }
            else
            {
                // Required input count is half the mode count, rounded with Math.Round's default
                // banker's rounding: 2 modes need 1, 3 modes give 1.5 and need 2, 4 modes need 2.
                uint goal = (uint)Math.Round(_basicModel.OperatingModesCount / 2.0);
                uint count = (uint)Dins.Select(x=>x?1:0).Sum();

                // Errors are raised only while operating modes are enabled; for example three
                // modes with a single DIN gives 1 < 2 and shows the too-few error.
                bool error_ToLess = ((_basicModel.OperatingModeEnabled && count < goal));
                bool error_ToMuch = ((_basicModel.OperatingModeEnabled && count > goal));

                // Sets the check level of the inherited configuration group so the error also
                // shows at group level, not only in the two visibility flags.
                MyConfigGroup.CheckLevel = (error_ToLess || error_ToMuch) ? CheckLevel.Error : CheckLevel.Ok;
                Error_ToLessDis = (error_ToLess ? Visibility.Visible : Visibility.Collapsed);
                Error_ToMuchDis = (error_ToMuch ? Visibility.Visible : Visibility.Collapsed);
            }
        }

        /// <summary>
        /// _opModes4View
        /// </summary>
        public IEnumerable<OpMode4View> _opModes4View;

        /// <summary>
        /// Builds one table row per addressable mode, using the same bitCode as UpdateTableVisible.
        /// </summary>
        private void UpdateOpModes4View()
        {
            uint operatingModeCount = _basicModel.OperatingModesCount;

            int iDin = Dins.Select(x => x ? 1 : 0).Sum();

            // Two inputs with three modes give min(4, 3) = 3 rows, and one input with four modes
            // gives min(2, 4) = 2 rows.
            uint bitCode = Math.Min((uint)(iDin * 2), operatingModeCount);//only relevant !=0

            switch (bitCode)//coded from Input
            {

                case 2:
                    _opModes4View = new[]
                    {
                        new OpMode4View { Name = _basicModel.OperationModeName_1, Number = 0 },
                        new OpMode4View { Name = _basicModel.OperationModeName_2, Number = 1 }
                    };
                    break;
                case 3:
                    _opModes4View = new[]
                    {
                        new OpMode4View { Name = _basicModel.OperationModeName_1, Number = 0 },
                        new OpMode4View { Name = _basicModel.OperationModeName_2, Number = 1 },
                        new OpMode4View { Name = _basicModel.OperationModeName_3, Number = 2 }
                    };
                    break;
                case 4:
                    _opModes4View = new[]
                    {
                        new OpMode4View { Name = _basicModel.OperationModeName_1, Number = 0 },
                        new OpMode4View { Name = _basicModel.OperationModeName_2, Number = 1 },
                        new OpMode4View { Name = _basicModel.OperationModeName_3, Number = 2 },
                        new OpMode4View { Name = _basicModel.OperationModeName_4, Number = 3 }
                    };
                    break;
                case 0:
                // Values 0 and 1, and anything above 4, produce an empty table.
                default:
                    _opModes4View = new OpMode4View[0];
                    //no input table because of "Off" or "Modbus"
                    break;

            }


            // Raised by hand because the backing field is assigned directly rather than through
            // SetProperty.
            RaisePropertyChanged(@"OpModes4View");
        }

        public IEnumerable<OpMode4View> OpModes4View
        {

            get
            {
                return _opModes4View;
            }

        }

        #endregion//input validator
    }

    /// <summary>
    /// One row of the mode table: a mode name and its number, with the inputs it needs exposed as
    /// bits.
    /// </summary>
    public class OpMode4View 
    {
        public string Name { get; set; }

        public int Number { get; set; }

        /// <summary>
        /// Bit0 and Bit1 are the low two bits of Number: mode 2 gives Bit0 false and Bit1 true, and
        /// mode 3 sets both.
        /// </summary>
        public bool Bit0 { get { return (Number & 0x01) == 0x01; } }

        public bool Bit1 { get { return (Number & 0x02) == 0x02; } }

        /// <summary>
        /// Bit2 to Bit4 are always false, since Number only ranges from 0 to 3.
        /// </summary>
        public bool Bit2 { get { return false; }  }

        public bool Bit3 { get { return false;}  }

        public bool Bit4 { get { return false;} }
    }
}
