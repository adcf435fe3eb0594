/*
 * Turns an arbitrary model object into a tree node by asking INavigationManager for its children,
 * view, icons and tooltip. It builds the whole subtree eagerly by wrapping each child model the
 * same way, and keeps children in step with the manager's list through weak collection-changed
 * subscriptions. Icons, bold state and expansion follow the model when it is an INavigationNode.
 * Selection runs both ways through the shared main region: selecting a node shows its view, and
 * any change to the region's active views makes each wrapper select or deselect itself. Drag and
 * drop calls pass through to the model when it implements IDropable or IDragable.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using CommonUIInterface.DragAndDrop;
using CommonUIInterface.Navigation;
using CommonUIInterfaces.Regions;
using Prism.Events;
using Prism.Regions;

namespace NavigationModule
{
    public class TreeViewItemWrapper : TreeViewItemViewModell
    {
        private IRegion _mainRegion;
        private INavigationManager _navigationManager;
        private IEventAggregator _eventAggregator;

        private ObservableCollection<TreeViewItemViewModell> _children = new ObservableCollection<TreeViewItemViewModell>();

        private object _model;
        private IEnumerable<object> _childModels;

        public TreeViewItemWrapper(object model, IRegion mainRegion, INavigationManager navigationManager, IEventAggregator eventAggregator)
        {
            _mainRegion = mainRegion;
            _navigationManager = navigationManager;
            _eventAggregator = eventAggregator;
            // Content is raised again on a culture change because its text is read afresh from the
            // view model on each get.
            _eventAggregator.GetEvent<CommonUIInterface.I18n.CurrentCultureChangedEvent>().Subscribe(OnCurrentCultureChanged);
            _model = model;
            // Every wrapper, children included, listens to the same region, which is passed down
            // to each child wrapper.
            CollectionChangedEventManager.AddHandler(_mainRegion.ActiveViews, ActiveViews_CollectionChanged);
            if (_model is INavigationNode)
            {
                // An empty property name makes the weak manager deliver every property change of
                // the node, not just one name.
                PropertyChangedEventManager.AddHandler((INavigationNode)_model, TreeViewItemWrapper_PropertyChanged, string.Empty);
                IsBold = ((INavigationNode)_model).IsMarked;
            }

            // ChildModels is kept only to observe collection changes. The sync below calls
            // GetChilds again and works from that fresh list, which is why it can be called with
            // null arguments here.
            ChildModels = _navigationManager.GetChilds(_model, true);
            // Builds the initial child wrappers and, through their constructors, the full subtree
            // below.
            list_CollectionChanged(null, null);

            FrameworkElement view = _navigationManager.GetView(_model) as FrameworkElement;
            INotifyPropertyChanged viewUIModel = view?.DataContext as INotifyPropertyChanged;

            if (viewUIModel != null)
            {
                // Only Headline1 changes on the view's data context are forwarded, since Content
                // is read from that property.
                PropertyChangedEventManager.AddHandler(viewUIModel, Itm_PropertyChanged, "Headline1");
            }


            // Visuals are fetched once here and refreshed on every later property change of the
            // node.
            StateIcon = _navigationManager.GetStateIcon(_model);
            State2Icon = _navigationManager.GetState2Icon(_model);
            Icon = _navigationManager.GetIcon(_model);
            IconOverlay = _navigationManager.GetIconOverlay(_model);
            TooltipElement = _navigationManager.GetTooltip(_model);
        }

        private void OnCurrentCultureChanged(string culture)
        {
            RaisePropertyChanged(nameof(Content));
        }

        private IEnumerable<object> ChildModels
        {
            get { return _childModels; }
            set
            {
                // Detaches from the previous collection before attaching to the new one, so a
                // replaced list no longer triggers syncs; a null value, or one that is not
                // INotifyCollectionChanged, is not observed.
                INotifyCollectionChanged old = _childModels as INotifyCollectionChanged;
                if (old != null)
                {
                    CollectionChangedEventManager.RemoveHandler(old, list_CollectionChanged);
                }
                _childModels = value;
                INotifyCollectionChanged newCollection = _childModels as INotifyCollectionChanged;
                if (newCollection != null)
                {
                    CollectionChangedEventManager.AddHandler(newCollection, list_CollectionChanged);
                }
            }
        }

        ~TreeViewItemWrapper()
        {
            // Assigning null runs the setter, which detaches the collection handler.
            ChildModels = null;
            CollectionChangedEventManager.RemoveHandler(_mainRegion.ActiveViews, ActiveViews_CollectionChanged);
        }

        private void Itm_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "Headline1")
            {
                RaisePropertyChanged(nameof(Content));
            }
        }

        private void TreeViewItemWrapper_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "IsMarked")
            {
                // The cast holds because this handler is registered only when the model is an
                // INavigationNode.
                IsBold = ((INavigationNode)_model).IsMarked;
            }
            if (e.PropertyName == "IsExpanded")
            {
                // The IsExpanded override reads the model, so a change made on the model is raised
                // again here for the bound TreeViewItem.
                RaisePropertyChanged(nameof(IsExpanded));
            }
            // These lines run for every property name, IsMarked and IsExpanded included, so any
            // change on the node refreshes all five visuals.
            StateIcon = _navigationManager.GetStateIcon(_model);
            State2Icon = _navigationManager.GetState2Icon(_model);
            Icon = _navigationManager.GetIcon(_model);
            IconOverlay = _navigationManager.GetIconOverlay(_model);
            TooltipElement = _navigationManager.GetTooltip(_model);
        }

        private void ActiveViews_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Only the first active view counts. A node is selected when that view is one of the
            // views the manager lists for its model, compared by reference; with no active view,
            // the selection is left as it is. Because OnSelection shows a view and so changes
            // ActiveViews, selecting one node makes every other wrapper deselect itself here.
            object view = _mainRegion.ActiveViews.FirstOrDefault();
            IEnumerable<object> viewFromViewModel = _navigationManager.GetViews(_model);
            if (view != null)
            {
                if (viewFromViewModel.Any(x => x == view))
                {
                    IsSelected = true;
                }
                else
                {
                    IsSelected = false;
                }
            }
        }

        public override bool IsExpanded
        {
            get
            {
                // Expansion is stored on the model when it is an INavigationNode, so
                // IsOnSelectedPath setting IsExpanded to true writes through to the model; for
                // other models the base field holds it.
                if (_model != null && (_model is INavigationNode))
                {
                    return ((INavigationNode)_model).IsExpanded;
                }
                return base.IsExpanded;
            }
            set
            {
                if (_model != null && (_model is INavigationNode))
                {
                    ((INavigationNode)_model).IsExpanded = value;
                }
                else
                {
                    base.IsExpanded = value;
                }
            }
        }

        /// <summary>
        /// Models are matched by reference. Example: wrappers for [A, B, C] and a new list [C, A,
        /// D]. B is removed, giving [A, C]. At index 0, A is not C, so C is found at 1 and moved,
        /// giving [C, A]. At index 1, A matches. At index 2 the list is short, so a wrapper for D
        /// is appended. Afterwards each index below the new count holds the wrapper for that model.
        /// </summary>
        private void list_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Syncs children with the manager's list. Wrappers whose model is gone are removed
            // first. Then, index by index, an existing wrapper is moved or a new wrapper is
            // inserted wherever the model at that position differs.
            List<object> newChildModels = _navigationManager.GetChilds(_model, true).ToList();

            // remove old TreeViewItems
            foreach (TreeViewItemViewModell child in _children.ToList())
            {
                TreeViewItemWrapper itmWrapper = child as TreeViewItemWrapper;
                if (itmWrapper != null)
                {
                    // Only wrappers are checked here; children of any other type survive this pass
                    // and are pushed to the end by the loop below.
                    if (!newChildModels.Any(x => x == itmWrapper.Model))
                    {
                        // Not needed because it is weak
                        PropertyChangedEventManager.RemoveHandler(child, NewTreeViewItem_PropertyChanged, "IsSelected");
                        _children.Remove(child);
                    }
                }
            }
            // add new TreeViewItems
            for (int i = 0; i < newChildModels.Count; i++)
            {
                if (_children.Count > i)
                {
                    TreeViewItemWrapper tmpTVIVMw = _children[i] as TreeViewItemWrapper;
                    // A non-wrapper child or a different model at this index gets the existing
                    // wrapper moved here, or else a new wrapper, which shifts the others down.
                    if (tmpTVIVMw == null || tmpTVIVMw.Model != newChildModels[i])
                    {
                        int existing = -1;
                        // The search starts after i, since indices before i already hold their
                        // final wrappers.
                        for (int j = i + 1; j < _children.Count; j++)
                        {
                            TreeViewItemWrapper candidate = _children[j] as TreeViewItemWrapper;
                            if (candidate != null && candidate.Model == newChildModels[i])
                            {
                                existing = j;
                                break;
                            }
                        }
                        if (existing >= 0)
                        {
                            _children.Move(existing, i);
                        }
                        else
                        {
                            // A new wrapper builds its own subtree and subscriptions in its
                            // constructor.
                            TreeViewItemWrapper node = new TreeViewItemWrapper(newChildModels[i], _mainRegion, _navigationManager, _eventAggregator);
                            // Not needed because it is weak
                            PropertyChangedEventManager.AddHandler(node, NewTreeViewItem_PropertyChanged, "IsSelected");
                            // Inserting shifts the wrapper that was at i down one place, where a
                            // later index can still find it with the forward search.
                            _children.Insert(i, node);
                        }
                    }
                }
                else
                {
                    TreeViewItemWrapper node = new TreeViewItemWrapper(newChildModels[i], _mainRegion, _navigationManager, _eventAggregator);
                    // Not needed because it is weak
                    PropertyChangedEventManager.AddHandler(node, NewTreeViewItem_PropertyChanged, "IsSelected");
                    _children.Add(node);
                }
            }
            // Trims whatever remains past the new count, such as non-wrapper children or wrappers
            // for models that the new list repeats fewer times.
            while (_children.Count > newChildModels.Count)
            {
                TreeViewItemViewModell extra = _children[_children.Count - 1];
                PropertyChangedEventManager.RemoveHandler(extra, NewTreeViewItem_PropertyChanged, "IsSelected");
                _children.RemoveAt(_children.Count - 1);
            }
            // Raised after every sync, the one from the constructor included, on top of the
            // collection's own change events.
            RaisePropertyChanged(nameof(Children));
        }

        private void NewTreeViewItem_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only direct children are subscribed and checked, so the flag marks the immediate
            // parent of the selected node; turning it true also expands this node.
            IsOnSelectedPath = Children.Any(x => x.IsSelected);
        }

        public override IEnumerable<TreeViewItemViewModell> Children
        {
            get { return _children; }
        }

        public override string Content
        {
            get
            {
                // Looked up on every read; the result is null when the view's data context is not
                // an IMainRegionViewModel or its Headline1 is not a string.
                FrameworkElement view = _navigationManager.GetView(_model) as FrameworkElement;
                var viewModel = view?.DataContext as IMainRegionViewModel;
                if (viewModel != null)
                {
                    return viewModel.Headline1 as string;
                }
                return null;
            }
        }

        protected override void OnSelection()
        {
            // Showing the view changes the region's active views, which feeds back into
            // ActiveViews_CollectionChanged on every wrapper.
            _mainRegion.ShowView(_navigationManager.GetView(_model));
        }

        private IDropable DropModel
        {
            get { return Model as IDropable; }
        }

        public override bool AcceptsDrop(object dropObjPreview, Type dropType, DragDropEffects effects)
        {
            // Models that are not IDropable refuse every drop; the preview, type and effects reach
            // the model unchanged.
            return DropModel != null && DropModel.AcceptsDrop(dropObjPreview, dropType, effects);
        }

        public override void Drop(object dropObj)
        {
            DropModel?.Drop(dropObj);
        }

        public override object Model
        {
            get { return _model; }
        }

        private IDragable DragModel
        {
            get { return Model as IDragable; }
        }

        /// <summary>
        /// A model that is not IDragable yields None, so TreeView never starts a drag from this
        /// node.
        /// </summary>
        public override DragDropEffects DragSupport
        {
            get { return DragModel != null ? DragModel.DragSupport : DragDropEffects.None; }
        }

        public override Type DragType
        {
            get { return DragModel != null ? DragModel.DragType : null; }
        }

        public override object GetDragObject(DragDropEffects effects)
        {
            return DragModel != null ? DragModel.GetDragObject(effects) : null;
        }

        public override object GetDragObjectPreview(DragDropEffects effects)
        {
            return DragModel != null ? DragModel.GetDragObjectPreview(effects) : null;
        }
    }
}
