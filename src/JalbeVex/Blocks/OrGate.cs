/*
 * An OR gate with any number of inputs and no settings. The binary body is one 16-bit word per
 * input, and from JSON every entry of "Inputs" becomes an input.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using log4net;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using JalbeVex.Gates.GateSettings;

namespace JalbeVex.Blocks
{
    /// <summary>
    ///     Datenklasse für ein Oder Gatter
    /// </summary>
    [GateFunctionCode(18)]
    [JsonObject(MemberSerialization.OptIn)]
    public class OrGate : AbstractMultiInputBlock
    {
     
        public static OrGate ParseBytes(byte[] bodyBytes, List<AbstractGate> context)
        {
            var gate = new OrGate();
            // Each 16-bit word is one input, and an empty body gives a gate with no inputs.
            for (var i = 0; i < bodyBytes.Length; i += 2)
            {
                var t = BitConverter.ToUInt16(bodyBytes, i);
                gate.LogicInputs.Add(LogicInput.CreateInput(t, "", context));
            }
            return gate;
        }

        public static OrGate ParseJson(JToken json)
        {
            var orGate = new OrGate { ID= (ushort)json["ID"] };

            // Unlike MooNGate, no entry is filtered out by name, and input names are not read.
            foreach (var p in json["Inputs"]) {
                var input = new LogicInput {
                    Negated = (bool)p["Neg"],
                    Child = GateFactory.ParseJson(p["Input"])
                };
                orGate.LogicInputs.Add(input);


            }

            return orGate;

        }

        public override byte[] GetBytes()
        {
            var resultBytes = new List<byte>();
            foreach (var t in LogicInputs)
            {
                // Bit 15 marks a negated input, the same layout that ParseBytes decodes through
                // CreateInput.
                if (t.Negated)
                    resultBytes.AddRange(BitConverter.GetBytes((ushort)(t.Child.ID | 0x8000)));
                else
                    resultBytes.AddRange(BitConverter.GetBytes(t.Child.ID));
            }
            return resultBytes.ToArray();
        }

        public override IEnumerable<LogicInput> LogicInputsNodes
        {
            get { return LogicInputs; }
        }

        public override string Name
        {
            get { return ">=1"; }
        }
        protected override IEnumerable<AbstractGateSetting> CreateSettings()
        {
            return new List<AbstractGateSetting>();
        }
        public override string ToolTipText
        {
            get { return Strings["ttLogicOrGate"] as string; }
        }
    }
}
