/*
 * Report source carrying a sequence of ReportItem entries, with fixed header and subheader title
 * keys set in its only constructor.
 */
using CommonAdministrativeInterface.Reporting;
using System.Collections.Generic;

namespace CommonAdministrativeInterface.Reporting
{
    public class StatusReportSource : AbstractReportSource
    {
        public IEnumerable<ReportItem> ReportData { get; private set; }
        public StatusReportSource(IEnumerable<ReportItem> reportData)
        {
            ReportData = reportData;
            HeaderTitleKey = "lblHeaderStatusReport";
            SubHeaderTitleKey = "lblSubHeaderMonitorInformation";
        }
    }
}
