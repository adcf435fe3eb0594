using CommonDAVFramework.Attributes;

namespace CommonDAVFramework.Helper
{
    public enum CheckLevel
    {
        /// <summary>
        /// Here the LedColor argument is an icon key rather than a colour, so Ok shows the icoNA
        /// icon.
        /// </summary>
        [LedColor("icoNA")] Ok,
        [LedColor("icoWarning")] Warn,
        [LedColor("icoAlarm")] Error,
        /// <summary>
        /// Not checked yet; GetWorst counts it as Ok.
        /// </summary>
        [LedColor("icoNA")] Unknown
    }
}
