/*
 * Lays out a single detail band, 829 high, with a bordered remarks box, date and signature lines,
 * a rule and a small right-aligned version label.
 */
namespace ReportingModule.Reports.Relay
{
    /// <summary>
    /// Last part of the reports: remarks, date and signature fields to be filled in by hand, and the
    /// report version (xrLabelRemarks, xrLabelDate, xrLabelSignature, xrLabelVersion).
    /// </summary>
    public class XtraFooterReport : DevExpress.XtraReports.UI.XtraReport
    {
        private System.ComponentModel.IContainer components = null;

        public XtraFooterReport()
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
        /// The date label sits at x 0 and the signature label at x 1112, each 700 wide, so the
        /// signature label ends at 1812. All four margins are zero, so the page margins of the
        /// report that embeds this one apply.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            Detail = new DevExpress.XtraReports.UI.DetailBand();
            xrLabelRemarks = new DevExpress.XtraReports.UI.XRLabel();
            xrLabelDate = new DevExpress.XtraReports.UI.XRLabel();
            xrLabelSignature = new DevExpress.XtraReports.UI.XRLabel();
            xrLine1 = new DevExpress.XtraReports.UI.XRLine();
            xrLabelVersion = new DevExpress.XtraReports.UI.XRLabel();
            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
            // 
            // Detail
            // 
            Detail.Controls.AddRange(new DevExpress.XtraReports.UI.XRControl[] { xrLabelRemarks, xrLabelDate, xrLabelSignature, xrLine1, xrLabelVersion });
            Detail.Dpi = 254F;
            Detail.HeightF = 829F;
            Detail.Name = "Detail";
            // 
            // xrLabelRemarks
            // 
            xrLabelRemarks.Borders = DevExpress.XtraPrinting.BorderSide.All;
            xrLabelRemarks.Dpi = 254F;
            xrLabelRemarks.Font = new DevExpress.Drawing.DXFont("Arial", 10F, DevExpress.Drawing.DXFontStyle.Bold);
            xrLabelRemarks.LocationFloat = new DevExpress.Utils.PointFloat(0F, 50F);
            xrLabelRemarks.Name = "xrLabelRemarks";
            xrLabelRemarks.Padding = new DevExpress.XtraPrinting.PaddingInfo(5, 5, 5, 0, 254F);
            xrLabelRemarks.SizeF = new System.Drawing.SizeF(1812F, 450F);
            xrLabelRemarks.Text = "xrLabelRemarks";
            xrLabelRemarks.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopLeft;
            // 
            // xrLabelDate
            // 
            xrLabelDate.Borders = DevExpress.XtraPrinting.BorderSide.Top;
            xrLabelDate.Dpi = 254F;
            xrLabelDate.LocationFloat = new DevExpress.Utils.PointFloat(0F, 650F);
            xrLabelDate.Name = "xrLabelDate";
            xrLabelDate.SizeF = new System.Drawing.SizeF(700F, 60F);
            xrLabelDate.Text = "xrLabelDate";
            // 
            // xrLabelSignature
            // 
            xrLabelSignature.Borders = DevExpress.XtraPrinting.BorderSide.Top;
            xrLabelSignature.Dpi = 254F;
            xrLabelSignature.LocationFloat = new DevExpress.Utils.PointFloat(1112F, 650F);
            xrLabelSignature.Name = "xrLabelSignature";
            xrLabelSignature.SizeF = new System.Drawing.SizeF(700F, 60F);
            xrLabelSignature.Text = "xrLabelSignature";
            // 
            // xrLine1
            // 
            xrLine1.Dpi = 254F;
            xrLine1.LocationFloat = new DevExpress.Utils.PointFloat(0F, 740F);
            xrLine1.Name = "xrLine1";
            xrLine1.SizeF = new System.Drawing.SizeF(1812F, 10F);
            // 
            // xrLabelVersion
            // 
            xrLabelVersion.Dpi = 254F;
            xrLabelVersion.Font = new DevExpress.Drawing.DXFont("Arial", 8F);
            xrLabelVersion.LocationFloat = new DevExpress.Utils.PointFloat(1212F, 760F);
            xrLabelVersion.Name = "xrLabelVersion";
            xrLabelVersion.SizeF = new System.Drawing.SizeF(600F, 50F);
            xrLabelVersion.Text = "xrLabelVersion";
            xrLabelVersion.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleRight;
            // 
            // XtraFooterReport
            // 
            Bands.AddRange(new DevExpress.XtraReports.UI.Band[] { Detail });
            Dpi = 254F;
            Font = new DevExpress.Drawing.DXFont("Arial", 10F);
            Margins = new DevExpress.Drawing.DXMargins(0F, 0F, 0F, 0F);
            PageHeight = 2794;
            PageWidth = 2159;
            ReportUnit = DevExpress.XtraReports.UI.ReportUnit.TenthsOfAMillimeter;
            Version = "19.1";
            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();
        }

        #endregion

        #region Fields

        private DevExpress.XtraReports.UI.DetailBand Detail;
        private DevExpress.XtraReports.UI.XRLabel xrLabelRemarks;
        private DevExpress.XtraReports.UI.XRLabel xrLabelDate;
        private DevExpress.XtraReports.UI.XRLabel xrLabelSignature;
        private DevExpress.XtraReports.UI.XRLine xrLine1;
        private DevExpress.XtraReports.UI.XRLabel xrLabelVersion;
        #endregion
    }
}
