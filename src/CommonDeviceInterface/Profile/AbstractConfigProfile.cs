/*
 * Base for device configuration profiles: subclasses supply the initial config groups, selection
 * and change tracking, and reading and writing a device config container, while this class holds
 * the groups and derives an overall check level from them. The group collection is built lazily on
 * first access, and each group is hooked so that its check level changes are passed on as the
 * profile's CheckLevel notification. Report items are gathered from every group, and disposal
 * follows the finalizer plus Dispose pattern.
 */
using CommonAdministrativeInterface.Reporting;
using CommonDAVFramework.Helper;
using CommonDeviceInterfaces.Device;
using CommonUIInterface;

using log4net;

using Prism.Commands;
using Prism.Ioc;
using Prism.Mvvm;

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Windows.Threading;

namespace CommonDeviceInterface.Profile
{
  public abstract class AbstractConfigProfile : BindableBase, IDisposable
  {
    #region private fields

    string _description;
    IConfigurableDevice _editorDeviceContext;
    string _displayName;
    ObservableCollection<ProfileConfigGroup> _configGroups;

    #endregion private fields

    static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

    /// <summary>
    /// Set nowhere in this class and left for subclasses to use.
    /// </summary>
    protected bool Disposed;

    #region destructor

    ~AbstractConfigProfile()
    {
      // Passes false because the finalizer should not touch other managed objects.
      Dispose(disposing: false);
    }

    #endregion destructor

    #region public methods

    public abstract void WriteToContainer(IDeviceConfig config);

    public abstract void ReadFromContainer(IDeviceConfig config);

    public abstract IDeviceConfig CreateNewDefaultConfig();

    public abstract void SetHasChanges();

    #endregion public methods

    #region protected methods

    protected abstract IEnumerable<ProfileConfigGroup> CreateInitialConfigGroups();

    private void ConfigGroups_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
    {
      // Only Add and Remove are handled. The weak PropertyChangedEventManager subscription is
      // filtered to the group's CheckLevel property, so groups are not kept alive by this profile.
      if (e.Action == NotifyCollectionChangedAction.Add)
      {
        foreach (INotifyPropertyChanged newItem in e.NewItems.OfType<INotifyPropertyChanged>())
        {
          PropertyChangedEventManager.AddHandler(newItem, Grp_PropertyChanged, nameof(CheckLevel));
        }
      }
      if (e.Action == NotifyCollectionChangedAction.Remove)
      {
        foreach (INotifyPropertyChanged oldItem in e.OldItems.OfType<INotifyPropertyChanged>())
        {
          PropertyChangedEventManager.RemoveHandler(oldItem, Grp_PropertyChanged, nameof(CheckLevel));
        }
      }
    }

    private void Grp_PropertyChanged(object sender, PropertyChangedEventArgs e)
    {
      // Re-raises a group's check level change as the profile's own CheckLevel change, because the
      // profile's value is computed from all groups.
      RaisePropertyChanged(nameof(CheckLevel));
    }

    #endregion protected methods

    #region properties

    public virtual bool HasChangesExt { get { return false; } }

    /// <summary>
    /// The default ignores readWriteContext and calls WriteToContainer. Overrides can use the
    /// context.
    /// </summary>
    public virtual void WriteToContainerSpecial(IDeviceConfig config, IReadWriteContext readWriteContext = null)
    {
      WriteToContainer(config);
    }

    public abstract bool HasChanges { get; }

    public virtual bool IsSaveAndCloseAllowed { get { return true; } }

    public virtual string ProfileName { get { return ""; } }

    public virtual string ProfileVersion { get { return ""; } }

    /// <summary>
    /// Neither Description nor DisplayName raises PropertyChanged when it is set.
    /// </summary>
    public string Description
    {
      get { return _description; }
      protected set { _description = value; }
    }

    public virtual IConfigurableDevice EditorDeviceContext
    {
      get { return _editorDeviceContext; }
      set
      {
        _editorDeviceContext = value;
        RaisePropertyChanged(nameof(EditorDeviceContext));
      }
    }

    public abstract ProfileConfigGroup SelectedGroup { get; set; }

    public string DisplayName
    {
      get { return _displayName; }
      protected set { _displayName = value; }
    }

    public ObservableCollection<ProfileConfigGroup> ConfigGroups
    {
      get
      {
        if (_configGroups == null)
        {
          _configGroups = new ObservableCollection<ProfileConfigGroup>();
          // The handler is attached before the initial groups are added, so each initial group
          // also gets the CheckLevel subscription. Calling the property here does not recurse,
          // because the field is already set.
          ConfigGroups.CollectionChanged += ConfigGroups_CollectionChanged;
          IEnumerable<ProfileConfigGroup> initialConfigGroups = CreateInitialConfigGroups();
          foreach (ProfileConfigGroup group in initialConfigGroups)
          {
            _configGroups.Add(group);
          }
        }
        return _configGroups;
      }
    }

    public CheckLevel CheckLevel
    {
      // Any read of this property forces the lazy creation of the groups.
      get { return CheckResult.GetWorst(ConfigGroups.Select(x => x.CheckLevelAggregated)); }
    }

    public virtual List<ReportItem> GetReportItems(int hierarchy)
    {
      List<ReportItem> retValue = new List<ReportItem>();
      foreach (ProfileConfigGroup item in ConfigGroups)
      {
        // Groups are reported one level deeper than the profile, so hierarchy 0 gives the groups
        // level 1.
        retValue.AddRange(item.GetReportItems(hierarchy + 1));
      }
      return retValue;
    }

    #endregion properties

    #region public methods

    public void Dispose()
    {
      Dispose(disposing: true);
      // Finalization is skipped only after a successful Dispose(true).
      GC.SuppressFinalize(this);
    }

    #endregion public methods

    #region protected methods

    protected virtual void Dispose(bool disposing)
    {
      // The base version only logs entry and exit at debug level. Overrides do the actual cleanup.
      if (Log.IsDebugEnabled)
      {
        Log.DebugFormat(">{0}(disposing: {1})", MethodBase.GetCurrentMethod().Name, disposing);
      }
      if (Log.IsDebugEnabled)
      {
        Log.Debug("<" + MethodBase.GetCurrentMethod().Name);
      }
    }

    #endregion protected methods
  }
}
