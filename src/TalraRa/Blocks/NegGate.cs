/*
 * Single-input gate whose binary body is just the two bytes of its input, with 0xffff for no
 * input. JSON parsing reads the gate id and the first entry of Inputs, as MarkerGate does, and the
 * gate has no settings.
 */
using CommonDAVFramework.Attributes;
using TalraRa.Gates.GateSettings;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Text;

namespace TalraRa.Blocks
{
    [GateFunctionCode(24)]
    public class NegGate : AbstractSingleInputGate
    {

        #region API

        /// <summary>
        /// Konvertiert den Block in eine Byte-Repräsentation
        /// </summary>
        public override byte[] GetBytes()
        {
            // Negation of the input travels in bit 15 of this word, set by LogicInput.GetBytes.
            return Input.GetBytes();
        }

        /// <summary>
        /// Erzeugt einen Block aus seiner Byte-Repräsentation
        /// </summary>
        public static NegGate ParseBytes(byte[] bodyBytes, List<AbstractGate> context)
        {
            NegGate result = new NegGate();
            var inputID = BitConverter.ToUInt16(bodyBytes, 0);
            // On 0xffff the gate keeps the Input it was constructed with.
            if (inputID != 0xffff)
            {
                result.Input = LogicInput.CreateInput(inputID, "", context);
            }
            return result;
        }

        /// <summary>
        /// Erzeugt einen Block aus einem LcdvJson-Objekt
        /// </summary>
        public static NegGate ParseJson(JToken json)
        {
            NegGate gate = new NegGate();
            gate.ID = (UInt16)json["ID"];
            if (json["Inputs"] != null)
            {
                // Neg and Input are read from the first entry only; further entries are ignored.
                gate.Input.Negated = (bool)(json["Inputs"][0]["Neg"]);
                gate.Input.Child = GateFactory.ParseJson(json["Inputs"][0]["Input"]);
            }
            return gate;
        }

        public override string Name => "Neg";

        protected override IEnumerable<AbstractGateSetting> CreateSettings()
        {
            return new List<AbstractGateSetting>();
        }
        public override string ToolTipText => Strings["ttLogicNegGate"] as string;
        #endregion

    }
}
