/*
 * Opens the Expander it is attached to when FunctionEnabledParam is or becomes true, and never
 * collapses it. Before attachment the callback finds no associated object, so OnAttached covers a
 * value that was already true.
 */
using System.Windows;
using System.Windows.Controls;
using Microsoft.Xaml.Behaviors;

namespace DixonProfileModule.ProfileDixon
{
    public class DigitalOutputSubpartExpanderBehavior : Behavior<DependencyObject>
    {
        public static DependencyProperty FunctionEnabledProperty =
            DependencyProperty.Register("FunctionEnabledParam",
                                        typeof(bool),
                                        typeof(DigitalOutputSubpartExpanderBehavior),
                                        new PropertyMetadata(FunctionChangedCallBack));
        public bool FunctionEnabledParam
        {
            get { return (bool)GetValue(FunctionEnabledProperty); }
            set { SetValue(FunctionEnabledProperty, value); }
        }
        private static void FunctionChangedCallBack(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Only true opens the expander; false or null leaves it as it is.
            if (e.NewValue as bool? == true)
            {
                var expander = (d as DigitalOutputSubpartExpanderBehavior)?.AssociatedObject as Expander;
                if (expander != null)
                {
                    expander.IsExpanded = true;
                }
            }
        }

        protected override void OnAttached()
        {
            // Assumes the associated object is an Expander: the callback tolerates other types,
            // this line does not.
            if (FunctionEnabledParam)
            {
                (AssociatedObject as Expander).IsExpanded = true;
            }
        }
    }
}
