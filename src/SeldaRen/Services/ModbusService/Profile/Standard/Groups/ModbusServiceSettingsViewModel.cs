/*
 * Holds the editable settings of a Modbus TCP service in a device profile. These are the on/off
 * switch, the port, a five-address IP whitelist, and a user table of register mappings (Muces)
 * sorted into titled groups. Network settings go to and from a block of an AtgContainer, while
 * groups and mappings go to and from a BsonDocument as numbered dotted keys. Every mapping in
 * Muces is watched by MucePropertyChanged, which re-checks, remaps or reorders the table through
 * RegisterLayoutManager and updates the Ok/Warn/Error level of the mapping config group. Bulk
 * operations detach that handler first and reattach it afterwards, so their own edits don't
 * trigger nested remaps. Group ids are kept in ascending order that matches the register order of
 * the groups.
 */
using CommonAdministrativeInterface.Reporting;
using CommonCalculationInterface;
using CommonDAVFramework.Attributes;
using CommonDAVFramework.Helper;
using CommonDeviceInterface.Device;
using CommonDeviceInterface.Profile;
using CommonDeviceInterfaces.Device;
using CommonServiceLocator;
using CommonUIInterface.Collection;
using CommonUIInterfaces.I18n;
using CommonUIInterfaces.UiMessages;
using DevExpress.Mvvm.Native;
using DevExpress.Mvvm.UI;
using DevExpress.Xpf.Grid;
using DeviceUtilityConfigureModule.Helper;
using GenericUIModule.ViewModels;
using ZalmevanBaseInterface;
using PelraVia.GeneratedCode;
using BsonParser;
using DixonBaseInterface;
using log4net;
using Prism.Commands;
using Prism.Mvvm;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using WendyBaseInterface;
using WendyBaseInterface.Modbus;
using WendyBaseInterface.WendyProfile;
using WendyBaseInterface.WendyProtocol.EnhancedDataExechangeProtocol;
using MelbeNia.TcpPortHelper;
using WendyProfilModule.Groups;
using DravaRia.AtgCommunication;

namespace SeldaRen.Services.ModbusService.Profile.Standard.Groups {
    [I18NAttribute("SeldaRen")]
    public class ModbusServiceSettingsViewModel : BindableBase, IResetCustomSetting, IProfilePart, IModbusServiceSettingsViewModel, IModbusCommands {
        #region Fields
        private static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        /// <summary>
        /// One occupied flag per register from MinRegister to MaxRegister inclusive.
        /// RefreshRegisterLayout rebuilds the flags from Muces, and the add and shift dialogs
        /// receive the list so they can see which registers are free.
        /// </summary>
        private List<ModbusRegOccupied> _ModbusRegisterLayout;
        /// <summary>
        /// Shared by FindRecursiveInRackData to turn a node's value into text that the filter terms
        /// are matched against.
        /// </summary>
        private static StatusValueTypeConverter valConv = new StatusValueTypeConverter();
        /// <summary>
        /// Tracks only the service, port and whitelist properties; changes to mappings and groups
        /// set HasChanges directly instead.
        /// </summary>
        private ChangeDetector<ModbusServiceSettingsViewModel> _changeDetector;

        private int _addModbusUserCfgGroupStart;
        private int _addModbusUserCfgGroupEnd;

        private int _defaultStringSize;

        private string _addModbusUserCfgGroupTitle;

        /// <summary>
        /// Id given to the first group when none exist is this plus _groupIndexStep, that is
        /// 2100000; each group appended later adds another 100000 to the last id.
        /// </summary>
        private const int _groupStartIndex = 2000000;
        private const int _groupIndexStep = 100000;
        /// <summary>
        /// Lower bound used when a group is inserted before the first one: the new id lies halfway
        /// between it and the first id, e.g. 2100000 - (2100000 - 10000) / 2 = 1055000.
        /// </summary>
        private const int _groupMinIndex = 10000;

        /// <summary>
        /// Supplies the profile name, the invalid-IP message and the texts passed to the port
        /// check.
        /// </summary>
        protected I18NResourceDictionary i18nString = new I18NResourceDictionary { ModuleId = "SharedDictionaries_Gobal" };

        public ModbusServiceProfileRanges _modbusRanges = new ModbusServiceProfileRanges();
        #endregion

        #region Dialog Fields
        /// <summary>
        /// Set only while OnEditGroupTitle shows its dialog, and null otherwise.
        /// </summary>
        private IMsgResultInterface _dlgAddModbusUserConfigGroup;
        #endregion
        /// <summary>
        /// Vertical scrollbar of the grid, found once the grid has loaded; its enabled state drives
        /// AdditionalDropAreaVisibility.
        /// </summary>
        private ScrollBar scrollbar;
        private int? _selectedGroupId;

        public String ProfileName { get; private set; }

        public IModbusRegisterRanges modbusRegisterRanges {
            get {
                return _modbusRanges;
            }
        }

        #region constructor
        /// <summary>
        /// constructor.
        /// </summary>
        public ModbusServiceSettingsViewModel() {
            // The detector records its originals here, before Port is set to 502 below;
            // ReadFromContainer records them again after loading.
            InitChangeDetector();

            // Overrides the 4711 field initializer of _port.
            Port = 502;

            this._addModbusUserCfgGroupStart = _modbusRanges.MinRegister;
            this._addModbusUserCfgGroupEnd = _modbusRanges.MaxRegister;
            _ModbusRegisterLayout = new List<ModbusRegOccupied>();
            // Both ends are included, so a range of N registers yields N entries, all free at
            // first.
            for (int i = _addModbusUserCfgGroupStart; i <= _addModbusUserCfgGroupEnd; i++) {
                _ModbusRegisterLayout.Add(new ModbusRegOccupied { RegisterNumber = i, Occupied = false });
            }
            // Must exist before any filter runs, because RackDataFilter and CreateDeviceDataTree
            // clear and refill it.
            _filteredRackDataItems = new ComparableObservableCollection<StatusNodeTree>();
            this._addModbusUserCfgGroupTitle = "";
            this._defaultStringSize = 30;

            this.DeleteModbusUserConfigGroup = new DelegateCommand(OnDeleteModbusUserConfigGroup, OnCanDeleteModbusUserConfigGroup);
            this.DeleteMuces = new DelegateCommand(OnDeleteMuces, OnCanDeleteMuces);
            this.FilterRackData = new DelegateCommand(OnFilterRackData, OnCanFilterRackData);
            this.CompressModbusGroups = new DelegateCommand(OnCompressModbus, OnCanCompressModbus);
            this.AddModbusUserConfigurationGroup = new DelegateCommand(OnAddModbusUserConfigurationGroup, OnCanAddModbusUserConfigurationGroup);
            this.EditGroupTitle = new DelegateCommand(OnEditGroupTitle, OnCanEditGroupTitle);
            this.ShiftModbusGroup = new DelegateCommand(OnShiftModbusGroup, OnCanShiftModbusGroup);

            this._dlgAddModbusUserConfigGroup = null;

            // Selection changes re-evaluate DeleteMuces and AddModbusUserConfigurationGroup, whose
            // can-execute depends on what is selected.
            _selectedMuces.CollectionChanged += _selectedMuces_CollectionChanged;

            this._groups = new ObservableCollection<MuceGroup>();
            this._groups.CollectionChanged += OnGroupCollectionChanged;

            _muces = new ObservableCollection<AbstractModbusUserCfgElement>();
            // From now on every added mapping gets this view model as Parent and is watched by
            // MucePropertyChanged.
            this._muces.CollectionChanged += MucesCollectionChanged;

            this.GridSelectionChangedCmd = new DevExpress.Mvvm.DelegateCommand<object>(this.GridSelectionChanged);

            this.GridLoadedCmd = new DevExpress.Mvvm.DelegateCommand<object>(this.GridLoaded);

            // The display name comes from the shared dictionary, not the module one.
            ProfileName = i18nString[@"lblModbusStandardName"] as string;
        }
        #endregion

        #region GridFunktions
        public DevExpress.Mvvm.DelegateCommand<object> GridLoadedCmd { get; }

        /// <summary>
        /// Expects targeGrid to be set before the grid's Loaded command fires. It finds the
        /// template part named PART_VerticalScrollBar and shows the additional drop area only while
        /// that scrollbar is enabled.
        /// </summary>
        private void GridLoaded(object obj) {
            this.scrollbar = LayoutTreeHelper.GetVisualChildren(this.targeGrid).OfType<ScrollBar>().FirstOrDefault(el => el.Name == "PART_VerticalScrollBar");
            this.scrollbar.IsEnabledChanged += Scrollbar_IsEnabledChanged;
            this.AdditionalDropAreaVisibility = this.scrollbar.IsEnabled ? Visibility.Visible : Visibility.Collapsed;
        }

        /// <summary>
        /// Keeps the drop area in step with later enable/disable changes of the scrollbar.
        /// </summary>
        private void Scrollbar_IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e) {
            this.AdditionalDropAreaVisibility = ((bool)e.NewValue) ? Visibility.Visible : Visibility.Collapsed;
        }

        private Visibility _additionalDropAreaVisibility = Visibility.Collapsed;

        public Visibility AdditionalDropAreaVisibility {
            get { return this._additionalDropAreaVisibility; }
            set {
                this._additionalDropAreaVisibility = value;
                this.RaisePropertyChanged(nameof(this.AdditionalDropAreaVisibility));
            }
        }

        /// <summary>
        /// get tagert grid.
        /// </summary>
        public GridControl targeGrid {
            get; set;
        }

        /// <summary>
        /// refresh grid.
        /// </summary>
        public DevExpress.Mvvm.DelegateCommand<object> GridSelectionChangedCmd { get; }

        /// <summary>
        /// Allows either a single group row or any number of data rows to be selected. A mix of
        /// group and data rows, or two or more group rows, collapses the selection to the focused
        /// row; e.g. one group row plus two data rows becomes just the focused row.
        /// </summary>
        private void GridSelectionChanged(object obj) {
            if (this.targeGrid != null) {
                int[] selectedRows = this.targeGrid.GetSelectedRowHandles();

                if ((selectedRows.Any(x => this.targeGrid.IsGroupRowHandle(x)) && selectedRows.Any(y => !this.targeGrid.IsGroupRowHandle(y))) || selectedRows.Count(x => this.targeGrid.IsGroupRowHandle(x)) > 1) {
                    this.targeGrid.UnselectAll();
                    this.targeGrid.SelectItem(this.targeGrid.View.FocusedRowHandle);
                }
            }
        }
        #endregion

        #region GroupMemberships of MUCEs

        /// <summary>
        /// Is the Currently selected GroupId.
        /// If null nothing selected.
        /// </summary>
        public int? SelectedGroupId {
            get {
                return _selectedGroupId;
            }
            set {
                // Only a real change notifies; the four group commands are re-evaluated because
                // each depends on having a positive selected id.
                if (this._selectedGroupId != value) {
                    this._selectedGroupId = value;
                    this.RaisePropertyChanged(nameof(this.SelectedGroupId));
                    (this.EditGroupTitle as DelegateCommand)?.RaiseCanExecuteChanged();
                    (this.CompressModbusGroups as DelegateCommand)?.RaiseCanExecuteChanged();
                    (this.ShiftModbusGroup as DelegateCommand)?.RaiseCanExecuteChanged();
                    (this.DeleteModbusUserConfigGroup as DelegateCommand)?.RaiseCanExecuteChanged();
                }
            }
        }

        /// <summary>
        /// Starts at -1 because there are no groups at construction; OnGroupCollectionChanged keeps
        /// it at 0 whenever at least one group exists.
        /// </summary>
        private int _groupingIndex = -1;

        /// <summary>
        /// if no group defined -1.
        /// else 0
        /// </summary>
        public int GroupingIndex {
            get {
                return this._groupingIndex;
            }
            set {
                if (this._groupingIndex != value) {
                    this._groupingIndex = value;
                    this.RaisePropertyChanged(nameof(this.GroupingIndex));
                }
            }
        }

        /// <summary>
        /// Triggered every time the group collection changes.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnGroupCollectionChanged(object sender, NotifyCollectionChangedEventArgs e) {
            // After first initialisation groups.count==0, this means don't display grouping column.
            if (this._groups.Count == 0) {
                this.GroupingIndex = -1;
                return;
            }
            // Any non-empty group list shows the grouping column.
            this.GroupingIndex = 0;
        }

        private ObservableCollection<MuceGroup> _groups;
        public ObservableCollection<MuceGroup> Groups {
            get {
                return this._groups;
            }
        }

        /// <summary>
        /// On Add, each new mapping gets this view model as Parent and is subscribed, and then
        /// empty groups are pruned. On Remove, the mapping is only unsubscribed; callers that
        /// remove mappings prune groups themselves. Every change, whatever its action, re-evaluates
        /// the check level, refreshes MappingCount and DropAllowed and marks the profile changed.
        /// Note that the remove/insert pairs in MucePropertyChanged pass through here too.
        /// </summary>
        private void MucesCollectionChanged(object sender, NotifyCollectionChangedEventArgs e) {
            if (e.Action == NotifyCollectionChangedAction.Add) {
                foreach (var item in e.NewItems) {
                    item.DoIfNotNull(i => (i as AbstractModbusUserCfgElement).Parent = this);
                    item.DoIfNotNull(i => (i as AbstractModbusUserCfgElement).PropertyChanged += MucePropertyChanged);
                }

                this.DeleteEmptyGroups();
            }

            if (e.Action == NotifyCollectionChangedAction.Remove) {
                foreach (var item in e.OldItems) {
                    (item as AbstractModbusUserCfgElement).PropertyChanged -= MucePropertyChanged;
                }
            }

            this.DoSetCheckLevel();
            this.RaisePropertyChanged(nameof(this.MappingCount));
            this.RaisePropertyChanged(nameof(this.DropAllowed));
            this.HasChanges = true;
        }
        /// <summary>
        /// Count of MUCEs defined.
        /// </summary>
        public int MappingCount {
            get {
                // Counts every element, including dummy elements.
                return _muces.Count();
            }
        }
        /// <summary>
        /// Decides if it is allowed to drop any number of items.
        /// </summary>
        public bool DropAllowed {
            // With 1000 mappings a drop is refused unless the user is only reordering rows that
            // are already assigned, which leaves the count unchanged.
            get {
                return MappingCount < this.MappingCountMax
                    || UserIsCurrentlyReorderingAlreadyAssignedItems;
            }
        }
        public int MappingCountMax {
            get;
        } = 1000;

        private bool _userIsCurrentlyReorderingAlreadyAssignedItems = false;
        /// <summary>
        /// True while the user reorders items that are already assigned.
        /// </summary>
        public bool UserIsCurrentlyReorderingAlreadyAssignedItems {
            get {
                return _userIsCurrentlyReorderingAlreadyAssignedItems;
            }
            set {
                this._userIsCurrentlyReorderingAlreadyAssignedItems = value;
                this.RaisePropertyChanged(nameof(this.UserIsCurrentlyReorderingAlreadyAssignedItems));
            }
        }

        /// <summary>
        /// Deletes all empty groups
        /// </summary>
        private void DeleteEmptyGroups() {
            List<int> idsOfEmptyGroups = new List<int>();
            do {
                if (idsOfEmptyGroups.Count > 0) {
                    idsOfEmptyGroups.Clear();
                }
                foreach (MuceGroup group in _groups) {
                    // The null-conditional lets null entries in Muces count as belonging to no
                    // group.
                    if (!_muces.Where(m => m?.GroupId == group.Id).Any()) {
                        idsOfEmptyGroups.Add(group.Id);
                        break;
                    }
                }
                if (idsOfEmptyGroups.Count > 0) {
                    // SingleOrDefault throws if two groups share the same id.
                    var DeleteGroup = _groups.Where(g => g.Id == idsOfEmptyGroups[0]).SingleOrDefault();
                    _groups.Remove(DeleteGroup);
                }
            } while (idsOfEmptyGroups.Count > 0);
        }
        #endregion

        #region Register mapping
        /// <summary>
        /// Remaps register addresses of all mappings through RegisterLayoutManager, with Complete
        /// passed through to RemapModbusRegister. Handlers are detached first, so the StartRegister
        /// and state changes made by the remap don't re-enter MucePropertyChanged. Exceptions are
        /// logged and not rethrown. The finally block always reattaches the handlers and refreshes
        /// the grid.
        /// </summary>
        public void DoRemappingOfRegisterLayout(bool Complete = false) {
            if (Log.IsDebugEnabled) {
                Log.DebugFormat(">{0}(Complete: {1})", MethodBase.GetCurrentMethod().Name, Complete);
            }
            try {
                foreach (AbstractModbusUserCfgElement item in this._muces) {
                    item.PropertyChanged -= MucePropertyChanged;
                }
                RegisterLayoutManager rm = new RegisterLayoutManager(this._muces, this._modbusRanges);
                rm.RemapModbusRegister(Complete);
                this.DoSetCheckLevel();

                foreach (MuceGroup g in this.Groups) {
                    // Calls ForceGroupIdUpdate on the first mapping of each group, in collection
                    // order, after the remap has moved registers.
                    this._muces.Where(d => d.GroupId == g.Id).FirstOrDefault()?.ForceGroupIdUpdate();
                }
            } catch (Exception ex) {
                Log.Error(ex, ex);
            } finally {
                foreach (AbstractModbusUserCfgElement item in this._muces) {
                    item.PropertyChanged += MucePropertyChanged;
                }
                this.targeGrid?.RefreshData();
                if (Log.IsDebugEnabled) {
                    Log.Debug("<" + MethodBase.GetCurrentMethod().Name);
                }
            }
        }

        /// <summary>
        /// Runs RegisterLayoutManager's consistency check with the handlers detached, so the states
        /// it writes don't call back into MucePropertyChanged.
        /// </summary>
        public void ConsistencyCheck() {
            foreach (AbstractModbusUserCfgElement item in this._muces) {
                item.PropertyChanged -= MucePropertyChanged;
            }

            RegisterLayoutManager rm = new RegisterLayoutManager(this._muces, this._modbusRanges);
            rm.ConsistencyCheck();

            foreach (AbstractModbusUserCfgElement item in this._muces) {
                item.PropertyChanged += MucePropertyChanged;
            }
        }

        /// <summary>
        /// Does nothing until CreateConfigGroups has created the mapping config group. All mappings
        /// Valid, which includes an empty table, gives Ok. Any Intersection, RegisterOutOfRange,
        /// TypeChanged or UnKnownReason gives Error. Anything else, e.g. one Missing among Valid
        /// ones, gives Warn.
        /// </summary>
        public void DoSetCheckLevel() {
            if (Log.IsDebugEnabled) {
                Log.Debug(">" + MethodBase.GetCurrentMethod().Name);
            }
            try {
                if (this._modbusUserConfigurationConfigGroup == null) {
                    return;
                }

                if (this._muces.All(m => m.ValidityState == MuceState.Valid)) {
                    this._modbusUserConfigurationConfigGroup.CheckLevel = CheckLevel.Ok;
                    return;
                }

                if (this._muces.Any(m => m.ValidityState == MuceState.Intersection
                    || m.ValidityState == MuceState.RegisterOutOfRange
                    || m.ValidityState == MuceState.TypeChanged
                    || m.ValidityState == MuceState.UnKnownReason)) {
                    this._modbusUserConfigurationConfigGroup.CheckLevel = CheckLevel.Error;
                    return;
                }

                this._modbusUserConfigurationConfigGroup.CheckLevel = CheckLevel.Warn;
            } finally {
                if (Log.IsDebugEnabled) {
                    Log.Debug("<" + MethodBase.GetCurrentMethod().Name);
                }
            }
        }

        /// <summary>
        /// Central reaction to an edit of one mapping. A text mapping's Size change remaps. A bool
        /// mapping's BitPos change moves it within Muces so that bools sharing a start register
        /// stay in bit order, then remaps and reselects it. Most other edits run ConsistencyCheck,
        /// validity changes recompute the check level, and group, register or size edits refresh
        /// the group display. Every edit except a validity update marks HasChanges.
        /// </summary>
        private void MucePropertyChanged(object sender, PropertyChangedEventArgs e) {
            if (sender is TextModbusUserCfgElement) {
                if (e.PropertyName.Equals(nameof(AbstractModbusUserCfgElement.Size))) {
                    this.DoRemappingOfRegisterLayout();
                }
            }
            var _curBoolModbusUserCfgElement = sender as BoolModbusUserCfgElement;
            if (_curBoolModbusUserCfgElement != null) {
                if (e.PropertyName.Equals(nameof(BoolModbusUserCfgElement.BitPos))) {
                    int myOldPosition = this._muces.IndexOf(_curBoolModbusUserCfgElement);
                    int myNewPosition = myOldPosition;
                    //Detect other BitPosition in current StartRegister
                    var BiggerBitPos = _muces.Where(m => { if (m.StartRegister == _curBoolModbusUserCfgElement.StartRegister) return (m as IBitPositioning)?.BitPos < _curBoolModbusUserCfgElement.BitPos; return false; }).LastOrDefault();
                    if (BiggerBitPos != null) {
                        myNewPosition = this._muces.IndexOf(BiggerBitPos);
                        // Always true for a match found above, so the target becomes the slot
                        // after that mapping.
                        if ((BiggerBitPos as IBitPositioning)?.BitPos < _curBoolModbusUserCfgElement.BitPos) {
                            myNewPosition++;
                        }
                    } else {
                        // No lower bit exists, so the mapping goes at the first other mapping with
                        // the same bit, or failing that at the first one with a higher bit.
                        var EqualBitPos = _muces.Where(m => { if (m.StartRegister == _curBoolModbusUserCfgElement.StartRegister) return (m as IBitPositioning)?.BitPos == _curBoolModbusUserCfgElement.BitPos && m != _curBoolModbusUserCfgElement; return false; }).FirstOrDefault();

                        if (EqualBitPos == null) {
                            EqualBitPos = _muces.Where(m => { if (m.StartRegister == _curBoolModbusUserCfgElement.StartRegister) return (m as IBitPositioning)?.BitPos >= _curBoolModbusUserCfgElement.BitPos && m != _curBoolModbusUserCfgElement; return false; }).FirstOrDefault();
                        }

                        if (EqualBitPos != null) {
                            myNewPosition = this._muces.IndexOf(EqualBitPos);
                        }
                    }
                    // Moving up, the index is still correct after removal. The Remove and Insert
                    // each pass through MucesCollectionChanged, which unsubscribes and then
                    // resubscribes the mapping.
                    if (myNewPosition < myOldPosition) {
                        this._muces.Remove(_curBoolModbusUserCfgElement);
                        this._muces.Insert(myNewPosition, _curBoolModbusUserCfgElement);
                    }
                    // Moving down, removal shifts every later index down by one, hence the
                    // decrement. E.g. old index 2 and target after index 5 give 6; after removal
                    // that mapping sits at 4, and inserting at 5 puts the moved one right after
                    // it.
                    if (myNewPosition > myOldPosition) {
                        this._muces.Remove(_curBoolModbusUserCfgElement);
                        myNewPosition--;
                        this._muces.Insert(myNewPosition, _curBoolModbusUserCfgElement);
                    }
                    // The reorder changes register order, so registers are remapped, and the
                    // mapping is reselected because the remove and insert drop it from the grid
                    // selection.
                    this.DoRemappingOfRegisterLayout();

                    if (targeGrid != null)
                        targeGrid.SelectedItem = _curBoolModbusUserCfgElement;
                }
            }

            // Changes to IsValid, ValidityState and GroupId don't start a consistency check; every
            // other property does.
            if (!(e.PropertyName.Equals(nameof(AbstractModbusUserCfgElement.IsValid))
                || e.PropertyName.Equals(nameof(AbstractModbusUserCfgElement.ValidityState))
                || e.PropertyName.Equals(nameof(AbstractModbusUserCfgElement.GroupId)))) {
                this.ConsistencyCheck();
            }

            if (e.PropertyName.Equals(nameof(AbstractModbusUserCfgElement.ValidityState))
                || e.PropertyName.Equals(nameof(AbstractModbusUserCfgElement.IsValid))) {
                this.DoSetCheckLevel();
            }

            if (e.PropertyName.Equals(nameof(AbstractModbusUserCfgElement.GroupId))
                || e.PropertyName.Equals(nameof(AbstractModbusUserCfgElement.StartRegister))
                || e.PropertyName.Equals(nameof(AbstractModbusUserCfgElement.Size))) {
                // A Size change remaps because later mappings may need to move.
                if (e.PropertyName.Equals(nameof(AbstractModbusUserCfgElement.Size))) {
                    this.DoRemappingOfRegisterLayout();
                }
                // A changed start register may place the mapping under a different group, so its
                // own group id is refreshed first.
                if (e.PropertyName.Equals(nameof(AbstractModbusUserCfgElement.StartRegister)) && sender is AbstractModbusUserCfgElement) {
                    (sender as AbstractModbusUserCfgElement).ForceGroupIdUpdate();
                }

                // The first mapping of the sender's group is refreshed with its handler detached,
                // so the notifications from ForceGroupIdUpdate don't re-enter this method. The
                // cast assumes the sender is an AbstractModbusUserCfgElement.
                if (this._groups.Count > 0) {
                    var selectedGroupId = (sender as AbstractModbusUserCfgElement).GroupId;
                    var firstItemOfGroup = _muces.Where(a => a.GroupId == selectedGroupId).FirstOrDefault();

                    if (firstItemOfGroup != null) {
                        firstItemOfGroup.PropertyChanged -= MucePropertyChanged;
                        firstItemOfGroup?.ForceGroupIdUpdate();
                        firstItemOfGroup.PropertyChanged += MucePropertyChanged;
                    }
                }
            }

            // Validity results are computed, not user edits, so only they leave HasChanges
            // untouched.
            if (!(e.PropertyName.Equals(nameof(AbstractModbusUserCfgElement.ValidityState))
                || e.PropertyName.Equals(nameof(AbstractModbusUserCfgElement.IsValid)))) {
                this.HasChanges = true;
            }
        }

        private void _selectedMuces_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e) {
            (this.DeleteMuces as DelegateCommand)?.RaiseCanExecuteChanged();
            (this.AddModbusUserConfigurationGroup as DelegateCommand)?.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Needs at least one selected mapping, and refuses when any selected one is a
        /// DummyModbusUserCfgElement.
        /// </summary>
        private bool OnCanDeleteMuces() {
            if (this._selectedMuces.Count == 0)
                return false;

            if (this._selectedMuces.Any(m => m is DummyModbusUserCfgElement))
                return false;

            return true;
        }

        /// <summary>
        /// The loop ends only once SelectedMuces is empty. Nothing in this method removes from it,
        /// so it depends on removal from Muces also clearing the selection. Removal does not prune
        /// groups, so that is done here, followed by a refresh of the first mapping of each
        /// remaining group.
        /// </summary>
        private void OnDeleteMuces() {
            while (this._selectedMuces.Count > 0) {
                this._muces.Remove(this._selectedMuces[0]);
            }
            DeleteEmptyGroups();

            foreach (var g in this._groups) {
                _muces.Where(d => d.GroupId == g.Id).FirstOrDefault()?.ForceGroupIdUpdate();
            }
        }

        #endregion

        #region modbus group operations
        /// <summary>
        /// Needs a selected group with a positive id. Mappings read without a group key get id 0,
        /// and those cannot be shifted.
        /// </summary>
        private bool OnCanShiftModbusGroup() {
            if (_selectedGroupId != null)
                return _selectedGroupId > 0;
            else
                return false;
        }

        /// <summary>
        /// Moves every mapping of the selected group by the same register offset chosen in a
        /// dialog. If the group then lands between other groups, it is recreated with a new ordered
        /// id and its old title.
        /// </summary>
        private void OnShiftModbusGroup() {
            IMsgProvider msgProvider = ServiceLocator.Current.GetInstance<IMsgProvider>();
            I18NResourceDictionary resDict = new I18NResourceDictionary { ModuleId = "SeldaRen" };
            int oldGroupId = Convert.ToInt32(this._selectedGroupId);
            try {
                // A deferred query that is re-run on each use, so it always reflects the current
                // GroupId values.
                var groupElements = this._muces.Where(g => g.GroupId == oldGroupId);

                // The span runs from the lowest start to the highest end. E.g. mappings at 100
                // (size 2) and 105 (size 1) give 100..105, so Length is 6. An empty group makes
                // Min throw InvalidOperationException, which is caught and logged below.
                int CurrentStartRegister = groupElements.Min(m => m.StartRegister);
                int EndRegister = groupElements.Max(m => m.StartRegister + m.Size - 1);

                RefreshRegisterLayout();
                // The group's own registers are marked free, so the dialog lets the group overlap
                // its current place.
                _ModbusRegisterLayout.Where(rn => rn.RegisterNumber >= CurrentStartRegister && rn.RegisterNumber <= EndRegister)
                    .ForEach(x => x.Occupied = false);

                ShiftModbusGroupDialog dialog = new ShiftModbusGroupDialog();
                ShiftModbusGroupVM viewmodel = new ShiftModbusGroupVM(this._ModbusRegisterLayout, dialog, _modbusRanges);
                viewmodel.startRegister = CurrentStartRegister;
                viewmodel.Length = EndRegister - CurrentStartRegister + 1;
                dialog.DataContext = viewmodel;
                if (msgProvider.ShowModalMsg(resDict[@"lblMoveGroup"] as string, dialog, ButtonSetEnum.OkCancel, ErrorLevelEnum.Info) != ResultEnum.Ok) {
                    return;
                }

                int newStartReg = viewmodel.startRegister;
                int offset = newStartReg - CurrentStartRegister;

                MuceGroup groupWhereToBeInsertBefore = null;
                // Moving to higher registers: picks the last other group, in list order, whose
                // first register is below the new start.
                if (offset > 0) {     // going down
                    foreach (var group in this._groups) {
                        if (group.Id != oldGroupId) {
                            int startreg = _muces.Where(g => g.GroupId == group.Id).Min(m => m.StartRegister);
                            if (startreg < newStartReg)
                                groupWhereToBeInsertBefore = group;
                        }
                    }
                } else {
                    // Moving to lower registers, or not moving: picks the first other group whose
                    // first register lies above the new start.
                    foreach (var group in this._groups) {
                        if (group.Id != oldGroupId) {
                            int startreg = _muces.Where(g => g.GroupId == group.Id).Min(m => m.StartRegister);
                            if (newStartReg < startreg) {
                                groupWhereToBeInsertBefore = group;
                                break;
                            }
                        }
                    }
                }

                // Each assignment raises MucePropertyChanged, which runs the consistency check and
                // refreshes group ids per mapping.
                foreach (AbstractModbusUserCfgElement muce in groupElements) {
                    muce.StartRegister += offset;
                }

                // A group has to be recreated to take a position matching its new registers.
                // BuildNewGroup runs after the shift, and its strict comparison skips the old
                // group, whose start now equals newStartReg.
                if (groupWhereToBeInsertBefore != null) {
                    AddModbusGroupVM addModbusGroupVM = new AddModbusGroupVM(this._ModbusRegisterLayout, this._modbusRanges);
                    addModbusGroupVM.startRegister = newStartReg;
                    MuceGroup newGroup = BuildNewGroup(addModbusGroupVM);
                    var oldGroup = _groups.Where(g => g.Id == oldGroupId).SingleOrDefault();
                    newGroup.Title = oldGroup.Title;
                    foreach (var item in groupElements) {
                        item.GroupId = newGroup.Id;
                    }

                    this._groups.Remove(oldGroup);

                    // Group row handles in the grid are negative, so the group at list index i is
                    // addressed as -(i + 1).
                    var inx = this._groups.IndexOf(newGroup) + 1;

                    this.targeGrid.ExpandGroupRow(-inx);
                    this.SelectedGroupId = newGroup.Id;
                    this.targeGrid.UnselectAll();
                    this.targeGrid.SelectItem(-inx);

                } else {
                    // The group keeps its id, so its row is re-expanded in place. First throws
                    // InvalidOperationException if the group is empty, and that exception is
                    // logged by the catch.
                    var firstGroup = this._groups.Where(g => g.Id == this._muces.Where(m => m.GroupId == oldGroupId).First().GroupId).FirstOrDefault();

                    if (firstGroup != null) {
                        int inx = this._groups.IndexOf(firstGroup) + 1;
                        this.targeGrid.ExpandGroupRow(-inx);
                    }
                }
                this.targeGrid.RefreshData();
                this.DoSetCheckLevel();
            } catch (System.InvalidOperationException e) {
                Log.Error(e, e);
            }
        }


        /// <summary>
        /// Splitting starts at exactly one selected mapping.
        /// </summary>
        private bool OnCanAddModbusUserConfigurationGroup() {
            return this.SelectedMuces.Count == 1;
        }

        /// <summary>
        /// Splits a group at the selected mapping. After the dialog is confirmed, a new group is
        /// created at the chosen start register, and the selected mapping plus every mapping after
        /// it in group order is moved into it. The move stops at the first mapping of the next
        /// higher group. The grid is refreshed even when the dialog is cancelled.
        /// </summary>
        private void OnAddModbusUserConfigurationGroup() {
            IMsgProvider msgProvider = ServiceLocator.Current.GetInstance<IMsgProvider>();
            I18NResourceDictionary resDict = new I18NResourceDictionary { ModuleId = "SeldaRen" };

            RefreshRegisterLayout();

            AddModbusGroupDialog dialog = new AddModbusGroupDialog();
            AddModbusGroupVM viewmodel = new AddModbusGroupVM(this._ModbusRegisterLayout, dialog, this._modbusRanges);
            viewmodel.startRegister = this._selectedMuces[0].StartRegister;
            dialog.DataContext = viewmodel;
            var GroupIdOfSplittedGroup = this._selectedMuces[0].GroupId;

            if (msgProvider.ShowModalMsg(resDict[@"lblSplitGroup"] as string, dialog, ButtonSetEnum.OkCancel, ErrorLevelEnum.Info) == ResultEnum.Ok) {
                MuceGroup mg = BuildNewGroup(viewmodel);

                // Relies on _groups staying in ascending id order, so the first group found here
                // is the next one up.
                var groupsAfterInsert = this._groups.Where(gi => gi.Id > mg.Id);

                if (groupsAfterInsert.Any()) {
                    MuceGroup upperGroup = groupsAfterInsert.First();
                    // OrderBy is stable, so within a group the collection order is kept. E.g.
                    // groups 2100000 [A, B, C] and 2200000 [D]: selecting B with a new id of
                    // 2150000 moves B and C and stops at D.
                    var orderedGroupItems = this._muces.OrderBy(g => g.GroupId).ToList();
                    int idx = orderedGroupItems.IndexOf(this._selectedMuces[0]);
                    for (int i = idx; i < orderedGroupItems.Count; i++) {
                        if (orderedGroupItems[i].GroupId == upperGroup.Id) {
                            break;
                        }
                        orderedGroupItems[i].GroupId = mg.Id;
                    }
                } else {
                    var orderedGroupItems = this._muces.OrderBy(g => g.GroupId).ToList();
                    int idx = orderedGroupItems.IndexOf(this._selectedMuces[0]);
                    for (int i = idx; i < orderedGroupItems.Count; i++) {
                        orderedGroupItems[i].GroupId = mg.Id;
                    }
                }
                // Refreshes the group that was split, which may keep its first mapping.
                this._muces.FirstOrDefault(x => x.GroupId == GroupIdOfSplittedGroup)?.ForceGroupIdUpdate();

            }
            this.targeGrid.RefreshData();
        }

        /// <summary>
        /// Creates and inserts a group positioned by register. The new group goes before the first
        /// group, in list order, whose lowest start register is above fromRegister; groups without
        /// mappings are skipped. Its id is the midpoint of its neighbours' ids, or lies between
        /// 10000 and the first id when inserted at the front. Otherwise it is appended with the
        /// last id plus 100000, or 2100000 when there are no groups. E.g. between 2100000 and
        /// 2200000 the new id is 2150000, which keeps ids ascending in list order.
        /// </summary>
        public MuceGroup BuildNewGroup(int fromRegister, string title) {
            MuceGroup newGroup = null;
            int lowerGroupIndex = -1; // if this stays -1, then no Lower Group exist, the new group would be the last

            foreach (MuceGroup group in this._groups) {
                if (this._muces.Any(g => g.GroupId == group.Id)) {
                    int startReg = this._muces.Where(g => g.GroupId == group.Id).Min(m => m.StartRegister);
                    if (fromRegister < startReg) {
                        lowerGroupIndex = this._groups.IndexOf(group);
                        break;
                    }
                }

            }

            // Add new group, insert a needed to keep order in a new index in the list
            if (lowerGroupIndex >= 0) {
                var newIdx = -1;
                if (lowerGroupIndex == 0) {
                    newIdx = this._groups[lowerGroupIndex].Id - (this._groups[lowerGroupIndex].Id - _groupMinIndex) / 2;
                } else {
                    newIdx = this._groups[lowerGroupIndex - 1].Id + (this._groups[lowerGroupIndex].Id - this._groups[lowerGroupIndex - 1].Id) / 2;
                }
                newGroup = new MuceGroup { Id = newIdx, Title = title };
                this._groups.Insert(lowerGroupIndex, newGroup);
            } else { // highest position in array
                int lowerId = 0;
                if (this._groups.Any()) {
                    lowerId = this._groups[this._groups.Count - 1].Id;
                } else {
                    lowerId = _groupStartIndex;
                }
                newGroup = new MuceGroup { Id = lowerId + _groupIndexStep, Title = title };
                this._groups.Add(newGroup);
            }

            return newGroup;
        }

        /// <summary>
        /// Same placement and id rule as the public overload, with the start register and the title
        /// taken from the dialog view model.
        /// </summary>
        private MuceGroup BuildNewGroup(AddModbusGroupVM viewModel) {
            MuceGroup newGroup = null;
            int lowerGroupIndex = -1; // if this stays -1, then no Lower Group exist, the new group would be the last

            foreach (MuceGroup group in this._groups) {
                if (this._muces.Any(g => g.GroupId == group.Id)) {
                    int startReg = this._muces.Where(g => g.GroupId == group.Id).Min(m => m.StartRegister);
                    if (viewModel.startRegister < startReg) {
                        lowerGroupIndex = this._groups.IndexOf(group);
                        break;
                    }
                }

            }

            // Add new group, insert a needed to keep order in a new index in the list
            if (lowerGroupIndex >= 0) {
                var newIdx = -1;
                if (lowerGroupIndex == 0) {
                    newIdx = this._groups[lowerGroupIndex].Id - (this._groups[lowerGroupIndex].Id - _groupMinIndex) / 2;
                } else {
                    newIdx = this._groups[lowerGroupIndex - 1].Id + (this._groups[lowerGroupIndex].Id - this._groups[lowerGroupIndex - 1].Id) / 2;
                }
                newGroup = new MuceGroup { Id = newIdx, Title = viewModel.groupName };
                this._groups.Insert(lowerGroupIndex, newGroup);
            } else { // highest position in array
                int lowerId = 0;
                if (this._groups.Any()) {
                    lowerId = this._groups[this._groups.Count - 1].Id;
                } else {
                    lowerId = _groupStartIndex;
                }
                newGroup = new MuceGroup { Id = lowerId + _groupIndexStep, Title = viewModel.groupName };
                this._groups.Add(newGroup);
            }

            return newGroup;
        }


        private bool OnCanEditGroupTitle() {
            if (_selectedGroupId != null)
                return _selectedGroupId > 0;
            else
                return false;
        }

        /// <summary>
        /// The dialog edits AddModbusUserCfgGroupTitle on this view model, so the current title is
        /// copied there first and copied back only on OK. The first mapping of the group is then
        /// refreshed, and First throws if the group has no mappings.
        /// </summary>
        private void OnEditGroupTitle() {
            IMsgProvider msgProvider = ServiceLocator.Current.GetInstance<IMsgProvider>();
            I18NResourceDictionary resDict = new I18NResourceDictionary { ModuleId = "SeldaRen" };

            MuceGroup selectedGroup = this.Groups.Where(g => g.Id == this.SelectedGroupId).SingleOrDefault();
            if (selectedGroup == null) {
                return;
            }

            this.AddModbusUserCfgGroupTitle = selectedGroup.Title;

            EditModbusUserGroupTitle dialog = new EditModbusUserGroupTitle(this);
            this._dlgAddModbusUserConfigGroup = dialog;
            dialog.ResultReady = true;

            if (msgProvider.ShowModalMsg(resDict[@"lblEditModbusUserGroupTitle"] as string, dialog, ButtonSetEnum.OkCancel, ErrorLevelEnum.Info) == ResultEnum.Ok) {
                selectedGroup.Title = this.AddModbusUserCfgGroupTitle;
                this._muces.Where(i => i.GroupId == this.SelectedGroupId).First().ForceGroupIdUpdate();
            }
            this._dlgAddModbusUserConfigGroup = null;
        }

        /// <summary>
        /// Compression is allowed only if every mapping of the selected group is Valid or Missing;
        /// a group without mappings passes.
        /// </summary>
        private bool OnCanCompressModbus() {
            if (_selectedGroupId != null) {
                return this._muces.Where(m => m.GroupId == _selectedGroupId).All(m => m.ValidityState == MuceState.Valid || m.ValidityState == MuceState.Missing);
            } else {
                return false;
            }
        }

        /// <summary>
        /// Remaps only the selected group by handing RegisterLayoutManager a separate collection
        /// with just that group's mappings, with Complete set to true. Handlers are detached for
        /// the duration, so HasChanges is set explicitly at the end.
        /// </summary>
        private void OnCompressModbus() {
            foreach (AbstractModbusUserCfgElement item in this._muces) {
                item.PropertyChanged -= MucePropertyChanged;
            }

            IEnumerable<AbstractModbusUserCfgElement> pages = this._muces.Where(g => g.GroupId == _selectedGroupId);
            ObservableCollection<AbstractModbusUserCfgElement> subset = new ObservableCollection<AbstractModbusUserCfgElement>();
            foreach (var item in pages) {
                subset.Add(item);
            }
            RegisterLayoutManager rm = new RegisterLayoutManager(subset, this._modbusRanges);
            rm.RemapModbusRegister(true);
            this._muces.Where(d => d.GroupId == this.SelectedGroupId).FirstOrDefault()?.ForceGroupIdUpdate();
            this.DoSetCheckLevel();

            foreach (AbstractModbusUserCfgElement item in this._muces) {
                item.PropertyChanged += MucePropertyChanged;
            }
            this.HasChanges = true;
        }

        public ICommand EditGroupTitle { get; private set; }
        public ICommand DeleteModbusUserConfigGroup { get; private set; }
        public ICommand DeleteMuces { get; private set; }
        public ICommand FilterRackData { get; private set; }
        public ICommand CompressModbusGroups { get; private set; }
        public ICommand AddModbusUserConfigurationGroup { get; private set; }
        public ICommand ShiftModbusGroup { get; private set; }

        private bool OnCanDeleteModbusUserConfigGroup() {
            if (_selectedGroupId != null)
                return _selectedGroupId > 0;
            else
                return false;
        }

        #endregion

        /// <summary>
        /// Removes the group's mappings one at a time, and each removal passes through
        /// MucesCollectionChanged. If the group has none, the single pass removes null, which
        /// changes nothing. Pruning then drops the emptied group, and clearing the selection
        /// disables the group commands.
        /// </summary>
        private void OnDeleteModbusUserConfigGroup() {
            int oldGroupId = (int)_selectedGroupId;
            do {
                AbstractModbusUserCfgElement referenceToRemove = this._muces.Where(g => g.GroupId == oldGroupId).FirstOrDefault();
                _muces.Remove(referenceToRemove);
            } while (this._muces.Any(m => m.GroupId == oldGroupId));

            this.DeleteEmptyGroups();
            this.SelectedGroupId = null;
        }

        private bool OnCanFilterRackData() {
            return true;
        }

        /// <summary>
        /// Rebuilds the filtered list from the whole device tree, using the current RackDataFilter.
        /// </summary>
        private void OnFilterRackData() {
            this._filteredRackDataItems.Clear();
            FindRecursiveInRackData(this.DevicesData);
        }

        /// <summary>
        /// Collects leaves, meaning nodes without children, that have a non-empty
        /// ModbusUserCfgDataType. With a filter, the text is split on spaces, and every term must
        /// occur, ignoring case, in either the node's value text or its DisplayPath. E.g. "rack
        /// temp" needs both words to be found somewhere in those two strings. Two spaces in a row
        /// give an empty term, which always matches. Children are searched whether or not their
        /// parent matches.
        /// </summary>
        private void FindRecursiveInRackData(StatusNodeTree tree) {
            if (tree == null)
                return;
            if (!String.IsNullOrEmpty(this._rackDataFilter)) {
                List<bool> ListFoundFilteredPaths = new List<bool>();
                string[] multiStr = this._rackDataFilter.Split(' ');
                string nodePath = ((string)valConv.Convert(tree.Node, typeof(string), null, System.Globalization.CultureInfo.CurrentUICulture));
                foreach (string str in multiStr) {
                    ListFoundFilteredPaths.Add(nodePath.ToLower().Contains(str.ToLower()) || tree.DisplayPath.ToLower().Contains(str.ToLower()));
                }
                if (ListFoundFilteredPaths.All(x => x) && tree.Children.Count == 0 && !String.IsNullOrEmpty(tree.ModbusUserCfgDataType)) {
                    _filteredRackDataItems.Add(tree);
                }
            } else if (tree.Children.Count == 0 && !String.IsNullOrEmpty(tree.ModbusUserCfgDataType)) {
                _filteredRackDataItems.Add(tree);
            }
            foreach (StatusNodeTree subTree in tree.Children) {
                FindRecursiveInRackData(subTree);
            }
        }

        /// <summary>
        /// Registers the eight service and whitelist properties with the detector and lets it drive
        /// HasChanges; SetOriginals makes the current values the baseline.
        /// </summary>
        private void InitChangeDetector() {
            _changeDetector = new ChangeDetector<ModbusServiceSettingsViewModel>(this);

            _changeDetector.SetHasChanges = x => HasChanges = x;

            _changeDetector.Add(x => x.ServiceEnabled);
            _changeDetector.Add(x => x.Port);

            _changeDetector.Add(x => x.WhiteListActiv);
            _changeDetector.Add(x => x.IP1);
            _changeDetector.Add(x => x.IP2);
            _changeDetector.Add(x => x.IP3);
            _changeDetector.Add(x => x.IP4);
            _changeDetector.Add(x => x.IP5);

            _changeDetector.SetOriginals();
        }

        #region HasChanges implementation
        private bool _hasChanges;
        /// <summary>
        /// Only this class sets it: the change detector, mapping edits and collection changes all
        /// mark the profile changed.
        /// </summary>
        public bool HasChanges {
            get { return _hasChanges; }
            private set {
                _hasChanges = value;
                RaisePropertyChanged(nameof(HasChanges));
            }
        }
        #endregion

        #region IProfilePart implementation
        /// <summary>
        /// Writes the network settings into the container block addressed by 11 and 13; flags
        /// become 0 or 1 bytes and each IP string becomes a uint.
        /// </summary>
        public void WriteToContainer(AtgContainer container) {
            var networkService = container.GetBlock<NetworkServiceCfg>((byte)11, (byte)13);
            networkService._Enabled = (byte)(ServiceEnabled ? 1 : 0);
            networkService._Port = Port;
            networkService._WhiteListActiv = (byte)(WhiteListActiv ? 1 : 0);
            networkService.Whitelist[0] = IPHelper.ParseIpToUint(IP1);
            networkService.Whitelist[1] = IPHelper.ParseIpToUint(IP2);
            networkService.Whitelist[2] = IPHelper.ParseIpToUint(IP3);
            networkService.Whitelist[3] = IPHelper.ParseIpToUint(IP4);
            networkService.Whitelist[4] = IPHelper.ParseIpToUint(IP5);
        }

        /// <summary>
        /// For admin config.
        /// </summary>
        /// <param name="doc">targets document</param>
        public void WriteToBsonConfig(BsonDocument doc) {
            // Empty groups are dropped first, so every group written has at least one mapping.
            this.DeleteEmptyGroups();
            // The value is the current local time in the "f" date format, so it changes on every
            // write.
            doc.SetElement("Modbus.UserConfiguration.ChkSum", System.DateTime.Now.ToString(@"f"));

            int index = 1;
            // Groups are numbered from 1 in id order, e.g. "Modbus.UserConfiguration.Groups.1.id";
            // ReadFromBsonConfig stops at the first missing number.
            foreach (MuceGroup group in _groups.OrderBy(g => g.Id)) {
                doc.SetElement($"{@"Modbus.UserConfiguration.Groups"}.{index}.id", group.Id);
                doc.SetElement($"{@"Modbus.UserConfiguration.Groups"}.{index}.title", group.Title);
                index++;
            }

            index = 1;
            // Mappings are ordered by group, then start register, then bit position; non-bit
            // mappings sort with a null bit position before bit ones.
            foreach (AbstractModbusUserCfgElement musc in _muces.OrderBy(e => e.GroupId).ThenBy(s => s.StartRegister).ThenBy(b => (b as IBitPositioning)?.BitPos)) {
                var prefix = $"{@"Modbus.UserConfiguration.Elements"}.{index}.";
                doc.SetElement(prefix + @"dataType", musc.ElementType);
                doc.SetElement(prefix + @"addr", musc.StartRegister);
                // Mappings without a bit position store 0; "unsigned" is true only for
                // ICanBeUnsigned mappings that are not signed.
                doc.SetElement(prefix + @"bitpos", (byte)(musc is IBitPositioning ? (musc as IBitPositioning)?.BitPos : 0));
                doc.SetElement(prefix + @"path", musc.Path);
                doc.SetElement(prefix + @"len", musc.Size);
                doc.SetElement(prefix + @"unsigned", musc is ICanBeUnsigned ? !((ICanBeUnsigned)musc).Signed : false);
                doc.SetElement(prefix + @"group", musc.GroupId);
                index++;
            }
        }

        /// <summary>
        /// For client config.
        /// </summary>
        /// <param name="container"></param>
        public void ReadFromContainer(AtgContainer container) {
            var networkService = container.GetBlock<NetworkServiceCfg>((byte)11, (byte)13);
            ServiceEnabled = networkService._Enabled == 1;
            Port = networkService._Port;
            WhiteListActiv = networkService._WhiteListActiv == 1;
            IP1 = IPHelper.ParseIpToString(networkService._WhiteList[0]);
            IP2 = IPHelper.ParseIpToString(networkService._WhiteList[1]);
            IP3 = IPHelper.ParseIpToString(networkService._WhiteList[2]);
            IP4 = IPHelper.ParseIpToString(networkService._WhiteList[3]);
            IP5 = IPHelper.ParseIpToString(networkService._WhiteList[4]);

            _changeDetector.SetOriginals();
        }

        /// <summary>
        /// Builds one mapping from the keys under Prefix and adds it to elements. Any type
        /// beginning with "STRING" maps to STRING. Other names go through Enum.Parse, which throws
        /// on an unknown name and so ends ReadFromBsonConfig's load. Missing keys fall back to
        /// "FREE", "Racks", 0 or false. A type not listed in the switch adds nothing.
        /// </summary>
        private void AddMuce(ObservableCollection<AbstractModbusUserCfgElement> elements, BsonDocument doc, string Prefix) {
            var f = doc.GetElementValueOrFallback<string>((Prefix + @"dataType"), @"FREE");
            var curMucType = f.StartsWith(ModbusUserCfgGroupType.STRING.ToString()) ? ModbusUserCfgGroupType.STRING : (ModbusUserCfgGroupType)Enum.Parse(typeof(ModbusUserCfgGroupType), f);
            var dp = new { path = doc.GetElementValueOrFallback<string>((Prefix + @"path"), @"Racks"), addr = doc.GetElementValueOrFallback<int>(Prefix + @"addr", 0), bitpos = doc.GetElementValueOrFallback<byte>(Prefix + @"bitpos", 0), len = doc.GetElementValueOrFallback<int>(Prefix + @"len", 0), unsigned = doc.GetElementValueOrFallback<bool>(Prefix + @"unsigned", false), group = doc.GetElementValueOrFallback<int>(Prefix + @"group", 0) };
            switch (curMucType) {
                case ModbusUserCfgGroupType.BOOL:
                    BoolModbusUserCfgElement curBoolModbusUserCfgElement = new BoolModbusUserCfgElement(new BoolStatusValueElement(dp.path));
                    curBoolModbusUserCfgElement.Path = dp.path;
                    curBoolModbusUserCfgElement.IsValid = true;
                    curBoolModbusUserCfgElement.StartRegister = dp.addr;
                    curBoolModbusUserCfgElement.BitPos = dp.bitpos;
                    curBoolModbusUserCfgElement.GroupId = dp.group;
                    curBoolModbusUserCfgElement.Parent = this;
                    elements.Add(curBoolModbusUserCfgElement);
                    break;
                case ModbusUserCfgGroupType.INT8:
                    // The stored unsigned flag chooses the value type, here byte or sbyte; the
                    // INT16 and INT32 cases do the same with their own types.
                    Type _dataTypeInt8 = dp.unsigned ? typeof(byte) : typeof(sbyte);
                    INT8ModbusUserCfgElement curINT8ModbusUserCfgElement = new INT8ModbusUserCfgElement(new NumericStatusValueElement(dp.path, null, 0, _dataTypeInt8, 3));
                    curINT8ModbusUserCfgElement.Path = dp.path;
                    curINT8ModbusUserCfgElement.IsValid = true;
                    curINT8ModbusUserCfgElement.StartRegister = dp.addr;
                    // Only BOOL and INT8 mappings take a bit position from the document.
                    curINT8ModbusUserCfgElement.BitPos = dp.bitpos;
                    curINT8ModbusUserCfgElement.GroupId = dp.group;
                    curINT8ModbusUserCfgElement.Parent = this;
                    elements.Add(curINT8ModbusUserCfgElement);
                    break;
                case ModbusUserCfgGroupType.INT16:
                    Type _dataTypeInt16 = dp.unsigned ? typeof(UInt16) : typeof(Int16);
                    INT16ModbusUserCfgElement curINT16ModbusUserCfgElement = new INT16ModbusUserCfgElement(new NumericStatusValueElement(dp.path, null, 0, _dataTypeInt16, 3));
                    curINT16ModbusUserCfgElement.Path = dp.path;
                    curINT16ModbusUserCfgElement.IsValid = true;
                    curINT16ModbusUserCfgElement.StartRegister = dp.addr;
                    curINT16ModbusUserCfgElement.GroupId = dp.group;
                    curINT16ModbusUserCfgElement.Parent = this;
                    elements.Add(curINT16ModbusUserCfgElement);
                    break;
                case ModbusUserCfgGroupType.INT32:
                    Type _dataTypeInt32 = dp.unsigned ? typeof(UInt32) : typeof(Int32);
                    INT32ModbusUserCfgElement curINT32ModbusUserCfgElement = new INT32ModbusUserCfgElement(new NumericStatusValueElement(dp.path, null, 0, _dataTypeInt32, 3));
                    curINT32ModbusUserCfgElement.Path = dp.path;
                    curINT32ModbusUserCfgElement.IsValid = true;
                    curINT32ModbusUserCfgElement.StartRegister = dp.addr;
                    curINT32ModbusUserCfgElement.GroupId = dp.group;
                    curINT32ModbusUserCfgElement.Parent = this;
                    elements.Add(curINT32ModbusUserCfgElement);
                    break;
                case ModbusUserCfgGroupType.FLOAT32:
                    RealModbusUserCfgElement curRealModbusUserCfgElement = new RealModbusUserCfgElement(new NumericStatusValueElement(dp.path, null, double.NaN, typeof(float), 3u, 0u));
                    curRealModbusUserCfgElement.Path = dp.path;
                    curRealModbusUserCfgElement.IsValid = true;
                    curRealModbusUserCfgElement.StartRegister = dp.addr;
                    curRealModbusUserCfgElement.GroupId = dp.group;
                    curRealModbusUserCfgElement.Parent = this;
                    elements.Add(curRealModbusUserCfgElement);
                    break;
                case ModbusUserCfgGroupType.STRING:
                    var curTextModbusUserCfgElement = new TextModbusUserCfgElement(new TextStatusValueElement(dp.path, null, ""));
                    curTextModbusUserCfgElement.Path = dp.path;
                    curTextModbusUserCfgElement.IsValid = true;
                    // Only text mappings take their length from the document.
                    curTextModbusUserCfgElement.Size = dp.len;
                    curTextModbusUserCfgElement.StartRegister = dp.addr;
                    curTextModbusUserCfgElement.GroupId = dp.group;
                    curTextModbusUserCfgElement.Parent = this;
                    elements.Add(curTextModbusUserCfgElement);
                    break;
            }
        }

        /// <summary>
        /// Returns true only if an online device in the rack and slot named by the path has a
        /// "Data" node containing the part of the path after the first "Data.". E.g. "...Data.A.B"
        /// is looked up as "A.B". Any exception is logged and counted as not existing.
        /// </summary>
        private bool CheckExistency(System.Collections.Generic.IEnumerable<WendyBaseDevice> allBaseDevices, string path) {
            try {
                byte racknumber = MucePath.GetRackNo(path);
                byte slotnumber = MucePath.GetSlotNo(path);

                WendyBaseDevice foundCurrentDevice = allBaseDevices
                            .FirstOrDefault(x => x.SlotNo == slotnumber
                            && x.RackNo == racknumber
                            && x.OnlineState == OnlineStateEnum.Online);

                string emulatePath = path.Substring(path.IndexOf(@"Data.") + 5);

                if (foundCurrentDevice != null) {
                    if (foundCurrentDevice.StatusRoot is StatusNodeElement statusNodeRoot) {
                        if (statusNodeRoot[@"Data"] is StatusNodeElement data) {
                            return data[emulatePath] != null;
                        }
                    }
                }
                return false;
            } catch (Exception ex) {
                Log.Error(ex);
                return false;
            }
        }

        /// <summary>
        /// Set only after a complete, successful ReadFromBsonConfig.
        /// </summary>
        public bool configLoaded { get; set; } = false;

        /// <summary>
        /// Replaces all groups and mappings with those in the document, without marking changes or
        /// pruning groups. The Muces collection and item handlers are detached for the whole load
        /// and reattached in finally, even after a failure. Groups and mappings are read from index
        /// 1 until the first missing or empty entry. Mappings are built into a separate list and
        /// added only after all of them parsed. So if one fails to parse, the groups read so far
        /// stay but no mapping is added.
        /// </summary>
        public void ReadFromBsonConfig(BsonDocument doc) {
            try {
                ObservableCollection<AbstractModbusUserCfgElement> curMucs = new ObservableCollection<AbstractModbusUserCfgElement>();

                this._muces.CollectionChanged -= this.MucesCollectionChanged;
                foreach (AbstractModbusUserCfgElement item in this._muces) {
                    item.PropertyChanged -= this.MucePropertyChanged;
                }

                if (this._muces.Count > 0) {
                    this._muces.Clear();
                }

                if (this._groups.Any()) {
                    this._groups.Clear();
                }

                int index = 1;
                while (doc.GetSubDocument($"{@"Modbus.UserConfiguration.Groups"}.{index}")?.Elements.Count > 0) {
                    var curGroup = new MuceGroup();
                    // A missing id becomes 0, and a group with id 0 cannot be edited, shifted or
                    // deleted.
                    curGroup.Id = doc.GetElementValueOrFallback<int>($"{@"Modbus.UserConfiguration.Groups"}.{index}.id", 0);
                    curGroup.Title = doc.GetElementValueOrFallback<string>($"{@"Modbus.UserConfiguration.Groups"}.{index}.title", "no title");
                    this._groups.Add(curGroup);
                    index++;
                }

                index = 1;
                while (doc.GetSubDocument($"{@"Modbus.UserConfiguration.Elements"}.{index}")?.Elements.Count > 0) {
                    var prefix = $"{@"Modbus.UserConfiguration.Elements"}.{index}.";
                    this.AddMuce(curMucs, doc, prefix);
                    index++;
                }

                if (this._groups.Any()) {
                    this.GroupingIndex = 0;
                } else {
                    this.GroupingIndex = -1;
                }

                // Added in the same order WriteToBsonConfig uses: group, then start register, then
                // bit position.
                foreach (var item in curMucs.OrderBy(s => s.GroupId).ThenBy(s => s.StartRegister).ThenBy(b => (b as IBitPositioning)?.BitPos)) {
                    this._muces.Add(item);
                }

                RegisterLayoutManager rm = new RegisterLayoutManager(this._muces, this._modbusRanges);
                // Non-complete remap of the loaded layout; it runs while handlers are still
                // detached.
                rm.RemapModbusRegister(false);
                this.configLoaded = true;

            } catch (Exception excp) {
                Log.ErrorFormat("Error while reading modbus user configuration from BsonConfig: {0}", excp.Message);
            } finally {
                foreach (AbstractModbusUserCfgElement item in this._muces) {
                    item.PropertyChanged += this.MucePropertyChanged;
                }
                this._muces.CollectionChanged += this.MucesCollectionChanged;
            }

        }
        #endregion IProfilePart implementation

        #region IModbusServiceSettingsViewModel implementation
        /// <summary>
        /// Clears every flag and then marks each register from StartRegister to StartRegister +
        /// Size - 1; e.g. start 10 with size 2 marks 10 and 11. Registers outside the configured
        /// range are skipped.
        /// </summary>
        private void RefreshRegisterLayout() {
            this._ModbusRegisterLayout.ForEach(o => o.Occupied = false);
            foreach (AbstractModbusUserCfgElement incm in this._muces) {
                for (int i = incm.StartRegister; i < incm.StartRegister + incm.Size; i++) {
                    if (i >= _modbusRanges.MinRegister && i <= _modbusRanges.MaxRegister) {
                        var modRegNumber = this._ModbusRegisterLayout.Where(mr => mr.RegisterNumber == i).SingleOrDefault();
                        modRegNumber.Occupied = true;
                    }
                }
            }
        }

        /// <summary>
        /// Read the depending configuration group config.
        /// </summary>
        /// <returns></returns>
        protected IEnumerable<CommonDeviceInterface.Profile.ProfileConfigGroup> CreateConfigGroups() {
            List<ProfileConfigGroup> result = new List<ProfileConfigGroup>();

            result.Add(new WendyDavConfigGroup(this, "^ServiceSettings$", "^ServiceSettings_O$", "SeldaRen", "lblModbusTcpSetting", OverviewColumn.Output, ChannelEnum.NoChannel, GroupType.Undefined));
            result.Add(new I18nProfileConfigGroup("SeldaRen", "lblInputRegister", this.ModbusInputRegisterView, new global::SeldaRen.Services.ModbusService.Profile.Common.ModbusUserDefGroupSummary()));

            _modbusUserConfigurationConfigGroup = result.Last();
            _modbusUserConfigurationConfigGroup.UiNeedsHorizontalScrollbar = false;
            _modbusUserConfigurationConfigGroup.UiNeedsVerticalScrollbar = false;

            return result;
        }

        #endregion IModbusServiceSettingsViewModel implementation

        private UserControl _modbusInputRegisterView;
        /// <summary>
        /// Creates the table view once, on first read, and passes it this view model. targeGrid is
        /// used right after construction, so it must be assigned by then.
        /// </summary>
        public UserControl ModbusInputRegisterView {
            get {
                if (this._modbusInputRegisterView == null) {
                    this._modbusInputRegisterView = new global::SeldaRen.Services.ModbusService.ModbusUserConfigView(this);
                    (this.targeGrid.View as DevExpress.Xpf.Grid.TableView).BestFitColumns();
                }
                return this._modbusInputRegisterView;
            }
            private set {
                this._modbusInputRegisterView = value;
                this.RaisePropertyChanged(nameof(this.ModbusInputRegisterView));
            }
        }

        private IEnumerable<CommonDeviceInterface.Profile.ProfileConfigGroup> _configGroups;
        /// <summary>
        /// Built once on first read, and the same groups are returned afterwards.
        /// </summary>
        public IEnumerable<CommonDeviceInterface.Profile.ProfileConfigGroup> ConfigGroups {
            get {
                if (_configGroups == null) {
                    _configGroups = CreateConfigGroups();
                }

                return _configGroups;
            }
        }
        ProfileConfigGroup _modbusUserConfigurationConfigGroup;

        /// <summary>
        /// This part has no custom settings: reset and set do nothing, and the queries return
        /// false.
        /// </summary>
        public void ResetCustomSetting(string groupName) {
        }

        public bool HasCustomSettings(string groupName) {
            return false;
        }

        public bool GetCustomSettings(string groupName) {
            return false;
        }

        public void SetCustomSettings(string groupName, bool value) {
        }

        #region Service Enabled / Port

        bool _serviceEnabled = true;
        /// <summary>
        /// The service is on by default.
        /// </summary>
        [DisplayName(@"lblConfigServiceEnabled")]
        [Description(@"ttConfigServiceEnabled")]
        [Group("ServiceSettings")]
        [Order(10)]
        public bool ServiceEnabled {
            get {
                return _serviceEnabled;
            }
            set {
                _serviceEnabled = value;
                RaisePropertyChanged(nameof(ServiceEnabled));
            }
        }
        /// <summary>
        /// Its name matches the Active("!serviceEnabled") expressions on Port and WhiteListActiv.
        /// </summary>
        public String serviceEnabled() {
            if (!ServiceEnabled) {
                return "false";
            }
            return "true";
        }

        ushort _port = 4711;
        [DisplayName(@"lblConfigPort")]
        [Description(@"ttConfigPort")]
        [Group("ServiceSettings")]
        [Order(20)]
        [RangeValidator(Min = "1", Max = "65535")]
        [Active("!serviceEnabled")]
        public ushort Port {
            get {
                return _port;
            }
            set {
                _port = value;
                RaisePropertyChanged(nameof(Port));
            }
        }

        /// <summary>
        /// Checks the port only when an editor device context exists and the service is on. It asks
        /// the helper whether other services of the same data exchange use the port, with protocol
        /// type 13 excluded from the comparison. A null result means nothing to report.
        /// </summary>
        [CrossCheckMethod]
        public CheckResult CheckPorts() {
            if (this.Profile?.EditorDeviceContext != null && this.ServiceEnabled) {
                var dataExchange = (this.Profile?.EditorDeviceContext as ModbusServiceImpl)?.EnhancedDataExechange;
                var curProp = PropertyHelper.GetProperty<ushort>(() => this.Port);
                System.Byte[] except2KnownProtoolTypes = new System.Byte[] { 13 };
                return TcpPortServiceHelper.CheckPortUsageOfOtherServices(dataExchange, curProp, this.Port, i18nString, except2KnownProtoolTypes);
            }
            return null;
        }
        #endregion

        #region White List Active / IPs

        bool _whiteListActive;
        [DisplayName(@"lblUseIpWhiteList")]
        [Description(@"ttUseIpWhiteList")]
        [Group("ServiceSettings")]
        [Active("!serviceEnabled")]
        [Order(30)]
        public bool WhiteListActiv {
            get {
                return _whiteListActive;
            }
            set {
                _whiteListActive = value;
                RaisePropertyChanged(nameof(WhiteListActiv));
            }
        }

        /// <summary>
        /// Its name matches the Active("!whiteListActive") expressions on the IP fields. It returns
        /// "false" when either the service or the whitelist is off.
        /// </summary>
        public String whiteListActive() {
            if (!this.ServiceEnabled || !this.WhiteListActiv) {
                return "false";
            }
            return "true";
        }

        /// <summary>
        /// All five whitelist entries default to 0.0.0.0.
        /// </summary>
        string _ip1 = @"0.0.0.0";
        [DisplayName(@"lblIpAddress1")]
        [Description(@"ttIpAddress1")]
        [Group("ServiceSettings")]
        [Order(40)]
        [Active("!whiteListActive")]
        public string IP1 {
            get {
                return _ip1;
            }
            set {
                _ip1 = value;
                RaisePropertyChanged(nameof(IP1));
            }
        }

        string _ip2 = @"0.0.0.0";
        [DisplayName(@"lblIpAddress2")]
        [Description(@"ttIpAddress2")]
        [Group("ServiceSettings")]
        [Order(50)]
        [Active("!whiteListActive")]
        public string IP2 {
            get {
                return _ip2;
            }
            set {
                _ip2 = value;
                RaisePropertyChanged(nameof(IP2));
            }
        }

        string _ip3 = @"0.0.0.0";
        [DisplayName(@"lblIpAddress3")]
        [Description(@"ttIpAddress3")]
        [Group("ServiceSettings")]
        [Order(60)]
        [Active("!whiteListActive")]
        public string IP3 {
            get {
                return _ip3;
            }
            set {
                _ip3 = value;
                RaisePropertyChanged(nameof(IP3));
            }
        }

        string _ip4 = @"0.0.0.0";
        [DisplayName(@"lblIpAddress4")]
        [Description(@"ttIpAddress4")]
        [Group("ServiceSettings")]
        [Order(70)]
        [Active("!whiteListActive")]
        public string IP4 {
            get {
                return _ip4;
            }
            set {
                _ip4 = value;
                RaisePropertyChanged(nameof(IP4));
            }
        }

        string _ip5 = @"0.0.0.0";
        [DisplayName(@"lblIpAddress5")]
        [Description(@"ttIpAddress5")]
        [Group("ServiceSettings")]
        [Order(80)]
        [Active("!whiteListActive")]
        public string IP5 {
            get {
                return _ip5;
            }
            set {
                _ip5 = value;
                RaisePropertyChanged(nameof(IP5));
            }
        }

        /// <summary>
        /// Validates the five addresses only while both the service and the whitelist are on. Each
        /// failing address is recorded in check, and a result with no recorded properties becomes
        /// null, meaning no error.
        /// </summary>
        [CrossCheckMethod]
        public CheckResult CheckIpAddrs() {
            if (this.ServiceEnabled && this.WhiteListActiv) {
                var check = new CheckResult();
                check.Message = i18nString[@"msgInvalidIPFormat"] as string;

                IPHelper.CheckPropIP(this, () => this.IP1, check);
                IPHelper.CheckPropIP(this, () => this.IP2, check);
                IPHelper.CheckPropIP(this, () => this.IP3, check);
                IPHelper.CheckPropIP(this, () => this.IP4, check);
                IPHelper.CheckPropIP(this, () => this.IP5, check);

                if (check.PropertyInfos.Count == 0)
                    check = null;

                return check;
            }

            return null;
        }
        #endregion

        #region Group Setting
        /// <summary>
        /// Starts at 30 in the constructor.
        /// </summary>
        public int DefaultStringSize {
            get {
                return this._defaultStringSize;
            }
            set {
                this._defaultStringSize = value;
                this.RaisePropertyChanged(nameof(this.DefaultStringSize));
            }
        }

        /// <summary>
        /// Starts at the lowest register of the configured range.
        /// </summary>
        public int AddModbusUserCfgGroupStart {
            get {
                return this._addModbusUserCfgGroupStart;
            }
            set {
                this._addModbusUserCfgGroupStart = value;
                this.RaisePropertyChanged(nameof(this.AddModbusUserCfgGroupStart));
            }
        }
        /// <summary>
        /// Starts at the highest register of the configured range.
        /// </summary>
        public int AddModbusUserCfgGroupEnd {
            get {
                return _addModbusUserCfgGroupEnd;
            }
            set {
                _addModbusUserCfgGroupEnd = value;
                this.RaisePropertyChanged(nameof(this.AddModbusUserCfgGroupEnd));
            }
        }

        /// <summary>
        /// Used by the edit-title dialog as its working copy of the group title.
        /// </summary>
        public string AddModbusUserCfgGroupTitle {
            get {
                return this._addModbusUserCfgGroupTitle;
            }
            set {
                this._addModbusUserCfgGroupTitle = value;
                this.RaisePropertyChanged(nameof(this.AddModbusUserCfgGroupTitle));
            }
        }

        #endregion
        private ObservableCollection<AbstractModbusUserCfgElement> _muces;
        public ObservableCollection<AbstractModbusUserCfgElement> Muces {
            get {
                return this._muces;
            }
        }

        /// <summary>
        /// Initialized at declaration so the constructor can subscribe to it before anything else
        /// runs.
        /// </summary>
        private ObservableCollection<AbstractModbusUserCfgElement> _selectedMuces = new ObservableCollection<AbstractModbusUserCfgElement>();
        public ObservableCollection<AbstractModbusUserCfgElement> SelectedMuces {
            get {
                return this._selectedMuces;
            }
        }

        #region RackData Section
        private string _rackDataFilter;
        public string RackDataFilter {
            get { return _rackDataFilter; }
            // Every assignment re-filters at once, so each keystroke bound to it rebuilds
            // FilteredRackDataItems.
            set {
                _rackDataFilter = value;
                RaisePropertyChanged(nameof(this.RackDataFilter));
                this.OnFilterRackData();
                (this.FilterRackData as DelegateCommand).RaiseCanExecuteChanged();
            }
        }

        private ComparableObservableCollection<StatusNodeTree> _filteredRackDataItems;

        public ComparableObservableCollection<StatusNodeTree> FilteredRackDataItems {
            get { return _filteredRackDataItems; }
        }

        private StatusNodeTree _DevicesData;
        public StatusNodeTree DevicesData {
            get { return _DevicesData; }
            set {
                _DevicesData = value;
                RaisePropertyChanged(nameof(this.DevicesData));
            }
        }

        private AbstractConfigProfile _profile;
        public AbstractConfigProfile Profile {
            get {
                return _profile;
            }
            // Subscribes to the new profile so device context changes rebuild the device tree.
            set {
                this._profile = value;
                if (_profile != null)
                    this._profile.PropertyChanged += _profile_PropertyChanged;
            }
        }

        /// <summary>
        /// A new editor device context rebuilds the tree and re-evaluates the commands that depend
        /// on the device.
        /// </summary>
        private void _profile_PropertyChanged(object sender, PropertyChangedEventArgs e) {
            if (e.PropertyName == nameof(Profile.EditorDeviceContext)) {
                this.CreateDeviceDataTree();
                (this.ShiftModbusGroup as DelegateCommand)?.RaiseCanExecuteChanged();
                (this.DeleteModbusUserConfigGroup as DelegateCommand)?.RaiseCanExecuteChanged();
                (this.AddModbusUserConfigurationGroup as DelegateCommand)?.RaiseCanExecuteChanged();
            }
        }

        /// <summary>
        /// Works only when the context is a ModbusServiceImpl. Mappings whose path points to no
        /// matching online device data are marked Missing and invalid here; valid ones are not
        /// reset. The tree covers rack 1 slots 1 to 14 and rack 2 slots 1 to 12, and each device
        /// with a "Data" node gets a node such as "Rack=01, Slot=03" wrapping it. After the tree is
        /// filtered, each mapping shows the display path of its matching leaf. A mapping whose leaf
        /// the current filter hides shows its raw path.
        /// </summary>
        private void CreateDeviceDataTree() {
            var rackStructuredDatas = new StatusNodeElement("Racks", 0);

            if (_profile == null) {
                return;
            }

            if (this._profile.EditorDeviceContext is ModbusServiceImpl) {
                var rootSystem = (this._profile.EditorDeviceContext as ModbusServiceImpl).System as CommonDeviceInterfaces.Device.IDeviceContainer;
                var baseDevices = rootSystem.GetAllDevice().OfType<WendyBaseDevice>();

                foreach (var muce in _muces) {
                    if (!string.IsNullOrEmpty(muce.Path)) {
                        if (!CheckExistency(baseDevices, muce.Path)) {
                            muce.ValidityState = MuceState.Missing;
                            muce.IsValid = false;
                        }
                    }
                }
                // Runs after the Missing marks, so the config group reflects them.
                this.DoSetCheckLevel();

                for (byte rackNo = 1; rackNo <= 2; rackNo++) {
                    for (byte slotNo = 1; slotNo <= (rackNo == 1 ? 14 : 12); slotNo++) {
                        var curBaseDevice = baseDevices.FirstOrDefault(x => x.SlotNo == slotNo && x.RackNo == rackNo);
                        if (curBaseDevice != null) {
                            if (curBaseDevice.StatusRoot is StatusNodeElement curStatusNodeRoot) {
                                if (curStatusNodeRoot[@"Data"] is StatusNodeElement data) {
                                    var curRackData = new StatusNodeElement($"Rack={rackNo:D2}, Slot={slotNo:D2}", 0);
                                    curRackData.Childern.Add(data);
                                    rackStructuredDatas.Childern.Add(curRackData);
                                }
                            }
                        }
                    }
                }

                this.DevicesData = new StatusNodeTree(rackStructuredDatas);
                this._filteredRackDataItems.Clear();
                // Uses the current RackDataFilter, so the display path lookup below sees only
                // leaves that match it.
                FindRecursiveInRackData(this.DevicesData);

                foreach (var muce in _muces) {
                    StatusNodeTree snt = this._filteredRackDataItems.Where(tree => tree.Path == muce.Path).FirstOrDefault();
                    if (snt != null)
                        muce.DisplayPath = snt.DisplayPath;
                    else
                        muce.DisplayPath = muce.Path;
                }
            }
        }
        #endregion
    }
}
