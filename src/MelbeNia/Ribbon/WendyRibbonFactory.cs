/*
 * Builds ribbon items for a device from its status tree. It reads the child nodes under
 * GUI.EnhancedCardCommmands and turns each one into a button. A node with a SubCmds child becomes
 * a multi-button whose children are parsed recursively. Images missing from a multi-button are
 * filled in from its children.
 */
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using WendyBaseInterface;
using CommonUIInterface.Ribbon;
using GenericUIModule.ViewModels;
using CommonUIInterface.GlobalResources;
using System.Windows;

namespace MelbeNia.Ribbon
{
    [Export(typeof(IWendyRibbonFactory))]
    public class WendyRibbonFactory : IWendyRibbonFactory
    {
        private readonly GlobalResourceDictionary grd = new GlobalResourceDictionary();

        public IEnumerable<RibbonItem> CreateRibbonItems<T>(T DeviceContext) where T : IStatusRoot, ICommandable, CommonDeviceInterfaces.Device.IDevice
        {
            List<RibbonItem> list = new List<RibbonItem>();
            // A null context, a virtual key, a non-StatusNodeElement root or a missing command
            // node all yield an empty list, never null.
            if (DeviceContext != null && !DeviceContext.Key.IsVirtual)
            {
                StatusNodeElement statusRoot = DeviceContext.StatusRoot as StatusNodeElement;
                if (statusRoot != null)
                {
                    StatusNodeElement rootMenu = statusRoot["GUI.EnhancedCardCommmands"] as StatusNodeElement;
                    if (rootMenu != null)
                    {
                        // Only StatusNodeElement children are parsed, and nodes that
                        // ParseStatusNode rejects (null) are dropped.
                        foreach (RibbonItem item in rootMenu.Childern.OfType<StatusNodeElement>().Select(x => ParseStatusNode(x, DeviceContext)).Where(x => x != null))
                        {
                            list.Add(item);
                        }
                    }
                }
            }

            return list;
        }

        private RibbonItem ParseStatusNode<T>(StatusNodeElement cmdNode, T DeviceContext)
            where T : IStatusRoot, ICommandable, CommonDeviceInterfaces.Device.IDevice
        {
            // A node without a text Name entry is skipped by returning null, both at the top level
            // and inside SubCmds.
            if (!(cmdNode["Name"] is TextStatusValueElement)) return null;

            StatusNodeElement subCmdMenu = cmdNode["SubCmds"] as StatusNodeElement;

            if (subCmdMenu == null)
            {
                return new WendyDeviceActionRibbonButton<T>(DeviceContext, cmdNode);
            }
            else
            {
                WendyDeviceActionRibbonMultiButton item = new WendyDeviceActionRibbonMultiButton(cmdNode);
                {
                    TextStatusValueElement icon = cmdNode["Icon"] as TextStatusValueElement;

                    if (icon != null)
                    {
                        // A failed icon lookup throws nothing to the caller; LargeImage stays null
                        // and is filled from a child below.
                        try
                        {
                            item.LargeImage = grd[icon.Value] as System.Windows.Media.ImageSource;
                        }
                        catch
                        { }
                    }
                }
                foreach (StatusNodeElement current in
                        from x in subCmdMenu.Childern.OfType<StatusNodeElement>()
                        select x)
                {
                    RibbonItem ribbonItem = ParseStatusNode(current, DeviceContext);
                    if (ribbonItem != null)
                    {
                        // Each image is filled from the first child that has one, because later
                        // children only fill it while it is still null. The multi-button is still
                        // returned even if no child was accepted.
                        if (item.LargeImage == null)
                        {
                            item.LargeImage = ribbonItem.LargeImage;
                        }
                        if (item.SmallImage == null)
                        {
                            item.SmallImage = ribbonItem.SmallImage;
                        }

                        item.RibbonItems.Add(ribbonItem);
                    }
                }
                return item;
            }
        }
    }
}
