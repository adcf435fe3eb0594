/*
 * Holds the editable state of one trigger condition: an enabled flag, a work direction, a data
 * point (rack, slot, uid) picked through a card list, and a comparison function with up to two
 * float limits. UpdateData builds the card list from ConstrainItems and, when a previous
 * TriggerCondition is given, restores the selections and then calls SetOriginals on the change
 * detector. Selection setters cascade: a new card drops a data point from another card, a new data
 * point re-filters functions between analog and boolean ones, and a new function or limit re-runs
 * Validate. GetCondition and Result turn the state back into a TriggerCondition, and
 * GetReportItems lists it for a report.
 */
using CommonAdministrativeInterface.Reporting;
using CommonDAVFramework;
using CommonDAVFramework.Helper;
using CommonDAVFramework.ViewModel;
using CommonServiceLocator;
using CommonUIInterfaces.I18n;
using log4net;
using Prism.Mvvm;
using Prism.Regions;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using SeldaRen.Services.SnapshotService.Profile.Groups;
using SeldaRen.Services.SnapshotService.Profile.Groups.TriggerSettings;

namespace SeldaRen.Services.SnapshotService.Profile.Groups.TriggerSettings
{
    public class TriggerConditionSubViewModel : BindableBase
    {
        private static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        
        /// <summary>
        /// A selectable work direction with a byte id and a localized name registered under module
        /// id "SeldaRen"; the setters are protected.
        /// </summary>
        public class WorkDirection : BindableBase
        {
            private byte _id;
            private string _displayName;
            private string _displayNameId;
            public WorkDirection(byte id, string _displayNameId, Ii18nManager i18nManager)
            {
                this.Id = id;
                // The parameter _displayNameId shadows the field of the same name, so this line
                // stores the argument through the property; the registration below reads
                // DisplayNameId and must come after it.
                this.DisplayNameId = _displayNameId;
                i18nManager.RegisterPropertyUpdate<WorkDirection>(this, "SeldaRen", DisplayNameId, x => x.DisplayName);
            }
            public byte Id { get { return _id; } protected set { _id = value; } }
            public string DisplayName { get { return _displayName; } protected set { _displayName = value; RaisePropertyChanged("DisplayName"); } }
            public string DisplayNameId { get { return _displayNameId; } protected set { _displayNameId = value; } }
        }

        /// <summary>
        /// One card, identified by rack and slot, together with the ConstrainItems that share them;
        /// its properties raise no change notification.
        /// </summary>
        public class CardItem : BindableBase
        {
            private byte _rack;
            private byte _slot;
            private string _cardName;
            public byte Rack { get { return _rack; } set { _rack = value; } }

            public byte Slot { get { return _slot; } set { _slot = value; } }
            
            public string CardName { get { return _cardName; } set { _cardName = value; } }

            private IEnumerable<ConstrainItem> _contrainItems = new List<ConstrainItem>();
            public IEnumerable<ConstrainItem> ContrainItems { get { return _contrainItems; } set { _contrainItems = value; } }

            /// <summary>
            /// Without a card name this gives e.g. "Rack: 0 Slot: 3"; with CardName "CPU" it gives
            /// "CPU (R: 0 S: 3)". UpdateData never sets CardName, so cards built there take the
            /// first form.
            /// </summary>
            public string DisplayName
            {
                get
                {
                    if (String.IsNullOrWhiteSpace(CardName))
                    {
                        return String.Format("Rack: {0} Slot: {1}", Rack, Slot);
                    }
                    else
                    {
                        return String.Format("{0} (R: {1} S: {2})", CardName, Rack, Slot);
                    }
                }
            }
        }
        
        /// <summary>
        /// UseParam1 and UseParam2 say how many limits the function takes; IsAnalogFct is the flag
        /// AvailableFunctions filters on against the data point's IsBoolean.
        /// </summary>
        public class FunctionItem : BindableBase
        {
            private byte _id;
            private string _displayName;
            private string _displayNameId;
            private bool _useParam1;
            private bool _useParam2;
            private bool _isAnalogFct;
            public FunctionItem(byte id, string _displayNameId, bool useParam1, bool useParam2, bool isAnalogFct, Ii18nManager i18nManager)
            {
                this.Id = id;
                this.DisplayNameId = _displayNameId;
                this.UseParam1 = useParam1;
                this.UseParam2 = useParam2;
                this.IsAnalogFct = isAnalogFct;
                i18nManager.RegisterPropertyUpdate<FunctionItem>(this, "SeldaRen", DisplayNameId, x => x.DisplayName);
            }
            public byte Id { get { return _id; } protected set { _id = value; } }
            public string DisplayName { get { return _displayName; } protected set { _displayName = value; RaisePropertyChanged("DisplayName"); } }
            public string DisplayNameId { get { return _displayNameId; } protected set { _displayNameId = value; } }
            public bool UseParam1 { get { return _useParam1; } protected set { _useParam1 = value; } }
            public bool UseParam2 { get { return _useParam2; } protected set { _useParam2 = value; } }
            public bool IsAnalogFct { get { return _isAnalogFct; } protected set { _isAnalogFct = value; } }
        }


        /// <summary>
        /// Created in InitChangeDetector and reporting through the SetHasChanges callback set
        /// there.
        /// </summary>
        private ChangeDetector<TriggerConditionSubViewModel> _changeDetector;
        private bool _hasChanges;
        public bool HasChanges
        {
            get { return _hasChanges; }
            protected set { _hasChanges = value; RaisePropertyChanged("HasChanges"); }
        }

        /// <summary>
        /// Replaces the card list on every call. With lastState null, the earlier selections,
        /// limits and HasChanges are left as they were.
        /// </summary>
        public void UpdateData(IEnumerable<ConstrainItem> data, TriggerCondition lastState)
        {
            AvailableCards.Clear();
            // Grouping on (rack, slot) keeps the order of first appearance; e.g. items at (0,1),
            // (0,2), (0,1) give two cards, (0,1) holding two items and (0,2) one.
            AvailableCards.AddRange(data.GroupBy(x => new { rack = x.Rack, slot = x.Slot }).Select(x => new CardItem { Slot = x.Key.slot, Rack = x.Key.rack, ContrainItems = x.ToList() }));

            if (lastState != null)
            {
                Enabled = lastState.Enabled;
                // FirstOrDefault gives null for an unknown id, and the SelectedWorkDirections
                // getter then falls back to the first direction.
                SelectedWorkDirections = AvailableWorkDirections.FirstOrDefault(x => x.Id == lastState.WorkingDirection);
                // The card is set before the data point, because AvailableConstrainItems reads the
                // selected card's items and the card setter drops a data point whose rack or slot
                // differs.
                SelectedCard = AvailableCards.FirstOrDefault(x => x.Rack == lastState.Rack && x.Slot == lastState.Slot);
                SelectedCardConstrainItem = AvailableConstrainItems.FirstOrDefault(x => x.Rack == lastState.Rack && x.Slot == lastState.Slot && x.UId == lastState.Uid);
                // Matched against AllFunctions by id, so a function that AvailableFunctions would
                // filter out for this data point is still restored.
                SelectedFunction = AvailableFunctions.FirstOrDefault(x => x.Id == lastState.FunctionId);

                // Each limit set runs Validate, which dereferences Param1Num and Param2Num created
                // in the constructor.
                Param1 = lastState.Param1;
                Param2 = lastState.Param2;
                // Called after every restored value is in place, so the restored state is what the
                // detector takes as original.
                _changeDetector.SetOriginals();
            }
        }

        /// <summary>
        /// Unlike Result, this always returns a condition, with 0 for any missing selection. Rack
        /// and slot come from the data point, not from SelectedCard, so a card without a data point
        /// yields rack 0 and slot 0.
        /// </summary>
        public TriggerCondition GetCondition()
        {
            TriggerCondition tc = new TriggerCondition();
            tc.Enabled = Enabled;
            tc.WorkingDirection = SelectedWorkDirections?.Id ?? 0;
            tc.Rack = SelectedCardConstrainItem?.Rack ?? 0;
            tc.Slot = SelectedCardConstrainItem?.Slot ?? 0;
            tc.Uid = SelectedCardConstrainItem?.UId ?? 0;
            tc.FunctionId = SelectedFunction?.Id ?? 0;
            tc.Param1 = Param1;
            tc.Param2 = Param2;
            return tc;
        }

        /// <summary>
        /// Localized labels looked up by key in GetReportItems.
        /// </summary>
        CommonUIInterfaces.I18n.I18NResourceDictionary Strings = new CommonUIInterfaces.I18n.I18NResourceDictionary() { ModuleId = "SeldaRen" };
        
        /// <summary>
        /// Any exception while resolving IElementListCreator, building the numeric getter/setters
        /// or setting up change detection is swallowed, in which case Param1Num, Param2Num or
        /// _changeDetector can stay null.
        /// </summary>
        public TriggerConditionSubViewModel()
        {
            try
            {
                IElementListCreator elc = ServiceLocator.Current.GetInstance<IElementListCreator>();
                // Builds numeric getter/setters bound to Param1 and Param2 by expression; Validate
                // asks each of them to add its own check results.
                Param1Num = elc.CreateSingleNumericValueGetterSetter<TriggerConditionSubViewModel>(this, x => x.Param1);
                Param2Num = elc.CreateSingleNumericValueGetterSetter<TriggerConditionSubViewModel>(this, x => x.Param2);
                InitChangeDetector();
            }
            catch { }
        }


        /// <summary>
        /// Only the listed properties count toward HasChanges. The closing SetOriginals takes the
        /// current values right after construction as the baseline until UpdateData restores a last
        /// state.
        /// </summary>
        private void InitChangeDetector()
        {
            _changeDetector = new ChangeDetector<TriggerConditionSubViewModel>(this);
            _changeDetector.SetHasChanges = new Action<bool>((x) =>
            {
                HasChanges = x;
            });
            //  here we add all relevant properties for detecting changes
            _changeDetector.Add(x => x.Enabled);
            _changeDetector.Add(x => x.SelectedWorkDirections);
            _changeDetector.Add(x => x.SelectedCard);
            _changeDetector.Add(x => x.SelectedCardConstrainItem);
            _changeDetector.Add(x => x.SelectedFunction);
            _changeDetector.Add(x => x.Param1);
            _changeDetector.Add(x => x.Param2);


            _changeDetector.SetOriginals();
        }

        /// <summary>
        /// Built once, on first read, and reused.
        /// </summary>
        protected List<FunctionItem> AllFunctions
        {
            get
            {
                if (_allFunctions == null)
                {
                    _allFunctions = CreateAvailableFunctions();
                }
                return _allFunctions;
            }
        }

        /// <summary>
        /// Ids 1–4 are single-limit analog comparisons, 5 and 6 are two-limit analog ranges, and 7
        /// and 8 are boolean tests with no limit. These ids are what GetCondition and Result store
        /// as FunctionId and what UpdateData matches back.
        /// </summary>
        private List<FunctionItem> CreateAvailableFunctions()
        {
            var i18nMgr = ServiceLocator.Current.GetInstance<Ii18nManager>();

            return new List<FunctionItem>()
            {
                new FunctionItem(1, "lblIsGreaterThan", true, false, true, i18nMgr),
                new FunctionItem(2, "lblIsGreaterThanEqual", true, false, true, i18nMgr),
                new FunctionItem(3, "lblIsLessThan", true, false, true, i18nMgr),   
                new FunctionItem(4, "lblIsLessThanEqual", true, false, true, i18nMgr),  
                new FunctionItem(5, "lblIsBetween", true, true, true, i18nMgr),
                new FunctionItem(6, "lblIsNotBetween", true, true, true, i18nMgr),
                new FunctionItem(7, "lblIsTrue", false, false, false, i18nMgr),
                new FunctionItem(8, "lblIsFalse", false, false, false, i18nMgr)
            };
        }

        private List<CardItem> _availableCards = new List<CardItem>();
        private List<FunctionItem> _allFunctions;
        
        public bool _enabled = false;
        public bool Enabled { get { return _enabled; } set { _enabled = value; RaisePropertyChanged("Enabled"); } }
        
        public List<CardItem> AvailableCards { get { return _availableCards; } }

        /// <summary>
        /// Two directions with ids 1 and 2. Id 1 is the default, because SelectedWorkDirections
        /// falls back to the first entry.
        /// </summary>
        private List<WorkDirection> CreateAvailableWorkDirections()
        {
            List<WorkDirection> retVal = new List<WorkDirection>();

            var i18nManager = ServiceLocator.Current.GetInstance<Ii18nManager>();

            retVal.Add(new WorkDirection(id: 1, _displayNameId: "lblOnlyCaptureIf", i18nManager: i18nManager));
            retVal.Add(new WorkDirection(id: 2, _displayNameId: "lblDontCaptureIf", i18nManager: i18nManager));

            return retVal;
        }

        private List<WorkDirection> _availableWorkDirections;
        public List<WorkDirection> AvailableWorkDirections
        {
            get
            {
                if (_availableWorkDirections == null)
                {
                    _availableWorkDirections = CreateAvailableWorkDirections();
                }
                return _availableWorkDirections;
            }
        }

        private WorkDirection _selectedWorkDirections;
        /// <summary>
        /// Never returns null: an unset or null value is replaced on read by the first direction
        /// (id 1), and that replacement raises no change notification.
        /// </summary>
        public WorkDirection SelectedWorkDirections { get { if (_selectedWorkDirections == null) { _selectedWorkDirections = AvailableWorkDirections.First(); } return _selectedWorkDirections; } set { _selectedWorkDirections = value; RaisePropertyChanged("SelectedWorkDirections"); } }


        private CardItem _selectedCard;
        public CardItem SelectedCard
        {
            get
            {
                return _selectedCard;
            }
            set
            {
                // E.g. with a data point on card (0,1), picking card (0,2) or no card clears it,
                // while picking (0,1) again keeps it.
                _selectedCard = value;
                RaisePropertyChanged("SelectedCard");
                // A selected data point that does not belong to the newly selected card is cleared.
                if (_selectedCardConstrainItem != null && (value == null || _selectedCardConstrainItem.Rack != value.Rack || _selectedCardConstrainItem.Slot != value.Slot))
                {
                    SelectedCardConstrainItem = null;
                }
                // Raised in every case, also when the data point is kept, since the offered data
                // points always follow the new card.
                RaisePropertyChanged("SelectedCardConstrainItem");
                RaisePropertyChanged("AvailableConstrainItems");
            }
        }

        /// <summary>
        /// A new empty list is returned on each read when no card is selected.
        /// </summary>
        public IEnumerable<ConstrainItem> AvailableConstrainItems { get { return SelectedCard?.ContrainItems ?? new List<ConstrainItem>(); } }
        private ConstrainItem _selectedCardConstrainItem;
        public ConstrainItem SelectedCardConstrainItem
        {
            get
            {
                return _selectedCardConstrainItem;
            }
            set
            {
                _selectedCardConstrainItem = value;
                RaisePropertyChanged("SelectedCardConstrainItem");
                RaisePropertyChanged("AvailableFunctions");
                RaisePropertyChanged("ParamUnit");
            }
        }

        /// <summary>
        /// A boolean data point keeps only ids 7 and 8, while an analog data point or none keeps
        /// ids 1–6. SelectedFunction is not reset here when the list changes.
        /// </summary>
        public IEnumerable<FunctionItem> AvailableFunctions { get { return AllFunctions.Where(x => x.IsAnalogFct != (SelectedCardConstrainItem?.IsBoolean ?? false)); } }

        private FunctionItem _selectedFunction;
        public FunctionItem SelectedFunction
        {
            get { return _selectedFunction; }
            set
            {
                _selectedFunction = value;
                RaisePropertyChanged("SelectedFunction");
                // Both flags follow the function, and re-validating matters because the
                // cross-check applies only when both limits are used.
                RaisePropertyChanged("UseParam1");
                RaisePropertyChanged("UseParam2");
                Validate();
            }
        }

        /// <summary>
        /// Empty when no data point is selected.
        /// </summary>
        public string ParamUnit { get { return SelectedCardConstrainItem?.Unit ?? ""; } }

        public bool UseParam1 { get { return SelectedFunction?.UseParam1 ?? false; } }

        private float _param1;
        [DisplayName("lblLimitA")]
        public float Param1
        {
            get
            {
                return _param1;
            }
            set
            {
                _param1 = value;
                RaisePropertyChanged("Param1");
                Validate();
            }
        }

        private AbstractNumericValueGetterSetter _Param1Num;

        public AbstractNumericValueGetterSetter Param1Num
        {
            get { return _Param1Num; }
            set { _Param1Num = value; }
        }

        public bool UseParam2 { get { return SelectedFunction?.UseParam2 ?? false; } }

        private float _param2;
        [DisplayName("lblLimitB")]
        public float Param2
        {
            get
            {
                return _param2;
            }
            set
            {
                _param2 = value;
                RaisePropertyChanged("Param2");
                Validate();
            }
        }

        private AbstractNumericValueGetterSetter _Param2Num;

        public AbstractNumericValueGetterSetter Param2Num
        {
            get { return _Param2Num; }
            set { _Param2Num = value; }
        }


        /// <summary>
        /// Null unless both a data point and a function are chosen. Enabled and WorkingDirection
        /// are not copied and keep TriggerCondition's own defaults.
        /// </summary>
        public TriggerCondition Result
        {
            get
            {
                return (SelectedCardConstrainItem != null && SelectedFunction != null) ? new TriggerCondition()
                {
                    Rack = this.SelectedCardConstrainItem.Rack,
                    Slot = this.SelectedCardConstrainItem.Slot,
                    Uid = this.SelectedCardConstrainItem.UId,
                    FunctionId = this.SelectedFunction.Id,
                    Param1 = this.Param1,
                    Param2 = this.Param2
                } : null;
            }
        }

        /// <summary>
        /// Fails only when the function uses both limits (ids 5 and 6) and Param2 is not above
        /// Param1. E.g. Param1 = 10 with Param2 = 10 fails, and Param2 = 10.5 passes. The message
        /// fills the localized lblMustBeGreaterThan text with both display names, and both
        /// properties are attached. Returns null when the check passes.
        /// </summary>
        public CheckResult CrossCheckParam1_2()
        {
            CheckResult cr = null;
            if (Param2 <= Param1 && UseParam1 && UseParam2)
            {
                string param1Name = PropertyHelper.GetDisplayName(() => Param1, "SeldaRen");
                string param2Name = PropertyHelper.GetDisplayName(() => Param2, "SeldaRen");

                cr = new CheckResult();
                cr.Message = String.Format(PropertyHelper.GetLocalizedString("lblMustBeGreaterThan","SeldaRen"), param1Name, param2Name);
                cr.PropertyInfos.Add(PropertyHelper.GetProperty<float>(() => Param1));
                cr.PropertyInfos.Add(PropertyHelper.GetProperty<float>(() => Param2));

                return cr;
            }
            return cr;
        }
        
        private System.Collections.ObjectModel.ObservableCollection<CheckResult> _checkResults = new System.Collections.ObjectModel.ObservableCollection<CheckResult>();
        public System.Collections.ObjectModel.ObservableCollection<CheckResult> CheckResults
        {
            get { return _checkResults; }
        }
        /// <summary>
        /// Derived from the count, so it is only re-announced by Validate.
        /// </summary>
        public bool IsCheckFailed { get { return (CheckResults.Count > 0); } }

        /// <summary>
        /// Rebuilds CheckResults from scratch on each call: first the cross-check, then whatever
        /// Param1Num and Param2Num add.
        /// </summary>
        public void Validate()
        {
            CheckResults.Clear();

            var checkResult = CrossCheckParam1_2();
            if (checkResult != null)
            {
                CheckResults.Add(checkResult);
            }

            Param1Num.Validate(CheckResults);
            Param2Num.Validate(CheckResults);

            RaisePropertyChanged("IsCheckFailed");
        }

        /// <summary>
        /// Returns an empty list when the condition is disabled. Otherwise all rows share one group
        /// key, groupName, a dot and the localized lblCondition text. Rows are ordered by
        /// PropsOrder 10, 20, 50 and 60, with the four middle rows all at 20.
        /// </summary>
        public List<ReportItem> GetReportItems(string groupName, int hierarchie)
        {
            var retVal = new List<ReportItem>();

            if (Enabled)
            {
                if (Log.IsDebugEnabled) { Log.DebugFormat(">{0}(groupName: {1}, hierarchie: {2})", MethodBase.GetCurrentMethod().Name, groupName, hierarchie); }

                var groupKeyCondition = String.Format("{0}.{1}", groupName, Strings["lblCondition"]);
                if (Log.IsDebugEnabled) { Log.DebugFormat("Groupname/GroupKey: {0}", groupKeyCondition); }

                retVal.Add(new ReportItem() { Group = groupKeyCondition, GroupKey = groupKeyCondition, GroupHierarchie = hierarchie, Description = Strings["lblEnabled"] as string, StringValue = ((Enabled) ? Strings["lblYes"] : Strings["lblNo"]) as string, GroupOrder = 10, PropsOrder = 10 });
                // SelectedWorkDirections never returns null, so its name is read unchecked; the
                // card, data point and function may be null and then give a null value.
                retVal.Add(new ReportItem() { Group = groupKeyCondition, GroupKey = groupKeyCondition, GroupHierarchie = hierarchie, Description = Strings["lblOperatingPrinciple"] as string, StringValue = SelectedWorkDirections.DisplayName, GroupOrder = 10, PropsOrder = 20 });
                retVal.Add(new ReportItem() { Group = groupKeyCondition, GroupKey = groupKeyCondition, GroupHierarchie = hierarchie, Description = Strings["lblModule"] as string, StringValue = this.SelectedCard?.DisplayName, GroupOrder = 10, PropsOrder = 20 });
                retVal.Add(new ReportItem() { Group = groupKeyCondition, GroupKey = groupKeyCondition, GroupHierarchie = hierarchie, Description = Strings["lblDataPoint"] as string, StringValue = this.SelectedCardConstrainItem?.Name, GroupOrder = 10, PropsOrder = 20 });
                retVal.Add(new ReportItem() { Group = groupKeyCondition, GroupKey = groupKeyCondition, GroupHierarchie = hierarchie, Description = Strings["lblFunction2"] as string, StringValue = SelectedFunction?.DisplayName, GroupOrder = 10, PropsOrder = 20 });

                // Limit rows appear only for functions that use them: one row for ids 1–4, two for
                // 5 and 6, none for 7, 8 or no function.
                if (UseParam1)
                {
                    retVal.Add(new ReportItem() { Group = groupKeyCondition, GroupKey = groupKeyCondition, GroupHierarchie = hierarchie, Description = Strings["lblParam1"] as string, NumericValue = Param1, GroupOrder = 10, PropsOrder = 50 });
                }
                if (UseParam2)
                {
                    retVal.Add(new ReportItem() { Group = groupKeyCondition, GroupKey = groupKeyCondition, GroupHierarchie = hierarchie, Description = Strings["lblParam2"] as string, NumericValue = Param2, GroupOrder = 10, PropsOrder = 60 });
                }

                if (Log.IsDebugEnabled) { Log.Debug("<" + MethodBase.GetCurrentMethod().Name); }
            }
            return retVal;
        }
    }
}
