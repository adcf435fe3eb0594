namespace CommonDeviceInterface.Device
{
    public enum ConfigTypeEnum
    {
        /// <summary>
        /// Empty is 0 and is the default value.
        /// </summary>
        Empty,
        Running,
        HistoricRunning,
        Draft,
        Default,
        SendConfig,
    }
}
