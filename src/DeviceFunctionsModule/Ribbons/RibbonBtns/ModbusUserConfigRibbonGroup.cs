/*
 * Collects the ribbon items whose parent entry is "ModbusFreeAssignableRibbonGroup", ordered by
 * that entry's Order. It then keeps the group's own visibility in step with its items.
 */
using CommonUIInterface.Ribbon;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows;

namespace DeviceFunctionsModule.Ribbons.RibbonBtns
{
    [RibbonExport(typeof(RibbonGroup), "EditorRibbonEditorTab", 85)]
    public class ModbusUserConfigRibbonGroup : I18nRibbonGroup
    {
        [ImportingConstructor]
        public ModbusUserConfigRibbonGroup([Import] IEnumerable<Tuple<RibbonItem, IRibbonParent>> items) : base("DeviceFunctionsModule", nameof(Views.Properties.Resources.lblModbusUserConfigGroup))
        {
            foreach (var ribbonItem in items.Where(x => x.Item2.ParentName == "ModbusFreeAssignableRibbonGroup")
                       .OrderBy(x => x.Item2.Order)
                       .Select(x => x.Item1))
            {
                this.RibbonItems.Add(ribbonItem);
                // The subscription lets the group react when any of its buttons hides or shows.
                ribbonItem.PropertyChanged += RibbonItem_PropertyChanged;
            }
        }

        private void RibbonItem_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "Visibility")
            {
                // Visible if at least one item is Visible. For example, with items Collapsed,
                // Hidden and Visible, the group is Visible; if all are Collapsed or Hidden, it is
                // Collapsed. Nothing is checked until an item raises a change.
                this.Visibility = RibbonItems.Any(x => x.Visibility == Visibility.Visible) ? Visibility.Visible : Visibility.Collapsed;
            }
        }
    }
}
