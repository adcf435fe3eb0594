using System;

namespace CommonAdministrativeInterface.Reporting
{
    /// <summary>
    /// Anything that can supply report data. Call IsSupportedReportType before GetReportData.
    /// </summary>
    public interface IReportable
    {
        /// <summary>
        /// Determines whether this reportable object supports the given report type. 
        /// </summary>
        /// <typeparam name="T">The report type</typeparam>
        bool IsSupportedReportType<T>() where T : IReportSource; 

        /// <summary>
        /// Provides the data for a specific report source. Check <see cref="IReportable.IsSupportedReportType{T}"/> whether this object can handle the report type request.
        /// </summary>
        /// <typeparam name="T">The report type</typeparam>
        T GetReportData<T>() where T : IReportSource;

        /// <summary>
        /// Raised when the set of supported report types changes, so callers should check support
        /// again.
        /// </summary>
        event EventHandler SupportedReportTypeChanged;
    }
}
