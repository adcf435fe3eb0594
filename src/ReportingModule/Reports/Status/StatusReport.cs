/*
 * Builds a status report from a StatusReportSource, fills a DevExpress layout with localized text,
 * and shows it in a report window. The steps follow those of the relay report, with three
 * differences. The image subreport is found in the report header, and the draft labels are always
 * emptied. There is no group subreport, and the footer subreport is looked up in the top margin
 * band.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Globalization;
using System.Linq;
using System.Windows.Media;
using CommonAdministrativeInterface.Reporting;
using CommonUIInterface.GlobalResources;
using DevExpress.XtraReports.UI;

namespace ReportingModule.Reports.Status
{
    /// <summary>
    /// Exported to MEF as an IReport so a composition container can discover it.
    /// </summary>
    [Export(typeof(IReport))]
    public class StatusReport : AbstractReport<global::CommonAdministrativeInterface.Reporting.StatusReportSource>
    {
        private readonly GlobalResourceDictionary grd = new GlobalResourceDictionary();

        public StatusReport()
        {
        }

        public override void InnerShowReport(global::CommonAdministrativeInterface.Reporting.StatusReportSource reportSource)
        {
            LanguageReportSource languageReportSource = new LanguageReportSource
            {
                ReportType = reportSource.HeaderTitleKey,
                ReportSubHeaderKey = reportSource.SubHeaderTitleKey
            };
            // Every localized label below uses just this first item; First throws when the
            // language source is empty.
            LanguageItem languageItem = languageReportSource.ReportData.First<LanguageItem>();
            // Report items are ordered by GroupOrder, then PropsOrder; for example, (2,1), (1,3),
            // (1,2) become (1,2), (1,3), (2,1).
            var mainData = new Tuple<IEnumerable<ReportItem>, IEnumerable<LanguageItem>, IEnumerable<CustomImageSource>>
            (
                reportSource.ReportData.OrderBy(d => d.GroupOrder).ThenBy(d => d.PropsOrder),
                languageReportSource.ReportData,
                GetCustomImages()
            );


            DevExStatusReport report = new DevExStatusReport { DataSource = mainData.Item1 };
            // The image subreport is searched for, nested controls included, in the report header
            // band; an absent or differently typed control leaves null and the next line throws.
            XRSubreport customImageSubReport = (report.Bands[BandKind.ReportHeader].FindControl("xrSubreportPageHeader", true) as XRSubreport);
            customImageSubReport.ReportSource.DataSource = mainData.Item3;

            // The first custom image's IsDefaultImage flag chooses the label set; only the default
            // layout gets the logo hint text.
            if (mainData.Item3.First().IsDefaultImage)
            {
                customImageSubReport.ReportSource.FindControl("xrLabel6", false).Text = languageItem.Header;
                // The draft label is always cleared here, whatever the source's change state.
                customImageSubReport.ReportSource.FindControl("xrLabel7", false).Text = "";
                customImageSubReport.ReportSource.FindControl("xrLabel5", false).Text = languageItem.CustomLogoHint;
            }
            else
            {
                customImageSubReport.ReportSource.FindControl("xrLabel10", false).Text = languageItem.Header;
                customImageSubReport.ReportSource.FindControl("xrLabel11", false).Text = "";
            }

            // The timestamp is the local time when the report is built, formatted with the current
            // culture.
            report.Bands["GroupHeader1"].Controls["xrLabel31"].Text = System.DateTime.Now.ToString(CultureInfo.CurrentCulture);
            report.Bands["GroupHeader1"].Controls["xrLabelCreatedBy"].Text = languageItem.CreatedBy;
            report.Bands["GroupHeader1"].Controls["xrLabelCreatedOn"].Text = languageItem.CreatedOn;
            report.Bands["GroupHeader1"].Controls["xrLabel5"].Text = reportSource.InvokingUser;

            // The footer subreport is looked up directly in the top margin band, without a nested
            // search.
            XRSubreport subReportFooter = (report.Bands.GetBandByType(typeof(TopMarginBand)).FindControl("xrSubreportFooter", false) as XRSubreport);
            subReportFooter.ReportSource.FindControl("xrLabelRemarks", false).Text = (languageItem.Remarks);
            subReportFooter.ReportSource.FindControl("xrLabelDate", false).Text = (languageItem.Date);
            subReportFooter.ReportSource.FindControl("xrLabelSignature", false).Text = (languageItem.Signature);
            // The version text joins the localized caption and the inherited ReportVersion with a
            // single space.
            subReportFooter.ReportSource.FindControl("xrLabelVersion", false).Text = (languageItem.ReportVersion + " " + ReportVersion);

            // The view model holds the report, and the window is stored in ReportWindow before it
            // is displayed.
            var window = new ReportWindow();
            window.Title = i18nString["titleReportWindow"] as string;
            ((ReportMainWindowViewModel)window.DataContext).Report = report;
            ReportWindow = window;
            window.Show();
        }

        public override ImageSource Icon
        {
            // The "as" cast returns null when the resource entry is not an ImageSource.
            get { return grd["ico_report_new"] as ImageSource; }
        }
    }
}
