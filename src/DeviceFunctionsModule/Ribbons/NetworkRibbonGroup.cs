/*
 * A home-tab ribbon group that collects every exported ribbon item whose parent name is
 * RibbonNetworkGroup and adds them in ascending Order.
 */
namespace DeviceFunctionsModule.Ribbons
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel.Composition;
    using System.Linq;

    using CommonUIInterface.Ribbon;

    [RibbonExport(typeof(RibbonGroup), "RibbonHomeTab", 10)]
    public class NetworkRibbonGroup : I18nRibbonGroup
    {


        [ImportingConstructorAttribute]
        public NetworkRibbonGroup([Import]IEnumerable<Tuple<RibbonItem, IRibbonParent>> items)
            : base("DeviceFunctionsModule", "lblNetworkRibbon")
        {
            // For example, items with orders 30, 10 and 20 are added as 10, 20, 30; items meant
            // for other groups are ignored.
            var networkButtons =
                items
                    .Where(x => x.Item2.ParentName == "RibbonNetworkGroup")
                    .OrderBy(x => x.Item2.Order)
                    .Select(x => x.Item1);
            foreach (var button in networkButtons)
            {
                this.RibbonItems.Add(button);
            }
        }
    }
}
