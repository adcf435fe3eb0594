/*
 * Prints one column for a list of ReportDoubleValue rows: the page header shows the fixed caption
 * "ISF", each detail row shows DoubleValue with two decimals, and the footer label is visible only
 * when IsNull([DoubleValue]) holds as it prints. Sizes are in tenths of a millimetre at 254 dpi,
 * with no margins.
 */
namespace ReportingModule.Reports
{
    /// <summary>
    /// The ISF error of each measuring step (ReportDoubleValue rows) under the caption xrLabelIsf; with
    /// no ISF values it shows xrLabelDisabled.
    /// </summary>
    public class XtraCaliVeriIsfSubReport : DevExpress.XtraReports.UI.XtraReport
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        public XtraCaliVeriIsfSubReport()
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
            // A finalizer call (disposing false) skips the container and only runs the base
            // cleanup.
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
            PageHeader = new DevExpress.XtraReports.UI.PageHeaderBand();
            xrLabelIsf = new DevExpress.XtraReports.UI.XRLabel();
            Detail = new DevExpress.XtraReports.UI.DetailBand();
            xrLabel1 = new DevExpress.XtraReports.UI.XRLabel();
            ReportFooter = new DevExpress.XtraReports.UI.ReportFooterBand();
            xrLabelDisabled = new DevExpress.XtraReports.UI.XRLabel();
            ReportItems = new DevExpress.DataAccess.ObjectBinding.ObjectDataSource(components);
            ((System.ComponentModel.ISupportInitialize)(ReportItems)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
            // 
            // PageHeader
            // 
            PageHeader.Controls.AddRange(new DevExpress.XtraReports.UI.XRControl[] { xrLabelIsf });
            PageHeader.Dpi = 254F;
            PageHeader.HeightF = 117F;
            PageHeader.Name = "PageHeader";
            // 
            // xrLabelIsf
            // 
            xrLabelIsf.Borders = DevExpress.XtraPrinting.BorderSide.All;
            xrLabelIsf.Dpi = 254F;
            xrLabelIsf.Font = new DevExpress.Drawing.DXFont("Tahoma", 10F, DevExpress.Drawing.DXFontStyle.Bold);
            xrLabelIsf.LocationFloat = new DevExpress.Utils.PointFloat(0F, 0F);
            xrLabelIsf.Name = "xrLabelIsf";
            xrLabelIsf.SizeF = new System.Drawing.SizeF(250F, 117F);
            xrLabelIsf.Text = "ISF";
            xrLabelIsf.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            // 
            // Detail
            // 
            Detail.Controls.AddRange(new DevExpress.XtraReports.UI.XRControl[] { xrLabel1 });
            Detail.Dpi = 254F;
            Detail.HeightF = 60F;
            Detail.Name = "Detail";
            // 
            // xrLabel1
            // 
            xrLabel1.Borders = DevExpress.XtraPrinting.BorderSide.All;
            xrLabel1.Dpi = 254F;
            xrLabel1.ExpressionBindings.AddRange(new DevExpress.XtraReports.UI.ExpressionBinding[] { new DevExpress.XtraReports.UI.ExpressionBinding("BeforePrint", "Text", "FormatString('{0:n2}', [DoubleValue])") });
            xrLabel1.LocationFloat = new DevExpress.Utils.PointFloat(0F, 0F);
            xrLabel1.Name = "xrLabel1";
            xrLabel1.SizeF = new System.Drawing.SizeF(250F, 60F);
            xrLabel1.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            // 
            // ReportFooter
            // 
            ReportFooter.Controls.AddRange(new DevExpress.XtraReports.UI.XRControl[] { xrLabelDisabled });
            ReportFooter.Dpi = 254F;
            ReportFooter.HeightF = 60F;
            ReportFooter.Name = "ReportFooter";
            // 
            // xrLabelDisabled
            // 
            xrLabelDisabled.Borders = DevExpress.XtraPrinting.BorderSide.All;
            xrLabelDisabled.Dpi = 254F;
            xrLabelDisabled.ExpressionBindings.AddRange(new DevExpress.XtraReports.UI.ExpressionBinding[] { new DevExpress.XtraReports.UI.ExpressionBinding("BeforePrint", "Visible", "IsNull([DoubleValue])") });
            xrLabelDisabled.LocationFloat = new DevExpress.Utils.PointFloat(0F, 0F);
            xrLabelDisabled.Name = "xrLabelDisabled";
            xrLabelDisabled.SizeF = new System.Drawing.SizeF(250F, 60F);
            xrLabelDisabled.Text = "xrLabelDisabled";
            xrLabelDisabled.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            // 
            // ReportItems
            // 
            ReportItems.DataSource = typeof(CommonAdministrativeInterface.Reporting.ReportDoubleValue);
            ReportItems.Name = "ReportItems";
            // 
            // XtraCaliVeriIsfSubReport
            // 
            Bands.AddRange(new DevExpress.XtraReports.UI.Band[] { PageHeader, Detail, ReportFooter });
            ComponentStorage.AddRange(new System.ComponentModel.IComponent[] { ReportItems });
            DataSource = ReportItems;
            Dpi = 254F;
            Font = new DevExpress.Drawing.DXFont("Arial", 10F);
            Margins = new DevExpress.Drawing.DXMargins(0F, 0F, 0F, 0F);
            PageHeight = 2794;
            PageWidth = 2159;
            ReportUnit = DevExpress.XtraReports.UI.ReportUnit.TenthsOfAMillimeter;
            Version = "19.1";
            ((System.ComponentModel.ISupportInitialize)(ReportItems)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();
        }

        #endregion

        #region Fields

        private DevExpress.XtraReports.UI.PageHeaderBand PageHeader;
        private DevExpress.XtraReports.UI.XRLabel xrLabelIsf;
        private DevExpress.XtraReports.UI.DetailBand Detail;
        /// <summary>
        /// Its text is set before printing from FormatString('{0:n2}', [DoubleValue]); under an
        /// en-US culture 1234.5 prints as "1,234.50".
        /// </summary>
        private DevExpress.XtraReports.UI.XRLabel xrLabel1;
        private DevExpress.XtraReports.UI.ReportFooterBand ReportFooter;
        private DevExpress.XtraReports.UI.XRLabel xrLabelDisabled;
        /// <summary>
        /// It holds only the row type, so the bindings' [DoubleValue] must exist on
        /// ReportDoubleValue.
        /// </summary>
        private DevExpress.DataAccess.ObjectBinding.ObjectDataSource ReportItems;
        #endregion
    }
}
