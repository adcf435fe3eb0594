using System.Windows.Controls;

namespace SystemBootLoaderModule.DowngradeWizzard
{
    /// <summary>
    /// The older firmware packages that fit the card, one to choose, and the progress of writing it.
    /// </summary>
    public partial class SelectFirmwareStepView : UserControl
    {
        public SelectFirmwareStepView()
        {
            InitializeComponent();
        }
    }
}
