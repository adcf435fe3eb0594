// Stand-in for DevExpress.Mvvm.UI (DevExpress MVVM UI helpers, not served here): LayoutTreeHelper walks
// an element's visual tree.
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;

namespace DevExpress.Mvvm.UI
{
    public static class LayoutTreeHelper
    {
        /// <summary>Every element below the given one in the visual tree, depth first.</summary>
        public static IEnumerable<DependencyObject> GetVisualChildren(DependencyObject parent)
        {
            if (parent == null)
            {
                yield break;
            }

            int count = VisualTreeHelper.GetChildrenCount(parent);
            for (int i = 0; i < count; i++)
            {
                var child = VisualTreeHelper.GetChild(parent, i);
                yield return child;
                foreach (var descendant in GetVisualChildren(child))
                {
                    yield return descendant;
                }
            }
        }
    }
}
