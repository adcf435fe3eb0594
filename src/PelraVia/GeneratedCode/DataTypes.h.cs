/*
 * Declares the enumerations for sensor gain, supply and type, sensor and standard units, snapshot
 * mode, resolution, result, state and type, tach and trigger modes, temperature sensor types, user
 * roles, validation, waveforms, windows and work mode. Each member carries an explicit hex value
 * and an EnumItemDisplayName attribute that pairs it with a string beginning with lbl and the
 * number 0. There are no methods and no shared state. The types fix names, numeric values and
 * underlying types (int, Byte, UInt16, Int16 or UInt32), so a member is identified by its number
 * and not by its position. Some types start at 1, so their default value 0 names no member, while
 * others place a neutral or success member at 0 so the default lands on it.
 */
using System;
using CommonDAVFramework.Attributes;
using System.Windows;

namespace PelraVia.GeneratedCode
{
    /// <summary>
    /// Each value is the base-2 exponent of the gain in the member name. GAIN_32 is 5 because 2^5 =
    /// 32, so gain = 1 &lt;&lt; value holds for every member from 0 to 7. An unassigned SensorPGA
    /// is 0, which is GAIN_1.
    /// </summary>
    [EnumItemDisplayName(SensorPGA.GAIN_1, "lblGain_1", 0)]
    [EnumItemDisplayName(SensorPGA.GAIN_2, "lblGain_2", 0)]
    [EnumItemDisplayName(SensorPGA.GAIN_4, "lblGain_4", 0)]
    [EnumItemDisplayName(SensorPGA.GAIN_8, "lblGain_8", 0)]
    [EnumItemDisplayName(SensorPGA.GAIN_16, "lblGain_16", 0)]
    [EnumItemDisplayName(SensorPGA.GAIN_32, "lblGain_32", 0)]
    [EnumItemDisplayName(SensorPGA.GAIN_64, "lblGain_64", 0)]
    [EnumItemDisplayName(SensorPGA.GAIN_128, "lblGain_128", 0)]
    public enum SensorPGA : int {
            GAIN_1 = 0x0,
            GAIN_2 = 0x1,
            GAIN_4 = 0x2,
            GAIN_8 = 0x3,
            GAIN_16 = 0x4,
            GAIN_32 = 0x5,
            GAIN_64 = 0x6,
            GAIN_128 = 0x7,
    }

    /// <summary>
    /// DISABLED sits at 0, so an unset SensorSupplySelect field reads as DISABLED. The three
    /// members cover only the values 0 to 2.
    /// </summary>
    [EnumItemDisplayName(SensorSupplySelect.DISABLED, "lblSensorsupplydisabled", 0)]
    [EnumItemDisplayName(SensorSupplySelect.CURRENT, "lblSensorcurrentsupply", 0)]
    [EnumItemDisplayName(SensorSupplySelect.VOLTAGE, "lblSensorvoltagesupply", 0)]
    public enum SensorSupplySelect : int {
            DISABLED = 0x0,
            CURRENT = 0x1,
            VOLTAGE = 0x2,
    }

    /// <summary>
    /// The values are not contiguous and nothing is named 4, so (SensorType)4 yields a value that
    /// Enum.IsDefined rejects and that has no display attribute. Each member with an internal
    /// supply is its base type plus one: ICP 2 and ICP_INT_SUPPLY 3, SEISMIC 5 and
    /// SEISMIC_INT_SUPPLY 6, MAGNETIC 9 and MAGNETIC_INT_SUPPLY 0xa.
    /// </summary>
    [EnumItemDisplayName(SensorType.NO_SENSOR, "lblNosensor", 0)]
    [EnumItemDisplayName(SensorType.EDDYCURRENT, "lblEddycurrent", 0)]
    [EnumItemDisplayName(SensorType.ICP, "lblICP", 0)]
    [EnumItemDisplayName(SensorType.ICP_INT_SUPPLY, "lblIcpintsupply", 0)]
    [EnumItemDisplayName(SensorType.SEISMIC, "lblSeismic", 0)]
    [EnumItemDisplayName(SensorType.SEISMIC_INT_SUPPLY, "lblSeismicintsupply", 0)]
    [EnumItemDisplayName(SensorType.PLUS_MINUS_15V, "lbl15V", 0)]
    [EnumItemDisplayName(SensorType.HALL, "lblHall", 0)]
    [EnumItemDisplayName(SensorType.MAGNETIC, "lblMagnetic", 0)]
    [EnumItemDisplayName(SensorType.MAGNETIC_INT_SUPPLY, "lblMagneticintsupply", 0)]
    public enum SensorType : int {
            NO_SENSOR = 0x0,
            EDDYCURRENT = 0x1,
            ICP = 0x2,
            ICP_INT_SUPPLY = 0x3,
            SEISMIC = 0x5,
            SEISMIC_INT_SUPPLY = 0x6,
            PLUS_MINUS_15V = 0x7,
            HALL = 0x8,
            MAGNETIC = 0x9,
            MAGNETIC_INT_SUPPLY = 0xa,
    }

    // The values run without a gap from 0 to 0x23, one per member. Some distinct members share a
    // label string: MV_PER_MV and MV_PER_MILLIVOLT, MV_PER_MA and MV_PER_MILLIAMPERE,
    // MV_PER_M_PER_S2 and MV_PER_METER_PER_SECOND_SQUARED, and MV_PER_GRAMM and MV_PER_G. Telling
    // these members apart therefore has to go by numeric value, not by label.
    [EnumItemDisplayName(SensorUnits.NO_UNIT, "lblNounit", 0)]
    [EnumItemDisplayName(SensorUnits.MV_PER_M_PER_S2, "lblMv_Pro_M_Pro_S_Quadrat", 0)]
    [EnumItemDisplayName(SensorUnits.MV_PER_MM_PER_S, "lblMv_Pro_Mm_Pro_S", 0)]
    [EnumItemDisplayName(SensorUnits.MV_PER_UM, "lblMv_Pro_Mikrom", 0)]
    [EnumItemDisplayName(SensorUnits.MV_PER_MV, "lblMv_Pro_Mv", 0)]
    [EnumItemDisplayName(SensorUnits.MV_PER_MA, "lblMv_Pro_Ma", 0)]
    [EnumItemDisplayName(SensorUnits.MV_PER_CELSIUS, "lblMv_Pro_Gradc", 0)]
    [EnumItemDisplayName(SensorUnits.MV_PER_MBAR, "lblMv_Pro_Mbar", 0)]
    [EnumItemDisplayName(SensorUnits.MV_PER_AMPERE, "lblMv_Pro_A", 0)]
    [EnumItemDisplayName(SensorUnits.MV_PER_COULOMB, "lblMv_Pro_C", 0)]
    [EnumItemDisplayName(SensorUnits.MV_PER_FARAD, "lblMv_Pro_F", 0)]
    [EnumItemDisplayName(SensorUnits.MV_PER_GRAMM, "lblMv_Pro_G", 0)]
    [EnumItemDisplayName(SensorUnits.MV_PER_GRAVITY_SQUARED_PER_HERTZ, "lblMv_Pro_G_Quadrat_Pro_Hz", 0)]
    [EnumItemDisplayName(SensorUnits.MV_PER_HENRY, "lblMv_Pro_H", 0)]
    [EnumItemDisplayName(SensorUnits.MV_PER_JOULE, "lblMv_Pro_J", 0)]
    [EnumItemDisplayName(SensorUnits.MV_PER_LUMEN, "lblMv_Pro_Lm", 0)]
    [EnumItemDisplayName(SensorUnits.MV_PER_LUX, "lblMv_Pro_Lx", 0)]
    [EnumItemDisplayName(SensorUnits.MV_PER_METER, "lblMv_Pro_M", 0)]
    [EnumItemDisplayName(SensorUnits.MV_PER_METER_PER_SECOND, "lblMv_Pro_M_Pro_S", 0)]
    [EnumItemDisplayName(SensorUnits.MV_PER_METER_PER_SECOND_SQUARED, "lblMv_Pro_M_Pro_S_Quadrat", 0)]
    [EnumItemDisplayName(SensorUnits.MV_PER_MICROAMPERE_PER_G, "lblMv_Pro_Mikroa_Pro_S", 0)]
    [EnumItemDisplayName(SensorUnits.MV_PER_MICROMETER_SQUARED_PER_HERTZ, "lblMv_Pro_Mikrom_Quadrat_Pro_Hz", 0)]
    [EnumItemDisplayName(SensorUnits.MV_PER_MILLIAMPERE, "lblMv_Pro_Ma", 0)]
    [EnumItemDisplayName(SensorUnits.MV_PER_MILLIMETER, "lblMv_Pro_Mm", 0)]
    [EnumItemDisplayName(SensorUnits.MV_PER_MILLIMETER_SQUARED_PER_SECOND, "lblMv_Pro_Mm_Quadrat_Pro_S", 0)]
    [EnumItemDisplayName(SensorUnits.MV_PER_MILLIVOLT, "lblMv_Pro_Mv", 0)]
    [EnumItemDisplayName(SensorUnits.MV_PER_NEWTON, "lblMv_Pro_N", 0)]
    [EnumItemDisplayName(SensorUnits.MV_PER_OHM, "lblMv_Pro_", 0)]
    [EnumItemDisplayName(SensorUnits.MV_PER_PASCAL, "lblMv_Pro_Pa", 0)]
    [EnumItemDisplayName(SensorUnits.MV_PER_PC_PER_BAR, "lblMv_Pro_Pc", 0)]
    [EnumItemDisplayName(SensorUnits.MV_PER_WATT, "lblMv_Pro_W", 0)]
    [EnumItemDisplayName(SensorUnits.MV_PER_G, "lblMv_Pro_G", 0)]
    [EnumItemDisplayName(SensorUnits.MV_PER_KPA, "lblMv_Pro_Kpa", 0)]
    [EnumItemDisplayName(SensorUnits.MV_PER_MICROMETER_PER_SECOND, "lblMv_Pro_Mikrom_Pro_S", 0)]
    [EnumItemDisplayName(SensorUnits.MV_PER_MM_PER_SECOND_SQUARED, "lblMv_Pro_Mm_Pro_S_Quadrat", 0)]
    [EnumItemDisplayName(SensorUnits.MV_PER_V, "lblMv_Pro_V", 0)]
    public enum SensorUnits : int {
            // NO_UNIT shares the value 0 and the label string lblNounit with StdUnit.NO_UNIT.
            NO_UNIT = 0x0,
            MV_PER_M_PER_S2 = 0x1,
            MV_PER_MM_PER_S = 0x2,
            MV_PER_UM = 0x3,
            MV_PER_MV = 0x4,
            MV_PER_MA = 0x5,
            MV_PER_CELSIUS = 0x6,
            MV_PER_MBAR = 0x7,
            MV_PER_AMPERE = 0x8,
            MV_PER_COULOMB = 0x9,
            MV_PER_FARAD = 0xa,
            MV_PER_GRAMM = 0xb,
            MV_PER_GRAVITY_SQUARED_PER_HERTZ = 0xc,
            MV_PER_HENRY = 0xd,
            MV_PER_JOULE = 0xe,
            MV_PER_LUMEN = 0xf,
            MV_PER_LUX = 0x10,
            MV_PER_METER = 0x11,
            MV_PER_METER_PER_SECOND = 0x12,
            MV_PER_METER_PER_SECOND_SQUARED = 0x13,
            MV_PER_MICROAMPERE_PER_G = 0x14,
            MV_PER_MICROMETER_SQUARED_PER_HERTZ = 0x15,
            MV_PER_MILLIAMPERE = 0x16,
            MV_PER_MILLIMETER = 0x17,
            MV_PER_MILLIMETER_SQUARED_PER_SECOND = 0x18,
            MV_PER_MILLIVOLT = 0x19,
            MV_PER_NEWTON = 0x1a,
            MV_PER_OHM = 0x1b,
            MV_PER_PASCAL = 0x1c,
            MV_PER_PC_PER_BAR = 0x1d,
            MV_PER_WATT = 0x1e,
            MV_PER_G = 0x1f,
            MV_PER_KPA = 0x20,
            MV_PER_MICROMETER_PER_SECOND = 0x21,
            MV_PER_MM_PER_SECOND_SQUARED = 0x22,
            MV_PER_V = 0x23,
    }

    /// <summary>
    /// Numbering starts at 1, so default(SnapshotMode), such as an unassigned field, is 0 and
    /// matches neither member.
    /// </summary>
    [EnumItemDisplayName(SnapshotMode.SINGLE, "lblSinglesnapshot", 0)]
    [EnumItemDisplayName(SnapshotMode.CONTINUOUS, "lblContinuoussnapshots", 0)]
    public enum SnapshotMode : int {
            SINGLE = 0x1,
            CONTINUOUS = 0x2,
    }

    /// <summary>
    /// Odd values are signed and even values are unsigned, and each signed/unsigned pair doubles
    /// the width. A value v gives 8 &lt;&lt; ((v - 1) / 2) bits: for U16, v = 4, (4 - 1) / 2 = 1
    /// and 8 &lt;&lt; 1 = 16. As with SnapshotMode, 0 is not a member.
    /// </summary>
    [EnumItemDisplayName(SnapshotResolution.S8, "lblSignedchar8bit", 0)]
    [EnumItemDisplayName(SnapshotResolution.U8, "lblUnsignedchar8bit", 0)]
    [EnumItemDisplayName(SnapshotResolution.S16, "lblSignedint16bit", 0)]
    [EnumItemDisplayName(SnapshotResolution.U16, "lblUnsignedint16bit", 0)]
    [EnumItemDisplayName(SnapshotResolution.S32, "lblSignedint32bit", 0)]
    [EnumItemDisplayName(SnapshotResolution.U32, "lblUnsignedint32bit", 0)]
    public enum SnapshotResolution : int {
            S8 = 0x1,
            U8 = 0x2,
            S16 = 0x3,
            U16 = 0x4,
            S32 = 0x5,
            U32 = 0x6,
    }

    /// <summary>
    /// The type is backed by a byte, so every value must fit in the range 0 to 255. SUCCESS is 0,
    /// which means an unassigned SnapshotResult field reads as SUCCESS.
    /// </summary>
    [EnumItemDisplayName(SnapshotResult.SUCCESS, "lblOk", 0)]
    [EnumItemDisplayName(SnapshotResult.ERROR, "lblError", 0)]
    [EnumItemDisplayName(SnapshotResult.NOT_JET_STARTED, "lblNotjetstarted", 0)]
    [EnumItemDisplayName(SnapshotResult.ERROR_SETTLE, "lblErrorwhilesetup", 0)]
    [EnumItemDisplayName(SnapshotResult.ERROR_CAPTURE, "lblErrorwhilecapturing", 0)]
    [EnumItemDisplayName(SnapshotResult.RESULT_ERROR_PREPARE_SD, "lblErrorpreparesd", 0)]
    [EnumItemDisplayName(SnapshotResult.ERROR_TRANSFER, "lblErrorduringtransfer", 0)]
    [EnumItemDisplayName(SnapshotResult.RESULT_CANCELED, "lblUsercanceled", 0)]
    public enum SnapshotResult : Byte {
            SUCCESS = 0x0,
            ERROR = 0x1,
            NOT_JET_STARTED = 0x2,
            ERROR_SETTLE = 0x3,
            ERROR_CAPTURE = 0x4,
            RESULT_ERROR_PREPARE_SD = 0x5,
            ERROR_TRANSFER = 0x6,
            RESULT_CANCELED = 0x7,
    }

    /// <summary>
    /// The type is byte-backed, and WAITING is 0, so it is also the default state. The explicit
    /// values give the numeric order WAITING &lt; SETTLE &lt; IDLE &lt; CAPTURE &lt; PREPARE_SD
    /// &lt; TRANSFER &lt; CLOSE. Renumbering a member changes what any stored or compared number
    /// means.
    /// </summary>
    [EnumItemDisplayName(SnapshotState.WAITING, "lblWaiting", 0)]
    [EnumItemDisplayName(SnapshotState.SETTLE, "lblSettle", 0)]
    [EnumItemDisplayName(SnapshotState.IDLE, "lblIdle", 0)]
    [EnumItemDisplayName(SnapshotState.CAPTURE, "lblCapture", 0)]
    [EnumItemDisplayName(SnapshotState.PREPARE_SD, "lblPreparesd", 0)]
    [EnumItemDisplayName(SnapshotState.TRANSFER, "lblTransfer", 0)]
    [EnumItemDisplayName(SnapshotState.CLOSE, "lblClose", 0)]
    public enum SnapshotState : Byte {
            WAITING = 0x0,
            SETTLE = 0x1,
            IDLE = 0x2,
            CAPTURE = 0x3,
            PREPARE_SD = 0x4,
            TRANSFER = 0x5,
            CLOSE = 0x6,
    }

    /// <summary>
    /// TACH is the only member and has the value 1, so default(SnapshotType) is 0 and is not TACH.
    /// </summary>
    [EnumItemDisplayName(SnapshotType.TACH, "lblTach", 0)]
    public enum SnapshotType : int {
            TACH = 0x1,
    }

    /// <summary>
    /// The values run from 0 to 0x14 with no gap. NO_UNIT matches SensorUnits.NO_UNIT in value and
    /// label, but the other numbers mean different things in the two types. For example,
    /// StdUnit.METER is 3 while 3 in SensorUnits is MV_PER_UM, so a number cast from one type to
    /// the other loses its meaning.
    /// </summary>
    [EnumItemDisplayName(StdUnit.NO_UNIT, "lblNounit", 0)]
    [EnumItemDisplayName(StdUnit.M_PER_S2, "lblCorrectunitism_Pro_S_Quadrat", 0)]
    [EnumItemDisplayName(StdUnit.M_PER_S, "lblCorrectunitism_Pro_S", 0)]
    [EnumItemDisplayName(StdUnit.METER, "lblCorrectunitism", 0)]
    [EnumItemDisplayName(StdUnit.VOLT, "lblVolt", 0)]
    [EnumItemDisplayName(StdUnit.AMPERE, "lblUnitisampere", 0)]
    [EnumItemDisplayName(StdUnit.CELCSIUS, "lblUnitfortemperaturemeasurementingradc", 0)]
    [EnumItemDisplayName(StdUnit.HERTZ, "lblUnitforhz", 0)]
    [EnumItemDisplayName(StdUnit.WATT, "lblUnitforwatt", 0)]
    [EnumItemDisplayName(StdUnit.HENRY, "lblUnitforhenry", 0)]
    [EnumItemDisplayName(StdUnit.OHM, "lblUnitforohm", 0)]
    [EnumItemDisplayName(StdUnit.ROT_PER_S, "lblUnitforrotationspers", 0)]
    [EnumItemDisplayName(StdUnit.ROT_PER_S2, "lblUnitforrotationspers_Quadrat", 0)]
    [EnumItemDisplayName(StdUnit.SEC, "lblUnitforseconds", 0)]
    [EnumItemDisplayName(StdUnit.COULOMB, "lblCoulomb1a1c_Pro_S", 0)]
    [EnumItemDisplayName(StdUnit.FARAD, "lblFarad", 0)]
    [EnumItemDisplayName(StdUnit.NEWTON, "lblNewton", 0)]
    [EnumItemDisplayName(StdUnit.PASCAL, "lblCorrectunitispa", 0)]
    [EnumItemDisplayName(StdUnit.LUMEN, "lblCorrectunitislm", 0)]
    [EnumItemDisplayName(StdUnit.JOULE, "lblCorrectunitisj", 0)]
    [EnumItemDisplayName(StdUnit.LUX, "lblCorrectunitislux", 0)]
    public enum StdUnit : int {
            NO_UNIT = 0x0,
            M_PER_S2 = 0x1,
            M_PER_S = 0x2,
            METER = 0x3,
            VOLT = 0x4,
            AMPERE = 0x5,
            CELCSIUS = 0x6,
            HERTZ = 0x7,
            WATT = 0x8,
            HENRY = 0x9,
            OHM = 0xa,
            ROT_PER_S = 0xb,
            ROT_PER_S2 = 0xc,
            SEC = 0xd,
            COULOMB = 0xe,
            FARAD = 0xf,
            NEWTON = 0x10,
            PASCAL = 0x11,
            LUMEN = 0x12,
            JOULE = 0x13,
            LUX = 0x14,
    }

    /// <summary>
    /// The type is backed by UInt32 and written with eight-digit hex literals.
    /// TACH_MODE_MULTI_EVENT_WHEEL is 0 and so is the default, and any value above 1 names no
    /// member.
    /// </summary>
    [EnumItemDisplayName(TachModeEnum.TACH_MODE_MULTI_EVENT_WHEEL, "lblMultieventwheel", 0)]
    [EnumItemDisplayName(TachModeEnum.TACH_MODE_KEY, "lblKeypulse", 0)]
    public enum TachModeEnum : UInt32 {
            TACH_MODE_MULTI_EVENT_WHEEL = 0x00000000,
            TACH_MODE_KEY = 0x00000001,
    }

    /// <summary>
    /// The values group by range: 1 to 8 are the TC_* members, 9 to 0xd are the RTD_* members, and
    /// 0xe is USER_DEFINED. RESERVED1 jumps to 0x14 (20), which leaves 15 to 19 unnamed. A range
    /// test such as 1 &lt;= v &amp;&amp; v &lt;= 8 therefore selects exactly the TC_* members.
    /// </summary>
    [EnumItemDisplayName(TempProcessSensorType.NO_SENSOR, "lblNosensor", 0)]
    [EnumItemDisplayName(TempProcessSensorType.TC_E, "lblThermocouplee", 0)]
    [EnumItemDisplayName(TempProcessSensorType.TC_J, "lblThermocouplej", 0)]
    [EnumItemDisplayName(TempProcessSensorType.TC_K, "lblThermocouplek", 0)]
    [EnumItemDisplayName(TempProcessSensorType.TC_T, "lblThermocouplet", 0)]
    [EnumItemDisplayName(TempProcessSensorType.TC_N, "lblThermocouplen", 0)]
    [EnumItemDisplayName(TempProcessSensorType.TC_R, "lblThermocoupler", 0)]
    [EnumItemDisplayName(TempProcessSensorType.TC_S, "lblThermocouples", 0)]
    [EnumItemDisplayName(TempProcessSensorType.TC_B, "lblThermocoupleb", 0)]
    [EnumItemDisplayName(TempProcessSensorType.RTD_PT100IEC, "lblResistancetemperaturedetectorpt100iec", 0)]
    [EnumItemDisplayName(TempProcessSensorType.RTD_PT100JIS, "lblResistancetemperaturedetectorpt100jis", 0)]
    [EnumItemDisplayName(TempProcessSensorType.RTD_NI100, "lblResistancetemperaturedetectorni100", 0)]
    [EnumItemDisplayName(TempProcessSensorType.RTD_NI120, "lblResistancetemperaturedetectorni120", 0)]
    [EnumItemDisplayName(TempProcessSensorType.RTD_CU10, "lblResistancetemperaturedetectorcu10", 0)]
    [EnumItemDisplayName(TempProcessSensorType.USER_DEFINED, "lblUserdefinedsensor", 0)]
    [EnumItemDisplayName(TempProcessSensorType.RESERVED1, "lblReserved", 0)]
    public enum TempProcessSensorType : int {
            NO_SENSOR = 0x0,
            TC_E = 0x1,
            TC_J = 0x2,
            TC_K = 0x3,
            TC_T = 0x4,
            TC_N = 0x5,
            TC_R = 0x6,
            TC_S = 0x7,
            TC_B = 0x8,
            RTD_PT100IEC = 0x9,
            RTD_PT100JIS = 0xa,
            RTD_NI100 = 0xb,
            RTD_NI120 = 0xc,
            RTD_CU10 = 0xd,
            USER_DEFINED = 0xe,
            RESERVED1 = 0x14,
    }

    /// <summary>
    /// TriggerModeTypes and TriggerModeTypesExt share values and label strings for FIXTIME,
    /// FIXBLOCKLEN and KEYTRIGGER_NX. Casting between the two types by number keeps those three
    /// members intact.
    /// </summary>
    [EnumItemDisplayName(TriggerModeTypes.FIXTIME, "lblTriggerfixtime", 0)]
    [EnumItemDisplayName(TriggerModeTypes.FIXBLOCKLEN, "lblTriggerfixblocklength", 0)]
    [EnumItemDisplayName(TriggerModeTypes.KEYTRIGGER_NX, "lblTriggerkey", 0)]
    public enum TriggerModeTypes : int {
            FIXTIME = 0x0,
            FIXBLOCKLEN = 0x1,
            KEYTRIGGER_NX = 0x2,
    }

    /// <summary>
    /// SEGMENTS (3) exists only in this type. Cast to TriggerModeTypes, it becomes an unnamed value
    /// 3.
    /// </summary>
    [EnumItemDisplayName(TriggerModeTypesExt.FIXTIME, "lblTriggerfixtime", 0)]
    [EnumItemDisplayName(TriggerModeTypesExt.FIXBLOCKLEN, "lblTriggerfixblocklength", 0)]
    [EnumItemDisplayName(TriggerModeTypesExt.KEYTRIGGER_NX, "lblTriggerkey", 0)]
    [EnumItemDisplayName(TriggerModeTypesExt.SEGMENTS, "lblTriggersegments", 0)]
    public enum TriggerModeTypesExt : int {
            FIXTIME = 0x0,
            FIXBLOCKLEN = 0x1,
            KEYTRIGGER_NX = 0x2,
            SEGMENTS = 0x3,
    }

    /// <summary>
    /// The type is byte-backed and numbered 1 to 5. Because 0 is not a role, an unassigned
    /// UserRoleType field is 0 and does not match DEFAULT, which is 5.
    /// </summary>
    [EnumItemDisplayName(UserRoleType.ADMINISTRATOR, "lblAdministrator", 0)]
    [EnumItemDisplayName(UserRoleType.OPERATOR, "lblOperator", 0)]
    [EnumItemDisplayName(UserRoleType.OBSERVER, "lblObserver", 0)]
    [EnumItemDisplayName(UserRoleType.OPC_UA, "lblOPCUA", 0)]
    [EnumItemDisplayName(UserRoleType.DEFAULT, "lblDefault", 0)]
    public enum UserRoleType : Byte {
            ADMINISTRATOR = 0x1,
            OPERATOR = 0x2,
            OBSERVER = 0x3,
            OPC_UA = 0x4,
            DEFAULT = 0x5,
    }

    /// <summary>
    /// The type is backed by UInt16, and OFF is 0, so an unset Validation reads as OFF.
    /// </summary>
    [EnumItemDisplayName(Validation.OFF, "lblOff", 0)]
    [EnumItemDisplayName(Validation.FIXED_INTERVAL, "lblFixedinterval", 0)]
    [EnumItemDisplayName(Validation.ADAPTIVE_DELTA, "lblAdaptivedelta", 0)]
    [EnumItemDisplayName(Validation.MULTIPLE_TIME_SLIDES, "lblMultipletimeslides", 0)]
    public enum Validation : UInt16 {
            OFF = 0x0,
            FIXED_INTERVAL = 0x1,
            ADAPTIVE_DELTA = 0x2,
            MULTIPLE_TIME_SLIDES = 0x3,
    }

    /// <summary>
    /// The type is backed by UInt16 and written with four-digit hex literals. WAVEGEN_MEAS_TYPE_SIN
    /// is 0 and is therefore the default.
    /// </summary>
    [EnumItemDisplayName(WaveformType.WAVEGEN_MEAS_TYPE_SIN, "lblSinusodialwaveform", 0)]
    [EnumItemDisplayName(WaveformType.WAVEGEN_MEAS_TYPE_RECT, "lblRectangularwaveform", 0)]
    public enum WaveformType : UInt16 {
            WAVEGEN_MEAS_TYPE_SIN = 0x0000,
            WAVEGEN_MEAS_TYPE_RECT = 0x0001,
    }

    /// <summary>
    /// The type is backed by Int16 and numbered 1 to 7. Because 0 names no window, a zero read into
    /// this type matches neither RECTANGLE nor any other member.
    /// </summary>
    [EnumItemDisplayName(WindowTypes.BLACKMAN, "lblBlackmanwindow", 0)]
    [EnumItemDisplayName(WindowTypes.HANNING, "lblHanningwindow", 0)]
    [EnumItemDisplayName(WindowTypes.RECTANGLE, "lblRectanglewindow", 0)]
    [EnumItemDisplayName(WindowTypes.FLAT_TOP, "lblFlattopwindow", 0)]
    [EnumItemDisplayName(WindowTypes.BARLETT, "lblBarlettwindow", 0)]
    [EnumItemDisplayName(WindowTypes.HAMMING, "lblHammingwindow", 0)]
    [EnumItemDisplayName(WindowTypes.HARRIS, "lblHarriswindow", 0)]
    public enum WindowTypes : Int16 {
            BLACKMAN = 0x1,
            HANNING = 0x2,
            RECTANGLE = 0x3,
            FLAT_TOP = 0x4,
            BARLETT = 0x5,
            HAMMING = 0x6,
            HARRIS = 0x7,
    }

    /// <summary>
    /// The type is byte-backed, with NORMAL at 0 and INVERSE at 1, so an unset WorkmodeSelect reads
    /// as NORMAL.
    /// </summary>
    [EnumItemDisplayName(WorkmodeSelect.NORMAL, "lblNormal", 0)]
    [EnumItemDisplayName(WorkmodeSelect.INVERSE, "lblInverse", 0)]
    public enum WorkmodeSelect : Byte {
            NORMAL = 0x0,
            INVERSE = 0x1,
    }

}
