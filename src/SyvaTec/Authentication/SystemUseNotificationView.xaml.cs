using System.Windows.Controls;

namespace SyvaTec.Authentication
{
    /// <summary>
    /// The notice of system use, shown from the login dialog.
    /// </summary>
    public partial class SystemUseNotificationView : UserControl
    {
        public SystemUseNotificationView()
        {
            InitializeComponent();
        }
    }
}
