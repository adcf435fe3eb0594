/*
 * Builds the Organize ribbon group from every imported ribbon item whose parent name is
 * "OrganizeRibbonGroup". Items are added in ascending Order.
 */
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using CommonUIInterface.Ribbon;

namespace DeviceFunctionsModule.Ribbons
{
    [RibbonExport(typeof(RibbonGroup), "RibbonHomeTab", 60)]
    public class OrganizeRibbonGroup : I18nRibbonGroup
    {
        [ImportingConstructor]
        public OrganizeRibbonGroup([ImportMany] IEnumerable<System.Tuple<RibbonItem, IRibbonParent>> items) : base("DeviceFunctionsModule", "lblOrganize")
        {
           // OrderBy is a stable sort, so items with equal Order keep their import order.
           foreach (RibbonItem item in items.Where(x => x.Item2.ParentName == "OrganizeRibbonGroup").OrderBy(x => x.Item2.Order).Select(x => x.Item1))
            {
                RibbonItems.Add(item);
            }
        }
    }
}
