/*
 * Picks the data template for dialog content: StringDataTemplate when the item is a string inside
 * a FrameworkElement container, and OtherDataTemplate for everything else, including null items.
 */
using System.Windows;

namespace UIMessageModule
{
    public class MessageDialogTemplateSelector : System.Windows.Controls.DataTemplateSelector
    {
        public DataTemplate StringDataTemplate { get; set; }
        public DataTemplate OtherDataTemplate { get; set; }

        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            FrameworkElement element = container as FrameworkElement;

            if (element != null && item != null && item is string)
            {
                return StringDataTemplate;
            }

            return OtherDataTemplate;
        }
    }
}
