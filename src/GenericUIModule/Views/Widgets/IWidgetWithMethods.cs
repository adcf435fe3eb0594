using System.Windows;
using GenericUIModule.ViewModels;

namespace GenericUIModule.Views.Widgets;

/// <summary>
/// This interface query the widget for it's supported uiKeyTypes.
/// It ask for the DataTemplate for the presentation in horizontal and vertical direction.
/// The widget has to offer a XmlTemplateNode derived from IUIKeyType that derived from common class GenericUiNumericTypeElement.
/// </summary>
public interface IWidgetWithHorizontalDataTemplate : IWidget
{
    /// <summary>
    /// Template used when the widget is laid out horizontally.
    /// </summary>
    DataTemplate HorizontalDataTemplate { get; }
}

/// <summary>
/// This interface query the widget for it's supported uiKeyTypes.
/// It ask for the DataTemplate for the presentation in horizontal and vertical direction.
/// The widget has to offer a XmlTemplateNode derived from IUIKeyType that derived from common class GenericUiNumericTypeElement.
/// </summary>
public interface IWidgetWithVerticalDataTemplate : IWidget
{
    /// <summary>
    /// Template used when the widget is laid out vertically.
    /// </summary>
    DataTemplate VerticalDataTemplate { get; }
}

/// <summary>
/// A widget that offers a DataTemplate for both the horizontal and the vertical presentation.
/// </summary>
public interface IWidgetWithHorizontalAndVerticalDataTemplate : IWidgetWithHorizontalDataTemplate, IWidgetWithVerticalDataTemplate
{
}
