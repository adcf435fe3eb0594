using System.Windows.Controls;

namespace DixonProfileModule.ProfileDixon
{
    /// <summary>
    /// Sensor input group of a channel: point id, sensor, converter, Ex barrier and mounting angle.
    /// </summary>
    public partial class SensorInputGroupView : UserControl
    {
        public SensorInputGroupView()
        {
            InitializeComponent();
        }
    }
}
