/*
 * Code-behind for a WPF user control that loads its XAML layout and hides the grid's column menu.
 */
namespace SyvaTec.Services.UserConfiguration
{
    using DevExpress.Xpf.Grid;
    using System.Windows;
    using System.Windows.Controls;

    /// <summary>
    /// UsersStatusOverview.xaml 的交互逻辑
    /// </summary>
    public partial class UsersStatusOverview : UserControl
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public UsersStatusOverview()
        {
            this.InitializeComponent();
        }

        private void TableView_ShowGridMenu(object sender, GridMenuEventArgs e)
        {
            if (e.MenuType == GridMenuType.Column)
            {
                // Marking the event handled keeps the column menu from opening; other menu types
                // are left unhandled and open as usual.
                e.Handled = true;
            }
        }
    }
}
