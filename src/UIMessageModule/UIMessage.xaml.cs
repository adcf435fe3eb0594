/*
 * Code-behind of a user control that loads its XAML and exposes its data context as a view model.
 */
using System.Windows.Controls;

namespace UIMessageModule
{
    /// <summary>
    /// Interaction logic for UIMessage.xaml
    /// </summary>
    public partial class UIMessage : UserControl
    {
        public UIMessage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Null while DataContext is unset or holds another type.
        /// </summary>
        public UIMessageViewModell ViewModel
        {
            get { return this.DataContext as UIMessageViewModell; }
        }
    }
}
