/*
 * Gate that drives a marker from its single input. Its binary body is three 16-bit words, the
 * logging flag, the target marker and the encoded input, which ParseBytes reads back at offsets 0,
 * 2 and 4. The JSON form carries the gate id, the target marker as TargetID and the first input,
 * but not the logging flag. Display text comes from a localized format string and from the
 * user-defined name stored under the marker's id.
 */
using CommonDAVFramework.Attributes;
using CommonDAVFramework.Helper;
using TalraRa.Gates.GateSettings;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;

namespace TalraRa.Blocks
{
    [I18N("MelvazoRelayCardModule"), GateFunctionCode(25)]
    public class MarkerGate : AbstractSingleInputGate
    {
        #region Parameters
        /// <summary>
        /// Defaults to true, and ParseJson never changes it, so gates loaded from JSON log.
        /// </summary>
        private bool _logging = true;
        [Description("ttLogging")]
        [DisplayName("lblLogging")]
        public bool Logging
        {
            get
            {
                return _logging;
            }
            set
            {
                _logging = value;
            }
        }

        private MarkerEnum _targetMarker;
        [DisplayName("lblTargetMarker")]
        [Description("ttTargetMarker")]
        public MarkerEnum TargetMarker
        {
            get
            {
                return _targetMarker;
            }
            set
            {
                _targetMarker = value;
                // Name is built from the target marker, so bindings to Name are told to refresh.
                RaisePropertyChanged(nameof(Name));
            }
        }
        #endregion

        #region API

        /// <summary>
        /// Konvertiert den Block in eine Byte-Repräsentation
        /// </summary>
        public override byte[] GetBytes()
        {
            List<byte> bytes = new List<byte>();
            // Example: logging on, marker 100 and an unconnected input give the words 1, 100 and
            // 0xffff, six bytes in all.
            bytes.AddRange(BitConverter.GetBytes((UInt16)(this.Logging ? 1 : 0)));
            bytes.AddRange(BitConverter.GetBytes((Int16)TargetMarker));
            bytes.AddRange(this.Input.GetBytes());

            return bytes.ToArray();
        }

        /// <summary>
        /// Erzeugt einen Block aus seiner Byte-Repräsentation
        /// </summary>
        public static MarkerGate ParseBytes(byte[] bodyBytes, List<AbstractGate> context)
        {
            // Only bit 0 of the first word decides Logging; other bits are ignored.
            var result = new MarkerGate
            {
                Logging = (BitConverter.ToUInt16(bodyBytes, 0) & 1) == 1,
                TargetMarker = (MarkerEnum)BitConverter.ToUInt16(bodyBytes, 2)
            };

            var inputId = BitConverter.ToUInt16(bodyBytes, 4);
            // 0xffff means no input; the gate then keeps the Input it was constructed with.
            if (inputId != 0xffff)
            {
                result.Input = LogicInput.CreateInput(inputId, "", context);
            }
            return result;
        }

        /// <summary>
        /// Erzeugt einen Block aus einem LcdvJson-Objekt
        /// </summary>
        public static MarkerGate ParseJson(JToken json)
        {
            MarkerGate gate = new MarkerGate();
            gate.TargetMarker = (MarkerEnum)(UInt16)json["TargetID"];
            gate.ID = (UInt16)json["ID"];
            if (json["Inputs"] != null)
            {
                // Only the first entry of Inputs is read, and both Neg and Input are expected on
                // it.
                gate.Input.Negated = (bool)(json["Inputs"][0]["Neg"]);
                gate.Input.Child = GateFactory.ParseJson(json["Inputs"][0]["Input"]);
            }
            return gate;
        }

        public override string Name
        {
            get
            {
                // The resource string takes the marker's display name as its {0} placeholder.
                return string.Format(this.Strings["ttLogicMarkerGate"] as string, PropertyHelper.GetEnumItemDisplayName(TargetMarker));
            }
        }

        protected override IEnumerable<AbstractGateSetting> CreateSettings()
        {
            return new List<AbstractGateSetting>();
        }

        public override string ToolTipText
        {
            get
            {
                if (UserDefinedName != null)
                {
                    return Name + "\n" + UserDefinedName;
                }
                else
                {
                    return Name;
                }
            }
        }
        protected override void OnUserDefinedNamesChanged()
        {
            base.OnUserDefinedNamesChanged();
            RaisePropertyChanged(nameof(UserDefinedName));
            RaisePropertyChanged(nameof(ToolTipText));
        }

        public override string UserDefinedName
        {
            get
            {
                // Looked up by the marker id, not by the gate's own ID, so every gate targeting
                // one marker shows the same name.
                if (UserDefinedNames != null && UserDefinedNames.ContainsKey((UInt16)TargetMarker))
                {
                    return UserDefinedNames[(UInt16)TargetMarker];
                }
                else
                {
                    return null;
                }
            }
        }

        protected override string GetInputSettingJson()
        {
            StringBuilder strb = new StringBuilder();
            // The trailing comma is kept; ParseJson reads this value back from TargetID.
            strb.AppendFormat("\"TargetID\":{0},", (UInt16)this.TargetMarker);

            return strb.ToString();
        }
        #endregion


    }
}
