/*
 * Builds and opens a Modbus register report in a DevExModbusReport layout. It keeps the register
 * items in the order the source provides. Captions come from the first LanguageItem of a
 * LanguageReportSource built from the source's header keys. The page-header subreport is filled
 * from the custom images, and the group headers receive the timestamp, the invoking user and the
 * register column headings. If the layout has an embedded configuration subreport, it is bound to
 * the source's configuration data and given its own header and column captions. The footer shows
 * remarks, date, signature and a version string built from the fixed layout version, and the
 * report opens in a new ReportWindow.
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
using System.Windows;
using System.Windows.Media;

namespace ReportingModule.Reports.Modbus
{
    /// <summary>
    /// Export for clientside report exporting
    /// </summary>
    [Export(typeof(IReport))]
    public class ModbusReport : AbstractReport<ModbusReportSource>
    {
        //  Resources
        GlobalResourceDictionary grd = new GlobalResourceDictionary();

        /// <summary>
        /// ModbusReport ctor
        /// </summary>
        public ModbusReport() { }


        /// <summary>
        /// create and show the report
        /// </summary>
        public override void InnerShowReport(ModbusReportSource reportSource)
        {
            // Only ReportType and ReportSubHeaderKey are set from the source; this method never
            // reads the sub-header key back.
            LanguageReportSource lrs = new LanguageReportSource()
            {
                ReportType = reportSource.HeaderTitleKey,
                ReportSubHeaderKey = reportSource.SubHeaderTitleKey,
            };

            // First() throws InvalidOperationException if the language source yields no items;
            // every caption below comes from this one item.
            LanguageItem defaultLanguageItem = lrs.ReportData.First();

            //  Combine report data, language data and custom images
            var combinedData = new Tuple<IEnumerable<ReportModbusItem>, IEnumerable<LanguageItem>, IEnumerable<CustomImageSource>>
                (reportSource.ReportData, lrs.ReportData, GetCustomImages());

            // Register items are bound without sorting, so the rows keep the source's order.
            DevExModbusReport devReport = new DevExModbusReport();
            //  set the data
            devReport.DataSource = combinedData.Item1;

            // Found by a recursive search within the page-header band; the layout must contain it,
            // because the result is used without a null check.
            var pageHeaderSubreport = (devReport.Bands[DevExpress.XtraReports.UI.BandKind.PageHeader].FindControl("xrSubreportPageHeader", true) as DevExpress.XtraReports.UI.XRSubreport);
            pageHeaderSubreport.ReportSource.DataSource = combinedData.Item3;
            // A default first image fills labels 6, 7 and 5, including the custom-logo hint, while
            // a custom image fills labels 10 and 11 only. The draft text is shown only when
            // HasChanges is true; otherwise the label is set to an empty string.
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

            // This lookup searches the whole report recursively rather than a single band. The
            // null check makes the subreport optional, so a layout without it skips the whole
            // block.
            DevExpress.XtraReports.UI.XRSubreport configSubreport = devReport.FindControl("xrConfigSubreport", true) as DevExpress.XtraReports.UI.XRSubreport;
            if (configSubreport != null)
            {
                // A null ConfigData leaves the subreport with a null data source instead of
                // throwing.
                configSubreport.ReportSource.DataSource = reportSource.ConfigData?.ReportData;
                // The value is the string "True", not a boolean, and the subreport layout must
                // define a parameter with this exact name.
                configSubreport.ReportSource.Parameters["NotVisibleInSubreport"].Value = "True";
                // This header caption comes from the i18nString resource rather than from the
                // language item, and it becomes null if the entry is not a string.
                configSubreport.ReportSource.Bands["GroupHeader2"].Controls["xrLabelHeader"].Text = (i18nString["lblHeaderConfigModbus"] as string);
                configSubreport.ReportSource.Bands["groupHeaderBand2"].Controls["xrLabelDescription"].Text = defaultLanguageItem.Description;
                configSubreport.ReportSource.Bands["groupHeaderBand2"].Controls["xrLabelValue"].Text = defaultLanguageItem.Value;
                configSubreport.ReportSource.Bands["groupHeaderBand2"].Controls["xrLabelUnit"].Text = defaultLanguageItem.Unit;
            }

            //  Fill GroupHeaderBand
            devReport.Bands["GroupHeader1"].Controls["xrLabel31"].Text = DateTime.Now.ToString(CultureInfo.CurrentCulture);
            // Creation captions; the timestamp set just above is formatted with the current
            // culture.
            devReport.Bands["GroupHeader1"].Controls["xrLabelCreatedBy"].Text = defaultLanguageItem.CreatedBy;
            devReport.Bands["GroupHeader1"].Controls["xrLabelCreatedOn"].Text = defaultLanguageItem.CreatedOn;
            devReport.Bands["GroupHeader1"].Controls["xrLabel5"].Text = reportSource.InvokingUser;

            // Column headings for the register table: name, number, data type, source and info.
            devReport.Bands["groupHeaderBand2"].Controls["xrLabelName"].Text = defaultLanguageItem.MB_RegisterName;
            devReport.Bands["groupHeaderBand2"].Controls["xrLabelNo"].Text = defaultLanguageItem.MB_RegisterNo;
            devReport.Bands["groupHeaderBand2"].Controls["xrLabelType"].Text = defaultLanguageItem.MB_DataType;
            devReport.Bands["groupHeaderBand2"].Controls["xrLabelSource"].Text = defaultLanguageItem.MB_DataSrc;
            devReport.Bands["groupHeaderBand2"].Controls["xrLabelInfo"].Text = defaultLanguageItem.MB_Info;
            //  Fill last page
            DevExpress.XtraReports.UI.XRSubreport subreportFooter = devReport.Bands[DevExpress.XtraReports.UI.BandKind.ReportFooter].FindControl("xrSubreportFooter", false) as DevExpress.XtraReports.UI.XRSubreport;
            
            //  Control labels
            subreportFooter.ReportSource.FindControl("xrLabelRemarks", false).Text = defaultLanguageItem.Remarks;
            // Footer captions all come from the same default language item.
            subreportFooter.ReportSource.FindControl("xrLabelDate", false).Text = defaultLanguageItem.Date;
            subreportFooter.ReportSource.FindControl("xrLabelSignature", false).Text = defaultLanguageItem.Signature;
            // With the version defined below, this gives the localized version caption followed by
            // " 1.2".
            subreportFooter.ReportSource.FindControl("xrLabelVersion", false).Text = defaultLanguageItem.ReportVersion + " " + ReportVersion;

            //  Start new report window
            ReportWindow reportWindow = new ReportWindow() { Title = (i18nString["titleReportWindow"] as string) };
            (reportWindow.DataContext as ReportMainWindowViewModel).Report = devReport;
            // The window is stored on the base class before Show is called.
            base.ReportWindow = reportWindow;
            reportWindow.Show();
        }

        /// <summary>
        /// The Layout Version
        /// </summary>
        public override string ReportVersion
        {
            get
            {
                // A fixed layout version that is appended to the footer's version label.
                return "1.2";
            }
        }


        /// <summary>
        /// Report icon
        /// </summary>
        public override ImageSource Icon
        {
            get
            {
                // Looks up the Modbus icon by key; the as cast yields null when the entry is not
                // an ImageSource.
                return grd["ico_report_modbus"] as ImageSource;
            }
        }

    }
}
