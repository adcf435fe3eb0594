/*
 * Exposes a shared ResourceDictionary and applies a theme to a given DependencyObject.
 */
using System.Windows;


namespace CommonUIInterface.GlobalResources
{
    public interface IGlobalResourceManager
    {
        ResourceDictionary GlobalResource { get; }
        void SetTheme(DependencyObject dp);
    }
}
