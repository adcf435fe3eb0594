using CommonDAVFramework.Attributes;

namespace SeldaRen.Services.SystemLog
{
    /// <summary>
    /// Presetting of access rights for the system logging details via DAV find me node on
    /// WEndy device.
    /// </summary>
    public enum SysLogAccessLevel
    {
        /// <summary>
        /// Access to max. details for software development
        /// </summary>
        Developer = 10,
        /// <summary>
        /// Access to less details than development level suitable for problem shooting on site
        /// </summary>
        Maintenance = 20,
        /// <summary>
        /// limited access to details. Can be used as it would be left on customer site.
        /// </summary>
        Customer = 30
 
    }

    /// <summary>
    /// Logging Levels for filtering log messages (DRS - RD 6.)
    /// </summary>
    [EnumItemDisplayName(SysLogLevel.Off, "lblSeverityOff")]
    [EnumItemDisplayName(SysLogLevel.Debug, "lblDebug")]
    [EnumItemDisplayName(SysLogLevel.Info, "lblInfo")]
    [EnumItemDisplayName(SysLogLevel.Warning, "lblWarning")]
    [EnumItemDisplayName(SysLogLevel.Error, "lblError")]
    [EnumItemDisplayName(SysLogLevel.Fatal, "lblFatal")]
    public enum SysLogLevel
    {
        /// <summary>
        /// no logging (DRS - RD 6A.)
        /// </summary>
        Off = 0,

        /// <summary>
        /// Most detailed message (DRS - RD 6B.)
        /// </summary>
        Debug = 10,

        /// <summary>
        /// Info level message (DRS - RD 6C.)
        /// </summary>
        Info = 20,

        /// <summary>
        /// Warning level message (DRS - RD 6D.)
        /// </summary>
        Warning = 30,

        /// <summary>
        /// Error level message (DRS - RD 6E.)
        /// </summary>
        Error = 40,

        /// <summary>
        /// Fatal level message (DRS - RD 6F.)
        /// </summary>
        Fatal = 50
    }
    
     
    
    
}
