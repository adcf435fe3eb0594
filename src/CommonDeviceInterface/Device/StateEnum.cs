using CommonDAVFramework.Attributes;

namespace CommonDeviceInterface.Device
{
    /// <summary>
    /// This enum should contain all possible values for the device status property
    /// </summary>
    [EnumItemDisplayName(StateEnum.Danger, "lblDanger")]
    [EnumItemDisplayName(StateEnum.Error, "lblError")]
    [EnumItemDisplayName(StateEnum.Alert, "lblAlert")]
    [EnumItemDisplayName(StateEnum.ChNotOk, "lblChNotOK")]
    [EnumItemDisplayName(StateEnum.MissingSource, "lblMissingSource")]
    [EnumItemDisplayName(StateEnum.Warning, "lblWarning")]
    [EnumItemDisplayName(StateEnum.Ok, "lblOK")]
    [EnumItemDisplayName(StateEnum.OnlineNeedsMaintenance, "lblNeedsMaintenance")]
    [EnumItemDisplayName(StateEnum.Pending, "lblPending")]
    [EnumItemDisplayName(StateEnum.Offline, "lblOffline")]
    [EnumItemDisplayName(StateEnum.Virtual, "lblVirtual")]
    [EnumItemDisplayName(StateEnum.NA, "lblNotAvailable")]
    public enum StateEnum
    {
        /// <summary>
        /// Values are ordered from most to least severe, Danger at 0 and NA at 0x0B. Inserting an
        /// entry shifts every later value.
        /// </summary>
        [LedColor("icoAlarm")]
        Danger = 0x00,

        [LedColor("icoAlarm")]
        Error = 0x01,

        [LedColor("icoWarning")]
        Alert = 0x02,

        [LedColor("icoWarning")]
        ChNotOk = 0x03,

        [LedColor("icoWarning")]
        MissingSource = 0x04,

        [LedColor("icoWarning")]
        Warning = 0x05,

        /// <summary>
        /// Ok shares no LED icon with the alarm or warning groups, while several states share
        /// icoAlarm or icoWarning.
        /// </summary>
        [LedColor("icoOk")]
        Ok = 0x06,

        [LedColor("icoNeedsMaintenance")]
        OnlineNeedsMaintenance = 0x07,

        [LedColor("icoPending")]
        Pending = 0x08,

        [LedColor("icoOffline")]
        Offline = 0x09,

        [LedColor("icoVirtual")]
        Virtual = 0x0A,

        [LedColor("icoNA")]
        NA = 0x0B,

        /// <summary>
        /// Other names of the states above, as the status widgets and device lists use them.
        /// </summary>
        [LedColor("icoAlarm")]
        Alarm = Danger,

        [LedColor("icoOk")]
        Valid = Ok,

        /// <summary>
        /// States of the status widgets and their aggregation.
        /// </summary>
        Unknown = 0x0C,

        Invalid = 0x0D,

        Undefined = 0x0E,

        Info = 0x0F,

        Stopped = 0x10,

        Stop_Triggered = 0x11,

        Initializing = 0x12,

        Leaking_Cables = 0x13,

        Power_Off = 0x14,

        Busy = 0x15,

        Check = 0x16,

        Measuring = 0x17,

        Idle = 0x18,

        /// <summary>
        /// States of the com-card services (WendyBaseInterface AbstractServiceBase).
        /// </summary>
        DeviceKnown = 0x19,

        OnlineError = 0x1A
    }
}
