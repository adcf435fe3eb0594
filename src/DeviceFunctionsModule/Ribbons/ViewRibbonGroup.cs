/*
 * Builds a localized ribbon group from the imported ribbon items, taking those whose parent entry
 * is "RibbonViewGroup".
 */
using CommonServiceLocator;
using CommonUIInterface.Ribbon;
using System;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows;

namespace DeviceFunctionsModule.Ribbons
{
    [RibbonExport(typeof(RibbonGroup), "RibbonHomeTab", 90)]
    public class ViewRibbonGroup : I18nRibbonGroup
    {
        [ImportingConstructor]
        public ViewRibbonGroup([Import] System.Collections.Generic.IEnumerable<Tuple<RibbonItem, IRibbonParent>> items) : base("DeviceFunctionsModule", nameof(Views.Properties.Resources.lblView))
        {
            // Filters on the parent name "RibbonViewGroup" and sorts ascending by the parent
            // entry's Order, so lower Order values come first.
            foreach (var tuple in items.Where(x => x.Item2.ParentName == "RibbonViewGroup")
                       .OrderBy(x => x.Item2.Order)
                       .Select(x => x.Item1))
            {
                RibbonItems.Add(tuple);
            }
        }
    }
}
