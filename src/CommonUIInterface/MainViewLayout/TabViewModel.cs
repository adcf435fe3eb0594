/*
 * A collection of tab items that returns itself through TabItems, so bindings can name that
 * property.
 */
using System.Collections.ObjectModel;
using System.Windows;
using CommonUIInterface.I18n;
using CommonUIInterface.Ribbon;
using Prism.Mvvm;

namespace CommonUIInterface.MainViewLayout
{
    public class TabViewModel : ObservableCollection<AbstractTabItem>
    {
        public ObservableCollection<AbstractTabItem> TabItems => this;
    }
}
