/*
 * A single-input gate that drives a marker and carries a logging flag. The binary body is three
 * 16-bit words: the logging flag, the target marker ID and the input word. When read from JSON,
 * the gate takes its target, ID and first input. When written to JSON, it adds TargetID through
 * GetInputSettingJson. The name and tooltip are built from the marker's display name and from the
 * user-defined name stored under the marker's ID.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;
using CommonDAVFramework.Attributes;
using CommonDAVFramework.Helper;
using log4net;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using JalbeVex.Gates.GateSettings;

namespace JalbeVex.Blocks
{
    /// <summary>
    ///     Daten- und Darstellungsklasse für ein Marker-Gatter
    /// </summary>
    [I18N("BobRelayCardModule")]
    [GateFunctionCode(25)]
    public class MarkerGate : AbstractSingleInputGate
    {
        private bool _logging;
        private MarkerEnum _targetMarker;

        [DisplayName("lblLogging")]
        [Description("ttLogging")]
        public bool Logging
        {
            get { return _logging; }
            set { _logging = value; }
        }

        [DisplayName("lblTargetMarker")]
        [Description("ttTargetMarker")]
        public MarkerEnum TargetMarker
        {
            get { return _targetMarker; }
            // Raises Name because the name text is built from the target marker.
            set { _targetMarker = value; RaisePropertyChanged("Name"); }
        }

        public override byte[] GetBytes()
        {
            var resultBytes = new List<byte>();
            // The flag takes a full word, 1 or 0, so the marker ID starts at offset 2.
            resultBytes.AddRange(BitConverter.GetBytes(Logging == false ? (ushort)0 : (ushort)1));
            resultBytes.AddRange(BitConverter.GetBytes((short)TargetMarker));
            resultBytes.AddRange(Input.GetBytes());
            return resultBytes.ToArray();
        }

        public static MarkerGate ParseBytes(byte[] bodyBytes, List<AbstractGate> context)
        {
            var gate = new MarkerGate
            {
                Logging = ((BitConverter.ToUInt16(bodyBytes, 0) & 0x0001) == 0x0001),
                TargetMarker = (MarkerEnum)BitConverter.ToUInt16(bodyBytes, 2)
            };
            // The input word sits at offset 4, so the body needs at least 6 bytes.
            var inpId = BitConverter.ToUInt16(bodyBytes, 4);
            gate.Input = LogicInput.CreateInput(inpId, "", context);

            return gate;
        }

        public static MarkerGate ParseJson(JToken json)
        {
            // "Input = { ... }" sets properties on the Input object the gate already holds rather
            // than creating a new one, so Input must be non-null right after construction.
            return new MarkerGate()
            {
                TargetMarker = (MarkerEnum)(ushort)json["TargetID"],
                ID = (ushort)json["ID"],
                Input =
                {
                    Negated = (bool)json["Inputs"][0]["Neg"],
                    Child = GateFactory.ParseJson(json["Inputs"][0]["Input"])
                }
            };
        }

        public override string Name
        {
            // The resource string is a format text whose {0} is filled with the marker's display
            // name.
            get { return string.Format(Strings["ttLogicMarkerGate"] as string, PropertyHelper.GetEnumItemDisplayName(TargetMarker)); }
        }

        protected override IEnumerable<AbstractGateSetting> CreateSettings() {
            return new List<AbstractGateSetting>();
        }
        public override string ToolTipText {
            get
            {
                // Append custom name if one exists
                if (UserDefinedName != null)
                {
                    return Name + "\n" + UserDefinedName;
                }
                return Name;
            }
        }

        protected override void OnUserDefinedNamesChanged()
        {
            base.OnUserDefinedNamesChanged();
            RaisePropertyChanged("UserDefinedName");
            RaisePropertyChanged("ToolTipText");
        }

        public override string UserDefinedName
        {
            get
            {
                // User-defined names are looked up by the marker's ID, not by the gate's own ID.
                if (UserDefinedNames != null && UserDefinedNames.ContainsKey((ushort)TargetMarker))
                {
                    return UserDefinedNames[(ushort)TargetMarker];
                }
                return null;
            }
        }

        protected override string GetInputSettingJson()
        {
            var result = new StringBuilder();
            // Ends with a comma so that further members can follow. For example, marker 105 gives
            // "TargetID":105,
            result.AppendFormat("\"TargetID\":{0},", (ushort)TargetMarker);
            return result.ToString();
        }
    }
}
