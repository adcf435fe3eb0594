using System.Windows.Controls;

namespace JalbeVex.Profile
{
    /// <summary>
    /// NetworkEditorView.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class NetworkEditorView : UserControl
    {
        public NetworkEditorView()
        {
            // Loads the paired XAML and creates its grid; named elements are null before this
            // call.
            InitializeComponent();
        }
    }
}
