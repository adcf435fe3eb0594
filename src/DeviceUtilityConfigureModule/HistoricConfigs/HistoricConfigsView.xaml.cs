/*
 * WPF control code-behind that loads its XAML content and exposes its DataContext as a typed view
 * model.
 */
using System.Windows.Controls;

namespace DeviceUtilityConfigureModule.HistoricConfigs
{
    public partial class HistoricConfigsView : UserControl
    {
        public HistoricConfigsView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Returns null when DataContext is unset or holds another type, because the as cast never
        /// throws.
        /// </summary>
        public HistoricConfigsViewModel ViewModel => DataContext as HistoricConfigsViewModel;
    }
}
