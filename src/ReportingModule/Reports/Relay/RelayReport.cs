/*
 * Builds a relay configuration report from a ConfigReportRelaySource, fills its DevExpress layout
 * with localized text, and opens it in a report window. The language strings are picked by the
 * source's header and sub-header keys. Report items are sorted by group, then by property order.
 * They feed the main report, and the subset whose GroupKey is "aaaFirstGroup" also feeds a
 * group-header subreport. The custom images feed the page-header subreport.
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

namespace ReportingModule.Reports.Relay
{
    /// <summary>
    /// The MEF export as IReport lets a composition container find this report alongside the other
    /// IReport implementations.
    /// </summary>
    [Export(typeof (IReport))]
    public class RelayReport : AbstractReport<ConfigReportRelaySource>
    {
        private readonly GlobalResourceDictionary grd = new GlobalResourceDictionary();

        public RelayReport()
        {
        }

        public override void InnerShowReport(ConfigReportRelaySource reportSource)
        {
            // All header, footer and hint labels below take their text from the first LanguageItem
            // only; First throws if the language source yields no items.
            var languageReportSource = new LanguageReportSource
            {
                ReportType = reportSource.HeaderTitleKey,
                ReportSubHeaderKey = reportSource.SubHeaderTitleKey
            };
            LanguageItem languageItem = languageReportSource.ReportData.First();
            // Sorting is by GroupOrder, then PropsOrder: items (1,2), (1,1), (0,5) come out as
            // (0,5), (1,1), (1,2); the LINQ query is deferred, so it runs again each time the
            // report or subreport enumerates it.
            var mainData = new Tuple<IEnumerable<ReportItem>, IEnumerable<LanguageItem>, IEnumerable<CustomImageSource>>
            (
                reportSource.ReportData.OrderBy(d => d.GroupOrder).ThenBy(d => d.PropsOrder),
                languageReportSource.ReportData,
                GetCustomImages()
            );
            var report = new DevExRelayReport { DataSource = mainData.Item1 };

            // The page-header subreport is searched for through nested controls, and each later
            // lookup is cast with "as", so a layout without these controls ends in a
            // NullReferenceException.
            XRSubreport customImageSubReport = (report.Bands[BandKind.PageHeader].FindControl("xrSubreportPageHeader", true) as XRSubreport);
            customImageSubReport.ReportSource.DataSource = mainData.Item3;

            // Only the first custom image decides which label set gets filled; the default-image
            // layout also shows the custom-logo hint, and First throws if GetCustomImages returns
            // no images.
            if (mainData.Item3.First().IsDefaultImage)
            {
                customImageSubReport.ReportSource.FindControl("xrLabel6", false).Text = languageItem.Header;
                // The draft marker appears only when the source reports unsaved changes; otherwise
                // the label is cleared.
                customImageSubReport.ReportSource.FindControl("xrLabel7", false).Text = (reportSource.HasChanges) ? languageItem.Draft : "";
                customImageSubReport.ReportSource.FindControl("xrLabel5", false).Text = languageItem.CustomLogoHint;
            }
            else
            {
                customImageSubReport.ReportSource.FindControl("xrLabel10", false).Text = languageItem.Header;
                customImageSubReport.ReportSource.FindControl("xrLabel11", false).Text = (reportSource.HasChanges) ? languageItem.Draft : "";
            }

            var subFirstGroup = (report.Bands["GroupHeader1"].FindControl("xrSubreportFirstGroup", true) as XRSubreport);
            // The subreport gets only the items whose GroupKey equals "aaaFirstGroup", still in
            // the sorted order above.
            subFirstGroup.ReportSource.DataSource = mainData.Item1.Where(r => r.GroupKey.Equals("aaaFirstGroup"));
            subFirstGroup.ReportSource.FindControl("xrLabelSubHeader", false).Text = (languageItem.SubHeader);

            // The creation time is the local time when the report is built, formatted for the
            // current culture.
            report.Bands["GroupHeader1"].Controls["xrLabel31"].Text = System.DateTime.Now.ToString(CultureInfo.CurrentCulture);
            report.Bands["GroupHeader1"].Controls["xrLabelCreatedBy"].Text = languageItem.CreatedBy;
            report.Bands["GroupHeader1"].Controls["xrLabelCreatedOn"].Text = languageItem.CreatedOn;
            report.Bands["GroupHeader1"].Controls["xrLabel5"].Text = reportSource.InvokingUser;

            // The footer subreport sits in the report footer band and is found there without
            // searching nested controls.
            XRSubreport subReportFooter = report.Bands.GetBandByType(typeof(ReportFooterBand)).FindControl("xrSubreportFooter", false) as XRSubreport;
            subReportFooter.ReportSource.FindControl("xrLabelRemarks", false).Text = (languageItem.Remarks);
            subReportFooter.ReportSource.FindControl("xrLabelDate", false).Text = (languageItem.Date);
            subReportFooter.ReportSource.FindControl("xrLabelSignature", false).Text = (languageItem.Signature);
            // The footer shows the localized version caption followed by the inherited
            // ReportVersion value, with a space between them.
            subReportFooter.ReportSource.FindControl("xrLabelVersion", false).Text = (languageItem.ReportVersion + " " + ReportVersion);

            // The window's view model receives the finished report, and the window is kept in the
            // inherited ReportWindow property before it is shown.
            var window = new ReportWindow();
            window.Title = i18nString["titleReportWindow"] as string;
            ((ReportMainWindowViewModel)window.DataContext).Report = report;
            ReportWindow = window;
            window.Show();
        }

        public override ImageSource Icon
        {
            // The icon comes from the global resource dictionary; the "as" cast yields null if the
            // entry is not an ImageSource.
            get { return grd["ico_report_new"] as ImageSource; }
        }
    }
}
