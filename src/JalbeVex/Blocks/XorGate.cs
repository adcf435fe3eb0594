/*
 * An exclusive-or block, function code 0x13, with any number of inputs. In bytes, each input is
 * stored as one ushort child ID whose top bit 0x8000 marks negation. In JSON, the inputs form an
 * Inputs array, each with a Neg flag and a nested Input gate.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CommonDAVFramework;
using CommonDAVFramework.Attributes;
using Newtonsoft.Json.Linq;
using JalbeVex.Gates.GateSettings;
using static System.BitConverter;

namespace JalbeVex.Blocks
{
    [GateFunctionCode(0x13)]
    public class XorGate : AbstractMultiInputBlock
    {
        #region IGate

        public static XorGate ParseBytes(byte[] bodyBytes, List<AbstractGate> context)
        {
            var ret = new XorGate();

            // Reads one ushort per two bytes, so an empty body gives a gate with no inputs. An odd
            // length makes the final ToUInt16 throw an ArgumentException.
            for (int i = 0; i < bodyBytes.Length; i += 2)
            {
                var ident = ToUInt16(bodyBytes, i);
                ret.LogicInputs.Add(LogicInput.CreateInput(ident, "", context));
            }
            return ret;
        }

        public static XorGate ParseJson(JToken json) 
        {
            var gate = new XorGate();
            gate.ID = (ushort)json["ID"];
            foreach (JToken item in json["Inputs"])
            {
                LogicInput input = new LogicInput();
                input.Negated = (bool)item["Neg"];
                input.Child = GateFactory.ParseJson(item["Input"]);
                gate.LogicInputs.Add(input);
            }
            return gate;
        }

        public override byte[] GetBytes()
        {
            List<byte> ret = new List<byte>();
            foreach (var i in LogicInputs)
            {
                if (i.Negated)
                {
                    // A negated child with ID 5 is written as 0x8005.
                    ret.AddRange(BitConverter.GetBytes((UInt16)(i.Child.ID | 0x8000)));
                }
                else
                {
                    ret.AddRange(BitConverter.GetBytes(i.Child.ID));
                }
            }
            return ret.ToArray();
        }

        #endregion IGate

        /// <summary>
        /// All inputs are exposed as nodes, in the order they were added.
        /// </summary>
        public override IEnumerable<LogicInput> LogicInputsNodes => LogicInputs;

        public override string Name => "=1";

        protected override IEnumerable<AbstractGateSetting> CreateSettings()
        {
            // The block has no settings, only inputs.
            return new List<AbstractGateSetting>();
        }

        public override string ToolTipText => Strings["ttLogicXorGate"] as string;
    }
}
