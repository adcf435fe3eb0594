/*
 * Keeps at most one ISecondMainView in the region provided by ISecondMainRegionWrapper and
 * switches the ribbon context to match it. ShowView closes any current view first, subscribes to
 * the new view's OnClosing and applies its RibbonContext, or "RibbonDefaultContext" when that is
 * null. CloseView, which also runs when the view raises OnClosing, unsubscribes, removes the view
 * and restores the default context.
 */
using CommonUIInterface.Regions;
using CommonUIInterface.Ribbon;
using CommonUIInterfaces.Regions;
using Prism.Regions;
using System.ComponentModel.Composition;

namespace UIMessageModule
{
    [Export(typeof(ISecondMainViewManager))]
    public class SecondMainViewManager : ISecondMainViewManager
        {
        private IRibbonManager _ribbonManager;
        private ISecondMainView _currentView;
        private readonly ISecondMainRegionWrapper _secondMainRegionWrapper;

        [ImportingConstructor]
        public SecondMainViewManager(ISecondMainRegionWrapper secondMainRegionWrapper, IRibbonManager ribbonManager)
        {
            _ribbonManager = ribbonManager;
            _secondMainRegionWrapper = secondMainRegionWrapper;
        }

        public ISecondMainView CurrentView => _currentView;

        public void ShowView(ISecondMainView view)
        {
            if(_currentView != null)
            {
                CloseView();
            }
            _currentView = view;
            if (_currentView != null)
            {
                _currentView.OnClosing += _currentView_OnClosing;
                _ribbonManager.CurrentRibbonContext = _currentView.RibbonContext ?? "RibbonDefaultContext";
            }
            // Passing null still clears the current view, resets the ribbon context and hands null
            // to the region's ShowView.
            _secondMainRegionWrapper.Region.ShowView(view);
        }

        private void _currentView_OnClosing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            CloseView();
        }

        public void CloseView()
        {
            if (_currentView != null)
            {
                _currentView.OnClosing -= _currentView_OnClosing;
                _secondMainRegionWrapper.Region.Remove(_currentView);
            }
            _currentView = null;
            _ribbonManager.CurrentRibbonContext = "RibbonDefaultContext";
        }
    }
}
