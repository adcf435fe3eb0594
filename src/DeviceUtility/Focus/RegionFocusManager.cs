/*
 * Tracks which Prism region holds keyboard focus in the main window. A focus handler, registered
 * on the main window in the constructor, walks up from each newly focused element to the first
 * element with a region name. It publishes that region through FocusedRegion, which raises
 * PropertyChanged only when the region actually differs.
 */
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using CommonUIInterface.Regions;
using Prism.Mvvm;
using Prism.Regions;

namespace DeviceUtility.Focus;

/// <summary>
/// Class RegionFocusManager.
/// Implements the <see cref="BindableBase" />
/// Implements the <see cref="CommonUIInterface.Regions.IRegionFocusManager" />
/// </summary>
/// <seealso cref="BindableBase" />
/// <seealso cref="CommonUIInterface.Regions.IRegionFocusManager" />
[Export(typeof(IRegionFocusManager))]
public class RegionFocusManager : BindableBase, IRegionFocusManager
{
    #region Private Fields
    private readonly IRegionManager _regionMgr;
    private IRegion? _focusedRegion;

    #endregion

    #region CTor
    [ImportingConstructor]
    public RegionFocusManager(IRegionManager regionMgr)
    {
        _regionMgr = regionMgr;
        // The handler is attached to Application.Current.MainWindow, so that window must exist at
        // construction; focus changes in other windows are not seen.
        Keyboard.AddGotKeyboardFocusHandler(Application.Current.MainWindow, OnGotKeyboardFocus);
    }
    #endregion

    #region Private Methods

    private void OnGotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs evt)
    {
        var newFocus = evt.NewFocus;

        FindFocusRegion(newFocus);
    }

    private void FindFocusRegion(IInputElement focusedElement)
    {
        // The walk stops at the first ancestor with a region name, so the innermost region wins
        // when regions are nested.
        for (DependencyObject d = focusedElement as DependencyObject; d != null; d = GetParentItem(d))
        {
            string regionName = RegionManager.GetRegionName(d);

            if (regionName != null)
            {
                FocusedRegion = _regionMgr.Regions[regionName];
                return;
            }
        }

        // The root was reached without finding a region name, so focus is outside every region and
        // the region is cleared.
        FocusedRegion = null;
    }
    private static DependencyObject GetParentItem(DependencyObject d)
    {
        // FrameworkContentElements are not visuals, so VisualTreeHelper cannot walk them; their
        // logical Parent is followed instead.
        if (d is FrameworkContentElement fce)
        {
            return fce.Parent;
        }

        return VisualTreeHelper.GetParent(d);
    }

    #endregion

    #region Implementation of IRegionFocusManager

    /// <summary>
    /// Gets or sets the focused region.
    /// </summary>
    public IRegion? FocusedRegion
    {
        get => _focusedRegion;

        set
        {
            // This is a reference comparison, so moving focus within the same region raises no
            // notification.
            if (_focusedRegion != value)
            {
                _focusedRegion = value;

                RaisePropertyChanged();
            }
        }
    }
    #endregion
}
