namespace SystemBootLoaderModule.UpdateTasks
{
    /// <summary>
    /// Kind of an update task; the wizard groups its rows and names the current action by it.
    /// </summary>
    public enum TaskTypeEnum
    {
        Unknown = 0,
        SaveConfig,
        ComCard,
        ComCardPro,
        MonitorCard,
        RelayCard,
        TempProcCard,
        WaitForEvent,
        WaitForEventPro,
        LoadConfig,
        ResetConfig
    }
}
