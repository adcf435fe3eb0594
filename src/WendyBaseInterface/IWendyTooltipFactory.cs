/*
 * Builds a WPF tooltip element for a given Wendy device.
 */
using System.Windows;

namespace WendyBaseInterface {
   public interface IWendyTooltipFactory {
      FrameworkElement CreateTooltip(IWendyDevice device);
   }
}
