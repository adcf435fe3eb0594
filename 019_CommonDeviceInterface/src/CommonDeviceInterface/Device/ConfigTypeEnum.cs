namespace CommonDeviceInterface.Device
{
    public enum ConfigTypeEnum
    {
        /// <summary>
        /// EmptyConfig is 0 and is the default value.
        /// </summary>
        EmptyConfig,
        RunningConfig,
        HistoricRunningConfig,
        Draft,
        DefaultConfig,
    }
}
