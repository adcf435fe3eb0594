using System.Windows;

namespace DeviceUtility.Ribbon
{
    /// <summary>
    /// Templates of the ribbon items (buttons, check items, sub-menus) for the ribbon page groups.
    /// </summary>
    public partial class RibbonButtonTemplates : ResourceDictionary
    {
        public RibbonButtonTemplates()
        {
            InitializeComponent();
        }
    }
}
