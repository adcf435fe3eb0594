using System.Windows;

namespace DeviceUtility
{
    /// <summary>
    /// Shown while the container, the shell and the modules are created; App closes it once the
    /// shell is shown.
    /// </summary>
    public partial class SplashScreen : Window
    {
        public SplashScreen()
        {
            InitializeComponent();
        }
    }
}
