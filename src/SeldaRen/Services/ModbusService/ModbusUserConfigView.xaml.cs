/*
 * Code-behind that makes the given settings view model the view's DataContext and passes it the
 * XAML grid, which exists only once InitializeComponent has run.
 */
using DevExpress.Xpf.Grid;
using System.Windows;
using System.Windows.Controls;
using SeldaRen.Services.ModbusService.Profile;

namespace SeldaRen.Services.ModbusService
{
    /// <summary>
    /// Interaction logic for ModbusUserConfigView.xaml
    /// </summary>
    public partial class ModbusUserConfigView : UserControl
    {
        public ModbusUserConfigView(IModbusServiceSettingsViewModel mv)
        {
            InitializeComponent();
            DataContext = mv;
            //Assignment for remapping
            mv.targeGrid = targetGrid;
        }
    }
}
