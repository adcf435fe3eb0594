namespace SpeedyConverterModule.Protocol
{
    /// <summary>
    /// Values start at 1 and increase implicitly, so inserting a member shifts every member after
    /// it.
    /// </summary>
    public enum TelegramIDs : ushort
    {
        GetStatus = 0x01,
        GetConfig,
        GetTimeData,
        SetConfig,
        StartCalibration,
        RegisterData,
        UnregisterData,
        Heartbeat,
        PreReset,
        SetFactorySettings,
        GetFactorySettings,
        SetAutoConfig,
        ResetToFactoryDefault
    }
}
