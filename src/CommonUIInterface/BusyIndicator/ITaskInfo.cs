/*
 * Handle a busy task uses to report percentage progress and poll for abort.
 */
namespace CommonUIInterface.BusyIndicator
{
    public interface ITaskInfo
    {
        void ReportProgress(int percentage);
        void ReportProgress(string msg, int percentage);
        
        bool ShouldAbort { get; }
    }
}
