/*
 * A ribbon group on the home tab that collects the items registered under RibbonPatchConfigGroup,
 * ordered by Order, and derives its own visibility from theirs: it is visible while at least one
 * item is visible. It starts collapsed and recomputes only when an item raises a Visibility
 * change, so items that are visible from the start leave the group hidden until one of them
 * changes.
 */
using CommonUIInterface.Collection;
using CommonUIInterface.Ribbon;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows;

namespace SpeedyConverterModule.Ribbon
{
    [RibbonExport(typeof(RibbonGroup), "RibbonHomeTab", 71)]
    public class PatchConfigRibbonGroup : I18nRibbonGroup
    {
        private readonly ObservableRangeCollection<RibbonItem> buttons;

        [ImportingConstructor]
        public PatchConfigRibbonGroup([Import] IEnumerable<Tuple<RibbonItem, IRibbonParent>> items)
            : base("SpeedyConverterModule", "lblPatch")
        {
            Visibility = Visibility.Collapsed;

            foreach (var item in items.Where(x => x.Item2.ParentName == "RibbonPatchConfigGroup").OrderBy(x => x.Item2.Order).Select(x => x.Item1))
            {
                RibbonItems.Add(item);
                // The weak handler listens only to Visibility, so showing or hiding any one item
                // re-evaluates the whole group.
                PropertyChangedEventManager.AddHandler(item, RibbonButton_VisibilityChanged, nameof(item.Visibility));
            }
            buttons = RibbonItems;
        }

        private void RibbonButton_VisibilityChanged(object sender, PropertyChangedEventArgs evt)
        {
            // Checks every item, not just the sender: one visible item is enough to show the
            // group, while no items or all hidden collapses it.
            Visibility = buttons.Any(x => x.Visibility == Visibility.Visible) ? Visibility.Visible : Visibility.Collapsed;
        }
    }
}
