using System.Windows.Controls;

namespace SystemBootLoaderModule.UpdateWizzard
{
    /// <summary>
    /// The preconditions of the system update with their state, failed ones with their failed
    /// parts.
    /// </summary>
    public partial class CheckPreconditionView : UserControl
    {
        public CheckPreconditionView()
        {
            InitializeComponent();
        }
    }
}
