/*
 * Abstract gate bases that differ in how many named inputs they hold: one plain input, an S and R
 * pair, or a T and R pair for timer gates. Each input setter moves a weak PropertyChanged
 * subscription from the old LogicInput to the new one, so any change under an input re-raises
 * HasError on the gate. RemoveInput lets a deleted child gate be bypassed. ToJson writes the gate
 * by hand as Type, ID, optional settings and an Inputs array, and takes Type from the
 * GateFunctionCode attribute on the concrete class.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using CommonDAVFramework;
using CommonDAVFramework.Attributes;
using GenericUIModule;
using Newtonsoft.Json;
using Prism.Commands;
using JalbeVex.Gates.GateSettings;
using  JalbeVex.Properties;
using log4net;

namespace JalbeVex.Blocks
{
    /// <summary>
    /// Base for gates with exactly one input; LogicInputsNodes always yields that one input, and
    /// with OptIn Json.NET only serializes members marked JsonProperty.
    /// </summary>
    [I18NAttribute("BobRelayCardModule")]
    [JsonObject(MemberSerialization.OptIn)]
    public abstract class AbstractSingleInputGate : AbstractGate
    {
        // Constructors

        public AbstractSingleInputGate()
        {
            // Set in the constructor so that Input, RemoveInput and ToJson start with a non-null
            // input; going through the property also wires up the change handler.
            Input = new LogicInput();
        }

        private LogicInput _input;

        [JsonProperty]
        [Description("ttInput")]
        [DisplayName("lblInput")]
        public LogicInput Input
        {
            get { return _input; }
            set
            {
                // PropertyChangedEventManager holds weak subscriptions, so the gate does not keep
                // an old input alive. Unsubscribing first stops a detached input from still
                // raising HasError here, and the empty property name listens to every property of
                // the input.
                if (_input != null) PropertyChangedEventManager.RemoveHandler(_input, new EventHandler<PropertyChangedEventArgs>(Input_PropertyChanged), string.Empty);
                _input = value;
                if (_input != null)
                {
                    PropertyChangedEventManager.AddHandler(_input, new EventHandler<PropertyChangedEventArgs>(Input_PropertyChanged), string.Empty);
                    // Calling the handler with nulls re-raises HasError at once for the newly
                    // attached input; assigning null skips this call.
                    Input_PropertyChanged(null, null);
                }
            }
        }

        private void Input_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            RaisePropertyChanged(nameof(HasError));
        }
        /// <summary>
        /// A missing input counts as an error, as does any error reported beneath the input through
        /// ChildHasError.
        /// </summary>
        public override bool HasError => _input == null || _input.ChildHasError;
        /// <summary>
        /// A new list is built on each call, so callers cannot add or remove the gate's input
        /// through it.
        /// </summary>
        public override IEnumerable<LogicInput> LogicInputsNodes => new List<LogicInput>() { Input };

        /// <summary>
        /// If the removed node is Input's child, it is spliced out. When it is a gate with exactly
        /// one connected input, that input's child takes its place; otherwise Input is left empty.
        /// Example: removing an AND gate whose only connected input holds X sets Input.Child to X,
        /// while removing one with two connected inputs, or a leaf, clears Input.Child.
        /// </summary>
        public override void RemoveInput(LogicNode node)
        {
            if (Input.Child == node)
                if (node is AbstractGate block && block.LogicInputsNodes.Count(y => y.Child != null) == 1)
                    Input.Child = block.LogicInputsNodes.Where(y => y.Child != null).First().Child;
                else
                    Input.Child = null;
        }

        public override string UserDefinedName => null; //never a user defined name

        /// <summary>
        /// The order is fixed: Type, ID, subclass settings, Inputs. The attribute is looked up with
        /// inherit set to false, so it must be declared on the concrete class itself; without one,
        /// Type is written as null.
        /// </summary>
        public override string ToJson()
        {
            System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder("{");
            if (GetType().GetCustomAttributes(typeof(GateFunctionCodeAttribute), false).FirstOrDefault() is GateFunctionCodeAttribute attribute) stringBuilder.AppendFormat(JSON_TYPE_X, attribute.FunctionCode);
            else stringBuilder.AppendFormat("\"Type\":null,");
            stringBuilder.AppendFormat(JSON_ID_X, ID);
            // This is inserted directly before "Inputs", so an override must return whole
            // properties ending with a comma, like the null Type fragment, or nothing.
            stringBuilder.Append(GetInputSettingJson());
            stringBuilder.Append("\"Inputs\":[");
            // The single input is serialized with no name prefix, unlike the S/R and T/R inputs
            // below.
            stringBuilder.Append(Input.ToJson(""));
            stringBuilder.Append("]}");
            return stringBuilder.ToString();
        }
        protected virtual string GetInputSettingJson()
        {
            return "";
        }

        /// <summary>
        /// Hides the base FromJson and always returns null, so single-input gates are not rebuilt
        /// through this method.
        /// </summary>
        public new static AbstractGate FromJson(object json)
        {
            return null;
        }
    }
    /// <summary>
    /// Base for gates with two inputs named S and R; LogicInputsNodes reports them in that order,
    /// and ToJson writes them in that order.
    /// </summary>
    public abstract class AbstractSRRSGate : AbstractGate
    {
        public AbstractSRRSGate()
        {
            // S is assigned before R, and each setter raises HasError.
            SInput = new LogicInput() { Name = "S" };
            RInput = new LogicInput() { Name = "R" };
        }


        private LogicInput _sinput;

        public LogicInput SInput
        {
            get { return _sinput; }
            set
            {
                if (_sinput != null) PropertyChangedEventManager.RemoveHandler(_sinput, new EventHandler<PropertyChangedEventArgs>(_input_PropertyChanged), string.Empty);
                _sinput = value;
                if (_sinput != null)
                {
                    PropertyChangedEventManager.AddHandler(_sinput, new EventHandler<PropertyChangedEventArgs>(_input_PropertyChanged), string.Empty);
                }
                // Unlike in the single-input gate, the notice is raised even when null is
                // assigned, so listeners re-read HasError after every swap.
                _input_PropertyChanged(null, null);
            }
        }


        private LogicInput _rinput;

        public LogicInput RInput
        {
            get
            {
                return _rinput;
            }
            set
            {
                if (_rinput != null) PropertyChangedEventManager.RemoveHandler(_rinput, new EventHandler<PropertyChangedEventArgs>(_input_PropertyChanged), string.Empty);
                _rinput = value;
                if (_rinput != null)
                {
                    PropertyChangedEventManager.AddHandler(_rinput, new EventHandler<PropertyChangedEventArgs>(_input_PropertyChanged), string.Empty);
                }
                _input_PropertyChanged(null, null);
            }
        }

        private void _input_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            RaisePropertyChanged(nameof(HasError));
        }

        /// <summary>
        /// The gate has an error when either input reports one beneath it.
        /// </summary>
        public override bool HasError => LogicInputsNodes.Any(x => x.ChildHasError);

        public override IEnumerable<LogicInput> LogicInputsNodes => new List<LogicInput>() { SInput, RInput };


        /// <summary>
        /// This uses the same bypass rule as the single-input gate, applied to S and R separately;
        /// if both point to the removed node, both get the same replacement.
        /// </summary>
        public override void RemoveInput(LogicNode node)
        {
            AbstractGate block = null;

            if (node is AbstractGate)
                block = node as AbstractGate;
            if (SInput.Child == node)
                if (block != null && block.LogicInputsNodes.Count(y => y.Child != null) == 1)
                    SInput.Child = block.LogicInputsNodes.Where(y => y.Child != null).First().Child;
                else
                    SInput.Child = null;
            if (RInput.Child == node)
                if (block != null && block.LogicInputsNodes.Count(y => y.Child != null) == 1)
                    RInput.Child = block.LogicInputsNodes.Where(y => y.Child != null).First().Child;
                else
                    RInput.Child = null;
        }



        public override string ToJson()
        {
            System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder("{");
            if (GetType().GetCustomAttributes(typeof(GateFunctionCodeAttribute), false).FirstOrDefault() is GateFunctionCodeAttribute attribute) stringBuilder.AppendFormat(JSON_TYPE_X, attribute.FunctionCode);
            else stringBuilder.AppendFormat("\"Type\":null,");
            stringBuilder.AppendFormat(JSON_ID_X, ID);
            stringBuilder.Append("\"Inputs\":[");
            // A comma follows S but not R, which gives a two-element array; each input gets its
            // name as a ready-made property fragment.
            stringBuilder.AppendFormat("{0},", SInput.ToJson("\"Name\":\"S\","));
            stringBuilder.AppendFormat("{0}", RInput.ToJson("\"Name\":\"R\","));
            stringBuilder.Append("]}");
            return stringBuilder.ToString();
        }



    }
    /// <summary>
    /// Base for timer gates with a trigger input T, a reset input R and a target timer; subclasses
    /// supply the timer-specific JSON pieces.
    /// </summary>
    [I18NAttribute("BobRelayCardModule")]
    public abstract class AbstractTimerGate : AbstractGate
    {
        // Kinder von diesem Gate dürfen NICHT JSONSerialisierbar sein
        protected abstract string GetTimerSettingJson();
        /// <summary>
        /// Its result is placed right after the ID and before "Inputs", so it must be whole
        /// properties ending with a comma, or empty.
        /// </summary>
        protected abstract string GetTargetTimerJson();

        private TimerEnum _targetTimer;

        [Description("ttTargetTimer")]
        [DisplayName("lblTargetTimer")]
        public TimerEnum TargetTimer
        {
            get { return _targetTimer; }
            set { _targetTimer = value; }
        }



        public AbstractTimerGate()
        {
            TInput = new LogicInput() { Name = "T" };
            RInput = new LogicInput() { Name = "R" };
        }

        private LogicInput _tinput;

        public LogicInput TInput
        {
            get
            {
                return _tinput;
            }
            set
            {
                if (_tinput != null) PropertyChangedEventManager.RemoveHandler(_tinput, new EventHandler<PropertyChangedEventArgs>(_input_PropertyChanged), string.Empty);
                _tinput = value;
                if (_tinput != null)
                {
                    PropertyChangedEventManager.AddHandler(_tinput, new EventHandler<PropertyChangedEventArgs>(_input_PropertyChanged), string.Empty);
                }

                _input_PropertyChanged(null, null);
            }
        }

        private LogicInput _rinput;

        public LogicInput RInput
        {
            get
            {
                return _rinput;
            }
            set
            {
                if (_rinput != null) PropertyChangedEventManager.RemoveHandler(_rinput, new EventHandler<PropertyChangedEventArgs>(_input_PropertyChanged), string.Empty);
                _rinput = value;
                if (_rinput != null)
                {
                    PropertyChangedEventManager.AddHandler(_rinput, new EventHandler<PropertyChangedEventArgs>(_input_PropertyChanged), string.Empty);
                }
                _input_PropertyChanged(null, null);
            }
        }

        private void _input_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            RaisePropertyChanged(nameof(HasError));
        }

        public override bool HasError => LogicInputsNodes.Any(x => x.ChildHasError);

        public override IEnumerable<LogicInput> LogicInputsNodes => new List<LogicInput>() { TInput, RInput };


        /// <summary>
        /// Same splice rule as the S/R gate, applied to T and R.
        /// </summary>
        public override void RemoveInput(LogicNode node)
        {
            AbstractGate block = null;
            if (node is AbstractGate)
                block = node as AbstractGate;
            if (TInput.Child == node)
                if (block != null && block.LogicInputsNodes.Count(y => y.Child != null) == 1)
                    TInput.Child = block.LogicInputsNodes.Where(y => y.Child != null).First().Child;
                else
                    TInput.Child = null;
            if (RInput.Child == node)
                if (block != null && block.LogicInputsNodes.Count(y => y.Child != null) == 1)
                    RInput.Child = block.LogicInputsNodes.Where(y => y.Child != null).First().Child;
                else
                    RInput.Child = null;
        }

        public override string UserDefinedName => null; //never a user defined name

        /// <summary>
        /// Inside Inputs the order is: the timer setting element first, then T, then R, separated
        /// by commas. GetTimerSettingJson must therefore return one JSON array element, not a
        /// property fragment.
        /// </summary>
        public override string ToJson()
        {
            System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder("{");
            if (GetType().GetCustomAttributes(typeof(GateFunctionCodeAttribute), false).FirstOrDefault() is GateFunctionCodeAttribute attribute) stringBuilder.AppendFormat(JSON_TYPE_X, attribute.FunctionCode);
            else stringBuilder.AppendFormat("\"Type\":null,");
            stringBuilder.AppendFormat(JSON_ID_X, ID);
            stringBuilder.AppendFormat("{0}", GetTargetTimerJson());
            stringBuilder.Append("\"Inputs\":[");
            stringBuilder.AppendFormat("{0},", GetTimerSettingJson());
            stringBuilder.AppendFormat("{0},", TInput.ToJson("\"Name\":\"T\","));
            stringBuilder.AppendFormat("{0}", RInput.ToJson("\"Name\":\"R\","));
            stringBuilder.Append("]}");
            return stringBuilder.ToString();
        }



    }
}
