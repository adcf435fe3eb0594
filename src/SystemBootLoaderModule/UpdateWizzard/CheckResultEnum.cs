/*
 * File-check outcomes numbered 0 to 6, each tagged through a LedColor attribute with an icon name;
 * several outcomes share one icon.
 */
namespace SystemBootLoaderModule.UpdateWizzard
{
    using CommonDAVFramework.Attributes;

    /// <summary>
    /// Enumerates the possible results for the file check
    /// </summary>
    public enum CheckResultEnum
    {
        [LedColor("icoNA")]
        Unknown = 0,

        /// <summary>
        /// Uses the maintenance icon, not the unknown icon.
        /// </summary>
        [LedColor("icoNeedsMaintenance")]
        UnknownIgnorable = 1,

        [LedColor("icoOk")]
        OK = 2,

        [LedColor("icoNeedsMaintenance")]
        OK_Extended = 3,

        [LedColor("icoNeedsMaintenance")]
        Warning = 4,

        /// <summary>
        /// Shares the alarm icon with Fatal.
        /// </summary>
        [LedColor("icoAlarm")]
        Failed = 5,

        [LedColor("icoAlarm")]
        Fatal = 6
    }
}
