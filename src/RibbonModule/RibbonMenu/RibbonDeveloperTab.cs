/*
 * Defines the Advanced ribbon tab and a maintenance group exported for it. Each one collects its
 * imported children by parent name, sorted by Order. The tab starts collapsed and is shown or
 * hidden as service-mode events report true or false.
 */
namespace RibbonModule.RibbonMenu {

    using CommonServiceLocator;
    using CommonUIInterface.AppHandling;
    using CommonUIInterface.Ribbon;
    using Prism.Events;
    using Prism.Ioc;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel.Composition;
    using System.Linq;
    using System.Windows;

    [RibbonExport(typeof(RibbonGroup), "RibbonAdvancedTab", 1000)]
    public class DeveloperRibbonGroup : I18nRibbonGroup {
        [ImportingConstructor()]
        public DeveloperRibbonGroup([Import()] IEnumerable<Tuple<RibbonItem, IRibbonParent>> items) : base(RibbonModule.moduleKey, "lblMaintenance") {
            foreach (var t in from x in items where x.Item2.ParentName == "RibbonDeveloperGROUP" orderby x.Item2.Order select x.Item1) { RibbonItems.Add(t); }
        }
    }

    [RibbonExport(typeof(RibbonTab), "RibbonRoot", 0, Order = 20)]
    public class AdvancedRibbonTab : I18nRibbonTab {
        [ImportingConstructor()]
        public AdvancedRibbonTab([Import()] IEnumerable<Tuple<RibbonGroup, IRibbonParent>> groups) : base(RibbonModule.moduleKey, "lblADVANCED") {
            // The global service locator must already be configured when MEF constructs this tab,
            // because the event aggregator is resolved here.
            ServiceLocator.Current.GetInstance<IEventAggregator>().GetEvent<ServiceModeChangedEvent>().Subscribe(OnServiceModeChanged);
            Visibility = System.Windows.Visibility.Collapsed;

            foreach (var t in from x in groups where x.Item2.ParentName == "RibbonAdvancedTab" orderby x.Item2.Order select x.Item1) { RibbonGroups.Add(t); }
        }

        private void OnServiceModeChanged(bool active) {
            // Only the tab's visibility changes; its groups stay attached.
            Visibility = active ? Visibility.Visible : Visibility.Collapsed;
        }
    }

}
