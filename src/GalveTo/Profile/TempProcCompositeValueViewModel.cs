/*
 * Lets a user combine numeric scalar sources from several feeder measurements into one computed
 * value: an average, a difference against one channel, or a maximum deviation. It checks the
 * selection and writes the settings to, and reads them from, a MeanDiff configuration block, a
 * BasisInfo block and the status metadata of an AtgContainer. It also acts as a scalar measurement
 * itself, and its single output source depends on the selected mode. The constructor must first
 * build the output sources and then wrap every (feeder, numeric source) pair in a SourceItem
 * before the change detector records its baseline. After that, changes to the mode, the selection
 * or the range all lead back to UpdateFormula, UpdateScalarSources and CrossCheck.
 */
using DravaRia.AtgCommunication;
using PelraVia.DefaultDataDescriptions;
using PelraVia.GeneratedCode;
using BsonParser;
using CommonAdministrativeInterface.Reporting;
using CommonDAVFramework.Attributes;
using CommonDAVFramework.Helper;
using CommonDAVFramework.ViewModel;
using CommonDeviceInterface.Profile;
using CommonServiceLocator;
using CommonUIInterfaces.I18n;
using Prism.Mvvm;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using WendyProfileModule;
using WendyProfileModule.Interfaces;

namespace GalveTo.Profile
{
    /// <summary>
    /// binding class for combining channel values. THis class must be changed if
    /// adding or removing a channel. Not nice but seems to be currently the only way
    /// to do
    /// 
    /// the current implementation only works with scalar values
    /// </summary>
    [I18NAttribute(GalveTo.ModuleKey)]
    public class TempProcCompositeValueViewModel : BindableBase, IScalarMeasurement, IDigitalOutNameSettings
    {
        #region fields

        /// <summary>
        /// Measurements whose numeric scalar sources are offered for combining. UpdateSources
        /// enumerates all of them again on every refresh.
        /// </summary>
        readonly private IEnumerable<IScalarMeasurement> feeder;

        /// <summary>
        /// Address of the configuration block that receives mode, source addresses and channel
        /// mask. Its value ids also supply the status addresses exposed further down.
        /// </summary>
        private readonly BlockAddress meanDiffBlkAddr;
        /// <summary>
        /// Address of the runtime status block. The average, difference and channel-ok values are
        /// read from it through BlockDataSources.
        /// </summary>
        private readonly BlockAddress meanDiffStatusBlkAddr;

        /// <summary>
        /// Narrowed to byte in the block addresses. Also used in ids, metadata keys and display
        /// names.
        /// </summary>
        private readonly int index;

        /// <summary>
        /// One SourceItem per (measurement, numeric source) pair. Entries are never removed, only
        /// marked unavailable, so an item keeps its checked state and its handlers across refreshes
        /// of the feeders' source lists.
        /// </summary>
        private readonly Dictionary<Tuple<IScalarMeasurement, NumericScalarSource>, SourceItem> sourceItems
            = new Dictionary<Tuple<IScalarMeasurement, NumericScalarSource>, SourceItem>();

        /// <summary>
        /// Tracks SelectedMode, SelectedSourceItem, RangeMin and RangeMax against the last recorded
        /// baseline, and reports the result through HasLocalChanges.
        /// </summary>
        ChangeDetector<TempProcCompositeValueViewModel> changeDetector;
        bool hasLocalChanges;
        /// <summary>
        /// Aggregate flag: true when this view model or any available SourceItem has changes.
        /// </summary>
        bool hasChanges;

        IEnumerable<CompositeMode> _availableModes;
        CompositeMode _selectedMode;

        bool _enableAvgSelection;

        bool _enableDiffSelection;

        bool _enableRange;

        /// <summary>
        /// In differential mode, this is the channel that the average of the checked channels is
        /// subtracted from.
        /// </summary>
        SourceItem _selectedSourceItem;

        double _rangeMin;
        /// <summary>
        /// Default range 0 to 100, the same values ReadFromContainer falls back to when the
        /// metadata has no entry.
        /// </summary>
        private double _rangeMax = 100.0;

        /// <summary>
        /// Created lazily by RangeViewModel. CrossCheck reads its check level, so the first
        /// CrossCheck creates it.
        /// </summary>
        private IValueListViewModel _rangeViewModel;
        /// <summary>
        /// Unit of the first checked source, set by CrossCheck. The Unit attributes on the range
        /// properties refer to it.
        /// </summary>
        string _calculationUnitId;

        CheckLevel _checkLevel;

        string _formula = "";

        string _errorMessageAvgSelection;

        string _errorMessageDiffSelection;

        /// <summary>
        /// The three output sources, one per mode. Each sits in a one-element list that is built
        /// once, so ScalarSources only changes reference when the mode changes.
        /// </summary>
        private NumericScalarSource AverageScalarSource;
        private NumericScalarSource DiffScalarSource;
        private NumericScalarSource WorstScalarSource;

        private IEnumerable<AbstractScalarSource> AverageScalarSourceList;
        private IEnumerable<AbstractScalarSource> DiffScalarSourceList;
        private IEnumerable<AbstractScalarSource> WorstScalarSourceList;

        IEnumerable<AbstractScalarSource> _scalarSources;

        /// <summary>
        /// Reads the _ChannelOk field of the status block, built once in the constructor.
        /// </summary>
        BlockDataSource _measurementNotOkBlockDataSource;
        #endregion

        /// <summary>
        /// The order of steps matters. InitScalarSources must run first because UpdateSources can
        /// set SelectedSourceItem, which leads to UpdateScalarSources. The change detector is set
        /// up last so its baseline is the fully initialised state.
        /// </summary>
        public TempProcCompositeValueViewModel(
        IEnumerable<IScalarMeasurement> feeder,
        int index)
        {
            // Both addresses use the index as their instance byte and 0 as their last part.
            meanDiffBlkAddr = new BlockAddress(BlockAddress.COMPONENT_MEAN_DIFF, (byte)index, (short)0);
            meanDiffStatusBlkAddr = new BlockAddress(BlockAddress.COMPONENT_MEAN_DIFF_STATUS, (byte)index, (short)0);
            _measurementNotOkBlockDataSource = BlockDataSourceHelper.
                CreateBlockDataSource<MeanDiffStatus, ushort>(meanDiffStatusBlkAddr, x => x._ChannelOk);
            this.index = index;

            this.feeder = feeder;

            InitScalarSources();

            // add event handler to update list of possible sources 
            foreach (var fs in feeder)
            {
                // Only a change of the feeder's ScalarSources property triggers a rebuild. The
                // weak event manager does not keep this view model alive through the feeders.
                PropertyChangedEventManager.AddHandler(fs, (s, e) => UpdateSources(), "ScalarSources");
            }

            // Builds the initial SourceItems and picks the first available one as the selected
            // item.
            UpdateSources();

            InitChangeDetector();

        }

        #region changedetector
        /// <summary>
        /// direct access to the visible property
        /// </summary>
        public int Index
        {
            get { return index; }
        }
        /// <summary>
        /// Written only by the change detector's callback. A real change also updates the aggregate
        /// HasChanges.
        /// </summary>
        private bool HasLocalChanges
        {
            get { return hasLocalChanges; }
            set
            {
                if (hasLocalChanges != value)
                {
                    SetProperty(ref hasLocalChanges, value);
                    UpdateHasChanges();
                }
            }
        }

        private void UpdateHasChanges()
        {
            // Combines local changes with those of the available items. Unavailable items are
            // ignored even if they changed.
            HasChanges = HasLocalChanges || AvailableSourceItems.Any(x => x.HasChanges);
        }

        public bool HasChanges
        {
            get { return hasChanges; }
            private set
            {
                if (hasChanges != value)
                {
                    SetProperty(ref hasChanges, value);
                }
            }
        }


        /// <summary>
        /// Tracks four properties. SetOriginals takes their current values as the unchanged
        /// baseline; ReadFromContainer calls it again after loading.
        /// </summary>
        private void InitChangeDetector()
        {
            changeDetector = new ChangeDetector<TempProcCompositeValueViewModel>(this);
            changeDetector.Add(x => x.SelectedMode);
            changeDetector.Add(x => x.SelectedSourceItem);
            changeDetector.Add(x => x.RangeMin);
            changeDetector.Add(x => x.RangeMax);

            // The detector reports through HasLocalChanges so that every change also goes through
            // UpdateHasChanges.
            changeDetector.SetHasChanges = x => HasLocalChanges = x;
            changeDetector.SetOriginals();
        }
        #endregion


        #region Mode
        /// <summary>
        /// gets the possible modes for combining the two channels
        /// </summary>
        /// <returns></returns>
        IEnumerable<CompositeMode> CreateAvailableModes()
        {
            // The numbers 0 to 3 are the Mode values tested by every switch in this class. "None"
            // comes first because SelectedMode falls back to First().
            return new List<CompositeMode>()
            {
                new CompositeMode("lblNone", GalveTo.ModuleKey, 0),
                new CompositeMode("lblAverage", GalveTo.ModuleKey, 1),
                new CompositeMode("lblDifferential", GalveTo.ModuleKey, 2),
                new CompositeMode("lblMaxDeviation", GalveTo.ModuleKey, 3),
            };
        }

        public IEnumerable<CompositeMode> AvailableModes
        {
            get
            {
                if (_availableModes == null)
                {
                    // Built only once, so SelectedMode's reference comparison and the First(x =>
                    // x.Mode == n) lookups in ReadFromContainer always work on the same instances.
                    _availableModes = CreateAvailableModes();
                }
                return _availableModes;
            }
        }

        /// <summary>
        /// gets the currently selected composing mode
        /// </summary>
        public CompositeMode SelectedMode
        {
            get
            {
                if (_selectedMode == null)
                {
                    // Before any mode is set, reading this returns "None". InitScalarSources
                    // relies on that, so ScalarSources starts out empty.
                    _selectedMode = AvailableModes.First();
                }
                return _selectedMode;
            }
            set
            {
                // Compared by reference. Assigning the instance that is already selected does
                // nothing.
                if (_selectedMode != value)
                {
                    SetProperty(ref _selectedMode, value);
                    // Average and max deviation enable the channel checklist and the range.
                    // Differential also enables the single-channel selection. Any other value
                    // disables all three.
                    switch (value.Mode)
                    {
                        case 1: // avg
                            EnableAvgSelection = true;
                            EnableRange = true;
                            EnableDiffSelection = false;
                            break;
                        case 2: // diff
                            EnableAvgSelection = true;
                            EnableRange = true;
                            EnableDiffSelection = true;
                            break;
                        case 3: // max deviation
                            EnableAvgSelection = true;
                            EnableRange = true;
                            EnableDiffSelection = false;
                            break;
                        default: // none
                            EnableAvgSelection = false;
                            EnableRange = false;
                            EnableDiffSelection = false;
                            break;
                    }
                    // This runs after the enable flags are updated because CrossCheck decides from
                    // them which checks apply.
                    UpdateFormula();
                    UpdateScalarSources();
                    CrossCheck();
                }
            }
        }

        public bool EnableAvgSelection
        {
            get { return _enableAvgSelection; }
            protected set
            {
                if (_enableAvgSelection != value)
                {
                    SetProperty(ref _enableAvgSelection, value);
                }
            }
        }

        public bool EnableDiffSelection
        {
            get { return _enableDiffSelection; }
            protected set
            {
                if (_enableDiffSelection != value)
                {
                    SetProperty(ref _enableDiffSelection, value);
                }
            }
        }

        public bool EnableRange
        {
            get { return _enableRange; }
            protected set
            {
                if (_enableRange != value)
                {
                    SetProperty(ref _enableRange, value);
                }
            }
        }

        /// <summary>
        /// Gets the enumerable of SourceItem instances that can be selected
        /// at most one of these may be selcted at any time
        /// </summary>
        public IEnumerable<SourceItem> AvailableSourceItems
        {
            get
            {
                // Evaluated lazily on each access, so it always reflects the current availability
                // flags. Its order fixes the channel positions written by WriteToContainer.
                return sourceItems.Values.Where(x => x.IsAvailable);
            }
        }

        public SourceItem SelectedSourceItem
        {
            get { return _selectedSourceItem; }
            set
            {
                if (_selectedSourceItem != value)
                {
                    // Changing the differential channel requires a new validation and a new
                    // formula text.
                    SetProperty(ref _selectedSourceItem, value);
                    CrossCheck();
                    UpdateFormula();
                }
            }
        }

        /// <summary>
        /// Both range properties belong to group "Range", which RangeViewModel filters on. Their
        /// unit follows CalculationUnitId.
        /// </summary>
        [DisplayName("lblRangeMin"),
        Description("ttRangeMin"),
        Group("Range"),
        Order(10),
        Visible("!EnableRange"),
        Unit("!CalculationUnitId", "false"),
        RangeValidator(Min = "-999999.99", Max = "999999.99")]
        public double RangeMin
        {
            get { return _rangeMin; }
            set
            {
                // There is no equality check, so every assignment, including the one in
                // ReadFromContainer, raises a change and pushes the range into the active output
                // source.
                _rangeMin = value;
                RaisePropertyChanged();
                UpdateScalarSources();
            }
        }

        [DisplayName("lblRangeMax"),
        Description("ttRangeMax"),
        Group("Range"),
        Order(20),
        Visible("!EnableRange"),
        Unit("!CalculationUnitId", "false"),
        RangeValidator(Min = "-999999.99", Max = "999999.99")]
        public double RangeMax
        {
            get { return _rangeMax; }
            set
            {
                // Same as RangeMin: the new maximum is copied to the active output source at once.
                _rangeMax = value;
                RaisePropertyChanged();
                UpdateScalarSources();
            }
        }
        #endregion

        #region maths
        /// <summary>
        /// Builds a readable formula from the short names of the checked items. Example: T1 and T2
        /// checked in average mode give "(T1 + T2) / 2". With D as the differential channel, the
        /// result is "D - (T1 + T2) / 2". With nothing checked, average mode gives "() / 0".
        /// </summary>
        private void UpdateFormula()
        {
            // A lazy query, evaluated separately by Join and by Count.
            var list = from item in AvailableSourceItems
                       where item.IsAvailable && item.IsChecked
                       select item.ToShortString();

            switch (SelectedMode.Mode)
            {
                case 0:
                default:
                    Formula = "";
                    break;
                case 1:
                    Formula = string.Format("({0}) / {1}", string.Join(" + ", list), list.Count());
                    break;
                case 2:
                    Formula = string.Format("{0} - ({1}) / {2}",
                        SelectedSourceItem?.ToShortString(), string.Join(" + ", list), list.Count());
                    break;
                case 3:
                    // Max deviation has a fixed description and does not depend on the selection.
                    Formula = "max of(all selected channel values - average)";
                    break;
            }
        }

        /// <summary>
        /// Read-only and shown in the Range group next to the limits.
        /// </summary>
        [DisplayName("lblFormula"),
        Group("Range"),
        Order(30),
        Visible("!EnableRange"),
        Unit("!CalculationUnitId", "false"),
        ReadOnly(true)]
        public string Formula
        {
            get { return _formula; }
            set { SetProperty(ref _formula, value); }
        }

        #endregion

        #region crosscheck
        /// <summary>
        /// all possible assignments for the unit are checked manually
        /// </summary>
        [CommonDAVFramework.Attributes.CrossCheckMethod]
        public CheckResult CheckMinLessThanMax()
        {
            // Only checked while the range is enabled. Equal limits fail too; for example, 100 and
            // 100 give an error that marks both properties.
            if (EnableRange && RangeMin >= RangeMax)
            {
                var rs = new CheckResult();
                rs.Message = PropertyHelper.GetLocalizedString("msgMinMustBeLessThanMax", GalveTo.ModuleKey);
                rs.PropertyInfos.Add(PropertyHelper.GetProperty(() => RangeMax));
                rs.PropertyInfos.Add(PropertyHelper.GetProperty(() => RangeMin));
                return rs;
            }
            // Null means the check passed.
            return null;
        }

        /// <summary>
        /// gets the viewmodel for the range value entry elements
        /// </summary>
        public IValueListViewModel RangeViewModel
        {
            // Resolved once through the service locator. The regular expression "^Range$" limits
            // the edited properties to those with Group("Range"): RangeMin, RangeMax and Formula.
            get
            {
                if (_rangeViewModel == null)
                {
                    _rangeViewModel = ServiceLocator.Current.GetInstance<IValueListViewModel>();
                    // The empty property name subscribes to every property change of the range
                    // editor, so each edit there runs CrossCheck again.
                    PropertyChangedEventManager.AddHandler(_rangeViewModel, (e, s) => CrossCheck(), "");
                    _rangeViewModel.Groupfilter = "^Range$";
                    _rangeViewModel.Model = this;
                }

                return _rangeViewModel;
            }
        }
        #endregion

        #region sourceitems

        /// <summary>
        /// updates the list of supported source for the composition
        /// </summary>
        private void UpdateSources()
        {
            // create a temp helper dict with the new source items 
            // and which ones will be available afterwards
            Dictionary<Tuple<IScalarMeasurement, NumericScalarSource>, bool> isAvailable
                = new Dictionary<Tuple<IScalarMeasurement, NumericScalarSource>, bool>();

            // set all items to false
            // instead of modifying the sourceItems dict while itterating over
            // the feeder, create a new empty dict with the new available
            // items and then assign this dict to sourceItems
            foreach (var pair in sourceItems)
            {
                // Every known pair starts out as unavailable. Pairs that the feeders no longer
                // report keep this value.
                isAvailable[pair.Key] = false;
            }

            // set all found to true
            foreach (var fs in feeder)
            {
                // Only NumericScalarSource instances can be combined. Other scalar source types
                // are skipped.
                var nss = fs.ScalarSources.OfType<NumericScalarSource>();
                foreach (var s in nss)
                {
                    // Tuple equality compares both components, so a pair seen on an earlier
                    // refresh finds its existing entry.
                    isAvailable[Tuple.Create(fs, s)] = true;
                }

            }

            // now set the availability or create a new SourceItem if otherwise not available
            foreach (var pair in isAvailable)
            {
                // A new pair gets its SourceItem and handlers only once. Later refreshes only
                // toggle IsAvailable.
                if (!sourceItems.ContainsKey(pair.Key))
                {
                    // create new and add to the dict
                    sourceItems[pair.Key] = new SourceItem(pair.Key);
                    // The empty property name forwards every change of the item.
                    // SourceItem_PropertyChanged picks out the names it needs.
                    PropertyChangedEventManager.AddHandler(sourceItems[pair.Key], (s,e) => SourceItem_PropertyChanged(s,e), "");
                    PropertyChangedEventManager.AddHandler(sourceItems[pair.Key].ScalarSource, (s, e) => SourceItem_PropertyChanged(s, e), "RangeMin");
                    PropertyChangedEventManager.AddHandler(sourceItems[pair.Key].ScalarSource, (s, e) => SourceItem_PropertyChanged(s, e), "RangeMax");
                }
                // an newly availability, the set value is ignored 
                sourceItems[pair.Key].IsAvailable = pair.Value;
            }

            // AvailableSourceItems is computed, so bindings must be told explicitly that it may
            // have changed.
            RaisePropertyChanged("AvailableSourceItems");

            // if the selected item is no more avaialble, select one as in availablesourceitems
            if (!AvailableSourceItems.Any(x => x == SelectedSourceItem))
            {
                // Falls back to the first available item, or to null if there are none. The setter
                // then validates and rebuilds the formula.
                SelectedSourceItem = AvailableSourceItems.FirstOrDefault();
            }
        }

        /// <summary>
        /// Checking an item or changing its availability or unit affects validation, the formula
        /// and the unit of the output source, so all three are refreshed. A HasChanges change only
        /// updates the aggregate flag.
        /// </summary>
        private void SourceItem_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "IsChecked" || e.PropertyName == "IsAvailable" || e.PropertyName == "UnitId")
            {
                CrossCheck();
                UpdateFormula();
                UpdateScalarSources();
            }

            if (e.PropertyName == "HasChanges")
            {
                UpdateHasChanges();
            }

        }


        /// <summary>
        /// gets a unitid used for conversion purposes
        /// </summary>
        public string CalculationUnitId
        {
            // Holds the unit of the first checked source, or null when nothing is checked.
            get { return _calculationUnitId; }
            set
            {
                if (_calculationUnitId != value)
                {
                    SetProperty(ref _calculationUnitId, value);
                }
            }
        }



        /// <summary>
        /// checks the current property, will be raised especially when the list of available source items changes
        /// </summary>
        public void CrossCheck()
        {
            // cross check
            CheckLevel newCheckLevel = CheckLevel.Ok;
            // check if all selected channels share the same unit
            var list = from item in AvailableSourceItems
                       where item.IsChecked
                       select item.ScalarSource.UnitId;

            // The first checked unit becomes the reference unit that all other checked units are
            // compared against.
            CalculationUnitId = list.FirstOrDefault();

            if (EnableAvgSelection)
            {
                // check if at least one is enabled
                string message = null;
                // When nothing is checked, the unit query is empty and All() returns true, so the
                // two average messages never appear together.
                if (!AvailableSourceItems.Any(item => item.IsChecked))
                {
                    message = PropertyHelper.GetLocalizedString("msgAtLeastOneAvgChannelMustBeSelected", GalveTo.ModuleKey);
                    newCheckLevel = CheckLevel.Error;
                }
                // Example: one checked source in °C and another in K gives the shared-unit message
                // and an error level.
                if (!list.All(x => x == CalculationUnitId))
                {
                    message = PropertyHelper.GetLocalizedString("msgAllComposedSourcesMustShareTheSameUnit", GalveTo.ModuleKey);
                    newCheckLevel = CheckLevel.Error;
                }
                ErrorMessageAvgSelection = message;
            }
            else
            {
                ErrorMessageAvgSelection = null;
            }

            if (EnableDiffSelection)
            {
                string message = null;
                // Each checked unit is compared with the unit of the differential channel. With no
                // differential channel selected, this comparison is against null.
                if (!list.All(x => x == SelectedSourceItem?.ScalarSource.UnitId))
                {
                    message = PropertyHelper.GetLocalizedString("msgAllComposedSourcesMustShareTheSameUnit", GalveTo.ModuleKey);
                    newCheckLevel = CheckLevel.Error;
                }
                ErrorMessageDiffSelection =  message;
            }
            else
            {
                ErrorMessageDiffSelection = null;
            }

            // The final level is the worse of the local result and the range editor's level.
            CheckLevel = CheckResult.GetWorst(newCheckLevel, RangeViewModel.CheckLevel);
        }

        /// <summary>
        /// gets or sets the result of the last crosscheck
        /// </summary>
        public CheckLevel CheckLevel
        {
            get { return _checkLevel; }
            set
            {
                if (_checkLevel != value)
                {
                    SetProperty(ref _checkLevel, value);
                }
            }
        }
        #endregion

        #region reporting

        /// <summary>
        /// gets the display name for the visualisation groups
        /// </summary>
        public string DisplayName
        {
            get
            {
                // The localized pattern gets the index as its only argument.
                return string.Format(PropertyHelper.GetLocalizedString("lblCalculation_0", GalveTo.ModuleKey), this.index);
            }
        }

        /// <summary>
        /// gets the error message for average selection
        /// </summary>
        public string ErrorMessageAvgSelection
        {
            get { return _errorMessageAvgSelection; }
            protected set
            {
                if (_errorMessageAvgSelection != value)
                {
                    SetProperty(ref _errorMessageAvgSelection, value);
                }
            }
        }

        /// <summary>
        /// gets the error message for diff selection
        /// </summary>
        public string ErrorMessageDiffSelection
        {
            get { return _errorMessageDiffSelection; }
            protected set
            {
                if (_errorMessageDiffSelection != value)
                {
                    SetProperty(ref _errorMessageDiffSelection, value);
                }
            }
        }
        #endregion
        #region container


        /// <summary>
        /// writes all the data to the container
        /// </summary>
        /// <param name="configContainer"></param>
        public void WriteToContainer(AtgContainer configContainer)
        {
            // Writes mode, source addresses and channel mask into the MeanDiff block, and the
            // range into the BasisInfo metadata under "Calculation.{index}.RangeMin" and
            // "...RangeMax".
            var mod = configContainer.GetBlock<MeanDiff>(meanDiffBlkAddr);

            var basisInfo = configContainer.GetBlock<BasisInfo>(BlockAddress.COMPONENT_METADATA, 1);
            basisInfo.SetValue($"Calculation.{index}.RangeMin", RangeMin);
            basisInfo.SetValue($"Calculation.{index}.RangeMax", RangeMax);

            // All slots are reset to the zero address so that slots left over from an earlier,
            // longer source list do not remain.
            BlockAddress emptyAddress = new BlockAddress(0, 0, 0);
            // clear 
            for (int i = 0; i < mod.Statussource.Length; i++)
            {
                mod.Statussource[i] = emptyAddress;
                mod.Datasource[i] = emptyAddress;
            }
            // now until we got a perfect copy of ourselfs
            mod.Meanchannelmask = 0;

            // set the mode
            switch (SelectedMode.Mode)
            {
                // Differential mode gets its specific value in the loop below, once the
                // differential channel's position is known.
                case 1:
                    mod.Mode = MeanDiffMode.AVERAGE;
                    break;
                case 2:
                    // the difference channel is set below
                    break;
                case 3:
                    mod.Mode = MeanDiffMode.DIFF_WORST;
                    break;
                default:
                    mod.Mode = MeanDiffMode.OFF;
                    // "None" stores only OFF and returns without writing source addresses or
                    // metadata.
                    return;
            }

            // need to fill in all source addresses ordered by measure channel
            int position = 0;
            // Every available item gets a slot, checked or not. Example: items A, B and C with A
            // and C checked give mask 0b101 = 5.
            foreach (var item in AvailableSourceItems)
            {
                mod.Datasource[position] = item.ScalarSource.Source;
                mod.Statussource[position] = item.Measurement.MeasurementOkSource;
                if (item.IsChecked)
                {
                    mod.Meanchannelmask |= (ushort)(1 << position);
                }
                // The position of the differential channel selects the mode. Example: position 1
                // gives DIFF_CH2. Positions above 7 have no matching mode.
                if (SelectedMode.Mode == 2 && item == SelectedSourceItem)
                {
                    // set the difference channel
                    switch (position)
                    {
                        case 0: mod.Mode = MeanDiffMode.DIFF_CH1; break;
                        case 1: mod.Mode = MeanDiffMode.DIFF_CH2; break;
                        case 2: mod.Mode = MeanDiffMode.DIFF_CH3; break;
                        case 3: mod.Mode = MeanDiffMode.DIFF_CH4; break;
                        case 4: mod.Mode = MeanDiffMode.DIFF_CH5; break;
                        case 5: mod.Mode = MeanDiffMode.DIFF_CH6; break;
                        case 6: mod.Mode = MeanDiffMode.DIFF_CH7; break;
                        case 7: mod.Mode = MeanDiffMode.DIFF_CH8; break;

                        default: break;
                    }
                }
                position++;
            }
            // and write the metadata
            WriteMetaDataToContainer(configContainer);
        }


        /// <summary>
        /// writes the meta data to the container, i. e. defines which source is connectedt to which GUIElement
        /// </summary>
        /// <param name="configContainer"></param>
        public void WriteMetaDataToContainer(AtgContainer configContainer)
        {
            // Describes the combination in the status metadata under the prefix
            // "Data.Calculation{index}", for example "Data.Calculation1".
            var mdd = ProfileHelper.GetStatusMetaData(configContainer);

            string prefix = string.Format("{0}.Calculation{1}", "Data", this.index);


            // "A" sources are matched by the names "TemperatureValueA" or "ProcessValue", "B"
            // sources by "TemperatureValueB".
            Predicate<AbstractScalarSource> scalarA =
                scr => scr.Name == "TemperatureValueA" || scr.Name == "ProcessValue";

            Predicate<AbstractScalarSource> scalarB =
                scr => scr.Name == "TemperatureValueB";

            Predicate<IScalarMeasurement> ch1 = scr => scr.MeasureChannel == ChannelEnum.Channel1;
            Predicate<IScalarMeasurement> ch2 = scr => scr.MeasureChannel == ChannelEnum.Channel2;
            Predicate<IScalarMeasurement> ch3 = scr => scr.MeasureChannel == ChannelEnum.Channel3;
            Predicate<IScalarMeasurement> ch4 = scr => scr.MeasureChannel == ChannelEnum.Channel4;

            // Eight groups, channels 1 to 4 times A/B, each with a metadata key and a number from
            // 1 to 8. The number is used as the differential channel code.
            List<Tuple<string, int, Predicate<SourceItem>>> bitGroup = new List<Tuple<string, int, Predicate<SourceItem>>>();
            bitGroup.Add(Tuple.Create<string, int, Predicate<SourceItem>>(
                "CH1_A", 1, x => ch1(x.Measurement) && scalarA(x.ScalarSource)));
            bitGroup.Add(Tuple.Create<string, int, Predicate<SourceItem>>(
                "CH1_B", 2, x => ch1(x.Measurement) && scalarB(x.ScalarSource)));
            bitGroup.Add(Tuple.Create<string, int, Predicate<SourceItem>>(
                "CH2_A", 3, x => ch2(x.Measurement) && scalarA(x.ScalarSource)));
            bitGroup.Add(Tuple.Create<string, int, Predicate<SourceItem>>(
                "CH2_B", 4, x => ch2(x.Measurement) && scalarB(x.ScalarSource)));
            bitGroup.Add(Tuple.Create<string, int, Predicate<SourceItem>>(
                "CH3_A", 5, x => ch3(x.Measurement) && scalarA(x.ScalarSource)));
            bitGroup.Add(Tuple.Create<string, int, Predicate<SourceItem>>(
                "CH3_B", 6, x => ch3(x.Measurement) && scalarB(x.ScalarSource)));
            bitGroup.Add(Tuple.Create<string, int, Predicate<SourceItem>>(
                "CH4_A", 7, x => ch4(x.Measurement) && scalarA(x.ScalarSource)));
            bitGroup.Add(Tuple.Create<string, int, Predicate<SourceItem>>(
                "CH4_B", 8, x => ch4(x.Measurement) && scalarB(x.ScalarSource)));

            // A lazy query of the checked items, tested against each group below.
            IEnumerable<SourceItem> chosenItems = AvailableSourceItems.Where(x => x.IsChecked);

            // The average mode shows the average field of the status block. Differential and max
            // deviation show the difference field.
            BlockDataSource mds = BlockDataSourceHelper.CreateBlockDataSource<MeanDiffStatus, float>(
                meanDiffStatusBlkAddr, x => x._Average);
            BlockDataSource dds = BlockDataSourceHelper.CreateBlockDataSource<MeanDiffStatus, float>(
                meanDiffStatusBlkAddr, x => x._Difference);

            switch (SelectedMode.Mode)
            {
                case 1: // avg
                    mdd.SetElement($"{prefix}.Value.DS", mds); // Value=mean data source
                    // The mode bits are the binary form of the mode number: 1 is bit0, 2 is bit1,
                    // and 3 is both.
                    mdd.SetElement($"{prefix}.Mode.C", 1); // mode avg
                    mdd.SetElement($"{prefix}._ModeBit0.C", true);
                    mdd.SetElement($"{prefix}._ModeBit1.C", false);

                    mdd.SetElement($"{prefix}.DifferenceChannel.C", 0);
                    mdd.SetElement($"{prefix}._DifferenceChannelBit0.C", false);
                    mdd.SetElement($"{prefix}._DifferenceChannelBit1.C", false);
                    mdd.SetElement($"{prefix}._DifferenceChannelBit2.C", false);
                    mdd.SetElement($"{prefix}._DifferenceChannelBit3.C", false);

                    foreach (var bit in bitGroup)
                    {
                        // A group's flag is true when any checked item matches its channel and A/B
                        // name.
                        mdd.SetElement($"{prefix}.AverageChannel.{bit.Item1}.C", chosenItems.Any(x => bit.Item3(x)));
                    }
                    break;

                case 2: // diff
                    mdd.SetElement($"{prefix}.Value.DS", dds); // Value=Difference data source
                    mdd.SetElement($"{prefix}.Mode.C", 2); // mode diff
                    mdd.SetElement($"{prefix}._ModeBit0.C", false);
                    mdd.SetElement($"{prefix}._ModeBit1.C", true);

                    // Uses the code of the first group that matches the differential channel, or 0
                    // if none does. Example: channel 2, source B gives 4, so only
                    // _DifferenceChannelBit2 is set.
                    int diffIndex = bitGroup.FirstOrDefault(x => x.Item3(SelectedSourceItem))?.Item2 ?? 0;
                    mdd.SetElement($"{prefix}.DifferenceChannel.C", diffIndex);
                    mdd.SetElement($"{prefix}._DifferenceChannelBit0.C", (diffIndex & 0x1) > 0);
                    mdd.SetElement($"{prefix}._DifferenceChannelBit1.C", (diffIndex & 0x2) > 0);
                    mdd.SetElement($"{prefix}._DifferenceChannelBit2.C", (diffIndex & 0x4) > 0);
                    mdd.SetElement($"{prefix}._DifferenceChannelBit3.C", (diffIndex & 0x8) > 0);

                    foreach (var bit in bitGroup)
                    {
                        mdd.SetElement($"{prefix}.AverageChannel.{bit.Item1}.C", chosenItems.Any(x => bit.Item3(x)));
                    }
                    break;

                case 3: // max dev
                    mdd.SetElement($"{prefix}.Value.DS", dds); // Value=Difference data source
                    mdd.SetElement($"{prefix}.Mode.C", 3); // mode largest deviation
                    mdd.SetElement($"{prefix}._ModeBit0.C", true);
                    mdd.SetElement($"{prefix}._ModeBit1.C", true);

                    mdd.SetElement($"{prefix}.DifferenceChannel.C", 0);
                    mdd.SetElement($"{prefix}._DifferenceChannelBit0.C", false);
                    mdd.SetElement($"{prefix}._DifferenceChannelBit1.C", false);
                    mdd.SetElement($"{prefix}._DifferenceChannelBit2.C", false);
                    mdd.SetElement($"{prefix}._DifferenceChannelBit3.C", false);

                    foreach (var bit in bitGroup)
                    {
                        mdd.SetElement($"{prefix}.AverageChannel.{bit.Item1}.C", chosenItems.Any(x => bit.Item3(x)));
                    }
                    break;

                // This branch writes a constant 0 as Value instead of a data source, clears every
                // flag and returns before the group name is set and before SetStatusMetaData is
                // called.
                default: // no eval or mode none
                         // set the value to none
                    mdd.SetElement($"{prefix}.Value.C", 0.0f);
                    mdd.SetElement($"{prefix}.Mode.C", 0);
                    mdd.SetElement($"{prefix}._ModeBit0.C", false);
                    mdd.SetElement($"{prefix}._ModeBit1.C", false);

                    mdd.SetElement($"{prefix}.DifferenceChannel.C", 0);
                    mdd.SetElement($"{prefix}._DifferenceChannelBit0.C", false);
                    mdd.SetElement($"{prefix}._DifferenceChannelBit1.C", false);
                    mdd.SetElement($"{prefix}._DifferenceChannelBit2.C", false);
                    mdd.SetElement($"{prefix}._DifferenceChannelBit3.C", false);

                    foreach (var bit in bitGroup)
                    {
                        mdd.SetElement($"{prefix}.AverageChannel.{bit.Item1}.C", false);
                    }
                    return;
            }
            // add display name of the group
            mdd.SetElement("GUI.Channels.Combined.Name.TT", "lblCalculation");

            // Stores the metadata that was changed back into the container.
            ProfileHelper.SetStatusMetaData(configContainer, mdd);
        }

        /// <summary>
        /// reads the data from the container
        /// </summary>
        /// <param name="configContainer"></param>
        public void ReadFromContainer(AtgContainer configContainer)
        {
            // The counterpart of WriteToContainer. Range values fall back to 0 and 100 when the
            // metadata has no entry.
            MeanDiff modBlock = configContainer.GetBlock<MeanDiff>(meanDiffBlkAddr);

            var basisInfo = configContainer.GetBlock<BasisInfo>(BlockAddress.COMPONENT_METADATA, 1);
            RangeMin = basisInfo.GetValueOrFallback<double>($"Calculation.{index}.RangeMin", 0.00);
            RangeMax = basisInfo.GetValueOrFallback<double>($"Calculation.{index}.RangeMax", 100.00);



            // set the items that are connected
            int i = 0;
            foreach (var src in modBlock.Datasource)
            {
                // Bit i of the mask marks slot i as checked. Items are matched by source address,
                // not by position, so a changed source order still finds them.
                if ((modBlock.Meanchannelmask & (1 << i)) > 0)
                {
                    var item = AvailableSourceItems.FirstOrDefault(x => x.ScalarSource.Source == src);
                    if (item != null)
                    {
                        item.IsChecked = true;
                        // Resets the item's own change detector so that loading does not count as
                        // a user edit. Items whose bit is clear keep their current checked state.
                        item.ResetChangeDetector();
                    }
                }

                i++;
            }

            // set the mode
            switch (modBlock.Mode)
            {
                case MeanDiffMode.AVERAGE:
                    SelectedMode = AvailableModes.First(x => x.Mode == 1);
                    break;

                case MeanDiffMode.DIFF_CH1:
                    // The differential channel is set before the mode. The SelectedMode setter
                    // then builds the formula and validation with the right channel in place.
                    SelectedSourceItem = AvailableSourceItems.FirstOrDefault(x => x.ScalarSource.Source == modBlock.Datasource[0]);
                    SelectedMode = AvailableModes.First(x => x.Mode == 2);
                    break;
                case MeanDiffMode.DIFF_CH2:
                    SelectedSourceItem = AvailableSourceItems.FirstOrDefault(x => x.ScalarSource.Source == modBlock.Datasource[1]);
                    SelectedMode = AvailableModes.First(x => x.Mode == 2);
                    break;
                case MeanDiffMode.DIFF_CH3:
                    SelectedSourceItem = AvailableSourceItems.FirstOrDefault(x => x.ScalarSource.Source == modBlock.Datasource[2]);
                    SelectedMode = AvailableModes.First(x => x.Mode == 2);
                    break;
                case MeanDiffMode.DIFF_CH4:
                    SelectedSourceItem = AvailableSourceItems.FirstOrDefault(x => x.ScalarSource.Source == modBlock.Datasource[3]);
                    SelectedMode = AvailableModes.First(x => x.Mode == 2);
                    break;
                case MeanDiffMode.DIFF_CH5:
                    SelectedSourceItem = AvailableSourceItems.FirstOrDefault(x => x.ScalarSource.Source == modBlock.Datasource[4]);
                    SelectedMode = AvailableModes.First(x => x.Mode == 2);
                    break;
                case MeanDiffMode.DIFF_CH6:
                    SelectedSourceItem = AvailableSourceItems.FirstOrDefault(x => x.ScalarSource.Source == modBlock.Datasource[5]);
                    SelectedMode = AvailableModes.First(x => x.Mode == 2);
                    break;
                case MeanDiffMode.DIFF_CH7:
                    SelectedSourceItem = AvailableSourceItems.FirstOrDefault(x => x.ScalarSource.Source == modBlock.Datasource[6]);
                    SelectedMode = AvailableModes.First(x => x.Mode == 2);
                    break;
                case MeanDiffMode.DIFF_CH8:
                    SelectedSourceItem = AvailableSourceItems.FirstOrDefault(x => x.ScalarSource.Source == modBlock.Datasource[7]);
                    SelectedMode = AvailableModes.First(x => x.Mode == 2);
                    break;
                case MeanDiffMode.DIFF_WORST:
                    SelectedMode = AvailableModes.First(x => x.Mode == 3);
                    break;

                // Mode values not listed here leave the current selection unchanged.
                case MeanDiffMode.OFF:
                    SelectedMode = AvailableModes.First(x => x.Mode == 0);
                    break;
            }

            // clear changes
            changeDetector.SetOriginals();
        }
        #endregion
        #region measurement interface
        // see the Measurement class for comments

        private void InitScalarSources()
        {
            // Creates the three output sources. The ids follow 13, 14, 15 + (index - 1) * 3; for
            // example, index 2 gives 16, 17 and 18, so the ids of different indices do not
            // overlap.
            AverageScalarSource = new NumericScalarSource($"Average{index}", GalveTo.ModuleKey, $"lblAverage_{index}");
            // All three share the MEAN_DIFF_VALUE address of the configuration block. Only their
            // ValueSource differs.
            AverageScalarSource.Source = meanDiffBlkAddr.GetValueAddr((short)MeanDiff.ValueIds.MEAN_DIFF_VALUE);
            AverageScalarSource.Id = (ushort)(13 + (index-1) * 3);
            // Only the average source gets dual alarming and a dual linear gauge.
            AverageScalarSource.CurrentAlarmMode = NumericScalarSource.AlarmingMode.Dual;
            AverageScalarSource.CurrentLinGaugeWidgetMode = NumericScalarSource.LinGaugeWidgetMode.Dual;
            AverageScalarSource.ValueSource = BlockDataSourceHelper.
                CreateBlockDataSource<MeanDiffStatus, float>(meanDiffStatusBlkAddr, x => x._Average);

            AverageScalarSourceList = new List<AbstractScalarSource>() { AverageScalarSource };

            DiffScalarSource = new NumericScalarSource($"Diff{index}", GalveTo.ModuleKey, $"lblDifferential_{index}");
            DiffScalarSource.Source = meanDiffBlkAddr.GetValueAddr((short)MeanDiff.ValueIds.MEAN_DIFF_VALUE);
            DiffScalarSource.Id = (ushort)(14 + (index-1) * 3);
            DiffScalarSource.ValueSource = BlockDataSourceHelper.
                CreateBlockDataSource<MeanDiffStatus, float>(meanDiffStatusBlkAddr, x => x._Difference);

            DiffScalarSourceList = new List<AbstractScalarSource>() { DiffScalarSource };

            WorstScalarSource = new NumericScalarSource($"Worst{index}", GalveTo.ModuleKey, $"lblMaxDeviation_{index}");
            WorstScalarSource.Source = meanDiffBlkAddr.GetValueAddr((short)MeanDiff.ValueIds.MEAN_DIFF_VALUE);
            WorstScalarSource.Id = (ushort)(15 + (index-1) * 3);
            WorstScalarSource.ValueSource = BlockDataSourceHelper.
                CreateBlockDataSource<MeanDiffStatus, float>(meanDiffStatusBlkAddr, x => x._Difference);

            WorstScalarSourceList = new List<AbstractScalarSource>() { WorstScalarSource };

            // SelectedMode is still "None" at this point, so ScalarSources starts out as
            // EmptyList.
            UpdateScalarSources();
        }

        /// <summary>
        /// Copies the range into the output source of the active mode, with the display range equal
        /// to the range. It takes the unit of the first checked item, or null, and publishes that
        /// source's list.
        /// </summary>
        private void UpdateScalarSources()
        {
            switch (SelectedMode.Mode)
            {
                case 1: // avg
                    AverageScalarSource.RangeMax = RangeMax;
                    AverageScalarSource.RangeMin = RangeMin;
                    AverageScalarSource.DisplayRangeMax = AverageScalarSource.RangeMax;
                    AverageScalarSource.DisplayRangeMin = AverageScalarSource.RangeMin;
                    AverageScalarSource.UnitId = AvailableSourceItems.FirstOrDefault(x => x.IsChecked)?.ScalarSource.UnitId;
                    ScalarSources = AverageScalarSourceList;
                    break;

                case 2: // diff
                    DiffScalarSource.RangeMax = RangeMax;
                    DiffScalarSource.RangeMin = RangeMin;
                    DiffScalarSource.DisplayRangeMax = DiffScalarSource.RangeMax;
                    DiffScalarSource.DisplayRangeMin = DiffScalarSource.RangeMin;
                    DiffScalarSource.UnitId = AvailableSourceItems.FirstOrDefault(x => x.IsChecked)?.ScalarSource.UnitId;
                    ScalarSources = DiffScalarSourceList;
                    break;

                case 3: // max dev
                    WorstScalarSource.RangeMax = RangeMax;
                    WorstScalarSource.RangeMin = RangeMin;
                    WorstScalarSource.DisplayRangeMax = WorstScalarSource.RangeMax;
                    WorstScalarSource.DisplayRangeMin = WorstScalarSource.RangeMin;
                    WorstScalarSource.UnitId = AvailableSourceItems.FirstOrDefault(x => x.IsChecked)?.ScalarSource.UnitId;
                    ScalarSources = WorstScalarSourceList;
                    break;

                default:
                    // Without a mode, this measurement exposes no scalar sources.
                    ScalarSources = EmptyList;
                    break;
            }
        }

        /// <summary>
        /// Field initializers run before the constructor body, so this list already exists when
        /// InitScalarSources runs.
        /// </summary>
        private IEnumerable<AbstractScalarSource> EmptyList = new List<AbstractScalarSource>();

        /// <summary>
        /// Property orders start at 450 and count up. The group order is 405 without a config
        /// group. Example: average mode with two checked channels gives orders 450 (mode), 451 and
        /// 452 (channels), then 453, 454 and 455 (min, max, formula).
        /// </summary>
        public virtual IEnumerable<ReportItem> GetReportItems(ProfileConfigGroup configGroup)
        {
            var resdic = new I18NResourceDictionary() { ModuleId = GalveTo.ModuleKey };
            var items = new List<ReportItem>();
            int order = 450;
            int groupOrder = configGroup == null ? 405 : configGroup.UiOrder;

            items.Add(new ReportItem()
            {
                Group = this.DisplayName,
                Description = resdic["lblCalculationMode"] as string,
                StringValue = this.SelectedMode.DisplayName,
                GroupKey = this.DisplayName,
                GroupOrder = groupOrder,
                PropsOrder = order++
            });

            // Apart from the mode row, nothing is reported for mode "None".
            if (SelectedMode.Mode != 0) // mode none
            {
                if (EnableAvgSelection && AvailableSourceItems.Any(x => x.IsChecked))
                {

                    // Only the first channel row carries the label. The remaining rows have an
                    // empty description so they read as a continuation.
                    var selected = AvailableSourceItems.Where(x => x.IsChecked);
                    items.Add(new ReportItem()
                    {
                        Group = this.DisplayName,
                        Description = resdic["lblAverageChannels"] as string,
                        StringValue = selected.First().Measurement.DisplayName + " - " + selected.First().ScalarSource.DisplayName + " [" + selected.First().ScalarSource.Unit + "]",
                        GroupKey = this.DisplayName,
                        GroupOrder = groupOrder,
                        PropsOrder = order++
                    });
                    foreach (var item in selected.Skip(1))
                    {
                        items.Add(new ReportItem()
                        {
                            Group = this.DisplayName,
                            Description = "",
                            StringValue = item.Measurement.DisplayName + " - " + item.ScalarSource.DisplayName + " [" + item.ScalarSource.Unit + "]",
                            GroupKey = this.DisplayName,
                            GroupOrder = groupOrder,
                            PropsOrder = order++
                        });
                    }
                }
                if (EnableDiffSelection && SelectedSourceItem != null)
                {
                    items.Add(new ReportItem()
                    {
                        Group = this.DisplayName,
                        Description = resdic["lblDifferentialChannel"] as string,
                        StringValue = SelectedSourceItem.Measurement.DisplayName + " - " + SelectedSourceItem.ScalarSource.DisplayName + " [" + SelectedSourceItem.ScalarSource.Unit + "]",
                        GroupKey = this.DisplayName,
                        GroupOrder = groupOrder,
                        PropsOrder = order++
                    });
                }
                {
                    // In every mode other than "None", range and formula are reported regardless
                    // of the enable flags.
                    items.Add(new ReportItem()
                    {
                        Group = this.DisplayName,
                        Description = resdic["lblRangeMin"] as string,
                        StringValue = RangeMin.ToString(),
                        GroupKey = this.DisplayName,
                        GroupOrder = groupOrder,
                        PropsOrder = order++
                    });
                    items.Add(new ReportItem()
                    {
                        Group = this.DisplayName,
                        Description = resdic["lblRangeMax"] as string,
                        StringValue = RangeMax.ToString(),
                        GroupKey = this.DisplayName,
                        GroupOrder = groupOrder,
                        PropsOrder = order++
                    });
                    items.Add(new ReportItem()
                    {
                        Group = this.DisplayName,
                        Description = resdic["lblFormula"] as string,
                        StringValue = Formula,
                        GroupKey = this.DisplayName,
                        GroupOrder = groupOrder,
                        PropsOrder = order++
                    });
                }
            }

            return items;
        }

        /// <summary>
        /// Set only by UpdateScalarSources. A reference comparison means only a switch to another
        /// mode's list raises a change.
        /// </summary>
        public IEnumerable<AbstractScalarSource> ScalarSources
        {
            get {
                return _scalarSources;
            }
            protected set
            {
                if (_scalarSources != value)
                {
                    SetProperty(ref _scalarSources, value);
                }
            }
        }

        /// <summary>
        /// The not-ok and delayed-not-ok addresses are the same value id of the configuration
        /// block.
        /// </summary>
        public BlockAddress MeasurementNotOkSource
        {
            get { return meanDiffBlkAddr.GetValueAddr((short)MeanDiff.ValueIds.MEAN_DIFF_COK); }
        }

        public BlockAddress MeasurementDelayedNotOkSource
        {
            get { return meanDiffBlkAddr.GetValueAddr((short)MeanDiff.ValueIds.MEAN_DIFF_COK); }
        }

        /// <summary>
        /// The ok and delayed-ok addresses are also the same value id.
        /// </summary>
        public BlockAddress MeasurementOkSource
        {
            get { return meanDiffBlkAddr.GetValueAddr((short)MeanDiff.ValueIds.MEAN_DIFF_NCOK); }
        }

        public BlockAddress MeasurementDelayedOkSource
        {
            get { return meanDiffBlkAddr.GetValueAddr((short)MeanDiff.ValueIds.MEAN_DIFF_NCOK); }
        }

        public BlockAddress AdditionalMeasurementOkSource
        {
            // This measurement has no additional ok source.
            get { return null; }
        }

        public BlockDataSource MeasurementNotOkBlockDataSource
        {
            get { return _measurementNotOkBlockDataSource; }
        }

        public string Name
        {
            // Example: index 1 gives "Composite 1".
            get { return string.Format("Composite {0}", this.index); }
        }

        public string MetaDataGuiPath
        {
            // Both metadata paths are fixed and do not depend on the index.
            get { return "GUI.Channels.Combined"; }
        }

        public string MetaDataDataPath
        {
            get { return "Data.ChannelCombined"; }
        }

        public ChannelEnum MeasureChannel
        {
            get { return ChannelEnum.ChannelComb; }
        }

        public string MeasurementDisplayName
        {
            get { return PropertyHelper.GetLocalizedString(MeasurementKey, GalveTo.ModuleKey); }
        }

        public string MeasurementKey
        {
            get { return "lblCalculation"; }
        }


        public string I18NKey
        {
            get { 
                // Indices 1 and 2 return the same keys the default pattern would build.
                switch (this.index)
                {
                    case 1:
                        return "lblDout_X_Calculation_1";
                    case 2:
                        return "lblDout_X_Calculation_2";
                    default:
                        return $"lblDout_X_Calculation_{this.index}";
                }
            }
        }

        public IEnumerable<object> ParamsList
        {
            // A new empty list is returned on every access.
            get { return new List<object>(); }
        }
        #endregion

    }
}
