using DravaRia.AtgCommunication;
using PelraVia.GeneratedCode;
using CommonProfileModule.Profile;
using log4net;
using Prism.Mvvm;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using WendyProfileModule;

namespace CommonProfileModule.ProfileZalmevan2
{
    public class Zalmevan2DigitalInViewModel : AbstractDigitalInViewModel
    {
        private static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        protected Zalmevan2OperationModeFunctionProperty _operationModeFct;

        public Zalmevan2DigitalInViewModel(bool isCombinedChannel = false, bool channel1Disabled = false, bool channel2Disabled = false, bool showOperationMode = true)
        {
            IsCombinedChannel = isCombinedChannel;
            Channel1Disabled = channel1Disabled;
            Channel2Disabled = channel2Disabled;
            ShowOperationMode = showOperationMode;

            UpdateKeyFunction(_Key1Fct.UseDin1, _Key2Fct.UseDin2);
            UpdateAvailableFunctions();
        }

        public bool IsCombinedChannel { get; set; }
        protected bool Channel1Disabled { get; set; }
        protected bool Channel2Disabled { get; set; }
        public bool ShowOperationMode { get; set; }

        public Zalmevan2OperationModeFunctionProperty OperationModeFct => _operationModeFct;

        protected override void AddExternalBlockingFunctions(ObservableCollection<WendyMonitorFunctionProperty> allFunctions)
        {
            if (IsCombinedChannel)
            {
                base.AddExternalBlockingFunctions(allFunctions);
                return;
            }

            if (!Channel1Disabled)
            {
                _ExternBlockingFctCh1 = new WendyMonitorFunctionProperty(FunctionId.BYPASS_CH1, _ba_ExternBlockingCh1Fct, "CommonProfileModule", "lblBypassCh1");
                PropertyChangedEventManager.AddHandler(_ExternBlockingFctCh1, _bypass_PropertyChanged, string.Empty);
                allFunctions.Add(_ExternBlockingFctCh1);
                ProfileFunctions.Ba_ExternBlockingFctCh1 = _ba_ExternBlockingCh1Fct;
            }

            if (!Channel2Disabled)
            {
                _ExternBlockingFctCh2 = new WendyMonitorFunctionProperty(FunctionId.BYPASS_CH2, _ba_ExternBlockingCh2Fct, "CommonProfileModule", "lblBypassCh2");
                PropertyChangedEventManager.AddHandler(_ExternBlockingFctCh2, _bypass_PropertyChanged, string.Empty);
                allFunctions.Add(_ExternBlockingFctCh2);
                ProfileFunctions.Ba_ExternBlockingFctCh2 = _ba_ExternBlockingCh2Fct;
            }
        }

        protected override void AddTripLimitFunctions(ObservableCollection<WendyMonitorFunctionProperty> allFunctions)
        {
            if (ShowOperationMode)
            {
                _operationModeFct = new Zalmevan2OperationModeFunctionProperty(FunctionId.OPERATING_MODE, _ba_OperationModeFct, "CommonProfileModule", "lblOperationMode");
                _operationModeFct.PropertyChanged += _operationModeFct_PropertyChanged;
                allFunctions.Add(_operationModeFct);
            }
        }

        private void _operationModeFct_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (Log.IsDebugEnabled) Log.DebugFormat("{0}", e.PropertyName);
            if (sender is Zalmevan2OperationModeFunctionProperty)
            {
                var opModeFunc = sender as Zalmevan2OperationModeFunctionProperty;
                // Turning "off" on clears every operation-mode input. The handler is detached
                // first so the UseDin writes below don't re-enter it and flip UseOff straight back
                // to false.
                if (e.PropertyName.Equals("UseOff") && opModeFunc.UseOff)
                {
                    _operationModeFct.PropertyChanged -= _operationModeFct_PropertyChanged;
                    opModeFunc.UseDin1 = false;
                    opModeFunc.UseDin2 = false;
                    opModeFunc.UseDin3 = false;
                    opModeFunc.UseDin4 = false;
                    opModeFunc.UseDin5 = false;
                    // Inputs 1 and 2 stay disabled while the key functions use them. Inputs 3 to 5
                    // have no such owner and are always re-enabled.
                    SetEnabledDin(opModeFunc, !_Key1Fct.UseDin1, 1);
                    SetEnabledDin(opModeFunc, !_Key2Fct.UseDin2, 2);
                    opModeFunc.Din3Enabled = true;
                    opModeFunc.Din4Enabled = true;
                    opModeFunc.Din5Enabled = true;

                    _operationModeFct.PropertyChanged += _operationModeFct_PropertyChanged;
                }
                if (e.PropertyName.StartsWith("UseDin"))
                {
                    int countSelect = countSelected(opModeFunc);
                    // At most two inputs may select the mode. At the cap,
                    // SetEnabledDin(opModeFunc, false) disables every unticked input, but ticked
                    // ones stay enabled so they can be cleared.
                    if (countSelect >= 2)
                    {
                        SetEnabledDin(opModeFunc, false);
                    }
                    else
                    {
                        UpdateDinEnabled(opModeFunc, e);
                    }

                    // Keeps UseOff the inverse of "any input selected". It is written only when it
                    // changes, since each write raises UseOff again.
                    var valOff = getPropertyInfo(opModeFunc, nameof(Zalmevan2OperationModeFunctionProperty.UseOff));
                    if (countSelect > 0)
                    {
                        if (valOff.GetValue(opModeFunc) as bool? ?? false)
                        {
                            valOff.SetValue(opModeFunc, false);
                        }
                    }
                    else
                    {
                        valOff.SetValue(opModeFunc, true);
                    }
                }
            }
        }

        /// <summary>
        /// The event args are not read. Enabling is recomputed for all five inputs from the current
        /// key usage.
        /// </summary>
        private void UpdateDinEnabled(Zalmevan2OperationModeFunctionProperty opModeFunc, PropertyChangedEventArgs e)
        {
            SetEnabledDin(opModeFunc, !_Key1Fct.UseDin1, 1);
            SetEnabledDin(opModeFunc, !_Key2Fct.UseDin2, 2);
            SetEnabledDin(opModeFunc, true, 3);
            SetEnabledDin(opModeFunc, true, 4);
            SetEnabledDin(opModeFunc, true, 5);
        }

        protected override void SetEnabledDin(WendyMonitorFunctionProperty _Func, bool enable = true, int Din = 0)
        {
            if (_Func is Zalmevan2OperationModeFunctionProperty)
            {
                var opModeFunc = _Func as Zalmevan2OperationModeFunctionProperty;
                // Even a caller asking to enable gets false once two inputs are selected, so the
                // two-input cap cannot be bypassed from outside.
                enable = enable && countSelected(opModeFunc) < 2;
                var useDinProperties = opModeFunc.GetType().GetProperties()
                    .Where(p => p.Name.StartsWith("UseDin") && (Din == 0 || p.Name.EndsWith(string.Format("{0}", Din))));
                foreach (var useDinProperty in useDinProperties)
                {
                    int dinNo = int.Parse(useDinProperty.Name.Substring(useDinProperty.Name.Length - 1));
                    // Only unticked inputs are enabled or disabled. A ticked input keeps its state
                    // so the user can always untick it.
                    if (!(useDinProperty.GetValue(opModeFunc) as bool? ?? false))
                    {
                        // The enabled flag is found by name, "Din{n}Enabled". If no property has
                        // that name, it is skipped silently through the null-conditional.
                        getPropertyInfo(opModeFunc, string.Format("Din{0}Enabled", dinNo))?.SetValue(opModeFunc, enable);
                    }
                }
            }
        }

        public IEnumerable<byte> GetEnabledDin(Zalmevan2OperationModeFunctionProperty _opModeFunc)
        {
            var enabledDins = new List<byte>();
            foreach (var useDinProperty in _opModeFunc.GetType().GetProperties().Where(p => p.Name.StartsWith("UseDin")))
            {
                byte dinNo = byte.Parse(useDinProperty.Name.Substring(useDinProperty.Name.Length - 1));
                if (useDinProperty.GetValue(_opModeFunc) as bool? ?? false)
                {
                    enabledDins.Add(dinNo);
                }
            }
            return enabledDins.OrderBy(b => b);
        }

        public PropertyInfo getPropertyInfo(Zalmevan2OperationModeFunctionProperty _opModeFunc, string _propName)
        {
            return _opModeFunc.GetType().GetProperties().FirstOrDefault(p => p.Name.Equals(_propName));
        }

        /// <summary>
        /// The count is capped at _max and stops early once it is reached. For example, inputs 1, 3
        /// and 5 ticked with the default _max of 2 return 2, not 3. Callers only test whether the
        /// result is below 2 or above 0.
        /// </summary>
        private int countSelected(Zalmevan2OperationModeFunctionProperty _opModeFunc, int _max = 2)
        {
            int count = 0;
            count += _opModeFunc.UseDin1 ? 1 : 0;
            count += _opModeFunc.UseDin2 ? 1 : 0;
            if (count >= _max) return _max;
            count += _opModeFunc.UseDin3 ? 1 : 0;
            if (count >= _max) return _max;
            count += _opModeFunc.UseDin4 ? 1 : 0;
            if (count >= _max) return _max;
            count += _opModeFunc.UseDin5 ? 1 : 0;
            return count;
        }

        protected override void ReadFunctionFromContainer(WendyMonitorFunctionProperty fct, AtgContainer configContainer)
        {
            if (fct is Zalmevan2OperationModeFunctionProperty)
            {
                var opModeFunc = fct as Zalmevan2OperationModeFunctionProperty;
                // Block (45, 1) is the converter block the operation-mode inputs are read from. An
                // input counts as selected if any datasource entry has Component 2 and Index equal
                // to the input number.
                var converter = configContainer.GetBlock<ConverterBlock>(45, 1);
                opModeFunc.UseDin1 = converter.Datasource.Any(a => a.Component == 2 && a.Index == 1);
                opModeFunc.UseDin2 = converter.Datasource.Any(a => a.Component == 2 && a.Index == 2);
                opModeFunc.UseDin3 = converter.Datasource.Any(a => a.Component == 2 && a.Index == 3);
                opModeFunc.UseDin4 = converter.Datasource.Any(a => a.Component == 2 && a.Index == 4);
                opModeFunc.UseDin5 = converter.Datasource.Any(a => a.Component == 2 && a.Index == 5);
                // Derived rather than read, so UseOff is true exactly when no input is selected.
                // This matches the rule the change handler enforces.
                opModeFunc.UseOff = !opModeFunc.UseDin1 && !opModeFunc.UseDin2 && !opModeFunc.UseDin3 && !opModeFunc.UseDin4 && !opModeFunc.UseDin5;
                return;
            }
            base.ReadFunctionFromContainer(fct, configContainer);
        }

        public override bool IsExternalBlockingSelected(int channelNo)
        {
            // In combined mode one function covers both channels and channelNo is ignored.
            // Otherwise only channels 1 and 2 can be selected, and any other number gives false.
            if (ExternBlockingFct != null)
            {
                return ExternBlockingFct.UseDin1 || ExternBlockingFct.UseDin2 || ExternBlockingFct.UseDin3 || ExternBlockingFct.UseDin4 || ExternBlockingFct.UseDin5;
            }
            if (channelNo == 1)
            {
                return ExternBlockingFctCh1.UseDin1 || ExternBlockingFctCh1.UseDin2 || ExternBlockingFctCh1.UseDin3 || ExternBlockingFctCh1.UseDin4 || ExternBlockingFctCh1.UseDin5;
            }
            return channelNo == 2 && (ExternBlockingFctCh2.UseDin1 || ExternBlockingFctCh2.UseDin2 || ExternBlockingFctCh2.UseDin3 || ExternBlockingFctCh2.UseDin4 || ExternBlockingFctCh2.UseDin5);
        }
    }

    public class Zalmevan2OperationModeFunctionProperty : WendyMonitorFunctionProperty
    {
        public Zalmevan2OperationModeFunctionProperty(FunctionId funcId, BlockAddress address, string _moduleKey, string displayNameId)
            : base(funcId, address, _moduleKey, displayNameId)
        {
            // A new property starts with "off" selected and no input ticked, which matches the
            // state ReadFunctionFromContainer derives when nothing is configured.
            UseOff = true;
        }

        public override bool ShowAsCheckbox => true;
    }
}
