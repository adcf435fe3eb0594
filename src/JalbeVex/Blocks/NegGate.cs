/*
 * A one-input gate with no settings. Its binary body is just the input word, and from JSON it
 * reads the ID and the first input.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using JalbeVex.Gates.GateSettings;

namespace JalbeVex.Blocks
{
    /// <summary>
    /// Datenklasse für ein Neg-Gatter - 1-Eingang 1-Ausgang Gatter mit Funktion des Vertauschen der Eingangswerte
    /// </summary>
    [GateFunctionCode(24)]
    public class NegGate : AbstractSingleInputGate
    {
        public override byte[] GetBytes()
        {
            // The whole body is the single 16-bit input word, which is why ParseBytes reads it at
            // offset 0.
            return Input.GetBytes();
        }

        public static NegGate ParseBytes(byte[] bodyBytes, List<AbstractGate> context)
        {
            var gate = new NegGate();
            var inpId = BitConverter.ToUInt16(bodyBytes, 0);
            gate.Input = LogicInput.CreateInput(inpId, "", context);
            return gate;
        }

        public static NegGate ParseJson(JToken json) {
            // "Input = { ... }" fills the Input object the gate already holds; only the first
            // entry of "Inputs" is read.
            return new NegGate
            {
                
                ID = (ushort)json["ID"],
                Input = {
                    Negated = (bool) json["Inputs"][0]["Neg"],
                    Child = GateFactory.ParseJson(json["Inputs"][0]["Input"])
                }
            };
        }

        public override string Name
        {
            get { return "Neg"; }
        }
        protected override IEnumerable<AbstractGateSetting> CreateSettings()
        {
            return new List<AbstractGateSetting>();
        }

        public override string ToolTipText
        {
            get { return Strings["ttLogicNegGate"] as string; }
        }
    }
}
