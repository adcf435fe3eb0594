/*
 * View model for the navigation tree. The constructor resolves its services and subscribes to
 * PostModuleInitEvent; when that event fires, TreeViewItems is renotified so the tree is rebuilt
 * after modules have registered their content. Each read of TreeViewItems builds new item view
 * models from the navigation manager's top-level element, and SelectedObject exposes the model of
 * the selected item.
 */
using CommonServiceLocator;
using Prism.Events;
using Prism.Mvvm;
using Prism.Regions;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Reflection;
using CommonUIInterface.AppHandling;
using CommonUIInterface.Navigation;
using CommonDeviceInterface.Device;

namespace NavigationModule
{
    public class TreeViewModel : BindableBase, ISelectedDevice
    {
        #region Logging

        static readonly log4net.ILog log = log4net.LogManager.GetLogger(typeof(TreeViewModel));

        #endregion

        #region Fields

        private INavigationManager _navigationManager;
        private IEventAggregator _eventAggregator;

        private TreeViewItemViewModell _selectedItem;

        #endregion

        #region Constructors

        public TreeViewModel()
        {
            // If resolving services fails, the error is logged as fatal and swallowed, and the
            // fields stay null.
            try
            {
                _navigationManager = ServiceLocator.Current.GetInstance<INavigationManager>();
                _eventAggregator = ServiceLocator.Current.GetInstance<IEventAggregator>();

                // Delivered on the UI thread, so raising PropertyChanged from the handler updates
                // bindings safely.
                _eventAggregator.GetEvent<PostModuleInitEvent>().Subscribe(OnPostModuleInit, ThreadOption.UIThread);
            }
            catch (Exception ex)
            {
                if (log.IsFatalEnabled)
                    log.Fatal("Error while gathering dependencies", ex);
            }
        }

        private void OnPostModuleInit(object obj)
        {
            RaisePropertyChanged("TreeViewItems");
        }

        #endregion

        #region Properties

        public IEnumerable<TreeViewItemViewModell> TreeViewItems
        {
            get
            {
                IRegion region = ServiceLocator.Current.GetInstance<IRegionManager>().Regions["MainRegion"];
                IEventAggregator eventAggregator = ServiceLocator.Current.GetInstance<IEventAggregator>();
                // A new wrapper is built on every read, so each notification yields new item
                // objects bound to the "MainRegion" region.
                return new TreeViewItemWrapper(_navigationManager.TopLevelElement, region, _navigationManager, eventAggregator).Children;
            }
        }

        public TreeViewItemViewModell SelectedItem
        {
            get { return _selectedItem; }
            set {
                _selectedItem = value; 
                // SelectedObject is derived from SelectedItem, so both notifications are needed for
                // bindings to refresh.
                RaisePropertyChanged("SelectedObject");
                RaisePropertyChanged("SelectedItem");
            }
        }
        public object SelectedObject
        {
            get
            {
                if (SelectedItem == null)
                    return null;
                // The model of the selected item, or null when nothing is selected.
                return SelectedItem.Model;
            }
        }
        #endregion
    }
}
