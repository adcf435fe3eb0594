/*
 * Ribbon item grouping child items and keeping IsEnabled true only while at least one child,
 * searched recursively, has a command that can execute. It listens to the list's CollectionChanged
 * and, per added child, to its command's CanExecuteChanged and, for nested multi items, their
 * PropertyChanged; each of these recomputes enablement. Replacing RibbonItems moves the list
 * handler to the new list and hooks its existing items.
 */
using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using Prism.Mvvm;

namespace CommonUIInterface.Ribbon
{
    public abstract class RibbonMultiItem : RibbonItem
    {
        private ObservableCollection<RibbonItem> _ribbonItems;

        protected RibbonMultiItem()
        {
            _ribbonItems = new ObservableCollection<RibbonItem>();
            _ribbonItems.CollectionChanged += RibbonItems_CollectionChanged;
        }

        private void RibbonItems_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Only the Add action hooks items; every action, Remove and Reset included, still
            // recomputes IsEnabled.
            if (e.Action == NotifyCollectionChangedAction.Add)
            {
                foreach (var x in e.NewItems)
                {
                    var ribbonItem = x as RibbonItem;

                    HookItem(ribbonItem);
                }
            }
            Command_CanExecuteChanged();
        }

        private void HookItem(RibbonItem ribbonItem)
        {
            if(ribbonItem?.Command != null)
                ribbonItem.Command.CanExecuteChanged += Command_CanExecuteChanged;
            var multiItem = ribbonItem as RibbonMultiItem;
            // A nested multi item raises PropertyChanged when its own IsEnabled flips, so
            // enablement bubbles up through levels.
            if (multiItem != null)
                multiItem.PropertyChanged += Command_CanExecuteChanged;
        }

        private bool _isEnabled = true;

        private void Command_CanExecuteChanged(object sender = null, EventArgs e=null)
        {
            // An empty list gives false, disabling the item.
            IsEnabled = _ribbonItems.Any(x=> IsAnyElementOrSubElementExecutable(x));
        }

        private bool IsAnyElementOrSubElementExecutable(RibbonItem item)
        {
            // Example: child A with a command whose CanExecute is false and child B, a multi item
            // holding C whose CanExecute is true, yields true through B; a plain item without a
            // command counts as not executable.
            if(item.Command == null)
                return (item as RibbonMultiItem)?.RibbonItems.Any(x => IsAnyElementOrSubElementExecutable(x)) == true;
            else
                return item.Command.CanExecute(null);
        }

        public bool IsEnabled
        {
            get
            {
                return _isEnabled;
            }
            set
            {
                // Raising only on real change keeps parent multi items listening to
                // PropertyChanged from recomputing needlessly.
                if (_isEnabled != value)
                {
                    _isEnabled = value;
                    RaisePropertyChanged();
                }
                
            }
        }

        public ObservableCollection<RibbonItem> RibbonItems
        {
            get { return _ribbonItems; }
            set
            {
                // Null is allowed: the old list is detached and IsEnabled keeps its last value.
                if (_ribbonItems != null)
                    _ribbonItems.CollectionChanged -= RibbonItems_CollectionChanged;
                _ribbonItems = value;
                if (_ribbonItems != null)
                {
                    _ribbonItems.CollectionChanged += RibbonItems_CollectionChanged;
                    foreach (var item in _ribbonItems)
                        HookItem(item);
                    Command_CanExecuteChanged();
                }
                RaisePropertyChanged();
            }
        }
    }
}
