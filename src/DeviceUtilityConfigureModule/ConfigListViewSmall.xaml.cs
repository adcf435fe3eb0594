using System.Windows;
using System.Windows.Controls;

namespace DeviceUtilityConfigureModule
{
  /// <summary>
  /// Interaction logic for ConfigListViewSmall.xaml
  /// </summary>
  public partial class ConfigListViewSmall : UserControl
  {
    /// <summary>
    /// Loads the XAML layout, creating the named "grid" field; it stays null until this runs.
    /// </summary>
    public ConfigListViewSmall()
    {
      InitializeComponent();
    }
  }
}
