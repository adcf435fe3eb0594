/*
 * An M-of-N gate: any number of inputs plus a numeric setting M, whose allowed range follows the
 * current input count. The binary body is M followed by one word per input. In JSON, M is stored
 * as a pseudo-input named "M" among the inputs, and the real inputs are named "in". HasError
 * combines the base check with the setting's own error.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using CommonDAVFramework.Attributes;
using log4net;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using JalbeVex.Gates.GateSettings;

namespace JalbeVex.Blocks
{
    /// <summary>
    /// M von N-Gatter
    /// N viele Eingänge werden hier verwaltet
    /// </summary>
    [GateFunctionCode(22)]
    public class MooNGate : AbstractMultiInputBlock
    {
        /// <summary>
        /// This setting object holds the value of M: the M property reads and writes its Value, and
        /// CreateSettings exposes this same instance.
        /// </summary>
        private NumericGateSetting mSetting = new NumericGateSetting("lbl_M", "JalbeVex", 1, 0u);
        private static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        protected override void LogicInputs_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            base.LogicInputs_CollectionChanged(sender, e);
            // Keeps the allowed range at 1..N, so with 3 inputs M must lie between 1 and 3. The
            // range is refreshed only when the input collection changes.
            mSetting.RangeMin = 1;
            mSetting.RangeMax = (ushort)LogicInputs.Count;
        }

        public ushort M
        {
            get { return (ushort)mSetting.Value; }
            set { mSetting.Value = value; }
        }

        public static MooNGate ParseBytes(byte[] bodyBytes, List<AbstractGate> context)
        {
            // M is read at offset 0, and every following word is one input. For example, a 10-byte
            // body gives M plus 4 inputs.
            var gate = new MooNGate { M = BitConverter.ToUInt16(bodyBytes, 0) };
            // Each step reads 2 bytes, so the body length has to be even; with an odd length the
            // last read would start on the final byte alone.
            for (var i = 2; i < bodyBytes.Length; i += 2)
            {
                var t = BitConverter.ToUInt16(bodyBytes, i);
                gate.LogicInputs.Add(LogicInput.CreateInput(t, "", context));
            }
            return gate;
        }

        public static MooNGate ParseJson(JToken json) {
            if (Log.IsDebugEnabled) {
                Log.DebugFormat(">{0}(json: {1})", MethodInfo.GetCurrentMethod().Name, json.Path);

            }

            MooNGate mooNGate = new MooNGate { ID = (ushort)json["ID"] };

            try
            {
                // Finds the input entry named "M". If none exists, First throws, and the catch
                // sets M to 1 and logs the exception.
                var mRow = (from t in json["Inputs"] where "M".Equals(t["Name"].Value<JValue>().Value) select t).First();
                mooNGate.M = (ushort)(mRow != null ? mRow["Input"]["Value"] : 1);
            } catch (Exception ex) //falls M nicht gesetzt, auf 1 setzen
            {
                mooNGate.M = 1;
                Log.Error(ex, ex);
            }
                       
            // Every entry whose name is set and is not "M" becomes a real input; entries whose
            // name value is null are skipped.
            var restOfTheInputs = from t in json["Inputs"]
                where t["Name"].Value<JValue>() != null && t["Name"].Value<JValue>().Value != null && !"M".Equals(t["Name"].Value<JValue>().Value)
                select t;
            foreach (var t in restOfTheInputs) {
                var input = new LogicInput {
                    Name = (string)t["Name"],
                    Negated = (bool)t["Neg"],
                    Child = GateFactory.ParseJson(t["Input"])
                };
                mooNGate.LogicInputs.Add(input);
            }

            if (Log.IsDebugEnabled) {
                Log.Debug("<" + MethodInfo.GetCurrentMethod().Name);

            }

            return mooNGate;
        }

        protected override string GetAdditionalJson() {
            var result = new StringBuilder("");
            // The doubled braces are literal braces in the format string. With M = 2 this yields
            // {"Name":"M","Input":{"Value":2}}, which is the entry that ParseJson looks for by
            // name.
            result.AppendFormat("{{\"Name\":\"M\",\"Input\":{{\"Value\":{0}}}}},", M);
            return result.ToString();
        }

        protected override string GetAdditionalInputJson()
        {
            // Tags each real input "in", which ParseJson then treats as "not M".
            return "\"Name\":\"in\",";
        }

        public override byte[] GetBytes()
        {
            var resultBytes = new List<byte>();
            resultBytes.AddRange(BitConverter.GetBytes(M));
            foreach (var t in LogicInputs)
            {
                // Each input becomes one word with bit 15 set when negated, matching the layout
                // ParseBytes reads back.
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
            get { return "MooN"; }
        }

        protected override IEnumerable<AbstractGateSetting> CreateSettings() {
            return new List<AbstractGateSetting> { mSetting };
        }
        public override bool HasError {
            // An out-of-range M makes the gate report an error, in addition to the base class
            // checks.
            get { return base.HasError || mSetting.HasError; }
        }
        public override string ToolTipText
        {
            get { return Strings["ttLogicMooNGate"] as string; }
        }
    }
}
