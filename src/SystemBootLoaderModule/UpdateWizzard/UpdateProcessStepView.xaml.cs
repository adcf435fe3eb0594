/*
 * Code-behind for a WPF user control whose only logic sizes the columns of its DevExpress grid
 * table view to fit their content once the view loads.
 */
using DevExpress.Xpf.Grid;
using System.Windows;
using System.Windows.Controls;

namespace SystemBootLoaderModule.UpdateWizzard
{
    /// <summary>
    /// UpdateProcessStepView.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class UpdateProcessStepView : UserControl
    {
        public UpdateProcessStepView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The sender is cast directly to TableView, so this handler throws if it is attached to
        /// any other element.
        /// </summary>
        private void TableView_Loaded(object sender, RoutedEventArgs e)
        {
            ((TableView)sender).BestFitColumns();
        }
    }
}
