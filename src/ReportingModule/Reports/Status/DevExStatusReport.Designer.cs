namespace ReportingModule.Reports.Status
{
    public class DevExStatusReport : DevExpress.XtraReports.UI.XtraReport
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        public DevExStatusReport()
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
            xrSubreportFooter = new DevExpress.XtraReports.UI.XRSubreport();
            BottomMargin = new DevExpress.XtraReports.UI.BottomMarginBand();
            ReportHeader = new DevExpress.XtraReports.UI.ReportHeaderBand();
            xrSubreportPageHeader = new DevExpress.XtraReports.UI.XRSubreport();
            GroupHeader1 = new DevExpress.XtraReports.UI.GroupHeaderBand();
            xrLabelCreatedBy = new DevExpress.XtraReports.UI.XRLabel();
            xrLabel5 = new DevExpress.XtraReports.UI.XRLabel();
            xrLabelCreatedOn = new DevExpress.XtraReports.UI.XRLabel();
            xrLabel31 = new DevExpress.XtraReports.UI.XRLabel();
            groupHeaderBand1 = new DevExpress.XtraReports.UI.GroupHeaderBand();
            xrLabelGroup = new DevExpress.XtraReports.UI.XRLabel();
            Detail = new DevExpress.XtraReports.UI.DetailBand();
            xrLabel1 = new DevExpress.XtraReports.UI.XRLabel();
            xrLabel2 = new DevExpress.XtraReports.UI.XRLabel();
            xrLabel3 = new DevExpress.XtraReports.UI.XRLabel();
            pageFooterBand1 = new DevExpress.XtraReports.UI.PageFooterBand();
            xrPageInfo2 = new DevExpress.XtraReports.UI.XRPageInfo();
            calculatedFieldStringOrNumericValue = new DevExpress.XtraReports.UI.CalculatedField();
            objectDataSource2 = new DevExpress.DataAccess.ObjectBinding.ObjectDataSource(components);
            ((System.ComponentModel.ISupportInitialize)(objectDataSource2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
            // 
            // TopMargin
            // 
            TopMargin.Controls.AddRange(new DevExpress.XtraReports.UI.XRControl[] { xrSubreportFooter });
            TopMargin.Dpi = 254F;
            TopMargin.HeightF = 829F;
            TopMargin.Name = "TopMargin";
            // 
            // xrSubreportFooter
            // 
            xrSubreportFooter.Dpi = 254F;
            xrSubreportFooter.LocationFloat = new DevExpress.Utils.PointFloat(0F, 0F);
            xrSubreportFooter.Name = "xrSubreportFooter";
            xrSubreportFooter.ReportSource = new ReportingModule.Reports.Relay.XtraFooterReport();
            xrSubreportFooter.SizeF = new System.Drawing.SizeF(1812F, 829F);
            // 
            // BottomMargin
            // 
            BottomMargin.Dpi = 254F;
            BottomMargin.HeightF = 150F;
            BottomMargin.Name = "BottomMargin";
            // 
            // ReportHeader
            // 
            ReportHeader.Controls.AddRange(new DevExpress.XtraReports.UI.XRControl[] { xrSubreportPageHeader });
            ReportHeader.Dpi = 254F;
            ReportHeader.HeightF = 325F;
            ReportHeader.Name = "ReportHeader";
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
            GroupHeader1.Level = 1;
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
            // groupHeaderBand1
            // 
            groupHeaderBand1.Controls.AddRange(new DevExpress.XtraReports.UI.XRControl[] { xrLabelGroup });
            groupHeaderBand1.Dpi = 254F;
            groupHeaderBand1.GroupFields.AddRange(new DevExpress.XtraReports.UI.GroupField[] { new DevExpress.XtraReports.UI.GroupField("GroupOrder", DevExpress.XtraReports.UI.XRColumnSortOrder.Ascending) });
            groupHeaderBand1.HeightF = 60F;
            groupHeaderBand1.Level = 0;
            groupHeaderBand1.Name = "groupHeaderBand1";
            // 
            // xrLabelGroup
            // 
            xrLabelGroup.BackColor = System.Drawing.Color.FromArgb(158, 182, 228);
            xrLabelGroup.Dpi = 254F;
            xrLabelGroup.ExpressionBindings.AddRange(new DevExpress.XtraReports.UI.ExpressionBinding[] { new DevExpress.XtraReports.UI.ExpressionBinding("BeforePrint", "Text", "[Group]") });
            xrLabelGroup.Font = new DevExpress.Drawing.DXFont("Tahoma", 10F, DevExpress.Drawing.DXFontStyle.Bold);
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
            xrLabel1.SizeF = new System.Drawing.SizeF(1000F, 60F);
            // 
            // xrLabel2
            // 
            xrLabel2.Dpi = 254F;
            xrLabel2.ExpressionBindings.AddRange(new DevExpress.XtraReports.UI.ExpressionBinding[] { new DevExpress.XtraReports.UI.ExpressionBinding("BeforePrint", "Text", "[calculatedFieldStringOrNumericValue]") });
            xrLabel2.LocationFloat = new DevExpress.Utils.PointFloat(1000F, 0F);
            xrLabel2.Name = "xrLabel2";
            xrLabel2.SizeF = new System.Drawing.SizeF(562F, 60F);
            // 
            // xrLabel3
            // 
            xrLabel3.Dpi = 254F;
            xrLabel3.ExpressionBindings.AddRange(new DevExpress.XtraReports.UI.ExpressionBinding[] { new DevExpress.XtraReports.UI.ExpressionBinding("BeforePrint", "Text", "[Unit]") });
            xrLabel3.LocationFloat = new DevExpress.Utils.PointFloat(1562F, 0F);
            xrLabel3.Name = "xrLabel3";
            xrLabel3.SizeF = new System.Drawing.SizeF(250F, 60F);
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
            // calculatedFieldStringOrNumericValue
            // 
            calculatedFieldStringOrNumericValue.DisplayName = "calculatedFieldStringOrNumericValue";
            calculatedFieldStringOrNumericValue.Expression = "Iif(isNull([StringValue]), [NumericValue] , [StringValue])";
            calculatedFieldStringOrNumericValue.Name = "calculatedFieldStringOrNumericValue";
            // 
            // objectDataSource2
            // 
            objectDataSource2.DataMember = "GetReportData";
            objectDataSource2.DataSource = typeof(ReportItemLedStub);
            objectDataSource2.Name = "objectDataSource2";
            // 
            // DevExStatusReport
            // 
            Bands.AddRange(new DevExpress.XtraReports.UI.Band[] { TopMargin, BottomMargin, ReportHeader, GroupHeader1, groupHeaderBand1, Detail, pageFooterBand1 });
            CalculatedFields.AddRange(new DevExpress.XtraReports.UI.CalculatedField[] { calculatedFieldStringOrNumericValue });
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
        private DevExpress.XtraReports.UI.XRSubreport xrSubreportFooter;
        private DevExpress.XtraReports.UI.BottomMarginBand BottomMargin;
        private DevExpress.XtraReports.UI.ReportHeaderBand ReportHeader;
        private DevExpress.XtraReports.UI.XRSubreport xrSubreportPageHeader;
        private DevExpress.XtraReports.UI.GroupHeaderBand GroupHeader1;
        private DevExpress.XtraReports.UI.XRLabel xrLabelCreatedBy;
        private DevExpress.XtraReports.UI.XRLabel xrLabel5;
        private DevExpress.XtraReports.UI.XRLabel xrLabelCreatedOn;
        private DevExpress.XtraReports.UI.XRLabel xrLabel31;
        private DevExpress.XtraReports.UI.GroupHeaderBand groupHeaderBand1;
        private DevExpress.XtraReports.UI.XRLabel xrLabelGroup;
        private DevExpress.XtraReports.UI.DetailBand Detail;
        private DevExpress.XtraReports.UI.XRLabel xrLabel1;
        private DevExpress.XtraReports.UI.XRLabel xrLabel2;
        private DevExpress.XtraReports.UI.XRLabel xrLabel3;
        private DevExpress.XtraReports.UI.PageFooterBand pageFooterBand1;
        private DevExpress.XtraReports.UI.XRPageInfo xrPageInfo2;
        private DevExpress.XtraReports.UI.CalculatedField calculatedFieldStringOrNumericValue;
        private DevExpress.DataAccess.ObjectBinding.ObjectDataSource objectDataSource2;
        #endregion
    }
}
