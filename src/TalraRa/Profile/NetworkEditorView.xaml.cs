/*
 * WPF user control whose content is defined in its paired XAML markup.
 */
namespace TalraRa.Profile {
    
    
    /// <summary>
    /// NetworkEditorView
    /// </summary>
    public partial class NetworkEditorView : System.Windows.Controls.UserControl {
        
        public NetworkEditorView() {
            // Loads the XAML-defined elements; they are not available before this call.
            InitializeComponent();
        }
    }
}
