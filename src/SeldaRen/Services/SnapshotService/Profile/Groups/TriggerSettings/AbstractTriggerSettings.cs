/*
 * Provides the shared base for trigger settings in a snapshot service profile, along with two
 * small data carriers. The base exposes bindable Name, Enabled and TriggerType, and resolves
 * localization and message services lazily through the service locator. Its condition sub view
 * model is built on first access and filled with constrain items when the profile's editor device
 * context is a SnapshotServiceImpl. That view model's HasChanges and IsCheckFailed notifications
 * are mirrored into the base. Subclasses supply config groups (created once and cached), report
 * items and config reading and writing. Profile should be set before ConditionViewModel is first
 * read, because a view model built without it is kept and never refilled.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Media;
using CommonAdministrativeInterface.Reporting;
using CommonDAVFramework.Attributes;
using CommonDeviceInterface.Profile;
using CommonDeviceInterfaces.Device;
using CommonServiceLocator;
using CommonUIInterface.GlobalResources;
using CommonUIInterfaces;
using CommonUIInterfaces.I18n;
using CommonUIInterfaces.UiMessages;
using log4net;
using Prism.Mvvm;
using WendyBaseInterface.Config;

namespace SeldaRen.Services.SnapshotService.Profile.Groups.TriggerSettings
{
  /// <summary>
  /// Plain settable data with no change notification, unlike EventItem below.
  /// </summary>
  public class ConstrainItem
  {
    public ConstrainItem()
    {
    }

    public string Name { get; set; }
    public byte Rack { get; set; }
    public byte Slot { get; set; }
    public ushort UId { get; set; }
    public bool IsBoolean { get; set; }
    public string Unit { get; set; }
  }

  [I18N("SeldaRen")]
  public abstract class AbstractTriggerSettings : BindableBase, IProfilePart
  {
    protected int _id;
    private IMsgProvider _msgProvider;
    private Ii18nManager _i18nManager;

    private GlobalResourceDictionary _grd;
    private I18NResourceDictionary _strings;

    private string _name;
    private string _triggerType;

    /// <summary>
    /// Handed to UpdateData only when the condition view model is first built, so assigning a new
    /// object here later is not seen by that view model.
    /// </summary>
    protected TriggerCondition condition;
    private TriggerConditionSubViewModel _conditionViewModel;
    private bool _conditionViewModelHasChanged;
    private bool _hasChanges;
    private bool _conditionViewModelIsCheckFailed;

    public abstract ImageSource Icon { get; }

    private bool _enabled = true;
    private IEnumerable<ProfileConfigGroup> _configGroups;
    private AbstractConfigProfile _profile;

    protected AbstractTriggerSettings()
    {
    }

    protected abstract IEnumerable<ProfileConfigGroup> CreateConfigGroups();
    public abstract List<ReportItem> GetReportItems(int hierarchie);

    public abstract void WriteToConfig(AbstractServiceConfig config, string path);
    public abstract void ReadToConfig(AbstractServiceConfig config, string path);

    protected Ii18nManager I18nManager
    {
      // Resolved on first use rather than in the constructor, then cached for later calls.
      get { return _i18nManager ?? (_i18nManager = ServiceLocator.Current.GetInstance<Ii18nManager>()); }
    }

    protected IMsgProvider MsgProvider
    {
      get { return _msgProvider ?? (_msgProvider = ServiceLocator.Current.GetInstance<IMsgProvider>()); }
    }

    protected GlobalResourceDictionary Grd
    {
      get { return _grd ?? (_grd = new GlobalResourceDictionary()); }
    }

    protected I18NResourceDictionary Strings
    {
      get
      {
        // ModuleId matches the I18N attribute on this class, so lookups use the same module
        // strings.
        return _strings ?? (_strings = new I18NResourceDictionary()
        {
          ModuleId = "SeldaRen"
        });
      }
    }

    [DisplayName("lblName")]
    [Description("lblName")]
    [Group("TriggerSettings")]
    [Cardinality(30, "ascii")]
    [Order(20)]
    public string Name
    {
      get { return _name; }
      set
      {
        _name = value;
        RaisePropertyChanged(nameof(Name));
        // Runs after the notification, so subclass overrides see the new value already raised.
        OnNameChanged();
      }
    }

    protected virtual void OnNameChanged()
    {
    }

    public string TriggerType
    {
      get { return _triggerType; }
      set
      {
        _triggerType = value;
        RaisePropertyChanged(nameof(TriggerType));
      }
    }

    [DisplayName("lblEnabled")]
    [Description("lblEnabled")]
    [Group("TriggerSettings")]
    [Order(10)]
    public bool Enabled
    {
      get { return _enabled; }
      set
      {
        _enabled = value;
        RaisePropertyChanged(nameof(Enabled));
      }
    }

    public TriggerConditionSubViewModel ConditionViewModel
    {
      get
      {
        if (_conditionViewModel == null)
        {
          this._conditionViewModel = new TriggerConditionSubViewModel();

          // The as-cast gives null when Profile is unset or its context is another type; the view
          // model then stays without data.
          var snapshotServiceService = (Profile?.EditorDeviceContext as SnapshotServiceImpl);
          if (snapshotServiceService != null)
          {
            this._conditionViewModel.UpdateData(snapshotServiceService.GetAvailableConstrainItems(), condition);
          }

          // Subscribed only inside the null check, so the handler is attached once per instance.
          this._conditionViewModel.PropertyChanged += ConditionViewModel_PropertyChanged;
        }
        return _conditionViewModel;
      }
    }

    protected bool ConditionViewModelHasChanged
    {
      get { return _conditionViewModelHasChanged; }
      set
      {
        _conditionViewModelHasChanged = value;
        // Raises HasChanges rather than this property's own name, because the HasChanges getter
        // folds this flag in.
        RaisePropertyChanged(nameof(HasChanges));
      }
    }

    public bool HasChanges
    {
      // For example, with _hasChanges false and a condition edit pending, this returns true;
      // setting HasChanges to false does not clear condition edits.
      get { return _hasChanges || ConditionViewModelHasChanged; }
      protected set
      {
        _hasChanges = value;
        RaisePropertyChanged(nameof(HasChanges));
      }
    }

    protected bool ConditionViewModelIsCheckFailed
    {
      get { return this._conditionViewModelIsCheckFailed; }
      set
      {
        this._conditionViewModelIsCheckFailed = value;
        RaisePropertyChanged(nameof(ConditionViewModelIsCheckFailed));
      }
    }

    private void ConditionViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
    {
      // Only these two notifications are forwarded; other sub view model changes are ignored here.
      if (e.PropertyName == nameof(TriggerConditionSubViewModel.HasChanges))
      {
        ConditionViewModelHasChanged = _conditionViewModel.HasChanges;
      }
      else if (e.PropertyName == nameof(TriggerConditionSubViewModel.IsCheckFailed))
      {
        ConditionViewModelIsCheckFailed = _conditionViewModel.IsCheckFailed;
      }
    }

    public IEnumerable<ProfileConfigGroup> ConfigGroups
    {
      // CreateConfigGroups runs once and its result is reused; if it returns null, it is called
      // again on the next read.
      get { return _configGroups ?? (_configGroups = this.CreateConfigGroups()); }
    }

    public AbstractConfigProfile Profile
    {
      get { return _profile; }
      // No change notification is raised, so bindings to Profile do not refresh.
      set { _profile = value; }
    }
  }

  /// <summary>
  /// Bindable counterpart of ConstrainItem that identifies an event by rack, slot and event id.
  /// </summary>
  public class EventItem : BindableBase
  {
    private string _name;
    public string Name
    {
      get { return _name; }
      set
      {
        _name = value;
        RaisePropertyChanged(nameof(Name));
      }
    }

    private byte _rack;
    public byte Rack
    {
      get { return _rack; }
      set
      {
        _rack = value;
        RaisePropertyChanged("Rack");
      }
    }

    private byte _slot;
    public byte Slot
    {
      get { return _slot; }
      set
      {
        _slot = value;
        RaisePropertyChanged("Slot");
      }
    }

    private byte _eventId;
    public byte EventId
    {
      get { return _eventId; }
      set
      {
        _eventId = value;
        RaisePropertyChanged("EventId");
      }
    }

    private bool _eventInvisible;
    public bool EventInvisible
    {
      get { return this._eventInvisible; }
      set
      {
        _eventInvisible = value;
        RaisePropertyChanged("EventInvisible");
      }
    }

    private IDeviceType _type;
    public IDeviceType Type
    {
      get { return _type; }
      set
      {
        _type = value;
        RaisePropertyChanged("Type");
        // TypeName is derived from Type, so both are raised to refresh its bindings.
        RaisePropertyChanged("TypeName");
      }
    }
    public string TypeName
    {
      get
      {
        // Throws a NullReferenceException if Type has not been set.
        return _type.DisplayName;
      }
    }

    /// <summary>
    /// Compares only rack, slot and event id; Name, Type, visibility and check level are ignored,
    /// and a null argument throws.
    /// </summary>
    public bool RackSlotEventEqual(EventItem obj)
    {
      return Rack == obj.Rack
          && Slot == obj.Slot
          && EventId == obj.EventId;
    }

    /// <summary>
    /// Fully qualified to use the CheckLevel type from CommonDAVFramework.Helper.
    /// </summary>
    private CommonDAVFramework.Helper.CheckLevel _checkLevel;
    public CommonDAVFramework.Helper.CheckLevel CheckLevel
    {
      get { return _checkLevel; }
      set
      {
        this._checkLevel = value;
        this.RaisePropertyChanged(nameof(CheckLevel));
      }
    }
  }
}
