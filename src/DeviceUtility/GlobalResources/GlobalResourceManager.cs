using System.ComponentModel.Composition;
using System.Windows;
using CommonUIInterface.GlobalResources;

namespace DeviceUtility.GlobalResources;

/// <summary>
/// Class GlobalResourceManager.
/// Implements the <see cref="IGlobalResourceManager" />
/// </summary>
/// <remarks>
/// Holds the shared brushes and icons; SetTheme gives an element shown outside the shell (a
/// message, a wizard) these resources.
/// </remarks>
/// <seealso cref="IGlobalResourceManager" />
[Export(typeof(IGlobalResourceManager))]
public class GlobalResourceManager : IGlobalResourceManager
{
    #region Private Fields
    private ResourceDictionary _globalResource;

    #endregion

    #region Implementation of IGlobalResourceManager

    /// <summary>
    /// Gets the shared global resources, created on first read.
    /// </summary>
    public ResourceDictionary GlobalResource => _globalResource ??= new GlobalResourceDictionary();

    /// <summary>
    /// Merges the global resources into the element's resources, once.
    /// </summary>
    public void SetTheme(DependencyObject dp)
    {
        if (dp is FrameworkElement element && !element.Resources.MergedDictionaries.Contains(GlobalResource))
        {
            element.Resources.MergedDictionaries.Add(GlobalResource);
        }
    }
    #endregion
}
