/*
 * Builds a fixed layout, measured in tenths of a millimeter, that binds to ReportItem objects and
 * prints one detail row per item, with the sub-header label placed in the top margin band.
 */
namespace ReportingModule.Reports.Relay
{
    /// <summary>
    /// The first group of a configuration (the report items with GroupKey "aaaFirstGroup") under its
    /// sub-header xrLabelSubHeader, one line per item: description, value, unit.
    /// </summary>
    public class XtraFirstGroupReport : DevExpress.XtraReports.UI.XtraReport
    {
        private System.ComponentModel.IContainer components = null;

        public XtraFirstGroupReport()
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

        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            TopMargin = new DevExpress.XtraReports.UI.TopMarginBand();
            xrLabelSubHeader = new DevExpress.XtraReports.UI.XRLabel();
            Detail = new DevExpress.XtraReports.UI.DetailBand();
            xrLabel1 = new DevExpress.XtraReports.UI.XRLabel();
            xrLabel2 = new DevExpress.XtraReports.UI.XRLabel();
            xrLabel3 = new DevExpress.XtraReports.UI.XRLabel();
            BottomMargin = new DevExpress.XtraReports.UI.BottomMarginBand();
            calculatedFieldStringOrNumericValue = new DevExpress.XtraReports.UI.CalculatedField();
            ReportItems = new DevExpress.DataAccess.ObjectBinding.ObjectDataSource(components);
            ((System.ComponentModel.ISupportInitialize)(ReportItems)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
            // 
            // TopMargin
            // 
            TopMargin.Controls.AddRange(new DevExpress.XtraReports.UI.XRControl[] { xrLabelSubHeader });
            TopMargin.Dpi = 254F;
            TopMargin.HeightF = 80F;
            TopMargin.Name = "TopMargin";
            // 
            // xrLabelSubHeader
            // 
            xrLabelSubHeader.BackColor = System.Drawing.Color.FromArgb(158, 182, 228);
            xrLabelSubHeader.Dpi = 254F;
            xrLabelSubHeader.Font = new DevExpress.Drawing.DXFont("Tahoma", 10F, DevExpress.Drawing.DXFontStyle.Bold);
            xrLabelSubHeader.LocationFloat = new DevExpress.Utils.PointFloat(0F, 10F);
            xrLabelSubHeader.Name = "xrLabelSubHeader";
            xrLabelSubHeader.SizeF = new System.Drawing.SizeF(1812F, 60F);
            xrLabelSubHeader.Text = "xrLabelSubHeader";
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
            // BottomMargin
            // 
            BottomMargin.Dpi = 254F;
            BottomMargin.HeightF = 30F;
            BottomMargin.Name = "BottomMargin";
            // 
            // calculatedFieldStringOrNumericValue
            // 
            calculatedFieldStringOrNumericValue.DisplayName = "calculatedFieldStringOrNumericValue";
            calculatedFieldStringOrNumericValue.Expression = "Iif(isNull([StringValue]), [NumericValue] , [StringValue])";
            calculatedFieldStringOrNumericValue.Name = "calculatedFieldStringOrNumericValue";
            // 
            // ReportItems
            // 
            ReportItems.DataSource = typeof(CommonAdministrativeInterface.Reporting.ReportItem);
            ReportItems.Name = "ReportItems";
            // 
            // XtraFirstGroupReport
            // 
            Bands.AddRange(new DevExpress.XtraReports.UI.Band[] { TopMargin, Detail, BottomMargin });
            CalculatedFields.AddRange(new DevExpress.XtraReports.UI.CalculatedField[] { calculatedFieldStringOrNumericValue });
            ComponentStorage.AddRange(new System.ComponentModel.IComponent[] { ReportItems });
            DataSource = ReportItems;
            Dpi = 254F;
            Font = new DevExpress.Drawing.DXFont("Arial", 10F);
            Margins = new DevExpress.Drawing.DXMargins(0F, 0F, 80F, 30F);
            PageHeight = 2794;
            PageWidth = 2159;
            ReportUnit = DevExpress.XtraReports.UI.ReportUnit.TenthsOfAMillimeter;
            Version = "19.1";
            ((System.ComponentModel.ISupportInitialize)(ReportItems)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();
        }

        #endregion

        #region Fields

        private DevExpress.XtraReports.UI.TopMarginBand TopMargin;
        private DevExpress.XtraReports.UI.XRLabel xrLabelSubHeader;
        private DevExpress.XtraReports.UI.DetailBand Detail;
        /// <summary>
        /// The three detail columns are 1000, 562 and 250 wide, together 1812, the same width as
        /// the sub-header, so the rows line up under it.
        /// </summary>
        private DevExpress.XtraReports.UI.XRLabel xrLabel1;
        private DevExpress.XtraReports.UI.XRLabel xrLabel2;
        private DevExpress.XtraReports.UI.XRLabel xrLabel3;
        private DevExpress.XtraReports.UI.BottomMarginBand BottomMargin;
        /// <summary>
        /// Shows StringValue unless it is null, and NumericValue otherwise; an item with
        /// StringValue null and NumericValue 5 prints 5.
        /// </summary>
        private DevExpress.XtraReports.UI.CalculatedField calculatedFieldStringOrNumericValue;
        private DevExpress.DataAccess.ObjectBinding.ObjectDataSource ReportItems;
        #endregion
    }
}
