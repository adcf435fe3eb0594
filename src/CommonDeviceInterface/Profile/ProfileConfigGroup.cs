/*
 * Base view model for one node in a tree of profile configuration groups, bound to WPF through
 * Prism's BindableBase. The UI element and the child groups are both created lazily from delegates
 * given to the constructor. Children are subscribed through weak event managers, so a child's
 * CheckLevel change re-raises CheckLevel and CheckLevelAggregated here and climbs to each
 * ancestor. CheckLevelAggregated folds the whole subtree with CheckResult.GetWorst, and
 * GetReportItems walks the same tree, stamping each child's items with group names and depth.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Windows;
using CommonAdministrativeInterface.Reporting;
using CommonDAVFramework.Helper;
using log4net;
using Prism.Commands;
using Prism.Mvvm;

namespace CommonDeviceInterface.Profile;

public abstract class ProfileConfigGroup : BindableBase
{
    private static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

    private readonly Func<int, List<ReportItem>> _getReportItemList;
    private readonly Func<IEnumerable<ProfileConfigGroup>> _getSubGroups;
    private readonly Func<object, FrameworkElement> _createUIFunc;

    private FrameworkElement _ui;
    private bool _uiNeedsHorizontalScrollbar;

    private GroupSummary _groupSummary;

    private FrameworkElement _propUi;
    /// <summary>
    /// Argument handed to the UI factory; for the element-wrapping constructor it is the element
    /// itself.
    /// </summary>
    public object CreateUIFuncParameter { get; }

    /// <summary>
    /// Wraps an already built element: the factory just casts its parameter, which is ui, so Ui
    /// returns that element.
    /// </summary>
    protected ProfileConfigGroup(FrameworkElement ui, GroupSummary groupSummary, Func<int, List<ReportItem>> getReportItemList = null, Func<IEnumerable<ProfileConfigGroup>> getSubGroups = null) :
        this(x => x as FrameworkElement, ui, groupSummary, getReportItemList, getSubGroups)
    {
    }

    /// <summary>
    /// Used for groups with no visual: the factory always yields null, and HasUi is cleared after
    /// the main constructor has run.
    /// </summary>
    protected ProfileConfigGroup(GroupSummary groupSummary, Func<int, List<ReportItem>> getReportItemList = null, Func<IEnumerable<ProfileConfigGroup>> getSubGroups = null) :
        this(_ => null, null, groupSummary, getReportItemList, getSubGroups)
    {
        HasUi = false;
    }
    /// <summary>
    /// Defaults to true; only the UI-less constructor sets it false.
    /// </summary>
    public bool HasUi { get; } = true;
    protected ProfileConfigGroup(Func<object, FrameworkElement> createUIFunc, object createUIFuncParameter, GroupSummary groupSummary, Func<int, List<ReportItem>> getReportItemList = null, Func<IEnumerable<ProfileConfigGroup>> getSubGroups = null)
    {
        CreateUIFuncParameter = createUIFuncParameter;
        _createUIFunc = createUIFunc;
        _getReportItemList = getReportItemList;
        _getSubGroups = getSubGroups;
        // Weak subscription to the initial notification collection, so the handler does not keep
        // this group alive.
        CollectionChangedEventManager.AddHandler(NotificationItems, NotificationItems_CollectionChanged);
        // With a null summary, GroupSummary stays null and UiOrder stays 0.
        if (groupSummary != null)
        {
            GroupSummary = groupSummary;
            UiOrder = groupSummary.Order;
        }
    }
    ~ProfileConfigGroup()
    {
        CollectionChangedEventManager.RemoveHandler(NotificationItems, NotificationItems_CollectionChanged);
    }

    private void NotificationItems_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
    {
        RaisePropertyChanged(nameof(IsNotificationAvailable));
    }

    private bool _uiNeedsVerticalScrollbar = true;

    public virtual FrameworkElement Ui
    {
        get
        {
            // Created on first access and cached; a factory that returns null is called again on
            // every later access.
            if (_ui == null)
            {
                _ui = _createUIFunc(CreateUIFuncParameter);
            }
            return _ui;
        }
    }

    public bool UiNeedsHorizontalScrollbar
    {
        get { return _uiNeedsHorizontalScrollbar; }
        set { _uiNeedsHorizontalScrollbar = value; RaisePropertyChanged(nameof(UiNeedsHorizontalScrollbar)); }
    }

    public bool UiNeedsVerticalScrollbar
    {
        get { return _uiNeedsVerticalScrollbar; }
        set { _uiNeedsVerticalScrollbar = value; RaisePropertyChanged(nameof(UiNeedsVerticalScrollbar)); }
    }

    public GroupSummary GroupSummary
    {
        get { return _groupSummary; }
        set { _groupSummary = value; RaisePropertyChanged(nameof(GroupSummary)); }
    }

    public virtual FrameworkElement PropUi
    {
        get { return _propUi; }
        set { _propUi = value; RaisePropertyChanged(nameof(PropUi)); }
    }

    private string _displayName;
    public string DisplayName
    {
        get { return _displayName; }
        protected set { _displayName = value; RaisePropertyChanged(nameof(DisplayName)); }
    }

    private int _uiOrder;

    public int UiOrder
    {
        get { return _uiOrder; }
        set { _uiOrder = value; RaisePropertyChanged(nameof(UiOrder)); }
    }

    private CheckLevel _checkLevel;

    public CheckLevel CheckLevel
    {
        get { return _checkLevel; }
        set
        {
            // SetProperty raises CheckLevel only when the value actually differs, and the
            // aggregate is re-raised only in that case.
            if (SetProperty(ref _checkLevel, value))
            {
                RaisePropertyChanged(nameof(CheckLevelAggregated));
            }
        }
    }

    public CheckLevel CheckLevelAggregated
    {
        get
        {
            // Recursive: combines every child's own aggregate with this group's level, so the
            // worst level anywhere below wins. Reading ConfigGroups here also builds the child
            // list on first use.
            return CheckResult.GetWorst(ConfigGroups.Select(x => x.CheckLevelAggregated).Append(CheckLevel));
        }
    }

    public bool IsNotificationAvailable
    {
        get
        {
            return this._notificationItems.Count > 0;
        }
    }

    private ObservableCollection<ProfileConfigGroupNotification> _notificationItems = new ObservableCollection<ProfileConfigGroupNotification>();
    public ObservableCollection<ProfileConfigGroupNotification> NotificationItems
    {
        get { return _notificationItems; }
        set { _notificationItems = value; RaisePropertyChanged(nameof(NotificationItems)); }
    }

    private ObservableCollection<ProfileConfigGroup> _configGroups;

    public ObservableCollection<ProfileConfigGroup> ConfigGroups
    {
        get
        {
            // Built on first access. The handler is attached before children are added, so each
            // Add event subscribes that child.
            if (_configGroups == null)
            {
                _configGroups = new ObservableCollection<ProfileConfigGroup>();
                _configGroups.CollectionChanged += ConfigGroups_CollectionChanged;
                var subGroups = _getSubGroups?.Invoke();
                if (subGroups != null)
                {
                    foreach (var s in subGroups)
                    {
                        _configGroups.Add(s);
                    }
                }
            }
            return _configGroups;
        }
    }

    void ConfigGroups_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
    {
        // Only Add and Remove change subscriptions; Replace, Move and Reset actions change none.
        if (e.Action == NotifyCollectionChangedAction.Add)
        {
            foreach(var x in e.NewItems.OfType<INotifyPropertyChanged>())
            {
                // Weak subscription filtered to the CheckLevel property name only.
                PropertyChangedEventManager.AddHandler(x, Grp_PropertyChanged, nameof(CheckLevel));
            }
        }
        if (e.Action == NotifyCollectionChangedAction.Remove)
        {
            foreach(var s in e.OldItems.OfType<INotifyPropertyChanged>())
            {
                PropertyChangedEventManager.RemoveHandler(s, Grp_PropertyChanged, nameof(CheckLevel));
            }
        }
    }

    void Grp_PropertyChanged(object sender, PropertyChangedEventArgs e)
    {
        // Raising CheckLevel here, not only the aggregate, is what the parent's
        // CheckLevel-filtered listener reacts to, so a change deep in the tree reaches the root.
        RaisePropertyChanged(nameof(CheckLevel));
        RaisePropertyChanged(nameof(CheckLevelAggregated));
    }

    /// <summary>
    /// hierarchie is this group's depth: children are queried with hierarchie + 1, but their items
    /// are re-stamped with this call's depth.
    /// </summary>
    public virtual List<ReportItem> GetReportItems(int hierarchie)
    {
        var result = new List<ReportItem>();
        if (_getReportItemList != null)
        {
            result.AddRange(_getReportItemList(hierarchie));
        }

        // The getter creates the child list when needed, so this also triggers child creation on a
        // first call.
        if (ConfigGroups != null)
        {
            foreach (var subGrp in ConfigGroups)
            {
                if (Log.IsDebugEnabled)
                {
                    Log.DebugFormat("subGrp: {0}", subGrp.DisplayName);
                }

                // For example, parent "A" with child "B" whose item has Group "X" and GroupKey "k"
                // gives Group "A - X", GroupKey "B.k", B's UiOrder and this call's depth. Select
                // is deferred, so the debug loop and AddRange each build their own copies.
                var subGrpResult = subGrp.GetReportItems(hierarchie + 1).Select(
                    x => new ReportItem(x)
                    {
                        Group = DisplayName + " - " + x.Group,
                        GroupKey = subGrp.DisplayName + "." + x.GroupKey,
                        GroupOrder = subGrp.UiOrder,
                        GroupHierarchie = hierarchie
                    }
                );

                if (Log.IsDebugEnabled)
                {
                    foreach (var reportGroup in subGrpResult)
                    {
                        Log.DebugFormat(
                            "result.AddRange: ReportItem Group: {0}.{1} (\"{0}\"+ \"{1}\"), GroupKey: {2}.{3} (\"{2}\" + \"{3}\"), hierarchie: {4}, item.Description: {5}, item.StringValue: {6}",
                            subGrp.DisplayName, reportGroup.Group, subGrp.DisplayName, reportGroup.GroupKey, reportGroup.GroupHierarchie, reportGroup.Description, reportGroup.StringValue);
                    }
                }

                result.AddRange(subGrpResult);
            }
        }
        return result;
    }
}
