namespace GenericUIModule.PopoutControl
{
    using System.Windows;

    /// <summary>
    /// The template ("popoutTemplate") that every Popout merges into its resources.
    /// </summary>
    public partial class PopoutStyle : ResourceDictionary
    {
        public PopoutStyle()
        {
            InitializeComponent();
        }
    }
}
