/*
 * Builds a localized ribbon group from the imported ribbon items, keeping those whose parent entry
 * is named "RibbonNewGroup".
 */
using CommonUIInterface.Ribbon;
using System;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows;

namespace DeviceFunctionsModule.Ribbons
{
    [RibbonExport(typeof(RibbonGroup), "RibbonHomeTab", 15)]
    public class NewRibbonGroup : I18nRibbonGroup
    {
        [ImportingConstructor]
        public NewRibbonGroup([Import] System.Collections.Generic.IEnumerable<Tuple<RibbonItem, IRibbonParent>> items) : base("DeviceFunctionsModule", nameof(Views.Properties.Resources.lblNew))
        {
            // Keeps only tuples for "RibbonNewGroup" and sorts them by the parent entry's Order,
            // ascending.
            foreach (var tuple in items.Where(x => x.Item2.ParentName == "RibbonNewGroup")
                       .OrderBy(x => x.Item2.Order)
                       .Select(x => x.Item1))
            {
                RibbonItems.Add(tuple);
            }
        }
    }
}
