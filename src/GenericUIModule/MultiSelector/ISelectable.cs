namespace GenericUIModule.MultiSelector
{
    /// <summary>
    /// Interface for objects used in drag and drop multiselectib listbox
    /// </summary>
    public interface ISelectable : System.ComponentModel.INotifyPropertyChanged
    {
        /// <summary>
        /// Get or set whether this object is selected
        /// </summary>
        bool IsSelected { get; set; }

        /// <summary>
        /// Get the name that is displayed in th UI
        /// </summary>
        string DisplayName { get; }
    }
}
