/*
 * Gate with a variable list of inputs and a numeric parameter M, stored in a NumericGateSetting
 * whose allowed range is reset to 1 through the input count whenever the input list changes. The
 * binary body is M followed by one 16-bit word per input. In JSON the Inputs array mixes one entry
 * named M holding the value with the logic inputs, each named in. The setting is exposed through
 * CreateSettings and folded into HasError.
 */
using TalraRa.Gates.GateSettings;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Text;

namespace TalraRa.Blocks
{
    [GateFunctionCode(22)]
    public class MooNGate : AbstractMultiInputBlock
    {
        private static readonly log4net.ILog Log = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        private NumericGateSetting mSetting = new NumericGateSetting("lbl_M", "TalraRa", 1, (UInt16)0);
        protected override void LogicInputs_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            base.LogicInputs_CollectionChanged(sender, e);
            // Example: after a third input is added the range becomes 1 to 3; the current M is not
            // adjusted here.
            mSetting.RangeMin = 1;
            mSetting.RangeMax = (UInt16)this.LogicInputs.Count;
        }


        public UInt16 M
        {
            get
            {
                return (UInt16)mSetting.Value;
            }
            set
            {
                mSetting.Value = value;
            }
        }

        /// <summary>
        /// Erzeugt einen Block aus seiner Byte-Repräsentation
        /// </summary>
        public static MooNGate ParseBytes(byte[] bodyBytes, List<AbstractGate> context)
        {
            MooNGate gate = new MooNGate();
            gate.M = BitConverter.ToUInt16(bodyBytes, 0);
            // Every word after M is one input, so an 8-byte body gives M and three inputs; 0xffff
            // is not filtered and goes through CreateInput like any id.
            for (int i = 2; i < bodyBytes.Length; i += 2)
            {
                var nodeId = BitConverter.ToUInt16(bodyBytes, i);
                gate.LogicInputs.Add(LogicInput.CreateInput(nodeId, "", context));
            }
            return gate;
        }

        /// <summary>
        /// Erzeugt einen Block aus einem LcdvJson-Objekt
        /// </summary>
        public static MooNGate ParseJson(JToken json)
        {
            if (Log.IsDebugEnabled) Log.DebugFormat(">{0}(json: {1})", System.Reflection.MethodBase.GetCurrentMethod().Name, json.Path);
            MooNGate gate = new MooNGate();
            gate.ID = (UInt16)json["ID"];

            try
            {
                // The entry whose Name is M supplies the value; without such an entry M falls back
                // to 1.
                var mVal = json["Inputs"].Where(t => "M".Equals(t["Name"].Value<JValue>().Value)).FirstOrDefault();
                gate.M = (UInt16)(mVal != null ? mVal["Input"]["Value"] : 1);
            }
            catch (Exception ex)
            {
                // Any exception while reading M sets M to 0 and is logged rather than rethrown.
                gate.M = 0;
                Log.Error(ex, ex);
            }

            // Entries with a non-null Name other than M become logic inputs, in array order.
            foreach (var inputEntry in json["Inputs"].Where(t => t["Name"].Value<JValue>() != null && t["Name"].Value<JValue>().Value != null && !"M".Equals(t["Name"].Value<JValue>().Value)))
            {
                LogicInput input = new LogicInput();
                input.Name = (string)inputEntry["Name"];
                input.Negated = (bool)inputEntry["Neg"];
                input.Child = GateFactory.ParseJson(inputEntry["Input"]);
                gate.LogicInputs.Add(input);
            }
            if (Log.IsDebugEnabled) Log.Debug("<" + System.Reflection.MethodBase.GetCurrentMethod().Name);
            return gate;
        }

        protected override string GetAdditionalJson()
        {
            var strb = new StringBuilder("");
            // Doubled braces are literal braces in AppendFormat; M = 2 gives
            // {"Name":"M","Input":{"Value":2}}, with a trailing comma.
            strb.AppendFormat("{{\"Name\":\"M\",\"Input\":{{\"Value\":{0}}}}},", this.M);
            return strb.ToString();
        }

        protected override string GetAdditionalInputJson()
        {
            return "\"Name\":\"in\",";
        }

        public override byte[] GetBytes()
        {
            List<byte> b = new List<byte>();
            b.AddRange(BitConverter.GetBytes(M));
            foreach (LogicInput input in this.LogicInputs)
            {
                if (input.Negated)
                {
                    // Same flag as LogicInput.GetBytes: bit 15 set for a negated input.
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
                return this.LogicInputs;
            }
        }

        public override string Name => "MooN";

        protected override IEnumerable<AbstractGateSetting> CreateSettings()
        {
            return new List<AbstractGateSetting>() { mSetting };
        }
        public override bool HasError
        {
            get
            {
                // The M setting's own error state is added to the base check.
                return base.HasError || mSetting.HasError;
            }
        }
        public override string ToolTipText => Strings["ttLogicMooNGate"] as string;
    }
}
