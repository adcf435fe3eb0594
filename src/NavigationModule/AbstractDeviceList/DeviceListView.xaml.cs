using System.Windows.Controls;

namespace NavigationModule.AbstractDeviceList
{
    /// <summary>
    /// The devices of a device list; a double click or Enter opens the selected device, Delete
    /// removes it.
    /// </summary>
    public partial class DeviceListView : UserControl
    {
        public DeviceListView()
        {
            InitializeComponent();
        }
    }
}
