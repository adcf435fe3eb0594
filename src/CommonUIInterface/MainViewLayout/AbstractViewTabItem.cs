using System.Windows;

namespace CommonUIInterface.MainViewLayout
{
    /// <summary>
    /// Wie <see cref="AbstractTabItem"/>, kapselt aber zusätzlich noch die referenz auf eine View
    /// Die Klasse kann mittels Parameter-Injection auch als Dictionary auf dem ResourceDictionary in der App.xaml eingetragen werden
    /// <code>
    /// <MainViewLayout:OrderViewTabItem x:Key="OrderView" />
    /// </code>
    /// Zuletzt eine Crossbindung um die <see cref="AbstractTabItem"/> mit deren View zu verknüpfen
    /// <code>
    /// Content="{Binding Content, 'OrderView'}"</code>
    /// </summary>
    public abstract class AbstractViewTabItem : AbstractTabItem
    {
        /// <summary>
        /// Subclasses decide how and when View is built; LazyTabItem builds it on first read.
        /// </summary>
        protected AbstractViewTabItem(string headerKey) : base(headerKey)
        {
        }

        public abstract FrameworkElement View { get; }
    }
}
