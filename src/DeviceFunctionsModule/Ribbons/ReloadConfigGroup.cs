/*
 * A home-tab ribbon group holding the items whose parent name is RibbonRealoadGroup, in ascending
 * Order. It starts collapsed and is shown only while the focused object is a WendySystemDevice.
 * That tracking is set up only when the SendAllConfigs flag is enabled; without the flag the group
 * stays collapsed.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows;
using CommonDeviceInterface.Device;
using CommonServiceLocator;
using CommonUIInterface.GlobalResources;
using CommonUIInterface.Parameter;
using CommonUIInterface.Ribbon;
using SeldaRen;

namespace DeviceFunctionsModule.Ribbons
{
    [RibbonExport(typeof(RibbonGroup), "RibbonHomeTab", 2000)]
    public class ReloadConfigGroup : I18nRibbonGroup
    {
        private IObjectFocusManager _objectFocusManager;

        [ImportingConstructorAttribute]
        public ReloadConfigGroup([Import]IEnumerable<Tuple<RibbonItem, IRibbonParent>> items)
            : base("DeviceFunctionsModule", "lblReload")
        {
            Visibility = Visibility.Collapsed;
            var reloadItems =
                items
                    .Where(x => x.Item2.ParentName == "RibbonRealoadGroup")
                    .OrderBy(x => x.Item2.Order)
                    .Select(x => x.Item1);
            foreach (var button in reloadItems)
            {
                this.RibbonItems.Add(button);
            }
            if (ParameterParser.FlagEnabled("SendAllConfigs"))
            {
                _objectFocusManager = ServiceLocator.Current.GetInstance<IObjectFocusManager>();
                PropertyChangedEventManager.AddHandler((INotifyPropertyChanged)_objectFocusManager, OnFocusDeviceChanged, "FocusedObject");
                // The initial call shows the group at once if a system device already has focus.
                OnFocusDeviceChanged(null, null);
            }
        }

        void OnFocusDeviceChanged(object sender, PropertyChangedEventArgs e)
        {
            // Any other focused object, including null, collapses the group again.
            if (_objectFocusManager.FocusedObject is WendySystemDevice)
            {
                Visibility = Visibility.Visible;
                return;
            }
            Visibility = Visibility.Collapsed;
        }
    }
}
