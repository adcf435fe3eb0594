using System.Windows.Controls;

namespace DixonProfileModule.ProfileDixon
{
    /// <summary>
    /// Selection of the profile factory of the combined channel.
    /// </summary>
    public partial class CombChannelProfileFactoryDescriptorView : UserControl
    {
        public CombChannelProfileFactoryDescriptorView()
        {
            InitializeComponent();
        }
    }
}
