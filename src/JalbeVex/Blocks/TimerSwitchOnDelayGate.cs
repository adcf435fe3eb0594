/*
 * A switch-on-delay timer gate, function code 0x100, drives one target timer from a T input, an R
 * input and a time setting. The time is held as a double. In both byte and JSON form it travels as
 * a ushort of tenths, written as Time × 10 truncated and read back divided by 10. ParseBytes reads
 * four ushorts at offsets 0, 2, 4 and 6, in the order GetBytes writes them: timer, T, R, time.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;
using CommonDAVFramework;
using CommonDAVFramework.Attributes;
using Newtonsoft.Json.Linq;
using JalbeVex.Gates.GateSettings;
using static System.BitConverter;

namespace JalbeVex.Blocks
{
    [I18N("BobRelayCardModule")]
    [GateFunctionCode(0x100)]
    public class TimerSwitchOnDelayGate : AbstractTimerGate
    {
        /// <summary>
        /// The setting's range limits Time to 0.1–1000, which keeps Time × 10 between 1 and 10000,
        /// inside a ushort.
        /// </summary>
        private NumericGateSetting timeSetting = new NumericGateSetting("lblTimeInS", "JalbeVex", 1, 1) { RangeMin = 0.1, RangeMax = 1000 };

        [Description("ttTime")]
        [DisplayName("lblTime")]
        [Unit("ms", "false")]
        public double Time
        {
            get { return timeSetting.Value; }
            set
            {
                timeSetting.Value = value;
                this.RaisePropertyChanged();
            }
        }

        public override byte[] GetBytes()
        {
            List<byte> ret = new List<byte>();

            ret.AddRange(BitConverter.GetBytes((ushort)TargetTimer));
            ret.AddRange(TInput.GetBytes());
            ret.AddRange(RInput.GetBytes());
            // This cast truncates: a Time of 2.55 becomes 25, so reading it back gives 2.5.
            ret.AddRange(BitConverter.GetBytes((ushort)(this.Time * 10)));

            return ret.ToArray();
        }

        public static TimerSwitchOnDelayGate ParseBytes(byte[] bodyBytes, List<AbstractGate> context)
        {
            TimerSwitchOnDelayGate ret = new TimerSwitchOnDelayGate();

            // The enum cast does not check the value, so a number outside 300–331 yields an
            // unnamed TimerEnum.
            ret.TargetTimer = (TimerEnum)ToUInt16(bodyBytes, 0);

            ushort inputID = ToUInt16(bodyBytes, 2);
            ret.TInput = LogicInput.CreateInput(inputID, "T", context);

            inputID = ToUInt16(bodyBytes, 4);
            ret.RInput = LogicInput.CreateInput(inputID, "R", context);

            // Dividing by 10.0 undoes the encoding, for example 25 becomes 2.5.
            ret.Time = ToUInt16(bodyBytes, 6) / 10.0;

            return ret;
        }

        public static TimerSwitchOnDelayGate ParseJson(JToken json)
        {
            var ret = new TimerSwitchOnDelayGate();
            ret.TargetTimer = (TimerEnum)((ushort)json["TargetID"]);
            ret.ID = (ushort)json["ID"];
            // The JSON value holds tenths, as written by GetTimerSettingJson. First throws if no
            // input named Time exists, as it does for T and R below.
            ret.Time = ((double)json["Inputs"].Where(t => t["Name"].Value<JValue>().Value.Equals("Time")).First()["Input"]["Value"]) / 10;
            JToken tInput = json["Inputs"].Where<JToken>(t => t["Name"].Value<JValue>().Value.Equals("T")).First();
            JToken rInput = json["Inputs"].Where<JToken>(t => t["Name"].Value<JValue>().Value.Equals("R")).First();

            ret.TInput.Negated = (bool)tInput["Neg"];
            ret.TInput.Child = GateFactory.ParseJson(tInput["Input"]);
            ret.RInput.Negated = (bool)rInput["Neg"];
            ret.RInput.Child = GateFactory.ParseJson(rInput["Input"]);

            return ret;
        }

        public override IEnumerable<LogicInput> LogicInputsNodes
        {
            get
            {
                return new List<LogicInput>() { this.TInput, this.RInput };
            }
        }

        public override string Name => "TonD";

        protected override IEnumerable<AbstractGateSetting> CreateSettings()
        {
            return new List<AbstractGateSetting>() { timeSetting };
        }

        /// <summary>
        /// The gate reports an error when either the base checks or the time setting report one.
        /// </summary>
        public override bool HasError => base.HasError || timeSetting.HasError;

        public override string ToolTipText => Strings["ttLogicTimerSwitchOnDelayGate"] as string;

        protected override string GetTargetTimerJson()
        {
            StringBuilder sb = new StringBuilder("");
            // Yields a fragment with a trailing comma, such as "TargetID":300, for T1.
            sb.AppendFormat("\"TargetID\":{0},", (ushort)this.TargetTimer);
            return sb.ToString();
        }

        protected override string GetTimerSettingJson()
        {
            StringBuilder sb = new StringBuilder("");
            // Doubled braces escape literal braces in AppendFormat; a Time of 2.5 gives
            // {"Name":"Time","Input":{"Value":25}}.
            sb.AppendFormat("{{\"Name\":\"Time\",\"Input\":{{\"Value\":{0}}}}}", (ushort)(this.Time * 10));
            return sb.ToString();
        }
    }
}
