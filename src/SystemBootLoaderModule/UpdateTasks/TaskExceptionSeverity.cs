namespace SystemBootLoaderModule.UpdateTasks
{
    /// <summary>
    /// Severity of a failed update task, from a note to an error.
    /// </summary>
    public enum TaskExceptionSeverity
    {
        DEBUG,
        INFO,
        WARN,
        ERROR
    }
}
