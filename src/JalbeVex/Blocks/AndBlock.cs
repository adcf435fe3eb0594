/*
 * The AND gate with two encodings. The binary body is a list of 16-bit input references. The JSON
 * object has an ID and an Inputs array whose entries each carry a negation flag and a nested child
 * node. GateFactory finds ParseBytes and ParseJson by reflection and passes the blocks parsed so
 * far as context.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using JalbeVex.Gates.GateSettings;
using  JalbeVex.Properties;

namespace JalbeVex.Blocks
{
    [GateFunctionCode(16)]
    [JsonObject(MemberSerialization.OptIn)]
    public class AndBlock : AbstractMultiInputBlock
    {
        public static new AndBlock ParseBytes(byte[] bodyBytes, List<AbstractGate> context)
        {
            AndBlock block = new AndBlock();
            // Each input takes two bytes in the machine's byte order; an odd trailing byte makes
            // ToUInt16 throw.
            for (int i = 0; i < bodyBytes.Length; i += 2)
            {
                UInt16 refid = BitConverter.ToUInt16(bodyBytes, i);
                block.LogicInputs.Add(LogicInput.CreateInput(refid, "", context));
            }

            return block;
        }

        public static new AndBlock ParseJson(JToken json)
        {
            AndBlock block = new AndBlock();
            block.ID = (UInt16)json["ID"];
            foreach (var item in json["Inputs"])
            {
                LogicInput input = new LogicInput();
                input.Negated = (bool)item["Neg"];
                // This recurses through GateFactory, so the whole subtree under this input is
                // built here.
                input.Child = GateFactory.ParseJson(item["Input"]);
                block.LogicInputs.Add(input);
            }

            return block;
        }
        public override byte[] GetBytes()
        {
            List<byte> result = new List<byte>();
            foreach (var item in LogicInputs)
            {
                // A negated input stores the child ID with the top bit set, so ID 5 is written as
                // 0x8005.
                if (item.Negated)
                    result.AddRange(BitConverter.GetBytes((Convert.ToUInt16(item.Child.ID | 0x8000))));
                else
                    result.AddRange(BitConverter.GetBytes(item.Child.ID));
            }
            return result.ToArray();
        }

        // Must not be serialized
        public override IEnumerable<LogicInput> LogicInputsNodes => LogicInputs;

        public override string Name => "&";

        protected override IEnumerable<AbstractGateSetting> CreateSettings()
        {
            return new List<AbstractGateSetting>() { };
        }

        public override string ToolTipText
        { get { return Strings[@"ttLogicAndGate"] as string;} }
    }



}
