using GenericUIModule.ViewModels;

namespace GenericUIModule.Views.Widgets;

/// <summary>
/// Interface implemented by all widgets in order to be supported by the generic UI.
/// </summary>
public interface IWidget
{
    /// <summary>
    /// Test whether this widget is compatible with the current GUI settings, i.e. it can show the available information.
    /// Compatibility means that all requried data sources are available, and mandatory settings are found.
    /// The GenericUI shall call the this method for all configured widgets before invoking <see cref="CreateWidgetState"/>.
    /// </summary>
    /// <param name="widgetRoot">The root node of the widgets XML definition</param>
    /// <returns>true iff all conditions of a widget are met</returns>
    bool Compatible(StatusNodeElement widgetRoot);

    /// <summary>
    /// This is the more detailed and longer initialization launched by IWidgetPool
    /// just before the widgetviewmodel is instanciated. It is done async from the engine construction.
    /// </summary>
    /// <param name="widgetRoot"></param>
    /// <returns><see cref="AbstractWidgetState"/> object populated with all detailed definition data.</returns>
    AbstractWidgetState CreateWidgetState(StatusNodeElement widgetRoot);
}
