/*
 * Lays out a fixed two-row scale strip as a DevExpress report: one detail band holds nine value
 * labels per row, plus a unit label at the right end of each row, all with constant text. Report
 * units are tenths of a millimetre, so the labels sit 175 units (17.5 mm) apart, and each is 40
 * units high. Rows come from the ReportItems object source. A band-level expression hides the
 * strip for the row whose GroupKey is 'aaaFirstGroup' and leaves other rows at their current
 * visibility.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using DevExpress.XtraReports.Parameters;

namespace ReportingModule.Reports
{
    public class XtraCaliVeriGraphScale : DevExpress.XtraReports.UI.XtraReport
    {
        private System.ComponentModel.IContainer components;
        private DevExpress.XtraReports.UI.DetailBand Detail;
        private DevExpress.XtraReports.UI.TopMarginBand TopMargin;
        private DevExpress.XtraReports.UI.BottomMarginBand BottomMargin;
        private DevExpress.DataAccess.ObjectBinding.ObjectDataSource ReportItems;
        private DevExpress.XtraReports.UI.XRControlStyle Title;
        private DevExpress.XtraReports.UI.XRControlStyle FieldCaption;
        private DevExpress.XtraReports.UI.XRControlStyle PageInfo;
        private DevExpress.XtraReports.UI.XRControlStyle DataField;
        private DevExpress.DataAccess.ObjectBinding.ObjectDataSource CustomImages;
        private DevExpress.DataAccess.ObjectBinding.ObjectDataSource LanguageItems;
        private DevExpress.XtraReports.UI.CalculatedField DateTimeNow;
        private DevExpress.XtraReports.UI.CalculatedField calculatedField1;
        private Parameter NotVisibleInSubreport;
        private DevExpress.XtraReports.UI.XRLabel xrLabelBottom1;
        private DevExpress.XtraReports.UI.XRLabel xrLabelBottom2;
        private DevExpress.XtraReports.UI.XRLabel xrLabelBottom4;
        private DevExpress.XtraReports.UI.XRLabel xrLabelBottom3;
        private DevExpress.XtraReports.UI.XRLabel xrLabelBottom6;
        private DevExpress.XtraReports.UI.XRLabel xrLabelBottom5;
        private DevExpress.XtraReports.UI.XRLabel xrLabelBottom7;
        private DevExpress.XtraReports.UI.XRLabel xrLabelBottom8;
        private DevExpress.XtraReports.UI.XRLabel xrLabelBottom9;
        private DevExpress.XtraReports.UI.XRLabel xrLabelUnitBottom;
        private DevExpress.XtraReports.UI.XRLabel xrLabelUnitTop;
        private DevExpress.XtraReports.UI.XRLabel xrLabelTop9;
        private DevExpress.XtraReports.UI.XRLabel xrLabelTop8;
        private DevExpress.XtraReports.UI.XRLabel xrLabelTop7;
        private DevExpress.XtraReports.UI.XRLabel xrLabelTop5;
        private DevExpress.XtraReports.UI.XRLabel xrLabelTop6;
        private DevExpress.XtraReports.UI.XRLabel xrLabelTop3;
        private DevExpress.XtraReports.UI.XRLabel xrLabelTop4;
        private DevExpress.XtraReports.UI.XRLabel xrLabelTop2;
        private DevExpress.XtraReports.UI.XRLabel xrLabelTop1;

        public XtraCaliVeriGraphScale()
        {
            this.InitializeComponent();
        }

        protected override void Dispose(bool disposing)
        {
            // The three object data sources were created with this container, so disposing it
            // releases them too.
            if (disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }

        /// <summary>
        /// Each bottom label is its top label converted from millimetres to mils (×39.37): 0.425 mm
        /// gives 16.73 and 2.425 mm gives 95.47. Changing a value in one row means changing its
        /// partner in the other row as well.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.Detail = new DevExpress.XtraReports.UI.DetailBand();
            this.xrLabelBottom1 = new DevExpress.XtraReports.UI.XRLabel();
            this.xrLabelBottom2 = new DevExpress.XtraReports.UI.XRLabel();
            this.xrLabelBottom4 = new DevExpress.XtraReports.UI.XRLabel();
            this.xrLabelBottom3 = new DevExpress.XtraReports.UI.XRLabel();
            this.xrLabelBottom6 = new DevExpress.XtraReports.UI.XRLabel();
            this.xrLabelBottom5 = new DevExpress.XtraReports.UI.XRLabel();
            this.xrLabelBottom7 = new DevExpress.XtraReports.UI.XRLabel();
            this.xrLabelBottom8 = new DevExpress.XtraReports.UI.XRLabel();
            this.xrLabelBottom9 = new DevExpress.XtraReports.UI.XRLabel();
            this.xrLabelUnitBottom = new DevExpress.XtraReports.UI.XRLabel();
            this.xrLabelUnitTop = new DevExpress.XtraReports.UI.XRLabel();
            this.xrLabelTop9 = new DevExpress.XtraReports.UI.XRLabel();
            this.xrLabelTop8 = new DevExpress.XtraReports.UI.XRLabel();
            this.xrLabelTop7 = new DevExpress.XtraReports.UI.XRLabel();
            this.xrLabelTop5 = new DevExpress.XtraReports.UI.XRLabel();
            this.xrLabelTop6 = new DevExpress.XtraReports.UI.XRLabel();
            this.xrLabelTop3 = new DevExpress.XtraReports.UI.XRLabel();
            this.xrLabelTop4 = new DevExpress.XtraReports.UI.XRLabel();
            this.xrLabelTop2 = new DevExpress.XtraReports.UI.XRLabel();
            this.xrLabelTop1 = new DevExpress.XtraReports.UI.XRLabel();
            this.TopMargin = new DevExpress.XtraReports.UI.TopMarginBand();
            this.BottomMargin = new DevExpress.XtraReports.UI.BottomMarginBand();
            this.Title = new DevExpress.XtraReports.UI.XRControlStyle();
            this.FieldCaption = new DevExpress.XtraReports.UI.XRControlStyle();
            this.PageInfo = new DevExpress.XtraReports.UI.XRControlStyle();
            this.DataField = new DevExpress.XtraReports.UI.XRControlStyle();
            this.DateTimeNow = new DevExpress.XtraReports.UI.CalculatedField();
            this.CustomImages = new DevExpress.DataAccess.ObjectBinding.ObjectDataSource(this.components);
            this.calculatedField1 = new DevExpress.XtraReports.UI.CalculatedField();
            this.NotVisibleInSubreport = new DevExpress.XtraReports.Parameters.Parameter();
            this.ReportItems = new DevExpress.DataAccess.ObjectBinding.ObjectDataSource(this.components);
            this.LanguageItems = new DevExpress.DataAccess.ObjectBinding.ObjectDataSource(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.CustomImages)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ReportItems)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.LanguageItems)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
            // 
            // Detail
            // 
            this.Detail.Borders = DevExpress.XtraPrinting.BorderSide.All;
            this.Detail.BorderWidth = 0.5F;
            this.Detail.Controls.AddRange(new DevExpress.XtraReports.UI.XRControl[] {
            this.xrLabelBottom1,
            this.xrLabelBottom2,
            this.xrLabelBottom4,
            this.xrLabelBottom3,
            this.xrLabelBottom6,
            this.xrLabelBottom5,
            this.xrLabelBottom7,
            this.xrLabelBottom8,
            this.xrLabelBottom9,
            this.xrLabelUnitBottom,
            this.xrLabelUnitTop,
            this.xrLabelTop9,
            this.xrLabelTop8,
            this.xrLabelTop7,
            this.xrLabelTop5,
            this.xrLabelTop6,
            this.xrLabelTop3,
            this.xrLabelTop4,
            this.xrLabelTop2,
            this.xrLabelTop1});
            this.Detail.Dpi = 254F;
            this.Detail.ExpressionBindings.AddRange(new DevExpress.XtraReports.UI.ExpressionBinding[] {
            new DevExpress.XtraReports.UI.ExpressionBinding("BeforePrint", "Visible", "Iif([GroupKey] = \'aaaFirstGroup\', False, ?)")});
            this.Detail.HeightF = 80F;
            this.Detail.Name = "Detail";
            this.Detail.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 254F);
            this.Detail.StyleName = "DataField";
            this.Detail.StylePriority.UseBorders = false;
            this.Detail.StylePriority.UseBorderWidth = false;
            this.Detail.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopLeft;
            // 
            // xrLabelBottom1
            // 
            this.xrLabelBottom1.BorderColor = System.Drawing.Color.Transparent;
            this.xrLabelBottom1.BorderWidth = 0F;
            this.xrLabelBottom1.Dpi = 254F;
            this.xrLabelBottom1.Font = new DevExpress.Drawing.DXFont("Tahoma", 9F);
            this.xrLabelBottom1.KeepTogether = true;
            this.xrLabelBottom1.LocationFloat = new DevExpress.Utils.PointFloat(0F, 40F);
            this.xrLabelBottom1.Multiline = true;
            this.xrLabelBottom1.Name = "xrLabelBottom1";
            this.xrLabelBottom1.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            this.xrLabelBottom1.SizeF = new System.Drawing.SizeF(125F, 40F);
            this.xrLabelBottom1.StylePriority.UseBorderColor = false;
            this.xrLabelBottom1.StylePriority.UseBorderWidth = false;
            this.xrLabelBottom1.StylePriority.UseFont = false;
            this.xrLabelBottom1.StylePriority.UseTextAlignment = false;
            this.xrLabelBottom1.Text = "16.73";
            this.xrLabelBottom1.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            // 
            // xrLabelBottom2
            // 
            this.xrLabelBottom2.BorderColor = System.Drawing.Color.Transparent;
            this.xrLabelBottom2.BorderWidth = 0F;
            this.xrLabelBottom2.Dpi = 254F;
            this.xrLabelBottom2.Font = new DevExpress.Drawing.DXFont("Tahoma", 9F);
            this.xrLabelBottom2.KeepTogether = true;
            this.xrLabelBottom2.LocationFloat = new DevExpress.Utils.PointFloat(174.9999F, 40F);
            this.xrLabelBottom2.Multiline = true;
            this.xrLabelBottom2.Name = "xrLabelBottom2";
            this.xrLabelBottom2.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            this.xrLabelBottom2.SizeF = new System.Drawing.SizeF(125F, 40F);
            this.xrLabelBottom2.StylePriority.UseBorderColor = false;
            this.xrLabelBottom2.StylePriority.UseBorderWidth = false;
            this.xrLabelBottom2.StylePriority.UseFont = false;
            this.xrLabelBottom2.StylePriority.UseTextAlignment = false;
            this.xrLabelBottom2.Text = "26.57";
            this.xrLabelBottom2.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            // 
            // xrLabelBottom4
            // 
            this.xrLabelBottom4.BorderColor = System.Drawing.Color.Transparent;
            this.xrLabelBottom4.BorderWidth = 0F;
            this.xrLabelBottom4.Dpi = 254F;
            this.xrLabelBottom4.Font = new DevExpress.Drawing.DXFont("Tahoma", 9F);
            this.xrLabelBottom4.KeepTogether = true;
            this.xrLabelBottom4.LocationFloat = new DevExpress.Utils.PointFloat(524.9999F, 40F);
            this.xrLabelBottom4.Multiline = true;
            this.xrLabelBottom4.Name = "xrLabelBottom4";
            this.xrLabelBottom4.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            this.xrLabelBottom4.SizeF = new System.Drawing.SizeF(125F, 40F);
            this.xrLabelBottom4.StylePriority.UseBorderColor = false;
            this.xrLabelBottom4.StylePriority.UseBorderWidth = false;
            this.xrLabelBottom4.StylePriority.UseFont = false;
            this.xrLabelBottom4.StylePriority.UseTextAlignment = false;
            this.xrLabelBottom4.Text = "46.26";
            this.xrLabelBottom4.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            // 
            // xrLabelBottom3
            // 
            this.xrLabelBottom3.BorderColor = System.Drawing.Color.Transparent;
            this.xrLabelBottom3.BorderWidth = 0F;
            this.xrLabelBottom3.Dpi = 254F;
            this.xrLabelBottom3.Font = new DevExpress.Drawing.DXFont("Tahoma", 9F);
            this.xrLabelBottom3.KeepTogether = true;
            this.xrLabelBottom3.LocationFloat = new DevExpress.Utils.PointFloat(350.0001F, 40F);
            this.xrLabelBottom3.Multiline = true;
            this.xrLabelBottom3.Name = "xrLabelBottom3";
            this.xrLabelBottom3.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            this.xrLabelBottom3.SizeF = new System.Drawing.SizeF(125F, 40F);
            this.xrLabelBottom3.StylePriority.UseBorderColor = false;
            this.xrLabelBottom3.StylePriority.UseBorderWidth = false;
            this.xrLabelBottom3.StylePriority.UseFont = false;
            this.xrLabelBottom3.StylePriority.UseTextAlignment = false;
            this.xrLabelBottom3.Text = "36.42";
            this.xrLabelBottom3.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            // 
            // xrLabelBottom6
            // 
            this.xrLabelBottom6.BorderColor = System.Drawing.Color.Transparent;
            this.xrLabelBottom6.BorderWidth = 0F;
            this.xrLabelBottom6.Dpi = 254F;
            this.xrLabelBottom6.Font = new DevExpress.Drawing.DXFont("Tahoma", 9F);
            this.xrLabelBottom6.KeepTogether = true;
            this.xrLabelBottom6.LocationFloat = new DevExpress.Utils.PointFloat(875F, 40F);
            this.xrLabelBottom6.Multiline = true;
            this.xrLabelBottom6.Name = "xrLabelBottom6";
            this.xrLabelBottom6.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            this.xrLabelBottom6.SizeF = new System.Drawing.SizeF(125F, 40F);
            this.xrLabelBottom6.StylePriority.UseBorderColor = false;
            this.xrLabelBottom6.StylePriority.UseBorderWidth = false;
            this.xrLabelBottom6.StylePriority.UseFont = false;
            this.xrLabelBottom6.StylePriority.UseTextAlignment = false;
            this.xrLabelBottom6.Text = "65.94";
            this.xrLabelBottom6.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            // 
            // xrLabelBottom5
            // 
            this.xrLabelBottom5.BorderColor = System.Drawing.Color.Transparent;
            this.xrLabelBottom5.BorderWidth = 0F;
            this.xrLabelBottom5.Dpi = 254F;
            this.xrLabelBottom5.Font = new DevExpress.Drawing.DXFont("Tahoma", 9F);
            this.xrLabelBottom5.KeepTogether = true;
            this.xrLabelBottom5.LocationFloat = new DevExpress.Utils.PointFloat(700F, 40F);
            this.xrLabelBottom5.Multiline = true;
            this.xrLabelBottom5.Name = "xrLabelBottom5";
            this.xrLabelBottom5.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            this.xrLabelBottom5.SizeF = new System.Drawing.SizeF(125F, 40F);
            this.xrLabelBottom5.StylePriority.UseBorderColor = false;
            this.xrLabelBottom5.StylePriority.UseBorderWidth = false;
            this.xrLabelBottom5.StylePriority.UseFont = false;
            this.xrLabelBottom5.StylePriority.UseTextAlignment = false;
            this.xrLabelBottom5.Text = "56.10";
            this.xrLabelBottom5.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            // 
            // xrLabelBottom7
            // 
            this.xrLabelBottom7.BorderColor = System.Drawing.Color.Transparent;
            this.xrLabelBottom7.BorderWidth = 0F;
            this.xrLabelBottom7.Dpi = 254F;
            this.xrLabelBottom7.Font = new DevExpress.Drawing.DXFont("Tahoma", 9F);
            this.xrLabelBottom7.KeepTogether = true;
            this.xrLabelBottom7.LocationFloat = new DevExpress.Utils.PointFloat(1050F, 40F);
            this.xrLabelBottom7.Multiline = true;
            this.xrLabelBottom7.Name = "xrLabelBottom7";
            this.xrLabelBottom7.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            this.xrLabelBottom7.SizeF = new System.Drawing.SizeF(125F, 40F);
            this.xrLabelBottom7.StylePriority.UseBorderColor = false;
            this.xrLabelBottom7.StylePriority.UseBorderWidth = false;
            this.xrLabelBottom7.StylePriority.UseFont = false;
            this.xrLabelBottom7.StylePriority.UseTextAlignment = false;
            this.xrLabelBottom7.Text = "75.79";
            this.xrLabelBottom7.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            // 
            // xrLabelBottom8
            // 
            this.xrLabelBottom8.BorderColor = System.Drawing.Color.Transparent;
            this.xrLabelBottom8.BorderWidth = 0F;
            this.xrLabelBottom8.Dpi = 254F;
            this.xrLabelBottom8.Font = new DevExpress.Drawing.DXFont("Tahoma", 9F);
            this.xrLabelBottom8.KeepTogether = true;
            this.xrLabelBottom8.LocationFloat = new DevExpress.Utils.PointFloat(1225F, 40F);
            this.xrLabelBottom8.Multiline = true;
            this.xrLabelBottom8.Name = "xrLabelBottom8";
            this.xrLabelBottom8.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            this.xrLabelBottom8.SizeF = new System.Drawing.SizeF(125F, 40F);
            this.xrLabelBottom8.StylePriority.UseBorderColor = false;
            this.xrLabelBottom8.StylePriority.UseBorderWidth = false;
            this.xrLabelBottom8.StylePriority.UseFont = false;
            this.xrLabelBottom8.StylePriority.UseTextAlignment = false;
            this.xrLabelBottom8.Text = "85.63";
            this.xrLabelBottom8.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            // 
            // xrLabelBottom9
            // 
            this.xrLabelBottom9.BorderColor = System.Drawing.Color.Transparent;
            this.xrLabelBottom9.BorderWidth = 0F;
            this.xrLabelBottom9.Dpi = 254F;
            this.xrLabelBottom9.Font = new DevExpress.Drawing.DXFont("Tahoma", 9F);
            this.xrLabelBottom9.KeepTogether = true;
            this.xrLabelBottom9.LocationFloat = new DevExpress.Utils.PointFloat(1400F, 40F);
            this.xrLabelBottom9.Multiline = true;
            this.xrLabelBottom9.Name = "xrLabelBottom9";
            this.xrLabelBottom9.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            this.xrLabelBottom9.SizeF = new System.Drawing.SizeF(120F, 40F);
            this.xrLabelBottom9.StylePriority.UseBorderColor = false;
            this.xrLabelBottom9.StylePriority.UseBorderWidth = false;
            this.xrLabelBottom9.StylePriority.UseFont = false;
            this.xrLabelBottom9.StylePriority.UseTextAlignment = false;
            this.xrLabelBottom9.Text = "95.47";
            this.xrLabelBottom9.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            // 
            // xrLabelUnitBottom
            // 
            this.xrLabelUnitBottom.Borders = DevExpress.XtraPrinting.BorderSide.None;
            this.xrLabelUnitBottom.Dpi = 254F;
            this.xrLabelUnitBottom.Font = new DevExpress.Drawing.DXFont("Tahoma", 9F, DevExpress.Drawing.DXFontStyle.Bold);
            this.xrLabelUnitBottom.KeepTogether = true;
            this.xrLabelUnitBottom.LocationFloat = new DevExpress.Utils.PointFloat(1522F, 40F);
            this.xrLabelUnitBottom.Multiline = true;
            this.xrLabelUnitBottom.Name = "xrLabelUnitBottom";
            this.xrLabelUnitBottom.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 254F);
            this.xrLabelUnitBottom.SizeF = new System.Drawing.SizeF(116.0001F, 40F);
            this.xrLabelUnitBottom.StylePriority.UseBorders = false;
            this.xrLabelUnitBottom.StylePriority.UseFont = false;
            this.xrLabelUnitBottom.StylePriority.UsePadding = false;
            this.xrLabelUnitBottom.StylePriority.UseTextAlignment = false;
            this.xrLabelUnitBottom.Text = "s [mil]";
            this.xrLabelUnitBottom.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleRight;
            // 
            // xrLabelUnitTop
            // 
            this.xrLabelUnitTop.Borders = DevExpress.XtraPrinting.BorderSide.None;
            this.xrLabelUnitTop.Dpi = 254F;
            this.xrLabelUnitTop.Font = new DevExpress.Drawing.DXFont("Tahoma", 9F, DevExpress.Drawing.DXFontStyle.Bold);
            this.xrLabelUnitTop.KeepTogether = true;
            this.xrLabelUnitTop.LocationFloat = new DevExpress.Utils.PointFloat(1522F, 0F);
            this.xrLabelUnitTop.Multiline = true;
            this.xrLabelUnitTop.Name = "xrLabelUnitTop";
            this.xrLabelUnitTop.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 254F);
            this.xrLabelUnitTop.SizeF = new System.Drawing.SizeF(116.0001F, 40F);
            this.xrLabelUnitTop.StylePriority.UseBorders = false;
            this.xrLabelUnitTop.StylePriority.UseFont = false;
            this.xrLabelUnitTop.StylePriority.UsePadding = false;
            this.xrLabelUnitTop.StylePriority.UseTextAlignment = false;
            this.xrLabelUnitTop.Text = "s [mm]";
            this.xrLabelUnitTop.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleRight;
            // 
            // xrLabelTop9
            // 
            this.xrLabelTop9.BorderColor = System.Drawing.Color.Transparent;
            this.xrLabelTop9.BorderWidth = 0F;
            this.xrLabelTop9.Dpi = 254F;
            this.xrLabelTop9.Font = new DevExpress.Drawing.DXFont("Tahoma", 9F);
            this.xrLabelTop9.KeepTogether = true;
            this.xrLabelTop9.LocationFloat = new DevExpress.Utils.PointFloat(1400F, 0F);
            this.xrLabelTop9.Multiline = true;
            this.xrLabelTop9.Name = "xrLabelTop9";
            this.xrLabelTop9.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            this.xrLabelTop9.SizeF = new System.Drawing.SizeF(120F, 40F);
            this.xrLabelTop9.StylePriority.UseBorderColor = false;
            this.xrLabelTop9.StylePriority.UseBorderWidth = false;
            this.xrLabelTop9.StylePriority.UseFont = false;
            this.xrLabelTop9.StylePriority.UseTextAlignment = false;
            this.xrLabelTop9.Text = "2.425";
            this.xrLabelTop9.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            // 
            // xrLabelTop8
            // 
            this.xrLabelTop8.BorderColor = System.Drawing.Color.Transparent;
            this.xrLabelTop8.BorderWidth = 0F;
            this.xrLabelTop8.Dpi = 254F;
            this.xrLabelTop8.Font = new DevExpress.Drawing.DXFont("Tahoma", 9F);
            this.xrLabelTop8.KeepTogether = true;
            this.xrLabelTop8.LocationFloat = new DevExpress.Utils.PointFloat(1225F, 0F);
            this.xrLabelTop8.Multiline = true;
            this.xrLabelTop8.Name = "xrLabelTop8";
            this.xrLabelTop8.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            this.xrLabelTop8.SizeF = new System.Drawing.SizeF(125F, 40F);
            this.xrLabelTop8.StylePriority.UseBorderColor = false;
            this.xrLabelTop8.StylePriority.UseBorderWidth = false;
            this.xrLabelTop8.StylePriority.UseFont = false;
            this.xrLabelTop8.StylePriority.UseTextAlignment = false;
            this.xrLabelTop8.Text = "2.175";
            this.xrLabelTop8.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            // 
            // xrLabelTop7
            // 
            this.xrLabelTop7.BorderColor = System.Drawing.Color.Transparent;
            this.xrLabelTop7.BorderWidth = 0F;
            this.xrLabelTop7.Dpi = 254F;
            this.xrLabelTop7.Font = new DevExpress.Drawing.DXFont("Tahoma", 9F);
            this.xrLabelTop7.KeepTogether = true;
            this.xrLabelTop7.LocationFloat = new DevExpress.Utils.PointFloat(1050F, 0F);
            this.xrLabelTop7.Multiline = true;
            this.xrLabelTop7.Name = "xrLabelTop7";
            this.xrLabelTop7.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            this.xrLabelTop7.SizeF = new System.Drawing.SizeF(125F, 40F);
            this.xrLabelTop7.StylePriority.UseBorderColor = false;
            this.xrLabelTop7.StylePriority.UseBorderWidth = false;
            this.xrLabelTop7.StylePriority.UseFont = false;
            this.xrLabelTop7.StylePriority.UseTextAlignment = false;
            this.xrLabelTop7.Text = "1.925";
            this.xrLabelTop7.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            // 
            // xrLabelTop5
            // 
            this.xrLabelTop5.BorderColor = System.Drawing.Color.Transparent;
            this.xrLabelTop5.BorderWidth = 0F;
            this.xrLabelTop5.Dpi = 254F;
            this.xrLabelTop5.Font = new DevExpress.Drawing.DXFont("Tahoma", 9F);
            this.xrLabelTop5.KeepTogether = true;
            this.xrLabelTop5.LocationFloat = new DevExpress.Utils.PointFloat(700F, 0F);
            this.xrLabelTop5.Multiline = true;
            this.xrLabelTop5.Name = "xrLabelTop5";
            this.xrLabelTop5.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            this.xrLabelTop5.SizeF = new System.Drawing.SizeF(125F, 40F);
            this.xrLabelTop5.StylePriority.UseBorderColor = false;
            this.xrLabelTop5.StylePriority.UseBorderWidth = false;
            this.xrLabelTop5.StylePriority.UseFont = false;
            this.xrLabelTop5.StylePriority.UseTextAlignment = false;
            this.xrLabelTop5.Text = "1.425";
            this.xrLabelTop5.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            // 
            // xrLabelTop6
            // 
            this.xrLabelTop6.BorderColor = System.Drawing.Color.Transparent;
            this.xrLabelTop6.BorderWidth = 0F;
            this.xrLabelTop6.Dpi = 254F;
            this.xrLabelTop6.Font = new DevExpress.Drawing.DXFont("Tahoma", 9F);
            this.xrLabelTop6.KeepTogether = true;
            this.xrLabelTop6.LocationFloat = new DevExpress.Utils.PointFloat(875F, 0F);
            this.xrLabelTop6.Multiline = true;
            this.xrLabelTop6.Name = "xrLabelTop6";
            this.xrLabelTop6.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            this.xrLabelTop6.SizeF = new System.Drawing.SizeF(125F, 40F);
            this.xrLabelTop6.StylePriority.UseBorderColor = false;
            this.xrLabelTop6.StylePriority.UseBorderWidth = false;
            this.xrLabelTop6.StylePriority.UseFont = false;
            this.xrLabelTop6.StylePriority.UseTextAlignment = false;
            this.xrLabelTop6.Text = "1.675";
            this.xrLabelTop6.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            // 
            // xrLabelTop3
            // 
            this.xrLabelTop3.BorderColor = System.Drawing.Color.Transparent;
            this.xrLabelTop3.BorderWidth = 0F;
            this.xrLabelTop3.Dpi = 254F;
            this.xrLabelTop3.Font = new DevExpress.Drawing.DXFont("Tahoma", 9F);
            this.xrLabelTop3.KeepTogether = true;
            this.xrLabelTop3.LocationFloat = new DevExpress.Utils.PointFloat(350.0001F, 0F);
            this.xrLabelTop3.Multiline = true;
            this.xrLabelTop3.Name = "xrLabelTop3";
            this.xrLabelTop3.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            this.xrLabelTop3.SizeF = new System.Drawing.SizeF(125F, 40F);
            this.xrLabelTop3.StylePriority.UseBorderColor = false;
            this.xrLabelTop3.StylePriority.UseBorderWidth = false;
            this.xrLabelTop3.StylePriority.UseFont = false;
            this.xrLabelTop3.StylePriority.UseTextAlignment = false;
            this.xrLabelTop3.Text = "0.925";
            this.xrLabelTop3.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            // 
            // xrLabelTop4
            // 
            this.xrLabelTop4.BorderColor = System.Drawing.Color.Transparent;
            this.xrLabelTop4.BorderWidth = 0F;
            this.xrLabelTop4.Dpi = 254F;
            this.xrLabelTop4.Font = new DevExpress.Drawing.DXFont("Tahoma", 9F);
            this.xrLabelTop4.KeepTogether = true;
            this.xrLabelTop4.LocationFloat = new DevExpress.Utils.PointFloat(524.9999F, 0F);
            this.xrLabelTop4.Multiline = true;
            this.xrLabelTop4.Name = "xrLabelTop4";
            this.xrLabelTop4.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            this.xrLabelTop4.SizeF = new System.Drawing.SizeF(125F, 40F);
            this.xrLabelTop4.StylePriority.UseBorderColor = false;
            this.xrLabelTop4.StylePriority.UseBorderWidth = false;
            this.xrLabelTop4.StylePriority.UseFont = false;
            this.xrLabelTop4.StylePriority.UseTextAlignment = false;
            this.xrLabelTop4.Text = "1.175";
            this.xrLabelTop4.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            // 
            // xrLabelTop2
            // 
            this.xrLabelTop2.BorderColor = System.Drawing.Color.Transparent;
            this.xrLabelTop2.BorderWidth = 0F;
            this.xrLabelTop2.Dpi = 254F;
            this.xrLabelTop2.Font = new DevExpress.Drawing.DXFont("Tahoma", 9F);
            this.xrLabelTop2.KeepTogether = true;
            this.xrLabelTop2.LocationFloat = new DevExpress.Utils.PointFloat(174.9999F, 0F);
            this.xrLabelTop2.Multiline = true;
            this.xrLabelTop2.Name = "xrLabelTop2";
            this.xrLabelTop2.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            this.xrLabelTop2.SizeF = new System.Drawing.SizeF(125F, 40F);
            this.xrLabelTop2.StylePriority.UseBorderColor = false;
            this.xrLabelTop2.StylePriority.UseBorderWidth = false;
            this.xrLabelTop2.StylePriority.UseFont = false;
            this.xrLabelTop2.StylePriority.UseTextAlignment = false;
            this.xrLabelTop2.Text = "0.675";
            this.xrLabelTop2.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            // 
            // xrLabelTop1
            // 
            this.xrLabelTop1.BorderColor = System.Drawing.Color.Transparent;
            this.xrLabelTop1.BorderWidth = 0F;
            this.xrLabelTop1.Dpi = 254F;
            this.xrLabelTop1.Font = new DevExpress.Drawing.DXFont("Tahoma", 9F);
            this.xrLabelTop1.KeepTogether = true;
            this.xrLabelTop1.LocationFloat = new DevExpress.Utils.PointFloat(0F, 0F);
            this.xrLabelTop1.Multiline = true;
            this.xrLabelTop1.Name = "xrLabelTop1";
            this.xrLabelTop1.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            this.xrLabelTop1.SizeF = new System.Drawing.SizeF(125.0003F, 40F);
            this.xrLabelTop1.StylePriority.UseBorderColor = false;
            this.xrLabelTop1.StylePriority.UseBorderWidth = false;
            this.xrLabelTop1.StylePriority.UseFont = false;
            this.xrLabelTop1.StylePriority.UseTextAlignment = false;
            this.xrLabelTop1.Text = "0.425";
            this.xrLabelTop1.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            // 
            // TopMargin
            // 
            this.TopMargin.Dpi = 254F;
            this.TopMargin.HeightF = 2F;
            this.TopMargin.Name = "TopMargin";
            this.TopMargin.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 254F);
            this.TopMargin.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopLeft;
            // 
            // BottomMargin
            // 
            this.BottomMargin.Dpi = 254F;
            this.BottomMargin.HeightF = 3F;
            this.BottomMargin.Name = "BottomMargin";
            this.BottomMargin.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 254F);
            this.BottomMargin.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopLeft;
            // 
            // Title
            // 
            this.Title.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(158)))), ((int)(((byte)(182)))), ((int)(((byte)(228)))));
            this.Title.BorderColor = System.Drawing.Color.Black;
            this.Title.Borders = DevExpress.XtraPrinting.BorderSide.None;
            this.Title.BorderWidth = 1F;
            this.Title.Font = new DevExpress.Drawing.DXFont("Times New Roman", 20F, DevExpress.Drawing.DXFontStyle.Bold);
            this.Title.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(70)))), ((int)(((byte)(86)))), ((int)(((byte)(120)))));
            this.Title.Name = "Title";
            // 
            // FieldCaption
            // 
            this.FieldCaption.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(76)))), ((int)(((byte)(104)))), ((int)(((byte)(162)))));
            this.FieldCaption.BorderColor = System.Drawing.Color.Black;
            this.FieldCaption.Borders = DevExpress.XtraPrinting.BorderSide.None;
            this.FieldCaption.BorderWidth = 1F;
            this.FieldCaption.Font = new DevExpress.Drawing.DXFont("Arial", 10F, DevExpress.Drawing.DXFontStyle.Bold);
            this.FieldCaption.ForeColor = System.Drawing.Color.White;
            this.FieldCaption.Name = "FieldCaption";
            // 
            // PageInfo
            // 
            this.PageInfo.BackColor = System.Drawing.Color.Transparent;
            this.PageInfo.BorderColor = System.Drawing.Color.Black;
            this.PageInfo.Borders = DevExpress.XtraPrinting.BorderSide.None;
            this.PageInfo.BorderWidth = 1F;
            this.PageInfo.Font = new DevExpress.Drawing.DXFont("Arial", 10F);
            this.PageInfo.ForeColor = System.Drawing.Color.Black;
            this.PageInfo.Name = "PageInfo";
            // 
            // DataField
            // 
            this.DataField.BackColor = System.Drawing.Color.Transparent;
            this.DataField.BorderColor = System.Drawing.Color.Black;
            this.DataField.Borders = DevExpress.XtraPrinting.BorderSide.None;
            this.DataField.BorderWidth = 1F;
            this.DataField.Font = new DevExpress.Drawing.DXFont("Arial", 10F);
            this.DataField.ForeColor = System.Drawing.Color.Black;
            this.DataField.Name = "DataField";
            this.DataField.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 0, 0, 254F);
            // 
            // DateTimeNow
            // 
            this.DateTimeNow.DataSource = this.CustomImages;
            this.DateTimeNow.Expression = "Now()";
            this.DateTimeNow.Name = "DateTimeNow";
            // 
            // CustomImages
            // 
            this.CustomImages.DataSource = typeof(CommonAdministrativeInterface.Reporting.CustomImageSource);
            this.CustomImages.Name = "CustomImages";
            // 
            // calculatedField1
            // 
            this.calculatedField1.DisplayName = "calculatedFieldStringOrNumericValue";
            this.calculatedField1.Expression = "Iif(isNull([StringValue]), [NumericValue] , [StringValue])";
            this.calculatedField1.Name = "calculatedField1";
            // 
            // NotVisibleInSubreport
            // 
            this.NotVisibleInSubreport.Description = "If this report is embedded as a subreport, some bands must be suppressed";
            this.NotVisibleInSubreport.Name = "NotVisibleInSubreport";
            this.NotVisibleInSubreport.Type = typeof(bool);
            this.NotVisibleInSubreport.ValueInfo = "False";
            this.NotVisibleInSubreport.Visible = false;
            // 
            // ReportItems
            // 
            this.ReportItems.DataSource = typeof(CommonAdministrativeInterface.Reporting.CaliVeriReportSource);
            this.ReportItems.Name = "ReportItems";
            // 
            // LanguageItems
            // 
            this.LanguageItems.DataSource = typeof(CommonAdministrativeInterface.Reporting.LanguageItem);
            this.LanguageItems.Name = "LanguageItems";
            // 
            // XtraCaliVeriGraphScale
            // 
            this.Bands.AddRange(new DevExpress.XtraReports.UI.Band[] {
            this.Detail,
            this.TopMargin,
            this.BottomMargin});
            this.CalculatedFields.AddRange(new DevExpress.XtraReports.UI.CalculatedField[] {
            this.DateTimeNow,
            this.calculatedField1});
            this.ComponentStorage.AddRange(new System.ComponentModel.IComponent[] {
            this.ReportItems,
            this.LanguageItems,
            this.CustomImages});
            this.DataSource = this.ReportItems;
            this.Dpi = 254F;
            this.Font = new DevExpress.Drawing.DXFont("Arial", 10F);
            this.Margins = new DevExpress.Drawing.DXMargins(198F, 148F, 2F, 3F);
            this.PageHeight = 2794;
            this.PageWidth = 2159;
            this.Parameters.AddRange(new DevExpress.XtraReports.Parameters.Parameter[] {
            this.NotVisibleInSubreport});
            this.ReportPrintOptions.DetailCountAtDesignTime = 5;
            this.ReportUnit = DevExpress.XtraReports.UI.ReportUnit.TenthsOfAMillimeter;
            this.SnapGridSize = 25F;
            this.SnappingMode = DevExpress.XtraReports.UI.SnappingMode.SnapToGrid;
            this.StyleSheet.AddRange(new DevExpress.XtraReports.UI.XRControlStyle[] {
            this.Title,
            this.FieldCaption,
            this.PageInfo,
            this.DataField});
            this.Version = "19.1";
            ((System.ComponentModel.ISupportInitialize)(this.CustomImages)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ReportItems)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.LanguageItems)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();
        }
    }
}
