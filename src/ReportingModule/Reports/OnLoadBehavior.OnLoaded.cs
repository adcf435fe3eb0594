using System.Windows;

namespace ReportingModule.Reports
{
  public partial class OnLoadBehavior
  {
    /// <summary>
    /// Once the element has loaded, the module's strings read on attach become resources of the
    /// element, so that its texts are looked up there.
    /// </summary>
    void OnLoaded(object sender, RoutedEventArgs e)
    {
      if (resD != null && !AssociatedObject.Resources.MergedDictionaries.Contains(resD))
      {
        AssociatedObject.Resources.MergedDictionaries.Add(resD);
      }
    }
  }
}
