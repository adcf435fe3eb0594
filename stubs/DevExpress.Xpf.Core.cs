// Stand-in for DevExpress.Xpf.Core (DevExpress WPF controls, not served here) as plain WPF classes:
// ThemedWindow is a Window, ThemedMessageBox a MessageBox.
using System.Windows;

namespace DevExpress.Xpf.Core
{
    public class ThemedWindow : Window
    {
        public static readonly DependencyProperty ShowIconProperty =
            DependencyProperty.Register(nameof(ShowIcon), typeof(bool), typeof(ThemedWindow), new PropertyMetadata(true));

        /// <summary>Whether the title bar shows the icon (the plain window's frame is the system's).</summary>
        public bool ShowIcon
        {
            get => (bool)GetValue(ShowIconProperty);
            set => SetValue(ShowIconProperty, value);
        }
    }

    public static class ThemedMessageBox
    {
        public static MessageBoxResult Show(Window owner, string title, string text, MessageBoxButton button, MessageBoxResult defaultResult, MessageBoxImage icon)
        {
            return owner == null
                ? MessageBox.Show(text, title, button, icon, defaultResult)
                : MessageBox.Show(owner, text, title, button, icon, defaultResult);
        }
    }
}
