/*
 * Builds the Review ribbon group from every imported ribbon item whose parent name is
 * "ReviewRibbonGroup". Items are added in ascending Order, and items with equal Order keep their
 * import order.
 */
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using CommonUIInterface.Ribbon;

namespace DeviceFunctionsModule.Ribbons
{
    [RibbonExport(typeof(RibbonGroup), "RibbonHomeTab", 70)]
    public class ReviewRibbonGroup : I18nRibbonGroup
    {
        [ImportingConstructor]
        public ReviewRibbonGroup([ImportMany] IEnumerable<System.Tuple<RibbonItem, IRibbonParent>> items) : base("DeviceFunctionsModule", "lblReview")
        {
            foreach (RibbonItem item in items.Where(x => x.Item2.ParentName == "ReviewRibbonGroup").OrderBy(x => x.Item2.Order).Select(x => x.Item1))
            {
                RibbonItems.Add(item);
            }
        }
    }
}
