/*
 * Edits the user-defined Modbus register map of a service profile: a list of elements, each tying
 * a status path to a start register, size and group Id, plus an ordered list of named groups that
 * the grid shows as group rows. Elements are loaded from and saved to a BsonDocument, and
 * RegisterLayoutManager remaps or checks their register assignments. Changes to element properties
 * and to the element collection reach this class through event handlers, which reorder bit
 * elements, remap, force group updates and recompute the check level of the profile config group.
 * Bulk operations detach those handlers first and reattach them afterwards, so the updates they
 * make do not trigger the handlers again. When the profile's EditorDeviceContext changes, a
 * rack/slot tree of device data is rebuilt for filtering, and elements whose paths no longer
 * resolve are marked Missing.
 */
using CommonAdministrativeInterface.Reporting;
using CommonDeviceInterface.Profile;
using CommonUIInterface.Collection;
using CommonUIInterfaces;
using CommonUIInterfaces.I18n;
using CommonUIInterfaces.UiMessages;
using DevExpress.Mvvm;
using DevExpress.Mvvm.Native;
using DevExpress.Mvvm.UI;
using DevExpress.Xpf.Grid;
using GenericUIModule.ViewModels;
using log4net;
using BsonParser;
using Prism.Mvvm;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using CommonDAVFramework.Attributes;
using WendyBaseInterface;
using WendyBaseInterface.WendyProfile;
using WendyBaseInterface.Modbus;
using CommonDeviceInterface.Device;
using CommonDeviceInterfaces.Device;
using ServiceLocator = CommonServiceLocator.ServiceLocator;
using DelegateCommand = Prism.Commands.DelegateCommand;
using ModbusUserDefGroupSummary = SeldaRen.Services.ModbusService.Profile.Common.ModbusUserDefGroupSummary;
using SeldaRen.Services.ModbusService;
using SeldaRen.Services.ModbusService.Profile;

namespace SyvaTec.Services.ModbusService.Profile.Common
{
    [I18N("SyvaTec")]
    public class ModbusServiceSettingsViewModel : Prism.Mvvm.BindableBase, IResetCustomSetting, IProfilePart, IModbusServiceSettingsViewModel, IModbusCommands
    {
        /// <summary>
        /// Holds one ModbusRegOccupied per register from MinRegister to MaxRegister inclusive and
        /// is built once in the constructor. RefreshRegisterLayout only rewrites the Occupied
        /// flags, and the same list instance is passed to the split and shift dialogs so they can
        /// see which registers are taken.
        /// </summary>
        private readonly List<ModbusRegOccupied> _ModbusRegisterLayout;
        private int _addModbusUserCfgGroupStart;
        private int _addModbusUserCfgGroupEnd;
        private int _defaultStringSize;
        private string _addModbusUserCfgGroupTitle;
        public IModbusRegisterRanges _modbusRanges;

        private ScrollBar scrollbar;

        private int? _selectedGroupId;
        private readonly ObservableCollection<MuceGroup> _groups;
        private bool _userIsCurrentlyReorderingAlreadyAssignedItems;
        /// <summary>
        /// These constants drive group Id allocation in BuildNewGroup. The first group in an empty
        /// list gets 2000000 + 100000 = 2100000, and each appended group adds 100000 to the last
        /// Id. A group inserted before an existing one takes the midpoint Id, with 10000 as the
        /// lower bound at the front, so ascending Id order in _groups is preserved whenever it
        /// already holds.
        /// </summary>
        private const int _groupStartIndex = 2000000;
        private const int _groupIndexStep = 100000;
        private const int _groupMinIndex = 10000;

        private bool _hasChanges;
        public string ProfileName { get; private set; }

        public IModbusRegisterRanges modbusRegisterRanges => _modbusRanges;

        private static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);


        /// <summary>
        /// A single shared converter that FindRecursiveInRackData uses to turn a node's value into
        /// text for filter matching.
        /// </summary>
        private static StatusValueTypeConverter valConv = new StatusValueTypeConverter();

        protected I18NResourceDictionary i18nString = new()
        {
            ModuleId = "SharedDictionaries_Gobal"
        };

        /// <summary>
        /// This is the limit DropAllowed compares MappingCount against. Reordering elements that
        /// are already assigned is exempt because it does not increase the count.
        /// </summary>
        public int MappingCountMax { get; } = 1000;

        /// <summary>
        /// modbusRanges must be non-null, because its MinRegister and MaxRegister are read right
        /// away to size the register layout. The profile name is looked up under profileNameKey in
        /// the shared dictionary, and the "as string" cast leaves it null if the entry is not a
        /// string.
        /// </summary>
        public ModbusServiceSettingsViewModel(string profileNameKey, IModbusRegisterRanges modbusRanges)
        {
            _modbusRanges = modbusRanges;

            _addModbusUserCfgGroupStart = _modbusRanges.MinRegister;
            _addModbusUserCfgGroupEnd = _modbusRanges.MaxRegister;
            _ModbusRegisterLayout = new List<ModbusRegOccupied>();
            // For example, MinRegister 1 and MaxRegister 100 give 100 entries with RegisterNumber
            // 1 to 100, all initially free.
            for (int i = _addModbusUserCfgGroupStart; i <= _addModbusUserCfgGroupEnd; i++)
            {
                _ModbusRegisterLayout.Add(new ModbusRegOccupied() { RegisterNumber = i, Occupied = false });
            }

            _filteredRackDataItems = new ComparableObservableCollection<StatusNodeTree>();

            _addModbusUserCfgGroupTitle = "";
            _defaultStringSize = 30;
            DeleteModbusUserConfigGroup = new DelegateCommand(OnDeleteModbusUserConfigGroup, OnCanDeleteModbusUserConfigGroup);
            DeleteMuces = new DelegateCommand(OnDeleteMuces, OnCanDeleteMuces);
            FilterRackData = new DelegateCommand(OnFilterRackData, OnCanFilterRackData);
            CompressModbusGroups = new DelegateCommand(OnCompressModbus, OnCanCompressModbus);
            AddModbusUserConfigurationGroup = new DelegateCommand(OnAddModbusUserConfigurationGroup, OnCanAddModbusUserConfigurationGroup);
            EditGroupTitle = new DelegateCommand(OnEditGroupTitle, OnCanEditGroupTitle);
            ShiftModbusGroup = new DelegateCommand(OnShiftModbusGroup, OnCanShiftModbusGroup);
            // _selectedMuces comes from a field initializer, so it already exists when this
            // subscription runs. Its handler re-evaluates the delete-elements and split-group
            // commands.
            _selectedMuces.CollectionChanged += SelectedMuces_CollectionChanged;
            _groups = new ObservableCollection<MuceGroup>();
            _groups.CollectionChanged += OnGroupCollectionChanged;
            _muces = new ObservableCollection<AbstractModbusUserCfgElement>();
            // From here on, every add or remove on _muces wires the element to this view model and
            // marks the profile as changed.
            _muces.CollectionChanged += MucesCollectionChanged;

            GridSelectionChangedCmd = new Prism.Commands.DelegateCommand<object>(GridSelectionChanged);
            GridLoadedCmd = new Prism.Commands.DelegateCommand<object>(GridLoaded);

            // A null ProfileName results when the dictionary entry is not a string.
            ProfileName = i18nString[profileNameKey] as string;
        }

        public Prism.Commands.DelegateCommand<object> GridLoadedCmd { get; }

        /// <summary>
        /// Needs targeGrid to be assigned and to contain a ScrollBar named PART_VerticalScrollBar.
        /// The extra drop area is shown only while that scrollbar is enabled, which means the list
        /// is long enough to scroll.
        /// </summary>
        private void GridLoaded(object obj)
        {
            this.scrollbar = LayoutTreeHelper.GetVisualChildren(targeGrid).OfType<ScrollBar>()
                .FirstOrDefault(el => el.Name == "PART_VerticalScrollBar");

            // Subscribing here keeps AdditionalDropAreaVisibility in step with later enable
            // changes of the scrollbar, while the line below sets its initial value.
            this.scrollbar.IsEnabledChanged += Scrollbar_IsEnabledChanged;

            AdditionalDropAreaVisibility = scrollbar.IsEnabled ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
        }

        private void Scrollbar_IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            this.AdditionalDropAreaVisibility = (bool)e.NewValue ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
        }

        public Visibility AdditionalDropAreaVisibility
        {
            get => this._additionalDropAreaVisibility;
            set
            {
                this._additionalDropAreaVisibility = value;
                base.RaisePropertyChanged(nameof(AdditionalDropAreaVisibility));
            }
        }

        Visibility _additionalDropAreaVisibility = Visibility.Collapsed;


        public Prism.Commands.DelegateCommand<object> GridSelectionChangedCmd { get; }
        /// <summary>
        /// Enforces the selection rule that either data rows alone or exactly one group row may be
        /// selected. Any other mix is replaced by the focused row alone.
        /// </summary>
        private void GridSelectionChanged(object obj)
        {
            if (targeGrid != null)
            {
                var rh = targeGrid.GetSelectedRowHandles();

                // For example, a group row handle together with a data row handle matches the
                // first clause, and two group row handles match the second; in both cases the
                // selection falls back to FocusedRowHandle.
                if (rh.Any(x => targeGrid.IsGroupRowHandle(x)) &&
                    rh.Any(x => !targeGrid.IsGroupRowHandle(x)) ||
                    rh.Count(x => targeGrid.IsGroupRowHandle(x)) > 1)
                {
                    targeGrid.UnselectAll();
                    targeGrid.SelectItem(targeGrid.View.FocusedRowHandle);
                }
            }
        }
        public GridControl targeGrid { get; set; }
        public int? SelectedGroupId
        {
            get => _selectedGroupId;
            set
            {
                // The guard skips notifications on an unchanged value. On a real change, the four
                // group commands (edit title, compress, shift, delete) re-query CanExecute, since
                // each depends on the selected group.
                if (_selectedGroupId != value)
                {
                    _selectedGroupId = value;
                    RaisePropertyChanged(("SelectedGroupId"));
                    (EditGroupTitle as DelegateCommand)?.RaiseCanExecuteChanged();
                    (CompressModbusGroups as DelegateCommand)?.RaiseCanExecuteChanged();
                    (ShiftModbusGroup as DelegateCommand)?.RaiseCanExecuteChanged();
                    (DeleteModbusUserConfigGroup as DelegateCommand)?.RaiseCanExecuteChanged();
                }
            }
        }

        private int _groupingIndex = -1;
        public int GroupingIndex
        {
            get => _groupingIndex;
            set
            {
                if (_groupingIndex != value)
                {
                    _groupingIndex = value;
                    RaisePropertyChanged(("GroupingIndex"));
                }
            }
        }
        /// <summary>
        /// GroupingIndex is -1 whenever no group exists and 0 otherwise. It is recomputed on every
        /// add, remove or clear of _groups.
        /// </summary>
        private void OnGroupCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (_groups.Count == 0)
            {
                GroupingIndex = -1;
                return;
            }

            GroupingIndex = 0;
        }
        public ObservableCollection<MuceGroup> Groups => _groups;
        /// <summary>
        /// Each added element gets this view model as Parent and a property handler. Removed
        /// elements lose that handler. Clearing the collection (a Reset action) detaches nothing
        /// here, which is why ReadFromBsonConfig detaches handlers itself before it clears.
        /// </summary>
        private void MucesCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == NotifyCollectionChangedAction.Add)
            {
                foreach (var m in e.NewItems)
                {
                    if (m != null)
                    {
                        (m as AbstractModbusUserCfgElement).Parent = this;
                        (m as AbstractModbusUserCfgElement).PropertyChanged += MucePropertyChanged;
                    }
                }
                // Runs after adds only. A group left without elements, for example because
                // elements were moved to another group, is dropped here.
                this.DeleteEmptyGroups();
            }
            if (e.Action == NotifyCollectionChangedAction.Remove)
            {
                foreach (var m in e.OldItems)
                {
                    (m as AbstractModbusUserCfgElement).PropertyChanged -= MucePropertyChanged;
                }
            }
            // Every change also refreshes the check level and the MappingCount/DropAllowed
            // bindings, and marks the profile as changed.
            DoSetCheckLevel();
            RaisePropertyChanged("MappingCount");
            RaisePropertyChanged("DropAllowed");
            HasChanges = true;
        }
        public int MappingCount => _muces.Count();
        /// <summary>
        /// With 1000 elements, DropAllowed is false unless the user is reordering existing items,
        /// which does not add entries.
        /// </summary>
        public bool DropAllowed => MappingCount < MappingCountMax || UserIsCurrentlyReorderingAlreadyAssignedItems;
        public bool UserIsCurrentlyReorderingAlreadyAssignedItems
        {
            get => _userIsCurrentlyReorderingAlreadyAssignedItems;
            set
            {
                _userIsCurrentlyReorderingAlreadyAssignedItems = value;
                RaisePropertyChanged(("UserIsCurrentlyReorderingAlreadyAssignedItems"));
            }
        }
        /// <summary>
        /// Removes one empty group per pass and then rescans from the start. Removing an item from
        /// _groups while the foreach enumerates it would invalidate the enumerator, so the loop
        /// only exits once a full pass finds no empty group. Each removal also updates
        /// GroupingIndex through OnGroupCollectionChanged.
        /// </summary>
        private void DeleteEmptyGroups()
        {
            var idsOfEmptyGroups = new List<int>();
            do
            {
                if (idsOfEmptyGroups.Count > 0)
                {
                    idsOfEmptyGroups.Clear();
                }
                foreach (var group in _groups)
                {
                    if (!_muces.Where(m => m?.GroupId == group.Id).Any())
                    {
                        idsOfEmptyGroups.Add(group.Id);
                        // Leaving after the first hit is what makes it safe to remove from _groups
                        // right after the foreach.
                        break;
                    }
                }
                if (idsOfEmptyGroups.Count > 0)
                {
                    var emptyGroup = _groups.SingleOrDefault(g => g.Id == idsOfEmptyGroups[0]);
                    _groups.Remove(emptyGroup);
                }
            } while (idsOfEmptyGroups.Count > 0);
        }
        /// <summary>
        /// RegisterLayoutManager reassigns registers for the whole element list, and Complete is
        /// passed through unchanged. Element property handlers are detached for the duration, so
        /// the register changes it makes do not re-enter MucePropertyChanged, which itself calls
        /// this method.
        /// </summary>
        public void DoRemappingOfRegisterLayout(bool Complete = false)
        {
            if (Log.IsDebugEnabled)
            {
                Log.DebugFormat(">{0}(Complete: {1})", MethodBase.GetCurrentMethod().Name, Complete);
            }

            try
            {
                foreach (var i in _muces)
                {
                    i.PropertyChanged -= MucePropertyChanged;
                }

                RegisterLayoutManager rlm = new RegisterLayoutManager(_muces, _modbusRanges);
                rlm.RemapModbusRegister(Complete);


                DoSetCheckLevel();
                // Touches the first element of each group through ForceGroupIdUpdate, so the group
                // rows reflect the new register assignment.
                foreach (var g in Groups)
                {
                    _muces.FirstOrDefault(d => d.GroupId == g.Id)?.ForceGroupIdUpdate();
                }
            }
            catch (Exception ex)
            {
                // Remapping errors are only logged. The finally block still reattaches handlers
                // and refreshes the grid, so the view stays live after a failure.
                Log.Error(ex, ex);
            }
            finally
            {
                foreach (var i in _muces)
                {
                    i.PropertyChanged += MucePropertyChanged;
                }
                targeGrid?.RefreshData();
                if (Log.IsDebugEnabled)
                {
                    Log.DebugFormat("<{0}", MethodBase.GetCurrentMethod().Name);
                }
            }
        }
        /// <summary>
        /// Runs RegisterLayoutManager.ConsistencyCheck over all elements with the property handlers
        /// detached, so any state changes it makes do not call this method again through
        /// MucePropertyChanged.
        /// </summary>
        public void ConsistencyCheck()
        {
            foreach (var i in _muces)
            {
                i.PropertyChanged -= MucePropertyChanged;
            }

            RegisterLayoutManager rlm = new RegisterLayoutManager(_muces, _modbusRanges);
            rlm.ConsistencyCheck();

            foreach (var i in _muces)
            {
                i.PropertyChanged += MucePropertyChanged;
            }
        }
        /// <summary>
        /// Sets check level of modbus user configuration regarding state of all elements
        /// </summary>
        public void DoSetCheckLevel()
        {
            if (Log.IsDebugEnabled)
            {
                Log.DebugFormat(">{0}", MethodBase.GetCurrentMethod().Name);
            }
            try
            {
                // _modbusUserConfigurationConfigGroup exists only after ConfigGroups has been
                // read, so calls made before that do nothing.
                if (_modbusUserConfigurationConfigGroup == null)
                {
                    return;
                }
                // An empty element list also satisfies All and yields Ok.
                if (_muces.All(g => g.ValidityState == MuceState.Valid))
                {
                    _modbusUserConfigurationConfigGroup.CheckLevel = CommonDAVFramework.Helper.CheckLevel.Ok;
                    return;
                }
                if (_muces.Any(amuce =>
                    amuce.ValidityState == MuceState.Intersection ||
                    amuce.ValidityState == MuceState.RegisterOutOfRange ||
                    amuce.ValidityState == MuceState.TypeChanged ||
                    amuce.ValidityState == MuceState.UnKnownReason))
                {
                    _modbusUserConfigurationConfigGroup.CheckLevel = CommonDAVFramework.Helper.CheckLevel.Error;
                    return;
                }
                // Reached when not every element is valid but none is in one of the error states
                // above, for example an element whose state is Missing.
                _modbusUserConfigurationConfigGroup.CheckLevel = CommonDAVFramework.Helper.CheckLevel.Warn;
            }
            finally
            {
                if (Log.IsDebugEnabled)
                {
                    Log.DebugFormat("<{0}", MethodBase.GetCurrentMethod().Name);
                }
            }
        }
        /// <summary>
        /// Central reaction to element edits, and its order matters. A change of a bool element's
        /// BitPos moves that element next to its register neighbours. Size changes remap, and any
        /// change other than validity or group updates runs the consistency check. Group rows are
        /// refreshed for GroupId, StartRegister and Size changes. Finally, every change except a
        /// validity change marks the profile as changed.
        /// </summary>
        private void MucePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (sender is TextModbusUserCfgElement && e.PropertyName.Equals("Size"))
            {
                DoRemappingOfRegisterLayout();
            }
            else if (sender is BoolModbusUserCfgElement bmuce && e.PropertyName.Equals("BitPos"))
            {
                // Moves a bool element so that elements sharing its StartRegister stay in
                // ascending BitPos order inside _muces. oldIndex is kept so the move direction can
                // be decided below.
                int newIndex = _muces.IndexOf(bmuce);
                int oldIndex = newIndex;

                AbstractModbusUserCfgElement prvElemWithSameRegIsHigherBit = _muces.LastOrDefault(m => m.StartRegister == bmuce.StartRegister && (m as IBitPositioning)?.BitPos < bmuce.BitPos);
                if (prvElemWithSameRegIsHigherBit != null)
                {
                    newIndex = _muces.IndexOf(prvElemWithSameRegIsHigherBit);
                    // The element found is the last one on the same register with a lower bit, so
                    // the target is the slot just after it.
                    newIndex = (prvElemWithSameRegIsHigherBit as IBitPositioning)?.BitPos < bmuce.BitPos ? newIndex + 1 : newIndex;
                }
                else
                {
                    // No lower bit exists on this register. The element then goes before the first
                    // other element with the same bit, or failing that before the first element
                    // with an equal or higher bit. If neither exists, it stays where it is.
                    prvElemWithSameRegIsHigherBit = _muces.FirstOrDefault(m => m.StartRegister == bmuce.StartRegister && (m as IBitPositioning)?.BitPos == bmuce.BitPos && m != bmuce);
                    if (prvElemWithSameRegIsHigherBit == null)
                    {
                        prvElemWithSameRegIsHigherBit = _muces.FirstOrDefault(m => m.StartRegister == bmuce.StartRegister && (m as IBitPositioning)?.BitPos >= bmuce.BitPos && m != bmuce);
                    }

                    if (prvElemWithSameRegIsHigherBit != null)
                    {
                        newIndex = _muces.IndexOf(prvElemWithSameRegIsHigherBit);
                    }
                }

                // Moving to a lower index needs no adjustment, because the removal only shifts the
                // entries after the old position.
                if (newIndex < oldIndex)
                {
                    _muces.Remove(bmuce);
                    _muces.Insert(newIndex, bmuce);
                }
                else if (newIndex > oldIndex)
                {
                    _muces.Remove(bmuce);
                    // Removing first shifts every later index down by one. For example, with bits
                    // [0,3,7] on one register, changing bit 0 to 5 finds bit 3 at index 1, gives
                    // newIndex 2, and after removal inserts at 1, giving [3,5,7].
                    newIndex--;
                    _muces.Insert(newIndex, bmuce);
                }

                DoRemappingOfRegisterLayout();

                if (targeGrid != null)
                {
                    targeGrid.SelectedItem = bmuce;
                }
            }

            // Validity and GroupId notifications are skipped here because they result from checks
            // and group updates, and running the check again for them would repeat work or
            // cascade.
            if (!e.PropertyName.Equals("IsValid") &&
                !e.PropertyName.Equals("ValidityState") &&
                !e.PropertyName.Equals("GroupId"))
            {
                ConsistencyCheck();
            }

            if (e.PropertyName.Equals("ValidityState") || e.PropertyName.Equals("IsValid"))
            {
                DoSetCheckLevel();
            }

            if (e.PropertyName.Equals("GroupId") || e.PropertyName.Equals("StartRegister") || e.PropertyName.Equals("Size"))
            {
                if (e.PropertyName.Equals("Size"))
                {
                    DoRemappingOfRegisterLayout();
                }

                if (e.PropertyName.Equals("StartRegister") && sender is AbstractModbusUserCfgElement)
                {
                    (sender as AbstractModbusUserCfgElement).ForceGroupIdUpdate();
                }

                // Only the first element of the sender's group is touched. Its handler is detached
                // around ForceGroupIdUpdate so that the resulting GroupId notification does not
                // re-enter this method.
                if (_groups.Count > 0)
                {
                    int groupId = (sender as AbstractModbusUserCfgElement).GroupId;
                    AbstractModbusUserCfgElement first = _muces.FirstOrDefault(a => a.GroupId == groupId);
                    if (first != null)
                    {
                        first.PropertyChanged -= MucePropertyChanged;
                        first?.ForceGroupIdUpdate();
                        first.PropertyChanged += MucePropertyChanged;
                    }
                }
            }

            // Changes to ValidityState and IsValid come from checking, not from the user, so they
            // do not mark the profile as changed.
            if (!e.PropertyName.Equals("ValidityState") && !e.PropertyName.Equals("IsValid"))
            {
                HasChanges = true;
            }
        }

        private void SelectedMuces_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            (DeleteMuces as DelegateCommand)?.RaiseCanExecuteChanged();
            (AddModbusUserConfigurationGroup as DelegateCommand)?.RaiseCanExecuteChanged();

        }

        /// <summary>
        /// Placeholder (Dummy) elements cannot be deleted, so any such element in the selection
        /// disables the command.
        /// </summary>
        private bool OnCanDeleteMuces()
        {
            if (_selectedMuces.Count == 0)
            {
                return false;
            }
            if (_selectedMuces.Any(m => m is DummyModbusUserCfgElement))
            {
                return false;
            }
            return true;
        }

        private void OnDeleteMuces()
        {
            // Nothing in this method removes items from _selectedMuces, so the loop depends on
            // that collection shrinking once the element leaves _muces. Each removal goes through
            // MucesCollectionChanged.
            while (_selectedMuces.Count > 0)
            {
                _muces.Remove(_selectedMuces[0]);
            }
            // Groups that lost their last element are dropped, and the first element of each
            // surviving group is touched so its group row updates.
            DeleteEmptyGroups();
            foreach (MuceGroup group in _groups)
            {
                _muces.FirstOrDefault(d => d.GroupId == group.Id)?.ForceGroupIdUpdate();
            }
        }
        /// <summary>
        /// A null SelectedGroupId makes the lifted comparison false, so the command is disabled
        /// while no group is selected.
        /// </summary>
        private bool OnCanShiftModbusGroup()
        {
            return _selectedGroupId > 0;
        }
        /// <summary>
        /// Moves every element of the selected group by the same register offset, chosen in a modal
        /// dialog. The group's own span is marked free first, so the dialog lets it overlap its
        /// current registers. If another group lies on the side checked below, the moved elements
        /// are placed into a freshly built group that keeps the old title, and the old group is
        /// removed.
        /// </summary>
        private void OnShiftModbusGroup()
        {
            var messageProvider = ServiceLocator.Current.GetInstance<IMsgProvider>();
            var i18NString = new I18NResourceDictionary { ModuleId = "SyvaTec" };

            int oldGroupId = Convert.ToInt32(_selectedGroupId);
            try
            {
                IEnumerable<AbstractModbusUserCfgElement> groupElements = _muces.Where(g => g.GroupId == oldGroupId);
                int CurrentStartRegister = groupElements.Min(m => m.StartRegister);
                // The span runs from the lowest start to the highest end. For example, elements at
                // 10 (size 2) and 14 (size 1) give start 10, end 14 and a dialog length of 5.
                int EndRegister = groupElements.Max(m => m.StartRegister + m.Size - 1);
                RefreshRegisterLayout();

                // Clearing the group's own registers after the refresh is what allows small shifts
                // into partly overlapping positions.
                _ModbusRegisterLayout.Where(rn => rn.RegisterNumber >= CurrentStartRegister && rn.RegisterNumber <= EndRegister).ForEach(x => x.Occupied = false);

                var dialog = new ShiftModbusGroupDialog();
                var shiftModbusGroupVm = new ShiftModbusGroupVM(_ModbusRegisterLayout, dialog, _modbusRanges);
                shiftModbusGroupVm.startRegister = CurrentStartRegister;
                shiftModbusGroupVm.Length = EndRegister - CurrentStartRegister + 1;
                dialog.DataContext = shiftModbusGroupVm;
                if (messageProvider.ShowModalMsg((string)i18NString["lblMoveGroup"], dialog, ButtonSetEnum.OkCancel, ErrorLevelEnum.None) != ResultEnum.OK)
                {
                    return;
                }
                int newGroupRegisterStart = shiftModbusGroupVm.startRegister;
                // For example, moving a group from 40 to 25 gives an offset of -15, which is
                // applied to every element of the group.
                int offset = newGroupRegisterStart - CurrentStartRegister;
                MuceGroup groupToJoin = null;
                // Moving up looks for other groups that start before the new start, and moving
                // down looks for groups that start after it. Only whether such a group is found
                // matters below, since the moved elements never receive the Id of groupToJoin.
                if (offset > 0)
                {
                    foreach (MuceGroup group in _groups)
                    {
                        // Min throws InvalidOperationException for a group without elements, and
                        // that exception is caught at the end of this method.
                        if (group.Id != oldGroupId && _muces.Where(g => g.GroupId == group.Id).Min(m => m.StartRegister) < newGroupRegisterStart)
                        {
                            groupToJoin = group;
                        }
                    }
                }
                else
                {
                    foreach (MuceGroup group in _groups)
                    {
                        if (group.Id != oldGroupId && newGroupRegisterStart < _muces.Where(g => g.GroupId == group.Id).Min(m => m.StartRegister))
                        {
                            groupToJoin = group;
                        }
                    }
                }
                // groupElements is a lazy query, re-evaluated on each use. Every StartRegister
                // change here raises MucePropertyChanged while the handlers are attached.
                foreach (AbstractModbusUserCfgElement element in groupElements)
                {
                    element.StartRegister += offset;
                }
                if (groupToJoin != null)
                {
                    AddModbusGroupVM addModbusGroupVM = new AddModbusGroupVM(_ModbusRegisterLayout, _modbusRanges);
                    addModbusGroupVM.startRegister = newGroupRegisterStart;
                    // BuildNewGroup places the new group by register order, comparing against the
                    // current lowest start of each group, which already reflects the shifted
                    // registers.
                    MuceGroup result = BuildNewGroup(addModbusGroupVM);
                    var joinGroup = _groups.SingleOrDefault(g => g.Id == oldGroupId);
                    result.Title = joinGroup.Title;
                    foreach (AbstractModbusUserCfgElement element in groupElements)
                    {
                        element.GroupId = result.Id;
                    }
                    _groups.Remove(joinGroup);
                    // Group rows are addressed by the negative handle -(position in _groups + 1),
                    // so this relies on the grid's group rows following the order of _groups.
                    int groupIndex = _groups.IndexOf(result) + 1;
                    targeGrid.ExpandGroupRow(-groupIndex);
                    SelectedGroupId = result.Id;
                    targeGrid.UnselectAll();
                    targeGrid.SelectItem(-1 * (groupIndex));
                }
                else
                {
                    var currentGroup = _groups.FirstOrDefault(g => g.Id == groupElements.First().GroupId);
                    if (currentGroup != null)
                    {
                        var groupIndex = _groups.IndexOf(currentGroup) + 1;
                        targeGrid.ExpandGroupRow(-groupIndex);
                    }
                }
                targeGrid.RefreshData();
                DoSetCheckLevel();
            }
            catch (InvalidOperationException ex)
            {
                // Only InvalidOperationException is handled, such as Min or First on an empty
                // sequence. Other exceptions propagate to the caller.
                Log.Error(ex, ex);
            }
        }

        private bool OnCanAddModbusUserConfigurationGroup()
        {
            // Splitting needs exactly one anchor element, from which the new group starts.
            return SelectedMuces.Count == 1;
        }
        /// <summary>
        /// Splits a group at the single selected element. After the dialog is confirmed, that
        /// element and those after it in the same group get the new group's Id. The grid is
        /// refreshed even when the dialog is cancelled.
        /// </summary>
        private void OnAddModbusUserConfigurationGroup()
        {
            var messageProvider = ServiceLocator.Current.GetInstance<IMsgProvider>();
            var i18NString = new I18NResourceDictionary { ModuleId = "SyvaTec" };

            RefreshRegisterLayout();
            var dialog = new AddModbusGroupDialog();
            var addModbusGroupVm = new AddModbusGroupVM(_ModbusRegisterLayout, dialog, _modbusRanges);
            addModbusGroupVm.startRegister = _selectedMuces[0].StartRegister;
            dialog.DataContext = addModbusGroupVm;
            int groupIdOfSplittedGroup = _selectedMuces[0].GroupId;
            if (messageProvider.ShowModalMsg((string)i18NString["lblSplitGroup"], dialog, ButtonSetEnum.OkCancel, ErrorLevelEnum.None) == ResultEnum.OK)
            {
                MuceGroup mg = BuildNewGroup(addModbusGroupVm);
                // OrderBy is a stable sort, so elements keep their _muces order within each group,
                // and "after the selected element" means after it in that order.
                List<AbstractModbusUserCfgElement> sortedMuces = _muces.OrderBy(g => g.GroupId).ToList();
                int index = sortedMuces.IndexOf(_selectedMuces[0]);
                // Walks forward from the selected element and stops at the first element belonging
                // to the next higher group Id. For example, splitting group 2100000 before group
                // 2200000 gives the new group Id 2150000, and elements are moved until the 2200000
                // elements begin.
                IEnumerable<MuceGroup> followingGroups = _groups.Where(gi => gi.Id > mg.Id);
                if (followingGroups.Any())
                {
                    MuceGroup nextGroup = followingGroups.First();
                    while (index < sortedMuces.Count)
                    {
                        if (sortedMuces[index].GroupId == nextGroup.Id)
                        {
                            break;
                        }
                        sortedMuces[index].GroupId = mg.Id;
                        index++;
                    }
                }
                else
                {
                    while (index < sortedMuces.Count)
                    {
                        sortedMuces[index].GroupId = mg.Id;
                        index++;
                    }
                }
                // The first element left in the original group is touched so that group's row
                // reflects its smaller content.
                _muces.FirstOrDefault(x => x.GroupId == groupIdOfSplittedGroup)?.ForceGroupIdUpdate();
            }
            targeGrid.RefreshData();
        }
        /// <summary>
        /// Creates and inserts a group placed by register order. The new group goes in front of the
        /// first group (in _groups order) whose lowest StartRegister is above fromRegister, and
        /// groups without elements are skipped. If no group qualifies, it is appended.
        /// </summary>
        public MuceGroup BuildNewGroup(int fromRegister, string title)
        {
            int insertIndex = -1;
            MuceGroup mg = null;
            foreach (MuceGroup group in _groups)
            {
                if (_muces.Any(g => g.GroupId == group.Id))
                {
                    int m = _muces.Where(g => g.GroupId == group.Id).Min(s => s.StartRegister);
                    if (fromRegister < m)
                    {
                        insertIndex = _groups.IndexOf(group);
                        break;
                    }
                }
            }
            if (insertIndex >= 0)
            {
                int groupId = -1;
                if (insertIndex == 0)
                {
                    // In front position the Id is halfway down toward 10000. For example, a first
                    // Id of 2100000 gives 2100000 - (2100000 - 10000) / 2 = 1055000.
                    groupId = _groups[insertIndex].Id - (_groups[insertIndex].Id - _groupMinIndex) / 2;
                }
                else
                {
                    // Between neighbours 2100000 and 2200000, the Id is 2100000 + 100000 / 2 =
                    // 2150000. Integer division truncates odd gaps.
                    groupId = _groups[insertIndex - 1].Id + (_groups[insertIndex].Id - _groups[insertIndex - 1].Id) / 2;
                }
                mg = new MuceGroup { Id = groupId, Title = title };
                _groups.Insert(insertIndex, mg);
            }
            else
            {
                int maxGroup = 0;
                if (_groups.Any())
                {
                    maxGroup = _groups[_groups.Count - 1].Id;
                }
                else
                {
                    maxGroup = _groupStartIndex;
                }
                // When appending, the new Id is the last group's Id plus 100000, or 2100000 when
                // the list is empty.
                mg = new MuceGroup { Id = maxGroup + _groupIndexStep, Title = title };
                _groups.Add(mg);
            }
            return mg;
        }
        /// <summary>
        /// Same placement and Id rules as the public overload, but the register comes from
        /// viewModel.startRegister and the title from viewModel.groupName.
        /// </summary>
        private MuceGroup BuildNewGroup(AddModbusGroupVM viewModel)
        {
            int insertIndex = -1;
            MuceGroup mg = null;
            foreach (MuceGroup group in _groups)
            {
                if (_muces.Any(g => g.GroupId == group.Id))
                {
                    int m = _muces.Where(g => g.GroupId == group.Id).Min(s => s.StartRegister);
                    if (viewModel.startRegister < m)
                    {
                        insertIndex = _groups.IndexOf(group);
                        break;
                    }
                }
            }
            if (insertIndex >= 0)
            {
                int groupId = -1;
                if (insertIndex == 0)
                {
                    groupId = _groups[insertIndex].Id - (_groups[insertIndex].Id - _groupMinIndex) / 2;
                }
                else
                {
                    groupId = _groups[insertIndex - 1].Id + (_groups[insertIndex].Id - _groups[insertIndex - 1].Id) / 2;
                }
                mg = new MuceGroup { Id = groupId, Title = viewModel.groupName };
                _groups.Insert(insertIndex, mg);
            }
            else
            {
                int maxGroup = 0;
                if (_groups.Any())
                {
                    maxGroup = _groups[_groups.Count - 1].Id;
                }
                else
                {
                    maxGroup = _groupStartIndex;
                }
                mg = new MuceGroup { Id = maxGroup + _groupIndexStep, Title = viewModel.groupName };
                _groups.Add(mg);
            }
            return mg;
        }
        private bool OnCanEditGroupTitle()
        {
            return _selectedGroupId > 0;
        }

        private void OnEditGroupTitle()
        {
            var messageProvider = ServiceLocator.Current.GetInstance<IMsgProvider>();
            var i18NString = new I18NResourceDictionary { ModuleId = "SyvaTec" };

            MuceGroup groupToEdit = Groups.SingleOrDefault(g => g.Id == SelectedGroupId);
            if (groupToEdit == null)
            {
                return;
            }
            // The dialog receives this view model and edits AddModbusUserCfgGroupTitle. Seeding it
            // with the current title means the group's title is written back only after OK.
            AddModbusUserCfgGroupTitle = groupToEdit.Title;
            var dialog = new EditModbusUserGroupTitle(this);
            dialog.ResultReady = true;
            if (messageProvider.ShowModalMsg((string)i18NString["lblEditModbusUserGroupTitle"], dialog, ButtonSetEnum.OkCancel, ErrorLevelEnum.None) == ResultEnum.OK)
            {
                groupToEdit.Title = AddModbusUserCfgGroupTitle;
                // First throws if the selected group has no elements. On success, the touched
                // element makes the group row show the new title.
                _muces.First(i => i.GroupId == SelectedGroupId).ForceGroupIdUpdate();
            }
        }
        private bool OnCanCompressModbus()
        {
            if (_selectedGroupId.HasValue)
            {
                // The command is enabled only when every element of the selected group is Valid or
                // Missing. A selected group with no elements passes All and enables it.
                return _muces.Where(m => m.GroupId == _selectedGroupId).All(m => m.ValidityState == MuceState.Valid || m.ValidityState == MuceState.Missing);
            }
            return false;
        }

        /// <summary>
        /// Remaps only the selected group, packing it with Complete set to true. Handlers are
        /// detached throughout, so HasChanges has to be set explicitly at the end.
        /// </summary>
        private void OnCompressModbus()
        {
            foreach (AbstractModbusUserCfgElement i in _muces)
            {
                i.PropertyChanged -= MucePropertyChanged;
            }

            // The group's elements are copied into a separate collection so that
            // RegisterLayoutManager sees only this group and leaves the others untouched.
            IEnumerable<AbstractModbusUserCfgElement> selectedGroupMuces = _muces.Where(g => g.GroupId == _selectedGroupId);
            ObservableCollection<AbstractModbusUserCfgElement> groupMuces = new ObservableCollection<AbstractModbusUserCfgElement>();
            foreach (AbstractModbusUserCfgElement muce in selectedGroupMuces)
            {
                groupMuces.Add(muce);
            }
            RegisterLayoutManager rlm = new RegisterLayoutManager(groupMuces, _modbusRanges);
            rlm.RemapModbusRegister(true);

            _muces.FirstOrDefault(d => d.GroupId == _selectedGroupId)?.ForceGroupIdUpdate();
            DoSetCheckLevel();
            foreach (AbstractModbusUserCfgElement i in _muces)
            {
                i.PropertyChanged += MucePropertyChanged;
            }
            HasChanges = true;
        }

        public ICommand EditGroupTitle { get; private set; }
        public ICommand DeleteModbusUserConfigGroup { get; private set; }
        public ICommand DeleteMuces { get; private set; }
        public ICommand FilterRackData { get; private set; }
        public ICommand CompressModbusGroups { get; private set; }
        public ICommand AddModbusUserConfigurationGroup { get; private set; }
        public ICommand ShiftModbusGroup { get; private set; }

        private bool OnCanDeleteModbusUserConfigGroup()
        {
            return _selectedGroupId > 0;
        }

        private void OnDeleteModbusUserConfigGroup()
        {
            int oldGroupId = _selectedGroupId.Value;
            // Removes the group's elements one at a time, each going through
            // MucesCollectionChanged. On the first pass, a null from FirstOrDefault makes Remove a
            // no-op.
            do
            {
                var select = _muces.FirstOrDefault(g => g.GroupId == oldGroupId);
                _muces.Remove(select);
            } while (_muces.Any(m => m.GroupId == oldGroupId));
            // The now-empty group is dropped here. Clearing SelectedGroupId then disables the
            // group commands.
            DeleteEmptyGroups();
            SelectedGroupId = null;
        }

        private ObservableCollection<AbstractModbusUserCfgElement> _muces;
        private readonly ObservableCollection<AbstractModbusUserCfgElement> _selectedMuces = new ObservableCollection<AbstractModbusUserCfgElement>();
        public ObservableCollection<AbstractModbusUserCfgElement> Muces => _muces;

        public ObservableCollection<AbstractModbusUserCfgElement> SelectedMuces => _selectedMuces;

        private bool OnCanFilterRackData()
        {
            return true;
        }

        /// <summary>
        /// Rebuilds the filtered list from scratch starting at DevicesData. A null tree leaves the
        /// list empty.
        /// </summary>
        private void OnFilterRackData()
        {
            _filteredRackDataItems.Clear();
            FindRecursiveInRackData(DevicesData);
        }

        /// <summary>
        /// Depth-first walk that collects leaf nodes (nodes without children) with a non-empty
        /// ModbusUserCfgDataType. When a filter is set, a leaf must also match every filter term.
        /// </summary>
        private void FindRecursiveInRackData(StatusNodeTree tree)
        {
            if (tree == null)
            {
                return;
            }
            if (!string.IsNullOrEmpty(_rackDataFilter))
            {
                var filterList = new List<bool>();
                // The filter is split on single spaces, and each term must occur, ignoring case,
                // in either the converted node value or the DisplayPath. For example, "temp 3"
                // requires both "temp" and "3". An empty term produced by doubled spaces always
                // matches.
                var filterTerms = _rackDataFilter.Split(' ');
                var val = valConv.Convert(tree.Node, typeof(string), null, CultureInfo.CurrentUICulture) as string;
                foreach (var term in filterTerms)
                {
                    filterList.Add(val.ToLower().Contains(term.ToLower()) || tree.DisplayPath.ToLower().Contains(term.ToLower()));
                }
                if (filterList.All(x => x) && tree.Children.Count == 0 && !string.IsNullOrEmpty(tree.ModbusUserCfgDataType))
                {
                    _filteredRackDataItems.Add(tree);
                }
            }
            else
            {
                if (tree.Children.Count == 0 && !string.IsNullOrEmpty(tree.ModbusUserCfgDataType))
                {
                    _filteredRackDataItems.Add(tree);
                }
            }

            foreach (var item in tree.Children)
            {
                FindRecursiveInRackData(item);
            }
        }

        public bool HasChanges
        {
            get => this._hasChanges;
            private set
            {
                this._hasChanges = value;
                RaisePropertyChanged("HasChanges");
            }
        }

        /// <summary>
        /// Writes groups and elements under consecutive numbered keys starting at 1, the layout
        /// ReadFromBsonConfig reads back. Empty groups are removed first, so none is saved.
        /// </summary>
        public void WriteToBsonConfig(BsonDocument doc)
        {
            this.DeleteEmptyGroups();
            // The ChkSum element holds the current local time in the "f" format pattern, not a
            // computed checksum of the content.
            doc.SetElement("Modbus.UserConfiguration.ChkSum", DateTime.Now.ToString("f"));
            int entryNumber = 1;
            // Groups are written in ascending Id order, for example
            // "Modbus.UserConfiguration.Groups.1.id" and "...1.title".
            foreach (MuceGroup group in _groups.OrderBy(g => g.Id))
            {
                doc.SetElement(string.Format("{0}.{1}.id", "Modbus.UserConfiguration.Groups", entryNumber), group.Id);
                doc.SetElement(string.Format("{0}.{1}.title", "Modbus.UserConfiguration.Groups", entryNumber), group.Title);
                entryNumber++;
            }
            entryNumber = 1;
            // Elements are written sorted by group, then by start register, then by bit position.
            // Elements without a bit position sort with a null key, which comes first.
            foreach (AbstractModbusUserCfgElement muce in _muces.OrderBy(e => e.GroupId).ThenBy(s => s.StartRegister).ThenBy(b => (b as IBitPositioning)?.BitPos))
            {
                string nodePre = string.Format("{0}.{1}.", "Modbus.UserConfiguration.Elements", entryNumber);
                doc.SetElement(nodePre + "dataType", muce.ElementType);
                doc.SetElement(nodePre + "addr", muce.StartRegister);
                // Elements without a bit position get bitpos 0. The unsigned flag is true only for
                // ICanBeUnsigned elements whose Signed is false.
                doc.SetElement(nodePre + "bitpos", muce is IBitPositioning ? (muce as IBitPositioning).BitPos : (byte)0);
                doc.SetElement(nodePre + "path", muce.Path);
                doc.SetElement(nodePre + "len", muce.Size);
                doc.SetElement(nodePre + "unsigned", muce is ICanBeUnsigned && !(muce as ICanBeUnsigned).Signed);
                doc.SetElement(nodePre + "group", muce.GroupId);
                entryNumber++;
            }
        }

        /// <summary>
        /// Builds one element from the keys under Prefix, using fallback values for missing keys.
        /// Every element is created with IsValid true and this view model as Parent. Len is applied
        /// only to STRING elements, and bitpos only to BOOL and INT8 elements.
        /// </summary>
        private void AddMuce(ObservableCollection<AbstractModbusUserCfgElement> elements, BsonDocument doc, string Prefix)
        {
            var dataType = doc.GetElementValueOrFallback(Prefix + "dataType", "FREE");
            // Any data type starting with "STRING" maps to the STRING group type. Other names go
            // through Enum.Parse, which throws for unknown names, and ReadFromBsonConfig catches
            // that, ending the load. A parsed type without a case below adds no element.
            ModbusUserCfgGroupType groupType = dataType.StartsWith("STRING") ? ModbusUserCfgGroupType.STRING : ((ModbusUserCfgGroupType)Enum.Parse(typeof(ModbusUserCfgGroupType), dataType));
            string path = doc.GetElementValueOrFallback(Prefix + "path", "Racks");
            int addr = doc.GetElementValueOrFallback(Prefix + "addr", 0);
            byte bitpos = doc.GetElementValueOrFallback(Prefix + "bitpos", (byte)0);
            int len = doc.GetElementValueOrFallback(Prefix + "len", 0);
            bool unsig = doc.GetElementValueOrFallback(Prefix + "unsigned", false);
            int group = doc.GetElementValueOrFallback(Prefix + "group", 0);
            switch (groupType)
            {
                case ModbusUserCfgGroupType.BOOL:
                    BoolModbusUserCfgElement bool_Muce = new BoolModbusUserCfgElement(new BoolStatusValueElement(path))
                    {
                        Path = path,
                        IsValid = true,
                        StartRegister = addr,
                        BitPos = bitpos,
                        GroupId = group,
                        Parent = this
                    };
                    elements.Add(bool_Muce);
                    break;
                case ModbusUserCfgGroupType.INT8:
                    // The unsigned flag picks the unsigned CLR type for INT8, INT16 and INT32.
                    // FLOAT32 and STRING ignore it.
                    Type int8ValueType = unsig ? typeof(byte) : typeof(sbyte);
                    INT8ModbusUserCfgElement int8_Muce = new INT8ModbusUserCfgElement(new NumericStatusValueElement(path, default(ushort?), 0d, int8ValueType))
                    {
                        Path = path,
                        IsValid = true,
                        StartRegister = addr,
                        BitPos = bitpos,
                        GroupId = group,
                        Parent = this
                    };
                    elements.Add(int8_Muce);
                    break;
                case ModbusUserCfgGroupType.INT16:
                    Type int16ValueType = unsig ? typeof(ushort) : typeof(short);
                    INT16ModbusUserCfgElement int16_Muce = new INT16ModbusUserCfgElement(new NumericStatusValueElement(path, default(ushort?), 0d, int16ValueType))
                    {
                        Path = path,
                        IsValid = true,
                        StartRegister = addr,
                        GroupId = group,
                        Parent = this
                    };
                    elements.Add(int16_Muce);
                    break;
                case ModbusUserCfgGroupType.INT32:
                    Type int32ValueType = unsig ? typeof(uint) : typeof(int);
                    INT32ModbusUserCfgElement int32_Muce = new INT32ModbusUserCfgElement(new NumericStatusValueElement(path, default(ushort?), 0d, int32ValueType))
                    {
                        Path = path,
                        IsValid = true,
                        StartRegister = addr,
                        GroupId = group,
                        Parent = this
                    };
                    elements.Add(int32_Muce);
                    break;
                case ModbusUserCfgGroupType.FLOAT32:
                    RealModbusUserCfgElement real_Muce = new RealModbusUserCfgElement(new NumericStatusValueElement(path, default(ushort?), double.NaN, typeof(float)))
                    {
                        Path = path,
                        IsValid = true,
                        StartRegister = addr,
                        GroupId = group,
                        Parent = this
                    };
                    elements.Add(real_Muce);
                    break;
                case ModbusUserCfgGroupType.STRING:
                    TextModbusUserCfgElement text_Muce = new TextModbusUserCfgElement(new TextStatusValueElement(path, default(ushort?), string.Empty))
                    {
                        Path = path,
                        IsValid = true,
                        Size = len,
                        StartRegister = addr,
                        GroupId = group,
                        Parent = this
                    };
                    elements.Add(text_Muce);
                    break;
            }
        }

        private bool IsSystemOnline()
        {
            // Returns false when there is no profile, when the editor context is not a
            // ModbusServiceImpl, or when it has no System.
            return (this.Profile?.EditorDeviceContext as ModbusServiceImpl)?.System?.OnlineState == OnlineStateEnum.Online;
        }

        private bool IsDeviceOnline(WendyBaseInterface.WendyBaseDevice wendyBaseDevice)
        {
            return wendyBaseDevice.OnlineState == OnlineStateEnum.Online;
        }

        private bool DeviceProvidesSources(WendyBaseInterface.WendyBaseDevice wendyBaseDevice)
        {
            if (this.IsSystemOnline())
            {
                //wenn System online, dann nur Quellen berücksichtigen, welche von Devices stammen, welche online sind
                return this.IsDeviceOnline(wendyBaseDevice);
            }
            else
            {
                //wenn System nicht online, dann alle bisher geladenen Quellen berücksichtigen
                return true;
            }
        }

        /// <summary>
        /// Resolves the rack and slot from the element path and looks for a matching device that
        /// DeviceProvidesSources accepts. The text after the first "Data." must then exist as a
        /// node under that device's "Data" node. For example, a path containing "Data.A.B" is
        /// looked up as "A.B".
        /// </summary>
        private bool CheckExistence(IEnumerable<WendyBaseInterface.WendyBaseDevice> allBaseDevices, string path)
        {
            try
            {
                var RackNo = MucePath.GetRackNo(path);

                var SlotNo = MucePath.GetSlotNo(path);

                // Devices are filtered by online state only while the system itself is online, as
                // decided by DeviceProvidesSources.
                WendyBaseDevice device = allBaseDevices.FirstOrDefault(x => x.SlotNo == SlotNo && x.RackNo == RackNo && this.DeviceProvidesSources(x));
                var localPath = path.Substring(path.IndexOf("Data.") + 5);

                if (device is null)
                {
                    return false;
                }

                if ((device.StatusRoot as StatusNodeElement) is not StatusNodeElement Root)
                {
                    return false;
                }

                if ((Root["Data"] as StatusNodeElement) is not StatusNodeElement Data)
                {
                    return false;
                }

                return Data[localPath] is not null;
            }
            catch (Exception ex)
            {
                // Any failure while parsing the path or walking the nodes is logged and treated as
                // "does not exist".
                Log.Error(ex);
                return false;
            }
        }


        public bool configLoaded { get; set; }
        /// <summary>
        /// Replaces the current groups and elements with those stored in the document. Groups are
        /// read before elements, and each numbered list stops at the first missing entry, so
        /// numbering must run 1, 2, 3 without gaps. configLoaded becomes true only if the whole
        /// load succeeds.
        /// </summary>
        public void ReadFromBsonConfig(BsonDocument doc)
        {
            try
            {
                var loadedMuces = new ObservableCollection<AbstractModbusUserCfgElement>();

                // The collection handler is detached while loading. Otherwise the first added
                // element would trigger DeleteEmptyGroups and drop every group whose elements were
                // not added yet, and the load itself would set HasChanges.
                _muces.CollectionChanged -= MucesCollectionChanged;

                foreach (AbstractModbusUserCfgElement muce in _muces)
                {
                    muce.PropertyChanged -= MucePropertyChanged;
                }

                // Property handlers were detached just above, because Clear raises a Reset that
                // MucesCollectionChanged would not unsubscribe.
                if (_muces.Count > 0)
                {
                    _muces.Clear();
                }

                if (_groups.Count() > 0)
                {
                    _groups.Clear();
                }

                int entryNumber = 1;

                // A group entry counts only if its numbered subdocument exists and has elements. A
                // missing id falls back to 0 and a missing title to "no title".
                while (doc.GetSubDocument($"{"Modbus.UserConfiguration.Groups"}.{entryNumber}")?.Elements.Count > 0)
                {
                    MuceGroup group = new MuceGroup();
                    group.Id = doc.GetElementValueOrFallback(string.Format("{0}.{1}.id", "Modbus.UserConfiguration.Groups", entryNumber), 0);
                    group.Title = doc.GetElementValueOrFallback(string.Format("{0}.{1}.title", "Modbus.UserConfiguration.Groups", entryNumber), "no title");
                    _groups.Add(group);
                    entryNumber++;
                }
                entryNumber = 1;
                while (doc.GetSubDocument($"{"Modbus.UserConfiguration.Elements"}.{entryNumber}")?.Elements.Count > 0)
                {
                    string Prefix = $"{"Modbus.UserConfiguration.Elements"}.{entryNumber}.";
                    AddMuce(loadedMuces, doc, Prefix);
                    entryNumber++;

                }

                if (_groups.Count() > 0)
                {
                    GroupingIndex = 0;
                }
                else
                {
                    GroupingIndex = -1;
                }

                // Elements are added in the same group, register and bit order that
                // WriteToBsonConfig uses, so the bit reordering in MucePropertyChanged sees a
                // sorted list.
                foreach (var loadedMuce in loadedMuces.OrderBy(g => g.GroupId).ThenBy(s => s.StartRegister).ThenBy(b => (b as IBitPositioning)?.BitPos))
                {
                    _muces.Add(loadedMuce);
                }

                RegisterLayoutManager rlm = new RegisterLayoutManager(_muces, _modbusRanges);
                // Remapping runs with Complete false, while no property handlers are attached.
                rlm.RemapModbusRegister(false);

                configLoaded = true;
            }
            catch (Exception ex)
            {
                // On failure, only the message is logged and whatever was loaded so far stays in
                // place, with configLoaded unchanged.
                Log.ErrorFormat("Error while reading modbus user configuration from BsonConfig: {0}", ex.Message);
            }
            finally
            {
                // Handlers are reattached to every element present, whether loading succeeded or
                // not, restoring normal change tracking.
                foreach (AbstractModbusUserCfgElement muce in _muces)
                {
                    muce.PropertyChanged += MucePropertyChanged;

                }
                _muces.CollectionChanged += MucesCollectionChanged;
            }
        }

        /// <summary>
        /// Recomputes occupancy from scratch. For example, an element starting at 10 with size 2
        /// marks registers 10 and 11. Registers outside MinRegister..MaxRegister are ignored, so
        /// the lookup below always finds an entry.
        /// </summary>
        private void RefreshRegisterLayout()
        {
            _ModbusRegisterLayout.ForEach(o => o.Occupied = false);
            foreach (AbstractModbusUserCfgElement element in _muces)
            {
                for (int i = element.StartRegister; i < element.StartRegister + element.Size; i++)
                {
                    if (i >= _modbusRanges.MinRegister && i <= _modbusRanges.MaxRegister)
                    {
                        _ModbusRegisterLayout.SingleOrDefault(mr => mr.RegisterNumber == i).Occupied = true;
                    }
                }
            }
        }

        /// <summary>
        /// Builds the single config group for the input register view and keeps it in
        /// _modbusUserConfigurationConfigGroup, which DoSetCheckLevel updates. It is called lazily
        /// through ConfigGroups.
        /// </summary>
        protected IEnumerable<ProfileConfigGroup> CreateConfigGroups()
        {
            List<ProfileConfigGroup> configGroups = new List<ProfileConfigGroup>()
            {
                new I18nProfileConfigGroup("SyvaTec", "lblInputRegister", ModbusInputRegisterView, new ModbusUserDefGroupSummary())
            };

            _modbusUserConfigurationConfigGroup = configGroups.Last();
            _modbusUserConfigurationConfigGroup.UiNeedsHorizontalScrollbar = false;
            _modbusUserConfigurationConfigGroup.UiNeedsVerticalScrollbar = false;

            return configGroups;
        }

        public UserControl ModbusInputRegisterView
        {
            get
            {
                // The view is created once, on first access. BestFitColumns right after the
                // constructor needs targeGrid to be assigned by the time ModbusUserConfigView's
                // construction returns.
                if (_modbusInputRegisterView == null)
                {
                    _modbusInputRegisterView = new ModbusUserConfigView(this);

                    ((TableView)this.targeGrid.View).BestFitColumns();
                }

                return _modbusInputRegisterView;
            }
            private set
            {
                _modbusInputRegisterView = value;
                RaisePropertyChanged(nameof(ModbusInputRegisterView));
            }
        }

        private UserControl _modbusInputRegisterView;
        private IEnumerable<ProfileConfigGroup> _configGroups;
        private ProfileConfigGroup _modbusUserConfigurationConfigGroup;
        public IEnumerable<ProfileConfigGroup> ConfigGroups
        {
            get
            {
                if (_configGroups == null)
                {
                    _configGroups = CreateConfigGroups();
                }
                return _configGroups;
            }
        }

        /// <summary>
        /// This view model has no custom settings. These members report none and ignore writes.
        /// </summary>
        public void ResetCustomSetting(string groupName)
        {
        }

        public bool HasCustomSettings(string groupName)
        {
            return false;
        }

        public bool GetCustomSettings(string groupName)
        {
            return false;
        }

        public void SetCustomSettings(string groupName, bool value)
        {
        }

        /// <summary>
        /// Starts at 30. Nothing in this class reads it back; it is exposed for binding.
        /// </summary>
        public int DefaultStringSize
        {
            get
            {
                return _defaultStringSize;
            }
            set
            {
                _defaultStringSize = value;
                RaisePropertyChanged("DefaultStringSize");
            }
        }
        /// <summary>
        /// Initialised to the register range bounds in the constructor and exposed for binding. Of
        /// these dialog fields, only AddModbusUserCfgGroupTitle is used by code in this class.
        /// </summary>
        public int AddModbusUserCfgGroupStart
        {
            get
            {
                return _addModbusUserCfgGroupStart;
            }
            set
            {
                _addModbusUserCfgGroupStart = value;
                RaisePropertyChanged("AddModbusUserCfgGroupStart");
            }
        }
        public int AddModbusUserCfgGroupEnd
        {
            get
            {
                return _addModbusUserCfgGroupEnd;
            }
            set
            {
                _addModbusUserCfgGroupEnd = value;
                RaisePropertyChanged(nameof(AddModbusUserCfgGroupEnd));
            }
        }
        public string AddModbusUserCfgGroupTitle
        {
            get
            {
                return _addModbusUserCfgGroupTitle;
            }
            set
            {
                _addModbusUserCfgGroupTitle = value;
                this.RaisePropertyChanged(nameof(AddModbusUserCfgGroupTitle));
            }
        }

        private string _rackDataFilter;

        public string RackDataFilter
        {
            get => _rackDataFilter;
            set
            {
                _rackDataFilter = value;
                this.RaisePropertyChanged(nameof(RackDataFilter));
                // Every change to the filter text reruns the rack data filter at once, so
                // FilteredRackDataItems follows typing without running the command.
                this.OnFilterRackData();
                (FilterRackData as DelegateCommand).RaiseCanExecuteChanged();
            }
        }

        private ComparableObservableCollection<StatusNodeTree> _filteredRackDataItems;
        public ComparableObservableCollection<StatusNodeTree> FilteredRackDataItems => _filteredRackDataItems;

        StatusNodeTree _DevicesData;
        public StatusNodeTree DevicesData
        {
            get => _DevicesData;
            set
            {
                this._DevicesData = value;
                RaisePropertyChanged(nameof(DevicesData));
            }
        }

        private AbstractConfigProfile _profile;

        public AbstractConfigProfile Profile
        {
            get
            {
                return _profile;
            }
            // Assigning a profile subscribes to its PropertyChanged. The device tree is then
            // rebuilt when EditorDeviceContext changes, not at assignment.
            set
            {
                _profile = value;

                if (this._profile != null)
                {
                    this._profile.PropertyChanged+= _profile_PropertyChanged;
                }
            }
        }

        private void _profile_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // A new editor context changes both device data and online states. The tree is
            // rebuilt, and the commands whose availability may depend on it are re-queried.
            if (e.PropertyName == nameof(AbstractConfigProfile.EditorDeviceContext))
            {
                CreateDeviceDataTree();

                (ShiftModbusGroup as DelegateCommand)?.RaiseCanExecuteChanged();
                (DeleteModbusUserConfigGroup as DelegateCommand)?.RaiseCanExecuteChanged();
                (AddModbusUserConfigurationGroup as DelegateCommand)?.RaiseCanExecuteChanged();
            }
        }

        /// <summary>
        /// Only a ModbusServiceImpl editor context produces anything. Elements whose paths cannot
        /// be found are marked Missing, then a rack/slot tree is built, filtered, and used to fill
        /// each element's DisplayPath.
        /// </summary>
        private void CreateDeviceDataTree()
        {
            StatusNodeElement Root = new("Racks", 0);

            if (_profile == null)
            {
                return;
            }

            if (_profile.EditorDeviceContext is ModbusServiceImpl modbusService)
            {
                IEnumerable<WendyBaseDevice> allBaseDevices = modbusService.System.GetAllDevice().OfType<WendyBaseDevice>();

                foreach (var muce in _muces)
                {
                    // Setting ValidityState and IsValid raises MucePropertyChanged for each
                    // affected element. Elements with an empty path are never marked.
                    if (!string.IsNullOrEmpty(muce.Path) && !CheckExistence(allBaseDevices, muce.Path))
                    {
                        muce.ValidityState = MuceState.Missing;
                        muce.IsValid = false;
                    }
                }

                this.DoSetCheckLevel();

                // Rack 1 is scanned for slots 1 to 14 and rack 2 for slots 1 to 12. Devices at
                // other positions are left out of the tree.
                for (var RackNo = 1; RackNo <= 2; RackNo++)
                {
                    for (var SlotNo = 1; SlotNo <= (RackNo == 1 ? 14 : 12); SlotNo++)
                    {
                        var device = allBaseDevices.FirstOrDefault(x => x.SlotNo == SlotNo && x.RackNo == RackNo);

                        if (device != null)
                        {
                            if ((device.StatusRoot as StatusNodeElement) is StatusNodeElement StatusRoot)
                            {
                                if ((StatusRoot["Data"] as StatusNodeElement) is StatusNodeElement Data)
                                {
                                    // Each device with a "Data" node appears under a two-digit
                                    // label, for example "Rack=01, Slot=03".
                                    StatusNodeElement Node = new StatusNodeElement($"Rack={RackNo:D2}, Slot={SlotNo:D2}", 0);
                                    Node.Childern.Add(Data);
                                    Root.Childern.Add(Node);
                                }
                            }
                        }
                    }
                }

                DevicesData = new StatusNodeTree(Root);
                this._filteredRackDataItems.Clear();
                // The list is rebuilt using the current RackDataFilter, so DisplayPath is resolved
                // only against leaves that pass the filter.
                this.FindRecursiveInRackData(this.DevicesData);

                foreach (var muce in this._muces)
                {
                    var tree = this._filteredRackDataItems.FirstOrDefault(node => node.Path == muce.Path);

                    if (tree != null)
                    {
                        muce.DisplayPath = tree.DisplayPath;
                    }
                    else
                    {
                        // Elements with no matching leaf, because it is missing or filtered out,
                        // show their raw path.
                        muce.DisplayPath = muce.Path;
                    }
                }
            }
        }
    }
}
