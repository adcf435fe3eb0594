/*
 * Gate classes for a logic editor, each moving a gate between three forms: a binary body, a JSON
 * token and an in-memory object whose inputs point at child gates. ParseBytes reads unsigned
 * 16-bit words from fixed offsets with BitConverter, in the platform's byte order. Each input word
 * is resolved through LogicInput.CreateInput against a context list of gates the caller has
 * already built. GetBytes writes the same fields in the same order, so a body it produces lines up
 * with the offsets ParseBytes reads. ParseJson reads the "Inputs" array and recurses into child
 * gates through GateFactory.ParseJson; timer gates keep their time in tenths of a second in both
 * forms.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using JalbeVex.Gates;
using JalbeVex.Gates.GateSettings;
using CommonDAVFramework;
using CommonDAVFramework.Attributes;
using CommonDAVFramework.Helper;
using log4net;

namespace JalbeVex.Blocks
{
    /// <summary>
    ///     Logic position parameter gate.
    ///     Arguments:
    ///     * negated input
    ///     * actual input
    /// </summary>
    [GateFunctionCode(0x17)]
    public class PosGate : AbstractSingleInputGate
    {
        /// <summary>
        /// The body is only the encoding of the single input, so its layout is whatever the input's
        /// own GetBytes produces.
        /// </summary>
        public override byte[] GetBytes()
        {
            return Input.GetBytes();
        }

        /// <summary>
        /// Reads one input word at offset 0 and resolves it against the already-parsed gates in
        /// context; the empty string is the label handed to CreateInput for an unnamed single
        /// input. A body shorter than two bytes makes BitConverter throw.
        /// </summary>
        public static PosGate ParseBytes(byte[] bodyBytes, List<AbstractGate> context)
        {
            var result = new PosGate();
            var firstInputValue = BitConverter.ToUInt16(bodyBytes, 0);
            result.Input = LogicInput.CreateInput(firstInputValue, "", context);
            return result;
        }

        public static PosGate ParseJson(JToken json)
        {
            // The nested "Input = { ... }" initializer does not create a LogicInput; it sets
            // Negated and Child on the instance the Input getter already returns. The single input
            // is taken by position, as element 0 of "Inputs", and its "Input" token is parsed
            // recursively into the child gate.
            return new PosGate
            {
                ID = (ushort)json["ID"],
                Input =
                {
                    Negated = ((bool)json["Inputs"][0]["Neg"]),
                    Child = GateFactory.ParseJson(json["Inputs"][0]["Input"])
                }
            };
        }

        public override string Name
        {
            get { return "Pos"; }
        }

        /// <summary>
        /// The gate has no editable settings, so an empty list is returned rather than null.
        /// </summary>
        protected override IEnumerable<AbstractGateSetting> CreateSettings()
        {
            return new List<AbstractGateSetting>();
        }

        public override string ToolTipText
        {
            get { return Strings["ttLogicPosGate"] as string; }
        }
    }

    /// <summary>
    ///     Logic SR-memory gate.
    ///     Arguments:
    ///     * negated S input
    ///     * actual S input
    ///     * negated R input
    ///     * actual R input
    /// </summary>
    [GateFunctionCode(0x14)]
    public class SRGate : AbstractSRRSGate
    {
        /// <summary>
        /// S is written before R, matching the offsets ParseBytes reads: S at 0 and R at 2.
        /// </summary>
        public override byte[] GetBytes()
        {
            var resultBytes = new List<byte>();
            resultBytes.AddRange(SInput.GetBytes());
            resultBytes.AddRange(RInput.GetBytes());

            return resultBytes.ToArray();
        }

        /// <summary>
        /// Two consecutive input words: offset 0 becomes the S input and offset 2 the R input, each
        /// labelled so CreateInput can tell them apart. The body must hold at least four bytes.
        /// </summary>
        public static SRGate ParseBytes(byte[] bodyBytes, List<AbstractGate> context)
        {
            var result = new SRGate();

            var firstInputValue = BitConverter.ToUInt16(bodyBytes, 0);
            result.SInput = LogicInput.CreateInput(firstInputValue, "S", context);

            var secondInputValue = BitConverter.ToUInt16(bodyBytes, 2);
            result.RInput = LogicInput.CreateInput(secondInputValue, "R", context);

            return result;
        }


        /// <summary>
        /// Inputs are matched by their "Name" value rather than by position, so S and R may appear
        /// in either order in the array. First throws if no entry carries the wanted name.
        /// </summary>
        public static SRGate ParseJson(JToken json)
        {
            SRGate gate = new SRGate();

            JToken sInput = json["Inputs"].Where(t => ((JValue)t["Name"]).Value.Equals("S")).First();
            JToken rInput = json["Inputs"].Where(t => ((JValue)t["Name"]).Value.Equals("R")).First();

            // Negation and child are set on the S and R input objects the new gate already holds,
            // in the same way PosGate fills its Input.
            gate.SInput.Negated = ((bool)sInput["Neg"]);
            gate.SInput.Child = GateFactory.ParseJson(sInput["Input"]);

            gate.RInput.Negated = ((bool)rInput["Neg"]);
            gate.RInput.Child = GateFactory.ParseJson(rInput["Input"]);

            return gate;
        }

        public override string Name
        {
            get { return "SR"; }
        }

        protected override IEnumerable<AbstractGateSetting> CreateSettings()
        {
            return new List<AbstractGateSetting>();
        }

        public override string ToolTipText
        {
            get { return Strings["ttLogicSRGate"] as string; }
        }

        /// <summary>
        /// Always null, so this gate never shows a user-defined name.
        /// </summary>
        public override string UserDefinedName { get => null; }
    }

    /// <summary>
    ///     Logic reverse-RS-memory gate.
    ///     Arguments:
    ///     * negated S input
    ///     * actual S input
    ///     * negated R input
    ///     * actual R input
    /// </summary>
    [GateFunctionCode(0x15)]
    public class RSGate : AbstractSRRSGate
    {
        /// <summary>
        /// Same layout as SRGate: the S input followed by the R input.
        /// </summary>
        public override byte[] GetBytes()
        {
            var resultBytes = new List<byte>();
            resultBytes.AddRange(SInput.GetBytes());
            resultBytes.AddRange(RInput.GetBytes());

            return resultBytes.ToArray();
        }

        /// <summary>
        /// Reads S from offset 0 and R from offset 2, exactly as SRGate.ParseBytes does; only the
        /// constructed type differs.
        /// </summary>
        public static RSGate ParseBytes(byte[] bodyBytes, List<AbstractGate> context)
        {
            var result = new RSGate();

            var firstInputValue = BitConverter.ToUInt16(bodyBytes, 0);
            result.SInput = LogicInput.CreateInput(firstInputValue, "S", context);

            var secondInputValue = BitConverter.ToUInt16(bodyBytes, 2);
            result.RInput = LogicInput.CreateInput(secondInputValue, "R", context);

            return result;
        }

        public static RSGate ParseJson(JToken json)
        {
            RSGate gate = new RSGate();

            // Selected by "Name", so the order of the entries in "Inputs" does not matter; First
            // throws if S or R is absent.
            JToken sInput = json["Inputs"].Where(t => ((JValue)t["Name"]).Value.Equals("S")).First();
            JToken rInput = json["Inputs"].Where(t => ((JValue)t["Name"]).Value.Equals("R")).First();

            gate.SInput.Negated = ((bool)sInput["Neg"]);
            gate.SInput.Child = GateFactory.ParseJson(sInput["Input"]);

            gate.RInput.Negated = ((bool)rInput["Neg"]);
            gate.RInput.Child = GateFactory.ParseJson(rInput["Input"]);

            return gate;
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
            get { return Strings["ttLogicRSGate"] as string; }
        }

        /// <summary>
        /// Always null, as in SRGate.
        /// </summary>
        public override string UserDefinedName { get => null; }
    }

    /// <summary>
    ///     Logic output gate.
    ///     Arguments:
    ///     * output index
    ///     * input
    ///     * -
    /// </summary>
    [GateFunctionCode(0x1a)]
    [JsonObject(MemberSerialization.OptIn)]
    [I18N("MelvazoRelayCardModule")]
    public class OutputGate : AbstractSingleInputGate
    {
        /// <summary>
        /// Logger named after the declaring type, obtained through reflection on the static
        /// initializer.
        /// </summary>
        private static readonly ILog Log = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod()
            .DeclaringType);

        private OutputEnum _targetOutput;
        private bool _logging = false;

        /// <summary>
        /// Selects which output this gate drives; the numeric value is what GetBytes and
        /// GetInputSettingJson write and what UserDefinedName uses as its lookup key.
        /// </summary>
        [Description("ttTargetOutput")]
        [DisplayName("lblTargetOutput")]
        public OutputEnum TargetOutput
        {
            get { return _targetOutput; }
            set
            {
                _targetOutput = value;
                // Name is built from the display name of the target output, so a change of target
                // must also notify listeners bound to Name.
                RaisePropertyChanged(nameof(Name));
            }
        }

        /// <summary>
        /// Plain flag with no change notification; it is written as the first word of the body.
        /// </summary>
        [Description("ttLogging")]
        [DisplayName("lblLogging")]
        public bool Logging
        {
            get { return _logging; }
            set { _logging = value; }
        }

        /// <summary>
        /// Layout: logging word (1 or 0), target output word, then the input's bytes. ParseBytes
        /// reads the same fields at offsets 0, 2 and 4.
        /// </summary>
        public override byte[] GetBytes()
        {
            var resultBytes = new List<byte>();
            resultBytes.AddRange(BitConverter.GetBytes((ushort)(Logging ? 1 : 0)));
            resultBytes.AddRange(BitConverter.GetBytes((ushort)TargetOutput));
            resultBytes.AddRange(Input.GetBytes());

            return resultBytes.ToArray();
        }

        public static OutputGate ParseBytes(byte[] bodyBytes, List<AbstractGate> context)
        {
            var result = new OutputGate();

            var loggingWord = BitConverter.ToUInt16(bodyBytes, 0);
            // Only bit 0 is tested, so any odd word reads as true and any even word as false;
            // GetBytes only ever writes 0 or 1.
            result.Logging = ((loggingWord & 0x1) == 1);
            // The word is cast straight to the enum with no range check, so an unknown number
            // yields an enum value with no named member.
            result.TargetOutput = (OutputEnum)BitConverter.ToUInt16(bodyBytes, 2);

            var firstInputValue = BitConverter.ToUInt16(bodyBytes, 4);
            result.Input = LogicInput.CreateInput(firstInputValue, "", context);

            return result;
        }

        /// <summary>
        /// A token without "Inputs" yields a gate with default target, ID and input. Any exception
        /// while reading is logged and swallowed, so the caller gets a partly filled gate instead
        /// of an error; fields set before the failing step keep their values.
        /// </summary>
        public static OutputGate ParseJson(JToken json)
        {
            OutputGate output = new OutputGate();
      
            try
            {
                if (json["Inputs"] != null)
                {
                    // TargetOutput is set first, which also raises the Name change through its
                    // setter.
                    output.TargetOutput = (OutputEnum)(ushort)json["TargetID"];
                    output.ID = (ushort)json["ID"];
                    output.Input.Negated = ((bool)json["Inputs"][0]["Neg"]);
                    output.Input.Child = GateFactory.ParseJson(json["Inputs"][0]["Input"]);
                }
            }
            catch (System.Exception ex)
            {
                // Passes the exception as both message and exception argument to log4net.
                Log.Error(ex, ex);
            }

            return output;
        }

        /// <summary>
        /// Formats the localized pattern with the display name of TargetOutput, so the text follows
        /// the selected output.
        /// </summary>
        public override string Name
        {
            get
            {
                return string.Format(
                    Strings["ttLogicOutputGate"] as string,
                    PropertyHelper.GetEnumItemDisplayName(TargetOutput));
            }
        }

        protected override IEnumerable<AbstractGateSetting> CreateSettings()
        {
            return new List<AbstractGateSetting>();
        }

        /// <summary>
        /// When the current output has a user-defined name, it appears on a second line below Name;
        /// otherwise the tooltip is just Name.
        /// </summary>
        public override string ToolTipText
        {
            get
            {
                if (UserDefinedName != null)
                {
                    return Name + "\n" + UserDefinedName;
                }
                else
                {
                    return Name;
                }
            }
        }
        /// <summary>
        /// UserDefinedName and ToolTipText are both computed from the names dictionary, so both are
        /// re-announced after the base handling runs.
        /// </summary>
        protected override void OnUserDefinedNamesChanged()
        {
            base.OnUserDefinedNamesChanged();
            this.RaisePropertyChanged(nameof(UserDefinedName));
            this.RaisePropertyChanged(nameof(ToolTipText));
        }
        /// <summary>
        /// Looks up the user's label for the current output, keyed by its numeric value. It is null
        /// when no dictionary is set or when this output has no entry.
        /// </summary>
        public override string UserDefinedName
        {
            get
            {
                if (UserDefinedNames != null)
                {
                    if (UserDefinedNames.ContainsKey(((ushort)TargetOutput)))
                    {
                        return UserDefinedNames[((ushort)TargetOutput)];
                    }
                    else
                    {
                        return null;
                    }
                }
                else
                {
                    return null;
                }
            }
        }
        /// <summary>
        /// Returns a single member fragment such as "TargetID":3, including its trailing comma.
        /// This is the key ParseJson reads back.
        /// </summary>
        protected override string GetInputSettingJson()
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendFormat("\"TargetID\":{0},", (ushort)TargetOutput);
            return sb.ToString();
        }
    }

    /// <summary>
    ///     Logic enlarge impulse timer gate.
    ///     Arguments:
    ///     * timer index
    ///     * negated T input
    ///     * actual T input
    ///     * negated R input
    ///     * actual R input
    ///     * time
    /// </summary>
    [GateFunctionCode(0x103)]
    [I18N("MelvazoRelayCardModule")]
    public class TimerEnlargeImpulseGate : AbstractTimerGate
    {
        /// <summary>
        /// Time in seconds with a permitted range of 0.1 to 1000. Stored in tenths that is 1 to
        /// 10000, which fits in the 16-bit word.
        /// </summary>
        private NumericGateSetting timeSetting = new NumericGateSetting("lblTimeInS", "JalbeVex", 1, 1)
        { RangeMin = 0.1, RangeMax = 1000 };

        /// <summary>
        /// Reads and writes go through timeSetting, so the setting list and this property always
        /// share one value.
        /// </summary>
        [Description("ttTime")]
        [DisplayName("lblTime")]
        public double Time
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

        /// <summary>
        /// Layout: timer index at offset 0, T input at 2, R input at 4, time in tenths at 6.
        /// </summary>
        public override byte[] GetBytes()
        {
            var resultBytes = new List<byte>();
            resultBytes.AddRange(BitConverter.GetBytes((ushort)TargetTimer));
            resultBytes.AddRange(TInput.GetBytes());
            resultBytes.AddRange(RInput.GetBytes());
            // Multiplying by 10 and casting truncates, so anything finer than a tenth is dropped:
            // 2.5 s becomes 25, but 1.25 s becomes 12.
            resultBytes.AddRange(BitConverter.GetBytes((ushort)(Time * 10)));

            return resultBytes.ToArray();
        }

        /// <summary>
        /// Needs at least eight bytes. The timer index is cast to the enum without a range check.
        /// </summary>
        public static TimerEnlargeImpulseGate ParseBytes(byte[] bodyBytes, List<AbstractGate> context)
        {
            var result = new TimerEnlargeImpulseGate();

            result.TargetTimer = (TimerEnum)BitConverter.ToUInt16(bodyBytes, 0);

            var firstInputValue = BitConverter.ToUInt16(bodyBytes, 2);
            result.TInput = LogicInput.CreateInput(firstInputValue, "T", context);

            var secondInputValue = BitConverter.ToUInt16(bodyBytes, 4);
            result.RInput = LogicInput.CreateInput(secondInputValue, "R", context);

            // Dividing by 10D restores seconds as a double, for example a stored word of 25 gives
            // 2.5.
            result.Time = BitConverter.ToUInt16(bodyBytes, 6) / 10D;

            return result;
        }

        /// <summary>
        /// Unlike the byte form, the JSON carries the gate ID and a separate "TargetID" for the
        /// timer.
        /// </summary>
        public static TimerEnlargeImpulseGate ParseJson(JToken json)
        {
            TimerEnlargeImpulseGate gate = new TimerEnlargeImpulseGate();
           
            gate.TargetTimer = (TimerEnum)(ushort)json["TargetID"];
            gate.ID = (ushort) json["ID"];

            // The "Time" entry stores tenths under Input.Value, as GetTimerSettingJson writes it,
            // so it is divided by 10: a value of 50 becomes 5.0 s.
            gate.Time = (double)json["Inputs"].Where(t => ((JValue)t["Name"]).Value.Equals("Time")).First()["Input"]["Value"] / 10;

            // T and R are found by name, so their order in the array does not matter; First throws
            // if either is missing.
            JToken tInput = json["Inputs"].Where(t => ((JValue)t["Name"]).Value.Equals("T")).First();
            JToken rInput = json["Inputs"].Where(t => ((JValue)t["Name"]).Value.Equals("R")).First();
            gate.TInput.Negated = ((bool)tInput["Neg"]);
            gate.TInput.Child = GateFactory.ParseJson(tInput["Input"]);
            gate.RInput.Negated = ((bool)rInput["Neg"]);
            gate.RInput.Child = GateFactory.ParseJson(rInput["Input"]);

            return gate;
        }

        /// <summary>
        /// Lists the logic inputs in the order T then R; the time is a setting and is not included.
        /// </summary>
        public override IEnumerable<LogicInput> LogicInputsNodes
        {
            get
            {
                return new List<LogicInput>
                {
                    TInput,
                    RInput
                };
            }
        }

        public override string Name
        {
            get { return "TEI"; }
        }

        /// <summary>
        /// Returns the same timeSetting instance the Time property uses, so edits made through the
        /// settings list show up in Time and in the encodings.
        /// </summary>
        protected override IEnumerable<AbstractGateSetting> CreateSettings()
        {
            return new List<AbstractGateSetting>
            {
                timeSetting
            };
        }

        /// <summary>
        /// The gate reports an error if the base gate does or if the time setting reports its own
        /// error.
        /// </summary>
        public override bool HasError
        {
            get
            {
                return base.HasError || timeSetting.HasError;
            }
        }

        public override string ToolTipText
        {
            get { return Strings["ttLogicTimerEnlargeImpulseGate"] as string; }
        }

        /// <summary>
        /// Fragment with a trailing comma, giving the timer index under the key that ParseJson
        /// reads as "TargetID".
        /// </summary>
        protected override string GetTargetTimerJson()
        {
            StringBuilder sb = new StringBuilder("");
            sb.AppendFormat("\"TargetID\":{0},", (ushort)TargetTimer);

            return sb.ToString();
        }

        /// <summary>
        /// Doubled braces are format escapes, so the result is {"Name":"Time","Input":{"Value":n}},
        /// with n the truncated time in tenths.
        /// </summary>
        protected override string GetTimerSettingJson()
        {
            StringBuilder sb = new StringBuilder("");
            sb.AppendFormat("{{\"Name\":\"Time\",\"Input\":{{\"Value\":{0}}}}}", (ushort)(Time * 10));

            return sb.ToString();
        }
    }

    /// <summary>
    ///     Logic impulse timer gate.
    ///     Arguments:
    ///     * timer index
    ///     * negated T input
    ///     * actual T input
    ///     * negated R input
    ///     * actual R input
    ///     * time
    /// </summary>
    [GateFunctionCode(0x102)]
    [I18N("MelvazoRelayCardModule")]
    public class TimerImpulseGate : AbstractTimerGate
    {
        /// <summary>
        /// Same time setting as the other timers: seconds from 0.1 to 1000, held in tenths as one
        /// 16-bit word.
        /// </summary>
        private NumericGateSetting timeSetting = new NumericGateSetting("lblTimeInS", "JalbeVex", 1, 1)
        { RangeMin = 0.1, RangeMax = 1000 };

        [Description("ttTime")]
        [DisplayName("lblTime")]
        public double Time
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

        /// <summary>
        /// Same layout as TimerEnlargeImpulseGate; only the function code and the name differ.
        /// </summary>
        public override byte[] GetBytes()
        {
            var resultBytes = new List<byte>();
            resultBytes.AddRange(BitConverter.GetBytes((ushort)TargetTimer));
            resultBytes.AddRange(TInput.GetBytes());
            resultBytes.AddRange(RInput.GetBytes());
            // Truncating cast: a time of 0.15 s is written as 1, and reads back as 0.1 s.
            resultBytes.AddRange(BitConverter.GetBytes((ushort)(Time * 10)));

            return resultBytes.ToArray();
        }

        /// <summary>
        /// Offsets 0, 2, 4 and 6 hold the timer index, T, R and time in tenths.
        /// </summary>
        public static TimerImpulseGate ParseBytes(byte[] bodyBytes, List<AbstractGate> context)
        {
            var result = new TimerImpulseGate();

            result.TargetTimer = (TimerEnum)BitConverter.ToUInt16(bodyBytes, 0);

            var firstInputValue = BitConverter.ToUInt16(bodyBytes, 2);
            result.TInput = LogicInput.CreateInput(firstInputValue, "T", context);

            var secondInputValue = BitConverter.ToUInt16(bodyBytes, 4);
            result.RInput = LogicInput.CreateInput(secondInputValue, "R", context);

            result.Time = BitConverter.ToUInt16(bodyBytes, 6) / 10D;

            return result;
        }

        public static TimerImpulseGate ParseJson(JToken json)
        {
            TimerImpulseGate gate = new TimerImpulseGate();

            gate.TargetTimer = (TimerEnum)(ushort) json["TargetID"];
            gate.ID = (ushort)json["ID"];

            // The "Time" entry's Value is in tenths and is divided by 10 to get seconds.
            gate.Time = (double)json["Inputs"].Where(t => ((JValue)t["Name"]).Value.Equals("Time")).First()["Input"]["Value"] / 10;

            JToken tInput = json["Inputs"].Where(t => ((JValue)t["Name"]).Value.Equals("T")).First();
            JToken rInput = json["Inputs"].Where(t => ((JValue)t["Name"]).Value.Equals("R")).First();

            gate.TInput.Negated = ((bool)tInput["Neg"]);
            gate.TInput.Child = GateFactory.ParseJson(tInput["Input"]);
            gate.RInput.Negated = ((bool)rInput["Neg"]);
            gate.RInput.Child = GateFactory.ParseJson(rInput["Input"]);

            return gate;
        }

        /// <summary>
        /// T comes first, then R.
        /// </summary>
        public override IEnumerable<LogicInput> LogicInputsNodes
        {
            get
            {
                return new List<LogicInput>
                {
                    TInput,
                    RInput
                };
            }
        }

        public override string Name
        {
            get { return "TI"; }
        }

        /// <summary>
        /// Exposes the shared timeSetting, so editing it changes Time directly.
        /// </summary>
        protected override IEnumerable<AbstractGateSetting> CreateSettings()
        {
            return new List<AbstractGateSetting>
            {
                timeSetting
            };
        }

        /// <summary>
        /// Also reports an error when the time setting reports one.
        /// </summary>
        public override bool HasError
        {
            get
            {
                return base.HasError || timeSetting.HasError;
            }
        }

        public override string ToolTipText
        {
            get { return Strings["ttLogicTimerImpulseGate"] as string; }
        }

        protected override string GetTargetTimerJson()
        {
            StringBuilder sb = new StringBuilder("");
            sb.AppendFormat("\"TargetID\":{0},", (ushort) TargetTimer);

            return sb.ToString();
        }

        /// <summary>
        /// Writes the time back in tenths, in the shape ParseJson looks for under the name "Time".
        /// </summary>
        protected override string GetTimerSettingJson()
        {
            StringBuilder sb = new StringBuilder("");
            sb.AppendFormat("{{\"Name\":\"Time\",\"Input\":{{\"Value\":{0}}}}}", (ushort)(Time * 10));

            return sb.ToString();
        }
    }

    /// <summary>
    ///     Logic switch off delay timer gate.
    ///     Arguments:
    ///     * timer index
    ///     * negated T input
    ///     * actual T input
    ///     * negated R input
    ///     * actual R input
    ///     * time
    /// </summary>
    [GateFunctionCode(0x101)]
    [I18N("MelvazoRelayCardModule")]
    public class TimerSwitchOffDelayGate : AbstractTimerGate
    {
        /// <summary>
        /// Time in seconds from 0.1 to 1000, held in tenths in both the binary and the JSON form.
        /// </summary>
        private NumericGateSetting timeSetting = new NumericGateSetting("lblTimeInS", "JalbeVex", 1, 1)
        { RangeMin = 0.1, RangeMax = 1000 };

        [Description("ttTime")]
        [DisplayName("lblTime")]
        [UnitAttribute("ms", "false")]

        public double Time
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

        /// <summary>
        /// Same eight-byte layout as the other two timer gates: timer index, T, R, then time in
        /// tenths.
        /// </summary>
        public override byte[] GetBytes()
        {
            var resultBytes = new List<byte>();
            resultBytes.AddRange(BitConverter.GetBytes((ushort)TargetTimer));
            resultBytes.AddRange(TInput.GetBytes());
            resultBytes.AddRange(RInput.GetBytes());
            // Truncates to whole tenths before the cast, so 3.99 s is written as 39.
            resultBytes.AddRange(BitConverter.GetBytes((ushort)(Time * 10)));

            return resultBytes.ToArray();
        }

        /// <summary>
        /// Decodes the same four words as the other timers; the body must hold at least eight
        /// bytes.
        /// </summary>
        public static TimerSwitchOffDelayGate ParseBytes(byte[] bodyBytes, List<AbstractGate> context)
        {
            var result = new TimerSwitchOffDelayGate();

            result.TargetTimer = (TimerEnum)BitConverter.ToUInt16(bodyBytes, 0);

            var firstInputValue = BitConverter.ToUInt16(bodyBytes, 2);
            result.TInput = LogicInput.CreateInput(firstInputValue, "T", context);
            
            var secondInputValue = BitConverter.ToUInt16(bodyBytes, 4);
            result.RInput = LogicInput.CreateInput(secondInputValue, "R", context);

            // Converts the stored tenths back to seconds: a word of 100 gives 10.0.
            result.Time = BitConverter.ToUInt16(bodyBytes, 6) / 10D;

            return result;
        }

        public static TimerSwitchOffDelayGate ParseJson(JToken json)
        {
            TimerSwitchOffDelayGate gate = new TimerSwitchOffDelayGate();

            gate.TargetTimer = (TimerEnum)(ushort)json["TargetID"];
            gate.ID = (ushort)json["ID"];

            // The JSON time is also in tenths and is divided by 10 here.
            gate.Time = (double)json["Inputs"].Where(t => ((JValue)t["Name"]).Value.Equals("Time")).First()["Input"]["Value"] / 10;

            JToken tInput = json["Inputs"].Where(t => ((JValue)t["Name"]).Value.Equals("T")).First();
            JToken rInput = json["Inputs"].Where(t => ((JValue)t["Name"]).Value.Equals("R")).First();
            gate.TInput.Negated = ((bool)tInput["Neg"]);
            gate.TInput.Child = GateFactory.ParseJson(tInput["Input"]);
            gate.RInput.Negated = ((bool)rInput["Neg"]);
            gate.RInput.Child = GateFactory.ParseJson(rInput["Input"]);

            return gate;
        }

        /// <summary>
        /// Returns T then R; the time is handled as a setting, not as a logic input.
        /// </summary>
        public override IEnumerable<LogicInput> LogicInputsNodes
        {
            get
            {
                return new List<LogicInput>
                {
                    TInput,
                    RInput
                };
            }
        }

        public override string Name
        {
            get { return "ToffD"; }
        }

        /// <summary>
        /// Uses the same setting instance that backs the Time property.
        /// </summary>
        protected override IEnumerable<AbstractGateSetting> CreateSettings()
        {
            return new List<AbstractGateSetting>
            {
                timeSetting
            };
        }

        /// <summary>
        /// Combines the base error state with the time setting's own error flag.
        /// </summary>
        public override bool HasError
        {
            get
            {
                return base.HasError || timeSetting.HasError;
            }
        }

        public override string ToolTipText
        {
            get
            {
                return Strings["ttLogicTimerSwitchOffDelayGate"] as string;
            }
        }

        protected override string GetTargetTimerJson()
        {
            StringBuilder sb = new StringBuilder("");
            sb.AppendFormat("\"TargetID\":{0},", (ushort)TargetTimer);

            return sb.ToString();
        }

        /// <summary>
        /// Emits the "Time" entry with the value in tenths, matching what ParseJson divides by 10.
        /// </summary>
        protected override string GetTimerSettingJson()
        {
            StringBuilder sb = new StringBuilder("");
            sb.AppendFormat("{{\"Name\":\"Time\",\"Input\":{{\"Value\":{0}}}}}", (ushort)(Time * 10));

            return sb.ToString();
        }
    }
}
