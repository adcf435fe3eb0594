using CommonUIInterface.Ribbon;
using System.Windows.Controls;

namespace ModuleInfoModule
{
    /// <summary>
    /// Content of the module-info menu entry: the version and the credits buttons of its
    /// NewModuleInfoViewModel.
    /// </summary>
    public partial class NewModuleInfoView : UserControl, IRibbonApplicationMenuItemContent
    {
        public NewModuleInfoView()
        {
            InitializeComponent();
        }

        public NewModuleInfoViewModel ViewModel => DataContext as NewModuleInfoViewModel;

        /// <summary>
        /// Forwards to the view model, which closes the menu.
        /// </summary>
        public System.Action CloseMenu
        {
            get { return ViewModel?.CloseMenu; }
            set
            {
                if (ViewModel != null)
                    ViewModel.CloseMenu = value;
            }
        }
    }
}
