/*
 * Home-tab ribbon group that shows the extra ribbon items offered by the focused object. When the
 * focused object changes to a non-null value, it becomes DeviceContext. Its AdditionalRibbonItems
 * are then listened to, and every change rebuilds the group on the GUI thread. The group is
 * visible only while at least one of its items is visible, and each item's Visibility is watched
 * to keep that true.
 */
using CommonDeviceInterface.Device;
using CommonDeviceInterface.DeviceFunctions;
using CommonDeviceInterfaces.Device;
using CommonUIInterface.GlobalResources;
using CommonUIInterface.Ribbon;
using CommonUIInterface.UiTaskHandler;
using CommonUIInterfaces.I18n;
using Prism.Commands;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows;

namespace DeviceFunctionsModule.ServiceRibbonGroup
{
    [RibbonExport(typeof(RibbonGroup), "RibbonHomeTab", 80)]
    public class ServiceActionsRibbonGroup : I18nRibbonGroup
    {
        private readonly IObjectFocusManager _deviceFocusManager;
        private IAdditionalRibbonItems _deviceContext;
        
        [ImportingConstructor]
        public ServiceActionsRibbonGroup(IObjectFocusManager deviceFocusManager)
            : base("DeviceFunctionsModule","lblCommands")
        {
            Visibility = Visibility.Collapsed;
            _deviceFocusManager = deviceFocusManager;
            PropertyChangedEventManager.AddHandler(_deviceFocusManager, OnFocusDeviceChanged, "FocusedObject");
            
            // Picks up an object that was already focused before construction.
            OnFocusDeviceChanged(null, null);   
        }

        private void OnFocusDeviceChanged(object sender, PropertyChangedEventArgs evt)
        {
            // A null focus leaves the previous context and its items in place; a focused object
            // that is not IAdditionalRibbonItems gives null and empties the group.
            if (_deviceFocusManager.FocusedObject != null)
            {
                    DeviceContext = _deviceFocusManager.FocusedObject as IAdditionalRibbonItems;
            }
        }


        public  IAdditionalRibbonItems DeviceContext
        {
            get { return _deviceContext; }
            set
            {
                if (_deviceContext != null)
                {
                    // The getter still returns the old context here, so its handler is the one
                    // removed.
                    PropertyChangedEventManager.RemoveHandler(DeviceContext, DeviceContext_PropertyChanged, "AdditionalRibbonItems");
                }
                _deviceContext = value;
                if (_deviceContext != null)
                {
                    PropertyChangedEventManager.AddHandler(DeviceContext, DeviceContext_PropertyChanged, "AdditionalRibbonItems");
                }
                
                UiTaskHandler.DoInGUISync(UpdateItems, false);
            }
        }

        private void DeviceContext_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            UiTaskHandler.DoInGUISync(UpdateItems, false);
        }



        private void UpdateItems()
        {
            // 1. Remove Events
            foreach (RibbonItem cmd in RibbonItems)
            {
                PropertyChangedEventManager.RemoveHandler(cmd, Cmd_VisibilityPropertyChanged,"Visibility");
            }
            // 2. Clear
            RibbonItems.Clear();

            List<RibbonItem> commands = new List<RibbonItem>();

            // 3. Add Events
            if (DeviceContext != null && DeviceContext.AdditionalRibbonItems != null)
            {
                foreach (RibbonItem item in DeviceContext.AdditionalRibbonItems)
                {
                    commands.Add(item);
                    PropertyChangedEventManager.AddHandler(item, Cmd_VisibilityPropertyChanged, "Visibility");
                }
            }

            // 4. Sort
            IOrderedEnumerable<RibbonItem> ordered = commands.OrderBy(ri => ri.Order);

            // 5. Add to collection
            RibbonItems.AddRange(ordered);
            
            // 6. make visible 
            Visibility = RibbonItems.Any(x => x.Visibility == Visibility.Visible) ? Visibility.Visible : Visibility.Collapsed;
            RaisePropertyChanged("SmallImage");
        }

        private void Cmd_VisibilityPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Any visible item keeps the group visible: items that are Collapsed, Visible and
            // Collapsed give Visible, while all Collapsed gives Collapsed.
            Visibility = RibbonItems.Any(x => x.Visibility == Visibility.Visible) ? Visibility.Visible : Visibility.Collapsed;
        }
    }
}
