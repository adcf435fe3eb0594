/*
 * Gate with a variable list of inputs held in an observable collection. It watches the collection
 * and each input's property changes, and answers any of them with a HasError change. HasError is
 * true when any input's child has an error or the input count is outside 1 to 32. ToJson writes an
 * object with the function code from GateFunctionCodeAttribute, the ID and an Inputs array;
 * subclasses can add text through two hooks.
 */
using CommonDAVFramework.Attributes;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Text;

namespace JalbeVex.Blocks
{
    public abstract class AbstractMultiInputBlock : AbstractGate
    {
        /// <summary>
        /// Upper bound for the input count checked in HasError; 33 inputs is an error, 32 is not.
        /// </summary>
        private const uint MAX_INPUTS = 32;

        private ObservableCollection<LogicInput> _logicInputs;

        public ObservableCollection<LogicInput> LogicInputs
        {
            get
            {
                // Created on first access; the constructor reads it, so the collection exists
                // before any handler is attached.
                if (_logicInputs == null)
                {
                    _logicInputs = new ObservableCollection<LogicInput>();
                }
                return _logicInputs;
            }
        }

        /// <summary>
        /// Finds the input slot connected to node. If node is a gate with exactly one connected
        /// input, that input's child moves into the slot, which collapses the gate instead of
        /// leaving a gap. For example, removing an AND gate whose only connected input is A puts A
        /// in its slot. In every other case the slot is removed.
        /// </summary>
        public override void RemoveInput(LogicNode node)
        {
            var inp = LogicInputs.FirstOrDefault(x => x.Child == node);
            var gatenode = node as AbstractGate;

            if (inp != null)
            {
                if (gatenode != null)
                {
                    if (gatenode.LogicInputsNodes.Count(y => y.Child != null) == 1)
                    {
                        inp.Child = gatenode.LogicInputsNodes.First(y => y.Child != null).Child;
                        return; // this way we don't remove a used input from the view
                    }
                }
                LogicInputs.Remove(inp);
            }
        }

        public AbstractMultiInputBlock()
        {
            // A weak handler, so the collection does not keep this block alive through the
            // subscription.
            CollectionChangedEventManager.AddHandler((INotifyCollectionChanged)LogicInputs, LogicInputs_CollectionChanged);
        }

        protected virtual void LogicInputs_CollectionChanged(object? sender, NotifyCollectionChangedEventArgs e)
        {
            RaisePropertyChanged(nameof(HasError));
            if (e.OldItems != null)
            {
                // Removed inputs are unsubscribed and added ones subscribed; string.Empty makes
                // the handler receive every property change of an input.
                foreach (var x in e.OldItems.OfType<LogicInput>())
                {
                    System.ComponentModel.PropertyChangedEventManager.RemoveHandler((INotifyPropertyChanged)x, input_PropertyChanged, string.Empty);
                    input_PropertyChanged(null, null);
                }
            }
            if (e.NewItems != null)
            {
                foreach (var x in e.NewItems.OfType<LogicInput>())
                {
                    System.ComponentModel.PropertyChangedEventManager.AddHandler((INotifyPropertyChanged)x, input_PropertyChanged, string.Empty);
                    input_PropertyChanged(null, null);
                }
            }
        }

        private void input_PropertyChanged(object? sender, PropertyChangedEventArgs e)
        {
            RaisePropertyChanged(nameof(HasError));
        }

        public override bool HasError
        {
            get
            {
                // For example, an empty list reports an error even when no child has one.
                return LogicInputs.Any(x => x.ChildHasError) || LogicInputs.Count < 1 || LogicInputs.Count > MAX_INPUTS;
            }
        }

        public override string UserDefinedName { get { return null; } }

        public override string ToJson()
        {
            StringBuilder sb = new("{");

            // Passing false means the attribute must sit on the concrete class itself; an
            // attribute on a base class is not found.
            var attr = this.GetType().GetCustomAttributes(typeof(GateFunctionCodeAttribute), false).FirstOrDefault();
            if (attr != null)
            {
                sb.AppendFormat(JSON_TYPE_X, ((GateFunctionCodeAttribute)attr).FunctionCode);
            }
            else
            {
                sb.AppendFormat(@"Type:null,");
            }

            sb.AppendFormat(JSON_ID_X, ID);
            sb.Append(@"""Inputs"":[");
            sb.AppendFormat("{0}", GetAdditionalJson());
            // Each input is written with the per-input extra text and a trailing comma, giving for
            // example {"Type":3,"ID":7,"Inputs":[a,b]} once the last comma is dropped.
            foreach (var input in LogicInputs)
            {
                sb.AppendFormat("{0},", input.ToJson(GetAdditionalInputJson()));
            }
            // This drops the trailing comma after the last input or the additional entry. With
            // neither, nothing is removed.
            if (sb[sb.Length - 1] == ',') sb.Remove(sb.Length - 1, 1);
            sb.Append("]}");
            return sb.ToString();
        }

        /// <summary>
        /// Text placed right after the opening bracket of Inputs; empty by default.
        /// </summary>
        protected virtual string GetAdditionalJson()
        {
            return "";
        }

        /// <summary>
        /// Text handed to every input's ToJson; empty by default.
        /// </summary>
        protected virtual string GetAdditionalInputJson()
        {
            return "";
        }
    }
}
