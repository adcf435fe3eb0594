/*
 * Supplies a navigation root whose view is a plain label reading Root, created once per instance.
 */
using CommonUIInterface.Navigation;
using CommonUIInterfaces.Regions;
using System.Windows.Controls;

namespace NavigationModule
{
    public class Root : IRoot
    {
        private object _view;

        public object View => _view;

        public Root()
        {
            _view = new Label() { Content = "Root" };
        }
    }
}
