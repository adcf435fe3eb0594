using System;

namespace SystemBootLoaderModule.UpdateTasks;

/// <summary>
/// This class describes a model for the current state of the complete update.
/// </summary>
public class UpdateEventArgs : EventArgs
{
    /// <summary>
    /// The exception is fixed at creation. Message, state and percent can be set afterwards.
    /// </summary>
    public UpdateEventArgs(Exception e = null)
    {
        UpdateException = e;
    }

    public Exception UpdateException { get; }

    public string UpdateMessage { get; set; }

    public UpdateTaskState State { get; set; }

    public double Percent { get; set; }

    public override string ToString()
    {
        return $"State: {State}, Message: {UpdateMessage}, Progress: {Percent}" +
               (UpdateException != null
                   ? $", Exception: {UpdateException.ToString()}"
                   : "");
    }
}
