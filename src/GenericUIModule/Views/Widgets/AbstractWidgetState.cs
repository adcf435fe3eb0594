using Prism.Mvvm;

namespace GenericUIModule.Views.Widgets;

/// <summary>
/// State of one widget of the status tree, derived from the status elements it watches; created by
/// <see cref="IWidget.CreateWidgetState"/> and summed up by the UiStateAggregator.
/// </summary>
public abstract class AbstractWidgetState : BindableBase
{
    private CommonDeviceInterface.Device.StateEnum _state;

    public CommonDeviceInterface.Device.StateEnum State
    {
        get => _state;
        protected set => SetProperty(ref _state, value);
    }
}
