using CommonDAVFramework.Attributes;

namespace CommonDeviceInterface.Device
{
    /// <summary>
    /// This enum should contain all possible values for the device configstates property
    /// </summary>
    [EnumItemDisplayName(ConfigStateEnum.NotAvailable, "lblNotAvailable")]
    [EnumItemDisplayName(ConfigStateEnum.NotConfigured, "lblNotConfigured")]
    [EnumItemDisplayName(ConfigStateEnum.Configured, "lblConfigured")]
    [EnumItemDisplayName(ConfigStateEnum.NotInSync, "lblNotInSync")]
    [EnumItemDisplayName(ConfigStateEnum.NeedMaintenance, "lblNeedsMaintenance")]
    public enum ConfigStateEnum
    {
        /// <summary>
        /// Each value carries the LED icon key shown for it. NotConfigured uses the conflict-error
        /// icon and NotInSync the conflict-warning icon.
        /// </summary>
        [LedColor("icoConfigStateNotAvailable")]
        NotAvailable = 0x00,

        [LedColor("icoConfigStateConflictError")]
        NotConfigured = 0x01,

        [LedColor("icoConfigStateInSync")]
        Configured = 0x02,

        [LedColor("icoConfigStateConflictWaring")]
        NotInSync = 0x03,

        [LedColor("icoConfigStateMaintenance")]
        NeedMaintenance = 0x04,

        /// <summary>
        /// Other names of the states above, as the status widgets and device lists use them.
        /// </summary>
        [LedColor("icoConfigStateNotAvailable")]
        Offline = NotAvailable,

        [LedColor("icoConfigStateConflictError")]
        factory_default = NotConfigured,

        [LedColor("icoConfigStateInSync")]
        ConfigOK = Configured,

        [LedColor("icoConfigStateInSync")]
        OK = Configured,

        [LedColor("icoConfigStateConflictWaring")]
        Mismatch = NotInSync,

        [LedColor("icoConfigStateConflictWaring")]
        not_in_sync = NotInSync,

        [LedColor("icoConfigStateMaintenance")]
        needs_maintenance = NeedMaintenance,

        [LedColor("icoConfigStateConflictError")]
        Unconfigured = NotConfigured,

        /// <summary>
        /// Names under which the config editor reports the states above: no config to compare
        /// (Idle), the running config is the newest (RuningConfig), a draft is newer than it
        /// (DraftConfig).
        /// </summary>
        [LedColor("icoConfigStateConflictError")]
        Idle = NotConfigured,

        [LedColor("icoConfigStateInSync")]
        RuningConfig = Configured,

        [LedColor("icoConfigStateConflictWaring")]
        DraftConfig = NotInSync,

        [LedColor("icoConfigStateMaintenance")]
        NeedsMaintenance = NeedMaintenance,

        /// <summary>
        /// State not known yet.
        /// </summary>
        Unknown = 0x05
    }
}
