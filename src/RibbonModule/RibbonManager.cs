/*
 * Keeps the ribbon's visible tabs and application menu items in step with a current context
 * string. MEF supplies the exported tabs with their parent metadata, and callers add or remove
 * menu items. Each change of context or of the item list calls Init, which clears and refills
 * private observable collections. Consumers only get read-only wrappers over those collections, so
 * they receive change notifications but cannot edit them.
 */
using CommonUIInterface.Ribbon;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Collections.ObjectModel;
using System.Linq;

namespace RibbonModule
{
    [Export(typeof(IRibbonManager))]
    class RibbonManager : IRibbonManager
    {
        [Import()]
        IEnumerable<Tuple<Lazy<RibbonTab>, IRibbonParent>> tabs;

        /// <summary>
        /// Master list of every added menu item for all contexts; the inner collection below holds
        /// only the current context's subset.
        /// </summary>
        List<RibbonApplicationMenuItem> _applicationMenuItemsList = new List<RibbonApplicationMenuItem>();
        ReadOnlyObservableCollection<RibbonApplicationMenuItem> _applicationMenuItems;
        ObservableCollection<RibbonApplicationMenuItem> _applicationMenuItemsInner = new ObservableCollection<RibbonApplicationMenuItem>();
        ReadOnlyObservableCollection<RibbonTab> _tabs;
        ObservableCollection<RibbonTab> _tabsInner = new ObservableCollection<RibbonTab>();
       
        private string _currentRibbonContext = "RibbonDefaultContext";

        public RibbonManager()
        {
            // The wrappers are created once over the inner collections, so bindings to them stay
            // valid while Init clears and refills the contents.
            _applicationMenuItems = new ReadOnlyObservableCollection<RibbonApplicationMenuItem>(_applicationMenuItemsInner);
            _tabs = new ReadOnlyObservableCollection<RibbonTab>(_tabsInner);
        }

        public ReadOnlyObservableCollection<RibbonApplicationMenuItem> ApplicationMenuItems
        {
            get { return _applicationMenuItems;  }
        }


        public ReadOnlyObservableCollection<RibbonTab> Tabs
        {
            get { return _tabs; }
        }

        private void OnRibbonContextChanged()
        {
            Init();
        }

        public event EventHandler<RibbonApplicationMenuItem> OnShowRibbonApplicationMenuItem;

        public string CurrentRibbonContext
        {
            get
            {
                return _currentRibbonContext;

            } 
            set
            {
                // Any assignment, even of the same value, triggers a full rebuild.
                _currentRibbonContext = value;
                OnRibbonContextChanged();
            }
        }

        public void Init()
        {
            _tabsInner.Clear();

            // The parent-name filter runs first, so only root tabs are instantiated before their
            // context is compared; a tab with Order 10 lands before one with Order 20.
            var selectedTabs = from tab in tabs
                               where tab.Item2.ParentName == "RibbonRoot"
                               where tab.Item1.Value.RibbonContext == CurrentRibbonContext
                               orderby tab.Item2.Order
                               select tab.Item1.Value;

            foreach (var tab in selectedTabs)
            {
                _tabsInner.Add(tab);
            }

            _applicationMenuItemsInner.Clear();
            foreach (var item in _applicationMenuItemsList.Where((RibbonApplicationMenuItem x) => { return x.RibbonContext == CurrentRibbonContext; }))
            {
                _applicationMenuItemsInner.Add(item);
            }
        }

        public void AddRibbonApplicationMenuItem(RibbonApplicationMenuItem item)
        {
            // Duplicates are not rejected, and a duplicate shows twice when its context matches.
            _applicationMenuItemsList.Add(item);
            Init();
        }


        public void RemoveRibbonApplicationMenuItem(RibbonApplicationMenuItem item)
        {
            // Removing an item that was never added leaves the list unchanged but still rebuilds.
            _applicationMenuItemsList.Remove(item);
            Init();
        }

        public void ShowRibbonApplicationMenuItem(RibbonApplicationMenuItem item)
        {
            // Items without content, or with no subscriber to the event, are silently ignored.
            if (item.Content != null && OnShowRibbonApplicationMenuItem != null)
            {
                OnShowRibbonApplicationMenuItem(this, item);
            }
        }
    }
}
