/*
 * Defines the rows the simulation dialog edits. A common base holds channel, profile and
 * evaluation text, a Simulate flag and a description built from the translated evaluation.
 * Subclasses cover numeric values with unit conversion and clamping, boolean inputs, digital-input
 * channels that pass Value and Simulate on to the boolean items on their channel, operation-mode
 * selectors with up to four modes, and boolean items for operation modes. Each value has a user
 * setter that also sets ValueChanged, and a write-only UpdateValue that changes and announces the
 * value without setting ValueChanged. Each concrete type builds a ChangeDetector that reports into
 * HasChanges.
 */
using CommonDAVFramework.Helper;
using CommonUIInterfaces.I18n;
using DixonBaseInterface;
using GenericUIModule.ViewModels;
using Prism.Mvvm;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Linq.Expressions;

namespace FenbeRio.Simulation
{
    public abstract class SimItem : BindableBase
    {
        #region public Properties
        /// <summary>
        /// Looks up Evaluation as a key in the "FenbeRio" dictionary, and falls back to the raw
        /// Evaluation text when the result is not a string.
        /// </summary>
        public string EvalTranslationOrFallback => _i18nManager.GetResourceDictionary("FenbeRio")[this.Evaluation] as string ?? this.Evaluation;
        public SimInputChannelType InputChannelId { get; set; }
        public SimInputChannelType FunctionTypeId { get; set; }

        public bool ValueChanged { get; set; }

        /// <summary>
        /// Removes the channel text from the evaluation when it appears there. For example, Channel
        /// "K1" with evaluation "K1 Alarm" gives "K1 -  Alarm"; an empty Channel keeps the
        /// evaluation whole.
        /// </summary>
        public virtual string Description => $"{Channel} - {((this.Channel.Length > 0 && EvalTranslationOrFallback.Contains(this.Channel)) ? EvalTranslationOrFallback.Replace(Channel, "") : EvalTranslationOrFallback)}";

        /// <summary>
        /// Sets ValueChanged on every assignment, even when the flag keeps its value.
        /// </summary>
        public virtual bool Simulate { get => _simulate; set { _simulate = value; RaisePropertyChanged(); ValueChanged = true; } }

        public uint Index { get; set; }
        public string Channel { get; set; } = "";
        public string Profile { get; set; } = "";
        public string Evaluation { get; set; } = "";
        public string InputChannelName { get; set; } = "";
        #endregion
		#region protected Members
		protected bool _simulate = false;
		protected Ii18nManager _i18nManager;

        protected ChangeDetector<SimItem> _changeDetector;
        #endregion

        #region public constructors
        public SimItem(Ii18nManager i18nManager)
        {
            _i18nManager = i18nManager;
        }
        #endregion

        #region public methods

        /// <summary>
        /// A plain cast of the integer; a number with no named member becomes an unnamed enum
        /// value.
        /// </summary>
        public static SimInputChannelType InputToInputTypeDi(int input)
        {
            return (SimInputChannelType)Enum.ToObject(typeof(SimInputChannelType), input);
        }

        /// <summary>
        /// Exact, case-sensitive match on the names DiSimItem gives channels 1 to 5; anything else,
        /// including "Modbus/OPC UA", maps to NA.
        /// </summary>
        public static SimInputChannelType InputNameToInputTypeDi(string input)
        {
            switch (input)
            {
                case "DI 1": return SimInputChannelType.Di_Ch_1;
                case "DI 2": return SimInputChannelType.Di_Ch_2;
                case "DI 3": return SimInputChannelType.Di_Ch_3;
                case "DI 4": return SimInputChannelType.Di_Ch_4;
                case "DI 5": return SimInputChannelType.Di_Ch_5;
                default: return SimInputChannelType.NA;
            }
        }

        #endregion public methods

        #region ChangeDetector
        private bool _hasChanges = false;
        public bool HasChanges
        {
            get { return _hasChanges; }
            // Set only through the SetHasChanges callbacks that the subclasses give their change
            // detectors.
            protected set
            {
                _hasChanges = value;
                RaisePropertyChanged("HasChanges");
            }
        }
        #endregion

    }

    public class NumSimItem : SimItem
    {
        #region public Properties

        /// <summary>
        /// Gets or sets the value.
        /// </summary>
        /// <value>
        /// The value.
        /// </value>
        private float _Value;
        public float Value
        {
            get => _Value;
            set { _Value = value; RaisePropertyChanged(); RaisePropertyChanged(nameof(this.DisplayValue)); ValueChanged = true; }
        }
        /// <summary>
        /// For refreshing the value without setting ValueChanged; it also announces Value and
        /// DisplayValue.
        /// </summary>
        public float UpdateValue { set { _Value = value; RaisePropertyChanged(nameof(this.Value)); RaisePropertyChanged(nameof(this.DisplayValue)); } }

        public double DisplayValue
        {
            get
            {
                try
                {
                    // Converts the stored value into the display unit and rounds it to two
                    // decimals by formatting and parsing again, for example 3.14159 to 3.14. Any
                    // exception gives 0.
                    var convert = this._i18nManager.ConvertValue(_Value, Unit);
                    return double.Parse(string.Format("{0:F2}", convert));
                }
                catch { }
                return 0;
            }
            set
            {
                // Converts the entered value back to the stored unit and clamps it to RangeMin to
                // RangeMax; with the default range, 130 becomes 100. If parsing fails, _Value
                // keeps its old value, but the notifications and ValueChanged still happen.
                if (double.TryParse(_i18nManager.ConvertValueBack(value, Unit).ToString(), out double val))
                {
                    val = Math.Min(val, this.RangeMax);
                    val = Math.Max(val, this.RangeMin);
                    _Value = float.Parse(val.ToString());
                }
                RaisePropertyChanged(nameof(this.Value));
                RaisePropertyChanged(nameof(this.DisplayValue));
                ValueChanged = true;
            }
        }

        public double RangeMin { get; set; }
        /// <summary>
        /// With RangeMin's default of 0, the default range is 0 to 100.
        /// </summary>
        public double RangeMax { get; set; } = 100;

        public string Unit { get; set; } = "";
        public uint DecimalPlaces { get; set; } = 2;
        #endregion

        #region public constructors
        public NumSimItem(Ii18nManager i18nManager) : base(i18nManager)
        {
            this.InitChangeDetector();
        }
        #endregion

        private void InitChangeDetector()
        {
            // Tracks Value and Simulate; the DisplayValue setter writes the same _Value, so
            // changes made through it are covered by the Value entry.
            _changeDetector = new ChangeDetector<SimItem>(this);
            _changeDetector.SetHasChanges = new Action<bool>(x => HasChanges = x);
            _changeDetector.Add(x => ((NumSimItem)x).Value);
            _changeDetector.Add(x => x.Simulate);
            _changeDetector.SetOriginals();
        }
    }

    public class BoolSimItem : SimItem, IBoolSimItem
    {
        #region public Properties

        private bool _Value;
        public bool Value
        {
            get => _Value;

            set { _Value = value; RaisePropertyChanged(); ValueChanged = true; }
        }

        public bool UpdateValue { set { _Value = value; RaisePropertyChanged(nameof(this.Value)); } }

        public override string Description
        {
            get
            {
                var eval = (Channel.Length > 0 && EvalTranslationOrFallback.Contains(Channel)) ? EvalTranslationOrFallback.Replace(Channel, "") : EvalTranslationOrFallback;
                // Uses three layouts. With no input channel name: "Channel - eval". On Modbus:
                // "InputChannelName - eval". Otherwise: "Channel - eval (InputChannelName)", for
                // example "K3 - Start (DI 2)".
                return (InputChannelName.Length == 0) ? $"{Channel} - {eval}" : (InputChannelId == SimInputChannelType.Di_Modbus) ? $"{InputChannelName} - {eval}" : $"{Channel} - {eval} ({InputChannelName})";
            }
        }
        #endregion

        #region public constructors
        public BoolSimItem(Ii18nManager i18nManager) : base(i18nManager)
        {
            this.InitChangeDetector();
        }
        #endregion

        private void InitChangeDetector()
        {
            _changeDetector = new ChangeDetector<SimItem>(this);
            _changeDetector.SetHasChanges = new Action<bool>(x => HasChanges = x);
            _changeDetector.Add(x => ((BoolSimItem)x).Value);
            _changeDetector.Add(x => x.Simulate);
            _changeDetector.SetOriginals();
        }
    }

    public class DiSimItem : SimItem
    {
        #region public Properties

        private bool _Value;
        private bool _canSimulate;

        /// <summary>
        /// Fixed in the constructor; items added to the source list later are never included.
        /// </summary>
        IEnumerable<IBoolSimItem> FunctionSimItems { get; set; }
        public bool HasSimItems => FunctionSimItems.Count() > 0;

        public bool Value
        {
            get => _Value;

            // Sets each function item's Value through its user setter, so those items also get
            // ValueChanged.
            set { _Value = value; foreach (var item in FunctionSimItems.OfType<IBoolSimItem>()) { item.Value = _Value; } RaisePropertyChanged(); ValueChanged = true; }
        }

        /// <summary>
        /// Passes the refresh on through each item's UpdateValue, so ValueChanged is set on neither
        /// this item nor its function items.
        /// </summary>
        public bool UpdateValue { set { _Value = value; foreach (var item in FunctionSimItems.OfType<IBoolSimItem>()) { item.UpdateValue = _Value; } RaisePropertyChanged(nameof(this.Value)); } }

        public override bool Simulate
        {
            get => _simulate;
            // Turning the channel on or off does the same for every boolean item on the channel.
            set { _simulate = value; foreach (var item in FunctionSimItems) { item.Simulate = _simulate; } RaisePropertyChanged(); ValueChanged = true; }
        }

        public bool CanSimulate { get => _canSimulate; set { _canSimulate = value; RaisePropertyChanged(); } }

        #endregion

        #region public constructors

        /// <summary>
        /// FunctionSimItems is a ToList snapshot of the IBoolSimItem entries whose InputChannelId
        /// equals type. It must be taken after those items are in allSimItems and before
        /// InitChangeDetector reads Value and Simulate.
        /// </summary>
        public DiSimItem(SimInputChannelType type, List<SimItem> allSimItems, Ii18nManager i18nManager) : base(i18nManager)
        {
            this.InputChannelId = type;
            switch (type)
            {
                case SimInputChannelType.Di_Ch_1: InputChannelName = "DI 1"; break;
                case SimInputChannelType.Di_Ch_2: InputChannelName = "DI 2"; break;
                case SimInputChannelType.Di_Ch_3: InputChannelName = "DI 3"; break;
                case SimInputChannelType.Di_Ch_4: InputChannelName = "DI 4"; break;
                case SimInputChannelType.Di_Ch_5: InputChannelName = "DI 5"; break;
                case SimInputChannelType.Di_Modbus: InputChannelName = "Modbus/OPC UA"; break;
                default: InputChannelName = "DI --"; break;
            }
            this.FunctionSimItems = allSimItems.OfType<IBoolSimItem>().Where(x => x.InputChannelId == type).ToList();
            this.InitChangeDetector();
        }
        #endregion

        public override string Description
        {
            get
            {
                var chan = this.InputChannelName;
                var funcDescription = "";
                // Joins the function items' translated evaluations with ", " and drops the
                // trailing separator. For example, "Start" and "Stop" on DI 2 give "DI 2 - Start,
                // Stop"; no items give just "DI 2".
                foreach (var funcItem in this.FunctionSimItems) { funcDescription += funcItem.EvalTranslationOrFallback + ", "; }
                funcDescription = funcDescription.EndsWith(", ") ? funcDescription.Remove(funcDescription.Length - 2, 2) : funcDescription;
                // CanSimulate changes only when Description is read, and it is false when the
                // joined text is empty, even if items exist with empty evaluations.
                this.CanSimulate = funcDescription.Length > 0;
                return funcDescription.Length <= 0 ? chan : $"{chan} - {funcDescription}";
            }
        }

        private void InitChangeDetector()
        {
            _changeDetector = new ChangeDetector<SimItem>(this);
            _changeDetector.SetHasChanges = new Action<bool>(x => HasChanges = x);
            _changeDetector.Add(x => ((DiSimItem)x).Value);
            _changeDetector.Add(x => ((DiSimItem)x).CanSimulate);
            _changeDetector.Add(x => x.Simulate);
            _changeDetector.SetOriginals();
        }
    }

    public class OpSimItem : SimItem
    {
        #region public Properties

        /// <summary>
        /// Gets or sets the value.
        /// </summary>
        /// <value>
        /// The value.
        /// </value>
        private float _Value = 1;
        public float Value
        {
            get => _Value;
            // A zero is stored as 1, so mode 1 is the lowest mode that can be selected; the
            // default is also 1.
            set { _Value = value == 0 ? 1 : value; RaisePropertyChanged(); RaisePropertyChanged(nameof(this.IsOp_1)); RaisePropertyChanged(nameof(this.IsOp_2)); RaisePropertyChanged(nameof(this.IsOp_3)); RaisePropertyChanged(nameof(this.IsOp_4)); ValueChanged = true; }
        }

        public float UpdateValue { set { _Value = value == 0 ? 1 : value; RaisePropertyChanged(nameof(this.Value)); RaisePropertyChanged(nameof(this.IsOp_1)); RaisePropertyChanged(nameof(this.IsOp_2)); RaisePropertyChanged(nameof(this.IsOp_3)); RaisePropertyChanged(nameof(this.IsOp_4)); } }

        /// <summary>
        /// Each getter compares the truncated value, so 2.7 counts as mode 2. Each setter selects
        /// its mode whatever bool is assigned, even false.
        /// </summary>
        public bool IsOp_1 { get => (int)_Value == 1; set { _Value = 1; RaisePropertyChanged(nameof(this.Value)); RaisePropertyChanged(nameof(this.IsOp_1)); RaisePropertyChanged(nameof(this.IsOp_2)); RaisePropertyChanged(nameof(this.IsOp_3)); RaisePropertyChanged(nameof(this.IsOp_4)); ValueChanged = true; } }
        public bool IsOp_2 { get => (int)_Value == 2; set { _Value = 2; RaisePropertyChanged(nameof(this.Value)); RaisePropertyChanged(nameof(this.IsOp_1)); RaisePropertyChanged(nameof(this.IsOp_2)); RaisePropertyChanged(nameof(this.IsOp_3)); RaisePropertyChanged(nameof(this.IsOp_4)); ValueChanged = true; } }
        public bool IsOp_3 { get => (int)_Value == 3; set { _Value = 3; RaisePropertyChanged(nameof(this.Value)); RaisePropertyChanged(nameof(this.IsOp_1)); RaisePropertyChanged(nameof(this.IsOp_2)); RaisePropertyChanged(nameof(this.IsOp_3)); RaisePropertyChanged(nameof(this.IsOp_4)); ValueChanged = true; } }
        public bool IsOp_4 { get => (int)_Value == 4; set { _Value = 4; RaisePropertyChanged(nameof(this.Value)); RaisePropertyChanged(nameof(this.IsOp_1)); RaisePropertyChanged(nameof(this.IsOp_2)); RaisePropertyChanged(nameof(this.IsOp_3)); RaisePropertyChanged(nameof(this.IsOp_4)); ValueChanged = true; } }

        /// <summary>
        /// A mode is shown when OpModeCount is at least its number; a count of 2 shows modes 1 and
        /// 2 only.
        /// </summary>
        public Visibility ShowOp_1 => OpModeCount < 1 ? Visibility.Collapsed : Visibility.Visible;
        public Visibility ShowOp_2 => OpModeCount < 2 ? Visibility.Collapsed : Visibility.Visible;
        public Visibility ShowOp_3 => OpModeCount < 3 ? Visibility.Collapsed : Visibility.Visible;
        public Visibility ShowOp_4 => OpModeCount < 4 ? Visibility.Collapsed : Visibility.Visible;

        public int OpModeCount { get; set; }

        public string OpModeName_1 { get; set; }
        public string OpModeName_2 { get; set; }
        public string OpModeName_3 { get; set; }
        public string OpModeName_4 { get; set; }

        #endregion public Properties

        #region public constructors

        public OpSimItem(Ii18nManager i18nManager) : base(i18nManager)
        {
            this.InitChangeDetector();
        }
        #endregion

        private void InitChangeDetector()
        {
            // Tracks Value and Simulate; the IsOp setters write the same _Value and so are covered
            // too.
            _changeDetector = new ChangeDetector<SimItem>(this);
            _changeDetector.SetHasChanges = new Action<bool>(x => HasChanges = x);
            _changeDetector.Add(x => ((OpSimItem)x).Value);
            _changeDetector.Add(x => x.Simulate);
            _changeDetector.SetOriginals();
        }

        /// <summary>
        /// Adds the "InputChannelName - " prefix only when a channel name is set.
        /// </summary>
        public override string Description => ((InputChannelName.Length > 0) ? InputChannelName + " - " : "") + EvalTranslationOrFallback;
    }

    /// <summary>
    /// Implements IBoolSimItem so that a DiSimItem on the same InputChannelId picks it up as a
    /// function item.
    /// </summary>
    public class OpBoolSimItem : SimItem, IBoolSimItem
    {
        #region public Properties

        private bool _Value;
        public bool Value
        {
            get => _Value;
            set { _Value = value; RaisePropertyChanged(); ValueChanged = true; }
        }

        public bool UpdateValue { set { _Value = value; RaisePropertyChanged(nameof(this.Value)); } }

        public override string Description
        {
            get
            {
                var eval = (Channel.Length > 0 && EvalTranslationOrFallback.Contains(Channel)) ? EvalTranslationOrFallback.Replace(Channel, "") : EvalTranslationOrFallback;
                // Same as BoolSimItem except that there is no separate Modbus layout: with a
                // channel name, the result is always "Channel - eval (InputChannelName)".
                return (InputChannelName.Length == 0) ? $"{Channel} - {eval}" : $"{Channel} - {eval} ({InputChannelName})";
            }
        }
        #endregion

        #region public constructors
        public OpBoolSimItem(Ii18nManager i18nManager) : base(i18nManager)
        {
            this.InitChangeDetector();
        }
        #endregion

        private void InitChangeDetector()
        {
            // Only Value is tracked; Simulate is not registered with this detector.
            _changeDetector = new ChangeDetector<SimItem>(this);
            _changeDetector.SetHasChanges = new Action<bool>(x => HasChanges = x);
            _changeDetector.Add(x => ((OpBoolSimItem)x).Value);
            _changeDetector.SetOriginals();
        }
    }
}
