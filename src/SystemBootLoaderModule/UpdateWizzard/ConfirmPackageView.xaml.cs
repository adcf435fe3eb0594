using System.Windows.Controls;

namespace SystemBootLoaderModule.UpdateWizzard
{
    /// <summary>
    /// The cards with their versions and what the update does to them, to be confirmed.
    /// </summary>
    public partial class ConfirmPackageView : UserControl
    {
        public ConfirmPackageView()
        {
            InitializeComponent();
        }
    }
}
