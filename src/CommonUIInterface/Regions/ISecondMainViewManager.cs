using System.Windows;

namespace CommonUIInterface.Regions
{
    /// <summary>
    /// Manages the second main view.
    /// </summary>
    /// <remarks>
    /// With the second view the user can uses specielle features like debugging in developermode.
    /// </remarks>
    /// <seealso cref="ISecondMainView"/>
    public interface ISecondMainViewManager
    {
        /// <summary>
        /// Shows the second main view.
        /// </summary>
        /// <param name="view"></param>
        void ShowView(ISecondMainView view);

        /// <summary>
        /// Closes the second main view
        /// </summary>
        void CloseView();

        /// <summary>
        /// Gets the current view.
        /// </summary>
        ISecondMainView CurrentView { get; }
    }
}
