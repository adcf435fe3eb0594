using System.Windows.Controls;

namespace SystemBootLoaderModule.DowngradeWizzard
{
    /// <summary>
    /// Last page of the downgrade: whether the older firmware was written.
    /// </summary>
    public partial class DowngradeFinishedStepView : UserControl
    {
        public DowngradeFinishedStepView()
        {
            InitializeComponent();
        }
    }
}
