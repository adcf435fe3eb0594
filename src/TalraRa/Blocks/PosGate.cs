/*
 * Models the Pos block, which has a single logic input and no settings. Its byte form is just the
 * input's bytes, and ParseBytes and ParseJson rebuild it from the byte form or the JSON form.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using TalraRa.Gates;
using TalraRa.Gates.GateSettings;

namespace TalraRa.Blocks
{
    [GateFunctionCode((UInt16)GateFunctionCodeEnum.PosGateCode)]
    public class PosGate : AbstractSingleInputGate
    {
        public override Byte[] GetBytes()
        {
            return Input.GetBytes();
        }

        public static PosGate ParseBytes(Byte[] bodyBytes, List<AbstractGate> context)
        {
            PosGate retVal = new PosGate();
            // The body starts directly with the input id. UInt16.MaxValue means the input is
            // unconnected, and the gate then keeps its default Input.
            UInt16 inputId = BitConverter.ToUInt16(bodyBytes, 0);
            if (inputId != UInt16.MaxValue)
            {
                retVal.Input = LogicInput.CreateInput(inputId, "", context);
            }
            return retVal;
        }

        public static PosGate ParseJson(JToken json)
        {
            PosGate retVal = new PosGate();

            retVal.ID = (UInt16)json["ID"];

            // Only the first Inputs entry is read; it supplies the negation flag and a nested
            // child gate that GateFactory builds.
            if (json["Inputs"] != null)
            {
                retVal.Input.Negated = (Boolean)json["Inputs"][0]["Neg"];
                retVal.Input.Child = GateFactory.ParseJson(json["Inputs"][0]["Input"]);
            }

            return retVal;
        }

        public override string Name
        {
            get { return "Pos"; }

        }
        protected override IEnumerable<AbstractGateSetting> CreateSettings()
        {
            return new List<AbstractGateSetting>();
        }

        public override string ToolTipText
        {
            get
            {
                return Strings["ttLogicPosGate"] as String;
            }
        }
    }
}
