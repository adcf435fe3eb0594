/*
 * Builds and opens a configuration report. InnerShowReport loads localized captions through a
 * LanguageReportSource and takes its first LanguageItem as the text for every caption. It binds
 * the sorted report items to a DevExConfigReport layout. The page-header subreport receives the
 * custom images, the first-group subreport receives a filtered slice of the items, and the
 * group-header and footer labels receive captions, the invoking user and a version string. Every
 * control is looked up by name, so the layout must contain each named band and control. The
 * finished report is handed to a new ReportWindow's view model, stored in the base ReportWindow
 * property and shown.
 */
using CommonAdministrativeInterface.Reporting;
using CommonUIInterface.GlobalResources;
using log4net;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Drawing.Printing;
using System.Globalization;
using System.Linq;
using System.Windows.Media;

namespace ReportingModule.Reports.Config
{
    /// <summary>
    /// Export for clientside report exporting
    /// </summary>
    [Export(typeof(IReport))]
    public class ConfigReport : AbstractReport<ConfigReportSource>
    {
        //  Resources
        readonly GlobalResourceDictionary grd = new GlobalResourceDictionary();

        /// <summary>
        /// ConfigReport ctor
        /// </summary>
        public ConfigReport() {}


        /// <summary>
        /// create and show the report
        /// </summary>
        public override void InnerShowReport(ConfigReportSource reportSource)
        {
            // The source's header and sub-header keys are copied here; the sub-header key is
            // tested again below to decide whether the first-group margins are visible.
            LanguageReportSource lrs = new LanguageReportSource()
            {
                ReportType = reportSource.HeaderTitleKey,
                ReportSubHeaderKey = reportSource.SubHeaderTitleKey,
            };

            // First() throws InvalidOperationException if the language source yields no items;
            // only this first item supplies caption text below.
            LanguageItem defaultLanguageItem = lrs.ReportData.First();

            //  Combine ordered report data, language data and custom images
            var combinedData = new Tuple<IEnumerable<ReportItem>, IEnumerable<LanguageItem>, IEnumerable<CustomImageSource>>
                (reportSource.ReportData.OrderBy(d => d.GroupOrder).ThenBy(d => d.PropsOrder), lrs.ReportData, GetCustomImages());

            // Items are sorted by GroupOrder, then by PropsOrder within equal groups, so items
            // with orders (2, 1), (1, 5) and (1, 3) come out as (1, 3), (1, 5), (2, 1).
            DevExConfigReport devReport = new DevExConfigReport();
            //  set the data
            devReport.DataSource = combinedData.Item1;
            
            // Found by a recursive search within the page-header band; the layout must contain it,
            // because the result is used without a null check.
            var pageHeaderSubreport = (devReport.Bands[DevExpress.XtraReports.UI.BandKind.PageHeader].FindControl("xrSubreportPageHeader", true) as DevExpress.XtraReports.UI.XRSubreport);
            pageHeaderSubreport.ReportSource.DataSource = combinedData.Item3;
            // The first custom image decides which labels are filled. A default image fills labels
            // 6, 7 and 5, including the custom-logo hint, while a custom image fills labels 10 and
            // 11 with no hint. The draft text appears only when the source has changes; otherwise
            // the label is set to an empty string.
            if (((IEnumerable<CustomImageSource>)combinedData.Item3).First().IsDefaultImage)
            {
                pageHeaderSubreport.ReportSource.FindControl("xrLabel6", false).Text = defaultLanguageItem.Header;
                pageHeaderSubreport.ReportSource.FindControl("xrLabel7", false).Text = reportSource.HasChanges ? defaultLanguageItem.Draft : "";
                pageHeaderSubreport.ReportSource.FindControl("xrLabel5", false).Text = defaultLanguageItem.CustomLogoHint;
            }
            else
            {
                pageHeaderSubreport.ReportSource.FindControl("xrLabel10", false).Text = defaultLanguageItem.Header;
                pageHeaderSubreport.ReportSource.FindControl("xrLabel11", false).Text = reportSource.HasChanges ? defaultLanguageItem.Draft : "";
            }
            DevExpress.XtraReports.UI.XRSubreport subreportFirstGroup = devReport.Bands["GroupHeader1"].FindControl("xrSubreportFirstGroup", true) as DevExpress.XtraReports.UI.XRSubreport;
            // The first-group subreport gets only the items whose GroupKey equals "aaaFirstGroup",
            // still in sorted order; the Where query is deferred and runs when the subreport reads
            // it.
            subreportFirstGroup.ReportSource.DataSource = combinedData.Item1.Where(r => r.GroupKey.Equals("aaaFirstGroup"));

            //  SubHeader
            subreportFirstGroup.ReportSource.FindControl("xrLabelSubHeader", false).Text = defaultLanguageItem.SubHeader;
            // Both margin bands are shown only when a sub-header key was given; a null or empty
            // key hides them.
            subreportFirstGroup.ReportSource.Bands[DevExpress.XtraReports.UI.BandKind.TopMargin].Visible = !string.IsNullOrEmpty(lrs.ReportSubHeaderKey);
            subreportFirstGroup.ReportSource.Bands[DevExpress.XtraReports.UI.BandKind.BottomMargin].Visible = !string.IsNullOrEmpty(lrs.ReportSubHeaderKey);


            //  Fill GroupHeaderBand
            devReport.Bands["GroupHeader1"].Controls["xrLabel31"].Text = DateTime.Now.ToString(CultureInfo.CurrentCulture);
            // This xrLabel5 belongs to GroupHeader1 and is separate from the page-header
            // subreport's xrLabel5; it receives the invoking user below.
            devReport.Bands["GroupHeader1"].Controls["xrLabelCreatedBy"].Text = defaultLanguageItem.CreatedBy;
            devReport.Bands["GroupHeader1"].Controls["xrLabelCreatedOn"].Text = defaultLanguageItem.CreatedOn;
            devReport.Bands["GroupHeader1"].Controls["xrLabel5"].Text = reportSource.InvokingUser;

            // Column headings for the description, value and unit columns of the item rows.
            devReport.Bands["groupHeaderBand2"].Controls["xrLabelDescription"].Text = defaultLanguageItem.Description;
            devReport.Bands["groupHeaderBand2"].Controls["xrLabelValue"].Text = defaultLanguageItem.Value;
            devReport.Bands["groupHeaderBand2"].Controls["xrLabelUnit"].Text = defaultLanguageItem.Unit;
            
            //  Fill last page
            DevExpress.XtraReports.UI.XRSubreport subreportFooter = devReport.Bands[DevExpress.XtraReports.UI.BandKind.ReportFooter].FindControl("xrSubreportFooter", false) as DevExpress.XtraReports.UI.XRSubreport;
            
            //  Control labels
            subreportFooter.ReportSource.FindControl("xrLabelRemarks", false).Text = defaultLanguageItem.Remarks;
            subreportFooter.ReportSource.FindControl("xrLabelDate", false).Text = defaultLanguageItem.Date;
            subreportFooter.ReportSource.FindControl("xrLabelSignature", false).Text = defaultLanguageItem.Signature;
            // The label shows the localized version caption, a space, and then the value of the
            // ReportVersion property.
            subreportFooter.ReportSource.FindControl("xrLabelVersion", false).Text = defaultLanguageItem.ReportVersion + " " + ReportVersion;

            //  Start new report window
            ReportWindow reportWindow = new ReportWindow();
            // The as cast gives a null title when the resource entry is missing or is not a
            // string.
            reportWindow.Title = (i18nString["titleReportWindow"] as string);
            //  Set view model and show
            (reportWindow.DataContext as ReportMainWindowViewModel).Report = devReport;
            // The window is stored on the base class before Show is called.
            base.ReportWindow = reportWindow;
            reportWindow.Show();
        }

        /// <summary>
        /// Report icon
        /// </summary>
        public override ImageSource Icon
        {
            get
            {
                // Looks up the icon by key in the resource dictionary; the as cast yields null
                // when the entry is not an ImageSource.
                return grd["ico_report_new"] as ImageSource;
            }
        }

    }
}
