using System.Windows.Controls;

namespace CommonProfileModule.Profile
{
    /// <summary>
    /// Selection of the channel part factory of each channel of a dual-channel profile.
    /// </summary>
    public partial class DualChannelProfileFactoryDescriptorView : UserControl
    {
        public DualChannelProfileFactoryDescriptorView()
        {
            InitializeComponent();
        }
    }
}
