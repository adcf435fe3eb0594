/*
 * Group types that own parameters in the profile system. Only the members up to Undefined carry
 * display-name resource keys through the attributes above the enum. The members after Undefined
 * are the Speedy overview groups, and they have no attribute.
 */
using CommonDAVFramework.Attributes;

namespace CommonDeviceInterface.Profile
{
    /// <summary>
    /// self explaining group types, owner of parameters in the profile system
    /// </summary>
    [EnumItemDisplayName(GroupType.Basic, "lblBasicsGroup")]
    [EnumItemDisplayName(GroupType.Overview, "lblOverviewGroup")]
    [EnumItemDisplayName(GroupType.SensorInput, "lblSensorInputGroup")]
    [EnumItemDisplayName(GroupType.DigitalInput, "lblDigitalInputGroup")]
    [EnumItemDisplayName(GroupType.LinearisationInput, "lblLinearizationInputGroup")]
    [EnumItemDisplayName(GroupType.Measuring, "lblMeasuringGroup")]
    [EnumItemDisplayName(GroupType.Analysis, "lblAnalysisGroup")]
    [EnumItemDisplayName(GroupType.RunUpDown, "lblRunUpDownGroup")]
    [EnumItemDisplayName(GroupType.CurrentOutput, "lblCurrentOutputGroup")]
    [EnumItemDisplayName(GroupType.DigitalOutput, "lblDigitalOutputGroup")]
    [EnumItemDisplayName(GroupType.RelayCardNetwork, "lblRelayCardNetworkGroup")]
    [EnumItemDisplayName(GroupType.DigitalOutputMapping, "lblDigitalOutputMappingGroup")]
    [EnumItemDisplayName(GroupType.Undefined, "lblUndefinedGroup")]
    public enum GroupType
    {
        /// <summary>
        /// Values are implicit and count from 0 here, so inserting or reordering a member renumbers
        /// every later one and changes any number stored for it.
        /// </summary>
        Basic,

        Overview,

        SensorInput,

        DigitalInput,

        LinearisationInput,

        Measuring,

        Analysis,

        RunUpDown,

        CurrentOutput,

        DigitalOutput,

        RelayCardNetwork,

        DigitalOutputMapping,

        /// <summary>
        /// Undefined is 12 and is the last member with a display-name attribute.
        /// </summary>
        Undefined,

        /// <summary>
        /// Groups of the Speedy converter's overview (SpeedyConverterModule SpeedyGroupSummary); Custom is the
        /// default of a group that names none.
        /// </summary>
        DeviceRecord,

        /// <summary>
        /// DeviceSpecification is 14, one after DeviceRecord at 13.
        /// </summary>
        DeviceSpecification,

        Sensor,

        Temperature,

        MeasurementParameters,

        CommonMeasurements,

        UserMeasurements,

        IndividualSensor,

        Link,

        CalibrationState,

        ActiveCalibration,

        /// <summary>
        /// Custom is 24, the last value.
        /// </summary>
        Custom,
    }
}
