/*
 * Builds this ribbon group from every imported item whose parent name equals this class's name,
 * adding them in ascending Order; OrderBy is stable, so items with equal Order keep their import
 * order.
 */
using CommonUIInterface.Ribbon;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows;

namespace DeviceFunctionsModule.Ribbons
{
    [RibbonExport(typeof(RibbonGroup), "RibbonHomeTab", 50)]
    public class ActionRibbonGroup : I18nRibbonGroup
    {
        [ImportingConstructor]
        public ActionRibbonGroup([Import] IEnumerable<Tuple<RibbonItem, IRibbonParent>> items)
            : base("DeviceFunctionsModule", "lblAction")
        {
            foreach (RibbonItem i in items
                .Where(x => x.Item2.ParentName == nameof(ActionRibbonGroup))
                .OrderBy(x => x.Item2.Order)
                .Select(x => x.Item1))
            {
                RibbonItems.Add(i);
            }
        }
    }
}
