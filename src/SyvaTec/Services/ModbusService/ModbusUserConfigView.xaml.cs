/*
 * Shows the user config view bound to the given settings view model, and hands that model the
 * view's target grid control.
 */
using SyvaTec.Services.ModbusService.Profile;
using DevExpress.Xpf.Grid;
using DevExpress.Xpf.LayoutControl;
using GenericUIModule.UiDictionaries;
using GenericUIModule.Views.Interfaces;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using CommonUIInterface.Styles;

namespace SyvaTec.Services.ModbusService
{
    /// <summary>
    /// Interaktionslogik für ModbusUserConfig.xaml
    /// </summary>
    public partial class ModbusUserConfigView : UserControl
    {
        public ModbusUserConfigView(IModbusServiceSettingsViewModel mv)
        {
            
            InitializeComponent();
            DataContext = mv;
            // InitializeComponent must run first, because the named grid field stays null until it
            // does.
            mv.targeGrid = this.targetGrid;
        }
       
         
        
        
    }
}
