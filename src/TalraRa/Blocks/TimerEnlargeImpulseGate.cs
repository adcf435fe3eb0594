/*
 * Models the TEI timer block: a chosen timer with logic inputs named T and R and a time in seconds
 * held by a numeric setting. The byte form and the JSON form both store that time as an integer
 * count of tenths. GetBytes and GetTimerSettingJson multiply by 10, and ParseBytes and ParseJson
 * divide by 10. A single timeSetting instance backs Time, is handed out by CreateSettings for
 * editing and feeds HasError, so a change made through any one of these is seen by the others.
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
    [GateFunctionCode((UInt16)GateFunctionCodeEnum.TimerEnlargeImpulseGateCode)]
    public class TimerEnlargeImpulseGate : AbstractTimerGate
    {
        /// <summary>
        /// The limits of 0.1 to 1000 seconds keep the tenths count between 1 and 10000, well inside
        /// UInt16.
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
            // ParseBytes expects the target timer at bytes 0–1, the T input id at 2–3, the R input
            // id at 4–5 and the time in tenths at 6–7.
            List<Byte> result = new List<Byte>();
            result.AddRange(BitConverter.GetBytes((UInt16)TargetTimer));
            result.AddRange(TInput.GetBytes());
            result.AddRange(RInput.GetBytes());
            // The cast truncates, so 2.5 s becomes 25 and 2.57 s also becomes 25, and anything
            // finer than a tenth is lost.
            result.AddRange(BitConverter.GetBytes((UInt16)(Time * 10)));
            return result.ToArray();
        }

        public static TimerEnlargeImpulseGate ParseBytes(Byte[] bodyBytes, List<AbstractGate> context)
        {
            TimerEnlargeImpulseGate retVal = new TimerEnlargeImpulseGate();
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
            // Dividing by 10.0 restores seconds, so a stored 25 becomes 2.5.
            retVal.Time = BitConverter.ToUInt16(bodyBytes, 6) / 10.0;
            return retVal;
        }

        public static TimerEnlargeImpulseGate ParseJson(JToken json)
        {
            TimerEnlargeImpulseGate retVal = new TimerEnlargeImpulseGate();
            // TargetID and ID are read outside the try block, so if either is missing or not
            // numeric, the exception reaches the caller.
            retVal.TargetTimer = (TimerEnum)(UInt16)json["TargetID"];

            retVal.ID = (UInt16)json["ID"];

            try
            {
                // The time is stored as an Inputs entry named Time, whose Input.Value holds the
                // tenths count. Any failed step, including a missing Inputs array or a missing
                // Time entry, ends up in the catch.
                var tempValue = (Double)(json["Inputs"].FirstOrDefault(t => ((JValue)t["Name"]).Value.Equals("Time")))["Input"]["Value"];

                retVal.Time = tempValue / 10;
            }
            catch(Exception)
            {
                // When the lookup fails, the time is set to 0 and the rest of the parse continues.
                retVal.Time = 0;
            }

            if (json["Inputs"] != null)
            {
                JToken tInput = json["Inputs"].FirstOrDefault(t => ((JValue)t["Name"]).Value.Equals("T"));
                if (tInput != null)
                {
                    retVal.TInput.Negated = (Boolean)tInput["Neg"];
                    // An entry without an Input object keeps only its negation flag and gets no
                    // child gate.
                    if (tInput["Input"] != null)
                    {
                        retVal.TInput.Child = GateFactory.ParseJson(tInput["Input"]);
                    }
                }

                JToken rInput = json["Inputs"].FirstOrDefault(t => ((JValue)t["Name"]).Value.Equals("R"));
                if (rInput != null)
                {
                    retVal.RInput.Negated = (Boolean)rInput["Neg"];
                    if (rInput["Input"] != null)
                    {
                        retVal.RInput.Child = GateFactory.ParseJson(rInput["Input"]);
                    }
                }
            }

            return retVal;
        }

        public override IEnumerable<LogicInput> LogicInputsNodes
        {
            get
            {
                // Lists T before R; the time is a setting and is not returned as a node.
                return new List<LogicInput>() { TInput, RInput };
            }
        }

        public override string Name
        {
            get { return "TEI"; }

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
            // A time outside its range puts the whole block in error, even when its inputs are
            // fine.
            get { return base.HasError || timeSetting.HasError; }
        }

        public override string ToolTipText
        {
            get
            {
                return Strings["ttLogicTimerEnlargeImpulseGate"] as String;
            }
        }

        protected override String GetTargetTimerJson()
        {
            StringBuilder retVal = new StringBuilder("");
            // Returns a fragment ending in a comma, which ParseJson reads back as TargetID.
            retVal.AppendFormat("\"TargetID\":{0},", (UInt16)TargetTimer);
            return retVal.ToString();
        }

        protected override String GetTimerSettingJson()
        {
            StringBuilder retVal = new StringBuilder("");
            // Writes the Time entry in the same tenths unit that ParseJson divides by 10, so 2.5 s
            // is written as Value 25.
            retVal.AppendFormat("{{\"Name\":\"Time\",\"Input\":{{\"Value\":{0}}}}}", (UInt16)(Time * 10));
            return retVal.ToString();
        }
    }
}
