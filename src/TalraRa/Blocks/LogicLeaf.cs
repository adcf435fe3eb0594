/*
 * Leaf node holding a plain id rather than a gate: a digital input, marker, output, special
 * function, bus input or the open input. It reads the id as a DigitalInputEnum to build a display
 * name, prefixed with a user-defined name when the shared dictionary has one. Output and marker
 * leaves can be turned into an OutputGate or MarkerGate targeting the same id, and the leaf
 * serializes to a small JSON object holding only its type code and id.
 */
using CommonDAVFramework.Helper;
using TalraRa.Profile;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace TalraRa.Blocks
{
    [GateFunctionCode(3798)]
    public class LogicLeaf : LogicNode
    {
        private string _displayName;

        /// <summary>
        /// The getter casts whatever ID holds, so markers and outputs also go through
        /// DigitalInputEnum; setting ID directly, as CreateInput and ParseJson do, leaves
        /// DisplayName unchanged until Input or UserDefinedNames is assigned.
        /// </summary>
        public DigitalInputEnum Input
        {
            get
            {
                return (DigitalInputEnum)this.ID;
            }
            set
            {
                ID = (UInt16)value;
                RaisePropertyChanged(nameof(Input));
                UpdateDisplayName();
            }
        }
        public bool CanBeRenamed
        {
            get
            {
                return IdRanges.IsMarkerId(ID)
                    || IdRanges.IsDigitalOutputId(ID)
                    || IdRanges.IsDigitalInputId(ID)
                    || IdRanges.IsBusInputId(ID);
            }
        }
        public string DisplayName
        {
            get
            {
                return _displayName;
            }
            private set
            {
                if (_displayName != value)
                {
                    _displayName = value;
                    RaisePropertyChanged(nameof(DisplayName));
                    RaisePropertyChanged(nameof(ToolTipText));
                }
            }
        }
        private void UpdateDisplayName()
        {
            if (UserDefinedNames != null && UserDefinedNames.ContainsKey(ID))
            {
                // Example: a user name Pump gives "Pump (" followed by the enum display name and
                // ")".
                DisplayName = UserDefinedNames[ID] + " (" + PropertyHelper.GetEnumItemDisplayName(Input) + ")";
            }
            else
            {
                DisplayName = PropertyHelper.GetEnumItemDisplayName(Input);
            }
        }
        protected override void OnUserDefinedNamesChanged()
        {
            base.OnUserDefinedNamesChanged();
            UpdateDisplayName();
        }
        public string ToolTipText
        {
            get
            {
                return DisplayName;
            }
        }
        /// <summary>
        /// A leaf never reports an error; an unconnected pin is caught by LogicInput.ChildHasError
        /// instead.
        /// </summary>
        public override bool HasError => false;

        public bool CanConvertToGate()
        {
            return IdRanges.IsDigitalOutputId(ID)
                || IdRanges.IsMarkerId(ID);
        }

        public AbstractGate ConvertToGate(ConfigBlock config)
        {
            // Stays null for ids that are neither outputs nor markers; CanConvertToGate tells
            // callers in advance.
            AbstractGate gate = null;

            if (IdRanges.IsDigitalOutputId(ID))
            {
                gate = (AbstractGate)new AbstractGateLibraryItem<OutputGate>(x => x.TargetOutput = (OutputEnum)ID).CreateNode(config);
                // The new gate gets the same dictionary object, not a copy, so renames stay
                // shared.
                gate.UserDefinedNames = this.UserDefinedNames;
            }
            else if (IdRanges.IsMarkerId(ID))
            {
                gate = (AbstractGate)new AbstractGateLibraryItem<MarkerGate>(x => x.TargetMarker = (MarkerEnum)ID).CreateNode(config);
                gate.UserDefinedNames = this.UserDefinedNames;
            }
            return gate;
        }

        public override string ToJson()
        {
            var strb = new StringBuilder("{");
            // Produces for example {"Type":3798,"ID":5}; the Remove drops the comma after the last
            // field.
            strb.AppendFormat("\"Type\":{0},", "3798");
            strb.AppendFormat("\"ID\":{0},", this.ID);
            strb.Remove(strb.Length - 1, 1);
            strb.Append("}");
            return strb.ToString();
        }

        public static LogicLeaf ParseJson(JToken json)
        {
            return new LogicLeaf()
            {
                ID = (UInt16)json["ID"]
            };
        }
    }
}
