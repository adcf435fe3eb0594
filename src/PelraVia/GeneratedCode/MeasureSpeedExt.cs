/*
 * Holds the configuration of one speed-measurement channel as public raw fields marked for byte
 * serialization, plus editor-facing properties that present those fields in display types.
 * Construction fills the fields with defaults and then runs a public parameterless InitCustomCode
 * method if reflection finds one. Byte and ushort flags surface as bool, and scaled integers
 * surface as double through StandartConversion with a per-property factor. Each property's Active
 * attribute names one of the private string-returning methods at the end, which decide from the
 * channel flag, input mode, measure mode and glitch suppression whether that property applies.
 * CheckMarks refers to those same methods in property order.
 */
using System;
using DravaRia.AtgCommunication;
using ByteSerializer;
using System.ComponentModel;
using CommonDAVFramework.Attributes;
using log4net;
using System.Reflection;
using CommonDAVFramework.Helper;

namespace PelraVia.GeneratedCode
{
    /// <summary>
    /// The I18N scope and BlockType number are attached to the class only; neither is read anywhere
    /// in this class.
    /// </summary>
    [I18N("PelraVia")]
    [BlockType(1307)]
    public class MeasureSpeedExt : AbstractBlock, ByteSerializable
    {

        #region Serializable Properties
        /// <summary>
        /// Fields hold raw device-side values: flags as byte or ushort, voltages and times as
        /// scaled integers, and choices as enums. The properties below are the only place they are
        /// converted. _ChannelActive is not set in initVars, so it starts at the byte default of 0.
        /// </summary>
        [IncludeInStream()]
        public byte _ChannelActive;
        [IncludeInStream()]
        public InputModeSelect _InputMode;
        [IncludeInStream()]
        public MeasureModeSelect _MeasureMode;
        [IncludeInStream()]
        public InputEdgeSelect _InputEdge;
        [IncludeInStream()]
        public ushort _NumberOfTeeth;
        [IncludeInStream()]
        public ushort _Averaging;
        [IncludeInStream()]
        public int _MaximumSpeed;
        [IncludeInStream()]
        public short _Symmetry;
        [IncludeInStream()]
        public short _Up_Tr_Thr_Limit;
        [IncludeInStream()]
        public short _Lo_Tr_Thr_Limit;
        [IncludeInStream()]
        public short _Gap_Thr_Limit;
        [IncludeInStream()]
        public ushort _AccDampingTime;
        [IncludeInStream()]
        public ushort _StandStillTime;
        /// <summary>
        /// _TransmissionRatio is the single scaled ratio. The numerator and denominator fields
        /// further down are separate values that initVars leaves at their default of 0.
        /// </summary>
        [IncludeInStream()]
        public uint _TransmissionRatio;
        [IncludeInStream()]
        public byte _OffsTracking;
        [IncludeInStream()]
        public WorkmodeSelect _PrefRotDirection;
        [IncludeInStream()]
        public ResetRotationLevelSelect _ResRotDirection;
        [IncludeInStream()]
        public byte _PulseOutActiv;
        [IncludeInStream()]
        public ImpulseOutputSelect _PulseOutFunction;
        [IncludeInStream()]
        public byte _PeakValueActiv;
        [IncludeInStream()]
        public WorkmodeSelect _PulseOutInvers;
        [IncludeInStream()]
        public byte _GlitchSuppression;
        /// <summary>
        /// initVars assigns a freshly constructed BlockAddress here, so each new block starts with
        /// its own instance.
        /// </summary>
        [IncludeInStream()]
        public BlockAddress _DataSource;
        [IncludeInStream()]
        public uint _TransmissionRatioNumerator;
        [IncludeInStream()]
        public uint _TransmissionRatioDenominator;

        #endregion

        #region Constructor

        public MeasureSpeedExt()
        {

            // Defaults must be applied before the reflective call so that any InitCustomCode body
            // sees, and can overwrite, a fully initialized block.
            initVars();
            
            // GetType returns the runtime type, so a derived class can supply InitCustomCode. The
            // empty Type array limits the match to a public overload with no parameters.
            MethodInfo mi = this.GetType().GetMethod("InitCustomCode", new Type[] { });
            // When no such method exists, construction ends with the defaults. An exception thrown
            // inside the invoked method reaches the caller wrapped in TargetInvocationException.
            if (mi != null)
            {
                mi.Invoke(this, null);
            }


        }

        #endregion
        
        #region Init Variables
        /// <summary>
        /// Sets variables to default value
        /// </summary>
        private void initVars()
        {            
            // Defaults are raw stored values. The numbers for the three threshold limits, the
            // damping time and the transmission ratio are therefore in the integer units the
            // scaled properties convert from, not in volts or seconds.
            _InputMode = InputModeSelect.DYNAMIC;
            _MeasureMode = MeasureModeSelect.N_PER_ROTATION;
            _InputEdge = InputEdgeSelect.POSITIVE_EDGE;
            // 60 lies inside the 1 to 1000 range of the Numberofteeth validator. The
            // _StandStillTime default of 10 likewise lies inside 1 to 429.
            _NumberOfTeeth = 60;
            _Averaging = 1;
            _MaximumSpeed = 20000;
            _Symmetry = 50;
            // The upper default stays numerically above the lower one (-13000 > -15000). Both pass
            // through the same 0.001 factor in their properties, so this ordering carries over to
            // the displayed values.
            _Up_Tr_Thr_Limit = -13000;
            _Lo_Tr_Thr_Limit = -15000;
            _Gap_Thr_Limit = -1800;
            _AccDampingTime = 1;
            _StandStillTime = 10;
            _TransmissionRatio = 10000;
            _OffsTracking = 0;
            _PrefRotDirection = WorkmodeSelect.NORMAL;
            _ResRotDirection = ResetRotationLevelSelect.LOW;
            _PulseOutActiv = 1;
            _PulseOutFunction = ImpulseOutputSelect.N_PER_ROTATION;
            _PeakValueActiv = 1;
            _PulseOutInvers = WorkmodeSelect.NORMAL;
            _GlitchSuppression = 1;
            _DataSource = new BlockAddress();

        }

        #endregion

        #region MagicMark/Peek

        /// <summary>
        /// Makes one MagicMark.Peek call for each property that carries an Active attribute, in
        /// property declaration order, passing the method that the attribute's string names. That
        /// gives 23 calls for 23 such properties. Keeping this list in step with the attributes
        /// preserves that one-to-one order.
        /// </summary>
        protected void CheckMarks()
        {
            // These first two calls match Inputmode and Measuremode, which both depend on
            // ChannelActive.
            MagicMark.Peek(ChannelActive);
            MagicMark.Peek(ChannelActive);
            MagicMark.Peek(CustomSettingsActive);
            MagicMark.Peek(ChannelActive);
            MagicMark.Peek(CustomSettingsActive);
            // Maximumspeed, Symmetry and the two trigger limits each have their own condition. The
            // eleven CustomSettingsActive calls that follow cover Gap_Thr_Limit through
            // Pulseoutinvers.
            MagicMark.Peek(MaximumSpeedActive);
            MagicMark.Peek(SymmetryActive);
            MagicMark.Peek(TriggerLimitActive);
            MagicMark.Peek(TriggerLimitActive);
            MagicMark.Peek(CustomSettingsActive);
            MagicMark.Peek(CustomSettingsActive);
            MagicMark.Peek(CustomSettingsActive);
            MagicMark.Peek(CustomSettingsActive);
            MagicMark.Peek(CustomSettingsActive);
            MagicMark.Peek(CustomSettingsActive);
            MagicMark.Peek(CustomSettingsActive);
            MagicMark.Peek(CustomSettingsActive);
            MagicMark.Peek(CustomSettingsActive);
            MagicMark.Peek(CustomSettingsActive);
            MagicMark.Peek(CustomSettingsActive);
            // Matches Glitchsuppression. The two calls after it match the transmission ratio
            // numerator and denominator, which are declared last.
            MagicMark.Peek(ChannelActive);
            MagicMark.Peek(CustomSettingsActive);
            MagicMark.Peek(CustomSettingsActive);
        }

        #endregion

        #region Enums
        /// <summary>
        /// Possible values for OutputTag
        /// </summary>
        public enum ValueIds : short
        {
            /// <summary>
            /// Measured speed
            /// </summary>
            [Description("MEAS_SP_VALUE_ID_SPEED")]
            MEAS_SP_VALUE_ID_SPEED = 1,
            /// <summary>
            /// Peak speed since last Reset
            /// </summary>
            [Description("MEAS_SP_VALUE_ID_MAXSPEED")]
            MEAS_SP_VALUE_ID_MAXSPEED = 2,
            /// <summary>
            /// Speed difference Max speed - speed
            /// </summary>
            [Description("MEAS_SP_VALUE_ID_DIFFSPEED")]
            MEAS_SP_VALUE_ID_DIFFSPEED = 3,
            /// <summary>
            /// Rotational acceleration
            /// </summary>
            [Description("MEAS_SP_VALUE_ID_ACC")]
            MEAS_SP_VALUE_ID_ACC = 4,
            /// <summary>
            /// Minimal value of last period
            /// </summary>
            [Description("MEAS_SP_VALUE_ID_USENSMIN")]
            MEAS_SP_VALUE_ID_USENSMIN = 5,
            /// <summary>
            /// Maximal value of last period
            /// </summary>
            [Description("MEAS_SP_VALUE_ID_USENSMAX")]
            MEAS_SP_VALUE_ID_USENSMAX = 6,
            /// <summary>
            /// Lower trigger level in mV
            /// </summary>
            [Description("MEAS_SP_VALUE_ID_CURTRGLEVMIN")]
            MEAS_SP_VALUE_ID_CURTRGLEVMIN = 7,
            /// <summary>
            /// Upper trigger level in mV
            /// </summary>
            [Description("MEAS_SP_VALUE_ID_CURTRGLEVMAX")]
            MEAS_SP_VALUE_ID_CURTRGLEVMAX = 8,
            /// <summary>
            /// Actual number of teeth
            /// </summary>
            [Description("MEAS_SP_VALUE_ID_CURTEETH")]
            MEAS_SP_VALUE_ID_CURTEETH = 9,
            /// <summary>
            /// Standstill status 0:negativ 1:positive
            /// </summary>
            [Description("MEAS_SP_VALUE_ID_STANDSTILL")]
            MEAS_SP_VALUE_ID_STANDSTILL = 10,
            /// <summary>
            /// Direction of rotation 0:normal 1:reverse
            /// </summary>
            [Description("MEAS_SP_VALUE_ID_ROTDIR")]
            MEAS_SP_VALUE_ID_ROTDIR = 11,
            /// <summary>
            /// Gap status 0:negativ 1:positive
            /// </summary>
            [Description("MEAS_SP_VALUE_ID_GAPWARNING")]
            MEAS_SP_VALUE_ID_GAPWARNING = 12,
            /// <summary>
            /// Sensor Error status 0:negativ 1:positive
            /// </summary>
            [Description("MEAS_SP_VALUE_ID_SENSERROR")]
            MEAS_SP_VALUE_ID_SENSERROR = 13,
            /// <summary>
            /// Minimum speed in last rotation
            /// </summary>
            [Description("MEAS_SP_VALUE_ID_MINSPEED")]
            MEAS_SP_VALUE_ID_MINSPEED = 14,
            /// <summary>
            /// Time data in numberOfTeethNanoSeconds
            /// </summary>
            [Description("MEAS_SP_VALUE_ID_TIMEDATA")]
            MEAS_SP_VALUE_ID_TIMEDATA = 64,
            /// <summary>
            /// Measstatus -> see bits
            /// </summary>
            [Description("MEAS_SP_VALUE_ID_STATUS")]
            MEAS_SP_VALUE_ID_STATUS = 100,
        };
        #endregion

        #region Properties
        /// <summary>
        /// Order values run from 10 to 230 but do not follow declaration sequence: Inputmode is 60,
        /// Measuremode 20, Glitchsuppression 30. Unlike the other properties that carry an Order,
        /// Channelactive has no Active attribute.
        /// </summary>
        [Order(10)]
        [Group("Measurement")]
        [DisplayName("lblChannelactive")]
        [Description("lblInputchannelactive0inactive1active")]
        public bool Channelactive
        {
            // The stored byte is converted to bool on read and back to byte on write. How a raw
            // value other than 0 or 1 arriving from deserialization reads is left to
            // StandartConversion.
            get { return (bool)StandartConversion.Convert<bool>(_ChannelActive); }
            set { _ChannelActive = (byte)StandartConversion.Convert<byte>(value); }
        }

        /// <summary>
        /// The Active string names a method from the ActiveFunctions region, with a leading
        /// negation mark. The method itself returns "True" or "False".
        /// </summary>
        [Order(60)]
        [Group("Measurement")]
        [DisplayName("lblInputmode")]
        [Description("lbl0Staticinputslow1dynamicinputfast")]
        [RangeValidator(Min = "0", Max = "1")]
        [Active("!ChannelActive")]
        public InputModeSelect Inputmode
        {
            get { return _InputMode; }
            set { _InputMode = value; }
        }

        /// <summary>
        /// RangeValidator 0 to 2 covers three measure modes. MaximumSpeedActive compares against
        /// N_PER_ROTATION_VARIABLE, so the choice made here also decides whether Maximumspeed
        /// applies.
        /// </summary>
        [Order(20)]
        [Group("Measurement")]
        [DisplayName("lblMeasuremode")]
        [Description("lblMessmode01perrot1nperrot2nperrotvariable")]
        [RangeValidator(Min = "0", Max = "2")]
        [Active("!ChannelActive")]
        public MeasureModeSelect Measuremode
        {
            get { return _MeasureMode; }
            set { _MeasureMode = value; }
        }

        [Order(100)]
        [Group("Measurement_O")]
        [DisplayName("lblInputedge")]
        [Description("lblInputsignaledge0posedge1negedge")]
        [RangeValidator(Min = "0", Max = "1")]
        [Active("!CustomSettingsActive")]
        public InputEdgeSelect Inputedge
        {
            get { return _InputEdge; }
            set { _InputEdge = value; }
        }

        [Order(90)]
        [Group("Measurement")]
        [DisplayName("lblNumberofteeth")]
        [Description("lbl11000Numberofteeth")]
        [RangeValidator(Min = "1", Max = "1000")]
        [Active("!ChannelActive")]
        public ushort Numberofteeth
        {
            get { return _NumberOfTeeth; }
            set { _NumberOfTeeth = value; }
        }

        /// <summary>
        /// Averaging is stored as a ushort although it is shown as a bool, so the converter is
        /// asked for a ushort on write.
        /// </summary>
        [Order(120)]
        [Group("Measurement_O")]
        [DisplayName("lblAveraging")]
        [Description("lblAveraging0off1on")]
        [Active("!CustomSettingsActive")]
        public bool Averaging
        {
            get { return (bool)StandartConversion.Convert<bool>(_Averaging); }
            set { _Averaging = (ushort)StandartConversion.Convert<ushort>(value); }
        }

        /// <summary>
        /// The value passes through unscaled. The default of 20000 lies within the validator range.
        /// </summary>
        [Order(40)]
        [Group("Measurement")]
        [DisplayName("lblMaximumspeed")]
        [Description("lblMaximumspeedonlyformessmode2anddigitalglitchinputfilter")]
        [Unit("unit_rotations_per_minute", "false")]
        [RangeValidator(Min = "0", Max = "999999.999")]
        [Active("!MaximumSpeedActive")]
        public int Maximumspeed
        {
            get { return _MaximumSpeed; }
            set { _MaximumSpeed = value; }
        }

        [Order(50)]
        [Group("Measurement")]
        [DisplayName("lblSymmetry")]
        [Description("lblSymmetry050prozentonlyfordigitalglitchinputfilter")]
        [Unit("unit_percent", "false")]
        [RangeValidator(Min = "0", Max = "50")]
        [Active("!SymmetryActive")]
        public short Symmetry
        {
            get { return _Symmetry; }
            set { _Symmetry = value; }
        }

        /// <summary>
        /// Getter and setter pass the same 0.001 factor and zero offset and differ only in the
        /// final flag, so a written value reads back through matching scaling. The ±25 validator
        /// range is in the display unit, not in raw counts.
        /// </summary>
        [Order(70)]
        [Group("Measurement")]
        [DisplayName("lblUppertriggerthresholdlimit")]
        [Description("lblUppertriggerthresholdlimitonlyforinputmode0")]
        [Unit("unit_volt", "false")]
        [RangeValidator(Min = "-25", Max = "25")]        
        [Active("!TriggerLimitActive")]
        public double Up_Tr_Thr_Limit
        {
            get { return (double)StandartConversion.Convert<double>(_Up_Tr_Thr_Limit, 0.001, 0, false); }
            set { _Up_Tr_Thr_Limit = (short)StandartConversion.Convert<short>(value, 0.001, 0, true); }
        }

        /// <summary>
        /// Uses the same scaling as the upper limit. TriggerLimitActive governs both limits.
        /// </summary>
        [Order(80)]
        [Group("Measurement")]
        [DisplayName("lblLowertriggerthresholdlimit")]
        [Description("lblLowertriggerthresholdlimitonlyforinputmode0")]
        [Unit("unit_volt", "false")]
        [RangeValidator(Min = "-25", Max = "25")]        
        [Active("!TriggerLimitActive")]
        public double Lo_Tr_Thr_Limit
        {
            get { return (double)StandartConversion.Convert<double>(_Lo_Tr_Thr_Limit, 0.001, 0, false); }
            set { _Lo_Tr_Thr_Limit = (short)StandartConversion.Convert<short>(value, 0.001, 0, true); }
        }

        /// <summary>
        /// Uses the same 0.001 factor as the trigger limits, but falls under CustomSettingsActive
        /// instead of TriggerLimitActive.
        /// </summary>
        [Order(130)]
        [Group("Measurement_O")]
        [DisplayName("lblGapthresholdlimit")]
        [Description("lblGapthresholdlimitonlyforeddycurrentsensor")]
        [Unit("unit_volt", "false")]
        [RangeValidator(Min = "-25", Max = "25")]
        [Active("!CustomSettingsActive")]
        public double Gap_Thr_Limit
        {
            get { return (double)StandartConversion.Convert<double>(_Gap_Thr_Limit, 0.001, 0, false); }
            set { _Gap_Thr_Limit = (short)StandartConversion.Convert<short>(value, 0.001, 0, true); }
        }

        /// <summary>
        /// Uses a 0.1 factor over an unsigned ushort field, unlike the 0.001 factor and signed
        /// shorts used for the voltage limits.
        /// </summary>
        [Order(140)]
        [Group("Measurement_O")]
        [DisplayName("lblAccelerationdampingtime")]
        [Description("lblAccelerationdampingtime")]
        [Unit("unit_second", "false")]
        [RangeValidator(Min = "0", Max = "5")]
        [Active("!CustomSettingsActive")]
        public double Accdampingtime
        {
            get { return (double)StandartConversion.Convert<double>(_AccDampingTime, 0.1, 0, false); }
            set { _AccDampingTime = (ushort)StandartConversion.Convert<ushort>(value, 0.1, 0, true); }
        }

        /// <summary>
        /// The value passes through unscaled, so the 1 to 429 range is in whole seconds.
        /// </summary>
        [Order(150)]
        [Group("Measurement_O")]
        [DisplayName("lblStandstilltime")]
        [Description("lblStandstilltimein1secondsteps1429s32bit100ns")]
        [Unit("unit_second", "false")]
        [RangeValidator(Min = "1", Max = "429")]
        [Active("!CustomSettingsActive")]
        public ushort Standstilltime
        {
            get { return _StandStillTime; }
            set { _StandStillTime = value; }
        }

        /// <summary>
        /// The factor is 0.0001 over a uint. The validator's lower bound equals that factor, so
        /// zero is outside the valid input range.
        /// </summary>
        [Order(160)]
        [Group("Measurement_O")]
        [DisplayName("lblTransmissionratio")]
        [Description("lbl1_Pro_10000Transmissionratio1100000000000110000000")]
        [RangeValidator(Min = "0.0001", Max = "10000")]
        [Active("!CustomSettingsActive")]
        public double Transmissionratio
        {
            get { return (double)StandartConversion.Convert<double>(_TransmissionRatio, 0.0001, 0, false); }
            set { _TransmissionRatio = (uint)StandartConversion.Convert<uint>(value, 0.0001, 0, true); }
        }

        [Order(170)]
        [Group("Measurement_O")]
        [DisplayName("lblOffsettracking")]
        [Description("lblOffsettracking0off1on")]
        [Active("!CustomSettingsActive")]
        public bool Offstracking
        {
            get { return (bool)StandartConversion.Convert<bool>(_OffsTracking); }
            set { _OffsTracking = (byte)StandartConversion.Convert<byte>(value); }
        }

        [Order(180)]
        [Group("Measurement_O")]
        [DisplayName("lblPreferredrotationdirection")]
        [Description("lblPreferreddirectionofrotation0normal1inverse")]
        [RangeValidator(Min = "0", Max = "1")]
        [Active("!CustomSettingsActive")]
        public WorkmodeSelect Prefrotdirection
        {
            get { return _PrefRotDirection; }
            set { _PrefRotDirection = value; }
        }

        [Order(190)]
        [Group("Measurement_O")]
        [DisplayName("lblResetrotationdirection")]
        [Description("lblRotationaldirectionlevelafterreset0low1high")]
        [RangeValidator(Min = "0", Max = "1")]
        [Active("!CustomSettingsActive")]
        public ResetRotationLevelSelect Resrotdirection
        {
            get { return _ResRotDirection; }
            set { _ResRotDirection = value; }
        }

        [Order(200)]
        [Group("Measurement_O")]
        [DisplayName("lblPulseoutactive")]
        [Description("lblImpulseoutput0inactive1active")]
        [Active("!CustomSettingsActive")]
        public bool Pulseoutactiv
        {
            get { return (bool)StandartConversion.Convert<bool>(_PulseOutActiv); }
            set { _PulseOutActiv = (byte)StandartConversion.Convert<byte>(value); }
        }

        [Order(210)]
        [Group("Measurement_O")]
        [DisplayName("lblPulseoutfunction")]
        [Description("lblImpulseoutputfunction0nxperrpm11xperrpm")]
        [RangeValidator(Min = "0", Max = "1")]
        [Active("!CustomSettingsActive")]
        public ImpulseOutputSelect Pulseoutfunction
        {
            get { return _PulseOutFunction; }
            set { _PulseOutFunction = value; }
        }

        [Order(220)]
        [Group("Measurement_O")]
        [DisplayName("lblPeakvalueactive")]
        [Description("lblSpeedpeakvaluestorage0inactive1active")]
        [Active("!CustomSettingsActive")]
        public bool Peakvalueactiv
        {
            get { return (bool)StandartConversion.Convert<bool>(_PeakValueActiv); }
            set { _PeakValueActiv = (byte)StandartConversion.Convert<byte>(value); }
        }

        [Order(230)]
        [Group("Measurement_O")]
        [DisplayName("lblPulseoutinverse")]
        [Description("lblPulseoutput0normal1inverse")]
        [RangeValidator(Min = "0", Max = "1")]
        [Active("!CustomSettingsActive")]
        public WorkmodeSelect Pulseoutinvers
        {
            get { return _PulseOutInvers; }
            set { _PulseOutInvers = value; }
        }

        /// <summary>
        /// Glitchsuppression feeds both SymmetryActive and MaximumSpeedActive, so toggling it
        /// changes whether Symmetry and Maximumspeed apply.
        /// </summary>
        [Order(30)]
        [Group("Measurement")]
        [DisplayName("lblGlitchsuppression")]
        [Description("lblGlitchsuppression0off1on")]
        [Active("!ChannelActive")]
        public bool Glitchsuppression
        {
            get { return (bool)StandartConversion.Convert<bool>(_GlitchSuppression); }
            set { _GlitchSuppression = (byte)StandartConversion.Convert<byte>(value); }
        }

        /// <summary>
        /// Datasource carries only a DisplayName, with no Order, Group or Active attribute.
        /// </summary>
        [DisplayName("lblDatasource")]
        public BlockAddress Datasource
        {
            get { return _DataSource; }
            set { _DataSource = value; }
        }

        /// <summary>
        /// Numerator and denominator are plain uint pass-throughs with no scaling or range check.
        /// They are independent of the scaled Transmissionratio property.
        /// </summary>
        [Description("lblNewtransmissionratiozaehler")]
        [Active("!CustomSettingsActive")]
        public uint Transmissionrationumerator
        {
            get { return _TransmissionRatioNumerator; }
            set { _TransmissionRatioNumerator = value; }
        }

        [Description("lblNewtransmissionrationenner")]
        [Active("!CustomSettingsActive")]
        public uint Transmissionratiodenominator
        {
            get { return _TransmissionRatioDenominator; }
            set { _TransmissionRatioDenominator = value; }
        }

        #endregion

        #region ActiveFunctions
        /// <summary>
        /// Both checks must hold. The enum is cast to byte, so its numeric value, not its name,
        /// decides the first check.
        /// </summary>
        private string TriggerLimitActive()
        {
            return ((byte)Inputmode == 0 && Channelactive).ToString();
        }

        private string SymmetryActive()
        {
            // Example: glitch suppression on and channel on gives "True"; either one off gives
            // "False".
            return (Glitchsuppression && Channelactive).ToString();
        }

        private string MaximumSpeedActive()
        {
            // Example: mode N_PER_ROTATION with glitch suppression on and channel on gives "True".
            // Switching glitch suppression off then gives "False" unless the mode is
            // N_PER_ROTATION_VARIABLE. Channel off gives "False" in every case.
            return (((Measuremode == MeasureModeSelect.N_PER_ROTATION_VARIABLE) || Glitchsuppression) && Channelactive).ToString();
        }

        private string ChannelActive()
        {
            // bool.ToString yields "True" or "False", the same form that the other condition
            // methods return.
            return Channelactive.ToString();
        }
        private string CustomSettingsActive()
        {
            // Delegates to ChannelActive, so properties marked CustomSettingsActive follow the
            // channel flag exactly. The separate name lets the attributes and CheckMarks refer to
            // that group on its own.
            return ChannelActive();
        }
        #endregion
    }
}
