/*
 * Declares the enumerations that give names to the integer codes for event levels, filter kinds,
 * function commands, current settings, input and output modes, measurement types, security
 * policies, rack types and sensor filter modes. Each enum sets its numbers explicitly and its
 * storage width through its underlying type. An item's identity therefore rests on its number
 * rather than its position, and values cast to and from that integer type stay stable when items
 * are reordered. The enums pair their items with label strings through EnumItemDisplayName
 * attributes, which all pass 0 as the third argument. No type here holds state or methods.
 */
namespace PelraVia.GeneratedCode
{
    using System;
    using CommonDAVFramework.Attributes;

    /// <summary>
    /// The label pairs sit on the enum type rather than on each member, so the attribute's usage
    /// has to allow multiple instances for this to compile. The numbers rise from 0 to 4 in
    /// DEBUG-to-FATAL order, so a comparison such as level &gt;= EventLevel.WARN selects WARN,
    /// ERROR and FATAL. A short that is never assigned reads as DEBUG.
    /// </summary>
    [EnumItemDisplayName(EventLevel.DEBUG, "lblDebug", 0)]
    [EnumItemDisplayName(EventLevel.INFO, "lblInfo", 0)]
    [EnumItemDisplayName(EventLevel.WARN, "lblWarn", 0)]
    [EnumItemDisplayName(EventLevel.ERROR, "lblError", 0)]
    [EnumItemDisplayName(EventLevel.FATAL, "lblFatal", 0)]
    public enum EventLevel : short
    {
        DEBUG = 0,
        INFO = 1,
        WARN = 2,
        ERROR = 3,
        FATAL = 4,
    }

    /// <summary>
    /// The values come in two groups of three with the same high/low/band order inside each group.
    /// As a result, value = 3 × group + kind, where group is 0 for BUTT and 1 for CHEB1 and kind is
    /// 0, 1 or 2. For example, CHEB1_BANDPASS = 3 × 1 + 2 = 5.
    /// </summary>
    [EnumItemDisplayName(FilterType.BUTT_HIGHPASS, "lblButterworthhighpass", 0)]
    [EnumItemDisplayName(FilterType.BUTT_LOWPASS, "lblButterworthlowpass", 0)]
    [EnumItemDisplayName(FilterType.BUTT_BANDPASS, "lblButterworthbandpass", 0)]
    [EnumItemDisplayName(FilterType.CHEB1_HIGHPASS, "lblChebychevhighpass", 0)]
    [EnumItemDisplayName(FilterType.CHEB1_LOWPASS, "lblChebychevlowpass", 0)]
    [EnumItemDisplayName(FilterType.CHEB1_BANDPASS, "lblChebychevbandpass", 0)]
    public enum FilterType : int
    {
        BUTT_HIGHPASS = 0,
        BUTT_LOWPASS = 1,
        BUTT_BANDPASS = 2,
        CHEB1_HIGHPASS = 3,
        CHEB1_LOWPASS = 4,
        CHEB1_BANDPASS = 5,
    }

    // The ushort numbers are sparse and related items are not contiguous. RESET_LATCH_OUT1, OUT2
    // and OUT4 are 3, 4 and 14, while OUT3 is 19 and OUT6 is 20. One latch id therefore cannot be
    // computed from another by arithmetic. A new item needs a fresh number within 0 to 65535, and
    // existing numbers have to stay as they are. The two DEPRECATED items are paired with literal
    // text rather than lbl keys.
    [EnumItemDisplayName(FunctionId.OFF, "lblOff", 0)]
    [EnumItemDisplayName(FunctionId.GWM, "lblLimitlevelmultiplier", 0)]
    [EnumItemDisplayName(FunctionId.RESET_LATCH_OUT1, "lblResetlatchout1", 0)]
    [EnumItemDisplayName(FunctionId.RESET_LATCH_OUT2, "lblResetlatchout2", 0)]
    [EnumItemDisplayName(FunctionId.RESET_ROTATION_DIRECTION, "lblResetrotationdirection", 0)]
    [EnumItemDisplayName(FunctionId.RESET_MAX_MEASUREMENT1, "lblResetminmaxvaluesmeasurement1", 0)]
    [EnumItemDisplayName(FunctionId.RESET_MAX_MEASUREMENT2, "lblResetminmaxvaluesmeasurement2", 0)]
    [EnumItemDisplayName(FunctionId.AUTHEND, "lblAuthend", 0)]
    [EnumItemDisplayName(FunctionId.SC_A, "lblScalert", 0)]
    [EnumItemDisplayName(FunctionId.SC_D, "lblScdanger", 0)]
    [EnumItemDisplayName(FunctionId.RESET_SERVICE, "lblResetservicedata", 0)]
    [EnumItemDisplayName(FunctionId.TESTVALUE1_ACTIVE, "lblActivatetestvalue1", 0)]
    [EnumItemDisplayName(FunctionId.TESTVALUE2_ACTIVE, "lblActivatetestvalue2", 0)]
    [EnumItemDisplayName(FunctionId.RESET_LATCH_OUT4, "lblResetlatchout4", 0)]
    [EnumItemDisplayName(FunctionId.RESET_LATCH_OUT5, "lblResetlatchout5", 0)]
    [EnumItemDisplayName(FunctionId.DEPRECATED_RESET_LATCH_ALL, "!DEPRECATED! Reset Latch All (Not possible currently!!)", 0)]
    [EnumItemDisplayName(FunctionId.BYPASS, "lblBypass", 0)]
    [EnumItemDisplayName(FunctionId.KEY, "lblKey", 0)]
    [EnumItemDisplayName(FunctionId.RESET_LATCH_OUT3, "lblResetlatchout3", 0)]
    [EnumItemDisplayName(FunctionId.RESET_LATCH_OUT6, "lblResetlatchout6", 0)]
    [EnumItemDisplayName(FunctionId.DEPRECATED_RESET_FACTORY_DEFAULT, "!DEPRECATED! Reset module to factory default", 0)]
    [EnumItemDisplayName(FunctionId.TESTVALUE1_DEACTIVE, "lblDeactivatetestvalue1", 0)]
    [EnumItemDisplayName(FunctionId.TESTVALUE2_DEACTIVE, "lblDeactivatetestvalue2", 0)]
    [EnumItemDisplayName(FunctionId.GET_SNAPSHOT, "lblGetsnapshot", 0)]
    [EnumItemDisplayName(FunctionId.RESET_LATCH_OUT7, "lblResetlatchout7", 0)]
    [EnumItemDisplayName(FunctionId.RESET_LATCH_OUT8, "lblResetlatchout8", 0)]
    [EnumItemDisplayName(FunctionId.RESET_LATCH_OUT9, "lblResetlatchout9", 0)]
    [EnumItemDisplayName(FunctionId.RESET_LATCH_OUT10, "lblResetlatchout10", 0)]
    [EnumItemDisplayName(FunctionId.RESET_LATCH_OUT11, "lblResetlatchout11", 0)]
    [EnumItemDisplayName(FunctionId.RESET_LATCH_OUT12, "lblResetlatchout12", 0)]
    [EnumItemDisplayName(FunctionId.RESET_LATCH_OUT13, "lblResetlatchout13", 0)]
    [EnumItemDisplayName(FunctionId.RESET_LATCH_OUT14, "lblResetlatchout14", 0)]
    [EnumItemDisplayName(FunctionId.RESET_LATCH_OUT15, "lblResetlatchout15", 0)]
    [EnumItemDisplayName(FunctionId.RESET_LATCH_OUT16, "lblResetlatchout16", 0)]
    [EnumItemDisplayName(FunctionId.RESET_LATCH_OUT17, "lblResetlatchout17", 0)]
    [EnumItemDisplayName(FunctionId.RESET_LATCH_OUT18, "lblResetlatchout18", 0)]
    [EnumItemDisplayName(FunctionId.RESET_LATCH_OUT19, "lblResetlatchout19", 0)]
    [EnumItemDisplayName(FunctionId.RESET_LATCH_OUT20, "lblResetlatchout20", 0)]
    [EnumItemDisplayName(FunctionId.RESET_LATCH_OUT21, "lblResetlatchout21", 0)]
    [EnumItemDisplayName(FunctionId.RESET_LATCH_OUT22, "lblResetlatchout22", 0)]
    [EnumItemDisplayName(FunctionId.DI_AS_TRIGGER, "lblDigitalinaseventtrigger", 0)]
    [EnumItemDisplayName(FunctionId.BYPASS_CH1, "lblSinglechannelbypassch1", 0)]
    [EnumItemDisplayName(FunctionId.BYPASS_CH2, "lblSinglechannelbypassch2", 0)]
    [EnumItemDisplayName(FunctionId.OPERATING_MODE, "lblOperatingmode", 0)]
    [EnumItemDisplayName(FunctionId.BYPASS_CH3, "lblSinglechannelbypassch3", 0)]
    [EnumItemDisplayName(FunctionId.BYPASS_CH4, "lblSinglechannelbypassch4", 0)]
    [EnumItemDisplayName(FunctionId.REBOOT_DEVICE, "lblRebootdevice", 0)]
    [EnumItemDisplayName(FunctionId.RESET_LATCH_COK1, "lblResetlatchchannelok1", 0)]
    [EnumItemDisplayName(FunctionId.RESET_LATCH_COK2, "lblResetlatchchannelok2", 0)]
    [EnumItemDisplayName(FunctionId.SET_TIME, "lblSettime", 0)]
    [EnumItemDisplayName(FunctionId.SET_PASSWORD, "lblSetpassword", 0)]
    [EnumItemDisplayName(FunctionId.TRIGGER_GROUP, "lblTriggersnapshotgroup", 0)]
    [EnumItemDisplayName(FunctionId.SET_LICENSE, "lblSetlicense", 0)]
    [EnumItemDisplayName(FunctionId.RESET_FACTORY_DEFAULT, "lblResetmoduletofactorydefault", 0)]
    [EnumItemDisplayName(FunctionId.RESET_MIN_MAX_AMBIENT_TEMPERATURE, "lblResetmin_Pro_Maxambienttemperature", 0)]
    [EnumItemDisplayName(FunctionId.RESET_COLD_START_COUNTER, "lblResetcoldstartcounter", 0)]
    [EnumItemDisplayName(FunctionId.RESET_WARM_START_COUNTER, "lblResetwarmstartcounter", 0)]
    [EnumItemDisplayName(FunctionId.ENABLE_TELNET_SERVICE, "lblEnabletelnetservice", 0)]
    [EnumItemDisplayName(FunctionId.GET_DATA_CAPTURE_CH1, "lblGetdatacapturechannel1", 0)]
    [EnumItemDisplayName(FunctionId.GET_DATA_CAPTURE_CH2, "lblGetdatacapturechannel2", 0)]
    [EnumItemDisplayName(FunctionId.GET_DATA_CAPTURE_CH1_ACK, "lblGetdatacapturechannel1acknowledge", 0)]
    [EnumItemDisplayName(FunctionId.GET_DATA_CAPTURE_CH2_ACK, "lblGetdatacapturechannel2acknowledge", 0)]
    [EnumItemDisplayName(FunctionId.RESET_DATA_CAPTURE_CH1, "lblResetdatacapturechannel1", 0)]
    [EnumItemDisplayName(FunctionId.RESET_DATA_CAPTURE_CH2, "lblResetdatacapturechannel2", 0)]
    [EnumItemDisplayName(FunctionId.TRIGGER_DATA_CAPTURE_CH1, "lblTriggerdatacapturechannel1", 0)]
    [EnumItemDisplayName(FunctionId.TRIGGER_DATA_CAPTURE_CH2, "lblTriggerdatacapturechannel2", 0)]
    [EnumItemDisplayName(FunctionId.TEST_SNTP_CONNECTION, "lblTestsntpconnection", 0)]
    [EnumItemDisplayName(FunctionId.FORCE_SNTP_UPDATE, "lblForcesntpupdate", 0)]
    [EnumItemDisplayName(FunctionId.SETUP_ADHOC_SNAPSHOT_GROUP, "lblSetupadhocsnapshotgroup", 0)]
    [EnumItemDisplayName(FunctionId.CANCEL_GROUP, "lblCancelsnapshotgroup", 0)]
    [EnumItemDisplayName(FunctionId.LOG_SHOW, "lblShowlog", 0)]
    public enum FunctionId : ushort
    {
        // OFF is 0, so a FunctionId that is never assigned reads as OFF. Number 1 and numbers 47
        // to 49 have no item: casting them gives an unnamed value, and Enum.IsDefined returns
        // false for them.
        OFF = 0,
        GWM = 2,
        RESET_LATCH_OUT1 = 3,
        RESET_LATCH_OUT2 = 4,
        RESET_ROTATION_DIRECTION = 5,
        RESET_MAX_MEASUREMENT1 = 6,
        RESET_MAX_MEASUREMENT2 = 7,
        AUTHEND = 8,
        SC_A = 9,
        SC_D = 10,
        RESET_SERVICE = 11,
        TESTVALUE1_ACTIVE = 12,
        TESTVALUE2_ACTIVE = 13,
        RESET_LATCH_OUT4 = 14,
        RESET_LATCH_OUT5 = 15,
        DEPRECATED_RESET_LATCH_ALL = 16,
        BYPASS = 17,
        KEY = 18,
        RESET_LATCH_OUT3 = 19,
        RESET_LATCH_OUT6 = 20,
        DEPRECATED_RESET_FACTORY_DEFAULT = 21,
        TESTVALUE1_DEACTIVE = 22,
        TESTVALUE2_DEACTIVE = 23,
        GET_SNAPSHOT = 24,
        RESET_LATCH_OUT7 = 25,
        RESET_LATCH_OUT8 = 26,
        RESET_LATCH_OUT9 = 27,
        RESET_LATCH_OUT10 = 28,
        RESET_LATCH_OUT11 = 29,
        RESET_LATCH_OUT12 = 30,
        RESET_LATCH_OUT13 = 31,
        RESET_LATCH_OUT14 = 32,
        RESET_LATCH_OUT15 = 33,
        RESET_LATCH_OUT16 = 34,
        RESET_LATCH_OUT17 = 35,
        RESET_LATCH_OUT18 = 36,
        RESET_LATCH_OUT19 = 37,
        RESET_LATCH_OUT20 = 38,
        RESET_LATCH_OUT21 = 39,
        RESET_LATCH_OUT22 = 40,
        DI_AS_TRIGGER = 41,
        BYPASS_CH1 = 42,
        BYPASS_CH2 = 43,
        OPERATING_MODE = 44,
        BYPASS_CH3 = 45,
        BYPASS_CH4 = 46,
        REBOOT_DEVICE = 50,
        RESET_LATCH_COK1 = 51,
        RESET_LATCH_COK2 = 52,
        SET_TIME = 102,
        SET_PASSWORD = 103,
        TRIGGER_GROUP = 104,
        SET_LICENSE = 105,
        RESET_FACTORY_DEFAULT = 130,
        RESET_MIN_MAX_AMBIENT_TEMPERATURE = 131,
        RESET_COLD_START_COUNTER = 132,
        RESET_WARM_START_COUNTER = 133,
        ENABLE_TELNET_SERVICE = 201,
        GET_DATA_CAPTURE_CH1 = 256,
        GET_DATA_CAPTURE_CH2 = 257,
        GET_DATA_CAPTURE_CH1_ACK = 258,
        GET_DATA_CAPTURE_CH2_ACK = 259,
        RESET_DATA_CAPTURE_CH1 = 260,
        RESET_DATA_CAPTURE_CH2 = 261,
        TRIGGER_DATA_CAPTURE_CH1 = 262,
        TRIGGER_DATA_CAPTURE_CH2 = 263,
        TEST_SNTP_CONNECTION = 301,
        FORCE_SNTP_UPDATE = 302,
        SETUP_ADHOC_SNAPSHOT_GROUP = 1704,
        CANCEL_GROUP = 1705,
        LOG_SHOW = 32986,
    }

    /// <summary>
    /// Each value equals the number in its name, so UA_750 is 750 and (int)setting yields that
    /// figure directly. Only those eight integers map back to a named item. A cast from 200, for
    /// example, succeeds but gives an undefined value.
    /// </summary>
    [EnumItemDisplayName(IdacCurrentSetting.UA_0, "lbl0Mikroa", 0)]
    [EnumItemDisplayName(IdacCurrentSetting.UA_50, "lbl50Mikroa", 0)]
    [EnumItemDisplayName(IdacCurrentSetting.UA_100, "lbl100Mikroa", 0)]
    [EnumItemDisplayName(IdacCurrentSetting.UA_250, "lbl250Mikroa", 0)]
    [EnumItemDisplayName(IdacCurrentSetting.UA_500, "lbl500Mikroa", 0)]
    [EnumItemDisplayName(IdacCurrentSetting.UA_750, "lbl750Mikroa", 0)]
    [EnumItemDisplayName(IdacCurrentSetting.UA_1000, "lbl1000Mikroa", 0)]
    [EnumItemDisplayName(IdacCurrentSetting.UA_1500, "lbl1500Mikroa", 0)]
    public enum IdacCurrentSetting : int
    {
        UA_0 = 0,
        UA_50 = 50,
        UA_100 = 100,
        UA_250 = 250,
        UA_500 = 500,
        UA_750 = 750,
        UA_1000 = 1000,
        UA_1500 = 1500,
    }

    /// <summary>
    /// Each WITHOUTSYNC item is its counterpart plus 16: N_PER_ROTATION 0 becomes 16 and
    /// ONCE_PER_ROTATION 1 becomes 17. Bit 0 separates ONCE from N, and bit 4 separates the
    /// WITHOUTSYNC pair. The enum is not marked Flags, so ToString prints combined values such as
    /// 16 | 1 only because 17 is named.
    /// </summary>
    [EnumItemDisplayName(ImpulseOutputSelect.N_PER_ROTATION, "lblNtimesperrotation", 0)]
    [EnumItemDisplayName(ImpulseOutputSelect.ONCE_PER_ROTATION, "lblOnceperrotation", 0)]
    [EnumItemDisplayName(ImpulseOutputSelect.N_PER_ROTATION_WITHOUTSYNC, "lblNtimesperrotationwithoutsync", 0)]
    [EnumItemDisplayName(ImpulseOutputSelect.ONCE_PER_ROTATION_WITHOUTSYNC, "lblOnceperrotationwithoutsync", 0)]
    public enum ImpulseOutputSelect : byte
    {
        /// <summary>
        /// This enum gives N_PER_ROTATION 0 and ONCE_PER_ROTATION 1, the reverse of
        /// MeasureModeSelect. A direct cast between the two enums therefore swaps once with N.
        /// </summary>
        N_PER_ROTATION = 0,
        ONCE_PER_ROTATION = 1,
        N_PER_ROTATION_WITHOUTSYNC = 16,
        ONCE_PER_ROTATION_WITHOUTSYNC = 17,
    }

    /// <summary>
    /// POSITIVE_EDGE is 0, so a byte that is never set selects it.
    /// </summary>
    [EnumItemDisplayName(InputEdgeSelect.POSITIVE_EDGE, "lblPositiveedge", 0)]
    [EnumItemDisplayName(InputEdgeSelect.NEGATIVE_EDGE, "lblNegativeedge", 0)]
    public enum InputEdgeSelect : byte
    {
        POSITIVE_EDGE = 0,
        NEGATIVE_EDGE = 1,
    }

    /// <summary>
    /// STATIC is 0 and is the default reading of a field that is never assigned.
    /// </summary>
    [EnumItemDisplayName(InputModeSelect.STATIC, "lblStaticslow", 0)]
    [EnumItemDisplayName(InputModeSelect.DYNAMIC, "lblDynamicfast", 0)]
    public enum InputModeSelect : byte
    {
        STATIC = 0,
        DYNAMIC = 1,
    }

    /// <summary>
    /// AVERAGE is 16, and DIFF_CHn is 16 + n for channels 1 to 8, so DIFF_CH5 = 16 + 5 = 21.
    /// DIFF_WORST is 31. Values 1 to 15 and 25 to 30 have no item.
    /// </summary>
    [EnumItemDisplayName(MeanDiffMode.OFF, "#DELETE_ME#", 0)]
    [EnumItemDisplayName(MeanDiffMode.AVERAGE, "#DELETE_ME#", 0)]
    [EnumItemDisplayName(MeanDiffMode.DIFF_CH1, "#DELETE_ME#", 0)]
    [EnumItemDisplayName(MeanDiffMode.DIFF_CH2, "#DELETE_ME#", 0)]
    [EnumItemDisplayName(MeanDiffMode.DIFF_CH3, "#DELETE_ME#", 0)]
    [EnumItemDisplayName(MeanDiffMode.DIFF_CH4, "#DELETE_ME#", 0)]
    [EnumItemDisplayName(MeanDiffMode.DIFF_CH5, "#DELETE_ME#", 0)]
    [EnumItemDisplayName(MeanDiffMode.DIFF_CH6, "#DELETE_ME#", 0)]
    [EnumItemDisplayName(MeanDiffMode.DIFF_CH7, "#DELETE_ME#", 0)]
    [EnumItemDisplayName(MeanDiffMode.DIFF_CH8, "#DELETE_ME#", 0)]
    [EnumItemDisplayName(MeanDiffMode.DIFF_WORST, "#DELETE_ME#", 0)]
    public enum MeanDiffMode : short
    {
        /// <summary>
        /// OFF is 0 and is the short's default.
        /// </summary>
        OFF = 0,
        AVERAGE = 16,
        DIFF_CH1 = 17,
        DIFF_CH2 = 18,
        DIFF_CH3 = 19,
        DIFF_CH4 = 20,
        DIFF_CH5 = 21,
        DIFF_CH6 = 22,
        DIFF_CH7 = 23,
        DIFF_CH8 = 24,
        DIFF_WORST = 31,
    }

    /// <summary>
    /// The eleven values run contiguously from 0 to 10. For an int cast to MeasType, a range check
    /// of 0 &lt;= v &lt;= 10 matches Enum.IsDefined.
    /// </summary>
    [EnumItemDisplayName(MeasType.RTD_2WIRE, "lblResistancetemperaturedetector2wire", 0)]
    [EnumItemDisplayName(MeasType.RTD_3WIRE, "lblResistancetemperaturedetector3wire", 0)]
    [EnumItemDisplayName(MeasType.RTD_4WIRE, "lblResistancetemperaturedetector4wire", 0)]
    [EnumItemDisplayName(MeasType.TC_RTD_2WIRE, "lblThermocoupleresistancetemperaturedetector2wire", 0)]
    [EnumItemDisplayName(MeasType.TC_TC, "lblThermocouplethermocouple", 0)]
    [EnumItemDisplayName(MeasType.TC_A, "lblThermocouplea", 0)]
    [EnumItemDisplayName(MeasType.TC_B, "lblThermocoupleb", 0)]
    [EnumItemDisplayName(MeasType.VOLT_0_1, "lblVoltage01", 0)]
    [EnumItemDisplayName(MeasType.VOLT_0_10, "lblVoltage010", 0)]
    [EnumItemDisplayName(MeasType.AMPERE_0_20, "lblCurrent020ma", 0)]
    [EnumItemDisplayName(MeasType.AMPERE_4_20, "lblCurrent420ma", 0)]
    public enum MeasType : int
    {
        RTD_2WIRE = 0,
        RTD_3WIRE = 1,
        RTD_4WIRE = 2,
        TC_RTD_2WIRE = 3,
        TC_TC = 4,
        TC_A = 5,
        TC_B = 6,
        VOLT_0_1 = 7,
        VOLT_0_10 = 8,
        AMPERE_0_20 = 9,
        AMPERE_4_20 = 10,
    }

    /// <summary>
    /// Here ONCE_PER_ROTATION is 0 and N_PER_ROTATION is 1, the reverse of ImpulseOutputSelect,
    /// although both use the same label keys. Values have to be converted by name rather than by
    /// cast.
    /// </summary>
    [EnumItemDisplayName(MeasureModeSelect.ONCE_PER_ROTATION, "lblOnceperrotation", 0)]
    [EnumItemDisplayName(MeasureModeSelect.N_PER_ROTATION, "lblNtimesperrotation", 0)]
    [EnumItemDisplayName(MeasureModeSelect.N_PER_ROTATION_VARIABLE, "lblNtimesperrotationvariable", 0)]
    public enum MeasureModeSelect : byte
    {
        ONCE_PER_ROTATION = 0,
        N_PER_ROTATION = 1,
        /// <summary>
        /// N_PER_ROTATION_VARIABLE has no counterpart in ImpulseOutputSelect.
        /// </summary>
        N_PER_ROTATION_VARIABLE = 2,
    }

    /// <summary>
    /// The values are 0, 1, 2 and 4, and no item has 3. The enum is not marked Flags, so MIN | MAX
    /// gives 3, which matches no item.
    /// </summary>
    [EnumItemDisplayName(MethodSelect.ADD, "lblAddition", 0)]
    [EnumItemDisplayName(MethodSelect.MIN, "lblMinimum", 0)]
    [EnumItemDisplayName(MethodSelect.MAX, "lblMaximum", 0)]
    [EnumItemDisplayName(MethodSelect.ABS, "lblAbsolute", 0)]
    public enum MethodSelect : int
    {
        /// <summary>
        /// ADD is 0 and is therefore the default of an int field that is never set.
        /// </summary>
        ADD = 0,
        MIN = 1,
        MAX = 2,
        ABS = 4,
    }

    /// <summary>
    /// Marked Flags, with one distinct bit per item, NONE included, so a set of policies combines
    /// with bitwise OR. For example, NONE | SIGNBASIC256SHA256 = 1 + 64 = 65, and ToString of 65
    /// gives "NONE, SIGNBASIC256SHA256". An unassigned uint holds 0, which is the empty set and has
    /// no name of its own.
    /// </summary>
    [Flags]
    [EnumItemDisplayName(OpcSecurityPolicy.NONE, "lblNone", 0)]
    [EnumItemDisplayName(OpcSecurityPolicy.SIGNENCRYPTAES256SHA256RSAPSS, "lblSignampencryptaes256sha256rsapss", 0)]
    [EnumItemDisplayName(OpcSecurityPolicy.SIGNENCRYPTAES128SHA256RSAOAEP, "lblSignampencryptaes128sha256rsaoaep", 0)]
    [EnumItemDisplayName(OpcSecurityPolicy.SIGNENCRYPTBASIC256SHA256, "lblSignampencryptbasic256sha256", 0)]
    [EnumItemDisplayName(OpcSecurityPolicy.SIGNAES256SHA256RSAPSS, "lblSignaes256sha256rsapss", 0)]
    [EnumItemDisplayName(OpcSecurityPolicy.SIGNAES128SHA256RSAOAEP, "lblSignaes128sha256rsaoaep", 0)]
    [EnumItemDisplayName(OpcSecurityPolicy.SIGNBASIC256SHA256, "lblSignbasic256sha256", 0)]
    public enum OpcSecurityPolicy : uint
    {
        /// <summary>
        /// Because NONE is bit 1 rather than 0, HasFlag(NONE) tests a real bit. HasFlag of a zero
        /// value would be true for every input.
        /// </summary>
        NONE = 1u,
        /// <summary>
        /// The SIGNENCRYPT items occupy bits 2, 4 and 8, and the sign-only items occupy 16, 32 and
        /// 64. A mask of 14 therefore selects the SIGNENCRYPT group and a mask of 112 selects the
        /// sign-only group.
        /// </summary>
        SIGNENCRYPTAES256SHA256RSAPSS = 2u,
        SIGNENCRYPTAES128SHA256RSAOAEP = 4u,
        SIGNENCRYPTBASIC256SHA256 = 8u,
        SIGNAES256SHA256RSAPSS = 16u,
        SIGNAES128SHA256RSAOAEP = 32u,
        SIGNBASIC256SHA256 = 64u,
    }

    /// <summary>
    /// TACH is 0 and is the default of an int field that is never set.
    /// </summary>
    [EnumItemDisplayName(PinType.TACH, "lblTachpintype", 0)]
    [EnumItemDisplayName(PinType.INPUT, "lblInputpintype", 0)]
    public enum PinType : int
    {
        TACH = 0,
        INPUT = 1,
    }

    /// <summary>
    /// INVERT is 0 here, whereas PulseOutputSelect puts NORMAL at 0. A byte that is never set reads
    /// as INVERT, and a cast between the two enums swaps NORMAL with its opposite.
    /// </summary>
    [EnumItemDisplayName(PreferredRotationSelect.INVERT, "lblInvert", 0)]
    [EnumItemDisplayName(PreferredRotationSelect.NORMAL, "lblNormal", 0)]
    public enum PreferredRotationSelect : byte
    {
        INVERT = 0,
        NORMAL = 1,
    }

    /// <summary>
    /// NORMAL is 0, so a field that is never set selects NORMAL.
    /// </summary>
    [EnumItemDisplayName(PulseOutputSelect.NORMAL, "lblNormal", 0)]
    [EnumItemDisplayName(PulseOutputSelect.INVERSE, "lblInverse", 0)]
    public enum PulseOutputSelect : byte
    {
        NORMAL = 0,
        INVERSE = 1,
    }

    /// <summary>
    /// UNKNOWN is 0, so a ushort that is never set reads as UNKNOWN. Values 1 to 3 are the named
    /// rack types, and any higher number is undefined.
    /// </summary>
    [EnumItemDisplayName(RackTypeEnum.UNKNOWN, "lblUnknown", 0)]
    [EnumItemDisplayName(RackTypeEnum.A6500SR, "lblA6500SR", 0)]
    [EnumItemDisplayName(RackTypeEnum.A6500RR, "lblA6500RR", 0)]
    [EnumItemDisplayName(RackTypeEnum.MINIME, "lblMinime", 0)]
    public enum RackTypeEnum : ushort
    {
        UNKNOWN = 0,
        A6500SR = 1,
        A6500RR = 2,
        MINIME = 3,
    }

    /// <summary>
    /// LOW is 0 and HIGH is 1. A byte that is never set reads as LOW.
    /// </summary>
    [EnumItemDisplayName(ResetRotationLevelSelect.LOW, "lblLow", 0)]
    [EnumItemDisplayName(ResetRotationLevelSelect.HIGH, "lblHigh", 0)]
    public enum ResetRotationLevelSelect : byte
    {
        LOW = 0,
        HIGH = 1,
    }

    /// <summary>
    /// The values start at 1. A field of this type that is never assigned holds 0, which matches
    /// neither item, and Enum.IsDefined returns false for it.
    /// </summary>
    [EnumItemDisplayName(SensorFilterMode.DEFAULT_MODE, "lblAntialiasebeforetheacfilterdefault", 0)]
    [EnumItemDisplayName(SensorFilterMode.EXTRA_FILTER_MODE, "lblFiltersacbeforesensorstatusantialiasingusesthefilterparameterasfiltercoefficient", 0)]
    public enum SensorFilterMode : int
    {
        DEFAULT_MODE = 1,
        EXTRA_FILTER_MODE = 2,
    }
}
