using System.Windows.Controls;

namespace DixonProfileModule.ProfileDixon.Linearization
{
    /// <summary>
    /// Linearization points of a channel.
    /// </summary>
    public partial class LinearizationView : UserControl
    {
        public LinearizationView()
        {
            InitializeComponent();
        }
    }
}
