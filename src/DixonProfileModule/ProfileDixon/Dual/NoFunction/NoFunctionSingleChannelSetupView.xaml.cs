using System.Windows.Controls;

namespace DixonProfileModule.ProfileDixon.Dual.NoFunction
{
    /// <summary>
    /// Setup page of a channel without a function: it has nothing to set.
    /// </summary>
    public partial class NoFunctionSingleChannelSetupView : UserControl
    {
        public NoFunctionSingleChannelSetupView()
        {
            InitializeComponent();
        }
    }
}
