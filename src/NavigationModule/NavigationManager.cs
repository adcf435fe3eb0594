/*
 * Keeps back and forward history for the main region and answers queries about a navigation tree
 * built from registered handles. Modules register typed delegates giving, for a model object, its
 * children, view, extra views, icons, overlay or tooltip; each lookup uses the delegates whose
 * single parameter type accepts the object. Path searches walk that tree from TopLevelElement down
 * to a given view. History is fed by views leaving the region, kept as weak references in two
 * stacks under one lock, and replayed by the commands or the mouse side buttons.
 */
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel.Composition;
using System.Linq;
using System.Reflection;
using System.Windows.Controls;
using System.Windows.Media;

using CommonUIInterface.Regions;

using CommonUIInterfaces.Regions;

using Prism.Commands;
using Prism.Events;

using CommonUIInterface.AppHandling;
using System.Windows.Input;
using CommonUIInterface.Navigation;
using System.Windows;

namespace NavigationModule
{
    [Export(typeof(INavigationManager))]
    public class NavigationManager : INavigationManager
    {
        // NavigationManagementHandles
        private readonly List<Tuple<int, Delegate>> getChilds = new List<Tuple<int, Delegate>>();
        /// <summary>
        /// Each list holds delegates of differing Func&lt;T, ...&gt; types, so they are invoked by
        /// reflection after their parameter type is checked.
        /// </summary>
        private readonly List<Delegate> getView = new List<Delegate>();
        private readonly List<Delegate> getViews = new List<Delegate>();
        private readonly List<Delegate> getStateIcon = new List<Delegate>();
        private readonly List<Delegate> getState2Icon = new List<Delegate>();
        private readonly List<Delegate> getIcon = new List<Delegate>();
        private readonly List<Delegate> getIconOverlay = new List<Delegate>();
        private readonly List<Delegate> getTooltip = new List<Delegate>();

        // NavigationState
        private readonly object _stackLock = new object();
        /// <summary>
        /// The top of back is the most recently left view; weak references let views be collected
        /// while still in history, and collected entries are skipped or dropped later.
        /// </summary>
        private readonly ConcurrentStack<WeakReference<object>> back = new ConcurrentStack<WeakReference<object>>();
        private readonly ConcurrentStack<WeakReference<object>> forward = new ConcurrentStack<WeakReference<object>>();




        // dependency on infrastructure component
        private readonly IMainRegionWrapper _mainRegionWrapper;
        private readonly DelegateCommand _goBackCmd;
        private readonly DelegateCommand _goForwardCmd;

        [ImportingConstructor]
        public NavigationManager(IMainRegionWrapper mainRegionWrapper, IEventAggregator eventAggregator)
        {
            _mainRegionWrapper = mainRegionWrapper;
            // Every active-view change of the region feeds the history, including the changes
            // caused by GoBack and GoForward themselves.
            _mainRegionWrapper.ActiveViewsCollectionChanged += AddToHistory;

            _goBackCmd = new DelegateCommand(GoBack, CanGoBack);
            _goForwardCmd = new DelegateCommand(GoForward, CanGoForward);

            eventAggregator.GetEvent<GlobalMouseDownEvent>().Subscribe(OnGlobalMouseDown);
        }

        /// <summary>
        /// The first extra mouse button goes back and the second goes forward; both are called
        /// directly, without consulting the commands' CanExecute.
        /// </summary>
        private void OnGlobalMouseDown(MouseButtonEventArgs args)
        {
            if (args.XButton1 == MouseButtonState.Pressed)
            {
                GoBack();
            }
            if (args.XButton2 == MouseButtonState.Pressed)
            {
                GoForward();
            }
        }

        public void RemoveFromHistory(object view)
        {
            if (view == null)
            {
                return;
            }
            lock (_stackLock)
            {
                forward.Clear();

                // A ConcurrentStack enumerates from top to bottom, so survivors are reversed and
                // pushed again to keep their order; entries pointing at the removed view or
                // already collected are dropped. Example: top-down A, B, A with A removed leaves
                // only B.
                var clean = back.Where(x => x.TryGetTarget(out var target) && target != view).Reverse().ToList();
                back.Clear();
                foreach (var item in clean)
                {
                    back.Push(item);
                }

                _goBackCmd.RaiseCanExecuteChanged();
            }
        }

        private bool CanGoBack()
        {
            lock (_stackLock)
            {
                // clean
                if (back.TryPeek(out var item))
                {
                    if (item.TryGetTarget(out var target))
                    {
                        if (_mainRegionWrapper.Region.ActiveViews.Contains(target))
                        {
                            back.TryPop(out var drop);
                        }
                    }
                }

                return back.Any();
            }
        }

        private bool CanGoForward()
        {
            lock (_stackLock)
            {
                return forward.Any();
            }
        }

        private void AddToHistory(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Only views leaving the region are recorded; an event that only adds views returns
            // here.
            if (e.OldItems == null)
            {
                return;
            }
            lock (_stackLock)
            {
                foreach (var newEntry in e.OldItems)
                {
                    // Skips entries matching the top of forward or back. Example: GoBack pushes
                    // the current view C on forward before showing the target; when C then leaves
                    // the region it equals the top of forward, so it is not recorded and forward
                    // survives.
                    if (forward.TryPeek(out var next) && next.TryGetTarget(out var nextTarget) && newEntry.Equals(nextTarget))
                    {
                        continue;
                    }
                    if (back.TryPeek(out var item) && item.TryGetTarget(out var target) && newEntry.Equals(target))
                    {
                        continue;
                    }
                    forward.Clear();
                    back.Push(new WeakReference<object>(newEntry));
                }

                _goBackCmd.RaiseCanExecuteChanged();
                _goForwardCmd.RaiseCanExecuteChanged();
            }
        }

        private void GoBack()
        {
            lock (_stackLock)
            {
                if (back.TryPop(out var item) && item.TryGetTarget(out var target))
                {
                    if (target != null)
                    {
                        // The current view is saved on forward before the target is shown, which
                        // lets AddToHistory recognise and skip it when it leaves the region.
                        forward.Push(new WeakReference<object>(_mainRegionWrapper.ActiveViews.FirstOrDefault()));
                        _mainRegionWrapper.Region.ShowView(target);
                    }
                }
            }
        }

        private void GoForward()
        {
            lock (_stackLock)
            {
                if (forward.TryPop(out var item) && item.TryGetTarget(out var target))
                {
                    if (target != null)
                    {
                        // Mirror of GoBack: the current view goes onto back first, where
                        // AddToHistory finds it on top and skips it.
                        back.Push(new WeakReference<object>(_mainRegionWrapper.ActiveViews.FirstOrDefault()));
                        _mainRegionWrapper.Region.ShowView(target);
                    }
                }
            }
        }

        /// <summary>
        /// Root of the tree searched by the path methods; while it is null, every path search
        /// returns null.
        /// </summary>
        public object TopLevelElement { get; set; }

        #region providing getters for navigationmanagement
        /// <summary>
        /// Lower order values come first in GetChilds; equal orders keep registration order because
        /// OrderBy is stable.
        /// </summary>
        public void AddGetChildsHandle<T>(Func<T, IEnumerable<object>> handle, int order = 0) => getChilds.Add(Tuple.Create(order, (Delegate)handle));
        public void AddGetViewHandle<T>(Func<T, object> handle) => getView.Add(handle);
        public void AddGetViewHandle<T>(Func<T, IEnumerable<object>> handle) => getViews.Add(handle);
        public void AddGetStateIconHandle<T>(Func<T, Brush> handle) => getStateIcon.Add(handle);
        public void AddGetState2IconHandle<T>(Func<T, Brush> handle) => getState2Icon.Add(handle);
        public void AddGetIconHandle<T>(Func<T, Brush> handle) => getIcon.Add(handle);
        public void AddGetIconOverlayHandle<T>(Func<T, Overlay> handle) => getIconOverlay.Add(handle);
        public void AddGetTooltipHandle<T>(Func<T, FrameworkElement> handle) => getTooltip.Add(handle);
        #endregion

        public IEnumerable<object> GetPathToView(object view)
        {
            // Returns the model objects from TopLevelElement down to the item whose view matches,
            // or null when there is no match or view is null.
            return Traverse(new List<object>(), TopLevelElement, view);
        }

        public IEnumerable<object> GetPathToViewAsViews(object view)
        {
            var tmp = Traverse(new List<object>(), TopLevelElement, view);
            if (tmp == null)
            {
                return null;
            }
            // Maps each model on the path to its first matching view, lazily on enumeration; a
            // model without a view handle yields null in the sequence.
            return tmp.Select(x => GetView(x)); ;
        }

        /// <summary>
        /// Depth-first search: a node matches when view equals its view or one of its extra views,
        /// and the path so far plus that node is returned; otherwise children are searched in
        /// handle order and the first hit wins. Example: root R with children A and B, B holding
        /// the view, gives R, B.
        /// </summary>
        private IEnumerable<object> Traverse(IEnumerable<object> path, object root, object view)
        {
            var ret = new List<object>() { root };
            if (view == null)
            {
                return null;
            }
            if (view.Equals(GetView(root)))
            {
                return path.Concat(ret);
            }
            if (GetViews(root).Any(x => view.Equals(x)))
            {
                return path.Concat(ret);
            }

            foreach (var i in GetChilds(root, false))
            {
                var found = Traverse(path.Concat(ret), i, view);
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }

        public IEnumerable<object> GetChilds(object parent, bool observable = true)
        {
            var list = new List<IEnumerable<object>>();
            if (parent != null)
            {
                var childs = getChilds.OrderBy(x => x.Item1).Select(x => x.Item2);
                foreach (var i in childs)
                {
                    var pars = i.Method.GetParameters();
                    // A handle applies when its single parameter type accepts the parent, so a
                    // handle for a base type or interface also serves derived objects; null
                    // results and results that are not IEnumerable<object> are skipped.
                    if (pars.Length == 1 && pars[0].ParameterType.IsInstanceOfType(parent))
                    {
                        var c = i.DynamicInvoke(parent) as IEnumerable<object>;
                        if (c != null)
                        {
                            list.Add(c);
                        }
                    }
                }
            }
            // By default the children from every matching handle are combined in an
            // ObservableUnion; otherwise they are concatenated in handle order.
            if (observable)
            {
                return new ObservableUnion<object>(list.ToArray());
            }
            return list.SelectMany(x => x);
        }








        /// <summary>
        /// Returns the result of the first provider, in registration order, whose single parameter
        /// accepts model and whose result is a T; providers returning null or another type are
        /// passed over, and a null model or no match gives default(T).
        /// </summary>
        private static T Provide<T>(object model, List<Delegate> providers)
        {
            if (model == null)
            {
                return default(T);
            }
            foreach (var provider in providers)
            {
                var pars = provider.Method.GetParameters();
                if (pars.Length == 1 && pars[0].ParameterType.IsInstanceOfType(model))
                {
                    var v = provider.DynamicInvoke(model);
                    if (v is T t)
                    {
                        return t;
                    }
                }
            }
            return default(T);
        }

        public object GetView(object item) => Provide<object>(item, getView);
        public Brush GetStateIcon(object item) => Provide<Brush>(item, getStateIcon);
        public Brush GetState2Icon(object item) => Provide<Brush>(item, getState2Icon);
        public Brush GetIcon(object item) => Provide<Brush>(item, getIcon);
        public Overlay GetIconOverlay(object item) => Provide<Overlay>(item, getIconOverlay);
        public FrameworkElement GetTooltip(object item) => Provide<FrameworkElement>(item, getTooltip);

        public IEnumerable<object> GetViews(object item)
        {
            // The single view from GetView comes first and may be null, followed by the items of
            // every matching multi-view handle in registration order.
            var res = new List<object>() { GetView(item) };
            foreach (var provider in getViews)
            {
                var pars = provider.Method.GetParameters();
                if (pars.Length == 1 && pars[0].ParameterType.IsInstanceOfType(item))
                {
                    var v = provider.DynamicInvoke(item);
                    if (v != null)
                    {
                        res.AddRange(((IEnumerable<object>)v));
                    }
                }
            }
            return res;
        }

        public ICommand GoBackCmd => _goBackCmd;
        public ICommand GoForwardCmd => _goForwardCmd;
    }
}
