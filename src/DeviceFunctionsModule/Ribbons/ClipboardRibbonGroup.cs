using CommonUIInterface.Ribbon;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;

namespace DeviceFunctionsModule.Ribbons
{
    /// <summary>
    /// Home tab group that collects the items exported with parent "RibbonClipboardGroup" (copy,
    /// paste), sorted by Order.
    /// </summary>
    [RibbonExport(typeof(RibbonGroup), "RibbonHomeTab", 20)]
    public class ClipboardRibbonGroup : I18nRibbonGroup
    {
        [ImportingConstructor]
        public ClipboardRibbonGroup([Import] IEnumerable<Tuple<RibbonItem, IRibbonParent>> items) : base("DeviceFunctionsModule", "lblClipboard")
        {
            foreach (var item in items.Where(x => x.Item2.ParentName == "RibbonClipboardGroup")
                       .OrderBy(x => x.Item2.Order)
                       .Select(x => x.Item1))
            {
                RibbonItems.Add(item);
            }
        }
    }
}
