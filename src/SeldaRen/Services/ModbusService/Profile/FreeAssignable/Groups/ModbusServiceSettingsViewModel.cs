/*
 * Backs the Modbus TCP service page of a device profile: network settings (a service switch, a
 * port, and an IP whitelist of five addresses) plus a user-defined table of register mapping
 * elements sorted into titled groups. The network settings move to and from a NetworkServiceCfg
 * block of an AtgContainer, and ChangeDetector watches them. The elements and groups are saved to
 * and loaded from numbered keys of a BSON document. Editing an element runs MucePropertyChanged,
 * which drives RegisterLayoutManager remapping and consistency checks; DoSetCheckLevel then rolls
 * every element's validity up into the check level of the register config group. Bulk operations
 * detach MucePropertyChanged from all elements and reattach it afterwards so their own edits do
 * not re-enter it. DoSetCheckLevel does nothing until ConfigGroups has been read, and the group
 * commands call into targeGrid directly.
 */
#region Using directives

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using CommonAdministrativeInterface.Reporting;
using CommonDAVFramework.Attributes;
using CommonDAVFramework.Helper;
using CommonDeviceInterface.Device;
using CommonDeviceInterface.Profile;
using CommonDeviceInterfaces.Device;
using CommonUIInterface.Collection;
using CommonUIInterfaces.I18n;
using CommonUIInterfaces.UiMessages;
using DevExpress.Mvvm.UI;
using DevExpress.Xpf.Grid;
using DeviceUtilityConfigureModule.Helper;
using GenericUIModule.ViewModels;
using log4net;
using Prism.Commands;
using Prism.Mvvm;
using WendyBaseInterface;
using WendyBaseInterface.WendyProtocol.EnhancedDataExechangeProtocol;
using WendyProfilModule.Groups;
using SeldaRen.Services.ModbusService.Profile.Common;
using MelbeNia.TcpPortHelper;
using PelraVia.GeneratedCode;
using DravaRia.AtgCommunication;
using WendyBaseInterface.WendyProfile;
using WendyBaseInterface.Modbus;

#endregion Using directives

namespace SeldaRen.Services.ModbusService.Profile.FreeAssignable.Groups
{
    /// <summary>
    /// Holds two independent halves. The first is the network settings, shown through the DAV
    /// attribute group "ServiceSettings". The second is the mapping table: Muces holds the
    /// elements, Groups holds the group headers, and each element points to a header through its
    /// GroupId. Group ids are ordered by register position, so sorting by GroupId gives the
    /// on-screen group order.
    /// </summary>
    [I18N("SeldaRen")]
    public class ModbusServiceSettingsViewModel : BindableBase, IResetCustomSetting, IProfilePart, IModbusServiceSettingsViewModel, IModbusCommands
    {
        /// <summary>
        /// One entry per register from MinRegister to MaxRegister inclusive. RefreshRegisterLayout
        /// rebuilds the Occupied flags, and the list is handed to the add and shift dialogs so they
        /// can see which registers are taken.
        /// </summary>
        private List<ModbusRegOccupied> _ModbusRegisterLayout;
        /// <summary>
        /// Tracks only ServiceEnabled, Port, WhiteListActiv and IP1 to IP5. Changes to elements and
        /// groups set HasChanges directly instead.
        /// </summary>
        private ChangeDetector<ModbusServiceSettingsViewModel> _changeDetector;
        /// <summary>
        /// Together with the end value, this defaults to the full register range of _modbusRanges.
        /// It is exposed through AddModbusUserCfgGroupStart and AddModbusUserCfgGroupEnd.
        /// </summary>
        private int _addModbusUserCfgGroupStart;
        private int _addModbusUserCfgGroupEnd;
        /// <summary>
        /// Set to 30 in the constructor and exposed as DefaultStringSize.
        /// </summary>
        private int _defaultStringSize;
        private string _addModbusUserCfgGroupTitle;
        /// <summary>
        /// Refers to the title dialog only while OnEditGroupTitle has it open modally; it is reset
        /// to null afterwards.
        /// </summary>
        private IMsgResultInterface _dlgAddModbusUserConfigGroup;

        /// <summary>
        /// Filled once in the constructor from the global dictionary under the key
        /// lblModbusFreeAssignableName.
        /// </summary>
        public string ProfileName { get; private set; }

        public IModbusRegisterRanges modbusRegisterRanges => _modbusRanges;

        /// <summary>
        /// Global dictionary used for ProfileName and the IP check message. The command handlers
        /// build their own local dictionary with module "SeldaRen" for dialog titles.
        /// </summary>
        protected I18NResourceDictionary i18nString = new I18NResourceDictionary()
        {
            ModuleId = "SharedDictionaries_Gobal"
        };

        /// <summary>
        /// Register bounds shared by the layout list, RegisterLayoutManager and the add-group
        /// dialog. OnShiftModbusGroup passes a fresh ModbusServiceProfileRanges to its dialog
        /// instead.
        /// </summary>
        public ModbusServiceProfileRanges _modbusRanges = new ModbusServiceProfileRanges();

        private Visibility _additionalDropAreaVisibility = Visibility.Collapsed;

        /// <summary>
        /// Upper bound used by DropAllowed. For example, with 1000 elements present, dropping a new
        /// one is refused unless the user is only reordering.
        /// </summary>
        public int MappingCountMax { get; } = 1000;

        private bool _serviceEnabled = true;
        /// <summary>
        /// Field default. The constructor assigns 502 through the Port property, and
        /// ReadFromContainer later overwrites it with the device value.
        /// </summary>
        private ushort _port = 4711;
        /// <summary>
        /// All five whitelist slots start as the unspecified IPv4 address until ReadFromContainer
        /// loads the device values.
        /// </summary>
        private string _ip1 = "0.0.0.0";
        private string _ip2 = "0.0.0.0";
        private string _ip3 = "0.0.0.0";
        private string _ip4 = "0.0.0.0";
        private string _ip5 = "0.0.0.0";

        public ModbusServiceSettingsViewModel()
        {
            // Runs before Port is assigned, so SetOriginals records the field defaults here.
            // ReadFromContainer records the originals again after loading.
            InitChangeDetector();
            Port = 502;

            _addModbusUserCfgGroupStart = _modbusRanges.MinRegister;
            _addModbusUserCfgGroupEnd = _modbusRanges.MaxRegister;


            _ModbusRegisterLayout = new List<ModbusRegOccupied>();

            // Inclusive loop, so a range of 1 to 5 yields five entries numbered 1 through 5, all
            // initially free.
            for (int i = _addModbusUserCfgGroupStart; i <= _addModbusUserCfgGroupEnd; i++)
            {
                _ModbusRegisterLayout.Add(new ModbusRegOccupied { RegisterNumber = i, Occupied = false });
            }

            _filteredRackDataItems = new ComparableObservableCollection<StatusNodeTree>();

            _addModbusUserCfgGroupTitle = "";
            _defaultStringSize = 30;

            // The commands built below are Prism DelegateCommands whose can-execute predicates
            // depend on the selected group, the selected elements or the device context. The
            // SelectedGroupId setter, _selectedMuces_CollectionChanged and
            // _profile_PropertyChanged each call RaiseCanExecuteChanged on the relevant ones.
            DeleteModbusUserConfigGroup = new DelegateCommand(OnDeleteModbusUserConfigGroup,
                OnCanDeleteModbusUserConfigGroup);

            DeleteMuces = new DelegateCommand(OnDeleteMuces, OnCanDeleteMuces);

            FilterRackData = new DelegateCommand(OnFilterRackData, OnCanFilterRackData);

            CompressModbusGroups = new DelegateCommand(OnCompressModbus, OnCanCompressModbus);

            AddModbusUserConfigurationGroup = new DelegateCommand(OnAddModbusUserConfigurationGroup,
                OnCanAddModbusUserConfigurationGroup);

            EditGroupTitle = new DelegateCommand(OnEditGroupTitle, OnCanEditGroupTitle);

            ShiftModbusGroup = new DelegateCommand(OnShiftModbusGroup, OnCanShiftModbusGroup);

            _dlgAddModbusUserConfigGroup = null;

            // _selectedMuces is created in its field initializer, so it already exists here. The
            // handler only re-evaluates DeleteMuces and AddModbusUserConfigurationGroup.
            _selectedMuces.CollectionChanged += _selectedMuces_CollectionChanged;

            _groups = new ObservableCollection<MuceGroup>();
            // Keeps GroupingIndex at 0 while any group exists and at -1 when none does.
            _groups.CollectionChanged += OnGroupCollectionChanged;

            _muces = new ObservableCollection<AbstractModbusUserCfgElement>();
            // Wires Parent and MucePropertyChanged on each added element and updates counts and
            // HasChanges.
            _muces.CollectionChanged += MucesCollectionChanged;

            // These grid event commands use the DevExpress DelegateCommand with an object
            // parameter, unlike the Prism commands above. Their handlers ignore the parameter.
            GridSelectionChangedCmd = new DevExpress.Mvvm.DelegateCommand<object>(GridSelectionChanged);
            GridLoadedCmd = new DevExpress.Mvvm.DelegateCommand<object>(GridLoaded);
            ProfileName = i18nString["lblModbusFreeAssignableName"] as string;
        }

        public DevExpress.Mvvm.DelegateCommand<object> GridLoadedCmd { get; }
        /// <summary>
        /// Searches targeGrid's visual tree for the scrollbar named PART_VerticalScrollBar and
        /// follows its IsEnabled state. The extra drop area shows only while the vertical scrollbar
        /// is enabled. targeGrid must be assigned before the loaded command fires.
        /// </summary>
        private void GridLoaded(object obj)
        {
            scrollbar = LayoutTreeHelper.GetVisualChildren(targeGrid).OfType<ScrollBar>()
                .FirstOrDefault(el => el.Name == "PART_VerticalScrollBar");
            scrollbar.IsEnabledChanged += Scrollbar_IsEnabledChanged;
            AdditionalDropAreaVisibility = scrollbar.IsEnabled ? Visibility.Visible : Visibility.Collapsed;
        }

        private void Scrollbar_IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // e.NewValue is the new IsEnabled value, so an enabled scrollbar shows the additional
            // drop area and a disabled one hides it.
            AdditionalDropAreaVisibility = (bool)e.NewValue ? Visibility.Visible : Visibility.Collapsed;
        }

        /// <summary>
        /// Raises PropertyChanged on every assignment, even when the value is unchanged.
        /// </summary>
        public Visibility AdditionalDropAreaVisibility
        {
            get => _additionalDropAreaVisibility;
            set
            {
                _additionalDropAreaVisibility = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Kept after GridLoaded so that its IsEnabledChanged subscription stays tied to this
        /// instance.
        /// </summary>
        ScrollBar scrollbar;

        public DevExpress.Mvvm.DelegateCommand<object> GridSelectionChangedCmd { get; }
        /// <summary>
        /// Enforces a selection that is either data rows only or a single group row. For example,
        /// two group rows selected, or one group row together with any data row, makes the grid
        /// clear the selection and reselect only the focused row.
        /// </summary>
        private void GridSelectionChanged(object obj)
        {
            //Prevent mix of row and group row
            if (targeGrid != null)
            {
                var SelectedRowHandles = targeGrid.GetSelectedRowHandles();
                if ((SelectedRowHandles.Any((x => targeGrid.IsGroupRowHandle(x))) && SelectedRowHandles.Any((x => targeGrid.IsGroupRowHandle(x) == false))) || (SelectedRowHandles.Count((x => targeGrid.IsGroupRowHandle(x))) > 1))
                {
                    targeGrid.UnselectAll();
                    targeGrid.SelectItem(targeGrid.View.FocusedRowHandle);
                }
            }
        }

        /// <summary>
        /// Assigned from outside. The shift and split commands use it without a null check to
        /// refresh data and to expand or select group rows.
        /// </summary>
        public GridControl targeGrid { get; set; }

        /// <summary>
        /// Four commands (edit title, compress, shift and delete group) depend on this value. They
        /// are re-evaluated only when the value actually changes.
        /// </summary>
        public Int32? SelectedGroupId
        {
            get => _selectedGroupId;
            set
            {
                // A null id compares unequal to any number, so switching between null and a group
                // id also counts as a change.
                if (_selectedGroupId != value)
                {
                    _selectedGroupId = value;
                    RaisePropertyChanged();
                    (EditGroupTitle as DelegateCommand)?.RaiseCanExecuteChanged();
                    (CompressModbusGroups as DelegateCommand)?.RaiseCanExecuteChanged();
                    (ShiftModbusGroup as DelegateCommand)?.RaiseCanExecuteChanged();
                    (DeleteModbusUserConfigGroup as DelegateCommand)?.RaiseCanExecuteChanged();
                }
            }
        }

        private Int32? _selectedGroupId;
        private ObservableCollection<MuceGroup> _groups;
        /// <summary>
        /// -1 means no grouping. OnGroupCollectionChanged and ReadFromBsonConfig keep it at 0
        /// whenever at least one group exists.
        /// </summary>
        private int _groupingIndex = -1;
        /// <summary>
        /// Set by the view during a drag-reorder so that DropAllowed stays true even at the
        /// MappingCountMax limit.
        /// </summary>
        private bool _userIsCurrentlyReorderingAlreadyAssignedItems;

        public int GroupingIndex
        {
            get => _groupingIndex;
            set
            {
                if (_groupingIndex != value)
                {
                    _groupingIndex = value;
                    RaisePropertyChanged();
                }
            }
        }

        /// <summary>
        /// Runs for every kind of change, including Clear during loading, so the value always
        /// follows whether the list is empty.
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
        /// Runs on every change to Muces. Added elements get this view model as Parent and a
        /// MucePropertyChanged subscription, and removed ones lose that subscription. Every action,
        /// including moves and resets, then recomputes the check level, refreshes MappingCount and
        /// DropAllowed, and sets HasChanges. ReadFromBsonConfig detaches this handler while it
        /// rebuilds the list, so loading does not set HasChanges.
        /// </summary>
        private void MucesCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == NotifyCollectionChangedAction.Add)
            {
                foreach (var item in e.NewItems)
                {
                    // Null entries are skipped here. DeleteEmptyGroups also tolerates them through
                    // m?.GroupId.
                    if (item != null)
                    {
                        (item as AbstractModbusUserCfgElement).Parent = this;
                        (item as AbstractModbusUserCfgElement).PropertyChanged += MucePropertyChanged;
                    }
                }

                // Drops every group that has no element left. This also cleans up after a
                // Remove/Insert pair that moves an element between groups.
                DeleteEmptyGroups();

            }

            if (e.Action == NotifyCollectionChangedAction.Remove)
            {
                foreach (var item in e.OldItems)
                {
                    (item as AbstractModbusUserCfgElement).PropertyChanged -= MucePropertyChanged;
                }
            }

            DoSetCheckLevel();
            

            RaisePropertyChanged("MappingCount");
            RaisePropertyChanged("DropAllowed");
            HasChanges = true;
        }

        /// <summary>
        /// Uses LINQ Count() over Muces, which gives the same value as Muces.Count.
        /// </summary>
        public int MappingCount => Muces.Count();

        /// <summary>
        /// For example, with MappingCount 1000 and no reordering in progress, DropAllowed is false.
        /// A drag that only moves existing rows keeps it true because the count does not grow.
        /// </summary>
        public bool DropAllowed => (MappingCount < MappingCountMax) || UserIsCurrentlyReorderingAlreadyAssignedItems;

        public bool UserIsCurrentlyReorderingAlreadyAssignedItems
        {
            get => _userIsCurrentlyReorderingAlreadyAssignedItems;
            set
            {
                _userIsCurrentlyReorderingAlreadyAssignedItems = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Removes at most one empty group per pass and then scans again. This way _groups is never
        /// modified while the foreach is enumerating it, which would throw. The loop ends on the
        /// first pass that finds no group without elements. Each removal raises
        /// OnGroupCollectionChanged.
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
                    if (_muces.Where(m => m?.GroupId == group.Id).Any() == false)
                    {
                        idsOfEmptyGroups.Add(group.Id);
                        break;
                    }
                }

                if (idsOfEmptyGroups.Count > 0)
                {
                    // SingleOrDefault throws if two groups share the same id, so group ids must
                    // stay unique.
                    var emptyGroup = _groups.Where(g => g.Id == idsOfEmptyGroups[0]).SingleOrDefault();
                    _groups.Remove(emptyGroup);
                }

            } while (idsOfEmptyGroups.Count > 0);
        }


        /// <summary>
        /// Detaches MucePropertyChanged from every element so that the StartRegister changes made
        /// by RegisterLayoutManager do not recurse into remapping. It then remaps (Complete is
        /// passed through unchanged) and recomputes the check level. Exceptions are logged and
        /// swallowed. The finally block reattaches the handler to every element currently in Muces
        /// and refreshes the grid.
        /// </summary>
        public void DoRemappingOfRegisterLayout(bool Complete = false)
        {
            if (Log.IsDebugEnabled)
            {
                Log.DebugFormat(">{0}(Complete: {1})", System.Reflection.MethodBase.GetCurrentMethod().Name, Complete);
            }

            try
            {
                foreach (AbstractModbusUserCfgElement m in _muces)
                {
                    m.PropertyChanged -= MucePropertyChanged;
                }
                var registerLayoutManager = new RegisterLayoutManager(_muces,_modbusRanges);
                registerLayoutManager.RemapModbusRegister(Complete);               
                DoSetCheckLevel();

                // Calls ForceGroupIdUpdate on the first element of each group, so group headers
                // re-read their members after registers moved. A group with no elements is skipped
                // by the null-conditional call.
                foreach(var g in Groups)
                {
                    _muces.Where(d => d.GroupId == g.Id)
                            .FirstOrDefault()?.ForceGroupIdUpdate();
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex);
            }
            finally
            {
                foreach(var m in _muces)
                {
                    m.PropertyChanged += MucePropertyChanged;
                }

                targeGrid?.RefreshData();
                if (Log.IsDebugEnabled)
                {
                    Log.Debug("<" + System.Reflection.MethodBase.GetCurrentMethod().Name);
                }
            }
            
        }

        /// <summary>
        /// Same detach and reattach pattern as the remap, so property changes made by the
        /// consistency check do not re-enter MucePropertyChanged.
        /// </summary>
        public void ConsistencyCheck()
        {
            foreach(var m in _muces)
            {
                m.PropertyChanged -= MucePropertyChanged;
            }

            var registerLayoutManager = new RegisterLayoutManager(_muces, _modbusRanges);
            registerLayoutManager.ConsistencyCheck();

            foreach (var m in _muces)
            {
                m.PropertyChanged += MucePropertyChanged;
            }
        }

        /// <summary>
        /// Rolls element validity up into the config group's check level. All Valid, or no elements
        /// at all (All on an empty list is true), gives Ok. Any Intersection, RegisterOutOfRange,
        /// TypeChanged or UnKnownReason gives Error. Any other mix, for example one Missing element
        /// among Valid ones, gives Warn.
        /// </summary>
        public void DoSetCheckLevel()
        {
            if (Log.IsDebugEnabled)
            {
                Log.Debug(">" + System.Reflection.MethodBase.GetCurrentMethod().Name);
            }
            try
            {
                // _modbusUserConfigurationConfigGroup is set only by CreateConfigGroups, so calls
                // made before ConfigGroups is first read return without effect.
                if (_modbusUserConfigurationConfigGroup == null)
                {
                    return;
                }

                if (_muces.All(g => g.ValidityState == MuceState.Valid))
                {
                    _modbusUserConfigurationConfigGroup.CheckLevel = CheckLevel.Ok;
                    return;
                }

                if (_muces.Any(amuce => amuce.ValidityState == MuceState.Intersection
                                        || amuce.ValidityState == MuceState.RegisterOutOfRange
                                        || amuce.ValidityState == MuceState.TypeChanged
                                        || amuce.ValidityState == MuceState.UnKnownReason))
                {
                    _modbusUserConfigurationConfigGroup.CheckLevel = CheckLevel.Error;
                    return;
                }

                _modbusUserConfigurationConfigGroup.CheckLevel = CheckLevel.Warn;
            }
            finally
            {
                if (Log.IsDebugEnabled)
                {
                    Log.Debug("<" + System.Reflection.MethodBase.GetCurrentMethod().Name);
                }
            }
        }

        /// <summary>
        /// Central reaction to edits on a single element. Size changes and BOOL bit moves remap
        /// registers. Most other properties trigger a consistency check, and validity changes
        /// recompute the check level. GroupId, StartRegister and Size changes refresh group
        /// headers. Every change except IsValid and ValidityState marks the view model changed.
        /// </summary>
        private void MucePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (sender is TextModbusUserCfgElement && e.PropertyName.Equals("Size"))
            {
                DoRemappingOfRegisterLayout(false);
            }

            // When a BOOL element's bit position changes, it is moved within Muces so that BOOL
            // elements sharing a register stay ordered by BitPos. Elements that do not implement
            // IBitPositioning produce a null BitPos. The lifted comparisons are then false, so
            // such elements are never chosen as neighbours.
            if (sender is BoolModbusUserCfgElement && e.PropertyName.Equals("BitPos"))
            {
                BoolModbusUserCfgElement bmuce = sender as BoolModbusUserCfgElement;
                int sourcePos = Muces.IndexOf(bmuce);
                int targetPos = sourcePos;
                // The last element in the same register with a lower bit is the one the edited
                // element should follow. The check at 417 always holds for it, so targetPos
                // becomes its index plus one.
                AbstractModbusUserCfgElement lowerInBit = Muces.Where(m =>
                (m.StartRegister == ((BoolModbusUserCfgElement)sender).StartRegister)
                && ((m as IBitPositioning)?.BitPos < ((BoolModbusUserCfgElement)sender).BitPos))
                    .LastOrDefault();
                if (lowerInBit != null)
                {
                    targetPos = Muces.IndexOf(lowerInBit);
                    if ((lowerInBit as IBitPositioning)?.BitPos < ((BoolModbusUserCfgElement)sender).BitPos)
                    {
                        targetPos++;
                    }
                }
                else
                {
                    
                    // With no lower bit present, the element goes before another element with the
                    // same bit or, failing that, before the first one with a higher bit. If
                    // neither exists, targetPos stays at sourcePos and nothing moves.
                    AbstractModbusUserCfgElement higherInBitEqual = Muces.Where(m =>
                   (m.StartRegister == ((BoolModbusUserCfgElement)sender).StartRegister)
                   && ((m as IBitPositioning)?.BitPos == ((BoolModbusUserCfgElement)sender).BitPos)
                   && (m != ((BoolModbusUserCfgElement)sender)))
                        .FirstOrDefault();
                    if (higherInBitEqual == null)
                    {
                        AbstractModbusUserCfgElement higherInBit = Muces.Where(m =>
                        (m.StartRegister == ((BoolModbusUserCfgElement)sender).StartRegister)
                        && ((m as IBitPositioning)?.BitPos >= ((BoolModbusUserCfgElement)sender).BitPos)
                        && (m != ((BoolModbusUserCfgElement)sender)))
                            .FirstOrDefault();
                        if (higherInBit != null)
                        {
                            targetPos = Muces.IndexOf(higherInBit);
                        }
                    }
                    else
                    {
                        targetPos = Muces.IndexOf(higherInBitEqual);
                    }
                }
                // Moving towards the front inserts directly at targetPos. Example for a move
                // towards the back, with register 10 holding S bit 6 at index 0, A bit 2 at 1 and
                // B bit 4 at 2: targetPos is 3. Removing S shifts A and B down, so targetPos is
                // reduced to 2 and the result is A, B, S.
                if (targetPos < sourcePos)
                {
                    // Remove and Insert each raise MucesCollectionChanged. The element's handler
                    // is unhooked and then hooked again, and the check level and HasChanges are
                    // updated twice.
                    Muces.Remove(((BoolModbusUserCfgElement)sender));
                    Muces.Insert(targetPos, ((BoolModbusUserCfgElement)sender));

                }
                if (targetPos > sourcePos)
                {
                    Muces.Remove(((BoolModbusUserCfgElement)sender));
                    targetPos--;
                    Muces.Insert(targetPos, ((BoolModbusUserCfgElement)sender));
                }

                DoRemappingOfRegisterLayout(false);
                if(targeGrid != null)
                {
                    // Selects the moved element again, because the remove and insert can drop it
                    // from the grid selection.
                    targeGrid.SelectedItem = bmuce;
                }
            }

            // GroupId is excluded because ForceGroupIdUpdate raises it on purpose. IsValid and
            // ValidityState are excluded because they are the output of the consistency check and
            // would otherwise recurse.
            if (e.PropertyName.Equals("IsValid") == false
                && e.PropertyName.Equals("ValidityState") == false
                && e.PropertyName.Equals("GroupId") == false)
            {
                ConsistencyCheck();
            }

            if (e.PropertyName.Equals("ValidityState")
                || e.PropertyName.Equals("IsValid"))
            {
                DoSetCheckLevel();
            }

            if (e.PropertyName.Equals("GroupId")
                || e.PropertyName.Equals("StartRegister")
                || e.PropertyName.Equals("Size"))
            {
                if (e.PropertyName.Equals("Size"))
                {
                    DoRemappingOfRegisterLayout(false);
                }
                // A start register change can move an element to a different position within its
                // group, so its group membership display is refreshed.
                if (e.PropertyName.Equals("StartRegister") && sender is AbstractModbusUserCfgElement)
                {
                    (sender as AbstractModbusUserCfgElement).ForceGroupIdUpdate();
                }
                if (_groups.Count > 0)
                {
                    // Uses the sender's current GroupId to find the first element of that group
                    // and refreshes it with its handler detached, so the resulting GroupId
                    // notification does not come back here.
                    int groupToUpdate = (sender as AbstractModbusUserCfgElement).GroupId;
                    AbstractModbusUserCfgElement mem = _muces.Where(a => a.GroupId == groupToUpdate).FirstOrDefault();
                    if (mem != null)
                    {
                        mem.PropertyChanged -= MucePropertyChanged;
                        mem?.ForceGroupIdUpdate();
                        mem.PropertyChanged += MucePropertyChanged;
                    }
                }
            }

            // Validity changes come from checks rather than user edits, so they do not mark the
            // settings as changed.
            if (e.PropertyName.Equals("ValidityState") == false
                && e.PropertyName.Equals("IsValid") == false)
            {
                HasChanges = true;
            }
        }

        
        void _selectedMuces_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            (DeleteMuces as DelegateCommand)?.RaiseCanExecuteChanged();
            (AddModbusUserConfigurationGroup as DelegateCommand)?.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Deleting is allowed only with a non-empty selection that contains no
        /// DummyModbusUserCfgElement.
        /// </summary>
        private bool OnCanDeleteMuces()
        {
            if (_selectedMuces.Count == 0)
            {
                return false;
            }

            if (_selectedMuces.Any(m=> m is DummyModbusUserCfgElement))
            {
                return false;
            }
            return true;

        }

        /// <summary>
        /// The loop only ends when _selectedMuces becomes empty, and it never removes from that
        /// collection itself. It therefore depends on each removal from Muces also taking the
        /// element out of the selection. Each removal raises MucesCollectionChanged.
        /// </summary>
        private void OnDeleteMuces()
        {
            while (_selectedMuces.Count > 0)
            {
                _muces.Remove(_selectedMuces[0]);
            }
            // After the deletions, groups left without elements are dropped, and the first element
            // of each remaining group is refreshed so the group headers update.
            DeleteEmptyGroups();
            foreach (var g in _groups)
            {
                _muces.Where(d => d.GroupId == g.Id)
                        .FirstOrDefault()?.ForceGroupIdUpdate();
            }

        }


        /// <summary>
        /// The lifted comparison is false when no group is selected, so the command is disabled in
        /// that case.
        /// </summary>
        private bool OnCanShiftModbusGroup()
        {
            return (_selectedGroupId > 0);
        }

        /// <summary>
        /// Moves a whole group to a new start register chosen in a dialog. Every element keeps its
        /// offset within the group. If the target position passes other groups, the elements are
        /// moved into a new group whose id fits the new position. An InvalidOperationException,
        /// such as Min over a group with no elements, is logged and ends the operation.
        /// </summary>
        private void OnShiftModbusGroup()
        {
            IMsgProvider uiMsg = CommonServiceLocator.ServiceLocator.Current.GetInstance<IMsgProvider>();
            I18NResourceDictionary i18nString = new I18NResourceDictionary()
            {
                ModuleId = "SeldaRen"
            };
            int oldGroupId = Convert.ToInt32(_selectedGroupId);
            try
            {
                // This is a deferred query over Muces by the old id. It is evaluated again at each
                // later use, after the StartRegister shift and before the GroupId change.
                var groupElements = _muces.Where(g => g.GroupId == oldGroupId);
                // The span runs from the lowest start to the highest start plus size minus one.
                // For example, elements at 100 (size 2) and 105 (size 4) give CurrentStartRegister
                // 100, EndRegister 108 and a Length of 9.
                int CurrentStartRegister = (from m in groupElements
                                            select m.StartRegister)
                                             .Min();

                int EndRegister = (from m in groupElements
                                   select m.StartRegister + m.Size - 1)
                                             .Max();


                RefreshRegisterLayout();

                // Frees the group's own registers in the layout, so the dialog can offer target
                // positions that overlap the group's current place.
                _ModbusRegisterLayout.Where(rn => rn.RegisterNumber >= CurrentStartRegister
                && rn.RegisterNumber <= EndRegister)
                    .ToList()
                    .ForEach(x => x.Occupied = false);

                var dlg = new ShiftModbusGroupDialog();
                ShiftModbusGroupVM vm = new ShiftModbusGroupVM(_ModbusRegisterLayout, dlg, new ModbusServiceProfileRanges())
                {
                    startRegister = CurrentStartRegister,
                    Length = EndRegister - CurrentStartRegister + 1
                };
                dlg.DataContext = vm;
                if (uiMsg.ShowModalMsg((string)i18nString["lblMoveGroup"], dlg, ButtonSetEnum.OkCancel) != ResultEnum.Ok)
                {
                    return;
                }
                var startRegister = vm.startRegister;
                // Positive values move the group up the register range and negative values move it
                // down.
                var springtimeShift = startRegister - CurrentStartRegister;

                MuceGroup insertBeforeGroup = null;
                // Both loops keep overwriting insertBeforeGroup, so the last matching group in
                // _groups order wins. Moving up, that is the last other group whose first register
                // is below the new start. Moving down, it is the last other group whose first
                // register is above the new start. Min over a group without elements throws
                // InvalidOperationException.
                if (springtimeShift > 0) 
                {
                    foreach(var group in _groups)
                    {
                        if(group.Id != oldGroupId)
                        {
                            if (_muces.Where(g => g.GroupId == group.Id)
                                .Min(m => m.StartRegister) < startRegister)
                            {
                                insertBeforeGroup = group;
                            }
                        }
                    }
                }
                else
                {
                    foreach (var group in _groups)
                    {
                        if (group.Id != oldGroupId)
                        {
                            var firstRegisterInGroup = _muces.Where(g => g.GroupId == group.Id)
                                .Min(m => m.StartRegister);
                            if (startRegister < firstRegisterInGroup)
                            {
                                insertBeforeGroup = group;
                            }
                        }
                    }
                }
                
                // Each StartRegister assignment runs MucePropertyChanged for that element,
                // including the consistency check and the group header refresh.
                foreach (var amuce in groupElements)
                {
                    amuce.StartRegister += springtimeShift;
                }

                if (insertBeforeGroup != null)
                {
                    // The temporary add-group view model only supplies the start register for
                    // placement. Its title is replaced by the old group's title below.
                    var newGroupTmp = new AddModbusGroupVM(_ModbusRegisterLayout, _modbusRanges)
                    {
                        startRegister = startRegister
                    };

                    // Placement is computed from the already shifted registers, so the new group
                    // lands among the others according to its new start.
                    var newGroup = BuildNewGroup(newGroupTmp);

                    var oldGroup = _groups.Where(g => g.Id == oldGroupId)
                        .SingleOrDefault();
                    newGroup.Title = oldGroup.Title;
                    foreach (var amuce in groupElements)
                    {
                        amuce.GroupId = newGroup.Id;
                    }
                    _groups.Remove(oldGroup);
                    // The index of the new group plus one is negated to address its group row in
                    // the grid. Group index i is expanded and selected as row handle -(i+1).
                    int insertBeforeGroupIndex = _groups.IndexOf(newGroup) + 1;
                    targeGrid.ExpandGroupRow(-insertBeforeGroupIndex);

                    SelectedGroupId = (int?)newGroup.Id;
                    targeGrid.UnselectAll();
                    targeGrid.SelectItem(-insertBeforeGroupIndex);

                }
                else
                {
                    // With no placement change, the group keeps its id and only its row is
                    // expanded.
                    var firstGroup = _groups.Where(g => g.Id == groupElements.First().GroupId).FirstOrDefault();
                    if (firstGroup != null)
                    {
                        int insertAfterGroupIndex = _groups.IndexOf(firstGroup) + 1;
                        targeGrid.ExpandGroupRow(-insertAfterGroupIndex);
                    }
                }
                targeGrid.RefreshData();
                DoSetCheckLevel();
                return;
            }
            catch (InvalidOperationException ex)
            {
                Log.Error(ex, ex);
            }
        }
        /// <summary>
        /// Splitting needs exactly one selected element, which marks where the new group begins.
        /// </summary>
        private bool OnCanAddModbusUserConfigurationGroup()
        {
            return (SelectedMuces.Count == 1);
        }

        /// <summary>
        /// Splits a group at the selected element. The dialog is seeded with that element's start
        /// register. On Ok, BuildNewGroup inserts a new group, and the selected element plus the
        /// following elements up to the next group's members are moved into it. Cancel leaves
        /// everything unchanged but still refreshes the grid.
        /// </summary>
        private void OnAddModbusUserConfigurationGroup()
        {
            IMsgProvider uiMsg = CommonServiceLocator.ServiceLocator.Current.GetInstance<IMsgProvider>();
            I18NResourceDictionary i18nString = new I18NResourceDictionary()
            {
                ModuleId = "SeldaRen"
            };
            RefreshRegisterLayout();

            var dlg = new AddModbusGroupDialog();
            AddModbusGroupVM vm = new AddModbusGroupVM(_ModbusRegisterLayout,dlg,_modbusRanges);
            vm.startRegister = _selectedMuces[0].StartRegister;

            dlg.DataContext = vm;

            int groupIdOfSplittedGroup = _selectedMuces[0].GroupId;

            if (uiMsg.ShowModalMsg((string)i18nString["lblSplitGroup"], dlg, ButtonSetEnum.OkCancel) == ResultEnum.Ok)
            {
                var mg = BuildNewGroup(vm);

                // OrderBy is a stable sort, so elements keep their Muces order within each group.
                // Walking forward from the selected element therefore visits the rest of its group
                // before any later group.
                var workElements = _muces.OrderBy(g => g.GroupId).ToList();
                int index = workElements.IndexOf(_selectedMuces[0]);
                // Example with groups 2100000 (A) and 2200000 (B): splitting inside A creates
                // group 2150000. Members of A from the selected element onward move to 2150000,
                // and the loop stops at the first member of B.
                var laterGroups = _groups.Where(gi => gi.Id > mg.Id);
                if (laterGroups.Any())
                {
                    MuceGroup suc = laterGroups.First();
                    for (; index < workElements.Count; index++)
                    {
                        if (workElements[index].GroupId == suc.Id)
                        {
                            break;
                        }
                        workElements[index].GroupId = mg.Id;
                    }
                }
                else
                {
                    // With no group after the new one, every element from the selected one to the
                    // end of the sorted list moves into the new group.
                    while (index < workElements.Count)
                    {
                        workElements[index].GroupId = mg.Id;
                        index++;
                    }
                }
            
                // Refreshes the remaining part of the original group so its header reflects the
                // smaller member set.
                _muces.Where(x => x.GroupId == groupIdOfSplittedGroup)?.FirstOrDefault()?.ForceGroupIdUpdate();
            }
            targeGrid.RefreshData();
        }

        /// <summary>
        /// Creates a group placed by register position and inserts it into _groups. Placement uses
        /// the first group, in _groups order, whose lowest StartRegister is above fromRegister;
        /// groups without elements are skipped. Inserted before that group, the new id is halfway
        /// between the previous id and that group's id (integer division), or halfway from
        /// _groupMinIndex when it becomes first. Otherwise it is appended with an id of the last id
        /// plus _groupIndexStep.
        /// </summary>
        public MuceGroup BuildNewGroup(int fromRegister, string title)
        {
            int workItemIndex = -1;
            MuceGroup newGroup = null;
            foreach (var group in _groups)
            {
                if (_muces.Any(g => g.GroupId == group.Id))
                {
                    int startReg = (from i in _muces   
                        where i.GroupId == @group.Id                    
                        select i.StartRegister).Min();
                    if (fromRegister < startReg)
                    {
                        workItemIndex = _groups.IndexOf(group);
                        break;
                    }
                }
            }
            if (workItemIndex >= 0)
            {
                int newGroupID = -1;
                if (workItemIndex == 0)
                {
                    // For example, with first group 2100000: 2100000 - (2100000 - 10000) / 2 =
                    // 2100000 - 1045000 = 1055000.
                    newGroupID = _groups[workItemIndex].Id - ((_groups[workItemIndex].Id - _groupMinIndex) / 2);
                }
                else
                {
                    // For example, between 2100000 and 2200000 the new id is 2100000 + 100000 / 2
                    // = 2150000.
                    newGroupID = _groups[workItemIndex - 1].Id + ((_groups[workItemIndex].Id - _groups[workItemIndex-1].Id) / 2);
                }
                newGroup = new MuceGroup
                {
                    Id = newGroupID,
                    Title = title
                };
                _groups.Insert(workItemIndex, newGroup);
            }
            else
            {
                int nextIndex = 0;
                if (_groups.Any())
                {
                    nextIndex = _groups[_groups.Count - 1].Id;
                }
                else
                {
                    // With no groups at all, the first id is 2000000 + 100000 = 2100000.
                    nextIndex = _groupStartIndex;
                }

                newGroup = new MuceGroup
                {
                    Id = nextIndex + _groupIndexStep,
                    Title = title
                };
                _groups.Add(newGroup);
            }
            return newGroup;
        }

        /// <summary>
        /// Same placement and id allocation as the public overload. The start register and title
        /// come from the add-group dialog's view model.
        /// </summary>
        private MuceGroup BuildNewGroup(AddModbusGroupVM viewModel)
        {
            int workItemIndex = -1;
            MuceGroup newGroup = null;
            foreach (var group in _groups)
            {
                if (_muces.Any(g => g.GroupId == group.Id))
                {
                    int startReg = _muces.Where(g => g.GroupId == group.Id)
                        .Min(s => s.StartRegister);
                    if (viewModel.startRegister < startReg)
                    {
                        workItemIndex = _groups.IndexOf(group);
                        break;
                    }
                }
            }
            if (workItemIndex >= 0)
            {
                int newGroupID = -1;
                if (workItemIndex == 0)
                {
                    newGroupID = _groups[workItemIndex].Id - ((_groups[workItemIndex].Id - _groupMinIndex) / 2);
                }
                else
                {
                    newGroupID = _groups[workItemIndex - 1].Id + ((_groups[workItemIndex].Id - _groups[workItemIndex - 1].Id) / 2);
                }
                newGroup = new MuceGroup
                {
                    Id = newGroupID,
                    Title = viewModel.groupName
                };
                _groups.Insert(workItemIndex, newGroup);
            }
            else
            {
                int nextIndex = 0;
                if (_groups.Any())
                {
                    nextIndex = _groups[_groups.Count - 1].Id;
                }
                else
                {
                    nextIndex = _groupStartIndex;
                }
                    
                newGroup = new MuceGroup
                {
                    Id = nextIndex + _groupIndexStep,
                    Title = viewModel.groupName
                };
                _groups.Add(newGroup);
            }
            return newGroup;
        }

        /// <summary>
        /// Ids start one step above _groupStartIndex and grow by _groupIndexStep when appended.
        /// Insertions take the midpoint of the neighbouring ids, using _groupMinIndex as the lower
        /// bound for the first position.
        /// </summary>
        private const int _groupStartIndex = 2000000;
        private const int _groupIndexStep = 100000;
        private const int _groupMinIndex = 10000;

        public ICommand EditGroupTitle { get; private set; }

        public ICommand DeleteModbusUserConfigGroup { get; private set; }

        public ICommand DeleteMuces { get; private set; }

        public ICommand FilterRackData { get; private set; }

        public ICommand CompressModbusGroups { get; private set; }

        public ICommand AddModbusUserConfigurationGroup { get; private set; }

        public ICommand ShiftModbusGroup { get; private set; }

       

        /// <summary>
        /// Enabled only for a selected group with a positive id. A null selection compares false.
        /// </summary>
        private bool OnCanEditGroupTitle()
        {
            return _selectedGroupId > 0;
        }

        /// <summary>
        /// Copies the group's title into AddModbusUserCfgGroupTitle, which the dialog built with
        /// this view model edits. On Ok the title is written back and the first element of the
        /// group is refreshed, so the header shows the new title.
        /// </summary>
        private void OnEditGroupTitle()
        {
            IMsgProvider uiMsg = CommonServiceLocator.ServiceLocator.Current.GetInstance<IMsgProvider>();
            I18NResourceDictionary i18nString = new I18NResourceDictionary()
            {
                ModuleId = "SeldaRen"
            };

            MuceGroup group = _groups.Where(g => g.Id == SelectedGroupId).SingleOrDefault();
            if (group == null)
            {
                return;
            }

            AddModbusUserCfgGroupTitle = group.Title;
            var editDialog = new EditModbusUserGroupTitle(this);
            _dlgAddModbusUserConfigGroup = editDialog;
            editDialog.ResultReady = true;
            if (uiMsg.ShowModalMsg((string)i18nString["lblEditModbusUserGroupTitle"], editDialog, ButtonSetEnum.OkCancel) == ResultEnum.Ok)
            {
                group.Title = AddModbusUserCfgGroupTitle;
                _muces.Where(i => (i.GroupId == _selectedGroupId)).First().ForceGroupIdUpdate();
            }
            _dlgAddModbusUserConfigGroup = null;
        }

        
        /// <summary>
        /// Compression is offered when every element of the selected group is Valid or Missing. A
        /// group with no elements passes the All check.
        /// </summary>
        private bool OnCanCompressModbus()
        {
            if (_selectedGroupId.HasValue)
            {
                return  _muces.Where(m => m.GroupId == _selectedGroupId)
                    .All(m => (m.ValidityState == MuceState.Valid) || (m.ValidityState == MuceState.Missing));                    
            }
            return false;
        }

        /// <summary>
        /// Remaps only the selected group's elements, in a separate collection, with Complete set
        /// to true. Other groups keep their registers. Handlers are detached around the remap so
        /// its StartRegister changes do not re-enter MucePropertyChanged, and HasChanges is set
        /// explicitly afterwards.
        /// </summary>
        private void OnCompressModbus()
        {
            foreach (AbstractModbusUserCfgElement m in _muces)
            {
                m.PropertyChanged -= MucePropertyChanged;
            }
            IEnumerable<AbstractModbusUserCfgElement> tmpMuces = _muces.Where(g => g.GroupId == _selectedGroupId);
            var localMuces = new ObservableCollection<AbstractModbusUserCfgElement>();
            foreach (var item in tmpMuces)
            {
                localMuces.Add(item);
            }
            var registerLayoutManager = new RegisterLayoutManager(localMuces, _modbusRanges);
            registerLayoutManager.RemapModbusRegister(true);

            _muces.Where(d => d.GroupId == _selectedGroupId)
                            .FirstOrDefault()?.ForceGroupIdUpdate();

            DoSetCheckLevel();
            foreach (AbstractModbusUserCfgElement m in _muces)
            {
                m.PropertyChanged += MucePropertyChanged;
            }
            HasChanges = true;
        }

        private bool OnCanDeleteModbusUserConfigGroup()
        {
            return _selectedGroupId > 0;
        }

        /// <summary>
        /// Removes the group's elements one at a time, each through MucesCollectionChanged, until
        /// none has the old id. DeleteEmptyGroups then drops the group itself, and the selection is
        /// cleared. The cast to int needs a selected id, which the can-execute check ensures.
        /// </summary>
        private void OnDeleteModbusUserConfigGroup()
        {
            int oldGroupId = (int)_selectedGroupId;
            do
            {
                var element = _muces.Where(g => g.GroupId == oldGroupId).FirstOrDefault();
                _muces.Remove(element);
            }
            while (_muces.Any(m => m.GroupId == oldGroupId));
            DeleteEmptyGroups();
            SelectedGroupId = null;
        }

        /// <summary>
        /// Filtering is always allowed. The filter also reruns from the RackDataFilter setter.
        /// </summary>
        private bool OnCanFilterRackData()
        {
            return true;
        }


        /// <summary>
        /// Shared static converter that turns a node's value into the text that filter terms are
        /// matched against.
        /// </summary>
        private static StatusValueTypeConverter valConv = new StatusValueTypeConverter();

        /// <summary>
        /// Rebuilds the flat list of mappable nodes from DevicesData. The list stays empty while
        /// DevicesData is null.
        /// </summary>
        private void OnFilterRackData()
        {
            FilteredRackDataItems.Clear();
            FindRecursiveInRackData(DevicesData);
        }

        /// <summary>
        /// Depth-first walk that collects leaf nodes with a non-empty ModbusUserCfgDataType. A
        /// filter is split on single spaces, and every term must occur, case-insensitively, in
        /// either the node's converted value or its DisplayPath. For example, "Slot=03 temp" keeps
        /// only leaves matching both terms.
        /// </summary>
        private void FindRecursiveInRackData(StatusNodeTree tree)
        {
            if (tree == null)
            {
                return;
            }

            if (!String.IsNullOrEmpty(_rackDataFilter))
            {
                List<bool> matchBois = new List<bool>();
                string[] filters = _rackDataFilter.Split(' ');
                // The value text is produced for the current UI culture, so matching numbers
                // depends on its number format.
                string elementStrValue = (string)valConv.Convert(tree.Node, typeof(string), null, global::System.Globalization.CultureInfo.CurrentUICulture);
                foreach (string filter in filters)
                {
                    matchBois.Add(elementStrValue.ToLower().Contains(filter.ToLower()) || tree.DisplayPath.ToLower().Contains(filter.ToLower()));
                }
                if (matchBois.All(x => x) && (tree.Children.Count == 0 && !string.IsNullOrEmpty(tree.ModbusUserCfgDataType)))
                {
                    FilteredRackDataItems.Add(tree);
                }
            }
            else
            {
                if (tree.Children.Count == 0 && !string.IsNullOrEmpty(tree.ModbusUserCfgDataType))
                {
                    FilteredRackDataItems.Add(tree);
                }
            }
            foreach (StatusNodeTree subTree in tree.Children)
            {
                FindRecursiveInRackData(subTree);
            }
        }

        /// <summary>
        /// Registers the network settings with the change detector and records their current values
        /// as originals. Any later difference is reported through SetHasChanges into HasChanges.
        /// </summary>
        private void InitChangeDetector()
        {
            _changeDetector = new ChangeDetector<ModbusServiceSettingsViewModel>(this);
            _changeDetector.SetHasChanges = b => HasChanges = b;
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

        /// <summary>
        /// The setter is private. Both ChangeDetector, through its callback, and the element
        /// handlers drive it, and it raises PropertyChanged on every assignment.
        /// </summary>
        public bool HasChanges
        {
            get => _hasChanges;

            private set
            {
                _hasChanges = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Writes the settings from the view model to the AtgContainer,
        /// so they can be written to the device.
        /// </summary>
        public void WriteToContainer(AtgContainer container)
        {
            // Booleans are stored as bytes 1 or 0. The five IP strings are converted by IPHelper
            // into whitelist entries 0 to 4.
            var block = container.GetBlock<NetworkServiceCfg>(11,13);

            block._Enabled = ServiceEnabled ? (byte)1 : (byte)0;
            block._Port = Port;
            block._WhiteListActiv = WhiteListActiv ? (byte) 1 : (byte) 0;
            
            block.Whitelist[0] = IPHelper.ParseIpToUint(IP1);
            block.Whitelist[1] = IPHelper.ParseIpToUint(IP2);
            block.Whitelist[2] = IPHelper.ParseIpToUint(IP3);
            block.Whitelist[3] = IPHelper.ParseIpToUint(IP4);
            block.Whitelist[4] = IPHelper.ParseIpToUint(IP5);
        }

        /// <summary>
        /// Saves groups and elements under 1-based consecutive indices. This matches
        /// ReadFromBsonConfig, which stops at the first missing index. Empty groups are dropped
        /// first, so every saved group has members.
        /// </summary>
        public void WriteToBsonConfig(BsonParser.BsonDocument doc)
        {
            DeleteEmptyGroups();
            // The ChkSum key holds the current local time formatted with the full date and short
            // time pattern "f".
            doc.SetElement("Modbus.UserConfiguration.ChkSum", DateTime.Now.ToString("f"));
            int cnt = 1;
            // Groups are written in id order, which is also their register order.
            foreach (var i in _groups.OrderBy(g => g.Id))
            {
                doc.SetElement($"Modbus.UserConfiguration.Groups.{cnt}.id", i.Id);
                doc.SetElement($"Modbus.UserConfiguration.Groups.{cnt}.title", i.Title);

                cnt++;
            }
            cnt = 1;
            // Elements are written sorted by group, then start register, then bit position.
            // Non-bit elements have a null bit position, and nulls sort first.
            foreach (var i in _muces.OrderBy(g => g.GroupId).ThenBy(s => s.StartRegister).ThenBy(b => (b as IBitPositioning)?.BitPos))
            {
                string p = $"Modbus.UserConfiguration.Elements.{cnt}.";
                doc.SetElement(p + "dataType", i.ElementType);
                doc.SetElement(p + "addr", i.StartRegister);
                // Elements without a bit position store bitpos 0. Types without a sign option
                // store unsigned as false, and for others it is the inverse of Signed.
                doc.SetElement(p + "bitpos", i is IBitPositioning ? (i as IBitPositioning).BitPos : (byte)0);
                doc.SetElement(p + "path", i.Path);
                doc.SetElement(p + "len", i.Size);
                doc.SetElement(p + "unsigned", (i is ICanBeUnsigned) ? !(i as ICanBeUnsigned).Signed : false);
                doc.SetElement(p + "group", i.GroupId);
                cnt++;
            }
        }

        /// <summary>
        /// Loads the network settings from the same container block that WriteToContainer fills.
        /// SetOriginals is called afterwards, so the loaded values become the baseline and
        /// HasChanges can stay clear.
        /// </summary>
        public void ReadFromContainer(AtgContainer container)
        {
            var block = container.GetBlock<NetworkServiceCfg>(11,13);

            ServiceEnabled = block._Enabled == 1;
            Port = block._Port;
            WhiteListActiv = (block._WhiteListActiv == 1);
            IP1 = IPHelper.ParseIpToString(block._WhiteList[0]);
            IP2 = IPHelper.ParseIpToString(block._WhiteList[1]);
            IP3 = IPHelper.ParseIpToString(block._WhiteList[2]);
            IP4 = IPHelper.ParseIpToString(block._WhiteList[3]);
            IP5 = IPHelper.ParseIpToString(block._WhiteList[4]);

            _changeDetector.SetOriginals();
        }

        /// <summary>
        /// Builds one element from the keys under Prefix and adds it to elements. Any data type
        /// starting with "STRING" becomes STRING. Other names go to Enum.Parse, which throws for
        /// names that are not enum members. Missing keys fall back to defaults, and a type with no
        /// case below adds nothing.
        /// </summary>
        private void AddMuce(ObservableCollection<AbstractModbusUserCfgElement> elements, BsonParser.BsonDocument doc, string Prefix)
        {
            string eleType = doc.GetElementValueOrFallback($"{Prefix}dataType", "FREE");
            ModbusUserCfgGroupType modbusType = eleType.StartsWith("STRING")
                ? ModbusUserCfgGroupType.STRING
                : (ModbusUserCfgGroupType)Enum.Parse(typeof(ModbusUserCfgGroupType), eleType);
            string path = doc.GetElementValueOrFallback($"{Prefix}path", "Racks");
            int startReg = doc.GetElementValueOrFallback($"{Prefix}addr", 0);
            byte bitPos = doc.GetElementValueOrFallback($"{Prefix}bitpos", (byte) 0);
            int len =  doc.GetElementValueOrFallback($"{Prefix}len", 0);
            bool isUnsigned = doc.GetElementValueOrFallback($"{Prefix}unsigned", false);
            int groupID = doc.GetElementValueOrFallback($"{Prefix}group", 0);

            switch (modbusType)
            {
                // Only BOOL and INT8 restore BitPos. Only STRING restores len as Size, and the
                // other types leave their Size to the element class.
                case ModbusUserCfgGroupType.BOOL:
                    BoolModbusUserCfgElement be = new BoolModbusUserCfgElement(new GenericUIModule.ViewModels.BoolStatusValueElement(path));
                    be.Path = path;
                    be.IsValid = true;
                    be.StartRegister = startReg;
                    be.BitPos = bitPos;
                    be.GroupId = groupID;
                    be.Parent = this;
                    elements.Add(be);
                    break;
                case ModbusUserCfgGroupType.INT8:
                    // The unsigned flag selects the unsigned CLR type for INT8, INT16 and INT32.
                    // FLOAT32 is always float.
                    Type t_8 = (isUnsigned) ? typeof(byte) : typeof(sbyte);
                    INT8ModbusUserCfgElement int8 = new INT8ModbusUserCfgElement(new GenericUIModule.ViewModels.NumericStatusValueElement(path, null, 0, t_8, 3, 0));
                    int8.Path = path;
                    int8.IsValid = true;
                    int8.StartRegister = startReg;
                    int8.BitPos = bitPos;
                    int8.GroupId = groupID;
                    int8.Parent = this;
                    elements.Add(int8);
                    break;
                case ModbusUserCfgGroupType.INT16:
                    Type t_16 = (isUnsigned) ? typeof(ushort) : typeof(Int16);
                    INT16ModbusUserCfgElement int16 = new INT16ModbusUserCfgElement(new GenericUIModule.ViewModels.NumericStatusValueElement(path, null, 0, t_16, 3, 0));
                    int16.Path = path;
                    int16.IsValid = true;
                    int16.StartRegister = startReg;
                    int16.GroupId = groupID;
                    int16.Parent = this;
                    elements.Add(int16);
                    break;
                case ModbusUserCfgGroupType.INT32:
                    Type t_32 = (isUnsigned) ? typeof(UInt32) : typeof(Int32);
                    INT32ModbusUserCfgElement int32 = new INT32ModbusUserCfgElement(new GenericUIModule.ViewModels.NumericStatusValueElement(path, null, 0, t_32, 3, 0));
                    int32.Path = path;
                    int32.IsValid = true;
                    int32.StartRegister = startReg;
                    int32.GroupId = groupID;
                    int32.Parent = this;
                    elements.Add(int32);
                    break;
                case ModbusUserCfgGroupType.FLOAT32:
                    RealModbusUserCfgElement real = new RealModbusUserCfgElement(new GenericUIModule.ViewModels.NumericStatusValueElement(path, null, Double.NaN, typeof(float), 3, 0));
                    real.Path = path;
                    real.IsValid = true;
                    real.StartRegister = startReg;
                    real.GroupId = groupID;
                    real.Parent = this;
                    elements.Add(real);
                    break;
                case ModbusUserCfgGroupType.STRING:
                    TextModbusUserCfgElement txt = new TextModbusUserCfgElement(new GenericUIModule.ViewModels.TextStatusValueElement(path, null, ""));
                    txt.Path = path;
                    txt.IsValid = true;
                    txt.Size = len;
                    txt.StartRegister = startReg;
                    txt.GroupId = groupID;
                    txt.Parent = this;
                    elements.Add(txt);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Returns true only if the path's rack and slot belong to a device that is Online and
        /// whose status root contains a "Data" node with the part of the path after the first
        /// "Data.". Any exception is logged and reported as false.
        /// </summary>
        private bool CheckExistency(IEnumerable<WendyBaseDevice> allBaseDevices, string path)
        {
            try
            {
                string pathcopy = String.Copy(path);
                Byte rackNo = MucePath.GetRackNo(pathcopy);
                Byte slotNo = MucePath.GetSlotNo(pathcopy);
                WendyBaseDevice baseDevice = allBaseDevices.FirstOrDefault(x => (x.SlotNo == slotNo) && (x.RackNo == rackNo) && (x.OnlineState == OnlineStateEnum.Online));
                string relativePath = path.Substring(path.IndexOf("Data.") + 5);
                if (baseDevice == null)
                {
                    return false;
                }
                var statusRoot = baseDevice.StatusRoot as StatusNodeElement;
                if (statusRoot == null)
                {
                    return false;
                }
                var data = statusRoot["Data"] as StatusNodeElement;
                if (data == null)
                {
                    return false;
                }
                var value = data[relativePath];
                return value != null;
            }
            catch (Exception e)
            {
                Log.Error(e);
                return false;
            }
        }

        /// <summary>
        /// Set to true only after ReadFromBsonConfig completes without an exception.
        /// </summary>
        public bool configLoaded
        {
            get;
            set;
        }

        /// <summary>
        /// Replaces all groups and elements with the document's content. The collection and element
        /// handlers are detached for the duration, so loading neither sets HasChanges nor remaps
        /// per element. Groups and elements are read from 1-based indices until the first missing
        /// or empty subdocument. Elements are added in group, register and bit order and remapped
        /// once. Errors are logged by message, and the finally block always reattaches the
        /// handlers.
        /// </summary>
        public void ReadFromBsonConfig(BsonParser.BsonDocument doc)
        {
            try
            {
                var localMuces = new ObservableCollection<AbstractModbusUserCfgElement>();
                _muces.CollectionChanged -= MucesCollectionChanged;
                foreach (var m in _muces)
                {
                    m.PropertyChanged -= MucePropertyChanged;
                }
                if (_muces.Count > 0)
                {
                    _muces.Clear();
                }
                if(_groups.Any())
                {
                    _groups.Clear();
                }
                int cnt = 1;
                while (doc.GetSubDocument($"Modbus.UserConfiguration.Groups.{cnt}")?.Elements.Count > 0)
                {
                    MuceGroup newGroup = new MuceGroup();
                    newGroup.Id = doc.GetElementValueOrFallback($"Modbus.UserConfiguration.Groups.{cnt}.id", 0);
                    newGroup.Title = doc.GetElementValueOrFallback($"Modbus.UserConfiguration.Groups.{cnt}.title", "no title");
                    _groups.Add(newGroup);
                    cnt++;
                }
                cnt = 1;
                while (doc.GetSubDocument($"Modbus.UserConfiguration.Elements.{cnt}")?.Elements.Count > 0)
                {
                    string p = $"Modbus.UserConfiguration.Elements.{cnt}.";
                    // Elements are collected into a separate list first. An exception from AddMuce
                    // therefore leaves Muces empty, while the groups read so far remain.
                    AddMuce(localMuces, doc, p);
                    cnt++;
                }
                if (_groups.Any())
                {
                    GroupingIndex = 0;
                }
                else
                {
                    GroupingIndex = -1;
                }
                foreach (var i in localMuces.OrderBy(g => g.GroupId).ThenBy(s => s.StartRegister).ThenBy(b => (b as IBitPositioning)?.BitPos))
                {
                    // MucesCollectionChanged is detached here, so Parent comes from AddMuce and
                    // the property handlers are attached in the finally block.
                    _muces.Add(i);
                }
                var registerLayoutManager = new RegisterLayoutManager(_muces, _modbusRanges);
                registerLayoutManager.RemapModbusRegister(false);
                configLoaded = true;
            }
            catch (Exception ex)
            {
                Log.ErrorFormat("Error while reading modbus user configuration from BsonConfig: {0}", ex.Message);
            }
            finally
            {
                foreach (var i in _muces)
                {
                    i.PropertyChanged += MucePropertyChanged;
                }
                _muces.CollectionChanged += MucesCollectionChanged;
            }
        }

        /// <summary>
        /// Recomputes occupancy from scratch. Each element marks the registers from StartRegister
        /// up to StartRegister + Size - 1, skipping any outside the range. For example, an element
        /// at 100 with size 2 marks 100 and 101.
        /// </summary>
        private void RefreshRegisterLayout()
        {
            _ModbusRegisterLayout.ForEach(o => o.Occupied = false);

            foreach (var muce in _muces)
            {
                for (int regStart = muce.StartRegister; regStart < (muce.StartRegister + muce.Size); regStart++)
                {
                    if (regStart >= _modbusRanges.MinRegister
                        && regStart <= _modbusRanges.MaxRegister)
                    {

                        _ModbusRegisterLayout.Where(mr => mr.RegisterNumber == regStart)
                            .SingleOrDefault().Occupied = true;
                    }
                }
            }
        }

        /// <summary>
        /// Produces the two config groups: one for the attribute-driven "ServiceSettings"
        /// properties, and one that hosts the register table view. The second is kept in
        /// _modbusUserConfigurationConfigGroup so DoSetCheckLevel can write its check level.
        /// </summary>
        protected IEnumerable<ProfileConfigGroup> CreateConfigGroups()
        {
            List<ProfileConfigGroup> configGroups = new List<ProfileConfigGroup>();

            configGroups.Add(new WendyDavConfigGroup(
                this,
                "^ServiceSettings$",
                "^ServiceSettings_O$",
                "SeldaRen",
                "lblModbusTcpSetting",
                OverviewColumn.Input,
                ChannelEnum.NoChannel,
                GroupType.Undefined));
            // Building this group reads ModbusInputRegisterView, which creates the view and calls
            // BestFitColumns through targeGrid. targeGrid must therefore be non-null at that
            // point.
            configGroups.Add(new I18nProfileConfigGroup("SeldaRen", "lblInputRegister", ModbusInputRegisterView, new ModbusUserDefGroupSummary()));
            _modbusUserConfigurationConfigGroup = configGroups.Last();
            _modbusUserConfigurationConfigGroup.UiNeedsHorizontalScrollbar = false;
            _modbusUserConfigurationConfigGroup.UiNeedsVerticalScrollbar = false;
            return configGroups;
        }

        /// <summary>
        /// The view is created lazily once and then reused.
        /// </summary>
        public System.Windows.Controls.UserControl ModbusInputRegisterView
        {
            get
            {
                if (_modbusInputRegisterView == null)
                {
                    _modbusInputRegisterView = new ModbusUserConfigView(this);
                    ((TableView)targeGrid.View).BestFitColumns();
                }

                return _modbusInputRegisterView;
            }
            private set
            {
                _modbusInputRegisterView = value;
                RaisePropertyChanged();
            }
        }
        /// <summary>
        /// Computed on first access. DoSetCheckLevel has no effect before that.
        /// </summary>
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
        /// This page has no custom settings. Reset and Set do nothing, and Has and Get always
        /// return false.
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
        /// Order sets the position within the "ServiceSettings" group. DisplayName and Description
        /// name resource keys.
        /// </summary>
        [DisplayName("lblConfigServiceEnabled")]
        [Description("ttConfigServiceEnabled")]
        [Group("ServiceSettings")]
        [Order(10)]
        public bool ServiceEnabled
        {
            get
            {
                return _serviceEnabled;
            }
            set
            {
                _serviceEnabled = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Reports the flag as the strings "true" or "false". The Active attributes on Port and
        /// WhiteListActiv refer to it by name.
        /// </summary>
        public string serviceEnabled()
        {
            if (this.ServiceEnabled == false)
            {
                return "false";
            }
            return "true";
        }

        /// <summary>
        /// The validator allows 1 to 65535, so 0 is rejected even though ushort can hold it.
        /// </summary>
        [DisplayName("lblConfigPort")]
        [Description("ttConfigPort")]
        [Group("ServiceSettings")]
        [Order(20)]
        [RangeValidator(Min = "1", Max = "65535")]
        [Active("!serviceEnabled")]
        public ushort Port
        {
            get => _port;
            set
            {
                _port = value;
                RaisePropertyChanged();
            }
        }

        [DisplayName("lblUseIpWhiteList")]
        [Description("ttUseIpWhiteList")]
        [Group("ServiceSettings")]
        [Active("!serviceEnabled")]
        [Order(30)]

        public bool WhiteListActiv
        {
            get => _whiteListActive;
            set
            {
                _whiteListActive = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Returns "true" only when both the service and the whitelist are enabled. The five IP
        /// properties refer to it through their Active attributes.
        /// </summary>
        public string whiteListActive()
        {
            if (this.ServiceEnabled == false || this.WhiteListActiv == false)
            {
                return "false";
            }
            return "true";
        }

        /// <summary>
        /// Each IP slot is plain text. WriteToContainer parses it with IPHelper, and CheckIpAddrs
        /// validates it only while whiteListActive would return "true".
        /// </summary>
        [DisplayName("lblIpAddress1")]
        [Description("ttIpAddress1")]
        [Group("ServiceSettings")]
        [Order(40)]
        [Active("!whiteListActive")]
        public string IP1
        {
            get => _ip1;
            set
            {
                _ip1 = value;
                RaisePropertyChanged();
            }
        }

        [DisplayName("lblIpAddress2")]
        [Description("ttIpAddress2")]
        [Group("ServiceSettings")]
        [Order(50)]
        [Active("!whiteListActive")]
        public string IP2
        {
            get => _ip2;
            set
            {
                _ip2 = value;
                RaisePropertyChanged();
            }
        }

        [DisplayName("lblIpAddress3")]
        [Description("ttIpAddress3")]
        [Group("ServiceSettings")]
        [Order(60)]
        [Active("!whiteListActive")]
        public string IP3
        {
            get => _ip3;
            set
            {
                _ip3 = value;
                RaisePropertyChanged();
            }
        }

        [DisplayName("lblIpAddress4")]
        [Description("ttIpAddress4")]
        [Group("ServiceSettings")]
        [Order(70)]
        [Active("!whiteListActive")]
        public string IP4
        {
            get => _ip4;
            set
            {
                _ip4 = value;
                RaisePropertyChanged();
            }
        }

        [DisplayName("lblIpAddress5")]
        [Description("ttIpAddress5")]
        [Group("ServiceSettings")]
        [Order(80)]
        [Active("!whiteListActive")]
        public string IP5
        {
            get => _ip5;
            set
            {
                _ip5 = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Runs only with an editor device context and the service enabled. It passes the Port
        /// property and value, along with the given byte list, to TcpPortServiceHelper to detect
        /// port clashes with other services. A null result means no finding.
        /// </summary>
        [CrossCheckMethod]
        public CheckResult CheckPorts()
        {
            if (Profile?.EditorDeviceContext != null && ServiceEnabled)
            {
                var dataExchange = (Profile?.EditorDeviceContext as ModbusServiceImpl).EnhancedDataExechange;
                var propertyInfo = PropertyHelper.GetProperty<ushort>(() => Port);

                return TcpPortServiceHelper.CheckPortUsageOfOtherServices(dataExchange, propertyInfo, Port, i18nString, new byte[] { 13 });
            }
            return null;
        }

        /// <summary>
        /// Collects all five IP slots into a single CheckResult. If none of them added a
        /// PropertyInfo, the result is replaced by null, which reports no problem.
        /// </summary>
        [CrossCheckMethod]
        public CheckResult CheckIpAddrs()
        {
            if (ServiceEnabled && WhiteListActiv)
            {
                CheckResult checkResult = new CheckResult
                {
                    Message = i18nString["msgInvalidIPFormat"] as string
                };
                IPHelper.CheckPropIP(this, () => IP1, checkResult);
                IPHelper.CheckPropIP(this, () => IP2, checkResult);
                IPHelper.CheckPropIP(this, () => IP3, checkResult);
                IPHelper.CheckPropIP(this, () => IP4, checkResult);
                IPHelper.CheckPropIP(this, () => IP5, checkResult);

                if (checkResult.PropertyInfos.Count == 0)
                {
                    checkResult = null;
                }

                return checkResult;
            }
            return null;
        }

        public int DefaultStringSize
        {
            get => _defaultStringSize;
            set
            {
                _defaultStringSize = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Start and end values offered to the add-group UI. Both default to the full register
        /// range.
        /// </summary>
        public int AddModbusUserCfgGroupStart
        {
            get => _addModbusUserCfgGroupStart;
            set
            {
                _addModbusUserCfgGroupStart = value;
                RaisePropertyChanged();
            }
        }

        public int AddModbusUserCfgGroupEnd
        {
            get => _addModbusUserCfgGroupEnd;
            set
            {
                _addModbusUserCfgGroupEnd = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Serves as the working copy of a group title while the edit dialog is open.
        /// OnEditGroupTitle seeds it and reads it back.
        /// </summary>
        public string AddModbusUserCfgGroupTitle
        {
            get => _addModbusUserCfgGroupTitle;
            set
            {
                _addModbusUserCfgGroupTitle = value;
                RaisePropertyChanged();
            }
        }

        public ObservableCollection<AbstractModbusUserCfgElement> Muces => _muces;

        public ObservableCollection<AbstractModbusUserCfgElement> SelectedMuces => _selectedMuces;

        /// <summary>
        /// Every assignment clears and rebuilds FilteredRackDataItems at once through
        /// OnFilterRackData.
        /// </summary>
        public string RackDataFilter
        {
            get => _rackDataFilter;
            set
            {
                _rackDataFilter = value;
                RaisePropertyChanged();
                OnFilterRackData();
                (FilterRackData as DelegateCommand).RaiseCanExecuteChanged();
            }
        }

        public ComparableObservableCollection<StatusNodeTree> FilteredRackDataItems => _filteredRackDataItems;

        public StatusNodeTree DevicesData { get => _DevicesData; set { _DevicesData = value; RaisePropertyChanged(); } }

        private static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        private System.Windows.Controls.UserControl _modbusInputRegisterView;
        private bool _whiteListActive;
        private ObservableCollection<AbstractModbusUserCfgElement> _muces;
        /// <summary>
        /// Initialized inline because the constructor subscribes to its CollectionChanged.
        /// </summary>
        private ObservableCollection<AbstractModbusUserCfgElement> _selectedMuces = new ObservableCollection<AbstractModbusUserCfgElement>();
        private string _rackDataFilter;
        private ComparableObservableCollection<StatusNodeTree> _filteredRackDataItems;
        private StatusNodeTree _DevicesData;
        private bool _hasChanges;
        private IEnumerable<ProfileConfigGroup> _configGroups;
        private ProfileConfigGroup _modbusUserConfigurationConfigGroup;
        private AbstractConfigProfile _profile;

        /// <summary>
        /// Subscribes to the new profile's PropertyChanged, so that a change of EditorDeviceContext
        /// rebuilds the device tree.
        /// </summary>
        public AbstractConfigProfile Profile
        {
            get { return _profile; }
            set
            {
                _profile = value;
                if(_profile != null)
                {
                    _profile.PropertyChanged += _profile_PropertyChanged;
                }
            }
        }

        /// <summary>
        /// A new device context changes which rack data exists and whether the shift, delete and
        /// split commands can run.
        /// </summary>
        private void _profile_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "EditorDeviceContext")
            {
                CreateDeviceDataTree();
                (ShiftModbusGroup as DelegateCommand)?.RaiseCanExecuteChanged();
                (DeleteModbusUserConfigGroup as DelegateCommand)?.RaiseCanExecuteChanged();
                (AddModbusUserConfigurationGroup as DelegateCommand)?.RaiseCanExecuteChanged();
            }
        }

        /// <summary>
        /// Works only for a ModbusServiceImpl context. Elements whose path no longer resolves on an
        /// online device are marked Missing and invalid; elements that do resolve are left as they
        /// are. The method then builds a tree of each device's "Data" node, covering rack 1 slots 1
        /// to 14 and rack 2 slots 1 to 12, and reruns the filter.
        /// </summary>
        private void CreateDeviceDataTree()
        {
            StatusNodeElement devicesdata = new StatusNodeElement("Racks", 0);
            if (Profile == null)
            {
                return;
            }
            if (Profile.EditorDeviceContext is ModbusServiceImpl)
            {
                var allBaseDevices = (Profile.EditorDeviceContext as ModbusServiceImpl).System.GetAllDevice().OfType<WendyBaseDevice>();

                foreach (var muce in _muces)
                {
                    if(!string.IsNullOrEmpty(muce.Path))
                    {
                        if (CheckExistency(allBaseDevices, muce.Path) == false)
                        {
                            // These assignments go through MucePropertyChanged, which recomputes
                            // the check level without setting HasChanges.
                            muce.ValidityState = MuceState.Missing;
                            muce.IsValid = false;
                        }
                    }                    
                }
                DoSetCheckLevel();
                for (byte rackNo = 1; rackNo <= 2; rackNo++)
                {
                    for (byte slotNo = 1; slotNo <= (rackNo==1?14:12); slotNo++)
                    {
                        var baseDevice = allBaseDevices.FirstOrDefault(x => (x.SlotNo == slotNo) && (x.RackNo == rackNo));
                        if (baseDevice != null)
                        {
                            var statusRoot = baseDevice.StatusRoot as GenericUIModule.ViewModels.StatusNodeElement;
                            if (statusRoot != null)
                            {
                                var data = statusRoot["Data"] as GenericUIModule.ViewModels.StatusNodeElement;
                                if (data != null)
                                {
                                    // D2 formatting pads the numbers, so rack 1 slot 3 is labelled
                                    // "Rack=01, Slot=03".
                                    var element = new StatusNodeElement($"Rack={rackNo:D2}, Slot={slotNo:D2}", 0);
                                    element.Childern.Add(data);
                                    devicesdata.Childern.Add(element);
                                }
                            }
                        }
                    }
                }
                DevicesData = new StatusNodeTree(devicesdata);
                FilteredRackDataItems.Clear();
                FindRecursiveInRackData(DevicesData);
                // DisplayPath is taken from a matching node in the filtered list. With a filter
                // active, elements outside it keep their raw Path.
                foreach (var muce in _muces)
                {
                    var treeElement = _filteredRackDataItems.Where(tree => tree.Path == muce.Path).FirstOrDefault();
                    if (treeElement != null)
                    {
                        muce.DisplayPath = treeElement.DisplayPath;
                    }
                    else
                    {
                        muce.DisplayPath = muce.Path;
                    }
                }
            }
        }
        
    }
}
