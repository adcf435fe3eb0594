using System.Windows.Controls;

namespace CommonProfileModule.Profile.Dual.NoFunction
{
    /// <summary>
    /// Setup page of a channel without function: there is nothing to set.
    /// </summary>
    public partial class NoFunctionSingleChannelSetupView : UserControl
    {
        public NoFunctionSingleChannelSetupView()
        {
            InitializeComponent();
        }
    }
}
