namespace CommonDeviceInterface.Device
{
    /// <summary>
    /// Enum defines the independency of the context and how rights are composed.
    /// </summary>
    public enum UserRights
    {
        #region Basic Device Rights

        /// <summary>
        /// The user has the rights to write administrative device properties like device tags, descriptions, ...
        /// </summary>
        AdminWrite = 0x00,

        /// <summary>
        /// Sub-Right of AdminWrite
        /// 
        /// The user has the rights to edit administrative device parameters, which are dependent on the current setting of the key switch.
        /// The rights effect to setting the service mode or the online status.
        /// </summary>
        AdminWrite_KeySwitch = 0x01,

        /// <summary>
        /// The user is allowed to read administrative device properties.
        /// </summary>
        AdminRead = 0x02,

        /// <summary>
        /// The user is allowed to perform firmware updates.
        /// </summary>
        FirmwareUpdates_KeySwitch = 0x03,

        /// <summary>
        /// The user is allowed to read device cards.
        /// </summary>
        ReadCards = 0x04,

        /// <summary>
        /// The user is allowed to write device cards, but independent of the hardware key switch.
        /// </summary>
        WriteCards = 0x05,

        /// <summary>
        /// The user is allowed to write device cards, but depending on the state of the hardware key switch.
        /// </summary>
        WriteCards_KeySwitch = 0x06,

        /// <summary>
        /// The user is allowed to manage the licensing file inside the station and card devices.
        /// </summary>
        ManageLicense = 0x07,

        #endregion Basic Device Rights

        #region Tectrolink Device Rights

        /// <summary>
        /// Grants the user the right to start or stop a manual 
        /// </summary>
        AdHocCollection = 0x08,

        /// <summary>
        /// Grants the user the right to delete all collection data bundles manually
        /// </summary>
        DeleteCollectionData = 0x09,

        /// <summary>
        /// Grants the user the right to read the collected data of the station.
        /// </summary>
        ReadCollectionData = 0x0A,

        /// <summary>
        /// Grants the user the right to read the event logs of the station.
        /// </summary>
        ReadEventLogs = 0x0B,

        /// <summary>
        /// Grants the user the right to change its own password
        /// </summary>
        ChangeOwnPassword = 0x0C,
        /// <summary>
        /// Grants the user the right to reset channel processing requests to the factory values.
        /// </summary>
        ResetToFactoryDefaultCP_KeySwitch = 0x0D,
        #endregion
    }
}
