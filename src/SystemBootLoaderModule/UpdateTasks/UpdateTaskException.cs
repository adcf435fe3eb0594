using System;

namespace SystemBootLoaderModule.UpdateTasks
{
    public class UpdateTaskException : Exception
    {
        public UpdateTaskException(Exception e, UpdateTask ut, TaskExceptionSeverity _severity = TaskExceptionSeverity.DEBUG, bool cancelUpdate = false, string note = null)
        {
            BaseException = e;
            Task = ut;
            CancelUpdate = cancelUpdate;
            Note = note;
            Severity = _severity;
        }

        public Exception BaseException { get; private set; }
        public UpdateTask Task { get; private set; }
        public bool CancelUpdate { get; private set; }
        public string Note { get; private set; }

        public TaskExceptionSeverity Severity { get; set; }

        public override string ToString()
        {
            if (BaseException != null)
            {
                return string.Format("Task: {0}, CancelUpdate: {1}, Note: {2}, Exception: {3}", Task, CancelUpdate, Note, BaseException.Message);
            }

            return string.Format("Task: {0}, CancelUpdate: {1}, Note: {2}", Task, CancelUpdate, Note);
        }
    }
}
