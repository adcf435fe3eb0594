/*
 * WPF user control code-behind whose constructor only loads the layout declared in its markup.
 */
using System.Windows.Controls;

namespace CommonProfileModule.Profile.Linearization
{
    /// <summary>
    /// Interaktionslogik für LinearizationView.xaml
    /// </summary>
    public partial class LinearizationView : UserControl
    {
        public LinearizationView()
        {
            // Without this call, the XAML-defined content and named elements would never be
            // created.
            InitializeComponent();
        }
    }
}
