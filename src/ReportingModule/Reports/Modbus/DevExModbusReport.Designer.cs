namespace ReportingModule.Reports.Modbus
{
    public class DevExModbusReport : DevExpress.XtraReports.UI.XtraReport
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        public DevExModbusReport()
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
            BottomMargin = new DevExpress.XtraReports.UI.BottomMarginBand();
            PageHeader = new DevExpress.XtraReports.UI.PageHeaderBand();
            xrSubreportPageHeader = new DevExpress.XtraReports.UI.XRSubreport();
            GroupHeader1 = new DevExpress.XtraReports.UI.GroupHeaderBand();
            xrLabelCreatedBy = new DevExpress.XtraReports.UI.XRLabel();
            xrLabel5 = new DevExpress.XtraReports.UI.XRLabel();
            xrLabelCreatedOn = new DevExpress.XtraReports.UI.XRLabel();
            xrLabel31 = new DevExpress.XtraReports.UI.XRLabel();
            groupHeaderBand2 = new DevExpress.XtraReports.UI.GroupHeaderBand();
            xrLabelName = new DevExpress.XtraReports.UI.XRLabel();
            xrLabelNo = new DevExpress.XtraReports.UI.XRLabel();
            xrLabelType = new DevExpress.XtraReports.UI.XRLabel();
            xrLabelSource = new DevExpress.XtraReports.UI.XRLabel();
            xrLabelInfo = new DevExpress.XtraReports.UI.XRLabel();
            groupHeaderBand3 = new DevExpress.XtraReports.UI.GroupHeaderBand();
            xrLabelCategory = new DevExpress.XtraReports.UI.XRLabel();
            groupHeaderBand1 = new DevExpress.XtraReports.UI.GroupHeaderBand();
            xrLabelGroup = new DevExpress.XtraReports.UI.XRLabel();
            Detail = new DevExpress.XtraReports.UI.DetailBand();
            xrLabel1 = new DevExpress.XtraReports.UI.XRLabel();
            xrLabel2 = new DevExpress.XtraReports.UI.XRLabel();
            xrLabel3 = new DevExpress.XtraReports.UI.XRLabel();
            xrLabel4 = new DevExpress.XtraReports.UI.XRLabel();
            xrLabel6 = new DevExpress.XtraReports.UI.XRLabel();
            ReportFooter = new DevExpress.XtraReports.UI.ReportFooterBand();
            xrConfigSubreport = new DevExpress.XtraReports.UI.XRSubreport();
            xrSubreportFooter = new DevExpress.XtraReports.UI.XRSubreport();
            pageFooterBand1 = new DevExpress.XtraReports.UI.PageFooterBand();
            xrPageInfo2 = new DevExpress.XtraReports.UI.XRPageInfo();
            objectDataSource2 = new DevExpress.DataAccess.ObjectBinding.ObjectDataSource(components);
            ((System.ComponentModel.ISupportInitialize)(objectDataSource2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
            // 
            // TopMargin
            // 
            TopMargin.Dpi = 254F;
            TopMargin.HeightF = 150F;
            TopMargin.Name = "TopMargin";
            // 
            // BottomMargin
            // 
            BottomMargin.Dpi = 254F;
            BottomMargin.HeightF = 150F;
            BottomMargin.Name = "BottomMargin";
            // 
            // PageHeader
            // 
            PageHeader.Controls.AddRange(new DevExpress.XtraReports.UI.XRControl[] { xrSubreportPageHeader });
            PageHeader.Dpi = 254F;
            PageHeader.HeightF = 325F;
            PageHeader.Name = "PageHeader";
            // 
            // xrSubreportPageHeader
            // 
            xrSubreportPageHeader.Dpi = 254F;
            xrSubreportPageHeader.LocationFloat = new DevExpress.Utils.PointFloat(0F, 0F);
            xrSubreportPageHeader.Name = "xrSubreportPageHeader";
            xrSubreportPageHeader.ReportSource = new ReportingModule.Reports.Relay.XtraPageHeaderReport();
            xrSubreportPageHeader.SizeF = new System.Drawing.SizeF(1812F, 275F);
            // 
            // GroupHeader1
            // 
            GroupHeader1.Controls.AddRange(new DevExpress.XtraReports.UI.XRControl[] { xrLabelCreatedBy, xrLabel5, xrLabelCreatedOn, xrLabel31 });
            GroupHeader1.Dpi = 254F;
            GroupHeader1.HeightF = 150F;
            GroupHeader1.KeepTogether = true;
            GroupHeader1.Level = 3;
            GroupHeader1.Name = "GroupHeader1";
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
            // xrLabel5
            // 
            xrLabel5.Dpi = 254F;
            xrLabel5.LocationFloat = new DevExpress.Utils.PointFloat(500F, 0F);
            xrLabel5.Name = "xrLabel5";
            xrLabel5.SizeF = new System.Drawing.SizeF(1312F, 60F);
            xrLabel5.Text = "xrLabel5";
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
            // xrLabel31
            // 
            xrLabel31.Dpi = 254F;
            xrLabel31.LocationFloat = new DevExpress.Utils.PointFloat(500F, 60F);
            xrLabel31.Name = "xrLabel31";
            xrLabel31.SizeF = new System.Drawing.SizeF(1312F, 60F);
            xrLabel31.Text = "xrLabel31";
            // 
            // groupHeaderBand2
            // 
            groupHeaderBand2.Controls.AddRange(new DevExpress.XtraReports.UI.XRControl[] { xrLabelName, xrLabelNo, xrLabelType, xrLabelSource, xrLabelInfo });
            groupHeaderBand2.Dpi = 254F;
            groupHeaderBand2.HeightF = 60F;
            groupHeaderBand2.RepeatEveryPage = true;
            groupHeaderBand2.Level = 2;
            groupHeaderBand2.Name = "groupHeaderBand2";
            // 
            // xrLabelName
            // 
            xrLabelName.BackColor = System.Drawing.Color.FromArgb(76, 104, 162);
            xrLabelName.Dpi = 254F;
            xrLabelName.ForeColor = System.Drawing.Color.White;
            xrLabelName.LocationFloat = new DevExpress.Utils.PointFloat(0F, 0F);
            xrLabelName.Name = "xrLabelName";
            xrLabelName.SizeF = new System.Drawing.SizeF(400F, 60F);
            xrLabelName.Text = "xrLabelName";
            // 
            // xrLabelNo
            // 
            xrLabelNo.BackColor = System.Drawing.Color.FromArgb(76, 104, 162);
            xrLabelNo.Dpi = 254F;
            xrLabelNo.ForeColor = System.Drawing.Color.White;
            xrLabelNo.LocationFloat = new DevExpress.Utils.PointFloat(400F, 0F);
            xrLabelNo.Name = "xrLabelNo";
            xrLabelNo.SizeF = new System.Drawing.SizeF(200F, 60F);
            xrLabelNo.Text = "xrLabelNo";
            // 
            // xrLabelType
            // 
            xrLabelType.BackColor = System.Drawing.Color.FromArgb(76, 104, 162);
            xrLabelType.Dpi = 254F;
            xrLabelType.ForeColor = System.Drawing.Color.White;
            xrLabelType.LocationFloat = new DevExpress.Utils.PointFloat(600F, 0F);
            xrLabelType.Name = "xrLabelType";
            xrLabelType.SizeF = new System.Drawing.SizeF(250F, 60F);
            xrLabelType.Text = "xrLabelType";
            // 
            // xrLabelSource
            // 
            xrLabelSource.BackColor = System.Drawing.Color.FromArgb(76, 104, 162);
            xrLabelSource.Dpi = 254F;
            xrLabelSource.ForeColor = System.Drawing.Color.White;
            xrLabelSource.LocationFloat = new DevExpress.Utils.PointFloat(850F, 0F);
            xrLabelSource.Name = "xrLabelSource";
            xrLabelSource.SizeF = new System.Drawing.SizeF(662F, 60F);
            xrLabelSource.Text = "xrLabelSource";
            // 
            // xrLabelInfo
            // 
            xrLabelInfo.BackColor = System.Drawing.Color.FromArgb(76, 104, 162);
            xrLabelInfo.Dpi = 254F;
            xrLabelInfo.ForeColor = System.Drawing.Color.White;
            xrLabelInfo.LocationFloat = new DevExpress.Utils.PointFloat(1512F, 0F);
            xrLabelInfo.Name = "xrLabelInfo";
            xrLabelInfo.SizeF = new System.Drawing.SizeF(300F, 60F);
            xrLabelInfo.Text = "xrLabelInfo";
            // 
            // groupHeaderBand3
            // 
            groupHeaderBand3.Controls.AddRange(new DevExpress.XtraReports.UI.XRControl[] { xrLabelCategory });
            groupHeaderBand3.Dpi = 254F;
            groupHeaderBand3.GroupFields.AddRange(new DevExpress.XtraReports.UI.GroupField[] { new DevExpress.XtraReports.UI.GroupField("RegisterMappingCategory", DevExpress.XtraReports.UI.XRColumnSortOrder.None) });
            groupHeaderBand3.HeightF = 60F;
            groupHeaderBand3.Level = 1;
            groupHeaderBand3.Name = "groupHeaderBand3";
            // 
            // xrLabelCategory
            // 
            xrLabelCategory.Dpi = 254F;
            xrLabelCategory.ExpressionBindings.AddRange(new DevExpress.XtraReports.UI.ExpressionBinding[] { new DevExpress.XtraReports.UI.ExpressionBinding("BeforePrint", "Text", "[RegisterMappingCategoryName]") });
            xrLabelCategory.Font = new DevExpress.Drawing.DXFont("Tahoma", 10F, DevExpress.Drawing.DXFontStyle.Bold);
            xrLabelCategory.LocationFloat = new DevExpress.Utils.PointFloat(0F, 0F);
            xrLabelCategory.Name = "xrLabelCategory";
            xrLabelCategory.SizeF = new System.Drawing.SizeF(1812F, 60F);
            // 
            // groupHeaderBand1
            // 
            groupHeaderBand1.Controls.AddRange(new DevExpress.XtraReports.UI.XRControl[] { xrLabelGroup });
            groupHeaderBand1.Dpi = 254F;
            groupHeaderBand1.GroupFields.AddRange(new DevExpress.XtraReports.UI.GroupField[] { new DevExpress.XtraReports.UI.GroupField("GroupNumber", DevExpress.XtraReports.UI.XRColumnSortOrder.None), new DevExpress.XtraReports.UI.GroupField("GroupName", DevExpress.XtraReports.UI.XRColumnSortOrder.None) });
            groupHeaderBand1.HeightF = 60F;
            groupHeaderBand1.Level = 0;
            groupHeaderBand1.Name = "groupHeaderBand1";
            // 
            // xrLabelGroup
            // 
            xrLabelGroup.BackColor = System.Drawing.Color.FromArgb(158, 182, 228);
            xrLabelGroup.Dpi = 254F;
            xrLabelGroup.ExpressionBindings.AddRange(new DevExpress.XtraReports.UI.ExpressionBinding[] { new DevExpress.XtraReports.UI.ExpressionBinding("BeforePrint", "Text", "[GroupName]") });
            xrLabelGroup.Font = new DevExpress.Drawing.DXFont("Tahoma", 10F, DevExpress.Drawing.DXFontStyle.Bold);
            xrLabelGroup.LocationFloat = new DevExpress.Utils.PointFloat(0F, 0F);
            xrLabelGroup.Name = "xrLabelGroup";
            xrLabelGroup.SizeF = new System.Drawing.SizeF(1812F, 60F);
            // 
            // Detail
            // 
            Detail.Controls.AddRange(new DevExpress.XtraReports.UI.XRControl[] { xrLabel1, xrLabel2, xrLabel3, xrLabel4, xrLabel6 });
            Detail.Dpi = 254F;
            Detail.HeightF = 60F;
            Detail.Name = "Detail";
            // 
            // xrLabel1
            // 
            xrLabel1.Dpi = 254F;
            xrLabel1.ExpressionBindings.AddRange(new DevExpress.XtraReports.UI.ExpressionBinding[] { new DevExpress.XtraReports.UI.ExpressionBinding("BeforePrint", "Text", "[Register]") });
            xrLabel1.LocationFloat = new DevExpress.Utils.PointFloat(0F, 0F);
            xrLabel1.Name = "xrLabel1";
            xrLabel1.SizeF = new System.Drawing.SizeF(400F, 60F);
            // 
            // xrLabel2
            // 
            xrLabel2.Dpi = 254F;
            xrLabel2.ExpressionBindings.AddRange(new DevExpress.XtraReports.UI.ExpressionBinding[] { new DevExpress.XtraReports.UI.ExpressionBinding("BeforePrint", "Text", "[RegisterNo]") });
            xrLabel2.LocationFloat = new DevExpress.Utils.PointFloat(400F, 0F);
            xrLabel2.Name = "xrLabel2";
            xrLabel2.SizeF = new System.Drawing.SizeF(200F, 60F);
            // 
            // xrLabel3
            // 
            xrLabel3.Dpi = 254F;
            xrLabel3.ExpressionBindings.AddRange(new DevExpress.XtraReports.UI.ExpressionBinding[] { new DevExpress.XtraReports.UI.ExpressionBinding("BeforePrint", "Text", "[Type]") });
            xrLabel3.LocationFloat = new DevExpress.Utils.PointFloat(600F, 0F);
            xrLabel3.Name = "xrLabel3";
            xrLabel3.SizeF = new System.Drawing.SizeF(250F, 60F);
            // 
            // xrLabel4
            // 
            xrLabel4.Dpi = 254F;
            xrLabel4.ExpressionBindings.AddRange(new DevExpress.XtraReports.UI.ExpressionBinding[] { new DevExpress.XtraReports.UI.ExpressionBinding("BeforePrint", "Text", "[Channel]") });
            xrLabel4.LocationFloat = new DevExpress.Utils.PointFloat(850F, 0F);
            xrLabel4.Name = "xrLabel4";
            xrLabel4.SizeF = new System.Drawing.SizeF(662F, 60F);
            // 
            // xrLabel6
            // 
            xrLabel6.Dpi = 254F;
            xrLabel6.ExpressionBindings.AddRange(new DevExpress.XtraReports.UI.ExpressionBinding[] { new DevExpress.XtraReports.UI.ExpressionBinding("BeforePrint", "Text", "[Value]") });
            xrLabel6.LocationFloat = new DevExpress.Utils.PointFloat(1512F, 0F);
            xrLabel6.Name = "xrLabel6";
            xrLabel6.SizeF = new System.Drawing.SizeF(300F, 60F);
            // 
            // ReportFooter
            // 
            ReportFooter.Controls.AddRange(new DevExpress.XtraReports.UI.XRControl[] { xrConfigSubreport, xrSubreportFooter });
            ReportFooter.Dpi = 254F;
            ReportFooter.HeightF = 929F;
            ReportFooter.KeepTogether = true;
            ReportFooter.Name = "ReportFooter";
            // 
            // xrConfigSubreport
            // 
            xrConfigSubreport.Dpi = 254F;
            xrConfigSubreport.LocationFloat = new DevExpress.Utils.PointFloat(0F, 0F);
            xrConfigSubreport.Name = "xrConfigSubreport";
            xrConfigSubreport.ReportSource = new ReportingModule.Reports.Config.DevExConfigReport();
            xrConfigSubreport.SizeF = new System.Drawing.SizeF(1812F, 100F);
            // 
            // xrSubreportFooter
            // 
            xrSubreportFooter.Dpi = 254F;
            xrSubreportFooter.LocationFloat = new DevExpress.Utils.PointFloat(0F, 100F);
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
            // objectDataSource2
            // 
            objectDataSource2.DataMember = "GetReportData";
            objectDataSource2.DataSource = typeof(ReportModbusItemStub);
            objectDataSource2.Name = "objectDataSource2";
            // 
            // DevExModbusReport
            // 
            Bands.AddRange(new DevExpress.XtraReports.UI.Band[] { TopMargin, BottomMargin, PageHeader, GroupHeader1, groupHeaderBand2, groupHeaderBand3, groupHeaderBand1, Detail, ReportFooter, pageFooterBand1 });
            ComponentStorage.AddRange(new System.ComponentModel.IComponent[] { objectDataSource2 });
            DataSource = objectDataSource2;
            Dpi = 254F;
            Font = new DevExpress.Drawing.DXFont("Arial", 10F);
            Margins = new DevExpress.Drawing.DXMargins(198F, 149F, 150F, 150F);
            PageHeight = 2794;
            PageWidth = 2159;
            ReportUnit = DevExpress.XtraReports.UI.ReportUnit.TenthsOfAMillimeter;
            Version = "19.1";
            ((System.ComponentModel.ISupportInitialize)(objectDataSource2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();
        }

        #endregion

        #region Fields

        private DevExpress.XtraReports.UI.TopMarginBand TopMargin;
        private DevExpress.XtraReports.UI.BottomMarginBand BottomMargin;
        private DevExpress.XtraReports.UI.PageHeaderBand PageHeader;
        private DevExpress.XtraReports.UI.XRSubreport xrSubreportPageHeader;
        private DevExpress.XtraReports.UI.GroupHeaderBand GroupHeader1;
        private DevExpress.XtraReports.UI.XRLabel xrLabelCreatedBy;
        private DevExpress.XtraReports.UI.XRLabel xrLabel5;
        private DevExpress.XtraReports.UI.XRLabel xrLabelCreatedOn;
        private DevExpress.XtraReports.UI.XRLabel xrLabel31;
        private DevExpress.XtraReports.UI.GroupHeaderBand groupHeaderBand2;
        private DevExpress.XtraReports.UI.XRLabel xrLabelName;
        private DevExpress.XtraReports.UI.XRLabel xrLabelNo;
        private DevExpress.XtraReports.UI.XRLabel xrLabelType;
        private DevExpress.XtraReports.UI.XRLabel xrLabelSource;
        private DevExpress.XtraReports.UI.XRLabel xrLabelInfo;
        private DevExpress.XtraReports.UI.GroupHeaderBand groupHeaderBand3;
        private DevExpress.XtraReports.UI.XRLabel xrLabelCategory;
        private DevExpress.XtraReports.UI.GroupHeaderBand groupHeaderBand1;
        private DevExpress.XtraReports.UI.XRLabel xrLabelGroup;
        private DevExpress.XtraReports.UI.DetailBand Detail;
        private DevExpress.XtraReports.UI.XRLabel xrLabel1;
        private DevExpress.XtraReports.UI.XRLabel xrLabel2;
        private DevExpress.XtraReports.UI.XRLabel xrLabel3;
        private DevExpress.XtraReports.UI.XRLabel xrLabel4;
        private DevExpress.XtraReports.UI.XRLabel xrLabel6;
        private DevExpress.XtraReports.UI.ReportFooterBand ReportFooter;
        private DevExpress.XtraReports.UI.XRSubreport xrConfigSubreport;
        private DevExpress.XtraReports.UI.XRSubreport xrSubreportFooter;
        private DevExpress.XtraReports.UI.PageFooterBand pageFooterBand1;
        private DevExpress.XtraReports.UI.XRPageInfo xrPageInfo2;
        private DevExpress.DataAccess.ObjectBinding.ObjectDataSource objectDataSource2;
        #endregion
    }
}
