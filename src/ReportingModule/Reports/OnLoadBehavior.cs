/*
 * Attaches to a framework element, caches the module's localized resource dictionary and hooks the
 * element's Loaded event to OnLoaded.
 */
using System.ComponentModel.Composition.Hosting;
using System.Windows;
using Microsoft.Xaml.Behaviors;
using System.Xaml;
using CommonServiceLocator;
using CommonUIInterfaces.I18n;

namespace ReportingModule.Reports
{
  public partial class OnLoadBehavior : Behavior<System.Windows.FrameworkElement>
  {
    /// <summary>
    /// A bindable context handed to the behavior from XAML; it defaults to null.
    /// </summary>
    public static readonly DependencyProperty PreviewContextProperty =
        DependencyProperty.Register("PreviewContext", typeof(object), typeof(OnLoadBehavior), new PropertyMetadata(null));

    public object PreviewContext
    {
      get { return GetValue(PreviewContextProperty); }
      set { SetValue(PreviewContextProperty, value); }
    }

    ResourceDictionary resD = null;
    protected override void OnAttached()
    {
      Ii18nManager i18nManager = ServiceLocator.Current.GetInstance<Ii18nManager>();
      // Fetched once per attach, so the Loaded handler can use it without another locator lookup.
      resD = i18nManager.GetResourceDictionary("ReportingModule");
      AssociatedObject.Loaded += new System.Windows.RoutedEventHandler(this.OnLoaded);
    }
  }
}
