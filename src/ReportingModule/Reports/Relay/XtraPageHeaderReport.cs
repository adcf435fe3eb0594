/*
 * Lays out one detail band bound to CustomImageSource. Every control's visibility follows
 * IsDefaultImage, so only one of two overlapping sets prints: the default picture with its three
 * labels, or the left and right pictures with two labels.
 */
namespace ReportingModule.Reports.Relay
{
    /// <summary>
    /// Page header of the reports, bound to the custom images (one CustomImageSource). With the default
    /// logo it shows xrLabel6 (header), xrLabel7 (draft) and xrLabel5 (hint how to set a custom logo);
    /// with a custom logo the logos and xrLabel10 (header), xrLabel11 (draft).
    /// </summary>
    public class XtraPageHeaderReport : DevExpress.XtraReports.UI.XtraReport
    {
        private System.ComponentModel.IContainer components = null;

        public XtraPageHeaderReport()
        {
            InitializeComponent();
        }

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
        /// Both sets span the same 1812 width, 500 + 1012 + 300 for the default set and 500 + 812 +
        /// 500 for the custom set.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            Detail = new DevExpress.XtraReports.UI.DetailBand();
            xrPictureBoxDefault = new DevExpress.XtraReports.UI.XRPictureBox();
            xrLabel6 = new DevExpress.XtraReports.UI.XRLabel();
            xrLabel7 = new DevExpress.XtraReports.UI.XRLabel();
            xrLabel5 = new DevExpress.XtraReports.UI.XRLabel();
            xrPictureBoxLeft = new DevExpress.XtraReports.UI.XRPictureBox();
            xrLabel10 = new DevExpress.XtraReports.UI.XRLabel();
            xrLabel11 = new DevExpress.XtraReports.UI.XRLabel();
            xrPictureBoxRight = new DevExpress.XtraReports.UI.XRPictureBox();
            CustomImages = new DevExpress.DataAccess.ObjectBinding.ObjectDataSource(components);
            ((System.ComponentModel.ISupportInitialize)(CustomImages)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
            // 
            // Detail
            // 
            Detail.Controls.AddRange(new DevExpress.XtraReports.UI.XRControl[] { xrPictureBoxDefault, xrLabel6, xrLabel7, xrLabel5, xrPictureBoxLeft, xrLabel10, xrLabel11, xrPictureBoxRight });
            Detail.Dpi = 254F;
            Detail.HeightF = 275F;
            Detail.Name = "Detail";
            // 
            // xrPictureBoxDefault
            // 
            xrPictureBoxDefault.Dpi = 254F;
            xrPictureBoxDefault.ExpressionBindings.AddRange(new DevExpress.XtraReports.UI.ExpressionBinding[] { new DevExpress.XtraReports.UI.ExpressionBinding("BeforePrint", "Visible", "[IsDefaultImage]"), new DevExpress.XtraReports.UI.ExpressionBinding("BeforePrint", "ImageSource", "[CustomImage]") });
            xrPictureBoxDefault.LocationFloat = new DevExpress.Utils.PointFloat(0F, 0F);
            xrPictureBoxDefault.Name = "xrPictureBoxDefault";
            xrPictureBoxDefault.SizeF = new System.Drawing.SizeF(500F, 150F);
            xrPictureBoxDefault.Sizing = DevExpress.XtraPrinting.ImageSizeMode.Squeeze;
            // 
            // xrLabel6
            // 
            xrLabel6.Dpi = 254F;
            xrLabel6.ExpressionBindings.AddRange(new DevExpress.XtraReports.UI.ExpressionBinding[] { new DevExpress.XtraReports.UI.ExpressionBinding("BeforePrint", "Visible", "[IsDefaultImage]") });
            xrLabel6.Font = new DevExpress.Drawing.DXFont("Arial", 16F, DevExpress.Drawing.DXFontStyle.Bold);
            xrLabel6.LocationFloat = new DevExpress.Utils.PointFloat(500F, 0F);
            xrLabel6.Name = "xrLabel6";
            xrLabel6.SizeF = new System.Drawing.SizeF(1012F, 150F);
            xrLabel6.Text = "xrLabel6";
            xrLabel6.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            // 
            // xrLabel7
            // 
            xrLabel7.Dpi = 254F;
            xrLabel7.ExpressionBindings.AddRange(new DevExpress.XtraReports.UI.ExpressionBinding[] { new DevExpress.XtraReports.UI.ExpressionBinding("BeforePrint", "Visible", "[IsDefaultImage]") });
            xrLabel7.Font = new DevExpress.Drawing.DXFont("Arial", 16F, DevExpress.Drawing.DXFontStyle.Bold);
            xrLabel7.ForeColor = System.Drawing.Color.Red;
            xrLabel7.LocationFloat = new DevExpress.Utils.PointFloat(1512F, 0F);
            xrLabel7.Name = "xrLabel7";
            xrLabel7.SizeF = new System.Drawing.SizeF(300F, 150F);
            xrLabel7.Text = "xrLabel7";
            xrLabel7.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleRight;
            // 
            // xrLabel5
            // 
            xrLabel5.Dpi = 254F;
            xrLabel5.ExpressionBindings.AddRange(new DevExpress.XtraReports.UI.ExpressionBinding[] { new DevExpress.XtraReports.UI.ExpressionBinding("BeforePrint", "Visible", "[IsDefaultImage]") });
            xrLabel5.Font = new DevExpress.Drawing.DXFont("Arial", 8F);
            xrLabel5.ForeColor = System.Drawing.Color.Gray;
            xrLabel5.LocationFloat = new DevExpress.Utils.PointFloat(0F, 175F);
            xrLabel5.Name = "xrLabel5";
            xrLabel5.SizeF = new System.Drawing.SizeF(1812F, 60F);
            xrLabel5.Text = "xrLabel5";
            // 
            // xrPictureBoxLeft
            // 
            xrPictureBoxLeft.Dpi = 254F;
            xrPictureBoxLeft.ExpressionBindings.AddRange(new DevExpress.XtraReports.UI.ExpressionBinding[] { new DevExpress.XtraReports.UI.ExpressionBinding("BeforePrint", "Visible", "Not [IsDefaultImage]"), new DevExpress.XtraReports.UI.ExpressionBinding("BeforePrint", "ImageSource", "[CustomImage]") });
            xrPictureBoxLeft.LocationFloat = new DevExpress.Utils.PointFloat(0F, 0F);
            xrPictureBoxLeft.Name = "xrPictureBoxLeft";
            xrPictureBoxLeft.SizeF = new System.Drawing.SizeF(500F, 150F);
            xrPictureBoxLeft.Sizing = DevExpress.XtraPrinting.ImageSizeMode.Squeeze;
            // 
            // xrLabel10
            // 
            xrLabel10.Dpi = 254F;
            xrLabel10.ExpressionBindings.AddRange(new DevExpress.XtraReports.UI.ExpressionBinding[] { new DevExpress.XtraReports.UI.ExpressionBinding("BeforePrint", "Visible", "Not [IsDefaultImage]") });
            xrLabel10.Font = new DevExpress.Drawing.DXFont("Arial", 16F, DevExpress.Drawing.DXFontStyle.Bold);
            xrLabel10.LocationFloat = new DevExpress.Utils.PointFloat(500F, 0F);
            xrLabel10.Name = "xrLabel10";
            xrLabel10.SizeF = new System.Drawing.SizeF(812F, 150F);
            xrLabel10.Text = "xrLabel10";
            xrLabel10.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            // 
            // xrLabel11
            // 
            xrLabel11.Dpi = 254F;
            xrLabel11.ExpressionBindings.AddRange(new DevExpress.XtraReports.UI.ExpressionBinding[] { new DevExpress.XtraReports.UI.ExpressionBinding("BeforePrint", "Visible", "Not [IsDefaultImage]") });
            xrLabel11.Font = new DevExpress.Drawing.DXFont("Arial", 16F, DevExpress.Drawing.DXFontStyle.Bold);
            xrLabel11.ForeColor = System.Drawing.Color.Red;
            xrLabel11.LocationFloat = new DevExpress.Utils.PointFloat(500F, 175F);
            xrLabel11.Name = "xrLabel11";
            xrLabel11.SizeF = new System.Drawing.SizeF(812F, 60F);
            xrLabel11.Text = "xrLabel11";
            xrLabel11.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            // 
            // xrPictureBoxRight
            // 
            xrPictureBoxRight.Dpi = 254F;
            xrPictureBoxRight.ExpressionBindings.AddRange(new DevExpress.XtraReports.UI.ExpressionBinding[] { new DevExpress.XtraReports.UI.ExpressionBinding("BeforePrint", "Visible", "Not [IsDefaultImage]"), new DevExpress.XtraReports.UI.ExpressionBinding("BeforePrint", "ImageSource", "[CustomImage_2]") });
            xrPictureBoxRight.LocationFloat = new DevExpress.Utils.PointFloat(1312F, 0F);
            xrPictureBoxRight.Name = "xrPictureBoxRight";
            xrPictureBoxRight.SizeF = new System.Drawing.SizeF(500F, 150F);
            xrPictureBoxRight.Sizing = DevExpress.XtraPrinting.ImageSizeMode.Squeeze;
            // 
            // CustomImages
            // 
            CustomImages.DataSource = typeof(CommonAdministrativeInterface.Reporting.CustomImageSource);
            CustomImages.Name = "CustomImages";
            // 
            // XtraPageHeaderReport
            // 
            Bands.AddRange(new DevExpress.XtraReports.UI.Band[] { Detail });
            ComponentStorage.AddRange(new System.ComponentModel.IComponent[] { CustomImages });
            DataSource = CustomImages;
            Dpi = 254F;
            Font = new DevExpress.Drawing.DXFont("Arial", 10F);
            Margins = new DevExpress.Drawing.DXMargins(0F, 0F, 0F, 0F);
            PageHeight = 2794;
            PageWidth = 2159;
            ReportUnit = DevExpress.XtraReports.UI.ReportUnit.TenthsOfAMillimeter;
            Version = "19.1";
            ((System.ComponentModel.ISupportInitialize)(CustomImages)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();
        }

        #endregion

        #region Fields

        private DevExpress.XtraReports.UI.DetailBand Detail;
        private DevExpress.XtraReports.UI.XRPictureBox xrPictureBoxDefault;
        private DevExpress.XtraReports.UI.XRLabel xrLabel6;
        private DevExpress.XtraReports.UI.XRLabel xrLabel7;
        private DevExpress.XtraReports.UI.XRLabel xrLabel5;
        private DevExpress.XtraReports.UI.XRPictureBox xrPictureBoxLeft;
        private DevExpress.XtraReports.UI.XRLabel xrLabel10;
        private DevExpress.XtraReports.UI.XRLabel xrLabel11;
        /// <summary>
        /// Only the right picture reads CustomImage_2; the default and left pictures both read
        /// CustomImage.
        /// </summary>
        private DevExpress.XtraReports.UI.XRPictureBox xrPictureBoxRight;
        private DevExpress.DataAccess.ObjectBinding.ObjectDataSource CustomImages;
        #endregion
    }
}
