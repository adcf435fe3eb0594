/*
 * A LogicLeaf is a plain input in a network tree, identified only by its ID: an open input,
 * digital input, marker, digital output or special function. Its display name is the enum item's
 * display name, with any user-defined name for the ID put in front. The name is rebuilt when Input
 * is set or when the names dictionary is replaced. Marker and digital output leaves can be turned
 * into real terminating gates. In JSON a leaf is written as type 3798 plus its ID.
 */
using System;
using System.Collections.Generic;
using System.Text;
using CommonDAVFramework.Helper;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using JalbeVex.Profile;

namespace JalbeVex.Blocks
{
    /// <summary>
    ///     Ein Logik-Blatt ist der Eingang des Netzwerk-Gatters
    /// </summary>
    [GateFunctionCode(3798)]
    public class LogicLeaf : LogicNode
    {
        private string _displayName;

        public DigitalInputEnum Input
        {
            // Input is the ID viewed as the enum, so setting Input writes ID and both always refer
            // to the same value.
            get { return (DigitalInputEnum) ID; }
            set
            {
                ID = (ushort)value;
                RaisePropertyChanged("Input");
                // The display name is recomputed only here and when the names change. Setting ID
                // directly does not update it.
                UpdateDisplayName();
            }
        }

        public bool CanBeRenamed
        {
            get
            {
                // Special functions and the open input (0) cannot be renamed.
                return IdRanges.IsMarkerId(ID) || IdRanges.IsDigitalOutputId(ID) || IdRanges.IsDigitalInputId(ID);
            }
        }
        public string DisplayName
        {
            get { return _displayName; }
            private set
            {
                // The comparison keeps DisplayName and ToolTipText from being raised when the text
                // stays the same.
                if (_displayName != value)
                {
                    _displayName = value;
                    RaisePropertyChanged("DisplayName");
                    RaisePropertyChanged("ToolTipText");
                }
            }
        }

        private void UpdateDisplayName()
        {
            if (UserDefinedNames != null && UserDefinedNames.ContainsKey(ID))
            {
                // For example, a user name "Pump" stored for ID 5 gives "Pump (" plus the enum
                // display name plus ")".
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
            get { return DisplayName; }
        }

        public override bool HasError
        {
            get
            {
                // A leaf never reports an error; errors in a tree come from gates and from empty
                // input slots.
                return false;
            }
        }

        public bool CanConvertToGate() {
            // Matches the two branches of ConvertToGate; for any other ID, ConvertToGate returns
            // null.
            return IdRanges.IsDigitalOutputId(ID) || IdRanges.IsMarkerId(ID);
        }

        public AbstractGate ConvertToGate(ConfigBlock config)
        {
            AbstractGate g = null;
            if (IdRanges.IsDigitalOutputId(ID))
            {
                // The library item's initializer sets the target output from this leaf's ID. The
                // gate is then given the same names dictionary object, so it shows the same
                // user-defined names.
                g = (AbstractGate)new AbstractGateLibraryItem<OutputGate>(x => { x.TargetOutput = (OutputEnum)ID; }).CreateNode(config);
                g.UserDefinedNames = UserDefinedNames;
            }
            else if (IdRanges.IsMarkerId(ID))
            {
                g = (AbstractGate)new AbstractGateLibraryItem<MarkerGate>(x => { x.TargetMarker = (MarkerEnum)ID; }).CreateNode(config);
                g.UserDefinedNames = UserDefinedNames;
            }

            return g;
        }

        public override string ToJson()
        {
            var result = new StringBuilder("{");
            result.AppendFormat("\"Type\":{0},", "3798");
            result.AppendFormat("\"ID\":{0},", ID);
            // Drops the comma left by the last AppendFormat, giving for example
            // {"Type":3798,"ID":12}.
            result.Remove(result.Length - 1, 1);
            result.Append("}");
            return result.ToString();
        }

        public static LogicLeaf ParseJson(JToken json)
        {
            // Only the "ID" member is read; "Type" and any other member are ignored here.
            return new LogicLeaf {ID = (ushort)json["ID"]};
        }
    }
}
