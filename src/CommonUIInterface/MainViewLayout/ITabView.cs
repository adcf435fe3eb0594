/*
 * Contract that exposes the TabViewModel holding a view's tabs.
 */
namespace CommonUIInterface.MainViewLayout
{
    public interface ITabView
    {
        TabViewModel Tabs { get; }
    }
}
