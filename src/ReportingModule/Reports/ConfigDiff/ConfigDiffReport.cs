/*
 * Builds a configuration difference report with DevExpress and opens it in a report window, and
 * MEF exports it as an IReport. InnerShowReport gets localized texts from a LanguageReportSource
 * and sorts the source rows by group order and then property order. It binds those rows to a
 * DevExConfigDiffReport and writes the localized texts and user details into labels found by name
 * in its bands and subreports. It then hands the report to a new ReportWindow's view model. Icon
 * reads its image from a shared resource dictionary.
 */
using System.ComponentModel.Composition;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using CommonAdministrativeInterface.Reporting;
using CommonUIInterface.GlobalResources;
using DevExpress.XtraReports.UI;

namespace ReportingModule.Reports.ConfigDiff
{
    /// <summary>
    /// The config diff report
    /// </summary>
    [Export(typeof(IReport))]
    public class ConfigDiffReport : AbstractReport<ConfigDiffReportSource>
    {
        /// <summary>
        /// Each report instance creates its own resource dictionary, which only the Icon getter
        /// reads.
        /// </summary>
        private GlobalResourceDictionary grd = new GlobalResourceDictionary();

        /// <inheritdoc />
        public override void InnerShowReport(ConfigDiffReportSource reportSource)
        {
            // language
            LanguageReportSource lrs = new LanguageReportSource()
            {
                ReportType = reportSource.HeaderTitleKey,
                ReportSubHeaderKey = reportSource.SubHeaderTitleKey
            };
            // Only the first language row supplies the label texts set below.
            var language = lrs.ReportData.First();

            // data 
            var data = new
            {
                ReportData = reportSource.ReportData.OrderBy(i => i.GroupOrder).ThenBy(i => i.PropsOrder),
                ReportLanguage = lrs.ReportData,
                ReportCustomImages = GetCustomImages()
            };

            // objects
            DevExConfigDiffReport devExConfigDiffReport = new DevExConfigDiffReport()
            {
                DataSource = data.ReportData
            };

            // The page header looks for the subreport among nested controls, while the footer
            // lookup further down searches only direct children.
            XRSubreport subReportPageHeader = devExConfigDiffReport.Bands[BandKind.PageHeader].FindControl("xrSubreportPageHeader", true) as XRSubreport;
            subReportPageHeader.ReportSource.DataSource = data.ReportCustomImages;

            // The header subreport has two label layouts, and the first custom image decides which
            // layout is filled.
            if (data.ReportCustomImages.First().IsDefaultImage)
            {
                subReportPageHeader.ReportSource.FindControl("xrLabel6", false).Text = language.Header;
                // The draft marker shows only when the source reports changes; otherwise the label
                // is empty.
                subReportPageHeader.ReportSource.FindControl("xrLabel7", false).Text = reportSource.HasChanges ? language.Draft : "";
                subReportPageHeader.ReportSource.FindControl("xrLabel5", false).Text = language.CustomLogoHint;
            }
            else
            {
                // With a custom image, no logo hint label is filled.
                subReportPageHeader.ReportSource.FindControl("xrLabel10", false).Text = language.Header;
                subReportPageHeader.ReportSource.FindControl("xrLabel11", false).Text = reportSource.HasChanges ? language.Draft : "";
            }
            // The creation time is taken when the report is built and formatted in the current
            // culture.
            devExConfigDiffReport.Bands["GroupHeader1"].Controls["xrLabel31"].Text = global::System.DateTime.Now.ToString(CultureInfo.CurrentCulture);
            devExConfigDiffReport.Bands["GroupHeader1"].Controls["xrLabelCreatedBy"].Text = language.CreatedBy;
            devExConfigDiffReport.Bands["GroupHeader1"].Controls["xrLabelCreatedOn"].Text = language.CreatedOn;
            devExConfigDiffReport.Bands["GroupHeader1"].Controls["xrLabel5"].Text = reportSource.InvokingUser;
            devExConfigDiffReport.Bands["groupHeaderBand2"].Controls["xrLabelDescription"].Text = language.Description;
            // Both value column headings reuse the localized word for value with a suffix, for
            // example "Value 1" and "Value 2", so the unit label holds the second value heading.
            devExConfigDiffReport.Bands["groupHeaderBand2"].Controls["xrLabelValue"].Text = language.Value + " 1";
            devExConfigDiffReport.Bands["groupHeaderBand2"].Controls["xrLabelUnit"].Text = language.Value + " 2";

            XRSubreport subReportPageFooter = devExConfigDiffReport.Bands[BandKind.PageFooter].FindControl("xrSubreportFooter", false) as XRSubreport;
            subReportPageFooter.ReportSource.FindControl("xrLabelRemarks", false).Text = language.Remarks;
            subReportPageFooter.ReportSource.FindControl("xrLabelDate", false).Text = language.Date;
            subReportPageFooter.ReportSource.FindControl("xrLabelSignature", false).Text = language.Signature;
            // The version text is the localized prefix, a space, then ReportVersion.
            subReportPageFooter.ReportSource.FindControl("xrLabelVersion", false).Text = language.ReportVersion + " " + ReportVersion;

            // output
            ReportWindow reportWindow = new ReportWindow();
            reportWindow.Title = i18nString["titleReportWindow"] as string;
            ((ReportMainWindowViewModel)reportWindow.DataContext).Report = devExConfigDiffReport;

            // The window is stored in the ReportWindow member before it is shown.
            ReportWindow = reportWindow;
            reportWindow.Show();
        }

        /// <inheritdoc />
        public override ImageSource Icon
        {
            get
            {
                // The icon is looked up on every get, and the as cast gives null when the entry is
                // not an ImageSource.
                return grd["ico_report_new"] as ImageSource;
            }
        }
    }
}
