using System.Windows.Controls;

namespace SeldaRen.Services
{
    /// <summary>
    /// The services of a system: a double click shows the chosen one.
    /// </summary>
    public partial class ServiceListView : UserControl
    {
        public ServiceListView()
        {
            InitializeComponent();
        }
    }
}
