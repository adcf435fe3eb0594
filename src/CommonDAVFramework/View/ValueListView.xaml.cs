/*
 * Code-behind that does nothing beyond loading the control's XAML through InitializeComponent.
 */
using System.Windows.Controls;

namespace CommonDAVFramework.View
{
	/// <summary>
	/// Interaction logic for ValueListView.xaml
	/// </summary>
	public partial class ValueListView : UserControl
    {
        #region Constructor

        public ValueListView()
		{
			this.InitializeComponent();
		}

        #endregion Constructor
    }
}
