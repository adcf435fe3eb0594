/*
 * Defines a DevExpress report whose constructor builds its bands and labels through
 * InitializeComponent.
 */
using System.Windows;

namespace ReportingModule.Reports {
    public partial class XtraCaliVeriSubReport : DevExpress.XtraReports.UI.XtraReport {
        public XtraCaliVeriSubReport() {
            InitializeComponent();
        }
    }
}
