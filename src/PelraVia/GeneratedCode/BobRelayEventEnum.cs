using CommonDAVFramework.Attributes;

namespace PelraVia.GeneratedCode
{
    /// <summary>
    /// The underlying type is short, so values must fit 16 signed bits.
    /// </summary>
    [EnumItemDisplayName(NO_EVENT, "lblNO_EVENT")]
    [EnumItemDisplayName(ERROR, "lblERROR")]
    [EnumItemDisplayName(WARNING, "lblWARNING")]
    [EnumItemDisplayName(INFO, "lblINFO")]
    [EnumItemDisplayName(LOG, "lblLOG")]
    public enum BobRelayEventEnum : short
    {
        /// <summary>
        /// No event 
        /// = "lblNO_EVENT"
        /// </summary>
        NO_EVENT = 0,

        /// <summary>
        /// All error events 
        /// = "lblERROR"
        /// </summary>
        ERROR = 1,

        /// <summary>
        /// All warning events 
        /// = "lblWARNING"
        /// </summary>
        WARNING = 2,

        /// <summary>
        /// All info events 
        /// = "lblINFO"
        /// </summary>
        INFO = 3,

        /// <summary>
        /// All log events 
        /// = "lblLOG"
        /// </summary>
        LOG = 4,
    }
}
