/*
 * Code-behind for a WPF user control whose content is declared in its paired XAML markup.
 */
using System.Windows.Controls;

namespace SeldaRen.Services.SnapshotService.Profile.Groups
{
    /// <summary>
    /// Interaction logic for CollectionTaskTriggerListView.xaml
    /// </summary>
    public partial class CollectionTaskTriggerListView : UserControl
    {
        public CollectionTaskTriggerListView()
        {
            // Builds the elements declared in the XAML; named elements exist only after this call.
            InitializeComponent();
        }
    }
}
