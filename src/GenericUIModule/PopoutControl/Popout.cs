/*
 * Content control that, once initialized, merges its own style dictionary into its resources and
 * takes its control template from the "popoutTemplate" key of that dictionary.
 */
namespace GenericUIModule.PopoutControl
{
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;

    public class Popout : ContentControl
    {
        protected override void OnInitialized(EventArgs e)
        {
            base.OnInitialized(e);
            this.Resources.MergedDictionaries.Add(new PopoutStyle());   // use our very own PopoutStyle.xaml
            this.Template = (this.Resources["popoutTemplate"] as ControlTemplate);   // apply the generic template
        }
    }
}
