using CommonUIInterface.Ribbon;
using System.Windows.Controls;

namespace ProjectModule
{
    /// <summary>
    /// Content of the recent projects menu entry: a button per recent project that opens it and
    /// one that removes it from the list.
    /// </summary>
    public partial class RecentProjectListView : UserControl, IRibbonApplicationMenuItemContent
    {
        public RecentProjectListView()
        {
            InitializeComponent();
        }

        public RecentProjectListViewModel ViewModel => DataContext as RecentProjectListViewModel;

        /// <summary>
        /// Forwards to the view model, which closes the menu after opening a project.
        /// </summary>
        public System.Action CloseMenu
        {
            get { return ViewModel?.CloseMenu; }
            set
            {
                if (ViewModel != null)
                    ViewModel.CloseMenu = value;
            }
        }
    }
}
