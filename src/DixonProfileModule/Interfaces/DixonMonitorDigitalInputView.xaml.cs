using System.Windows.Controls;

namespace DixonProfileModule.Interfaces
{
    /// <summary>
    /// Digital inputs of a Dixon card: one row per function that a digital input can drive.
    /// </summary>
    public partial class DixonMonitorDigitalInputView : UserControl
    {
        public DixonMonitorDigitalInputView()
        {
            InitializeComponent();
        }
    }
}
