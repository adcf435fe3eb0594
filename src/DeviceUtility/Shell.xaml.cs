/*
 * Code-behind for the main themed window, exported to MEF so it can be composed; the constructor
 * only loads the XAML-defined content.
 */
using System.ComponentModel.Composition;
using System.Windows;
using CommonUIInterface.Ribbon;
using DevExpress.Xpf.Core;

namespace DeviceUtility
{
    [Export]
    public partial class Shell : ThemedWindow
    {
        public Shell()
        {
            InitializeComponent();
        }
    }
}
