using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows;
using CommonDeviceInterface.Device;
using CommonUIInterface.AppHandling;
using Prism.Events;
using Prism.Mvvm;
using Prism.Regions;

namespace DeviceUtility.Focus;

/// <summary>
/// Class ObjectFocusManager.
/// Follows the focused region: the object selected in its active view (a view or view model that
/// implements <see cref="ISelectedDevice" />) is the focused object.
/// </summary>
/// <seealso cref="BindableBase" />
/// <seealso cref="IObjectFocusManager" />
[Export(typeof(IObjectFocusManager))]
public class ObjectFocusManager : BindableBase, IObjectFocusManager
{
    #region Private Fields
    private ISelectedDevice? _selection;
    private object? _focusedObject;

    #endregion

    #region CTor
    [ImportingConstructor]
    public ObjectFocusManager(IEventAggregator eventAggregator)
    {
        eventAggregator.GetEvent<FocusedRegionChangedEvent>().Subscribe(OnFocusedRegionChanged, ThreadOption.PublisherThread, true);
    }
    #endregion

    #region Private Methods

    /// <summary>
    /// A region without a selection (or no region at all) keeps the last focused object, so that
    /// commands outside the regions still act on it.
    /// </summary>
    private void OnFocusedRegionChanged(IRegion? region)
    {
        var view = region?.ActiveViews.FirstOrDefault();
        if (view == null)
        {
            return;
        }

        var selection = view as ISelectedDevice ?? SelectionOfView(view);
        if (selection == null || selection == _selection)
        {
            return;
        }

        if (_selection != null)
        {
            _selection.PropertyChanged -= OnSelectionChanged;
        }

        _selection = selection;
        _selection.PropertyChanged += OnSelectionChanged;
        FocusedObject = _selection.SelectedObject;
    }

    private static ISelectedDevice? SelectionOfView(object view)
    {
        return (view as FrameworkElement)?.DataContext as ISelectedDevice;
    }

    private void OnSelectionChanged(object? sender, PropertyChangedEventArgs e)
    {
        if (e.PropertyName == nameof(ISelectedDevice.SelectedObject) || string.IsNullOrEmpty(e.PropertyName))
        {
            FocusedObject = _selection?.SelectedObject;
        }
    }

    #endregion

    #region Implementation of IObjectFocusManager

    /// <summary>
    /// Gets the focused object.
    /// </summary>
    public object? FocusedObject
    {
        get => _focusedObject;
        private set => SetProperty(ref _focusedObject, value);
    }
    #endregion
}
