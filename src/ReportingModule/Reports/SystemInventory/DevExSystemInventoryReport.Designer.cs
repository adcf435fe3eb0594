namespace ReportingModule.Reports.SystemInventory
{
    public class DevExSystemInventoryReport : DevExpress.XtraReports.UI.XtraReport
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        public DevExSystemInventoryReport()
        {
            InitializeComponent();
        }

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            TopMargin = new DevExpress.XtraReports.UI.TopMarginBand();
            xrSubreportPageHeader = new DevExpress.XtraReports.UI.XRSubreport();
            BottomMargin = new DevExpress.XtraReports.UI.BottomMarginBand();
            PageHeader = new DevExpress.XtraReports.UI.PageHeaderBand();
            xrLabelSlot = new DevExpress.XtraReports.UI.XRLabel();
            xrLabelType = new DevExpress.XtraReports.UI.XRLabel();
            xrLabelSerial = new DevExpress.XtraReports.UI.XRLabel();
            xrLabelFW = new DevExpress.XtraReports.UI.XRLabel();
            xrLabelBL = new DevExpress.XtraReports.UI.XRLabel();
            xrLabelHW = new DevExpress.XtraReports.UI.XRLabel();
            xrLabelRuntime = new DevExpress.XtraReports.UI.XRLabel();
            xrLabelUptime = new DevExpress.XtraReports.UI.XRLabel();
            xrLabelMaxTemp = new DevExpress.XtraReports.UI.XRLabel();
            xrLabelConfigVer = new DevExpress.XtraReports.UI.XRLabel();
            GroupHeader2 = new DevExpress.XtraReports.UI.GroupHeaderBand();
            xrLabelCreatedBy = new DevExpress.XtraReports.UI.XRLabel();
            xrLabelCreatedByValue = new DevExpress.XtraReports.UI.XRLabel();
            xrLabelCreatedOn = new DevExpress.XtraReports.UI.XRLabel();
            xrLabelCreatedOnValue = new DevExpress.XtraReports.UI.XRLabel();
            xrLabelSystemName = new DevExpress.XtraReports.UI.XRLabel();
            xrLabelSystemNameValue = new DevExpress.XtraReports.UI.XRLabel();
            xrLabelSystemIP = new DevExpress.XtraReports.UI.XRLabel();
            xrLabelSystemIPValue = new DevExpress.XtraReports.UI.XRLabel();
            xrLabelMacAddress = new DevExpress.XtraReports.UI.XRLabel();
            xrLabelMacAddressValue = new DevExpress.XtraReports.UI.XRLabel();
            xrLabelMSVersion = new DevExpress.XtraReports.UI.XRLabel();
            xrLabelMSVersionValue = new DevExpress.XtraReports.UI.XRLabel();
            GroupHeader1 = new DevExpress.XtraReports.UI.GroupHeaderBand();
            xrLabelRack = new DevExpress.XtraReports.UI.XRLabel();
            Detail = new DevExpress.XtraReports.UI.DetailBand();
            xrLabel1 = new DevExpress.XtraReports.UI.XRLabel();
            xrLabel2 = new DevExpress.XtraReports.UI.XRLabel();
            xrLabel3 = new DevExpress.XtraReports.UI.XRLabel();
            xrLabel4 = new DevExpress.XtraReports.UI.XRLabel();
            xrLabel6 = new DevExpress.XtraReports.UI.XRLabel();
            xrLabel7 = new DevExpress.XtraReports.UI.XRLabel();
            xrLabel8 = new DevExpress.XtraReports.UI.XRLabel();
            xrLabel9 = new DevExpress.XtraReports.UI.XRLabel();
            xrLabel10 = new DevExpress.XtraReports.UI.XRLabel();
            xrLabel11 = new DevExpress.XtraReports.UI.XRLabel();
            ReportFooter = new DevExpress.XtraReports.UI.ReportFooterBand();
            xrSubreportFooter = new DevExpress.XtraReports.UI.XRSubreport();
            pageFooterBand1 = new DevExpress.XtraReports.UI.PageFooterBand();
            xrPageInfo2 = new DevExpress.XtraReports.UI.XRPageInfo();
            RackNo = new DevExpress.XtraReports.Parameters.Parameter();
            objectDataSource2 = new DevExpress.DataAccess.ObjectBinding.ObjectDataSource(components);
            ((System.ComponentModel.ISupportInitialize)(objectDataSource2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
            // 
            // TopMargin
            // 
            TopMargin.Controls.AddRange(new DevExpress.XtraReports.UI.XRControl[] { xrSubreportPageHeader });
            TopMargin.Dpi = 254F;
            TopMargin.HeightF = 325F;
            TopMargin.Name = "TopMargin";
            // 
            // xrSubreportPageHeader
            // 
            xrSubreportPageHeader.Dpi = 254F;
            xrSubreportPageHeader.LocationFloat = new DevExpress.Utils.PointFloat(0F, 0F);
            xrSubreportPageHeader.Name = "xrSubreportPageHeader";
            xrSubreportPageHeader.ReportSource = new ReportingModule.Reports.Relay.XtraPageHeaderReport();
            xrSubreportPageHeader.SizeF = new System.Drawing.SizeF(1812F, 275F);
            // 
            // BottomMargin
            // 
            BottomMargin.Dpi = 254F;
            BottomMargin.HeightF = 150F;
            BottomMargin.Name = "BottomMargin";
            // 
            // PageHeader
            // 
            PageHeader.Controls.AddRange(new DevExpress.XtraReports.UI.XRControl[] { xrLabelSlot, xrLabelType, xrLabelSerial, xrLabelFW, xrLabelBL, xrLabelHW, xrLabelRuntime, xrLabelUptime, xrLabelMaxTemp, xrLabelConfigVer });
            PageHeader.Dpi = 254F;
            PageHeader.HeightF = 60F;
            PageHeader.Name = "PageHeader";
            // 
            // xrLabelSlot
            // 
            xrLabelSlot.BackColor = System.Drawing.Color.FromArgb(76, 104, 162);
            xrLabelSlot.Dpi = 254F;
            xrLabelSlot.ForeColor = System.Drawing.Color.White;
            xrLabelSlot.LocationFloat = new DevExpress.Utils.PointFloat(0F, 0F);
            xrLabelSlot.Name = "xrLabelSlot";
            xrLabelSlot.SizeF = new System.Drawing.SizeF(120F, 60F);
            xrLabelSlot.Text = "xrLabelSlot";
            // 
            // xrLabelType
            // 
            xrLabelType.BackColor = System.Drawing.Color.FromArgb(76, 104, 162);
            xrLabelType.Dpi = 254F;
            xrLabelType.ForeColor = System.Drawing.Color.White;
            xrLabelType.LocationFloat = new DevExpress.Utils.PointFloat(120F, 0F);
            xrLabelType.Name = "xrLabelType";
            xrLabelType.SizeF = new System.Drawing.SizeF(250F, 60F);
            xrLabelType.Text = "xrLabelType";
            // 
            // xrLabelSerial
            // 
            xrLabelSerial.BackColor = System.Drawing.Color.FromArgb(76, 104, 162);
            xrLabelSerial.Dpi = 254F;
            xrLabelSerial.ForeColor = System.Drawing.Color.White;
            xrLabelSerial.LocationFloat = new DevExpress.Utils.PointFloat(370F, 0F);
            xrLabelSerial.Name = "xrLabelSerial";
            xrLabelSerial.SizeF = new System.Drawing.SizeF(220F, 60F);
            xrLabelSerial.Text = "xrLabelSerial";
            // 
            // xrLabelFW
            // 
            xrLabelFW.BackColor = System.Drawing.Color.FromArgb(76, 104, 162);
            xrLabelFW.Dpi = 254F;
            xrLabelFW.ForeColor = System.Drawing.Color.White;
            xrLabelFW.LocationFloat = new DevExpress.Utils.PointFloat(590F, 0F);
            xrLabelFW.Name = "xrLabelFW";
            xrLabelFW.SizeF = new System.Drawing.SizeF(180F, 60F);
            xrLabelFW.Text = "xrLabelFW";
            // 
            // xrLabelBL
            // 
            xrLabelBL.BackColor = System.Drawing.Color.FromArgb(76, 104, 162);
            xrLabelBL.Dpi = 254F;
            xrLabelBL.ForeColor = System.Drawing.Color.White;
            xrLabelBL.LocationFloat = new DevExpress.Utils.PointFloat(770F, 0F);
            xrLabelBL.Name = "xrLabelBL";
            xrLabelBL.SizeF = new System.Drawing.SizeF(180F, 60F);
            xrLabelBL.Text = "xrLabelBL";
            // 
            // xrLabelHW
            // 
            xrLabelHW.BackColor = System.Drawing.Color.FromArgb(76, 104, 162);
            xrLabelHW.Dpi = 254F;
            xrLabelHW.ForeColor = System.Drawing.Color.White;
            xrLabelHW.LocationFloat = new DevExpress.Utils.PointFloat(950F, 0F);
            xrLabelHW.Name = "xrLabelHW";
            xrLabelHW.SizeF = new System.Drawing.SizeF(150F, 60F);
            xrLabelHW.Text = "xrLabelHW";
            // 
            // xrLabelRuntime
            // 
            xrLabelRuntime.BackColor = System.Drawing.Color.FromArgb(76, 104, 162);
            xrLabelRuntime.Dpi = 254F;
            xrLabelRuntime.ForeColor = System.Drawing.Color.White;
            xrLabelRuntime.LocationFloat = new DevExpress.Utils.PointFloat(1100F, 0F);
            xrLabelRuntime.Name = "xrLabelRuntime";
            xrLabelRuntime.SizeF = new System.Drawing.SizeF(180F, 60F);
            xrLabelRuntime.Text = "xrLabelRuntime";
            // 
            // xrLabelUptime
            // 
            xrLabelUptime.BackColor = System.Drawing.Color.FromArgb(76, 104, 162);
            xrLabelUptime.Dpi = 254F;
            xrLabelUptime.ForeColor = System.Drawing.Color.White;
            xrLabelUptime.LocationFloat = new DevExpress.Utils.PointFloat(1280F, 0F);
            xrLabelUptime.Name = "xrLabelUptime";
            xrLabelUptime.SizeF = new System.Drawing.SizeF(180F, 60F);
            xrLabelUptime.Text = "xrLabelUptime";
            // 
            // xrLabelMaxTemp
            // 
            xrLabelMaxTemp.BackColor = System.Drawing.Color.FromArgb(76, 104, 162);
            xrLabelMaxTemp.Dpi = 254F;
            xrLabelMaxTemp.ForeColor = System.Drawing.Color.White;
            xrLabelMaxTemp.LocationFloat = new DevExpress.Utils.PointFloat(1460F, 0F);
            xrLabelMaxTemp.Name = "xrLabelMaxTemp";
            xrLabelMaxTemp.SizeF = new System.Drawing.SizeF(172F, 60F);
            xrLabelMaxTemp.Text = "xrLabelMaxTemp";
            // 
            // xrLabelConfigVer
            // 
            xrLabelConfigVer.BackColor = System.Drawing.Color.FromArgb(76, 104, 162);
            xrLabelConfigVer.Dpi = 254F;
            xrLabelConfigVer.ForeColor = System.Drawing.Color.White;
            xrLabelConfigVer.LocationFloat = new DevExpress.Utils.PointFloat(1632F, 0F);
            xrLabelConfigVer.Name = "xrLabelConfigVer";
            xrLabelConfigVer.SizeF = new System.Drawing.SizeF(180F, 60F);
            xrLabelConfigVer.Text = "xrLabelConfigVer";
            // 
            // GroupHeader2
            // 
            GroupHeader2.Controls.AddRange(new DevExpress.XtraReports.UI.XRControl[] { xrLabelCreatedBy, xrLabelCreatedByValue, xrLabelCreatedOn, xrLabelCreatedOnValue, xrLabelSystemName, xrLabelSystemNameValue, xrLabelSystemIP, xrLabelSystemIPValue, xrLabelMacAddress, xrLabelMacAddressValue, xrLabelMSVersion, xrLabelMSVersionValue });
            GroupHeader2.Dpi = 254F;
            GroupHeader2.HeightF = 390F;
            GroupHeader2.KeepTogether = true;
            GroupHeader2.Level = 1;
            GroupHeader2.Name = "GroupHeader2";
            // 
            // xrLabelCreatedBy
            // 
            xrLabelCreatedBy.Dpi = 254F;
            xrLabelCreatedBy.LocationFloat = new DevExpress.Utils.PointFloat(0F, 0F);
            xrLabelCreatedBy.Name = "xrLabelCreatedBy";
            xrLabelCreatedBy.SizeF = new System.Drawing.SizeF(500F, 60F);
            xrLabelCreatedBy.Text = "xrLabelCreatedBy";
            xrLabelCreatedBy.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopRight;
            // 
            // xrLabelCreatedByValue
            // 
            xrLabelCreatedByValue.Dpi = 254F;
            xrLabelCreatedByValue.LocationFloat = new DevExpress.Utils.PointFloat(500F, 0F);
            xrLabelCreatedByValue.Name = "xrLabelCreatedByValue";
            xrLabelCreatedByValue.SizeF = new System.Drawing.SizeF(1312F, 60F);
            xrLabelCreatedByValue.Text = "xrLabelCreatedByValue";
            // 
            // xrLabelCreatedOn
            // 
            xrLabelCreatedOn.Dpi = 254F;
            xrLabelCreatedOn.LocationFloat = new DevExpress.Utils.PointFloat(0F, 60F);
            xrLabelCreatedOn.Name = "xrLabelCreatedOn";
            xrLabelCreatedOn.SizeF = new System.Drawing.SizeF(500F, 60F);
            xrLabelCreatedOn.Text = "xrLabelCreatedOn";
            xrLabelCreatedOn.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopRight;
            // 
            // xrLabelCreatedOnValue
            // 
            xrLabelCreatedOnValue.Dpi = 254F;
            xrLabelCreatedOnValue.LocationFloat = new DevExpress.Utils.PointFloat(500F, 60F);
            xrLabelCreatedOnValue.Name = "xrLabelCreatedOnValue";
            xrLabelCreatedOnValue.SizeF = new System.Drawing.SizeF(1312F, 60F);
            xrLabelCreatedOnValue.Text = "xrLabelCreatedOnValue";
            // 
            // xrLabelSystemName
            // 
            xrLabelSystemName.Dpi = 254F;
            xrLabelSystemName.LocationFloat = new DevExpress.Utils.PointFloat(0F, 120F);
            xrLabelSystemName.Name = "xrLabelSystemName";
            xrLabelSystemName.SizeF = new System.Drawing.SizeF(500F, 60F);
            xrLabelSystemName.Text = "xrLabelSystemName";
            xrLabelSystemName.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopRight;
            // 
            // xrLabelSystemNameValue
            // 
            xrLabelSystemNameValue.Dpi = 254F;
            xrLabelSystemNameValue.LocationFloat = new DevExpress.Utils.PointFloat(500F, 120F);
            xrLabelSystemNameValue.Name = "xrLabelSystemNameValue";
            xrLabelSystemNameValue.SizeF = new System.Drawing.SizeF(1312F, 60F);
            xrLabelSystemNameValue.Text = "xrLabelSystemNameValue";
            // 
            // xrLabelSystemIP
            // 
            xrLabelSystemIP.Dpi = 254F;
            xrLabelSystemIP.LocationFloat = new DevExpress.Utils.PointFloat(0F, 180F);
            xrLabelSystemIP.Name = "xrLabelSystemIP";
            xrLabelSystemIP.SizeF = new System.Drawing.SizeF(500F, 60F);
            xrLabelSystemIP.Text = "xrLabelSystemIP";
            xrLabelSystemIP.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopRight;
            // 
            // xrLabelSystemIPValue
            // 
            xrLabelSystemIPValue.Dpi = 254F;
            xrLabelSystemIPValue.LocationFloat = new DevExpress.Utils.PointFloat(500F, 180F);
            xrLabelSystemIPValue.Name = "xrLabelSystemIPValue";
            xrLabelSystemIPValue.SizeF = new System.Drawing.SizeF(1312F, 60F);
            xrLabelSystemIPValue.Text = "xrLabelSystemIPValue";
            // 
            // xrLabelMacAddress
            // 
            xrLabelMacAddress.Dpi = 254F;
            xrLabelMacAddress.LocationFloat = new DevExpress.Utils.PointFloat(0F, 240F);
            xrLabelMacAddress.Name = "xrLabelMacAddress";
            xrLabelMacAddress.SizeF = new System.Drawing.SizeF(500F, 60F);
            xrLabelMacAddress.Text = "xrLabelMacAddress";
            xrLabelMacAddress.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopRight;
            // 
            // xrLabelMacAddressValue
            // 
            xrLabelMacAddressValue.Dpi = 254F;
            xrLabelMacAddressValue.LocationFloat = new DevExpress.Utils.PointFloat(500F, 240F);
            xrLabelMacAddressValue.Name = "xrLabelMacAddressValue";
            xrLabelMacAddressValue.SizeF = new System.Drawing.SizeF(1312F, 60F);
            xrLabelMacAddressValue.Text = "xrLabelMacAddressValue";
            // 
            // xrLabelMSVersion
            // 
            xrLabelMSVersion.Dpi = 254F;
            xrLabelMSVersion.LocationFloat = new DevExpress.Utils.PointFloat(0F, 300F);
            xrLabelMSVersion.Name = "xrLabelMSVersion";
            xrLabelMSVersion.SizeF = new System.Drawing.SizeF(500F, 60F);
            xrLabelMSVersion.Text = "xrLabelMSVersion";
            xrLabelMSVersion.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopRight;
            // 
            // xrLabelMSVersionValue
            // 
            xrLabelMSVersionValue.Dpi = 254F;
            xrLabelMSVersionValue.LocationFloat = new DevExpress.Utils.PointFloat(500F, 300F);
            xrLabelMSVersionValue.Name = "xrLabelMSVersionValue";
            xrLabelMSVersionValue.SizeF = new System.Drawing.SizeF(1312F, 60F);
            xrLabelMSVersionValue.Text = "xrLabelMSVersionValue";
            // 
            // GroupHeader1
            // 
            GroupHeader1.Controls.AddRange(new DevExpress.XtraReports.UI.XRControl[] { xrLabelRack });
            GroupHeader1.Dpi = 254F;
            GroupHeader1.GroupFields.AddRange(new DevExpress.XtraReports.UI.GroupField[] { new DevExpress.XtraReports.UI.GroupField("Rack", DevExpress.XtraReports.UI.XRColumnSortOrder.None) });
            GroupHeader1.HeightF = 60F;
            GroupHeader1.Level = 0;
            GroupHeader1.Name = "GroupHeader1";
            // 
            // xrLabelRack
            // 
            xrLabelRack.BackColor = System.Drawing.Color.FromArgb(158, 182, 228);
            xrLabelRack.Dpi = 254F;
            xrLabelRack.ExpressionBindings.AddRange(new DevExpress.XtraReports.UI.ExpressionBinding[] { new DevExpress.XtraReports.UI.ExpressionBinding("BeforePrint", "Text", "Concat(?RackNo, ' ', [Rack])") });
            xrLabelRack.Font = new DevExpress.Drawing.DXFont("Tahoma", 10F, DevExpress.Drawing.DXFontStyle.Bold);
            xrLabelRack.LocationFloat = new DevExpress.Utils.PointFloat(0F, 0F);
            xrLabelRack.Name = "xrLabelRack";
            xrLabelRack.SizeF = new System.Drawing.SizeF(1812F, 60F);
            // 
            // Detail
            // 
            Detail.Controls.AddRange(new DevExpress.XtraReports.UI.XRControl[] { xrLabel1, xrLabel2, xrLabel3, xrLabel4, xrLabel6, xrLabel7, xrLabel8, xrLabel9, xrLabel10, xrLabel11 });
            Detail.Dpi = 254F;
            Detail.HeightF = 60F;
            Detail.Name = "Detail";
            // 
            // xrLabel1
            // 
            xrLabel1.Dpi = 254F;
            xrLabel1.ExpressionBindings.AddRange(new DevExpress.XtraReports.UI.ExpressionBinding[] { new DevExpress.XtraReports.UI.ExpressionBinding("BeforePrint", "Text", "[Slot]") });
            xrLabel1.LocationFloat = new DevExpress.Utils.PointFloat(0F, 0F);
            xrLabel1.Name = "xrLabel1";
            xrLabel1.SizeF = new System.Drawing.SizeF(120F, 60F);
            // 
            // xrLabel2
            // 
            xrLabel2.Dpi = 254F;
            xrLabel2.ExpressionBindings.AddRange(new DevExpress.XtraReports.UI.ExpressionBinding[] { new DevExpress.XtraReports.UI.ExpressionBinding("BeforePrint", "Text", "[Type]") });
            xrLabel2.LocationFloat = new DevExpress.Utils.PointFloat(120F, 0F);
            xrLabel2.Name = "xrLabel2";
            xrLabel2.SizeF = new System.Drawing.SizeF(250F, 60F);
            // 
            // xrLabel3
            // 
            xrLabel3.Dpi = 254F;
            xrLabel3.ExpressionBindings.AddRange(new DevExpress.XtraReports.UI.ExpressionBinding[] { new DevExpress.XtraReports.UI.ExpressionBinding("BeforePrint", "Text", "[Serial]") });
            xrLabel3.LocationFloat = new DevExpress.Utils.PointFloat(370F, 0F);
            xrLabel3.Name = "xrLabel3";
            xrLabel3.SizeF = new System.Drawing.SizeF(220F, 60F);
            // 
            // xrLabel4
            // 
            xrLabel4.Dpi = 254F;
            xrLabel4.ExpressionBindings.AddRange(new DevExpress.XtraReports.UI.ExpressionBinding[] { new DevExpress.XtraReports.UI.ExpressionBinding("BeforePrint", "Text", "[FW]") });
            xrLabel4.LocationFloat = new DevExpress.Utils.PointFloat(590F, 0F);
            xrLabel4.Name = "xrLabel4";
            xrLabel4.SizeF = new System.Drawing.SizeF(180F, 60F);
            // 
            // xrLabel6
            // 
            xrLabel6.Dpi = 254F;
            xrLabel6.ExpressionBindings.AddRange(new DevExpress.XtraReports.UI.ExpressionBinding[] { new DevExpress.XtraReports.UI.ExpressionBinding("BeforePrint", "Text", "[BL]") });
            xrLabel6.LocationFloat = new DevExpress.Utils.PointFloat(770F, 0F);
            xrLabel6.Name = "xrLabel6";
            xrLabel6.SizeF = new System.Drawing.SizeF(180F, 60F);
            // 
            // xrLabel7
            // 
            xrLabel7.Dpi = 254F;
            xrLabel7.ExpressionBindings.AddRange(new DevExpress.XtraReports.UI.ExpressionBinding[] { new DevExpress.XtraReports.UI.ExpressionBinding("BeforePrint", "Text", "[HW]") });
            xrLabel7.LocationFloat = new DevExpress.Utils.PointFloat(950F, 0F);
            xrLabel7.Name = "xrLabel7";
            xrLabel7.SizeF = new System.Drawing.SizeF(150F, 60F);
            // 
            // xrLabel8
            // 
            xrLabel8.Dpi = 254F;
            xrLabel8.ExpressionBindings.AddRange(new DevExpress.XtraReports.UI.ExpressionBinding[] { new DevExpress.XtraReports.UI.ExpressionBinding("BeforePrint", "Text", "Iif([Type] Is Null, '', FormatString('{0:n1}', [Runtime]))") });
            xrLabel8.LocationFloat = new DevExpress.Utils.PointFloat(1100F, 0F);
            xrLabel8.Name = "xrLabel8";
            xrLabel8.SizeF = new System.Drawing.SizeF(180F, 60F);
            // 
            // xrLabel9
            // 
            xrLabel9.Dpi = 254F;
            xrLabel9.ExpressionBindings.AddRange(new DevExpress.XtraReports.UI.ExpressionBinding[] { new DevExpress.XtraReports.UI.ExpressionBinding("BeforePrint", "Text", "Iif([Type] Is Null, '', FormatString('{0:n1}', [Uptime]))") });
            xrLabel9.LocationFloat = new DevExpress.Utils.PointFloat(1280F, 0F);
            xrLabel9.Name = "xrLabel9";
            xrLabel9.SizeF = new System.Drawing.SizeF(180F, 60F);
            // 
            // xrLabel10
            // 
            xrLabel10.Dpi = 254F;
            xrLabel10.ExpressionBindings.AddRange(new DevExpress.XtraReports.UI.ExpressionBinding[] { new DevExpress.XtraReports.UI.ExpressionBinding("BeforePrint", "Text", "Iif([Type] Is Null, '', [MaxTempUnit])") });
            xrLabel10.LocationFloat = new DevExpress.Utils.PointFloat(1460F, 0F);
            xrLabel10.Name = "xrLabel10";
            xrLabel10.SizeF = new System.Drawing.SizeF(172F, 60F);
            // 
            // xrLabel11
            // 
            xrLabel11.Dpi = 254F;
            xrLabel11.ExpressionBindings.AddRange(new DevExpress.XtraReports.UI.ExpressionBinding[] { new DevExpress.XtraReports.UI.ExpressionBinding("BeforePrint", "Text", "[ConfigVersion]") });
            xrLabel11.LocationFloat = new DevExpress.Utils.PointFloat(1632F, 0F);
            xrLabel11.Name = "xrLabel11";
            xrLabel11.SizeF = new System.Drawing.SizeF(180F, 60F);
            // 
            // ReportFooter
            // 
            ReportFooter.Controls.AddRange(new DevExpress.XtraReports.UI.XRControl[] { xrSubreportFooter });
            ReportFooter.Dpi = 254F;
            ReportFooter.HeightF = 829F;
            ReportFooter.KeepTogether = true;
            ReportFooter.Name = "ReportFooter";
            // 
            // xrSubreportFooter
            // 
            xrSubreportFooter.Dpi = 254F;
            xrSubreportFooter.LocationFloat = new DevExpress.Utils.PointFloat(0F, 0F);
            xrSubreportFooter.Name = "xrSubreportFooter";
            xrSubreportFooter.ReportSource = new ReportingModule.Reports.Relay.XtraFooterReport();
            xrSubreportFooter.SizeF = new System.Drawing.SizeF(1812F, 829F);
            // 
            // pageFooterBand1
            // 
            pageFooterBand1.Controls.AddRange(new DevExpress.XtraReports.UI.XRControl[] { xrPageInfo2 });
            pageFooterBand1.Dpi = 254F;
            pageFooterBand1.HeightF = 115.24F;
            pageFooterBand1.Name = "pageFooterBand1";
            // 
            // xrPageInfo2
            // 
            xrPageInfo2.Dpi = 254F;
            xrPageInfo2.LocationFloat = new DevExpress.Utils.PointFloat(0F, 15.24F);
            xrPageInfo2.Name = "xrPageInfo2";
            xrPageInfo2.SizeF = new System.Drawing.SizeF(1812F, 100F);
            xrPageInfo2.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            xrPageInfo2.TextFormatString = "{0} - {1}";
            // 
            // RackNo
            // 
            RackNo.Description = "Caption of the rack groups";
            RackNo.Name = "RackNo";
            RackNo.Type = typeof(string);
            RackNo.ValueInfo = "Rack";
            RackNo.Visible = false;
            // 
            // objectDataSource2
            // 
            objectDataSource2.DataMember = "GetReportData";
            objectDataSource2.DataSource = typeof(SystemInventoryItemStub);
            objectDataSource2.Name = "objectDataSource2";
            // 
            // DevExSystemInventoryReport
            // 
            Bands.AddRange(new DevExpress.XtraReports.UI.Band[] { TopMargin, BottomMargin, PageHeader, GroupHeader2, GroupHeader1, Detail, ReportFooter, pageFooterBand1 });
            ComponentStorage.AddRange(new System.ComponentModel.IComponent[] { objectDataSource2 });
            DataSource = objectDataSource2;
            Dpi = 254F;
            Font = new DevExpress.Drawing.DXFont("Arial", 10F);
            Margins = new DevExpress.Drawing.DXMargins(198F, 149F, 325F, 150F);
            PageHeight = 2794;
            PageWidth = 2159;
            Parameters.AddRange(new DevExpress.XtraReports.Parameters.Parameter[] { RackNo });
            ReportUnit = DevExpress.XtraReports.UI.ReportUnit.TenthsOfAMillimeter;
            Version = "19.1";
            ((System.ComponentModel.ISupportInitialize)(objectDataSource2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();
        }

        #endregion

        #region Fields

        private DevExpress.XtraReports.UI.TopMarginBand TopMargin;
        private DevExpress.XtraReports.UI.XRSubreport xrSubreportPageHeader;
        private DevExpress.XtraReports.UI.BottomMarginBand BottomMargin;
        private DevExpress.XtraReports.UI.PageHeaderBand PageHeader;
        private DevExpress.XtraReports.UI.XRLabel xrLabelSlot;
        private DevExpress.XtraReports.UI.XRLabel xrLabelType;
        private DevExpress.XtraReports.UI.XRLabel xrLabelSerial;
        private DevExpress.XtraReports.UI.XRLabel xrLabelFW;
        private DevExpress.XtraReports.UI.XRLabel xrLabelBL;
        private DevExpress.XtraReports.UI.XRLabel xrLabelHW;
        private DevExpress.XtraReports.UI.XRLabel xrLabelRuntime;
        private DevExpress.XtraReports.UI.XRLabel xrLabelUptime;
        private DevExpress.XtraReports.UI.XRLabel xrLabelMaxTemp;
        private DevExpress.XtraReports.UI.XRLabel xrLabelConfigVer;
        private DevExpress.XtraReports.UI.GroupHeaderBand GroupHeader2;
        private DevExpress.XtraReports.UI.XRLabel xrLabelCreatedBy;
        private DevExpress.XtraReports.UI.XRLabel xrLabelCreatedByValue;
        private DevExpress.XtraReports.UI.XRLabel xrLabelCreatedOn;
        private DevExpress.XtraReports.UI.XRLabel xrLabelCreatedOnValue;
        private DevExpress.XtraReports.UI.XRLabel xrLabelSystemName;
        private DevExpress.XtraReports.UI.XRLabel xrLabelSystemNameValue;
        private DevExpress.XtraReports.UI.XRLabel xrLabelSystemIP;
        private DevExpress.XtraReports.UI.XRLabel xrLabelSystemIPValue;
        private DevExpress.XtraReports.UI.XRLabel xrLabelMacAddress;
        private DevExpress.XtraReports.UI.XRLabel xrLabelMacAddressValue;
        private DevExpress.XtraReports.UI.XRLabel xrLabelMSVersion;
        private DevExpress.XtraReports.UI.XRLabel xrLabelMSVersionValue;
        private DevExpress.XtraReports.UI.GroupHeaderBand GroupHeader1;
        private DevExpress.XtraReports.UI.XRLabel xrLabelRack;
        private DevExpress.XtraReports.UI.DetailBand Detail;
        private DevExpress.XtraReports.UI.XRLabel xrLabel1;
        private DevExpress.XtraReports.UI.XRLabel xrLabel2;
        private DevExpress.XtraReports.UI.XRLabel xrLabel3;
        private DevExpress.XtraReports.UI.XRLabel xrLabel4;
        private DevExpress.XtraReports.UI.XRLabel xrLabel6;
        private DevExpress.XtraReports.UI.XRLabel xrLabel7;
        private DevExpress.XtraReports.UI.XRLabel xrLabel8;
        private DevExpress.XtraReports.UI.XRLabel xrLabel9;
        private DevExpress.XtraReports.UI.XRLabel xrLabel10;
        private DevExpress.XtraReports.UI.XRLabel xrLabel11;
        private DevExpress.XtraReports.UI.ReportFooterBand ReportFooter;
        private DevExpress.XtraReports.UI.XRSubreport xrSubreportFooter;
        private DevExpress.XtraReports.UI.PageFooterBand pageFooterBand1;
        private DevExpress.XtraReports.UI.XRPageInfo xrPageInfo2;
        private DevExpress.XtraReports.Parameters.Parameter RackNo;
        private DevExpress.DataAccess.ObjectBinding.ObjectDataSource objectDataSource2;
        #endregion
    }
}
