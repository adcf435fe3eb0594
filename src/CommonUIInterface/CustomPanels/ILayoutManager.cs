using System.Windows;
using System.Windows.Controls;

namespace CommonUIInterface.CustomPanels
{
    public interface ILayoutManager
    {
        /// <summary>
        /// Takes a panel's internal children, so a panel can swap its measure and arrange logic per
        /// manager.
        /// </summary>
        Size MeasureOverride(Size constraint, UIElementCollection internalChildren);
        Size ArrangeOverride(Size arrangeBounds, UIElementCollection internalChildren);

        /// <summary>
        /// layout specific parameter
        /// is used by layoutmanager
        /// it'll depend on the layout manager which parameter it wants to receive
        /// </summary>
        object LayoutParam { get; set; }
    }
}
