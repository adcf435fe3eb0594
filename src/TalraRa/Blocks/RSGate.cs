/*
 * Models the RS block, which has two logic inputs named S and R and no settings. It converts the
 * block to bytes and back, and rebuilds it from JSON. In the byte form S always precedes R, while
 * in JSON the inputs are matched by their Name field rather than by position. The block never
 * shows a user-defined label.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Newtonsoft.Json.Linq;
using TalraRa.Gates;
using TalraRa.Gates.GateSettings;

namespace TalraRa.Blocks
{
    [GateFunctionCode((UInt16)GateFunctionCodeEnum.RSGateCode)]
    public class RSGate : AbstractSRRSGate
    {
        public override Byte[] GetBytes()
        {
            List<Byte> result = new List<Byte>();
            // S comes first and R second, and ParseBytes reads their ids back at offsets 0 and 2
            // in the same order.
            result.AddRange(SInput.GetBytes());
            result.AddRange(RInput.GetBytes());
            return result.ToArray();
        }

        public static RSGate ParseBytes(Byte[] bodyBytes, List<AbstractGate> context)
        {
            RSGate retVal = new RSGate();
            UInt16 inputId = BitConverter.ToUInt16(bodyBytes, 0);
            // UInt16.MaxValue marks an unconnected input, which leaves the default S input in
            // place; the same rule applies to R at offset 2.
            if (inputId != UInt16.MaxValue)
            {
                retVal.SInput = LogicInput.CreateInput(inputId, "S", context);
            }
            inputId = BitConverter.ToUInt16(bodyBytes, 2);
            if (inputId != UInt16.MaxValue)
            {
                retVal.RInput = LogicInput.CreateInput(inputId, "R", context);
            }
            return retVal;
        }

        public static RSGate ParseJson(JToken json)
        {
            RSGate retVal = new RSGate();

            if (json["Inputs"] != null)
            {
                // Entries are found by Name, so their order in the array does not matter. An
                // absent entry leaves that input at its default.
                JToken sInput = json["Inputs"].FirstOrDefault(t => ((JValue)t["Name"]).Value.Equals("S"));
                if (sInput != null)
                {
                    retVal.SInput.Negated = (Boolean)sInput["Neg"];
                    retVal.SInput.Child = GateFactory.ParseJson(sInput["Input"]);
                }

                JToken rInput = json["Inputs"].FirstOrDefault(t => ((JValue)t["Name"]).Value.Equals("R"));
                if (rInput != null)
                {
                    retVal.RInput.Negated = (Boolean)rInput["Neg"];
                    retVal.RInput.Child = GateFactory.ParseJson(rInput["Input"]);
                }
            }

            return retVal;
        }

        public override string Name
        {
            get { return "RS"; }

        }
        protected override IEnumerable<AbstractGateSetting> CreateSettings()
        {
            return new List<AbstractGateSetting>();
        }

        public override string ToolTipText
        {
            get
            {
                return Strings["ttLogicRSGate"] as String;
            }
        }

        public override string UserDefinedName
        {
            // Returns null, so no user label is added for this block.
            get { return null; }
        }
    }
}
