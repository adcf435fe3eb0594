/*
 * Defines a configuration block for speed measurement. The block keeps each setting as a raw
 * integer or enum field marked for byte-stream inclusion, and exposes typed properties that turn
 * the raw values into booleans or scaled doubles for display and editing. The constructor fills in
 * defaults first, then runs an optional InitCustomCode method found by reflection. Small private
 * predicate methods return "True" or "False" from the current settings. The properties name these
 * predicates in their Active attributes, and CheckMarks passes the same methods to MagicMark.Peek.
 * ValueIds lists the numeric ids of the values this block type reports.
 */
using System;
using System.Reflection;
using System.ComponentModel;
using log4net;
using CommonDAVFramework.Helper;
using CommonDAVFramework.Attributes;

using DravaRia.AtgCommunication;

namespace PelraVia.GeneratedCode
{
    /// <summary>
    /// The raw fields below always hold the unscaled integer form; scaling and bool conversion
    /// happen only inside the property getters and setters, so code that reads the fields directly
    /// sees stored units, not displayed ones.
    /// </summary>
    [I18N("PelraVia")]
    [BlockType(43)]
    public class MeasureSpeed : AbstractBlock, ByteSerializer.ByteSerializable
    {
       /// <summary>
       /// initVars never assigns this field, so it starts at the byte default 0. Every predicate
       /// method below reads it through Channelactive.
       /// </summary>
       [ByteSerializer.IncludeInStreamAttribute]
        public byte  _ChannelActive;
       [ByteSerializer.IncludeInStreamAttribute]
        public InputModeSelect  _InputMode;
       [ByteSerializer.IncludeInStreamAttribute]
        public MeasureModeSelect  _MeasureMode;
       [ByteSerializer.IncludeInStreamAttribute]
        public InputEdgeSelect  _InputEdge;
       [ByteSerializer.IncludeInStreamAttribute]
        public UInt16  _NumberOfTeeth;
       [ByteSerializer.IncludeInStreamAttribute]
        public UInt16  _Averaging;
       [ByteSerializer.IncludeInStreamAttribute]
        public Int32  _MaximumSpeed;
       [ByteSerializer.IncludeInStreamAttribute]
        public Int16  _Symmetry;
       /// <summary>
       /// Holds thousandths of the volt value that Up_Tr_Thr_Limit shows; the declared -25..25
       /// range maps to -25000..25000, which fits within Int16's -32768..32767.
       /// </summary>
       [ByteSerializer.IncludeInStreamAttribute]
        public Int16  _Up_Tr_Thr_Limit;
       [ByteSerializer.IncludeInStreamAttribute]
        public Int16  _Lo_Tr_Thr_Limit;
       [ByteSerializer.IncludeInStreamAttribute]
        public Int16  _Gap_Thr_Limit;
       /// <summary>
       /// Holds tenths of the seconds shown by Accdampingtime, so the 0..5 s range maps to raw
       /// 0..50.
       /// </summary>
       [ByteSerializer.IncludeInStreamAttribute]
        public UInt16  _AccDampingTime;
       [ByteSerializer.IncludeInStreamAttribute]
        public UInt16  _StandStillTime;
       /// <summary>
       /// Holds ten-thousandths of the ratio shown by Transmissionratio; the 0.0001..10000 range
       /// maps to raw 1..100,000,000, which fits in UInt32.
       /// </summary>
       [ByteSerializer.IncludeInStreamAttribute]
        public UInt32  _TransmissionRatio;
       [ByteSerializer.IncludeInStreamAttribute]
        public byte  _OffsTracking;
       [ByteSerializer.IncludeInStreamAttribute]
        public WorkmodeSelect  _PrefRotDirection;
       [ByteSerializer.IncludeInStreamAttribute]
        public ResetRotationLevelSelect  _ResRotDirection;
       [ByteSerializer.IncludeInStreamAttribute]
        public byte  _PulseOutActiv;
       [ByteSerializer.IncludeInStreamAttribute]
        public ImpulseOutputSelect  _PulseOutFunction;
       [ByteSerializer.IncludeInStreamAttribute]
        public byte  _PeakValueActiv;
       [ByteSerializer.IncludeInStreamAttribute]
        public WorkmodeSelect  _PulseOutInvers;
       [ByteSerializer.IncludeInStreamAttribute]
        public byte  _GlitchSuppression;
       [ByteSerializer.IncludeInStreamAttribute]
        public BlockAddress _DataSource;
        
        /// <summary>
        /// Defaults are set before the custom hook runs, so InitCustomCode can override any of
        /// them; if the two steps were swapped, initVars would overwrite the custom values.
        /// </summary>
        public MeasureSpeed()
        { 
            initVars();

            //Call Customer Code init, if available
            MethodInfo init = this.GetType().GetMethod("InitCustomCode", Type.EmptyTypes);
            if (init != null)
            {
                // Any exception thrown inside the custom code reaches the caller wrapped in a
                // TargetInvocationException and aborts construction.
                init.Invoke(this, null);
            }
            
        }

        private void initVars() {
            
            _InputMode  = InputModeSelect.DYNAMIC;
            _MeasureMode  = MeasureModeSelect.N_PER_ROTATION;
            _InputEdge  = InputEdgeSelect.POSITIVE_EDGE;
            // The default of 60 lies inside the 1..1000 range that Numberofteeth declares.
            _NumberOfTeeth  =  60; // 0x3C
            _Averaging  =  1; // 0x1
            _MaximumSpeed  =  20000; // 0x4E20
            _Symmetry  =  50; // 0x32
            // Raw thousandths: at the 0.001 factor that the trigger properties use, -13000 reads
            // as -13 V and the lower limit's -15000 as -15 V, so the defaults keep the upper
            // threshold above the lower one.
            _Up_Tr_Thr_Limit  =  -13000; // 0xCD18
            _Lo_Tr_Thr_Limit  =  -15000; // 0xC568
            // At the same 0.001 factor, -1800 reads as -1.8 V.
            _Gap_Thr_Limit  =  -1800; // 0xF8D8
            // At the 0.1 factor that Accdampingtime uses, raw 1 shows as 0.1 s.
            _AccDampingTime  =  1; // 0x1
            _StandStillTime  =  10; // 0xA
            // At the 0.0001 factor, raw 10000 shows as a ratio of 1.0.
            _TransmissionRatio  =  10000; // 0x2710
            _OffsTracking  =  0; // 0x0
            _PrefRotDirection  = WorkmodeSelect.NORMAL;
            _ResRotDirection  = ResetRotationLevelSelect.LOW;
            _PulseOutActiv  =  1; // 0x1
            _PulseOutFunction  = ImpulseOutputSelect.N_PER_ROTATION;
            _PeakValueActiv  =  1; // 0x1
            _PulseOutInvers  = WorkmodeSelect.NORMAL;
            _GlitchSuppression  =  1; // 0x1
            // Gives Datasource a fresh instance so its getter does not return null right after
            // construction.
            _DataSource  =  new BlockAddress();
            
        }

        /// <summary>
        /// Each argument is a method group, so Peek receives the predicate method itself as a
        /// delegate and not a string it has already computed. Names repeat because several
        /// properties share one predicate.
        /// </summary>
        protected void CheckMarks()
        { //Check Dependencies for recalc Values
            // Update Dependency Field: ChannelActive
            MagicMark.Peek(ChannelActive);
            // Update Dependency Field: ChannelActive
            MagicMark.Peek(ChannelActive);
            // Update Dependency Field: CustomSettingsActive
            MagicMark.Peek(CustomSettingsActive);
            // Update Dependency Field: ChannelActive
            MagicMark.Peek(ChannelActive);
            // Update Dependency Field: CustomSettingsActive
            MagicMark.Peek(CustomSettingsActive);
            // Update Dependency Field: MaximumSpeedActive
            MagicMark.Peek(MaximumSpeedActive);
            // Update Dependency Field: SymmetryActive
            MagicMark.Peek(SymmetryActive);
            // Update Dependency Field: TriggerLimitActive
            MagicMark.Peek(TriggerLimitActive);
            // Update Dependency Field: TriggerLimitActive
            MagicMark.Peek(TriggerLimitActive);
            // Update Dependency Field: CustomSettingsActive
            MagicMark.Peek(CustomSettingsActive);
            // Update Dependency Field: CustomSettingsActive
            MagicMark.Peek(CustomSettingsActive);
            // Update Dependency Field: CustomSettingsActive
            MagicMark.Peek(CustomSettingsActive);
            // Update Dependency Field: CustomSettingsActive
            MagicMark.Peek(CustomSettingsActive);
            // Update Dependency Field: CustomSettingsActive
            MagicMark.Peek(CustomSettingsActive);
            // Update Dependency Field: CustomSettingsActive
            MagicMark.Peek(CustomSettingsActive);
            // Update Dependency Field: CustomSettingsActive
            MagicMark.Peek(CustomSettingsActive);
            // Update Dependency Field: CustomSettingsActive
            MagicMark.Peek(CustomSettingsActive);
            // Update Dependency Field: CustomSettingsActive
            MagicMark.Peek(CustomSettingsActive);
            // Update Dependency Field: CustomSettingsActive
            MagicMark.Peek(CustomSettingsActive);
            // Update Dependency Field: CustomSettingsActive
            MagicMark.Peek(CustomSettingsActive);
            // Update Dependency Field: ChannelActive
            MagicMark.Peek(ChannelActive);
        }

        /// <summary>
        /// Carries no Active attribute. Its value feeds all five predicate methods below, so
        /// toggling it changes every one of their results.
        /// </summary>
        [Order(10)]
        [Group("Measurement")]
        [DisplayName("lblChannelactive")]
        [Description("lblInputchannelactive0inactive1active")]
        public Boolean Channelactive
        {
            get
            {
                return StandartConversion.Convert<bool>(_ChannelActive);
            }
            set
            {
                _ChannelActive = StandartConversion.Convert<byte>(value);
            }
        }
        /// <summary>
        /// TriggerLimitActive tests (int)Inputmode == 0, so the enum's underlying numbering decides
        /// which input mode enables the two trigger limits.
        /// </summary>
        [Order(60)]
        [Group("Measurement")]
        [DisplayName("lblInputmode")]
        [Description("lbl0Staticinputslow1dynamicinputfast")]
        [RangeValidator(Min = "0", Max = "1")]
        [Active("!ChannelActive")]
        public InputModeSelect Inputmode
        {
            get
            {
                return (InputModeSelect)_InputMode;
            }
            set
            {
                _InputMode = value;
            }
        }
        /// <summary>
        /// MaximumSpeedActive compares this against N_PER_ROTATION_VARIABLE; the other modes make
        /// maximum speed depend on glitch suppression alone.
        /// </summary>
        [Order(20)]
        [Group("Measurement")]
        [DisplayName("lblMeasuremode")]
        [Description("lblMessmode01perrot1nperrot2nperrotvariable")]
        [RangeValidator(Min = "0", Max = "2")]
        [Active("!ChannelActive")]
        public MeasureModeSelect Measuremode
        {
            get
            {
                return (MeasureModeSelect)_MeasureMode;
            }
            set
            {
                _MeasureMode = value;
            }
        }
        [Order(100)]
        [Group("Measurement_O")]
        [DisplayName("lblInputedge")]
        [Description("lblInputsignaledge0posedge1negedge")]
        [RangeValidator(Min = "0", Max = "1")]
        [Active("!CustomSettingsActive")]
        public InputEdgeSelect Inputedge
        {
            get
            {
                return (InputEdgeSelect)_InputEdge;
            }
            set
            {
                _InputEdge = value;
            }
        }
        [Order(90)]
        [Group("Measurement")]
        [DisplayName("lblNumberofteeth")]
        [Description("lbl11000Numberofteeth")]
        [RangeValidator(Min = "1", Max = "1000")]
        [Active("!ChannelActive")]
        public UInt16 Numberofteeth
        {
            get
            {
                return (UInt16)_NumberOfTeeth;
            }
            set
            {
                _NumberOfTeeth = value;
            }
        }
        /// <summary>
        /// The backing field is UInt16 even though only on/off is exposed. The default raw value 1
        /// is what the getter converts.
        /// </summary>
        [Order(120)]
        [Group("Measurement_O")]
        [DisplayName("lblAveraging")]
        [Description("lblAveraging0off1on")]
        [Active("!CustomSettingsActive")]
        public Boolean Averaging
        {
            get
            {
                return StandartConversion.Convert<bool>(_Averaging);
            }
            set
            {
                _Averaging = StandartConversion.Convert<UInt16>(value);
            }
        }
        /// <summary>
        /// Stored unscaled, so the default 20000 is the value shown in the rpm unit. Its Active
        /// predicate is MaximumSpeedActive, not the channel flag alone.
        /// </summary>
        [Order(40)]
        [Group("Measurement")]
        [DisplayName("lblMaximumspeed")]
        [Description("lblMaximumspeedonlyformessmode2anddigitalglitchinputfilter")]
        [Unit("unit_rotations_per_minute","false")]
        [RangeValidator(Min = "0", Max = "999999.999")]
        [Active("!MaximumSpeedActive")]
        public Int32 Maximumspeed
        {
            get
            {
                return (Int32)_MaximumSpeed;
            }
            set
            {
                _MaximumSpeed = value;
            }
        }
        [Order(50)]
        [Group("Measurement")]
        [DisplayName("lblSymmetry")]
        [Description("lblSymmetry050prozentonlyfordigitalglitchinputfilter")]
        [Unit("unit_percent","false")]
        [RangeValidator(Min = "0", Max = "50")]
        [Active("!SymmetryActive")]
        public Int16 Symmetry
        {
            get
            {
                return (Int16)_Symmetry;
            }
            set
            {
                _Symmetry = value;
            }
        }
        /// <summary>
        /// The getter scales the raw thousandths by 0.001, and the setter converts back at the same
        /// factor. For example, entering -13.0 corresponds to the default raw value -13000.
        /// </summary>
        [Order(70)]
        [Group("Measurement")]
        [DisplayName("lblUppertriggerthresholdlimit")]
        [Description("lblUppertriggerthresholdlimitonlyforinputmode0")]
        [Unit("unit_volt","false")]
        [RangeValidator(Min = "-25", Max = "25")]
        [Active("!TriggerLimitActive")]
        public Double Up_Tr_Thr_Limit
        {
            get
            {
                return StandartConversion.Convert<double>(_Up_Tr_Thr_Limit, 0.001, 0, false);
            }
            set
            {
                _Up_Tr_Thr_Limit = StandartConversion.Convert<Int16>(value, 0.001, 0, true);
            }
        }
        /// <summary>
        /// Shares TriggerLimitActive with Up_Tr_Thr_Limit, so both limits are gated by the same
        /// condition.
        /// </summary>
        [Order(80)]
        [Group("Measurement")]
        [DisplayName("lblLowertriggerthresholdlimit")]
        [Description("lblLowertriggerthresholdlimitonlyforinputmode0")]
        [Unit("unit_volt","false")]
        [RangeValidator(Min = "-25", Max = "25")]
        [Active("!TriggerLimitActive")]
        public Double Lo_Tr_Thr_Limit
        {
            get
            {
                return StandartConversion.Convert<double>(_Lo_Tr_Thr_Limit, 0.001, 0, false);
            }
            set
            {
                _Lo_Tr_Thr_Limit = StandartConversion.Convert<Int16>(value, 0.001, 0, true);
            }
        }
        /// <summary>
        /// Uses the same 0.001 scaling as the trigger limits, but it belongs to the Measurement_O
        /// group and is gated by CustomSettingsActive.
        /// </summary>
        [Order(130)]
        [Group("Measurement_O")]
        [DisplayName("lblGapthresholdlimit")]
        [Description("lblGapthresholdlimitonlyforeddycurrentsensor")]
        [Unit("unit_volt","false")]
        [RangeValidator(Min = "-25", Max = "25")]
        [Active("!CustomSettingsActive")]
        public Double Gap_Thr_Limit
        {
            get
            {
                return StandartConversion.Convert<double>(_Gap_Thr_Limit, 0.001, 0, false);
            }
            set
            {
                _Gap_Thr_Limit = StandartConversion.Convert<Int16>(value, 0.001, 0, true);
            }
        }
        /// <summary>
        /// With the 0.1 factor, the setter turns 5 s into raw 50 and 0.1 s into raw 1.
        /// </summary>
        [Order(140)]
        [Group("Measurement_O")]
        [DisplayName("lblAccelerationdampingtime")]
        [Description("lblAccelerationdampingtime")]
        [Unit("unit_second","false")]
        [RangeValidator(Min = "0", Max = "5")]
        [Active("!CustomSettingsActive")]
        public Double Accdampingtime
        {
            get
            {
                return StandartConversion.Convert<double>(_AccDampingTime, 0.1, 0, false);
            }
            set
            {
                _AccDampingTime = StandartConversion.Convert<UInt16>(value, 0.1, 0, true);
            }
        }
        /// <summary>
        /// Stored unscaled in whole seconds. The upper limit 429 keeps 429 s expressed in 100 ns
        /// ticks (4,290,000,000) below the 32-bit maximum of 4,294,967,295.
        /// </summary>
        [Order(150)]
        [Group("Measurement_O")]
        [DisplayName("lblStandstilltime")]
        [Description("lblStandstilltimein1secondsteps1429s32bit100ns")]
        [Unit("unit_second","false")]
        [RangeValidator(Min = "1", Max = "429")]
        [Active("!CustomSettingsActive")]
        public UInt16 Standstilltime
        {
            get
            {
                return (UInt16)_StandStillTime;
            }
            set
            {
                _StandStillTime = value;
            }
        }
        /// <summary>
        /// The 0.0001 factor lets the UInt32 field carry four decimal places, so 2.5 is stored as
        /// 25000.
        /// </summary>
        [Order(160)]
        [Group("Measurement_O")]
        [DisplayName("lblTransmissionratio")]
        [Description("lbl1_Pro_10000Transmissionratio1100000000000110000000")]
        [RangeValidator(Min = "0.0001", Max = "10000")]
        [Active("!CustomSettingsActive")]
        public Double Transmissionratio
        {
            get
            {
                return StandartConversion.Convert<double>(_TransmissionRatio, 0.0001, 0, false);
            }
            set
            {
                _TransmissionRatio = StandartConversion.Convert<UInt32>(value, 0.0001, 0, true);
            }
        }
        [Order(170)]
        [Group("Measurement_O")]
        [DisplayName("lblOffsettracking")]
        [Description("lblOffsettracking0off1on")]
        [Active("!CustomSettingsActive")]
        public Boolean Offstracking
        {
            get
            {
                return StandartConversion.Convert<bool>(_OffsTracking);
            }
            set
            {
                _OffsTracking = StandartConversion.Convert<byte>(value);
            }
        }
        /// <summary>
        /// Uses the same WorkmodeSelect enum as Pulseoutinvers, and initVars sets both to NORMAL.
        /// </summary>
        [Order(180)]
        [Group("Measurement_O")]
        [DisplayName("lblPreferredrotationdirection")]
        [Description("lblPreferreddirectionofrotation0normal1inverse")]
        [RangeValidator(Min = "0", Max = "1")]
        [Active("!CustomSettingsActive")]
        public WorkmodeSelect Prefrotdirection
        {
            get
            {
                return (WorkmodeSelect)_PrefRotDirection;
            }
            set
            {
                _PrefRotDirection = value;
            }
        }
        [Order(190)]
        [Group("Measurement_O")]
        [DisplayName("lblResetrotationdirection")]
        [Description("lblRotationaldirectionlevelafterreset0low1high")]
        [RangeValidator(Min = "0", Max = "1")]
        [Active("!CustomSettingsActive")]
        public ResetRotationLevelSelect Resrotdirection
        {
            get
            {
                return (ResetRotationLevelSelect)_ResRotDirection;
            }
            set
            {
                _ResRotDirection = value;
            }
        }
        [Order(200)]
        [Group("Measurement_O")]
        [DisplayName("lblPulseoutactive")]
        [Description("lblImpulseoutput0inactive1active")]
        [Active("!CustomSettingsActive")]
        public Boolean Pulseoutactiv
        {
            get
            {
                return StandartConversion.Convert<bool>(_PulseOutActiv);
            }
            set
            {
                _PulseOutActiv = StandartConversion.Convert<byte>(value);
            }
        }
        /// <summary>
        /// Declared range 0..1 over ImpulseOutputSelect; the default from initVars is
        /// N_PER_ROTATION.
        /// </summary>
        [Order(210)]
        [Group("Measurement_O")]
        [DisplayName("lblPulseoutfunction")]
        [Description("lblImpulseoutputfunction0nxperrpm11xperrpm")]
        [RangeValidator(Min = "0", Max = "1")]
        [Active("!CustomSettingsActive")]
        public ImpulseOutputSelect Pulseoutfunction
        {
            get
            {
                return (ImpulseOutputSelect)_PulseOutFunction;
            }
            set
            {
                _PulseOutFunction = value;
            }
        }
        [Order(220)]
        [Group("Measurement_O")]
        [DisplayName("lblPeakvalueactive")]
        [Description("lblSpeedpeakvaluestorage0inactive1active")]
        [Active("!CustomSettingsActive")]
        public Boolean Peakvalueactiv
        {
            get
            {
                return StandartConversion.Convert<bool>(_PeakValueActiv);
            }
            set
            {
                _PeakValueActiv = StandartConversion.Convert<byte>(value);
            }
        }
        [Order(230)]
        [Group("Measurement_O")]
        [DisplayName("lblPulseoutinverse")]
        [Description("lblPulseoutput0normal1inverse")]
        [RangeValidator(Min = "0", Max = "1")]
        [Active("!CustomSettingsActive")]
        public WorkmodeSelect Pulseoutinvers
        {
            get
            {
                return (WorkmodeSelect)_PulseOutInvers;
            }
            set
            {
                _PulseOutInvers = value;
            }
        }
        /// <summary>
        /// Besides its own setting, this value feeds SymmetryActive and MaximumSpeedActive, so
        /// switching it also changes whether Symmetry and Maximumspeed are active.
        /// </summary>
        [Order(30)]
        [Group("Measurement")]
        [DisplayName("lblGlitchsuppression")]
        [Description("lblGlitchsuppression0off1on")]
        [Active("!ChannelActive")]
        public Boolean Glitchsuppression
        {
            get
            {
                return StandartConversion.Convert<bool>(_GlitchSuppression);
            }
            set
            {
                _GlitchSuppression = StandartConversion.Convert<byte>(value);
            }
        }
        /// <summary>
        /// Has only a DisplayName, with no Order, Group or Active metadata. The setter stores
        /// whatever it is given, null included.
        /// </summary>
        [DisplayName("lblDatasource")]
        public BlockAddress Datasource
        {
            get
            {
                return (BlockAddress)_DataSource;
            }
            set
            {
                _DataSource = value;
            }
        }
        
        /// <summary>
        /// Returns bool.ToString(), so the result is the text "True" only when the input mode's
        /// underlying value is 0 and the channel flag is set, and "False" otherwise.
        /// </summary>
        private string TriggerLimitActive()
        {
            return ((int)Inputmode == 0 && Channelactive).ToString();
        }

        /// <summary>
        /// Requires both glitch suppression and the channel flag; either one off yields "False".
        /// </summary>
        private string SymmetryActive()
        {
            return (Glitchsuppression && Channelactive).ToString();
        }

        /// <summary>
        /// With the channel off, the result is always "False". With the channel on, default
        /// N_PER_ROTATION mode and glitch suppression on, the result is "True"; with glitch
        /// suppression off, only N_PER_ROTATION_VARIABLE makes it "True".
        /// </summary>
        private string MaximumSpeedActive()
        {
            return ((Measuremode == MeasureModeSelect.N_PER_ROTATION_VARIABLE || Glitchsuppression) && Channelactive).ToString();
        }

        /// <summary>
        /// Wraps Channelactive as text so that it has the same string-returning form as the other
        /// predicates.
        /// </summary>
        private string ChannelActive()
        {
            return Channelactive.ToString();
        }

        /// <summary>
        /// Delegates entirely to ChannelActive, so every Measurement_O property follows the channel
        /// flag. Giving this method its own condition would change the gating of that whole group
        /// at once.
        /// </summary>
        private string CustomSettingsActive()
        {
            return ChannelActive();
        }

        /// <summary>
        /// Int16-backed ids run contiguously from 1 to 14, with STATUS set apart at 100. Each
        /// Description repeats its member name, so the name and the description give the same text.
        /// </summary>
        public enum ValueIds : Int16 {
            [Description("MEAS_SP_VALUE_ID_SPEED")] MEAS_SP_VALUE_ID_SPEED = 1,
            [Description("MEAS_SP_VALUE_ID_MAXSPEED")] MEAS_SP_VALUE_ID_MAXSPEED = 2,
            [Description("MEAS_SP_VALUE_ID_DIFFSPEED")] MEAS_SP_VALUE_ID_DIFFSPEED = 3,
            [Description("MEAS_SP_VALUE_ID_ACC")] MEAS_SP_VALUE_ID_ACC = 4,
            [Description("MEAS_SP_VALUE_ID_USENSMIN")] MEAS_SP_VALUE_ID_USENSMIN = 5,
            [Description("MEAS_SP_VALUE_ID_USENSMAX")] MEAS_SP_VALUE_ID_USENSMAX = 6,
            [Description("MEAS_SP_VALUE_ID_CURTRGLEVMIN")] MEAS_SP_VALUE_ID_CURTRGLEVMIN = 7,
            [Description("MEAS_SP_VALUE_ID_CURTRGLEVMAX")] MEAS_SP_VALUE_ID_CURTRGLEVMAX = 8,
            [Description("MEAS_SP_VALUE_ID_CURTEETH")] MEAS_SP_VALUE_ID_CURTEETH = 9,
            [Description("MEAS_SP_VALUE_ID_STANDSTILL")] MEAS_SP_VALUE_ID_STANDSTILL = 10,
            [Description("MEAS_SP_VALUE_ID_ROTDIR")] MEAS_SP_VALUE_ID_ROTDIR = 11,
            [Description("MEAS_SP_VALUE_ID_GAPWARNING")] MEAS_SP_VALUE_ID_GAPWARNING = 12,
            [Description("MEAS_SP_VALUE_ID_SENSERROR")] MEAS_SP_VALUE_ID_SENSERROR = 13,
            [Description("MEAS_SP_VALUE_ID_MINSPEED")] MEAS_SP_VALUE_ID_MINSPEED = 14,
            [Description("MEAS_SP_VALUE_ID_STATUS")] MEAS_SP_VALUE_ID_STATUS = 100,
         }
        
    }
}
