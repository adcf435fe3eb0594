namespace CommonUIInterface.Logging
{
    /// <summary>
    /// Indicates what level of information should be added to log messages and reports.
    /// This follows the Syslog standard (see RFC 5424) and surfaces it as an enum.
    /// </summary>
    public enum Level
    {
        /// <summary>
        /// The Emergency level. In log4net, Emergency is equivalent to level 8 / Fatal.
        /// </summary>
        Emergency = 0,

        /// <summary>
        /// The Alert level. In log4net, Alert is equivalent to level 8 / Fatal.
        /// </summary>
        Alert = 1,

        /// <summary>
        /// The Critical level. In log4net, Critical is equivalent to level 8 / Fatal.
        /// </summary>
        Critical = 2,

        /// <summary>
        /// The Error level. In log4net, Error is equivalent to level 8 / Error.
        /// </summary>
        Error = 3,

        /// <summary>
        /// The Warning level. In log4net, Warning is equivalent to level 4 / Warn.
        /// </summary>
        Warning = 4,

        /// <summary>
        /// The Notice level. In log4net, Notice is equivalent to level 2 / Info.
        /// </summary>
        Notice = 5,

        /// <summary>
        /// The Information level. In log4net, Information is equivalent to level 2 / Info.
        /// </summary>
        Information = 6,

        /// <summary>
        /// The Debug level. In log4net, Debug is equivalent to level 16 / Debug.
        /// </summary>
        Debug = 7
    }
}
