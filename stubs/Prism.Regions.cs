// Stand-in for Prism.Regions (Prism library, not served here): the region manager keeping the named
// regions and their views (active or not), and the RegionManager.RegionName attached property that makes
// a control a region. The bookkeeping types (Region, ViewsCollection, RegionCollection, the RegionManager
// instance) touch no WPF type; the attached properties and the control adapters at the end of this file do.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;

namespace Prism.Regions
{
    public interface IViewsCollection : IEnumerable<object>, INotifyCollectionChanged
    {
        bool Contains(object value);
    }

    public interface IRegion : INotifyPropertyChanged
    {
        string Name { get; set; }

        IViewsCollection Views { get; }

        IViewsCollection ActiveViews { get; }

        IRegionManager RegionManager { get; set; }

        IRegionManager Add(object view);

        void Remove(object view);

        void Activate(object view);

    }

    public interface IRegionCollection : IEnumerable<IRegion>, INotifyCollectionChanged
    {
        IRegion this[string regionName] { get; }

        void Add(IRegion region);

        bool ContainsRegionWithName(string regionName);
    }

    public interface IRegionManager
    {
        IRegionCollection Regions { get; }
    }

    /// <summary>How a region treats activation: one active view (content controls), all views active (items controls), or any number.</summary>
    public enum RegionActivation
    {
        SingleActive,
        AllActive,
        Multiple
    }

    /// <summary>An ordered, observable list of views.</summary>
    public class ViewsCollection : IViewsCollection
    {
        /// <summary>
        /// Views stay in the order they are added. Prism's ViewsCollection sorts them by the
        /// ViewSortHint attribute, which this stub ignores.
        /// </summary>
        private readonly List<object> _items = new List<object>();

        public event NotifyCollectionChangedEventHandler CollectionChanged;

        public bool Contains(object value)
        {
            return _items.Contains(value);
        }

        public int Count => _items.Count;

        internal void Add(object item)
        {
            _items.Add(item);
            CollectionChanged?.Invoke(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, item, _items.Count - 1));
        }

        internal bool Remove(object item)
        {
            var index = _items.IndexOf(item);
            if (index < 0)
            {
                return false;
            }

            _items.RemoveAt(index);
            CollectionChanged?.Invoke(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, item, index));
            return true;
        }

        public IEnumerator<object> GetEnumerator()
        {
            return _items.ToList().GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    public class Region : IRegion
    {
        private readonly ViewsCollection _views = new ViewsCollection();
        private readonly ViewsCollection _activeViews = new ViewsCollection();
        private string _name;
        private IRegionManager _regionManager;

        public Region(RegionActivation activation)
        {
            Activation = activation;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public RegionActivation Activation { get; }

        public string Name
        {
            get => _name;
            set
            {
                if (_name != null && _name != value)
                {
                    throw new InvalidOperationException($"The region name cannot change once set (was {_name}).");
                }

                _name = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Name)));
            }
        }

        public IViewsCollection Views => _views;

        public IViewsCollection ActiveViews => _activeViews;

        public IRegionManager RegionManager
        {
            get => _regionManager;
            set
            {
                _regionManager = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(RegionManager)));
            }
        }


        public IRegionManager Add(object view)
        {
            if (view == null)
            {
                throw new ArgumentNullException(nameof(view));
            }

            if (_views.Contains(view))
            {
                throw new InvalidOperationException("The view is already in the region " + Name + ".");
            }

            _views.Add(view);
            if (Activation == RegionActivation.AllActive || (Activation == RegionActivation.SingleActive && _activeViews.Count == 0))
            {
                Activate(view);
            }

            return RegionManager;
        }

        public void Remove(object view)
        {
            if (!_views.Contains(view))
            {
                throw new ArgumentException("The view is not in the region " + Name + ".", nameof(view));
            }

            _activeViews.Remove(view);
            _views.Remove(view);
            // Here a single-active region activates its first remaining view when the active one
            // is removed. Prism's Region does not do this, and its content control adapter
            // activates only on add, so there the control shows no content.
            if (Activation == RegionActivation.SingleActive && _activeViews.Count == 0)
            {
                var first = _views.FirstOrDefault();
                if (first != null)
                {
                    Activate(first);
                }
            }
        }


        public void Activate(object view)
        {
            if (!_views.Contains(view))
            {
                throw new ArgumentException("The view is not in the region " + Name + ".", nameof(view));
            }

            if (_activeViews.Contains(view))
            {
                return;
            }

            if (Activation == RegionActivation.SingleActive)
            {
                foreach (var active in _activeViews.ToList())
                {
                    _activeViews.Remove(active);
                }
            }

            _activeViews.Add(view);
        }


    }

    public class RegionCollection : IRegionCollection
    {
        private readonly IRegionManager _regionManager;
        private readonly List<IRegion> _regions = new List<IRegion>();

        public RegionCollection(IRegionManager regionManager)
        {
            _regionManager = regionManager;
        }

        public event NotifyCollectionChangedEventHandler CollectionChanged;

        public IRegion this[string regionName]
        {
            get
            {
                var region = _regions.FirstOrDefault(r => r.Name == regionName);
                if (region == null)
                {
                    throw new KeyNotFoundException($"The region manager does not contain the region {regionName}.");
                }

                return region;
            }
        }

        public void Add(IRegion region)
        {
            if (region.Name == null)
            {
                throw new InvalidOperationException("A region must have a name to be added to the region manager.");
            }

            if (ContainsRegionWithName(region.Name))
            {
                throw new ArgumentException($"A region named {region.Name} is already registered.");
            }

            _regions.Add(region);
            region.RegionManager = _regionManager;
            CollectionChanged?.Invoke(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, region, _regions.Count - 1));
        }


        public bool ContainsRegionWithName(string regionName)
        {
            return _regions.Any(r => r.Name == regionName);
        }

        public IEnumerator<IRegion> GetEnumerator()
        {
            return _regions.ToList().GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    public class RegionManager : IRegionManager
    {
        public RegionManager()
        {
            Regions = new RegionCollection(this);
        }

        public IRegionCollection Regions { get; }

        // The attached properties (WPF) live in RegionAttachment, so that a RegionManager instance
        // loads no WPF type.

        public static string GetRegionName(DependencyObject regionTarget)
        {
            return RegionAttachment.GetRegionName(regionTarget);
        }

        public static void SetRegionName(DependencyObject regionTarget, string regionName)
        {
            RegionAttachment.SetRegionName(regionTarget, regionName);
        }

        public static IRegionManager GetRegionManager(DependencyObject target)
        {
            return RegionAttachment.GetRegionManager(target);
        }

        public static void SetRegionManager(DependencyObject target, IRegionManager value)
        {
            RegionAttachment.SetRegionManager(target, value);
        }

        /// <summary>Creates the regions of the controls named so far whose region manager is found up their tree.</summary>
        public static void UpdateRegions()
        {
            RegionAttachment.UpdateRegions();
        }
    }

    /// <summary>The attached properties; a control with a region name becomes a region of the region manager found on it or up its tree, once it is in that tree.</summary>
    internal static class RegionAttachment
    {
        /// <summary>
        /// Prism declares RegionNameProperty and RegionManagerProperty as public fields on
        /// RegionManager itself. Here they sit on this internal class, so code or bindings that
        /// name RegionManager.RegionNameProperty find no such field.
        /// </summary>
        public static readonly DependencyProperty RegionNameProperty =
            DependencyProperty.RegisterAttached("RegionName", typeof(string), typeof(RegionAttachment), new PropertyMetadata(null, OnRegionNameChanged));

        public static readonly DependencyProperty RegionManagerProperty =
            DependencyProperty.RegisterAttached("RegionManager", typeof(IRegionManager), typeof(RegionAttachment), new PropertyMetadata(null));

        private static readonly DependencyProperty CreatedRegionProperty =
            DependencyProperty.RegisterAttached("CreatedRegion", typeof(IRegion), typeof(RegionAttachment), new PropertyMetadata(null));

        private static readonly List<WeakReference<DependencyObject>> Pending = new List<WeakReference<DependencyObject>>();

        public static string GetRegionName(DependencyObject target)
        {
            return (string)target.GetValue(RegionNameProperty);
        }

        public static void SetRegionName(DependencyObject target, string value)
        {
            target.SetValue(RegionNameProperty, value);
        }

        public static IRegionManager GetRegionManager(DependencyObject target)
        {
            return (IRegionManager)target.GetValue(RegionManagerProperty);
        }

        public static void SetRegionManager(DependencyObject target, IRegionManager value)
        {
            target.SetValue(RegionManagerProperty, value);
        }

        private static void OnRegionNameChanged(DependencyObject target, DependencyPropertyChangedEventArgs e)
        {
            if (e.NewValue == null || System.ComponentModel.DesignerProperties.GetIsInDesignMode(target))
            {
                return;
            }

            Pending.Add(new WeakReference<DependencyObject>(target));
            if (target is FrameworkElement element)
            {
                element.Loaded += (s, a) => TryCreate(element);
            }
        }

        public static void UpdateRegions()
        {
            foreach (var reference in Pending.ToList())
            {
                if (reference.TryGetTarget(out var target))
                {
                    TryCreate(target);
                }
                else
                {
                    Pending.Remove(reference);
                }
            }
        }

        private static void TryCreate(DependencyObject target)
        {
            if (target.GetValue(CreatedRegionProperty) != null)
            {
                return;
            }

            var regionManager = FindRegionManager(target);
            if (regionManager == null)
            {
                return;
            }

            var region = CreateRegion(target);
            region.Name = GetRegionName(target);
            target.SetValue(CreatedRegionProperty, region);
            Pending.RemoveAll(r => !r.TryGetTarget(out var t) || t == target);
            regionManager.Regions.Add(region);
        }

        private static IRegionManager FindRegionManager(DependencyObject target)
        {
            for (var d = target; d != null; d = Parent(d))
            {
                var regionManager = GetRegionManager(d);
                if (regionManager != null)
                {
                    return regionManager;
                }
            }

            return null;
        }

        private static DependencyObject Parent(DependencyObject d)
        {
            var parent = LogicalTreeHelper.GetParent(d);
            if (parent == null && (d is Visual || d is System.Windows.Media.Media3D.Visual3D))
            {
                parent = VisualTreeHelper.GetParent(d);
            }

            return parent;
        }

        /// <summary>The adapters: a content control shows its one active view, a selector lists the views and selects the last activated, an items control lists the views (all active).</summary>
        private static IRegion CreateRegion(DependencyObject target)
        {
            switch (target)
            {
                // Prism's content control adapter throws InvalidOperationException when the
                // control already has Content or a Content binding. This stub makes no such check,
                // and the first change to the active views overwrites that content.
                case ContentControl contentControl:
                {
                    var region = new Region(RegionActivation.SingleActive);
                    region.ActiveViews.CollectionChanged += (s, e) => contentControl.Content = region.ActiveViews.FirstOrDefault();
                    return region;
                }
                case Selector selector:
                {
                    var region = new Region(RegionActivation.Multiple);
                    selector.ItemsSource = region.Views;
                    region.ActiveViews.CollectionChanged += (s, e) =>
                    {
                        if (e.Action == NotifyCollectionChangedAction.Add)
                        {
                            selector.SelectedItem = e.NewItems[0];
                        }
                    };
                    selector.SelectionChanged += (s, e) =>
                    {
                        if (e.OriginalSource != selector)
                        {
                            return;
                        }

                        // Prism's selector sync also deactivates views that leave the selection.
                        // This stub's Region has no Deactivate, so a selector region's active
                        // views shrink only when views are removed from the region.
                        foreach (var item in e.AddedItems)
                        {
                            if (region.Views.Contains(item))
                            {
                                region.Activate(item);
                            }
                        }
                    };
                    return region;
                }
                case ItemsControl itemsControl:
                {
                    var region = new Region(RegionActivation.AllActive);
                    // Prism's items control adapter throws InvalidOperationException when the
                    // control already has an ItemsSource. This stub replaces it without a check.
                    itemsControl.ItemsSource = region.Views;
                    return region;
                }
                default:
                    throw new InvalidOperationException($"{target.GetType().FullName} cannot hold a region: a ContentControl, Selector or ItemsControl can.");
            }
        }
    }
}
