/*
 * A tab item holding an observable list of expander items; the list is created with the object and
 * has no setter, so items are added and removed in place.
 */
using System.Windows;
using CommonUIInterface.Ribbon;
using Prism.Mvvm;
using System.Collections.ObjectModel;

namespace CommonUIInterface.MainViewLayout
{
    public class ExpanderTabItem : AbstractTabItem
    {
        public ExpanderTabItem(string headerStringId) :base(headerStringId)
        {
        }

        private ObservableCollection<AbstractExpanderItem> _expanderItem = new ObservableCollection<AbstractExpanderItem>();

        public ObservableCollection<AbstractExpanderItem> ExpanderItem
        {
            get { return _expanderItem; }
        }

    }
}
