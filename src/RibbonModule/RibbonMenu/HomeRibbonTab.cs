/*
 * Builds the Home ribbon tab, exported for the ribbon root, and fills it with every imported group
 * whose parent name is RibbonHomeTab, in ascending Order.
 */
using CommonUIInterface.Ribbon;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;

namespace RibbonModule.RibbonMenu
{

    [RibbonExport(typeof(RibbonTab), "RibbonRoot", 0, Order = 10)]
    public class HomeRibbonTab : I18nRibbonTab
    {
        [ImportingConstructor()]
        public HomeRibbonTab([Import()] IEnumerable<Tuple<RibbonGroup, IRibbonParent>> groups) : base(RibbonModule.moduleKey, "lblHOME")
        {
            foreach (var t in from x in groups where x.Item2.ParentName == "RibbonHomeTab" orderby x.Item2.Order select x.Item1) { RibbonGroups.Add(t); }
        }

    }
}
