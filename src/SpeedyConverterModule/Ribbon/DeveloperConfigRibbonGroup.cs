/*
 * A ribbon group on the home tab that gathers the items registered under the parent name
 * RibbonDeveloperConfigGROUP, such as the default-config button, ordered by their Order value. It
 * starts collapsed and is shown or hidden only through DeveloperModeChangedEvent from the event
 * aggregator.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using CommonUIInterface.Ribbon;
using CommonServiceLocator;
using Prism.Events;
using CommonUIInterface.AppHandling;
using System.Windows;

namespace SpeedyConverterModule.Ribbon
{
    [RibbonExport(typeof(RibbonGroup), "RibbonHomeTab", 210)]
    public class DeveloperConfigRibbonGroup : I18nRibbonGroup
    {
        [ImportingConstructor]
        public DeveloperConfigRibbonGroup([Import] IEnumerable<Tuple<RibbonItem, IRibbonParent>> items)
            : base("SpeedyConverterModule", "lblConfiguration")
        {
            ServiceLocator.Current.GetInstance<IEventAggregator>().GetEvent<DeveloperModeChangedEvent>().Subscribe(OnDeveloperModeChanged);
            // Collapsed is the starting state; only an event reporting true makes the group
            // visible.
            Visibility = System.Windows.Visibility.Collapsed;

            // Items with other parent names are ignored, and items with equal Order keep their
            // import order because OrderBy is stable.
            foreach (var item in items.Where(x => x.Item2.ParentName == "RibbonDeveloperConfigGROUP").OrderBy(x => x.Item2.Order).Select(x => x.Item1))
            {
                RibbonItems.Add(item);
            }
        }
         

        private void OnDeveloperModeChanged(bool active)
        {
            Visibility = active ? Visibility.Visible : Visibility.Collapsed;
        }
    }
}
