using System.Windows.Controls;

namespace WendyMonitorModule.View
{
    /// <summary>
    /// Front panel of a monitor card in the rack and in the preview: its name.
    /// </summary>
    public partial class FrontView : UserControl
    {
        public FrontView()
        {
            InitializeComponent();
        }
    }
}
