using System.Windows.Controls;

namespace DixonProfileModule.ProfileDixon
{
    /// <summary>
    /// Choice of the part factory for each of the two channels of a dual profile.
    /// </summary>
    public partial class DualChannelProfileFactoryDescriptorView : UserControl
    {
        public DualChannelProfileFactoryDescriptorView()
        {
            InitializeComponent();
        }
    }
}
