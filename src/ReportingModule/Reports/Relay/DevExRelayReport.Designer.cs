namespace ReportingModule.Reports.Relay
{
    public class DevExRelayReport : DevExpress.XtraReports.UI.XtraReport
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        public DevExRelayReport()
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
            ReportFooter = new DevExpress.XtraReports.UI.ReportFooterBand();

            xrSubreportFooter = new DevExpress.XtraReports.UI.XRSubreport();

            xrPageInfo2 = new DevExpress.XtraReports.UI.XRPageInfo();
            xrLabelCreatedBy = new DevExpress.XtraReports.UI.XRLabel();
            GroupFooter1 = new DevExpress.XtraReports.UI.GroupFooterBand();
            xrLabel2 = new DevExpress.XtraReports.UI.XRLabel();
            calculatedFieldGroupName = new DevExpress.XtraReports.UI.CalculatedField();
            pageFooterBand1 = new DevExpress.XtraReports.UI.PageFooterBand();
            GroupHeader1 = new DevExpress.XtraReports.UI.GroupHeaderBand();
            xrLabelCreatedOn = new DevExpress.XtraReports.UI.XRLabel();
            xrLabel5 = new DevExpress.XtraReports.UI.XRLabel();
            xrSubreportFirstGroup = new DevExpress.XtraReports.UI.XRSubreport();
            xrLabel31 = new DevExpress.XtraReports.UI.XRLabel();
            PageInfo = new DevExpress.XtraReports.UI.XRControlStyle();
            groupFooterBand2 = new DevExpress.XtraReports.UI.GroupFooterBand();
            groupHeaderBand1 = new DevExpress.XtraReports.UI.GroupHeaderBand();
            PageHeader = new DevExpress.XtraReports.UI.PageHeaderBand();
            xrSubreportPageHeader = new DevExpress.XtraReports.UI.XRSubreport();
            FieldCaption = new DevExpress.XtraReports.UI.XRControlStyle();
            BottomMargin = new DevExpress.XtraReports.UI.BottomMarginBand();
            Title = new DevExpress.XtraReports.UI.XRControlStyle();
            groupFooterBand1 = new DevExpress.XtraReports.UI.GroupFooterBand();
            DateTimeNow = new DevExpress.XtraReports.UI.CalculatedField();
            CustomImages = new DevExpress.DataAccess.ObjectBinding.ObjectDataSource(components);
            SubBand3 = new DevExpress.XtraReports.UI.SubBand();
            xrPictureBox4 = new DevExpress.XtraReports.UI.XRPictureBox();
            TopMargin = new DevExpress.XtraReports.UI.TopMarginBand();
            Detail = new DevExpress.XtraReports.UI.DetailBand();
            DataField = new DevExpress.XtraReports.UI.XRControlStyle();
            objectDataSource2 = new DevExpress.DataAccess.ObjectBinding.ObjectDataSource(components);
            ((System.ComponentModel.ISupportInitialize)(CustomImages)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(objectDataSource2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
            // 
            // ReportFooter
            // 
            ReportFooter.Controls.AddRange(new DevExpress.XtraReports.UI.XRControl[] { xrSubreportFooter});
            ReportFooter.Dpi = 254F;
            ReportFooter.HeightF = 829F;
            ReportFooter.KeepTogether = true;
            ReportFooter.Name = "ReportFooter";
            ReportFooter.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 254F);
            ReportFooter.StylePriority.UsePadding = false;
            // 
            // xrSubreportFooter
            // 

            xrSubreportFooter.Dpi = 254F;
            xrSubreportFooter.LocationFloat = new DevExpress.Utils.PointFloat(0F, 0F);
            xrSubreportFooter.Name = "xrSubreportFooter";
            xrSubreportFooter.ReportSource = new ReportingModule.Reports.Relay.XtraFooterReport();
            xrSubreportFooter.SizeF = new System.Drawing.SizeF(1812F, 829F);
            // 
            // xrPageInfo2
            // 
            xrPageInfo2.Borders = ((DevExpress.XtraPrinting.BorderSide)((((DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Top) | DevExpress.XtraPrinting.BorderSide.Right) | DevExpress.XtraPrinting.BorderSide.Bottom)));
            xrPageInfo2.BorderWidth = 1.2F;
            xrPageInfo2.Dpi = 254F;
            xrPageInfo2.Font = new DevExpress.Drawing.DXFont("Arial", 10F);
            xrPageInfo2.LocationFloat = new DevExpress.Utils.PointFloat(0F, 15.24003F);
            xrPageInfo2.Name = "xrPageInfo2";
            xrPageInfo2.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            xrPageInfo2.SizeF = new System.Drawing.SizeF(1812F, 99.99999F);
            xrPageInfo2.StyleName = "PageInfo";
            xrPageInfo2.StylePriority.UseBorders = false;
            xrPageInfo2.StylePriority.UseBorderWidth = false;
            xrPageInfo2.StylePriority.UseFont = false;
            xrPageInfo2.StylePriority.UseTextAlignment = false;
            xrPageInfo2.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            xrPageInfo2.TextFormatString = "{0} - {1}";
            // 
            // xrLabelCreatedBy
            // 
            xrLabelCreatedBy.Borders = ((DevExpress.XtraPrinting.BorderSide)((DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Top)));
            xrLabelCreatedBy.Dpi = 254F;
            xrLabelCreatedBy.LocationFloat = new DevExpress.Utils.PointFloat(0.0001468081F, 0F);
            xrLabelCreatedBy.Name = "xrLabelCreatedBy";
            xrLabelCreatedBy.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 5, 0, 254F);
            xrLabelCreatedBy.SizeF = new System.Drawing.SizeF(500F, 60F);
            xrLabelCreatedBy.StylePriority.UseBorders = false;
            xrLabelCreatedBy.StylePriority.UsePadding = false;
            xrLabelCreatedBy.StylePriority.UseTextAlignment = false;
            xrLabelCreatedBy.Text = "xrLabelCreatedBy";
            xrLabelCreatedBy.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopRight;
            // 
            // GroupFooter1
            // 
            GroupFooter1.Dpi = 254F;
            GroupFooter1.HeightF = 55F;
            GroupFooter1.KeepTogether = true;
            GroupFooter1.Level = 2;
            GroupFooter1.Name = "GroupFooter1";
            // 
            // xrLabel2
            // 
            xrLabel2.BackColor = System.Drawing.Color.FromArgb(158, 182, 228);
            xrLabel2.BorderColor = System.Drawing.Color.LightGray;
            xrLabel2.Borders = ((DevExpress.XtraPrinting.BorderSide)((((DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Top) | DevExpress.XtraPrinting.BorderSide.Right) | DevExpress.XtraPrinting.BorderSide.Bottom)));
            xrLabel2.Dpi = 254F;
            xrLabel2.ExpressionBindings.AddRange(new DevExpress.XtraReports.UI.ExpressionBinding[] { new DevExpress.XtraReports.UI.ExpressionBinding("BeforePrint", "Text", "[calculatedFieldGroupName]")});
            xrLabel2.Font = new DevExpress.Drawing.DXFont("Tahoma", 10F, DevExpress.Drawing.DXFontStyle.Bold);
            xrLabel2.ForeColor = System.Drawing.Color.FromArgb(76, 104, 162);
            xrLabel2.LocationFloat = new DevExpress.Utils.PointFloat(0F, 0F);
            xrLabel2.Name = "xrLabel2";
            xrLabel2.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            xrLabel2.SizeF = new System.Drawing.SizeF(1812F, 60F);
            xrLabel2.StyleName = "DataField";
            xrLabel2.StylePriority.UseBackColor = false;
            xrLabel2.StylePriority.UseBorderColor = false;
            xrLabel2.StylePriority.UseBorders = false;
            xrLabel2.StylePriority.UseFont = false;
            xrLabel2.StylePriority.UseForeColor = false;
            xrLabel2.StylePriority.UseTextAlignment = false;
            xrLabel2.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
            // 
            // calculatedFieldGroupName
            // 
            calculatedFieldGroupName.DisplayName = "calculatedFieldGroupName";
            calculatedFieldGroupName.Expression = "Iif(IsNull([Image]),Concat([StringValue],' - ',[Group]),[StringValue])";
            calculatedFieldGroupName.Name = "calculatedFieldGroupName";
            // 
            // pageFooterBand1
            // 
            pageFooterBand1.Controls.AddRange(new DevExpress.XtraReports.UI.XRControl[] { xrPageInfo2 });
            pageFooterBand1.Dpi = 254F;
            pageFooterBand1.HeightF = 115.24F;
            pageFooterBand1.Name = "pageFooterBand1";
            // 
            // GroupHeader1
            // 
            GroupHeader1.Controls.AddRange(new DevExpress.XtraReports.UI.XRControl[] { xrLabelCreatedBy, xrLabelCreatedOn, xrLabel5, xrSubreportFirstGroup, xrLabel31 });
            GroupHeader1.Dpi = 254F;
            GroupHeader1.HeightF = 230F;
            GroupHeader1.KeepTogether = true;
            GroupHeader1.Level = 2;
            GroupHeader1.Name = "GroupHeader1";
            // 
            // xrLabelCreatedOn
            // 
            xrLabelCreatedOn.Borders = ((DevExpress.XtraPrinting.BorderSide)((DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Top)));
            xrLabelCreatedOn.Dpi = 254F;
            xrLabelCreatedOn.LocationFloat = new DevExpress.Utils.PointFloat(0F, 60F);
            xrLabelCreatedOn.Name = "xrLabelCreatedOn";
            xrLabelCreatedOn.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 5, 0, 254F);
            xrLabelCreatedOn.SizeF = new System.Drawing.SizeF(500F, 60F);
            xrLabelCreatedOn.StylePriority.UseBorders = false;
            xrLabelCreatedOn.StylePriority.UsePadding = false;
            xrLabelCreatedOn.StylePriority.UseTextAlignment = false;
            xrLabelCreatedOn.Text = "xrLabelCreatedOn";
            xrLabelCreatedOn.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopRight;
            // 
            // xrLabel5
            // 
            xrLabel5.Borders = ((DevExpress.XtraPrinting.BorderSide)((DevExpress.XtraPrinting.BorderSide.Top | DevExpress.XtraPrinting.BorderSide.Right)));
            xrLabel5.Dpi = 254F;
            xrLabel5.LocationFloat = new DevExpress.Utils.PointFloat(499.9999F, 0F);
            xrLabel5.Name = "xrLabel5";
            xrLabel5.Padding = new DevExpress.XtraPrinting.PaddingInfo(16, 5, 5, 0, 254F);
            xrLabel5.SizeF = new System.Drawing.SizeF(1312F, 60F);
            xrLabel5.StylePriority.UseBorders = false;
            xrLabel5.StylePriority.UsePadding = false;
            xrLabel5.Text = "xrLabel5";
            // 
            // xrSubreportFirstGroup
            // 
            xrSubreportFirstGroup.Dpi = 254F;
            xrSubreportFirstGroup.LocationFloat = new DevExpress.Utils.PointFloat(0F, 120F);
            xrSubreportFirstGroup.Name = "xrSubreportFirstGroup";
            xrSubreportFirstGroup.ReportSource = new ReportingModule.Reports.Relay.XtraFirstGroupReport();
            xrSubreportFirstGroup.SizeF = new System.Drawing.SizeF(1812F, 60F);
            // 
            // xrLabel31
            // 
            xrLabel31.Borders = ((DevExpress.XtraPrinting.BorderSide)((DevExpress.XtraPrinting.BorderSide.Top | DevExpress.XtraPrinting.BorderSide.Right)));
            xrLabel31.Dpi = 254F;
            xrLabel31.LocationFloat = new DevExpress.Utils.PointFloat(499.9999F, 60.00007F);
            xrLabel31.Name = "xrLabel31";
            xrLabel31.Padding = new DevExpress.XtraPrinting.PaddingInfo(15, 5, 5, 0, 254F);
            xrLabel31.SizeF = new System.Drawing.SizeF(1312F, 60F);
            xrLabel31.StylePriority.UseBorders = false;
            xrLabel31.StylePriority.UsePadding = false;
            xrLabel31.Text = "xrLabel31";
            // 
            // PageInfo
            // 
            PageInfo.BackColor = System.Drawing.Color.Transparent;
            PageInfo.BorderColor = System.Drawing.Color.Black;
            PageInfo.Borders = DevExpress.XtraPrinting.BorderSide.None;
            PageInfo.BorderWidth = 1F;
            PageInfo.Font = new DevExpress.Drawing.DXFont("Arial", 10F);
            PageInfo.ForeColor = System.Drawing.Color.Black;
            PageInfo.Name = "PageInfo";
            // 
            // groupFooterBand2
            // 
            groupFooterBand2.Dpi = 254F;
            groupFooterBand2.HeightF = 10F;
            groupFooterBand2.Level = 1;
            groupFooterBand2.Name = "groupFooterBand2";
            groupFooterBand2.Visible = false;
            // 
            // groupHeaderBand1
            // 
            groupHeaderBand1.Controls.AddRange(new DevExpress.XtraReports.UI.XRControl[] { xrLabel2 });
            groupHeaderBand1.Dpi = 254F;
            groupHeaderBand1.ExpressionBindings.AddRange(new DevExpress.XtraReports.UI.ExpressionBinding[] { new DevExpress.XtraReports.UI.ExpressionBinding("BeforePrint", "Visible", "Iif([GroupKey] = 'aaaFirstGroup', False, ?)")});
            groupHeaderBand1.GroupFields.AddRange(new DevExpress.XtraReports.UI.GroupField[] { new DevExpress.XtraReports.UI.GroupField("GroupOrder", DevExpress.XtraReports.UI.XRColumnSortOrder.Ascending), new DevExpress.XtraReports.UI.GroupField("PropsOrder", DevExpress.XtraReports.UI.XRColumnSortOrder.Ascending)});
            groupHeaderBand1.GroupUnion = DevExpress.XtraReports.UI.GroupUnion.WithFirstDetail;
            groupHeaderBand1.HeightF = 60F;
            groupHeaderBand1.Name = "groupHeaderBand1";
            groupHeaderBand1.RepeatEveryPage = true;
            // 
            // PageHeader
            // 
            PageHeader.Controls.AddRange(new DevExpress.XtraReports.UI.XRControl[] { xrSubreportPageHeader });
            PageHeader.Dpi = 254F;
            PageHeader.HeightF = 325F;
            PageHeader.Name = "PageHeader";
            PageHeader.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 254F);
            PageHeader.StylePriority.UsePadding = false;
            // 
            // xrSubreportPageHeader
            // 
            xrSubreportPageHeader.Dpi = 254F;
            xrSubreportPageHeader.LocationFloat = new DevExpress.Utils.PointFloat(0F, 0F);
            xrSubreportPageHeader.Name = "xrSubreportPageHeader";
            xrSubreportPageHeader.ReportSource = new ReportingModule.Reports.Relay.XtraPageHeaderReport();
            xrSubreportPageHeader.SizeF = new System.Drawing.SizeF(1812F, 275F);
            // 
            // FieldCaption
            // 
            FieldCaption.BackColor = System.Drawing.Color.FromArgb(76, 104, 162);
            FieldCaption.BorderColor = System.Drawing.Color.Black;
            FieldCaption.Borders = DevExpress.XtraPrinting.BorderSide.None;
            FieldCaption.BorderWidth = 1F;
            FieldCaption.Font = new DevExpress.Drawing.DXFont("Arial", 10F, DevExpress.Drawing.DXFontStyle.Bold);
            FieldCaption.ForeColor = System.Drawing.Color.White;
            FieldCaption.Name = "FieldCaption";
            // 
            // BottomMargin
            // 
            BottomMargin.Dpi = 254F;
            BottomMargin.HeightF = 150F;
            BottomMargin.Name = "BottomMargin";
            BottomMargin.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 254F);
            BottomMargin.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopLeft;
            // 
            // Title
            // 
            Title.BackColor = System.Drawing.Color.FromArgb(158, 182, 228);
            Title.BorderColor = System.Drawing.Color.Black;
            Title.Borders = DevExpress.XtraPrinting.BorderSide.None;
            Title.BorderWidth = 1F;
            Title.Font = new DevExpress.Drawing.DXFont("Times New Roman", 20F, DevExpress.Drawing.DXFontStyle.Bold);
            Title.ForeColor = System.Drawing.Color.FromArgb(70, 86, 120);
            Title.Name = "Title";
            // 
            // groupFooterBand1
            // 
            groupFooterBand1.Dpi = 254F;
            groupFooterBand1.HeightF = 10F;
            groupFooterBand1.Name = "groupFooterBand1";
            groupFooterBand1.Visible = false;
            // 
            // DateTimeNow
            // 
            DateTimeNow.DataSource = CustomImages;
            DateTimeNow.Expression = "Now()";
            DateTimeNow.Name = "DateTimeNow";
            // 
            // CustomImages
            // 
            CustomImages.DataSource = typeof(CommonAdministrativeInterface.Reporting.CustomImageSource);
            CustomImages.Name = "CustomImages";
            // 
            // SubBand3
            // 
            SubBand3.Controls.AddRange(new DevExpress.XtraReports.UI.XRControl[] { xrPictureBox4});
            SubBand3.Dpi = 254F;
            SubBand3.ExpressionBindings.AddRange(new DevExpress.XtraReports.UI.ExpressionBinding[] { new DevExpress.XtraReports.UI.ExpressionBinding("BeforePrint", "Visible", "Iif([Image] Is Null, False, ?)")});
            SubBand3.HeightF = 954.2274F;
            SubBand3.Name = "SubBand3";
            // 
            // xrPictureBox4
            // 
            xrPictureBox4.BorderColor = System.Drawing.Color.LightGray;
            xrPictureBox4.Borders = ((DevExpress.XtraPrinting.BorderSide)((DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Right | DevExpress.XtraPrinting.BorderSide.Bottom)));
            xrPictureBox4.BorderWidth = 1F;
            xrPictureBox4.Dpi = 254F;
            xrPictureBox4.ExpressionBindings.AddRange(new DevExpress.XtraReports.UI.ExpressionBinding[] { new DevExpress.XtraReports.UI.ExpressionBinding("BeforePrint", "ImageSource", "[Image.CustomImage]") });
            xrPictureBox4.LocationFloat = new DevExpress.Utils.PointFloat(0F, 0F);
            xrPictureBox4.Name = "xrPictureBox4";
            xrPictureBox4.SizeF = new System.Drawing.SizeF(1812F, 929.2274F);
            xrPictureBox4.Sizing = DevExpress.XtraPrinting.ImageSizeMode.Squeeze;
            xrPictureBox4.StylePriority.UseBorderColor = false;
            xrPictureBox4.StylePriority.UseBorders = false;
            xrPictureBox4.StylePriority.UseBorderWidth = false;
            // 
            // TopMargin
            // 
            TopMargin.Dpi = 254F;
            TopMargin.HeightF = 150F;
            TopMargin.Name = "TopMargin";
            TopMargin.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 254F);
            TopMargin.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopLeft;
            // 
            // Detail
            // 
            Detail.Dpi = 254F;
            Detail.HeightF = 60F;
            Detail.Name = "Detail";
            Detail.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 254F);
            Detail.StyleName = "DataField";
            Detail.SubBands.AddRange(new DevExpress.XtraReports.UI.SubBand[] { SubBand3});
            Detail.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopLeft;
            // 
            // DataField
            // 
            DataField.BackColor = System.Drawing.Color.Transparent;
            DataField.BorderColor = System.Drawing.Color.Black;
            DataField.Borders = DevExpress.XtraPrinting.BorderSide.None;
            DataField.BorderWidth = 1F;
            DataField.Font = new DevExpress.Drawing.DXFont("Arial", 10F);
            DataField.ForeColor = System.Drawing.Color.Black;
            DataField.Name = "DataField";
            DataField.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            // 
            // objectDataSource2
            // 
            objectDataSource2.DataMember = "GetReportData";
            objectDataSource2.DataSource = typeof(ReportItemStub);
            objectDataSource2.Name = "objectDataSource2";
            // 
            // DevExRelayReport
            // 
            Bands.AddRange(new DevExpress.XtraReports.UI.Band[] { Detail, TopMargin, BottomMargin, groupHeaderBand1, pageFooterBand1, PageHeader, ReportFooter, GroupHeader1, groupFooterBand1, groupFooterBand2, GroupFooter1});
            CalculatedFields.AddRange(new DevExpress.XtraReports.UI.CalculatedField[] { DateTimeNow, calculatedFieldGroupName});
            ComponentStorage.AddRange(new System.ComponentModel.IComponent[] { objectDataSource2, CustomImages});
            DataSource = objectDataSource2;
            Dpi = 254F;
            Font = new DevExpress.Drawing.DXFont("Arial", 10F);
            Margins = new DevExpress.Drawing.DXMargins(198F, 149F, 150F, 150F);
            PageHeight = 2794;
            PageWidth = 2159;
            ReportPrintOptions.DetailCountAtDesignTime = 5;
            ReportUnit = DevExpress.XtraReports.UI.ReportUnit.TenthsOfAMillimeter;
            SnapGridSize = 25F;
            StyleSheet.AddRange(new DevExpress.XtraReports.UI.XRControlStyle[] { Title, FieldCaption, PageInfo, DataField});
            Version = "19.1";
            ((System.ComponentModel.ISupportInitialize)(CustomImages)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(objectDataSource2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();

        }

        #endregion

        #region Fields

        private DevExpress.XtraReports.UI.ReportFooterBand ReportFooter;
private DevExpress.XtraReports.UI.XRPageInfo xrPageInfo2;
        private DevExpress.XtraReports.UI.XRLabel xrLabelCreatedBy;
        private DevExpress.XtraReports.UI.GroupFooterBand GroupFooter1;
        private DevExpress.XtraReports.UI.XRLabel xrLabel2;
        private DevExpress.XtraReports.UI.CalculatedField calculatedFieldGroupName;
        private DevExpress.XtraReports.UI.PageFooterBand pageFooterBand1;
        private DevExpress.XtraReports.UI.GroupHeaderBand GroupHeader1;
        private DevExpress.XtraReports.UI.XRLabel xrLabelCreatedOn;
        private DevExpress.XtraReports.UI.XRLabel xrLabel5;
        private DevExpress.XtraReports.UI.XRSubreport xrSubreportFirstGroup;
        private DevExpress.XtraReports.UI.XRLabel xrLabel31;
        private DevExpress.XtraReports.UI.XRControlStyle PageInfo;
        private DevExpress.XtraReports.UI.XRSubreport xrSubreportPageHeader;
        private DevExpress.XtraReports.UI.GroupFooterBand groupFooterBand2;
        private DevExpress.XtraReports.UI.GroupHeaderBand groupHeaderBand1;
        private DevExpress.XtraReports.UI.PageHeaderBand PageHeader;
        private DevExpress.XtraReports.UI.XRControlStyle FieldCaption;
        private DevExpress.XtraReports.UI.BottomMarginBand BottomMargin;
        private DevExpress.XtraReports.UI.XRControlStyle Title;
        private DevExpress.XtraReports.UI.GroupFooterBand groupFooterBand1;
        private DevExpress.XtraReports.UI.CalculatedField DateTimeNow;
        private DevExpress.DataAccess.ObjectBinding.ObjectDataSource CustomImages;
        private DevExpress.XtraReports.UI.SubBand SubBand3;
        private DevExpress.XtraReports.UI.TopMarginBand TopMargin;
        private DevExpress.XtraReports.UI.DetailBand Detail;
        private DevExpress.XtraReports.UI.XRControlStyle DataField;
        private DevExpress.DataAccess.ObjectBinding.ObjectDataSource objectDataSource2;
        private DevExpress.XtraReports.UI.XRPictureBox xrPictureBox4;

        private DevExpress.XtraReports.UI.XRSubreport xrSubreportFooter;
        #endregion
    }
}
