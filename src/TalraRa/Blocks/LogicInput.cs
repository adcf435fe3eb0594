/*
 * Represents one input pin of a gate as an optional child node plus a negation flag, with change
 * notification for bindings. Setting Child moves a weak PropertyChanged subscription to the new
 * child, so a change of the child's HasError is re-announced as ChildHasError. GetBytes and
 * CreateInput encode and decode a pin as a 16-bit id whose bit 15 carries the negation, and ToJson
 * writes the JSON form.
 */
using CommonDAVFramework.Helper;
using Newtonsoft.Json.Linq;
using Prism.Mvvm;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;

namespace TalraRa.Blocks
{
    public class LogicInput : BindableBase
    {
        private bool _negated;
        public bool Negated
        {
            get
            {
                return _negated;
            }
            set
            {
                _negated = value;
                RaisePropertyChanged(nameof(Negated));
            }
        }
        private string _name;
        public string Name
        {
            get
            {
                return _name;
            }
            set
            {
                _name = value;
                RaisePropertyChanged(nameof(Name));
            }
        }
        private LogicNode _child;
        public LogicNode Child
        {
            get
            {
                return _child;
            }
            set
            {
                // The old child is unsubscribed first, so only the current child can raise
                // ChildHasError on this input.
                if (_child != null)
                {
                    PropertyChangedEventManager.RemoveHandler(_child, _child_PropertyChanged, string.Empty);
                }
                _child = value;
                RaisePropertyChanged(nameof(Child));
                if (_child != null)
                {
                    PropertyChangedEventManager.AddHandler(_child, _child_PropertyChanged, string.Empty);
                }
                RaisePropertyChanged(nameof(ChildHasError));
            }
        }

        private void _child_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(LogicNode.HasError))
            {
                RaisePropertyChanged(nameof(ChildHasError));
            }
        }

        /// <summary>
        /// An unconnected pin counts as an error.
        /// </summary>
        public bool ChildHasError
        {
            get { return Child == null || Child.HasError; }
        }

        public byte[] GetBytes()
        {
            // 0xffff marks an unconnected pin; the single-input ParseBytes methods test for it
            // before calling CreateInput.
            if (Child == null)
            {
                return BitConverter.GetBytes((UInt16)0xffff);
            }
            // Example: a negated child with ID 300 is written as 300 | 32768 = 33068, in the
            // machine's byte order.
            if (Negated)
            {
                return BitConverter.GetBytes((UInt16)(Child.ID | (1 << 15)));
            }
            else
            {
                return BitConverter.GetBytes(Child.ID);
            }
        }

        public static LogicInput CreateInput(UInt16 id, string name, List<AbstractGate> list)
        {
            var li = new LogicInput()
            {
                Name = name
            };
            // For 0xffff the strip yields 32767, which lies in no range, so the result is a
            // negated input with a null Child.
            if ((id & (1 << 15)) > 0)
            {
                li.Negated = true;
                id -= (1 << 15);
            }
            if (IdRanges.IsTimerId(id) || IdRanges.IsGateId(id))
            {
                // Timers and gates must already be in the list; First throws
                // InvalidOperationException when no entry has this id.
                li.Child = list.First(x => x.ID == id);
            }
            // Open input, digital inputs, markers, outputs, special functions and bus inputs
            // become fresh leaves; an id in no listed range keeps Child null.
            if (id == 0 ||                                                      // Open Input
                IdRanges.IsDigitalInputId(id) ||
                IdRanges.IsMarkerId(id) ||
                IdRanges.IsDigitalOutputId(id) ||
                IdRanges.IsSpecialFunctionId(id) ||
                IdRanges.IsBusInputId(id))
            {
                li.Child = new LogicLeaf()
                {
                    ID = id
                };
            }
            return li;
        }

        public string ToJson(string additionalField = "")
        {
            var strb = new StringBuilder("{");
            strb.AppendFormat("\"Neg\":{0},{1}", this.Negated.ToString().ToLowerInvariant(), additionalField);
            if (this.Child != null)
            {
                strb.Append("\"Input\":");
                strb.Append(Child.ToJson());
            }
            else
            {
                // Without a child the trailing comma is dropped, giving {"Neg":false}; a non-empty
                // additionalField loses its last character instead, so it is expected to end in a
                // comma.
                strb.Remove(strb.Length - 1, 1);
            }
            strb.Append("}");
            return strb.ToString();
        }
    }
}
