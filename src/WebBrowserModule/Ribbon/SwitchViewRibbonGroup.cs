using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.ComponentModel.Composition;
using CommonUIInterface.Ribbon;

namespace WebBrowserModule.Ribbon
{
    [RibbonExport(typeof(RibbonGroup), "EditorRibbonEditorTab", 80)]
    public class SwitchViewRibbonGroup : I18nRibbonGroup
    {
        [ImportingConstructor]
        public SwitchViewRibbonGroup( 
			[Import]IEnumerable<Tuple<RibbonItem, IRibbonParent>> items)
			
            : base("WendyProfileModule", "lblView")
        {
            // Only items exported to RibbonRelayViewGroup are collected, in ascending export
            // order.
            foreach (var x in items.Where(x => x.Item2.ParentName == "RibbonRelayViewGroup").OrderBy(x => x.Item2.Order).Select(x => x.Item1))
            {
                RibbonItems.Add(x);
                x.PropertyChanged += RibbonItem_PropertyChanged;
            }
        }

        private void RibbonItem_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // The group stays visible while at least one item is visible and collapses when every
            // item is hidden, e.g. both view buttons hidden.
            if (e.PropertyName == "Visibility")
            {
                Visibility = RibbonItems.Any(x => x.Visibility == Visibility.Visible) ? Visibility.Visible : Visibility.Collapsed;
            }
        }
    }
}
