/*
 * Models an output block, in which one logic input feeds a chosen output, with a flag for logging.
 * GetBytes and ParseBytes share one layout of 16-bit fields: the logging flag, then the target
 * output, then the input. ParseJson rebuilds the block from a JSON tree, and GetInputSettingJson
 * supplies the target field that ParseJson later reads. The display name, tooltip and user label
 * are all computed from TargetOutput, so changes to it or to the user name map raise notifications
 * for those computed values.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;
using System.Text;
using CommonDAVFramework;
using TalraRa.Gates;
using TalraRa.Gates.GateSettings;
using CommonDAVFramework.Attributes;
using CommonDAVFramework.Helper;
using log4net;

namespace TalraRa.Blocks
{
    [I18N("BobRelayCardModule")]
    [JsonObject(MemberSerialization = MemberSerialization.OptIn)]
    [GateFunctionCode((UInt16)GateFunctionCodeEnum.OutputGateCode)]
    public class OutputGate : AbstractSingleInputGate
    {
        private static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        private OutputEnum _targetOutput;
        [Description("ttTargetOutput")]
        [DisplayName("lblTargetOutput")]
        public OutputEnum TargetOutput
        {
            get { return _targetOutput; }
            set
            {
                _targetOutput = value;

                // Name is built from the target output, so bound views are told to refresh it
                // whenever the output changes.
                RaisePropertyChanged("Name");
            }
        }

        private bool _logging = true;
        [Description("ttLogging")]
        [DisplayName("lblLogging")]
        public bool Logging
        {
            get { return _logging; }
            set
            {
                // In this class the flag is read only by GetBytes, and its setter raises no change
                // notification.
                _logging = value;
            }
        }

        public override Byte[] GetBytes()
        {
            // Layout: bytes 0–1 hold 1 or 0 for logging, bytes 2–3 hold the output number, and the
            // input's bytes follow, each 16-bit value in the machine's byte order. For example,
            // with logging on and output 3, the body starts 01 00 03 00 on a little-endian host.
            List<Byte> result = new List<Byte>();
            result.AddRange(BitConverter.GetBytes((UInt16)((Logging ? 1 : 0))));
            result.AddRange(BitConverter.GetBytes((UInt16)TargetOutput));
            result.AddRange(Input.GetBytes());
            return result.ToArray();
        }

        public static OutputGate ParseBytes(Byte[] bodyBytes, List<AbstractGate> context)
        {
            OutputGate retVal = new OutputGate();
            // Only the lowest bit is tested, so any odd value switches logging on.
            retVal.Logging = ((BitConverter.ToUInt16(bodyBytes, 0) & 1) == 1);
            retVal.TargetOutput = (OutputEnum)BitConverter.ToUInt16(bodyBytes, 2);
            // The input id sits right after the two header fields. UInt16.MaxValue marks an
            // unconnected input, and in that case the gate keeps its default Input.
            UInt16 inputId = BitConverter.ToUInt16(bodyBytes, 4);
            if (inputId != UInt16.MaxValue)
            {
                retVal.Input = LogicInput.CreateInput(inputId, "", context);
            }
            return retVal;
        }

        public static OutputGate ParseJson(JToken json)
        {
            OutputGate retVal = new OutputGate();

            try
            {
                // The JSON carries the output as TargetID and has no logging field, so Logging
                // keeps its default of true.
                retVal.TargetOutput = (OutputEnum)(UInt16)json["TargetID"];

                retVal.ID = (UInt16)json["ID"];

                // Only the first Inputs entry is used, since the block has a single input.
                if (json["Inputs"] != null)
                {
                    retVal.Input.Negated = (Boolean)json["Inputs"][0]["Neg"];
                    retVal.Input.Child = GateFactory.ParseJson(json["Inputs"][0]["Input"]);
                }

            }
            catch (Exception e)
            {
                // A malformed field is logged, and the partly filled gate is still returned, so
                // the caller gets an object rather than an exception.
                Log.Error(e, e);
            }

            return retVal;
        }

        public override string Name
        {
            // The localized pattern receives the display name of the output enum value as its
            // first argument.
            get { return string.Format((Strings["ttLogicOutputGate"] as string), PropertyHelper.GetEnumItemDisplayName(TargetOutput)); }

        }
        protected override IEnumerable<AbstractGateSetting> CreateSettings()
        {
            return new List<AbstractGateSetting>();
        }

        public override string ToolTipText
        {
            get
            {
                // When a user label exists, it goes on a second line under the generated name.
                if (UserDefinedName != null)
                {
                    return Name + "\n" + UserDefinedName;
                }

                return Name;
            }
        }

        protected override void OnUserDefinedNamesChanged()
        {
            // UserDefinedName and ToolTipText are both read from the name map, so both are
            // re-announced after the map changes.
            base.OnUserDefinedNamesChanged();
            RaisePropertyChanged("UserDefinedName");
            RaisePropertyChanged("ToolTipText");
        }

        public override string UserDefinedName
        {
            get
            {
                // The map is keyed by the numeric output value. A missing map or a missing key
                // yields null, which ToolTipText treats as having no label.
                if (UserDefinedNames != null && UserDefinedNames.ContainsKey((UInt16)TargetOutput))
                {
                    return UserDefinedNames[(UInt16)TargetOutput];
                }
                return null;
            }
        }

        protected override String GetInputSettingJson()
        {
            StringBuilder retVal = new StringBuilder();
            // Emits only a member fragment ending in a comma, and ParseJson reads that member back
            // as TargetID.
            retVal.AppendFormat("\"TargetID\":{0},", (UInt16)TargetOutput);
            return retVal.ToString();
        }
    }
}
