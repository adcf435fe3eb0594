using CommonDAVFramework.Attributes;

namespace CommonDeviceInterface.Device
{
    /// <summary>
    /// This enum should contain all possible values for the device OnlineState property
    /// </summary>
    [EnumItemDisplayName(OnlineStateEnum.Offline, "lblOffline")]
    [EnumItemDisplayName(OnlineStateEnum.Pending, "lblPending")]
    [EnumItemDisplayName(OnlineStateEnum.Authenticating, "lblAuthenticating")]
    [EnumItemDisplayName(OnlineStateEnum.Online, "lblOnline")]
    [EnumItemDisplayName(OnlineStateEnum.Virtual, "lblVirtual")]
    [EnumItemDisplayName(OnlineStateEnum.NA, "lblNotAvailable")]
    public enum OnlineStateEnum
    {
        /// <summary>
        /// Pending and Authenticating share the same icon, as do OnlineNeedsMaintenance and
        /// OnlineBootloader.
        /// </summary>
        [LedColor("icoOffline")]
        Offline = 0x00,

        [LedColor("icoPending")]
        Pending = 0x01,

        [LedColor("icoPending")]
        Authenticating = 0x02,

        [LedColor("icoOnline")]
        Online = 0x03,

        [LedColor("icoNeedsMaintenance")]
        OnlineNeedsMaintenance = 0x04,

        [LedColor("icoNeedsMaintenance")]
        OnlineBootloader = 0x05,

        /// <summary>
        /// Virtual and NA have no LedColor attribute, unlike every other value here.
        /// </summary>
        Virtual = 0x06,

        NA = 0x07,

        /// <summary>
        /// Other names of the states above, as the status widgets and device lists use them.
        /// </summary>
        Unknown = NA,

        NotKnown = NA,

        [LedColor("icoPending")]
        Connecting = Pending,

        Disconnected = 0x08,

        Standby = 0x09
    }
}
