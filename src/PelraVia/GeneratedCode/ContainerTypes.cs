using CommonDAVFramework.Attributes;

namespace PelraVia.GeneratedCode
{
    /// <summary>
    /// The ushort base type means values run from 0 to 65535; SERVICE_DATA is 0 and so is the
    /// default.
    /// </summary>
    [EnumItemDisplayName(SERVICE_DATA, "lblServicedata")]
    [EnumItemDisplayName(CONFIG, "lblConfiguration")]
    [EnumItemDisplayName(STATUS_EVENT, "lblStatuseventmanager")]
    [EnumItemDisplayName(TIME_WAVEFORM, "lblTime_Pro_Waveformdata")]
    [EnumItemDisplayName(STATUS_DATA, "lblStatusdata")]
    [EnumItemDisplayName(RUN_UP_DOWN, "lblRunup_Pro_Rundown")]
    public enum ContainerTypes : ushort
    {
        /// <summary>
        /// Service data
        /// = "lblServicedata"
        /// </summary>
        SERVICE_DATA = 0,

        /// <summary>
        /// Configuration
        /// = "lblConfiguration"
        /// </summary>
        CONFIG = 1,

        /// <summary>
        /// Status event manager
        /// = "lblStatuseventmanager"
        /// </summary>
        STATUS_EVENT = 2,

        /// <summary>
        /// Time / Waveform data
        /// = "lblTime_Pro_Waveformdata"
        /// </summary>
        TIME_WAVEFORM = 3,

        /// <summary>
        /// Status data
        /// = "lblStatusdata"
        /// </summary>
        STATUS_DATA = 4,

        /// <summary>
        /// Run up / Run down
        /// = "lblRunup_Pro_Rundown"
        /// </summary>
        RUN_UP_DOWN = 5,
    }
}
