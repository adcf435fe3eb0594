/*
 * WPF panel that hands its measure and arrange passes to an ILayoutManager, which it resolves from
 * the service locator when constructed. When none resolves, it uses the standard Panel behaviour.
 * Before each pass it copies its own LayoutParam onto the manager, so the manager's layout follows
 * the current value of this panel's LayoutParam. ColumnWeight is an integer per-element setting
 * that defaults to 1 and is marked as inheriting.
 */
using System.Windows;
using System.Windows.Controls;

namespace CommonUIInterface.CustomPanels
{
    /// <summary>
    /// Panel that delegates measuring and arranging to ILayoutManager
    /// </summary>
    public class CustomPanel : Panel
    {
        ILayoutManager iLayoutManager;

        public CustomPanel()
        {
            // Locator failures are swallowed, which leaves the manager null so the panel falls
            // back to base layout.
            try
            {
                iLayoutManager = CommonServiceLocator.ServiceLocator.Current.GetInstance<ILayoutManager>();
            }
            catch
            {
            }
        }
        protected override Size MeasureOverride(Size constraint)
        {
            if (iLayoutManager != null)
            {
                // The value is copied on every pass because the manager holds only one
                // LayoutParam, and this panel's value can change between passes.
                iLayoutManager.LayoutParam = LayoutParam;
                return iLayoutManager.MeasureOverride(constraint, InternalChildren);
            }

            return base.MeasureOverride(constraint);
        }

        protected override Size ArrangeOverride(Size arrangeBounds)
        {
            if (iLayoutManager != null)
            {
                // The value is pushed again before arranging for the same reason as in the measure
                // pass.
                iLayoutManager.LayoutParam = LayoutParam;
                return iLayoutManager.ArrangeOverride(arrangeBounds, InternalChildren);
            }

            return base.ArrangeOverride(arrangeBounds);
        }


        public object LayoutParam
        {
            get { return GetValue(LayoutParamProperty); }
            set { SetValue(LayoutParamProperty, value); }
        }

        // Using a DependencyProperty as the backing store for LayoutParam.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty LayoutParamProperty =
            DependencyProperty.Register("LayoutParam", typeof(object), typeof(CustomPanel), new PropertyMetadata(null));

        public static void SetColumnWeight(UIElement element, int value) => element.SetValue(ColumnWeightProperty, value);
        public static int GetColumnWeight(UIElement element) => (int)element.GetValue(ColumnWeightProperty);
        /// <summary>
        /// With Inherits set, a child element without its own value takes the nearest ancestor's
        /// ColumnWeight. For example, setting 3 on a container gives 3 to its descendants, and an
        /// element with no value anywhere above it reads 1.
        /// </summary>
        public static readonly DependencyProperty ColumnWeightProperty =
            DependencyProperty.Register("ColumnWeight", typeof(int), typeof(CustomPanel), new FrameworkPropertyMetadata(1, FrameworkPropertyMetadataOptions.Inherits));

    }
}
