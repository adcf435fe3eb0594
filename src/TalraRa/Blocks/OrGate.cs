/*
 * OR gate over a variable list of inputs, displayed as >=1. Its binary body is one 16-bit word per
 * input with no header, and its JSON form is an Inputs array of Neg and Input pairs. JsonObject
 * with OptIn limits Json.NET serialization to members marked for it.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;

namespace TalraRa.Blocks
{
    [GateFunctionCode(18)]
    [JsonObject(MemberSerialization.OptIn)]
    public class OrGate : AbstractMultiInputBlock
    {
        /// <summary>
        /// Erzeugt einen Block aus seiner Byte-Repräsentation
        /// </summary>
        public static OrGate ParseBytes(byte[] bodyBytes, List<AbstractGate> context)
        {
            OrGate newOrGate = new OrGate();
            // Example: a 6-byte body gives three inputs; 0xffff is not filtered and goes through
            // CreateInput like any id.
            for (int i = 0; i < bodyBytes.Length; i += 2)
            {
                var nodeId = BitConverter.ToUInt16(bodyBytes, i);
                newOrGate.LogicInputs.Add(LogicInput.CreateInput(nodeId, "", context));
            }
            return newOrGate;
        }

        /// <summary>
        /// Erzeugt einen Block aus einem JSON-Objekt
        /// </summary>
        public static OrGate ParseJson(JToken json)
        {
            OrGate gate = new OrGate();
            gate.ID = (UInt16)json["ID"];
            // A missing Inputs array yields a gate with no inputs.
            if (json["Inputs"] != null)
            {
                foreach (var inputEntry in json["Inputs"])
                {
                    LogicInput input = new LogicInput();
                    input.Negated = (bool)inputEntry["Neg"];
                    input.Child = GateFactory.ParseJson(inputEntry["Input"]);
                    gate.LogicInputs.Add(input);
                }
            }
            return gate;
        }

        public override byte[] GetBytes()
        {
            List<byte> b = new List<byte>();
            foreach (var input in this.LogicInputs)
            {
                if (input.Negated)
                {
                    // Bit 15 marks negation, matching what CreateInput strips on parsing.
                    b.AddRange(BitConverter.GetBytes((ushort)(input.Child.ID | (1 << 15))));
                }
                else
                {
                    b.AddRange(BitConverter.GetBytes(input.Child.ID));
                }
            }
            return b.ToArray();
        }

        public override IEnumerable<LogicInput> LogicInputsNodes
        {
            get
            {
                // Returns the collection itself, not a copy, so callers see later additions.
                return this.LogicInputs;
            }
        }

        public override string Name => ">=1";
        protected override IEnumerable<Gates.GateSettings.AbstractGateSetting> CreateSettings()
        {
            return new List<Gates.GateSettings.AbstractGateSetting>();
        }
        public override string ToolTipText => Strings["ttLogicOrGate"] as string;
    }
}
