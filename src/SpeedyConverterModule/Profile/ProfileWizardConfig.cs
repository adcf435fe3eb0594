/*
 * Holds enums for the profile wizard. Three public selection enums carry display-name resource
 * keys, and three internal enums describe adjustment steps, adjustment kinds and voltage results.
 */
using CommonDAVFramework.Attributes;

namespace SpeedyConverterModule.Profile
{
    [EnumItemDisplayName(OuputSensitivitySelect.ISO, "lblOutputSensitivity_ISO")]
    [EnumItemDisplayName(OuputSensitivitySelect.API, "lblOutputSensitivity_API")]
    public enum OuputSensitivitySelect 
    {
        ISO = 0, API =1
    }

    [EnumItemDisplayName(DetuningSelect.DETUNE1, "lblDetune1")]
    [EnumItemDisplayName(DetuningSelect.NONE, "lblDetuneNone")]
    [EnumItemDisplayName(DetuningSelect.DETUNE2, "lblDetune2")]
    public enum DetuningSelect
    {
        /// <summary>
        /// NONE is 1, not 0, so the default value of this enum is DETUNE1.
        /// </summary>
        DETUNE1 = 0, NONE=1, DETUNE2=2
    }

    [EnumItemDisplayName(MeasuringRangeSelect.ONE, "lblMeasuringRangeOne")]
    [EnumItemDisplayName(MeasuringRangeSelect.ONE_POINT_FIVE, "lblMeasuringRangeOnePointFive")]
    [EnumItemDisplayName(MeasuringRangeSelect.TWO, "lblMeasuringRangeTwo")]
    [EnumItemDisplayName(MeasuringRangeSelect.TWO_POINT_FIVE, "lblMeasuringRangeTwoPointFive")]
    [EnumItemDisplayName(MeasuringRangeSelect.THREE, "lblMeasuringRangeThree")]
    [EnumItemDisplayName(MeasuringRangeSelect.FOUR, "lblMeasuringRangeFour")]
    public enum MeasuringRangeSelect
    {
        /// <summary>
        /// Each value is the named number times ten; for example, ONE_POINT_FIVE is 15 and
        /// TWO_POINT_FIVE is 25.
        /// </summary>
        ONE = 10, ONE_POINT_FIVE=15, TWO=20, TWO_POINT_FIVE = 25, THREE=30, FOUR = 40
    }

    /// <summary>
    /// This enum and the two after it have no access modifier, so they are internal to this
    /// assembly.
    /// </summary>
    enum AdjustmentStep
    {
        INIT,
        ADJUST,
        SENDANDRECEIVE,
        WAIT,
        FINISHED
    }

    enum AdjustmentType
    {
        FSENSOFFSET, GAIN, UNDEFINED
    }

    enum VoltageResult
    {
        OK, ADJUSTED, FAILED, UNDEFINED
    }
}
