/*
 * Builds a DevExpress system inventory report from a SystemInventoryReportSource and shows it in a
 * ReportWindow. CreateReport pads the inventory items so that each rack from 1 up to the highest
 * rack number has rows for slots 1 through 14, sorts them by rack and slot, and binds them to a
 * DevExSystemInventoryReport. It then fills the header, column, logo subreport and footer labels
 * from a LanguageItem, the i18n resource dictionary and the object currently focused in
 * IObjectFocusManager. Finally it hosts the report in a visible or zero-size window and stores
 * that window in ReportWindow, where GetDocumentPreviewControl looks up its preview control.
 */
using CommonAdministrativeInterface;
using CommonAdministrativeInterface.Reporting;
using CommonDeviceInterface.Device;
using CommonDeviceInterface.DeviceFunctions;
using CommonDeviceInterfaces.Device;
using CommonServiceLocator;
using CommonUIInterface.GlobalResources;
using CommonUIInterfaces.I18n;
using DevExpress.XtraPrinting;
using DevExpress.XtraReports.UI;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.ComponentModel.Composition;

namespace ReportingModule.Reports.SystemInventory
{
    /// <summary>
    /// MEF exports the report as IReport and fills the imported i18nManager field, which
    /// CreateReport reads for every localized caption.
    /// </summary>
    [Export(typeof(IReport))]
    public class SystemInventoryReport: AbstractReport<SystemInventoryReportSource>, IReportWindowAccessable<SystemInventoryReportSource>
    {
        [Import]
        private Ii18nManager i18nManager;

        public object GetDocumentPreviewControl()
        {
            // Resolves the element by name in the window assigned at the end of CreateReport, so
            // it returns the preview control of the most recently created report.
            return ReportWindow.FindName("documentPreviewControl1");
        }

        private readonly GlobalResourceDictionary grd = new GlobalResourceDictionary();
        /// <summary>
        /// Resolved from the service locator when the instance is constructed, so the locator must
        /// be configured before the report is created.
        /// </summary>
        private readonly IObjectFocusManager _objectFocusManager = ServiceLocator.Current.GetInstance<IObjectFocusManager>();

        public SystemInventoryReport()
        {
        }

        public override void InnerShowReport(SystemInventoryReportSource reportSource)
        {
            // Always builds a visible window; passing false to CreateReport instead builds the
            // report in a zero-size window that is not activated.
            CreateReport(reportSource, true);
        }

        public void CreateReport(SystemInventoryReportSource reportSource, bool showReport)
        {
            LanguageReportSource languageData = new LanguageReportSource {ReportType = reportSource.HeaderTitleKey, ReportSubHeaderKey = reportSource.SubHeaderTitleKey };
            // Only the first language item supplies captions; First throws if ReportData is empty.
            LanguageItem languageItem = languageData.ReportData.First();
            Tuple<IEnumerable<SystemInventoryItem>, IEnumerable<LanguageItem>, IEnumerable<CustomImageSource>> reportData =
                new Tuple<IEnumerable<SystemInventoryItem>, IEnumerable<LanguageItem>, IEnumerable<CustomImageSource>>(reportSource.ReportData, languageData.ReportData,
                GetCustomImages());

            DevExSystemInventoryReport report = new DevExSystemInventoryReport();
            // ToList makes a new list, so placeholder rows are added without touching
            // reportSource.ReportData.
            var sortedList = reportData.Item1.ToList();
            if (sortedList.Count > 0)
            {
                byte maxRacks = reportData.Item1.Select(x => x.Rack).Max();

                // Example: items at rack 1 slots 1 and 3 and rack 2 slot 5 give maxRacks 2, so 12
                // empty rows are added for rack 1 and 13 for rack 2, 25 in all. Items in rack 0 or
                // in slots above 14 are kept but not padded around.
                for (byte iRack = 1; iRack <= maxRacks; iRack++)
                {
                    for (byte iSlot = 1; iSlot <= 14; iSlot++)
                    {
                        // Checks the original items, not sortedList, so duplicate rack and slot
                        // entries in the source stay as they are and each rack and slot pair is
                        // filled in at most once.
                        if (!reportData.Item1.Any(x => x.Rack == iRack && x.Slot == iSlot))
                        {
                            sortedList.Add(new SystemInventoryItem { Rack = iRack, Slot = iSlot });
                        }
                    }
                }
            }

            // OrderBy and ThenBy are stable, so items sharing a rack and slot keep their original
            // order.
            report.DataSource = sortedList.OrderBy(x => x.Rack).ThenBy(x => x.Slot);

            //set languate labels
            ResourceDictionary i18nString = i18nManager.GetResourceDictionary("SharedDictionaries_Gobal");
            report.Bands["GroupHeader2"].FindControl("xrLabelCreatedBy", true).Text = languageItem.CreatedBy;
            report.Bands["GroupHeader2"].FindControl("xrLabelCreatedByValue", true).Text = reportSource.InvokingUser;
            report.Bands["GroupHeader2"].FindControl("xrLabelCreatedOn", true).Text = languageItem.CreatedOn;
            report.Bands["GroupHeader2"].FindControl("xrLabelCreatedOnValue", true).Text = DateTime.Now.ToString(System.Globalization.CultureInfo.CurrentCulture);
            report.Bands["GroupHeader2"].FindControl("xrLabelSystemName", true).Text = i18nString["lblSystemName"] as string;
            // Shows "-" when nothing is focused or the focused object is not an IDevice.
            report.Bands["GroupHeader2"].FindControl("xrLabelSystemNameValue", true).Text = _objectFocusManager.FocusedObject is IDevice device ? device.DisplayName : "-";

            var connDevice = _objectFocusManager.FocusedObject as IConnectableDevice;
            // Connections whose name starts with "USB" get a connection-type caption instead of
            // the IP caption; the value shown is reportSource.ConnectionString in both cases.
            var ipOrConnectionLabel = connDevice != null && connDevice.ConnectionName.StartsWith("USB") ? "lblConnectionType" : "lblRptSystemIP";
            report.Bands["GroupHeader2"].FindControl("xrLabelSystemIP", true).Text = i18nString[ipOrConnectionLabel] as string;
            report.Bands["GroupHeader2"].FindControl("xrLabelSystemIPValue", true).Text = reportSource.ConnectionString;
            report.Bands["GroupHeader2"].FindControl("xrLabelMacAddress", true).Text = i18nString["lblMacAddress"] as string;
            report.Bands["GroupHeader2"].FindControl("xrLabelMacAddressValue", true).Text = reportSource.MacAddresses;
            report.Bands["GroupHeader2"].FindControl("xrLabelMSVersion", true).Text = i18nString["lblMachineStudioVersion"] as string;
            // Shows the version of the WPF application's resource assembly.
            report.Bands["GroupHeader2"].FindControl("xrLabelMSVersionValue", true).Text = Application.ResourceAssembly.GetName().Version.ToString();

            report.Parameters["RackNo"].Value = i18nString["lblRptMB_Rack"] as string;
            report.Bands[BandKind.PageHeader].FindControl("xrLabelSlot", true).Text = i18nString["lblRptMB_Slot"] as string;
            report.Bands[BandKind.PageHeader].FindControl("xrLabelType", true).Text = i18nString["lblRptMB_DataTypet"] as string;
            report.Bands[BandKind.PageHeader].FindControl("xrLabelSerial", true).Text = i18nString["lblSerialNo"] as string;
            report.Bands[BandKind.PageHeader].FindControl("xrLabelFW", true).Text = i18nString["lblFirmware"] as string;
            report.Bands[BandKind.PageHeader].FindControl("xrLabelBL", true).Text = i18nString["lblBootloader"] as string;
            report.Bands[BandKind.PageHeader].FindControl("xrLabelHW", true).Text = i18nString["lblHardware"] as string;

            // For the "de" culture the runtime column uses the lblTotal caption and is
            // right-aligned; every other culture uses lblOpTime and keeps the alignment set in the
            // report layout.
            if (i18nManager.CurrentCulture == "de")
            {
                report.Bands[BandKind.PageHeader].FindControl("xrLabelRuntime", true).Text = i18nString["lblTotal"] as string;
                report.Bands[BandKind.PageHeader].FindControl("xrLabelRuntime", true).TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleRight;
            }
            else
            {
                report.Bands[BandKind.PageHeader].FindControl("xrLabelRuntime", true).Text = i18nString["lblOpTime"] as string;
            }

            report.Bands[BandKind.PageHeader].FindControl("xrLabelUptime", true).Text = i18nString["lblInOperation"] as string;
            report.Bands[BandKind.PageHeader].FindControl("xrLabelMaxTemp", true).Text = i18nString["lblMaxTemp"] as string;
            report.Bands[BandKind.PageHeader].FindControl("xrLabelConfigVer", true).Text = i18nString["lblMachineStudioVersionShort"] as string;
            XRSubreport xrSubreportHeader = report.Bands[BandKind.TopMargin].FindControl("xrSubreportPageHeader", true) as XRSubreport;
            xrSubreportHeader.ReportSource.DataSource = reportData.Item3;

            // The header subreport has two label sets, one for the default logo and one for a
            // custom logo; the first image decides which set is filled. The draft caption appears
            // only when reportSource.HasChanges is true.
            if (reportData.Item3.First().IsDefaultImage) //default logo
            {
                xrSubreportHeader.ReportSource.FindControl("xrLabel6", false).Text = languageItem.Header;
                xrSubreportHeader.ReportSource.FindControl("xrLabel7", false).Text = reportSource.HasChanges ? languageItem.Draft : "";
                xrSubreportHeader.ReportSource.FindControl("xrLabel5", false).Text = languageItem.CustomLogoHint;
            }
            else //custom logo
            {
                xrSubreportHeader.ReportSource.FindControl("xrLabel10", false).Text = languageItem.Header;
                xrSubreportHeader.ReportSource.FindControl("xrLabel11", false).Text = reportSource.HasChanges ? languageItem.Draft : "";

            }

            XRSubreport xrSubreportFooter = report.Bands[BandKind.ReportFooter].FindControl("xrSubreportFooter", false) as XRSubreport;
            xrSubreportFooter.ReportSource.FindControl("xrLabelRemarks", false).Text = languageItem.Remarks;
            xrSubreportFooter.ReportSource.FindControl("xrLabelDate", false).Text = languageItem.Date;
            xrSubreportFooter.ReportSource.FindControl("xrLabelSignature", false).Text = languageItem.Signature;
            // Appends the fixed report layout number to the localized version caption.
            xrSubreportFooter.ReportSource.FindControl("xrLabelVersion", false).Text = languageItem.ReportVersion + " 1.2";

            ReportWindow reportWindow;
            // The hidden window has no size, border, taskbar entry or activation, but the report
            // is still loaded into it.
            if (showReport)
            {
                reportWindow = new ReportWindow();
            }
            else
            {
                reportWindow = new ReportWindow
                {
                    Height = 0d,
                    Width = 0d,
                    ShowActivated = false,
                    ShowInTaskbar = false,
                    WindowStyle = WindowStyle.None
                };
            }
            reportWindow.Title = i18nString["titleReportWindow"] as string;
            ((ReportMainWindowViewModel)reportWindow.DataContext).Report = report;
            // Stored before Show so that GetDocumentPreviewControl already reaches this window
            // while it opens.
            ReportWindow = reportWindow;
            reportWindow.Show();
        }
        /// <summary>
        /// The icon is read from the global resource dictionary under a fixed key and is null if
        /// that entry is not an ImageSource.
        /// </summary>
        public override ImageSource Icon => grd["ico_report_modbus"] as ImageSource;
    }


}
