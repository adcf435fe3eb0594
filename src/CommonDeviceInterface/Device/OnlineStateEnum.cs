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

        Standby = 0x09,

        /// <summary>
        /// States of the Wendy cards (waiting for the card to drop the link) and of their com-card
        /// services (WendyBaseInterface AbstractServiceBase).
        /// </summary>
        WaitDisconnect = 0x0A,

        OfflineDelete = 0x0B,

        OfflineUpdateCow = 0x0C,

        OfflineError = 0x0D,

        OnlineError = 0x0E,

        /// <summary>
        /// A card of the project that is not present in the rack.
        /// </summary>
        Missing = 0x0F,

        /// <summary>
        /// Names under which the config editor reads the states above: a card that takes a config
        /// (Configurable, Normal), one that keeps its config without a card (Empty), a standby one
        /// (Passive) and one that is online with its function off (PremitedOffline).
        /// </summary>
        Configurable = Online,

        Normal = Online,

        Empty = Virtual,

        Passive = Standby,

        PremitedOffline = OnlineNeedsMaintenance,

        /// <summary>
        /// Names under which the Wendy monitor card states (WendyMonitorModule) set the states above: the key is
        /// known but not yet the card (KeyRead), the configuration is being read (Initializing),
        /// the card needs maintenance (Maintenance) or runs its bootloader (Bootloader).
        /// </summary>
        KeyRead = NA,

        [LedColor("icoPending")]
        Initializing = Pending,

        [LedColor("icoNeedsMaintenance")]
        Maintenance = OnlineNeedsMaintenance,

        [LedColor("icoNeedsMaintenance")]
        Bootloader = OnlineBootloader,

        /// <summary>
        /// States of the Speedy converter (SpeedyConverterModule SpeedyDevice): connected with its configuration not
        /// yet read (NotVerified), without a configuration (CfgNo), online with a valid configuration
        /// (OnlineValid, the name under which the converter is Online; OnlineDateValid), measuring a
        /// linearization line or point of a calibration (MeasureLine, TakeMeasure), in its
        /// bootloader (Boost, ForceFirmware).
        /// </summary>
        [LedColor("icoPending")]
        NotVerified = 0x10,

        [LedColor("icoNeedsMaintenance")]
        CfgNo = 0x11,

        [LedColor("icoOnline")]
        OnlineValid = Online,

        [LedColor("icoOnline")]
        OnlineDateValid = 0x13,

        [LedColor("icoOnline")]
        MeasureLine = 0x14,

        [LedColor("icoOnline")]
        TakeMeasure = 0x15,

        [LedColor("icoNeedsMaintenance")]
        Boost = 0x16,

        [LedColor("icoNeedsMaintenance")]
        ForceFirmware = 0x17,

        /// <summary>
        /// Names under which the firmware updaters (ZalneTia) and the system update (SystemBootLoaderModule) read the states
        /// above: a card running its application (ONLINE, OnlineNormal, Main) or its bootloader
        /// (ONLINE_BOOTLOADER, OnlineBootLoader, cBootloader, OnlineInBootloader, BootloaderActive,
        /// InBootloader).
        /// </summary>
        ONLINE = Online,

        OnlineNormal = Online,

        Main = Online,

        [LedColor("icoNeedsMaintenance")]
        ONLINE_BOOTLOADER = OnlineBootloader,

        [LedColor("icoNeedsMaintenance")]
        OnlineBootLoader = OnlineBootloader,

        [LedColor("icoNeedsMaintenance")]
        cBootloader = OnlineBootloader,

        [LedColor("icoNeedsMaintenance")]
        OnlineInBootloader = OnlineBootloader,

        [LedColor("icoNeedsMaintenance")]
        BootloaderActive = OnlineBootloader,

        [LedColor("icoNeedsMaintenance")]
        InBootloader = OnlineBootloader,

        /// <summary>
        /// States of a card or system that the updaters (ZalneTia, SystemBootLoaderModule) wait for or name, and that no
        /// device of this build sets: started in safe mode after a reset (ONLINE_RESET_SAFE_MODE),
        /// online with its system program locked (IllegalSysProgState), a system in setup (Setup),
        /// a card being updated (InUpdate), starting (Starter), loading its firmware
        /// (LoadingFirmware), saving its configuration (SavingConfigData), and OnlineSiwc.
        /// </summary>
        ONLINE_RESET_SAFE_MODE = 0x18,

        OnlineSiwc = 0x19,

        IllegalSysProgState = 0x1A,

        Setup = 0x1B,

        InUpdate = 0x1C,

        Starter = 0x1D,

        LoadingFirmware = 0x1E,

        SavingConfigData = 0x1F,

        /// <summary>
        /// A card of the ComCard Pro system that answers on another port (WrongPort) or not at all
        /// (NoResponse); no device of this build sets them.
        /// </summary>
        WrongPort = 0x20,

        NoResponse = 0x21,

        /// <summary>
        /// A ComCard Pro service that is online and busy (SyvaTec's Modbus service while it builds and
        /// sends the mapping); its next state sets it back.
        /// </summary>
        [LedColor("icoOnline")]
        Working = 0x22
    }
}
