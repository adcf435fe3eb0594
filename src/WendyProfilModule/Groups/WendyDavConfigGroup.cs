/*
 * Builds a profile configuration group that shows one model's settings through two value-list view
 * models, one filtered by a default group pattern and one by a custom group pattern, along with a
 * summary for an overview. The first two constructors chain to the third, which links the check
 * levels, the model change listener and the shared action commands. If a changed model property
 * belongs to a group outside the custom pattern while custom settings are off, the model's custom
 * settings are reset. WendyGroupSummary orders groups by channel and type, and DavGroupSummary
 * wraps each important model property in a WendyDavSummaryProp that refreshes its text when the
 * property changes.
 */
using CommonAdministrativeInterface.Reporting;
using CommonDAVFramework.Attributes;
using CommonDAVFramework.Helper;
using CommonDAVFramework.ViewModel;
using CommonDeviceInterface.Profile;
using CommonServiceLocator;
using CommonUIInterface.GlobalApplicationSettings;
using CommonUIInterfaces.I18n;
using GenericUIModule.ViewModels;
using Prism.Commands;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Input;
using WendyBaseInterface;
using WendyBaseInterface.WendyProfile;
using WendyProfileModule.Interfaces;

namespace WendyProfilModule.Groups {
    /// <summary>
    /// Group whose state is the model, the two pattern strings, and the worst check level of its
    /// two view models.
    /// </summary>
    public class WendyDavConfigGroup : I18nProfileConfigGroup {
        private object _model;
        private string _group;
        private IValueListViewModel _valueListViewModel;
        private IValueListViewModel _valueListViewModelCust;
        private FrameworkElement _ui;
        private ICommand _resetDefaultCmd;
        private string _groupCustomSetting;
        /// <summary>
        /// One command object is shared by both view models, so an action passed to the constructor
        /// is reachable from either list.
        /// </summary>
        private readonly InnerActionCmd _actionCmd;
        public IValueListViewModel ValueListViewModel {
            get { return _valueListViewModel; }
            protected set {
                _valueListViewModel = value;
            }
        }
        public IValueListViewModel ValueListViewModelCust {
            get { return _valueListViewModelCust; }
            protected set {
                _valueListViewModelCust = value;
            }
        }
        /// <summary>
        /// These initializers resolve services before any constructor body runs, so the handler
        /// registered on optParaMgr in the constructor sees a resolved instance.
        /// </summary>
        private readonly Ii18nManager i18nManager = ServiceLocator.Current.GetInstance<Ii18nManager>();
        private readonly IElementListCreator _elementListCreator = ServiceLocator.Current.GetInstance<IElementListCreator>();
        private readonly IOptionalParameterManager optParaMgr = ServiceLocator.Current.GetInstance<IOptionalParameterManager>();
        private string _tabId = "";
        public string TabId {
            get { return _tabId; }
            set {
                this.SetProperty(ref _tabId, value, "TabId");
            }
        }
        /// <summary>
        /// Looks up the notification node keyed by TabId (for TabId "3" the key is
        /// "GUI.Notification.Editor.3"). It returns null unless the model is an IProfilePart whose
        /// profile, editor context and status root all have the expected types.
        /// </summary>
        public AbstractStatusElement EditorNotificationRoot {
            get {
                if (Model is IProfilePart m && m.Profile is AbstractConfigProfile ap) {
                    if (ap.EditorDeviceContext is IStatusRoot esr
                        && esr.StatusRoot is StatusNodeElement sne) {
                        return sne["GUI.Notification.Editor." + TabId];
                    }
                }
                return null;
            }
        }
        /// <summary>
        /// Uses a WendyGroupSummary with no property list, so this group's summary carries no
        /// properties.
        /// </summary>
        public WendyDavConfigGroup(object model, string group, string groupCustom, string moduleID, string displayNameStringId, params ICommand[] actions) : this(model, group, groupCustom, moduleID, displayNameStringId, new WendyGroupSummary(null), actions) { }
        /// <summary>
        /// Fills the summary from the model's important properties within the group pattern and
        /// records column, channel and type, which drive the summary's Order.
        /// </summary>
        public WendyDavConfigGroup(object model, string group, string groupCustom, string moduleID, string displayNameStringId, OverviewColumn colIndex, ChannelEnum channel, GroupType type, params ICommand[] actions) : this(model, group, groupCustom, moduleID, displayNameStringId, new DavGroupSummary(model, group) { Column = colIndex, Channel = channel, Type = type }, actions) { }
        /// <summary>
        /// Both view models get the same model, and each gets its own group filter.
        /// </summary>
        public WendyDavConfigGroup(object model, string group, string groupCustom, string moduleID, string displayNameStringId, WendyGroupSummary groupSummary, params ICommand[] actions) : base(moduleID, displayNameStringId, null, groupSummary) {
            ValueListViewModel = ServiceLocator.Current.GetInstance<IValueListViewModel>();
            ValueListViewModelCust = ServiceLocator.Current.GetInstance<IValueListViewModel>();
            // Both lists share one handler, so a change in either recomputes the combined check
            // level.
            PropertyChangedEventManager.AddHandler(ValueListViewModel, ValueListViewModel_PropertyChanged, nameof(ValueListViewModel.CheckLevel));
            PropertyChangedEventManager.AddHandler(ValueListViewModelCust, ValueListViewModel_PropertyChanged, nameof(ValueListViewModel.CheckLevel));
            // Expand only forwards to optParaMgr, so it has no change notification of its own and
            // relies on this handler.
            PropertyChangedEventManager.AddHandler(optParaMgr, (s, e) => { RaisePropertyChanged(nameof(Expand)); }, nameof(optParaMgr.ShowOptionalParameter));
            ValueListViewModel.Groupfilter = group;
            ValueListViewModelCust.Groupfilter = groupCustom;
            ValueListViewModel.Model = model;
            ValueListViewModelCust.Model = model;
            // Model is set through its setter so that the listener for the model's property
            // changes is attached.
            Model = model;
            Group = group;
            GroupCustomSetting = groupCustom;
            _actionCmd = new InnerActionCmd();
            foreach (var a in actions) {
                _actionCmd.AddCmd(a);
            }
            ValueListViewModel.InnerActionCommand = _actionCmd;
            ValueListViewModelCust.InnerActionCommand = _actionCmd;
            // The measurement name is copied only when it is non-null and the summary is a
            // WendyGroupSummary.
            if (model is IMeasurement meas) {
                if (meas.MeasurementDisplayName != null
                    && GroupSummary is WendyGroupSummary ws) {
                    ws.MeasureName = meas.MeasurementDisplayName;
                }
            }
        }
        /// <summary>
        /// Ignores the sender and takes the worst level of both lists, so one list's good result
        /// cannot hide the other's failure.
        /// </summary>
        private void ValueListViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e) {
            CheckLevel = CheckResult.GetWorst(ValueListViewModelCust.CheckLevel, ValueListViewModel.CheckLevel);
        }
        /// <summary>
        /// The view is built on first access, and InitUi also creates ResetDefaultCmd, so that
        /// command stays null until Ui has been read.
        /// </summary>
        public override FrameworkElement Ui {
            get {
                if (_ui == null) {
                    InitUi();
                }
                return _ui;
            }
        }
        private void InitUi() {
            ResetDefaultCmd = new DelegateCommand(ResetDefault);
            _ui = new WendyDavConfigGroupView() { DataContext = this };
        }
        /// <summary>
        /// The setter detaches the handler from the previous model before attaching it to the new
        /// one, so a replaced model no longer triggers resets. An empty property name subscribes to
        /// every property change.
        /// </summary>
        public object Model {
            get { return _model; }
            protected set {
                if (_model is INotifyPropertyChanged oldC) {
                    PropertyChangedEventManager.RemoveHandler(oldC, BobDavConfigGroup_PropertyChanged, string.Empty);
                }
                _model = value;
                RaisePropertyChanged("Model");
                if (_model is INotifyPropertyChanged newC) {
                    PropertyChangedEventManager.AddHandler(newC, BobDavConfigGroup_PropertyChanged, string.Empty);
                }
            }
        }
        /// <summary>
        /// Finds the changed property on the model's runtime type and reads its GroupAttribute. For
        /// example, group "Alarm" tested against custom pattern "Cust.*" does not match, so with
        /// custom settings off the custom settings are reset. GroupCustomSetting is used as a regex
        /// pattern and must be non-null.
        /// </summary>
        private void BobDavConfigGroup_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e) {
            PropertyInfo pi = e.PropertyName == null ? null : _model.GetType().GetProperty(e.PropertyName);
            if (pi != null) {
                string group = pi.GetAttributeValue<GroupAttribute, string>(ga => ga.Group);
                if (group != null && !Regex.IsMatch(group, GroupCustomSetting) && !UseCustomSettigs) {
                    ResetDefault();
                }
            }
        }
        public string Group {
            get { return _group; }
            protected set {
                _group = value;
                RaisePropertyChanged("Group");
            }
        }

        public ICommand ResetDefaultCmd {
            get { return _resetDefaultCmd; }
            protected set {
                _resetDefaultCmd = value;
                RaisePropertyChanged("ResetDefaultCmd");
            }
        }

        /// <summary>
        /// Does nothing unless the model implements IResetCustomSetting, and then resets only the
        /// settings of Group.
        /// </summary>
        private void ResetDefault() {
            if (Model is IResetCustomSetting rv) {
                rv.ResetCustomSetting(Group);
            }
        }
        public string GroupCustomSetting {
            get { return _groupCustomSetting; }
            protected set {
                _groupCustomSetting = value;
                RaisePropertyChanged("GroupCustomSetting");
            }
        }
        /// <summary>
        /// False for models without IResetCustomSetting, while CustomSettingVisible treats those
        /// same models as visible.
        /// </summary>
        public bool CustomSettingAvailable {
            get {
                return Model is IResetCustomSetting rv && rv.HasCustomSettings(_group);
            }
        }
        /// <summary>
        /// Hidden is used instead of Collapsed, so the element keeps its layout space when the
        /// model reports no custom settings.
        /// </summary>
        public Visibility CustomSettingVisible {
            get {
                if (Model is IResetCustomSetting rv) {
                    if (!rv.HasCustomSettings(_group)) {
                        return Visibility.Hidden;
                    }
                    return Visibility.Visible;
                }
                return Visibility.Visible;
            }
        }
        /// <summary>
        /// CustomSettingVisible is computed from the model without raising notifications itself, so
        /// callers invoke this after the model's custom settings change.
        /// </summary>
        public void RaiseCustomSettingVisibleChanged() {
            RaisePropertyChanged("CustomSettingVisible");
        }

        public ICommand ActionCmd { get { return _actionCmd; } }

        /// <summary>
        /// Models without IResetCustomSetting count as always using custom settings, so the reset
        /// in BobDavConfigGroup_PropertyChanged never runs for them.
        /// </summary>
        public bool UseCustomSettigs {
            get {
                return !(Model is IResetCustomSetting rv) || rv.GetCustomSettings(Group);
            }
            set {
                // The flag is stored on the model before the reset, so a false value takes effect
                // before ResetDefault runs.
                if (Model is IResetCustomSetting rv) {
                    rv.SetCustomSettings(Group, value);
                }
                if (!value) {
                    ResetDefault();
                }
                RaisePropertyChanged("UseCustomSettigs");
            }
        }

        /// <summary>
        /// Inverse view of UseCustomSettigs, so setting it also raises the UseCustomSettigs
        /// notification.
        /// </summary>
        public bool UseDefaultSettigs {
            get { return !UseCustomSettigs; }
            set {
                UseCustomSettigs = !value;
                RaisePropertyChanged("UseDefaultSettigs");
            }
        }

        /// <summary>
        /// State lives in the shared optional parameter manager, so every group using the same
        /// manager expands or collapses together.
        /// </summary>
        public bool Expand {
            get {
                return optParaMgr.ShowOptionalParameter;
            }
            set {
                optParaMgr.ShowOptionalParameter = value;
            }
        }
        /// <summary>
        /// Joins both patterns as a regex alternation, so group "Basic" with custom pattern "Cust"
        /// gives "(Basic)|(Cust)" and the report covers properties of either list.
        /// </summary>
        public override List<ReportItem> GetReportItems(int hierarchie) {
            return ReportItemCreator.GetReportItemList(_model, DisplayName, "(" + Group + ")|(" + GroupCustomSetting + ")", DisplayNameId, UiOrder, 100);
        }
    }
    /// <summary>
    /// Adds a group type and measurement name to the summary and derives the sort order from type
    /// and channel.
    /// </summary>
    public class WendyGroupSummary : GroupSummary {
        public WendyGroupSummary(List<SimpleSummaryProp> propList = null) : base(propList) { }
        private string _measureName;
        /// <summary>
        /// A summary whose type is never set sorts with the Undefined offset of 2000, after every
        /// typed group on the same channel.
        /// </summary>
        private GroupType _type = GroupType.Undefined;

        public GroupType Type {
            get { return _type; }
            set {
                _type = value;
            }
        }

        public string MeasureName {
            get { return _measureName; }
            set {
                _measureName = value;
            }
        }


        /// <summary>
        /// The sort key is the channel number plus a fixed offset per group type. For example,
        /// channel 2 of a Measuring group gives 502, and an Overview group sorts by its channel
        /// alone. RelayCardNetwork (1050) sorts after DigitalOutputMapping (1000). The sum is
        /// UInt16 arithmetic, so values above 65535 wrap.
        /// </summary>
        public override UInt16 Order {
            get {
                UInt16 result = (UInt16)Channel;
                switch (_type) {
                    case GroupType.Basic: result += 100; break;
                    case GroupType.Overview: break;
                    case GroupType.SensorInput: result += 200; break;
                    case GroupType.DigitalInput: result += 400; break;
                    case GroupType.LinearisationInput: result += 300; break;
                    case GroupType.Measuring: result += 500; break;
                    case GroupType.Analysis: result += 600; break;
                    case GroupType.RunUpDown: result += 700; break;
                    case GroupType.CurrentOutput: result += 800; break;
                    case GroupType.DigitalOutput: result += 900; break;
                    case GroupType.RelayCardNetwork: result += 1050; break;
                    case GroupType.DigitalOutputMapping: result += 1000; break;
                    case GroupType.Undefined: result += 2000; break;
                }
                return result;
            }
        }

    }
    /// <summary>
    /// Summary built from the model's properties that are marked important within a group pattern.
    /// </summary>
    public class DavGroupSummary : WendyGroupSummary {
        /// <summary>
        /// The default pattern ".*" matches every group, so all important properties are included.
        /// </summary>
        public DavGroupSummary(object model, string group = ".*") : base(DAVParse(model, group)) { }
        static private List<SimpleSummaryProp> DAVParse(object model, string groupName) {
            // A null model gives an empty summary and skips the element list creator.
            if (model == null) {
                return new List<SimpleSummaryProp>();
            }
            // Only properties whose ImportantAttribute reports IsImportant pass the filter.
            IEnumerable<AbstractValueDescriptorViewModel> vms = ServiceLocator.Current.GetInstance<IElementListCreator>().CreateElementList(model, groupName, p => p.GetAttributeValue<ImportantAttribute, bool>(a => a.IsImportant));
            List<SimpleSummaryProp> davList = new List<SimpleSummaryProp>();
            foreach (AbstractValueDescriptorViewModel vm in vms) {
                davList.Add(new WendyDavSummaryProp(vm));
            }
            return davList;
        }
    }

    /// <summary>
    /// One summary line for a value descriptor; its description, unit and value text follow changes
    /// to the descriptor and its value.
    /// </summary>
    public class WendyDavSummaryProp : SimpleSummaryProp {
        private AbstractValueDescriptorViewModel model;
        private CommonUIInterfaces.I18n.I18NResourceDictionary strings;
        public WendyDavSummaryProp(AbstractValueDescriptorViewModel model) {
            this.model = model;
            // Used only for the disabled label shown while the value is inactive.
            strings = new CommonUIInterfaces.I18n.I18NResourceDictionary() { ModuleId = "WendyProfileModule" };
            // Handlers on the descriptor and on the Value object present at construction both call
            // Update for any property change. The final Update call fills the initial state.
            PropertyChangedEventManager.AddHandler(model, (s, e) => {
                Update();
            }, "");
            PropertyChangedEventManager.AddHandler(model.Value, (s, e) => {
                Update();
            }, "");
            Update();
        }
        private void Update() {
            if (model == null) {
                return;
            }
            Descr = model.DisplayName;
            Unit = model.Unit;
            var val = model.Value;
            // While inactive, the label replaces the value and the unit is cleared, even though
            // Unit was assigned just above.
            if (!val.Active) {
                Value = strings["lblDisabled"] as string;
                Unit = "";
                return;
            }
            // The first matching value type wins. If no type matches, Value keeps its previous
            // content.
            if (val is AbstractBooleanValueGetterSetter absDavBool) {
                Value = absDavBool.Value;
            }
            else if (val is AbstractEnumValueGetterSetter DavEnum) {
                // A null enum gives a null Value, whereas a null selection further down gives an
                // empty string.
                if (DavEnum.Value != null) {
                    Value = DavEnum.Value.EnumDisplayName;
                }
                else {
                    Value = null;
                }
            }
            else if (val is AbstractNumericValueGetterSetter DavNum) {
                Value = DavNum.Value;
            }
            else if (val is AbstractSelectionValueGetterSetter DavSel) {
                if (DavSel.Value == null) {
                    Value = "";
                }
                else {
                    Value = DavSel.Value.SelectionDisplayName;
                }
            }
            else if (val is AbstractStringValueGetterSetter DavStr) {
                Value = DavStr.Value;
            }
        }
    }
}
