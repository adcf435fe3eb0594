namespace SystemBootLoaderModule.UpdateTasks
{
    /// <summary>
    /// State of one update task, as the tasks report it and the wizard shows it.
    /// </summary>
    public enum UpdateTaskState
    {
        Unknown = 0,
        Waiting,
        Pending,
        Ready,
        Running,
        DoneOK,
        DoneError,
        Ignore,
        Disabled
    }
}
