using System.Windows.Controls;

namespace CommonProfileModule.Profile
{
    /// <summary>
    /// Selection of the combined-channel profile factory: the factories the device supports and the chosen one.
    /// </summary>
    public partial class CombChannelProfileFactoryDescriptorView : UserControl
    {
        public CombChannelProfileFactoryDescriptorView()
        {
            InitializeComponent();
        }
    }
}
