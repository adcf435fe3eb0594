/*
 * Gate base that holds an observable list of inputs, with error checks, input removal and JSON
 * output. Changes to the list, and to any property of a listed input, surface as a HasError change
 * notification. ToJson writes the type code, ID and inputs, and subclasses can add extra JSON
 * through two virtual hooks.
 */
using DravaRia.Logic;
using CommonAdministrativeInterface.InstantiationBuilding;
using CommonDAVFramework.Attributes;
using CommonDAVFramework.Helper;
using CommonUIInterfaces.I18n;
using TalraRa.Gates.GateSettings;
using TalraRa.Languages;
using DryIocAttributes.ComponentModel;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Text;

namespace TalraRa.Blocks
{
    public abstract class AbstractMultiInputBlock : AbstractGate
    {
        private const UInt32 MAX_INPUTS = 32;

        public AbstractMultiInputBlock()
        {
            // Reading LogicInputs here creates the collection, so the handler is attached before
            // any input can be added.
            CollectionChangedEventManager.AddHandler(LogicInputs, LogicInputs_CollectionChanged);
        }

        protected virtual void LogicInputs_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            RaisePropertyChanged("HasError");
            // Each removed input is unsubscribed and each added one subscribed, with string.Empty
            // listening to every property. The direct calls raise HasError again for each item.
            if (e.OldItems != null)
            {
                foreach (LogicInput input in e.OldItems.OfType<LogicInput>())
                {
                    System.ComponentModel.PropertyChangedEventManager.RemoveHandler(input, input_PropertyChanged, string.Empty);
                    input_PropertyChanged(null, null);
                }
            }
            if (e.NewItems != null)
            {
                foreach (LogicInput input in e.NewItems.OfType<LogicInput>())
                {
                    System.ComponentModel.PropertyChangedEventManager.AddHandler(input, input_PropertyChanged, string.Empty);
                    input_PropertyChanged(null, null);
                }
            }
        }

        private void input_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            RaisePropertyChanged("HasError");
        }

        private ObservableCollection<LogicInput> _logicInputs;
        public ObservableCollection<LogicInput> LogicInputs
        {
            get
            {
                if (_logicInputs == null)
                {
                    _logicInputs = new ObservableCollection<LogicInput>();
                }
                return _logicInputs;
            }
        }
        public override void RemoveInput(LogicNode node)
        {
            // Finds the slot whose Child is node; if none matches, nothing changes. When node is a
            // gate with exactly one connected input, the slot is rewired to that grandchild
            // instead of being removed, e.g. this gate -> NOT -> X becomes this gate -> X.
            LogicInput inputNode = LogicInputs.FirstOrDefault(x => x.Child == node);
            AbstractGate abstractNode = node as AbstractGate;
            if (inputNode != null)
            {
                if (abstractNode != null)
                {
                    // possibly e.g. NOT which does remove itself if there is a single input
                    if (abstractNode.LogicInputsNodes.Count(y => y.Child != null) == 1)
                    {
                        inputNode.Child = abstractNode.LogicInputsNodes.First(y => y.Child != null).Child;
                        return;
                    }
                }
                LogicInputs.Remove(inputNode);
            }
        }


        public override bool HasError
        {
            get
            {
                // Error when any child reports one or the count falls outside 1 to 32, e.g. 0
                // inputs or 33 inputs both give true.
                return LogicInputs.Any(x => x.ChildHasError) || LogicInputs.Count < 1 || LogicInputs.Count > MAX_INPUTS;
            }
        }

        public override String UserDefinedName
        {
            get
            {
                return null;
            }
        }

        public override string ToJson()
        {
            StringBuilder sb = new StringBuilder("{");
            // The type code comes from a GateFunctionCodeAttribute declared on the runtime type
            // itself; inherit is false, so attributes on base classes are ignored.
            Object first = GetType().GetCustomAttributes(typeof(GateFunctionCodeAttribute), false).FirstOrDefault();
            if (first != null)
            {
                sb.AppendFormat(JSON_TYPE_X, ((GateFunctionCodeAttribute)first).FunctionCode);
            }
            else
            {
                sb.AppendFormat("{0}:null,", "Type");
            }
            sb.AppendFormat(JSON_ID_X, ID);
            // With two inputs the result reads {"Type":3,"ID":7,"Inputs":[a,b]}; with none, the
            // comma after the ID is trimmed and the object is closed.
            if (LogicInputs.Count() > 0)
            {
                sb.Append("\"Inputs\":[");
                // Hook text goes right after the opening bracket, directly before the first input,
                // so a non-empty value must carry its own separator.
                sb.AppendFormat("{0}", GetAdditionalJson());
                foreach (LogicInput input in LogicInputs)
                {
                    sb.AppendFormat("{0},", input.ToJson(GetAdditionalInputJson()));
                }
                // Drops the comma written after the last input.
                sb.Remove(sb.Length - 1, 1);
                sb.Append("]}");
            }
            else
            {
                sb.Remove(sb.Length - 1, 1);
                sb.Append("}");
            }
            return sb.ToString();
        }

        protected virtual String GetAdditionalJson()
        {
            return "";
        }

        protected virtual String GetAdditionalInputJson()
        {
            return "";
        }
    }
}
