/*
 * Sets up device navigation at application start. OnInitialized loads brushes from a global
 * resource dictionary and builds a root element over three device-list view models. It registers
 * handlers with the navigation manager for children, views, state icons and icon overlays, and
 * with the move/copy-to manager for children, display names and copy and move rules. It then shows
 * four views in named regions on the GUI thread and hooks focus changes, so each focus change
 * publishes the region that holds the focused element. ObservableUnion merges several sequences
 * into one collection and rebuilds it whenever a source that implements INotifyCollectionChanged
 * reports a change.
 */
using CommonDAVFramework.View;
using CommonDeviceInterface.Device;
using CommonDeviceInterfaces.Device;
using CommonProjectInterface.Project;
using CommonUIInterface.AppHandling;
using CommonUIInterface.GlobalResources;
using CommonUIInterface.Navigation;
using CommonUIInterface.UiTaskHandler;
using CommonUIInterfaces.I18n;
using CommonUIInterfaces.Regions;
using NavigationModule.AbstractDeviceList;
using NavigationModule.Library;
using NavigationModule.PhysicalDeviceList;
using NavigationModule.WorkspaceDeviceList;
using Prism.Ioc;
using Prism.Modularity;
using Prism.Regions;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows;
using System.Windows.Input;

namespace NavigationModule
{
    /// <summary>
    /// OnInitialized uses every imported field without a null check, so MEF composition must have
    /// filled them before the module is initialized.
    /// </summary>
    [Export(typeof(IModule))]
    [Export(typeof(NavigationModule))]
    public class NavigationModule : IModule
    {
        [Import]
        private IRegionManager _regionMgr = null;

        [Import]
        private INavigationManager _navigationMgr = null;

        [Import]
        private Ii18nManager _i18nManager=null;

        [Import]
        private Prism.Events.IEventAggregator _eventAggregator=null;

        [Import]
        private IProjectManager _projectManager = null;

        [Import]
        private IMoveCopyToManager _moveCopyToManager = null;

       

        public const String ModuleKey = "NavigationModule";
        private object empty = "";
        private BreadCrumbNavigationView _breadCrumbNavigationView = null;
        private HeadlineView _headlineView = null;

        private TreeView _treeView = null;

        private Root _root = null;

        private PhysikalDeviceListViewModel _physikalDevices = null;
        private WorkspaceDeviceListViewModel _workspaceDevices = null;
        private LibraryDeviceListViewModel _libraryDevices = null;

        private System.Windows.Media.Brush brush_physical = null;
        private System.Windows.Media.Brush brush_Workspace = null;
        private System.Windows.Media.Brush brush_library = null;

        private System.Windows.Media.Brush brush_ov_cfg_factory_default = null;
        private System.Windows.Media.Brush brush_ov_mask_cfg_factory_default = null;
        /// <summary>
        /// Each overlay pairs an icon brush with its mask brush. The handlers return one shared
        /// instance for every element in the matching config state.
        /// </summary>
        private Overlay overlay_cfg_factory_default = null;
        private System.Windows.Media.Brush brush_ov_cfg_not_in_sync = null;
        private System.Windows.Media.Brush brush_ov_mask_cfg_not_in_sync = null;
        private Overlay overlay_cfg_not_in_sync = null;
        private System.Windows.Media.Brush brush_ov_cfg_needs_maintenance = null;
        private System.Windows.Media.Brush brush_ov_mask_cfg_needs_maintenance = null;
        private Overlay overlay_cfg_needs_maintenance = null;

      
        /// <summary>
        /// Turns a State value into the state icon for devices and device lists.
        /// </summary>
        private LedColorConverter _ledCon = new LedColorConverter();

       

        private IRegion _navigationRegion = null;
        private IRegion _treeRegion = null;
        private IRegion _mainRegion = null;
        private IRegion _headlineRegion = null;

        /// <summary>
        /// Brushes are looked up by key and cast with "as". A missing key or a non-Brush value
        /// gives null, and that null flows unchanged into the icon handlers and overlays.
        /// </summary>
        GlobalResourceDictionary grd = new GlobalResourceDictionary();

        public void OnInitialized(IContainerProvider containerProvider)
        {
           
           

            brush_physical = grd["brush_physical"] as System.Windows.Media.Brush;
            brush_Workspace = grd["brush_Workspace"] as System.Windows.Media.Brush;
            brush_library = grd["brush_library"] as System.Windows.Media.Brush;

            brush_ov_cfg_factory_default = grd["brush_ov_cfg_factory_default"] as System.Windows.Media.Brush;
            brush_ov_mask_cfg_factory_default = grd["brush_ov_mask_cfg_factory_default"] as System.Windows.Media.Brush;
            overlay_cfg_factory_default = new Overlay() { Icon = brush_ov_cfg_factory_default, Mask = brush_ov_mask_cfg_factory_default };
            brush_ov_cfg_not_in_sync = grd["brush_ov_cfg_not_in_sync"] as System.Windows.Media.Brush;
            brush_ov_mask_cfg_not_in_sync = grd["brush_ov_mask_cfg_not_in_sync"] as System.Windows.Media.Brush;
            overlay_cfg_not_in_sync = new Overlay() { Icon = brush_ov_cfg_not_in_sync, Mask = brush_ov_mask_cfg_not_in_sync };
            brush_ov_cfg_needs_maintenance = grd["brush_ov_cfg_needs_maintenance"] as System.Windows.Media.Brush;
            brush_ov_mask_cfg_needs_maintenance = grd["brush_ov_mask_cfg_needs_maintenance"] as System.Windows.Media.Brush;
            overlay_cfg_needs_maintenance = new Overlay() { Icon = brush_ov_cfg_needs_maintenance, Mask = brush_ov_mask_cfg_needs_maintenance };

            // The event payload is ignored. Every developer-mode change forces a full garbage
            // collection.
            _eventAggregator.GetEvent<DeveloperModeChangedEvent>().Subscribe(x =>
            {

                System.GC.Collect();
            }
            ); ;

            _i18nManager.AddSharedDictionary(ModuleKey, "SharedDictionaries_Gobal");

            _root = new Root();

            _physikalDevices = new PhysikalDeviceListViewModel();

            _workspaceDevices = new WorkspaceDeviceListViewModel();
            _libraryDevices = new LibraryDeviceListViewModel();


            // A new list is built on each call, but it always holds the same three view model
            // instances, in the order physical, workspace, library.
            _navigationMgr.AddGetChildsHandle<IRoot>(x => new List<object>() { _physikalDevices, _workspaceDevices, _libraryDevices },10);



            // Device lists and rack devices both expose their children through Devices, so racks
            // can nest further devices below a list.
            _navigationMgr.AddGetChildsHandle<AbstractDeviceListViewModel>(x => x.Devices,0);
            _navigationMgr.AddGetChildsHandle<IRackDevice>(x => x.Devices, 0);

            _navigationMgr.AddGetViewHandle<AbstractDeviceListViewModel>(x => x.View);
            _navigationMgr.AddGetViewHandle<IRoot>(x => x.View);
            _navigationMgr.AddGetViewHandle<IDevice>(x => x.View);


            // State icons are registered only for devices and device lists. The root and the list
            // icons at the lines below get no state-icon handler here.
            _navigationMgr.AddGetStateIconHandle<IDevice>(x => _ledCon.Convert(x.State));
            _navigationMgr.AddGetStateIconHandle<AbstractDeviceListViewModel>(x => _ledCon.Convert(x.State));
            _navigationMgr.AddGetIconHandle<PhysikalDeviceListViewModel>(x => brush_physical);
            _navigationMgr.AddGetIconHandle<WorkspaceDeviceListViewModel>(x => brush_Workspace);
            _navigationMgr.AddGetIconHandle<LibraryDeviceListViewModel>(x => brush_library);

            // Example: a device whose ConfigState is not_in_sync gets overlay_cfg_not_in_sync. Any
            // state not listed returns null, which means no overlay.
            _navigationMgr.AddGetIconOverlayHandle<IDevice>(x =>
            {
                switch (x.ConfigState)
                {
                    case ConfigStateEnum.factory_default:
                        return overlay_cfg_factory_default;
                    case ConfigStateEnum.needs_maintenance:
                        return overlay_cfg_needs_maintenance;
                    case ConfigStateEnum.not_in_sync:
                        return overlay_cfg_not_in_sync;
                    default:
                        return null;
                }
            });

            // Repeats the device mapping for whole lists, so both switches must be changed
            // together to keep overlays consistent.
            _navigationMgr.AddGetIconOverlayHandle<AbstractDeviceListViewModel>(x =>
            {
                switch (x.ConfigState)
                {
                    case ConfigStateEnum.factory_default:
                        return overlay_cfg_factory_default;
                    case ConfigStateEnum.needs_maintenance:
                        return overlay_cfg_needs_maintenance;
                    case ConfigStateEnum.not_in_sync:
                        return overlay_cfg_not_in_sync;
                    default:
                        return null;
                }
            });


            _navigationMgr.TopLevelElement = _root;

            _treeView = new TreeView();           
            _headlineView = new HeadlineView();
            _breadCrumbNavigationView = new BreadCrumbNavigationView();

            // Indexing Regions by name expects the shell to have registered these four regions
            // before this module initializes.
            _mainRegion = _regionMgr.Regions["MainRegion"];

            _navigationRegion = _regionMgr.Regions["NaviBarRegion"];
            _treeRegion = _regionMgr.Regions["TreeRegion"];
            _headlineRegion = _regionMgr.Regions["HeadlineRegion"];

            // Runs synchronously on the GUI thread, so the views are in their regions before the
            // move/copy setup continues. The main region starts with the physical device list.
            UiTaskHandler.DoInGUISync(() =>
            {
                _headlineRegion.ShowView(_headlineView);
                _mainRegion.ShowView(_physikalDevices.View);
                _navigationRegion.ShowView(_breadCrumbNavigationView);
                _treeRegion.ShowView(_treeView);
            });


           _moveCopyToManager.TopLevelElement = _root;

            // The move/copy target tree offers only the workspace and library lists. The physical
            // list is never a target.
            _moveCopyToManager.AddGetChildsHandle<IRoot>(x => new List<object>() { _workspaceDevices, _libraryDevices }, 10);

            // If Headline1 is not a string, the cast yields a null display name.
            _moveCopyToManager.AddGetDisplayNameHandle<AbstractDeviceListViewModel>(x => x.Headline1 as string);

            _moveCopyToManager.AddGetChildsHandle<AbstractDeviceListViewModel>(x => x.Devices, 0);

            _moveCopyToManager.AddGetDisplayNameHandle<IDevice>(x => x.DisplayName);

            // Copying to any list is allowed for any non-null IDevice, virtual or not.
            _moveCopyToManager.AddCanCopyToHandle<AbstractDeviceListViewModel>((x,obj) => obj!=null && obj is IDevice);


            // Moving needs a device with a non-null Key whose IsVirtual is true. Example: a
            // physical device, with IsVirtual false, can be copied but not moved.
            _moveCopyToManager.AddCanMoveToHandle<AbstractDeviceListViewModel>((x, obj) => obj != null && obj is IDevice && ((IDevice)obj).Key != null && ((IDevice)obj).Key.IsVirtual);


            // A copy adds a virtual clone to the target list's model and leaves the source device
            // in place.
            _moveCopyToManager.AddCopyToHandle<AbstractDeviceListViewModel>((x,obj) =>
            {
                var key = obj as IDevice;
                if (key!=null)
                {
                    x.Model.AddDevice(key.CreateVirtualClone());
                }

            });
            _moveCopyToManager.AddMoveToHandle<AbstractDeviceListViewModel>((x, obj) =>
            {
                var key = obj as IDevice;
                if (key != null)
                {
                    
                    // Moving is delegated to the current project, so a project must be open when a
                    // move runs.
                    _projectManager.CurrentProject.MoveDevice(key, x.Model);
                }
            });



            // Called last, after the views are shown, so focus tracking starts once the regions
            // hold their content.
            InitFocus();


        }

        /// <summary>
        /// Walks up the logical Parent chain until an element carries an attached region name. It
        /// returns null when a parent is missing or is not a FrameworkElement. Example: a button
        /// inside the tree view resolves to the name on the region host above it.
        /// </summary>
        private string FindRegion(FrameworkElement ele)
        {
            if (ele==null)
            {
                return null;
            }
            var result = RegionManager.GetRegionName(ele);

            if (result!=null)
            {
                return result;
            }


            return FindRegion(ele.Parent as FrameworkElement);

        }

        private void InitFocus()
        {
            
            // GotFocus bubbles up to the main window, so e.Source is the element that received
            // focus. The main window must already exist when this runs.
            FocusManager.AddGotFocusHandler(Application.Current.MainWindow, new RoutedEventHandler(FocusChanged));
        }

        private void FocusChanged(object sender, RoutedEventArgs e)
        {
         

            // If the source is not a FrameworkElement, FindRegion returns null at once.
            var regionname = FindRegion(e.Source as FrameworkElement);
            
            var ev = _eventAggregator.GetEvent<FocusedRegionChangedEvent>();

            // A name that is found but not registered with the region manager is treated like no
            // region. Subscribers then receive null.
            if (regionname!=null && _regionMgr.Regions.ContainsRegionWithName(regionname))
            {
                ev.Publish(_regionMgr.Regions[regionname]);
            }
            else
            {
                ev.Publish(null);
            }
        }

        /// <summary>
        /// Registers nothing in the container. This module gets its dependencies only through the
        /// MEF imports above.
        /// </summary>
        public void RegisterTypes(IContainerRegistry containerRegistry)
        {
           
        }
    }

    /// <summary>
    /// Holds a flat copy of the items of all source sequences, in source order.
    /// </summary>
    public class ObservableUnion<T> : ObservableCollection<T>
    {
        private IEnumerable<T>[] collections;
        private readonly object mutex = new object();

        /// <summary>
        /// The sources are subscribed through the weak CollectionChangedEventManager before their
        /// items are copied. Because OnCollectionChanged is overridden empty, the initial Adds
        /// raise no collection-changed events.
        /// </summary>
        public ObservableUnion(params IEnumerable<T>[] collections)
        {
            this.collections = collections;

            foreach (var collection in collections)
            {
                if (collection is INotifyCollectionChanged)
                {
                    CollectionChangedEventManager.AddHandler((INotifyCollectionChanged)collection,ObservableUnion_CollectionChanged);
                }

                foreach (var item in collection)
                    Add(item);
            }
        }

        /// <summary>
        /// Unsubscribes from every observable source, and all exceptions are swallowed. The weak
        /// event manager does not keep the union alive, so the finalizer can still run while the
        /// sources live.
        /// </summary>
        ~ObservableUnion()
        {

            try
            {
                foreach (var collection in collections)
                {
                    if (collection is INotifyCollectionChanged)
                    {
                        try
                        {
                            CollectionChangedEventManager.RemoveHandler((INotifyCollectionChanged)collection, ObservableUnion_CollectionChanged);
                        }
                        catch
                        {

                        }

                    }
                   
                }
            }
            catch
            {

            }


        }



        /// <summary>
        /// Swallows every collection-changed notification raised by Add, Clear or Remove on this
        /// collection. Only ObservableUnion_CollectionChanged raises notifications, by calling the
        /// base method directly.
        /// </summary>
        protected override void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
        {
          

            
        }

        /// <summary>
        /// Any source change, whatever its action, triggers a full rebuild. Subscribers get one
        /// Remove carrying the old contents, then one Add carrying the new contents. Example: with
        /// sources [a,b] and [c], appending d to the second raises Remove [a,b,c] and then Add
        /// [a,b,c,d].
        /// </summary>
        private void ObservableUnion_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Serializes rebuilds when several sources raise changes concurrently.
            lock (mutex)
            {
                // The old contents are captured before Clear, because afterward the removed items
                // are gone.
                var originolResult = new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, this.ToList());
                this.Clear();
                base.OnCollectionChanged(originolResult);

                foreach (var collection in collections)
                {
                    foreach (var item in collection)
                        Add(item);
                }


                var replaceResult = new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, this.ToList());


                base.OnCollectionChanged(replaceResult);
            }

        }
    }
}
