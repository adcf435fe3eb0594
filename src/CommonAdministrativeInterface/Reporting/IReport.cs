using System.Windows.Media;

namespace CommonAdministrativeInterface.Reporting
{
    /// <summary>
    /// A report is a specific textual view of some data, which shall not be visible in the common GUI.
    /// </summary>
    public interface IReport
    {
        /// <summary>
        /// Indicates whether this report will be supported by the given <see cref="IReportable"/>.
        /// </summary>
        bool IsSupportedReport(IReportable reportable);

        /// <summary>
        /// Invokes the report log. See <see cref="IReportable.GetReportData{T}"/>
        /// </summary>
        void ShowReport(IReportable reportable);

        /// <summary>
        /// Image shown to choose this report. Its size and format are left to the implementer.
        /// </summary>
        ImageSource Icon { get; }
    }
}
