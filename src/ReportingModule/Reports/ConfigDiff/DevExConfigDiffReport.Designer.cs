namespace ReportingModule.Reports.ConfigDiff
{
    public class DevExConfigDiffReport : DevExpress.XtraReports.UI.XtraReport
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        public DevExConfigDiffReport()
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
            xrLabelDescription = new DevExpress.XtraReports.UI.XRLabel();
            xrLabelValue = new DevExpress.XtraReports.UI.XRLabel();
            xrLabelUnit = new DevExpress.XtraReports.UI.XRLabel();
            groupHeaderBand1 = new DevExpress.XtraReports.UI.GroupHeaderBand();
            xrLabelGroup = new DevExpress.XtraReports.UI.XRLabel();
            Detail = new DevExpress.XtraReports.UI.DetailBand();
            xrLabel1 = new DevExpress.XtraReports.UI.XRLabel();
            xrLabel2 = new DevExpress.XtraReports.UI.XRLabel();
            xrLabel3 = new DevExpress.XtraReports.UI.XRLabel();
            xrSubreportFooter = new DevExpress.XtraReports.UI.XRSubreport();
            pageFooterBand1 = new DevExpress.XtraReports.UI.PageFooterBand();
            xrPageInfo2 = new DevExpress.XtraReports.UI.XRPageInfo();
            calculatedFieldValue1 = new DevExpress.XtraReports.UI.CalculatedField();
            calculatedFieldValue2 = new DevExpress.XtraReports.UI.CalculatedField();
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
            GroupHeader1.HeightF = 120F;
            GroupHeader1.KeepTogether = true;
            GroupHeader1.Level = 3;
            GroupHeader1.Name = "GroupHeader1";
            // 
            // xrLabelCreatedBy
            // 
            xrLabelCreatedBy.Borders = ((DevExpress.XtraPrinting.BorderSide)((DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Top)));
            xrLabelCreatedBy.Dpi = 254F;
            xrLabelCreatedBy.LocationFloat = new DevExpress.Utils.PointFloat(0F, 0F);
            xrLabelCreatedBy.Name = "xrLabelCreatedBy";
            xrLabelCreatedBy.SizeF = new System.Drawing.SizeF(500F, 60F);
            xrLabelCreatedBy.Text = "xrLabelCreatedBy";
            xrLabelCreatedBy.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopRight;
            // 
            // xrLabel5
            // 
            xrLabel5.Borders = ((DevExpress.XtraPrinting.BorderSide)((DevExpress.XtraPrinting.BorderSide.Top | DevExpress.XtraPrinting.BorderSide.Right)));
            xrLabel5.Dpi = 254F;
            xrLabel5.LocationFloat = new DevExpress.Utils.PointFloat(500F, 0F);
            xrLabel5.Name = "xrLabel5";
            xrLabel5.SizeF = new System.Drawing.SizeF(1312F, 60F);
            xrLabel5.Text = "xrLabel5";
            // 
            // xrLabelCreatedOn
            // 
            xrLabelCreatedOn.Borders = ((DevExpress.XtraPrinting.BorderSide)((DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Top)));
            xrLabelCreatedOn.Dpi = 254F;
            xrLabelCreatedOn.LocationFloat = new DevExpress.Utils.PointFloat(0F, 60F);
            xrLabelCreatedOn.Name = "xrLabelCreatedOn";
            xrLabelCreatedOn.SizeF = new System.Drawing.SizeF(500F, 60F);
            xrLabelCreatedOn.Text = "xrLabelCreatedOn";
            xrLabelCreatedOn.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopRight;
            // 
            // xrLabel31
            // 
            xrLabel31.Borders = ((DevExpress.XtraPrinting.BorderSide)((DevExpress.XtraPrinting.BorderSide.Top | DevExpress.XtraPrinting.BorderSide.Right)));
            xrLabel31.Dpi = 254F;
            xrLabel31.LocationFloat = new DevExpress.Utils.PointFloat(500F, 60F);
            xrLabel31.Name = "xrLabel31";
            xrLabel31.SizeF = new System.Drawing.SizeF(1312F, 60F);
            xrLabel31.Text = "xrLabel31";
            // 
            // groupHeaderBand2
            // 
            groupHeaderBand2.Controls.AddRange(new DevExpress.XtraReports.UI.XRControl[] { xrLabelDescription, xrLabelValue, xrLabelUnit });
            groupHeaderBand2.Dpi = 254F;
            groupHeaderBand2.HeightF = 60F;
            groupHeaderBand2.Level = 2;
            groupHeaderBand2.Name = "groupHeaderBand2";
            groupHeaderBand2.RepeatEveryPage = true;
            // 
            // xrLabelDescription
            // 
            xrLabelDescription.BackColor = System.Drawing.Color.FromArgb(76, 104, 162);
            xrLabelDescription.Dpi = 254F;
            xrLabelDescription.ForeColor = System.Drawing.Color.White;
            xrLabelDescription.LocationFloat = new DevExpress.Utils.PointFloat(0F, 0F);
            xrLabelDescription.Name = "xrLabelDescription";
            xrLabelDescription.SizeF = new System.Drawing.SizeF(812F, 60F);
            xrLabelDescription.Text = "xrLabelDescription";
            // 
            // xrLabelValue
            // 
            xrLabelValue.BackColor = System.Drawing.Color.FromArgb(76, 104, 162);
            xrLabelValue.Dpi = 254F;
            xrLabelValue.ForeColor = System.Drawing.Color.White;
            xrLabelValue.LocationFloat = new DevExpress.Utils.PointFloat(812F, 0F);
            xrLabelValue.Name = "xrLabelValue";
            xrLabelValue.SizeF = new System.Drawing.SizeF(500F, 60F);
            xrLabelValue.Text = "xrLabelValue";
            // 
            // xrLabelUnit
            // 
            xrLabelUnit.BackColor = System.Drawing.Color.FromArgb(76, 104, 162);
            xrLabelUnit.Dpi = 254F;
            xrLabelUnit.ForeColor = System.Drawing.Color.White;
            xrLabelUnit.LocationFloat = new DevExpress.Utils.PointFloat(1312F, 0F);
            xrLabelUnit.Name = "xrLabelUnit";
            xrLabelUnit.SizeF = new System.Drawing.SizeF(500F, 60F);
            xrLabelUnit.Text = "xrLabelUnit";
            // 
            // groupHeaderBand1
            // 
            groupHeaderBand1.Controls.AddRange(new DevExpress.XtraReports.UI.XRControl[] { xrLabelGroup });
            groupHeaderBand1.Dpi = 254F;
            groupHeaderBand1.GroupFields.AddRange(new DevExpress.XtraReports.UI.GroupField[] { new DevExpress.XtraReports.UI.GroupField("GroupOrder", DevExpress.XtraReports.UI.XRColumnSortOrder.Ascending) });
            groupHeaderBand1.HeightF = 60F;
            groupHeaderBand1.Level = 1;
            groupHeaderBand1.Name = "groupHeaderBand1";
            // 
            // xrLabelGroup
            // 
            xrLabelGroup.BackColor = System.Drawing.Color.FromArgb(158, 182, 228);
            xrLabelGroup.Dpi = 254F;
            xrLabelGroup.ExpressionBindings.AddRange(new DevExpress.XtraReports.UI.ExpressionBinding[] { new DevExpress.XtraReports.UI.ExpressionBinding("BeforePrint", "Text", "[Group]") });
            xrLabelGroup.Font = new DevExpress.Drawing.DXFont("Tahoma", 10F, DevExpress.Drawing.DXFontStyle.Bold);
            xrLabelGroup.ForeColor = System.Drawing.Color.FromArgb(76, 104, 162);
            xrLabelGroup.LocationFloat = new DevExpress.Utils.PointFloat(0F, 0F);
            xrLabelGroup.Name = "xrLabelGroup";
            xrLabelGroup.SizeF = new System.Drawing.SizeF(1812F, 60F);
            // 
            // Detail
            // 
            Detail.Controls.AddRange(new DevExpress.XtraReports.UI.XRControl[] { xrLabel1, xrLabel2, xrLabel3 });
            Detail.Dpi = 254F;
            Detail.HeightF = 60F;
            Detail.Name = "Detail";
            // 
            // xrLabel1
            // 
            xrLabel1.Dpi = 254F;
            xrLabel1.ExpressionBindings.AddRange(new DevExpress.XtraReports.UI.ExpressionBinding[] { new DevExpress.XtraReports.UI.ExpressionBinding("BeforePrint", "Text", "[Description]") });
            xrLabel1.LocationFloat = new DevExpress.Utils.PointFloat(0F, 0F);
            xrLabel1.Name = "xrLabel1";
            xrLabel1.SizeF = new System.Drawing.SizeF(812F, 60F);
            // 
            // xrLabel2
            // 
            xrLabel2.Dpi = 254F;
            xrLabel2.ExpressionBindings.AddRange(new DevExpress.XtraReports.UI.ExpressionBinding[] { new DevExpress.XtraReports.UI.ExpressionBinding("BeforePrint", "Text", "[calculatedFieldValue1]") });
            xrLabel2.LocationFloat = new DevExpress.Utils.PointFloat(812F, 0F);
            xrLabel2.Name = "xrLabel2";
            xrLabel2.SizeF = new System.Drawing.SizeF(500F, 60F);
            // 
            // xrLabel3
            // 
            xrLabel3.Dpi = 254F;
            xrLabel3.ExpressionBindings.AddRange(new DevExpress.XtraReports.UI.ExpressionBinding[] { new DevExpress.XtraReports.UI.ExpressionBinding("BeforePrint", "Text", "[calculatedFieldValue2]") });
            xrLabel3.LocationFloat = new DevExpress.Utils.PointFloat(1312F, 0F);
            xrLabel3.Name = "xrLabel3";
            xrLabel3.SizeF = new System.Drawing.SizeF(500F, 60F);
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
            pageFooterBand1.Controls.AddRange(new DevExpress.XtraReports.UI.XRControl[] { xrSubreportFooter, xrPageInfo2 });
            pageFooterBand1.Dpi = 254F;
            pageFooterBand1.HeightF = 944.24F;
            pageFooterBand1.Name = "pageFooterBand1";
            // 
            // xrPageInfo2
            // 
            xrPageInfo2.Dpi = 254F;
            xrPageInfo2.LocationFloat = new DevExpress.Utils.PointFloat(0F, 844.24F);
            xrPageInfo2.Name = "xrPageInfo2";
            xrPageInfo2.SizeF = new System.Drawing.SizeF(1812F, 100F);
            xrPageInfo2.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            xrPageInfo2.TextFormatString = "{0} - {1}";
            // 
            // calculatedFieldValue1
            // 
            calculatedFieldValue1.DisplayName = "calculatedFieldValue1";
            calculatedFieldValue1.Expression = "Iif(isNull([StringValue1]), Concat([NumericValue1], ' ', [Unit1]), [StringValue1])";
            calculatedFieldValue1.Name = "calculatedFieldValue1";
            // 
            // calculatedFieldValue2
            // 
            calculatedFieldValue2.DisplayName = "calculatedFieldValue2";
            calculatedFieldValue2.Expression = "Iif(isNull([StringValue2]), Concat([NumericValue2], ' ', [Unit2]), [StringValue2])";
            calculatedFieldValue2.Name = "calculatedFieldValue2";
            // 
            // objectDataSource2
            // 
            objectDataSource2.DataMember = "GetReportData";
            objectDataSource2.DataSource = typeof(ReportDiffItemStub);
            objectDataSource2.Name = "objectDataSource2";
            // 
            // DevExConfigDiffReport
            // 
            Bands.AddRange(new DevExpress.XtraReports.UI.Band[] { TopMargin, BottomMargin, PageHeader, GroupHeader1, groupHeaderBand2, groupHeaderBand1, Detail, pageFooterBand1 });
            CalculatedFields.AddRange(new DevExpress.XtraReports.UI.CalculatedField[] { calculatedFieldValue1, calculatedFieldValue2 });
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
        private DevExpress.XtraReports.UI.XRLabel xrLabelDescription;
        private DevExpress.XtraReports.UI.XRLabel xrLabelValue;
        private DevExpress.XtraReports.UI.XRLabel xrLabelUnit;
        private DevExpress.XtraReports.UI.GroupHeaderBand groupHeaderBand1;
        private DevExpress.XtraReports.UI.XRLabel xrLabelGroup;
        private DevExpress.XtraReports.UI.DetailBand Detail;
        private DevExpress.XtraReports.UI.XRLabel xrLabel1;
        private DevExpress.XtraReports.UI.XRLabel xrLabel2;
        private DevExpress.XtraReports.UI.XRLabel xrLabel3;
        private DevExpress.XtraReports.UI.XRSubreport xrSubreportFooter;
        private DevExpress.XtraReports.UI.PageFooterBand pageFooterBand1;
        private DevExpress.XtraReports.UI.XRPageInfo xrPageInfo2;
        private DevExpress.XtraReports.UI.CalculatedField calculatedFieldValue1;
        private DevExpress.XtraReports.UI.CalculatedField calculatedFieldValue2;
        private DevExpress.DataAccess.ObjectBinding.ObjectDataSource objectDataSource2;
        #endregion
    }
}
