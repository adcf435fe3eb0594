using System.Windows.Controls;

namespace NavigationModule.DeviceFolder
{
    /// <summary>
    /// The name of a folder and the devices in it.
    /// </summary>
    public partial class FolderDeviceView : UserControl
    {
        public FolderDeviceView()
        {
            InitializeComponent();
        }
    }
}
