using System.Windows.Controls;

namespace IxveRa.Views
{
    /// <summary>
    /// Front panel of a com card in the rack and in the preview: its name.
    /// </summary>
    public partial class FrontView : UserControl
    {
        public FrontView()
        {
            InitializeComponent();
        }
    }
}
