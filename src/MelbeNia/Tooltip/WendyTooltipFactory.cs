/*
 * Exported through MEF as IWendyTooltipFactory, each call returns a new ToolTipView with the given
 * device as DataContext.
 */
using System.ComponentModel.Composition;
using CommonDeviceInterfaces.Device;

using System.Windows;
using WendyBaseInterface;

namespace MelbeNia.Tooltip
{
    [Export(typeof(IWendyTooltipFactory))]
    public class WendyTooltipFactory : IWendyTooltipFactory
    {
        public FrameworkElement CreateTooltip(IWendyDevice device)
        {
            return new ToolTipView() { DataContext = device };
        }
    }
}
