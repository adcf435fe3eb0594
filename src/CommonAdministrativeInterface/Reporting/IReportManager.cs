using System.Collections.Generic;

namespace CommonAdministrativeInterface.Reporting
{
    /// <summary>
    /// Catches all <see cref="IReport"/>-instances and provides access to them.
    /// </summary>
    public interface IReportManager
    {
        /// <summary>
        /// Provides all <see cref="IReport"/>-instances.
        /// </summary>
        IEnumerable<IReport> AllReports { get; }
    }
}
