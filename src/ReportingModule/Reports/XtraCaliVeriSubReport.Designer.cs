namespace ReportingModule.Reports {
    partial class XtraCaliVeriSubReport {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Designer generated code
        
        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
            TopMargin = new DevExpress.XtraReports.UI.TopMarginBand();
            BottomMargin = new DevExpress.XtraReports.UI.BottomMarginBand();
            Detail = new DevExpress.XtraReports.UI.DetailBand();
            xrLabel14 = new DevExpress.XtraReports.UI.XRLabel();
            xrLabel5 = new DevExpress.XtraReports.UI.XRLabel();
            xrLabel4 = new DevExpress.XtraReports.UI.XRLabel();
            xrLabel3 = new DevExpress.XtraReports.UI.XRLabel();
            xrLabel2 = new DevExpress.XtraReports.UI.XRLabel();
            xrLabel1 = new DevExpress.XtraReports.UI.XRLabel();
            PageHeader = new DevExpress.XtraReports.UI.PageHeaderBand();
            xrLabel12 = new DevExpress.XtraReports.UI.XRLabel();
            xrLabel11 = new DevExpress.XtraReports.UI.XRLabel();
            xrLabelUOutVolt = new DevExpress.XtraReports.UI.XRLabel();
            xrLabelDsl = new DevExpress.XtraReports.UI.XRLabel();
            xrLabel10 = new DevExpress.XtraReports.UI.XRLabel();
            xrLabelDslAbsoluteUnit = new DevExpress.XtraReports.UI.XRLabel();
            xrLabelDesired = new DevExpress.XtraReports.UI.XRLabel();
            xrLabelMeasured = new DevExpress.XtraReports.UI.XRLabel();
            xrLabelDistance = new DevExpress.XtraReports.UI.XRLabel();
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
            // Detail
            // 
            Detail.Controls.AddRange(new DevExpress.XtraReports.UI.XRControl[] { xrLabel14, xrLabel5, xrLabel4, xrLabel3, xrLabel2, xrLabel1 });
            Detail.Dpi = 254F;
            Detail.HeightF = 58.42F;
            Detail.HierarchyPrintOptions.Indent = 50.8F;
            Detail.Name = "Detail";
            // 
            // xrLabel14
            // 
            xrLabel14.Borders = DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Right | DevExpress.XtraPrinting.BorderSide.Bottom;
            xrLabel14.BorderWidth = 0.5F;
            xrLabel14.Dpi = 254F;
            xrLabel14.ExpressionBindings.AddRange(new DevExpress.XtraReports.UI.ExpressionBinding[] { new DevExpress.XtraReports.UI.ExpressionBinding("BeforePrint", "Text", "FormatString('{0:n2}',[Distance] * 39.3700787402)") });
            xrLabel14.KeepTogether = true;
            xrLabel14.LocationFloat = new DevExpress.Utils.PointFloat(192.6166F, 0F);
            xrLabel14.Multiline = true;
            xrLabel14.Name = "xrLabel14";
            xrLabel14.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            xrLabel14.SizeF = new System.Drawing.SizeF(192.6167F, 58.42F);
            xrLabel14.StylePriority.UseBorders = false;
            xrLabel14.StylePriority.UseBorderWidth = false;
            xrLabel14.StylePriority.UseTextAlignment = false;
            xrLabel14.Text = "xrLabel1";
            xrLabel14.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleRight;
            // 
            // xrLabel5
            // 
            xrLabel5.Borders = DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Right | DevExpress.XtraPrinting.BorderSide.Bottom;
            xrLabel5.BorderWidth = 0.5F;
            xrLabel5.Dpi = 254F;
            xrLabel5.ExpressionBindings.AddRange(new DevExpress.XtraReports.UI.ExpressionBinding[] { new DevExpress.XtraReports.UI.ExpressionBinding("BeforePrint", "Text", "FormatString('{0:n2}',[DSL_Percentage])") });
            xrLabel5.KeepTogether = true;
            xrLabel5.LocationFloat = new DevExpress.Utils.PointFloat(1315.573F, 0F);
            xrLabel5.Multiline = true;
            xrLabel5.Name = "xrLabel5";
            xrLabel5.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            xrLabel5.SizeF = new System.Drawing.SizeF(256.1268F, 58.42F);
            xrLabel5.StylePriority.UseBorders = false;
            xrLabel5.StylePriority.UseBorderWidth = false;
            xrLabel5.StylePriority.UseTextAlignment = false;
            xrLabel5.Text = "xrLabel1";
            xrLabel5.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleRight;
            // 
            // xrLabel4
            // 
            xrLabel4.Borders = DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Right | DevExpress.XtraPrinting.BorderSide.Bottom;
            xrLabel4.BorderWidth = 0.5F;
            xrLabel4.Dpi = 254F;
            xrLabel4.ExpressionBindings.AddRange(new DevExpress.XtraReports.UI.ExpressionBinding[] { new DevExpress.XtraReports.UI.ExpressionBinding("BeforePrint", "Text", "Iif([ReportItems].[xrLabelDslAbsoluteUnit].[Text] == 'mil',\nFormatString('{0:n2}',[DSL_Micrometer] * 0.0393701),\nFormatString('{0:n2}',[DSL_Micrometer]))") });
            xrLabel4.KeepTogether = true;
            xrLabel4.LocationFloat = new DevExpress.Utils.PointFloat(1059.453F, 0F);
            xrLabel4.Multiline = true;
            xrLabel4.Name = "xrLabel4";
            xrLabel4.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            xrLabel4.SizeF = new System.Drawing.SizeF(256.12F, 58.42F);
            xrLabel4.StylePriority.UseBorders = false;
            xrLabel4.StylePriority.UseBorderWidth = false;
            xrLabel4.StylePriority.UseTextAlignment = false;
            xrLabel4.Text = "xrLabel1";
            xrLabel4.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleRight;
            // 
            // xrLabel3
            // 
            xrLabel3.Borders = DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Right | DevExpress.XtraPrinting.BorderSide.Bottom;
            xrLabel3.BorderWidth = 0.5F;
            xrLabel3.Dpi = 254F;
            xrLabel3.ExpressionBindings.AddRange(new DevExpress.XtraReports.UI.ExpressionBinding[] { new DevExpress.XtraReports.UI.ExpressionBinding("BeforePrint", "Text", "FormatString('{0:n2}',[Distance])") });
            xrLabel3.KeepTogether = true;
            xrLabel3.LocationFloat = new DevExpress.Utils.PointFloat(0F, 0F);
            xrLabel3.Multiline = true;
            xrLabel3.Name = "xrLabel3";
            xrLabel3.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            xrLabel3.SizeF = new System.Drawing.SizeF(192.6167F, 58.42F);
            xrLabel3.StylePriority.UseBorders = false;
            xrLabel3.StylePriority.UseBorderWidth = false;
            xrLabel3.StylePriority.UseTextAlignment = false;
            xrLabel3.Text = "xrLabel1";
            xrLabel3.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleRight;
            // 
            // xrLabel2
            // 
            xrLabel2.Borders = DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Right | DevExpress.XtraPrinting.BorderSide.Bottom;
            xrLabel2.BorderWidth = 0.5F;
            xrLabel2.Dpi = 254F;
            xrLabel2.ExpressionBindings.AddRange(new DevExpress.XtraReports.UI.ExpressionBinding[] { new DevExpress.XtraReports.UI.ExpressionBinding("BeforePrint", "Text", "FormatString('{0:n3}',[DesiredVoltage])") });
            xrLabel2.KeepTogether = true;
            xrLabel2.LocationFloat = new DevExpress.Utils.PointFloat(722.3433F, 0F);
            xrLabel2.Multiline = true;
            xrLabel2.Name = "xrLabel2";
            xrLabel2.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            xrLabel2.SizeF = new System.Drawing.SizeF(337.11F, 58.42F);
            xrLabel2.StylePriority.UseBorders = false;
            xrLabel2.StylePriority.UseBorderWidth = false;
            xrLabel2.StylePriority.UseTextAlignment = false;
            xrLabel2.Text = "xrLabel1";
            xrLabel2.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleRight;
            // 
            // xrLabel1
            // 
            xrLabel1.Borders = DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Right | DevExpress.XtraPrinting.BorderSide.Bottom;
            xrLabel1.BorderWidth = 0.5F;
            xrLabel1.Dpi = 254F;
            xrLabel1.ExpressionBindings.AddRange(new DevExpress.XtraReports.UI.ExpressionBinding[] { new DevExpress.XtraReports.UI.ExpressionBinding("BeforePrint", "Text", "FormatString('{0:n3}',[MeasuredVoltage])") });
            xrLabel1.KeepTogether = true;
            xrLabel1.LocationFloat = new DevExpress.Utils.PointFloat(385.2333F, 0F);
            xrLabel1.Multiline = true;
            xrLabel1.Name = "xrLabel1";
            xrLabel1.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            xrLabel1.SizeF = new System.Drawing.SizeF(337.11F, 58.42F);
            xrLabel1.StylePriority.UseBorders = false;
            xrLabel1.StylePriority.UseBorderWidth = false;
            xrLabel1.StylePriority.UseTextAlignment = false;
            xrLabel1.Text = "xrLabel1";
            xrLabel1.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleRight;
            // 
            // PageHeader
            // 
            PageHeader.Controls.AddRange(new DevExpress.XtraReports.UI.XRControl[] { xrLabel12, xrLabel11, xrLabelUOutVolt, xrLabelDsl, xrLabel10, xrLabelDslAbsoluteUnit, xrLabelDesired, xrLabelMeasured, xrLabelDistance });
            PageHeader.Dpi = 254F;
            PageHeader.HeightF = 116.84F;
            PageHeader.Name = "PageHeader";
            // 
            // xrLabel12
            // 
            xrLabel12.BackColor = System.Drawing.Color.FromArgb(158, 182, 228);
            xrLabel12.BorderColor = System.Drawing.Color.LightGray;
            xrLabel12.Borders = DevExpress.XtraPrinting.BorderSide.All;
            xrLabel12.Dpi = 254F;
            xrLabel12.Font = new DevExpress.Drawing.DXFont("Tahoma", 9.5F, DevExpress.Drawing.DXFontStyle.Bold);
            xrLabel12.ForeColor = System.Drawing.Color.FromArgb(60, 83, 129);
            xrLabel12.LocationFloat = new DevExpress.Utils.PointFloat(192.6167F, 58.42001F);
            xrLabel12.Multiline = true;
            xrLabel12.Name = "xrLabel12";
            xrLabel12.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            xrLabel12.SizeF = new System.Drawing.SizeF(192.6167F, 58.42001F);
            xrLabel12.StylePriority.UseBackColor = false;
            xrLabel12.StylePriority.UseBorderColor = false;
            xrLabel12.StylePriority.UseBorders = false;
            xrLabel12.StylePriority.UseFont = false;
            xrLabel12.StylePriority.UseForeColor = false;
            xrLabel12.StylePriority.UsePadding = false;
            xrLabel12.StylePriority.UseTextAlignment = false;
            xrLabel12.Text = "mil";
            xrLabel12.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            // 
            // xrLabel11
            // 
            xrLabel11.BackColor = System.Drawing.Color.FromArgb(158, 182, 228);
            xrLabel11.BorderColor = System.Drawing.Color.LightGray;
            xrLabel11.Borders = DevExpress.XtraPrinting.BorderSide.All;
            xrLabel11.Dpi = 254F;
            xrLabel11.Font = new DevExpress.Drawing.DXFont("Tahoma", 9.5F, DevExpress.Drawing.DXFontStyle.Bold);
            xrLabel11.ForeColor = System.Drawing.Color.FromArgb(60, 83, 129);
            xrLabel11.LocationFloat = new DevExpress.Utils.PointFloat(0F, 58.42001F);
            xrLabel11.Multiline = true;
            xrLabel11.Name = "xrLabel11";
            xrLabel11.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            xrLabel11.SizeF = new System.Drawing.SizeF(192.6167F, 58.42001F);
            xrLabel11.StylePriority.UseBackColor = false;
            xrLabel11.StylePriority.UseBorderColor = false;
            xrLabel11.StylePriority.UseBorders = false;
            xrLabel11.StylePriority.UseFont = false;
            xrLabel11.StylePriority.UseForeColor = false;
            xrLabel11.StylePriority.UsePadding = false;
            xrLabel11.StylePriority.UseTextAlignment = false;
            xrLabel11.Text = "mm";
            xrLabel11.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            // 
            // xrLabelUOutVolt
            // 
            xrLabelUOutVolt.BackColor = System.Drawing.Color.FromArgb(158, 182, 228);
            xrLabelUOutVolt.BorderColor = System.Drawing.Color.LightGray;
            xrLabelUOutVolt.Borders = DevExpress.XtraPrinting.BorderSide.All;
            xrLabelUOutVolt.Dpi = 254F;
            xrLabelUOutVolt.Font = new DevExpress.Drawing.DXFont("Tahoma", 10F, DevExpress.Drawing.DXFontStyle.Bold);
            xrLabelUOutVolt.ForeColor = System.Drawing.Color.FromArgb(60, 83, 129);
            xrLabelUOutVolt.LocationFloat = new DevExpress.Utils.PointFloat(385.2333F, 0F);
            xrLabelUOutVolt.Name = "xrLabelUOutVolt";
            xrLabelUOutVolt.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            xrLabelUOutVolt.SizeF = new System.Drawing.SizeF(674.2301F, 58.42001F);
            xrLabelUOutVolt.StylePriority.UseBackColor = false;
            xrLabelUOutVolt.StylePriority.UseBorderColor = false;
            xrLabelUOutVolt.StylePriority.UseBorders = false;
            xrLabelUOutVolt.StylePriority.UseFont = false;
            xrLabelUOutVolt.StylePriority.UseForeColor = false;
            xrLabelUOutVolt.StylePriority.UsePadding = false;
            xrLabelUOutVolt.StylePriority.UseTextAlignment = false;
            xrLabelUOutVolt.Text = "UOut [V]";
            xrLabelUOutVolt.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            // 
            // xrLabelDsl
            // 
            xrLabelDsl.BackColor = System.Drawing.Color.FromArgb(158, 182, 228);
            xrLabelDsl.BorderColor = System.Drawing.Color.LightGray;
            xrLabelDsl.Borders = DevExpress.XtraPrinting.BorderSide.All;
            xrLabelDsl.Dpi = 254F;
            xrLabelDsl.Font = new DevExpress.Drawing.DXFont("Tahoma", 10F, DevExpress.Drawing.DXFontStyle.Bold);
            xrLabelDsl.ForeColor = System.Drawing.Color.FromArgb(60, 83, 129);
            xrLabelDsl.LocationFloat = new DevExpress.Utils.PointFloat(1059.463F, 0F);
            xrLabelDsl.Name = "xrLabelDsl";
            xrLabelDsl.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            xrLabelDsl.SizeF = new System.Drawing.SizeF(512.2368F, 58.42001F);
            xrLabelDsl.StylePriority.UseBackColor = false;
            xrLabelDsl.StylePriority.UseBorderColor = false;
            xrLabelDsl.StylePriority.UseBorders = false;
            xrLabelDsl.StylePriority.UseFont = false;
            xrLabelDsl.StylePriority.UseForeColor = false;
            xrLabelDsl.StylePriority.UsePadding = false;
            xrLabelDsl.StylePriority.UseTextAlignment = false;
            xrLabelDsl.Text = "DSL";
            xrLabelDsl.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            // 
            // xrLabel10
            // 
            xrLabel10.BackColor = System.Drawing.Color.FromArgb(158, 182, 228);
            xrLabel10.BorderColor = System.Drawing.Color.LightGray;
            xrLabel10.Borders = DevExpress.XtraPrinting.BorderSide.All;
            xrLabel10.Dpi = 254F;
            xrLabel10.Font = new DevExpress.Drawing.DXFont("Tahoma", 9.5F, DevExpress.Drawing.DXFontStyle.Bold);
            xrLabel10.ForeColor = System.Drawing.Color.FromArgb(60, 83, 129);
            xrLabel10.LocationFloat = new DevExpress.Utils.PointFloat(1315.583F, 58.42004F);
            xrLabel10.Name = "xrLabel10";
            xrLabel10.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            xrLabel10.SizeF = new System.Drawing.SizeF(256.1169F, 58.42001F);
            xrLabel10.StylePriority.UseBackColor = false;
            xrLabel10.StylePriority.UseBorderColor = false;
            xrLabel10.StylePriority.UseBorders = false;
            xrLabel10.StylePriority.UseFont = false;
            xrLabel10.StylePriority.UseForeColor = false;
            xrLabel10.StylePriority.UsePadding = false;
            xrLabel10.StylePriority.UseTextAlignment = false;
            xrLabel10.Text = "%";
            xrLabel10.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            // 
            // xrLabelDslAbsoluteUnit
            // 
            xrLabelDslAbsoluteUnit.BackColor = System.Drawing.Color.FromArgb(158, 182, 228);
            xrLabelDslAbsoluteUnit.BorderColor = System.Drawing.Color.LightGray;
            xrLabelDslAbsoluteUnit.Borders = DevExpress.XtraPrinting.BorderSide.All;
            xrLabelDslAbsoluteUnit.Dpi = 254F;
            xrLabelDslAbsoluteUnit.Font = new DevExpress.Drawing.DXFont("Tahoma", 9.5F, DevExpress.Drawing.DXFontStyle.Bold);
            xrLabelDslAbsoluteUnit.ForeColor = System.Drawing.Color.FromArgb(60, 83, 129);
            xrLabelDslAbsoluteUnit.LocationFloat = new DevExpress.Utils.PointFloat(1059.463F, 58.42003F);
            xrLabelDslAbsoluteUnit.Name = "xrLabelDslAbsoluteUnit";
            xrLabelDslAbsoluteUnit.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            xrLabelDslAbsoluteUnit.SizeF = new System.Drawing.SizeF(256.12F, 58.42001F);
            xrLabelDslAbsoluteUnit.StylePriority.UseBackColor = false;
            xrLabelDslAbsoluteUnit.StylePriority.UseBorderColor = false;
            xrLabelDslAbsoluteUnit.StylePriority.UseBorders = false;
            xrLabelDslAbsoluteUnit.StylePriority.UseFont = false;
            xrLabelDslAbsoluteUnit.StylePriority.UseForeColor = false;
            xrLabelDslAbsoluteUnit.StylePriority.UsePadding = false;
            xrLabelDslAbsoluteUnit.StylePriority.UseTextAlignment = false;
            xrLabelDslAbsoluteUnit.Text = "µm";
            xrLabelDslAbsoluteUnit.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            // 
            // xrLabelDesired
            // 
            xrLabelDesired.BackColor = System.Drawing.Color.FromArgb(158, 182, 228);
            xrLabelDesired.BorderColor = System.Drawing.Color.LightGray;
            xrLabelDesired.Borders = DevExpress.XtraPrinting.BorderSide.All;
            xrLabelDesired.Dpi = 254F;
            xrLabelDesired.Font = new DevExpress.Drawing.DXFont("Tahoma", 9.5F, DevExpress.Drawing.DXFontStyle.Bold);
            xrLabelDesired.ForeColor = System.Drawing.Color.FromArgb(60, 83, 129);
            xrLabelDesired.LocationFloat = new DevExpress.Utils.PointFloat(722.3483F, 58.42001F);
            xrLabelDesired.Name = "xrLabelDesired";
            xrLabelDesired.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            xrLabelDesired.SizeF = new System.Drawing.SizeF(337.115F, 58.42001F);
            xrLabelDesired.StylePriority.UseBackColor = false;
            xrLabelDesired.StylePriority.UseBorderColor = false;
            xrLabelDesired.StylePriority.UseBorders = false;
            xrLabelDesired.StylePriority.UseFont = false;
            xrLabelDesired.StylePriority.UseForeColor = false;
            xrLabelDesired.StylePriority.UsePadding = false;
            xrLabelDesired.StylePriority.UseTextAlignment = false;
            xrLabelDesired.Text = "Desired";
            xrLabelDesired.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            // 
            // xrLabelMeasured
            // 
            xrLabelMeasured.BackColor = System.Drawing.Color.FromArgb(158, 182, 228);
            xrLabelMeasured.BorderColor = System.Drawing.Color.LightGray;
            xrLabelMeasured.Borders = DevExpress.XtraPrinting.BorderSide.All;
            xrLabelMeasured.Dpi = 254F;
            xrLabelMeasured.Font = new DevExpress.Drawing.DXFont("Tahoma", 9.5F, DevExpress.Drawing.DXFontStyle.Bold);
            xrLabelMeasured.ForeColor = System.Drawing.Color.FromArgb(60, 83, 129);
            xrLabelMeasured.LocationFloat = new DevExpress.Utils.PointFloat(385.2333F, 58.42001F);
            xrLabelMeasured.Name = "xrLabelMeasured";
            xrLabelMeasured.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            xrLabelMeasured.SizeF = new System.Drawing.SizeF(337.115F, 58.42001F);
            xrLabelMeasured.StylePriority.UseBackColor = false;
            xrLabelMeasured.StylePriority.UseBorderColor = false;
            xrLabelMeasured.StylePriority.UseBorders = false;
            xrLabelMeasured.StylePriority.UseFont = false;
            xrLabelMeasured.StylePriority.UseForeColor = false;
            xrLabelMeasured.StylePriority.UsePadding = false;
            xrLabelMeasured.StylePriority.UseTextAlignment = false;
            xrLabelMeasured.Text = "Measured";
            xrLabelMeasured.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            // 
            // xrLabelDistance
            // 
            xrLabelDistance.BackColor = System.Drawing.Color.FromArgb(158, 182, 228);
            xrLabelDistance.BorderColor = System.Drawing.Color.LightGray;
            xrLabelDistance.Borders = DevExpress.XtraPrinting.BorderSide.All;
            xrLabelDistance.Dpi = 254F;
            xrLabelDistance.Font = new DevExpress.Drawing.DXFont("Tahoma", 10F, DevExpress.Drawing.DXFontStyle.Bold);
            xrLabelDistance.ForeColor = System.Drawing.Color.FromArgb(60, 83, 129);
            xrLabelDistance.LocationFloat = new DevExpress.Utils.PointFloat(0F, 0F);
            xrLabelDistance.Name = "xrLabelDistance";
            xrLabelDistance.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            xrLabelDistance.SizeF = new System.Drawing.SizeF(385.2333F, 58.42001F);
            xrLabelDistance.StylePriority.UseBackColor = false;
            xrLabelDistance.StylePriority.UseBorderColor = false;
            xrLabelDistance.StylePriority.UseBorders = false;
            xrLabelDistance.StylePriority.UseFont = false;
            xrLabelDistance.StylePriority.UseForeColor = false;
            xrLabelDistance.StylePriority.UsePadding = false;
            xrLabelDistance.StylePriority.UseTextAlignment = false;
            xrLabelDistance.Text = "Distance";
            xrLabelDistance.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            // 
            // XtraCaliVeriSubReport
            // 
            Bands.AddRange(new DevExpress.XtraReports.UI.Band[] { TopMargin, BottomMargin, Detail, PageHeader });
            Dpi = 254F;
            Font = new DevExpress.Drawing.DXFont("Arial", 9.75F);
            Margins = new DevExpress.Drawing.DXMargins(198F, 148F, 150F, 150F);
            PageHeight = 2794;
            PageWidth = 2159;
            ReportUnit = DevExpress.XtraReports.UI.ReportUnit.TenthsOfAMillimeter;
            SnapGridSize = 25F;
            Version = "23.1";
            ((System.ComponentModel.ISupportInitialize)this).EndInit();
        }

        #endregion  // Designer generated code

        private DevExpress.XtraReports.UI.TopMarginBand TopMargin;
        private DevExpress.XtraReports.UI.BottomMarginBand BottomMargin;
        private DevExpress.XtraReports.UI.DetailBand Detail;
        private DevExpress.XtraReports.UI.XRLabel xrLabel1;
        private DevExpress.XtraReports.UI.XRLabel xrLabel2;
        private DevExpress.XtraReports.UI.XRLabel xrLabel3;
        private DevExpress.XtraReports.UI.XRLabel xrLabel4;
        private DevExpress.XtraReports.UI.XRLabel xrLabel5;
        private DevExpress.XtraReports.UI.PageHeaderBand PageHeader;
        private DevExpress.XtraReports.UI.XRLabel xrLabelDsl;
        private DevExpress.XtraReports.UI.XRLabel xrLabel10;
        private DevExpress.XtraReports.UI.XRLabel xrLabelDslAbsoluteUnit;
        private DevExpress.XtraReports.UI.XRLabel xrLabelDesired;
        private DevExpress.XtraReports.UI.XRLabel xrLabelMeasured;
        private DevExpress.XtraReports.UI.XRLabel xrLabelDistance;
        private DevExpress.XtraReports.UI.XRLabel xrLabel14;
        private DevExpress.XtraReports.UI.XRLabel xrLabel12;
        private DevExpress.XtraReports.UI.XRLabel xrLabel11;
        private DevExpress.XtraReports.UI.XRLabel xrLabelUOutVolt;
    }
}
