/*
 * Models the TI timer block, which drives a chosen timer from logic inputs named T and R, with a
 * time in seconds. The byte form and the JSON form both keep that time as whole tenths of a
 * second: the writers multiply by 10 and the parsers divide by 10. One timeSetting object supplies
 * Time, is returned by CreateSettings for editing and contributes to HasError, so all three always
 * see the same value.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using TalraRa.Gates;
using TalraRa.Gates.GateSettings;
using CommonDAVFramework.Attributes;

namespace TalraRa.Blocks
{
    [I18N("BobRelayCardModule")]
    [GateFunctionCode((UInt16)GateFunctionCodeEnum.TimerImpulseGateCode)]
    public class TimerImpulseGate : AbstractTimerGate
    {
        /// <summary>
        /// A range of 0.1 to 1000 seconds maps to 1 through 10000 tenths, which fits in the 16-bit
        /// field.
        /// </summary>
        private NumericGateSetting timeSetting = new NumericGateSetting("lblTimeInS", "TalraRa", 1, 1)
        {
            RangeMin = 0.1,
            RangeMax = 1000,
        };
        
        [System.ComponentModel.Description("ttTime")]
        [System.ComponentModel.DisplayName("lblTime")]
        public Double Time
        {
            get
            {
                return timeSetting.Value;
            }
            set
            {
                timeSetting.Value = value;
            }
        }
        
        public override Byte[] GetBytes()
        {
            // ParseBytes reads this body back as the timer number at offset 0, the T id at 2, the
            // R id at 4 and the tenths count at 6.
            List<Byte> result = new List<Byte>();
            result.AddRange(BitConverter.GetBytes((UInt16)TargetTimer));
            result.AddRange(TInput.GetBytes());
            result.AddRange(RInput.GetBytes());
            // Converting to UInt16 drops the fraction, so 1.25 s is sent as 12 and reads back as
            // 1.2 s.
            result.AddRange(BitConverter.GetBytes((UInt16)(Time * 10)));
            return result.ToArray();
        }

        public static TimerImpulseGate ParseBytes(Byte[] bodyBytes, List<AbstractGate> context)
        {
            TimerImpulseGate retVal = new TimerImpulseGate();
            retVal.TargetTimer = (TimerEnum)BitConverter.ToUInt16(bodyBytes, 0);
            UInt16 inputId = BitConverter.ToUInt16(bodyBytes, 2);
            if (inputId != UInt16.MaxValue)
            {
                retVal.TInput = LogicInput.CreateInput(inputId, "T", context);
            }
            inputId = BitConverter.ToUInt16(bodyBytes, 4);
            if (inputId != UInt16.MaxValue)
            {
                retVal.RInput = LogicInput.CreateInput(inputId, "R", context);
            }
            // The tenths count is scaled back to seconds, so 12 becomes 1.2.
            retVal.Time = BitConverter.ToUInt16(bodyBytes, 6) / 10.0;
            return retVal;
        }

        public static TimerImpulseGate ParseJson(JToken json)
        {
            TimerImpulseGate retVal = new TimerImpulseGate();
            // These casts run before the try block, so a bad TargetID or ID propagates to the
            // caller.
            retVal.TargetTimer = (TimerEnum)(UInt16)json["TargetID"];

            retVal.ID = (UInt16)json["ID"];

            try
            {
                // The time comes from the Inputs entry named Time, under Input.Value. Any failure
                // along that path, such as a missing array, entry or value, is caught.
                var tempValue = (Double)(json["Inputs"].FirstOrDefault(t => ((JValue)t["Name"]).Value.Equals("Time")))["Input"]["Value"];

                retVal.Time = tempValue / 10;
            }
            catch (Exception)
            {
                // A failed time lookup leaves the gate with a time of 0 instead of stopping the
                // parse.
                retVal.Time = 0;
            }

            if (json["Inputs"] != null)
            {
                JToken tInput = json["Inputs"].FirstOrDefault(t => ((JValue)t["Name"]).Value.Equals("T"));
                if (tInput != null)
                {
                    // Once an entry named T exists, its Input member is always passed to
                    // GateFactory, whether or not it is present.
                    retVal.TInput.Negated = (Boolean)tInput["Neg"];  
                    retVal.TInput.Child = GateFactory.ParseJson(tInput["Input"]);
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

        public override IEnumerable<LogicInput> LogicInputsNodes
        {
            get
            {
                // T comes first and R second; the time is a setting and is not one of the nodes.
                return new List<LogicInput>() { TInput, RInput };
            }
        }

        public override string Name
        {
            get { return "TI"; }

        }
        protected override IEnumerable<AbstractGateSetting> CreateSettings()
        {
            return new List<AbstractGateSetting>()
            {
                timeSetting
            };
        }

        public override bool HasError
        {
            // An out-of-range time marks the block as being in error on top of any error from the
            // base class.
            get { return base.HasError || timeSetting.HasError; }
        }

        public override string ToolTipText
        {
            get
            {
                return Strings["ttLogicTimerImpulseGate"] as String;
            }
        }

        protected override String GetTargetTimerJson()
        {
            StringBuilder retVal = new StringBuilder("");
            // Returns a member fragment with a trailing comma that ParseJson reads as TargetID.
            retVal.AppendFormat("\"TargetID\":{0},", (UInt16)TargetTimer);
            return retVal.ToString();
        }

        protected override String GetTimerSettingJson()
        {
            StringBuilder retVal = new StringBuilder("");
            // Writes the time as a Time entry in tenths, so 1.2 s becomes Value 12 and ParseJson
            // restores it to 1.2.
            retVal.AppendFormat("{{\"Name\":\"Time\",\"Input\":{{\"Value\":{0}}}}}", (UInt16)(Time * 10));
            return retVal.ToString();
        }
    }
}
