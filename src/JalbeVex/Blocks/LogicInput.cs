/*
 * Represents one input slot of a gate: a child node, a negation flag and a name. It is encoded as
 * a single 16-bit word in the binary form and as a small JSON object. CreateInput decodes a word
 * back into a slot: timers and gates are looked up in the shared gate list, while open inputs,
 * digital inputs, markers, digital outputs and special functions are wrapped in a new LogicLeaf.
 * The Child setter listens for property changes on the current child, so ChildHasError is raised
 * again whenever the child's HasError changes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;
using Prism.Mvvm;

namespace JalbeVex.Blocks
{
    public class LogicInput : BindableBase
    {
        private bool _negated;
        private string _name;
        private LogicNode _child;

        public bool Negated
        {
            get { return _negated; }
            set
            {
                _negated = value;
                RaisePropertyChanged("Negated");
            }
        }

        public string Name
        {
            get { return _name; }
            set
            {
                _name = value;
                RaisePropertyChanged("Name");
            }
        }

        public LogicNode Child
        {
            get { return _child; }
            set
            {
                if (_child != null)
                {
                    // Detach from the old child before it is replaced, so that a node which is no
                    // longer attached stops raising ChildHasError on this slot. An empty property
                    // name subscribes to all property changes.
                    PropertyChangedEventManager.RemoveHandler(_child, _child_PropertyChanged, string.Empty);
                }
                _child = value;
                RaisePropertyChanged("Child");
                if (_child != null)
                {
                    PropertyChangedEventManager.AddHandler(_child, _child_PropertyChanged, string.Empty);
                }
                // Raised after the swap because the value depends on the new child, and a null
                // child also counts as an error.
                RaisePropertyChanged("ChildHasError");
            }
        }

        private void _child_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "HasError")
            {
                RaisePropertyChanged("ChildHasError");
            }
        }

        public bool ChildHasError
        {
            // An unconnected slot counts as an error, so any gate with an empty input reports it.
            get { return Child == null || Child.HasError; }
        }

        public byte[] GetBytes()
        {
            // An empty slot is written as 0, which is the same value as DI_OPEN_INPUT.
            if (Child == null)
                return BitConverter.GetBytes((ushort)0);

            if (Negated)
                return BitConverter.GetBytes((ushort) (Child.ID | 0x8000)); //Wenn es negiert ist, das higest-bit auf 1 setzen, ansonsten 0
            return BitConverter.GetBytes(Child.ID);
        }

        public static LogicInput CreateInput(ushort id, string name, List<AbstractGate> list)
        {
            var input = new LogicInput();
            input.Name = name;
            // Bit 15 is stripped so that the rest falls into one of the IdRanges. For example,
            // 0x8000 + 602 = 33370 gives Negated true and id 602.
            if ((id & 0x8000) > 0)
            {
                input.Negated = true;
                id -= 0x8000;
            }
            //Alle Gates außer Netzwerkgatter können Eingang eines anderen Gatters sein.
            //Alle Gatter werden in einer einzigen Liste verwaltet
            if (IdRanges.IsTimerId(id) || IdRanges.IsGateId(id))
            {
                // First throws if no gate in the list has this ID, so a referenced gate must
                // already be in the list before the gate that uses it is parsed.
                input.Child = list.First(x => x.ID == id);
            }

            //Im Netzwerkgatter gibt es noch zusätzlich die Eingaenge, digitale Eingaenge,  Marker, digitale Ausgaenge und Sonderfunktionen.
            //Die werden in einem LogicLeaf gekapselt
            if ((id == IdRanges.DI_OPEN_INPUT) ||
                (IdRanges.IsDigitalInputId(id)) ||
                (IdRanges.IsMarkerId(id)) ||
                (IdRanges.IsDigitalOutputId(id)) ||
                (IdRanges.IsSpecialFunctionId(id)))
            {
                // An ID that fits none of these ranges, such as a bus terminal ID from 500 to 531,
                // leaves Child null, and ChildHasError then reports the slot.
                var leaf = new LogicLeaf();
                leaf.ID = id;
                input.Child = leaf;
            }
            return input;
        }

        /// <summary>
        /// additionalField is inserted as is between "Neg" and "Input", so a non-empty value must
        /// end with a comma. With Negated false the result looks like {"Neg":false,"Input":{...}}.
        /// </summary>
        public string ToJson(string additionalField = "")
        {
            var result = new StringBuilder("{");
            result.AppendFormat("\"Neg\":{0},{1}\"Input\":", (Negated == false ? "false" : "true"), additionalField);
            result.Append(Child.ToJson());
            result.Append("}");
            return result.ToString();
        }
    }
}
