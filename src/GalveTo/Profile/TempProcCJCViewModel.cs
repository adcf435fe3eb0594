/*
 * Manages cold-junction-compensation settings for profile editing: which measurement source feeds
 * the compensation, or a fixed temperature instead. The constructor subscribes to each feeder
 * measurement, so changes to its source or target lists rebuild the selectable list. That list
 * starts with the fixed-value entry and keeps the previous choice when it is still present.
 * ReadFromContainer loads the selection and fixed value from the first MeasureTempTC block and
 * then resets the change detector's baseline; WriteToContainer copies both into every such block.
 * HasChanges comes from the change detector watching the two editable properties, and a
 * cross-check reports a missing selection while any measurement has compensation targets.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq.Expressions;
using PelraVia.GeneratedCode;
using CommonDAVFramework.Attributes;
using CommonDAVFramework.Helper;
using CommonDeviceInterface.Profile;
using CommonUIInterfaces.I18n;
using WendyProfileModule.Interfaces;
using WendyBaseInterface.WendyProfile;
using Prism.Mvvm;
using CommonDAVFramework;
using DravaRia.AtgCommunication;
using WendyProfilModule.Groups;
using log4net;
using System.Reflection;
using System.Linq;

namespace GalveTo.Profile
{
    [I18N("GalveTo")]
    public class TempProcCJCViewModel : BindableBase, IResetCustomSetting
    {
        /// <summary>
        /// Measurements offering compensation sources; enumerated again on every rebuild and by
        /// CJCActive, so later changes in the measurements are seen.
        /// </summary>
        readonly IEnumerable<ICJCMeasurement> feederMeasurement;
        private const string CJC_GROUP = "^CJC$";
        /// <summary>
        /// Patterns handed to the config group next to the plain group pattern; CJC_GROUP is also
        /// what Group returns.
        /// </summary>
        private const string CJC_GROUP_CUSTOM = "^CJC_O$";

        /// <summary>
        /// Fixed-value entry built once in the constructor; it heads every rebuilt list and is the
        /// fallback selection when reading a container.
        /// </summary>
        private readonly Tuple<ICJCMeasurement, NumericScalarSource, string> fixMeasurementTuple;
        private readonly Ii18nManager i18nManager = CommonServiceLocator.ServiceLocator.Current.GetInstance<Ii18nManager>();
        private ICJCMeasurement fixMeasurement = new FixValueCJCScalarMeasurement();
        private ChangeDetector<TempProcCJCViewModel> _changeDetector;
        private bool _hasChanges;
        private List<ProfileConfigGroup> _configGroups;
        private ObservableCollection<Tuple<ICJCMeasurement, NumericScalarSource, string>> _availableDataSources = new ObservableCollection<Tuple<ICJCMeasurement, NumericScalarSource, string>>();
        private Tuple<ICJCMeasurement, NumericScalarSource, string> _selectedDataSource;
        /// <summary>
        /// Default fixed temperature; ReadFromContainer also falls back to 25 when the container
        /// has no MeasureTempTC block.
        /// </summary>
        private float _CJCFixValue = 25;

        private static readonly log4net.ILog Log = log4net.LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        public TempProcCJCViewModel(IEnumerable<ICJCMeasurement> feeder = null)
        {
            if (Log.IsDebugEnabled)
            {
                Log.Debug(">" + MethodBase.GetCurrentMethod().Name);
            }

            feederMeasurement = feeder;
            foreach (ICJCMeasurement m in feederMeasurement)
            {
                // Weak subscription with an empty property name, so every property change of the
                // measurement reaches item_PropertyChanged, which filters by name.
                PropertyChangedEventManager.AddHandler(m, item_PropertyChanged, "");
            }
            // Pairs the fixed-value measurement with its first source, using the measurement's
            // display name as the label.
            fixMeasurementTuple = new Tuple<ICJCMeasurement, NumericScalarSource, string>(fixMeasurement, fixMeasurement.CJCSources.First(), fixMeasurement.DisplayName);
            // Set before InitDataSources so the rebuild sees the fixed entry as the old selection
            // and keeps it.
            SelectedDataSource = fixMeasurementTuple;
            InitDataSources();

            // Runs after the initial selection, so the detector's first baseline is the
            // fixed-value entry with 25.
            InitChangeDetector();
            if (Log.IsDebugEnabled)
            {
                Log.Debug("<" + MethodBase.GetCurrentMethod().Name);
            }
        }

        /// <summary>
        /// Per-group flags for the custom-settings interface; a group name never set reads as
        /// false.
        /// </summary>
        private Dictionary<string, Boolean> _customSettings = new Dictionary<string, Boolean>();

        private void InitChangeDetector()
        {
            _changeDetector = new ChangeDetector<TempProcCJCViewModel>(this);
            // The detector reports through the private setter, which raises the HasChanges
            // notification.
            _changeDetector.SetHasChanges = x => HasChanges = x;
            _changeDetector.Add(x => x.SelectedDataSource);
            _changeDetector.Add(x => x.CJCFixValue);
            // Records the current values as the unmodified state; ReadFromContainer calls this
            // again after loading.
            _changeDetector.SetOriginals();
        }

        public bool HasChanges
        {
            get { return _hasChanges; }
            private set
            {
                _hasChanges = value;
                RaisePropertyChanged(nameof(HasChanges));
            }
        }

        private void item_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only changes to the source or target lists alter the selectable entries; other
            // property changes are ignored.
            if (e.PropertyName.Equals("CJCSources") || e.PropertyName.Equals("CJCTargets"))
            {
                InitDataSources();
            }
        }

        private void InitDataSources()
        {
            // Captured first so the choice can be restored once the list has been rebuilt.
            Tuple<ICJCMeasurement, NumericScalarSource, string> oldDataSource = SelectedDataSource;
            AvailableDataSources.Clear();
            AvailableDataSources.Add(fixMeasurementTuple);
            // Flattens the sources of each measurement into one entry per source, in feeder order,
            // each labelled by GetDisplayName.
            foreach (var item in feederMeasurement.SelectMany(x => x.CJCSources.Select(y => Tuple.Create(x, y, GetDisplayName(x, y)))))
            {
                AvailableDataSources.Add(item);
            }
            RaisePropertyChanged("AvailableDataSources");

            // restore the previous selection if it is still available
            if (oldDataSource != null && AvailableDataSources.Contains(oldDataSource))
            {
                // Tuple equality compares the three items, so a freshly created entry with the
                // same measurement, source and label counts as still present.
                SelectedDataSource = oldDataSource;
            }
            else
            {
                // Null when the old source is gone; CheckSelectedDataSource reports this while any
                // measurement has compensation targets.
                SelectedDataSource = null;
            }
        }

        /// <summary>
        /// Example: measurement "TC1" with source "Ch2" gives "TC1 - Ch2"; a source with a null or
        /// empty name gives just "TC1".
        /// </summary>
        private string GetDisplayName(ICJCMeasurement x, NumericScalarSource y)
        {
            if (string.IsNullOrEmpty(y.DisplayName))
            {
                return x.DisplayName;
            }
            else
            {
                return string.Format("{0} - {1}", x.DisplayName, y.DisplayName);
            }
        }

        /// <summary>
        /// Write the CJC Source and the CJC Fix Value in the given container
        /// </summary>
        public void WriteToContainer(AtgContainer configContainer)
        {
            // Keeps only the block objects whose type is MeasureTempTC, dropping the short key of
            // each pair.
            foreach (var m in configContainer.AllBlocks.Where(t => t.Item2 is MeasureTempTC).Select(i => i.Item2).Cast<MeasureTempTC>())
            {
                // A fixed-value selection, or no selection, is written as the zero block address,
                // which ReadFromContainer maps back to the fixed-value entry; every MeasureTempTC
                // block gets the same source and fixed value.
                m.Cjcsource = SelectedDataSource == null || SelectedDataSource.Item2 is FixValueCJCScalarSource ? new BlockAddress(0, 0, 0) : SelectedDataSource.Item2.Source;
                m.Cjcfixvalue = _CJCFixValue;
            }
        }

        /// <summary>
        /// Read CJC Source and the CJC Fix Value from the given container
        /// </summary>
        public void ReadFromContainer(AtgContainer configContainer)
        {
            // Only the first MeasureTempTC block is read; WriteToContainer gives all such blocks
            // the same values.
            Tuple<short, AbstractBlock> cjcBlock = configContainer.AllBlocks.FirstOrDefault(t => t.Item2 is MeasureTempTC);
            // Tuple is a reference type, so this compares against null.
            if (cjcBlock != default(Tuple<short, AbstractBlock>))
            {
                MeasureTempTC measureTC = (MeasureTempTC)cjcBlock.Item2;
                // Address 0,0,0 maps to the fixed entry; any other address is matched against the
                // Source of the current entries, and no match gives null, so the list must already
                // be built.
                SelectedDataSource = measureTC.Cjcsource == new BlockAddress(0, 0, 0) ? fixMeasurementTuple : AvailableDataSources.FirstOrDefault(t => t.Item2.Source == measureTC.Cjcsource);
                CJCFixValue = measureTC.Cjcfixvalue;
            }
            else
            {
                SelectedDataSource = fixMeasurementTuple;
                CJCFixValue = 25f;
            }

            // The loaded values become the baseline that later edits are compared against.
            _changeDetector.SetOriginals();
        }

        protected void InitConfigGroups()
        {
            _configGroups = new List<ProfileConfigGroup>();

            // One group bound to this view model, placed in the input column of the overview as a
            // common sensor-input group.
            WendyDavConfigGroup group = new WendyDavConfigGroup(this, CJC_GROUP, CJC_GROUP_CUSTOM, "GalveTo", "lblCJCConfig", OverviewColumn.Input, ChannelEnum.Common, GroupType.SensorInput);
            _configGroups.Add(group);
        }

        public IEnumerable<ProfileConfigGroup> ConfigGroups
        {
            get
            {
                // Built on first access and reused afterwards.
                if (_configGroups == null)
                {
                    InitConfigGroups();
                }
                return _configGroups;
            }
        }

        /// <summary>
        /// Store all available source measurments and there source value
        /// </summary>
        public ObservableCollection<Tuple<ICJCMeasurement, NumericScalarSource, string>> AvailableDataSources
        {
            get => _availableDataSources;
            private set
            {
                _availableDataSources = value;
                RaisePropertyChanged(nameof(AvailableDataSources));
            }
        }

        /// <summary>
        /// Selected CJC data source
        /// </summary>
        [Important(true)]
        [DisplayName("lblCJCDataSource")]
        [Description("ttCJCDataSource")]
        [Group("CJC")]
        [Order(10)]
        [Visible("true")]
        [Selection("AvailableDataSources", "Item3")]
        [Active("!CJCActive")]
        public Tuple<ICJCMeasurement, NumericScalarSource, string> SelectedDataSource
        {
            get => _selectedDataSource;
            set
            {
                _selectedDataSource = value;
                RaisePropertyChanged(nameof(SelectedDataSource));
            }
        }

        /// <summary>
        /// CJC Fix Value
        /// </summary>
        [Important(true)]
        [Order(20)]
        [Group("CJC")]
        [DisplayName("lblFixCJCValue")]
        [Description("ttFixCJCValue")]
        [RangeValidator(Min = "-200", Max = "300")]
        [Unit("unit_degree_celsius", "false")]
        [Visible("!CJCFixVisible")]
        [Active("!CJCActive")]
        public float CJCFixValue
        {
            get => _CJCFixValue;
            set
            {
                _CJCFixValue = value;
                RaisePropertyChanged(nameof(CJCFixValue));
            }
        }

        /// <summary>
        /// This Property indicates if the fixed value CJC is selected or not
        /// </summary>
        private bool CJCFixVisible => _selectedDataSource == null || SelectedDataSource.Item2 is FixValueCJCScalarSource;

        /// <summary>
        /// True when at least one feeder measurement has a non-empty target list; the Active
        /// attributes above refer to it by name.
        /// </summary>
        private bool CJCActive => feederMeasurement.Count(m => m.CJCTargets.Count() > 0) > 0;

        public string Group
        {
            get
            {
                return CJC_GROUP;
            }
        }

        /* Inplemetation for IResetCustomSetting */
        public void ResetCustomSetting(string groupName)
        {
            // nothing here
        }

        public bool GetCustomSettings(string groupName)
        {
            // Absent group names read as false instead of throwing.
            return _customSettings.ContainsKey(groupName) && _customSettings[groupName];
        }

        public void SetCustomSettings(string groupName, bool value)
        {
            _customSettings[groupName] = value;
            // An empty property name signals that any property may have changed.
            RaisePropertyChanged("");
        }

        public bool HasCustomSettings(string groupName)
        {
            // nothing here
            return false;
        }

        #region Cross-Checks

        [CrossCheckMethod]
        public CheckResult CheckSelectedDataSource()
        {
            // if any measurement has CJC targets, a data source must be selected
            CheckResult check = null;
            // A null result means the check passed; only a missing selection while targets exist
            // produces a result.
            if (SelectedDataSource == null && CJCActive)
            {
                check = new CheckResult();
                // The lambdas identify the property, so its label and PropertyInfo are looked up
                // from it rather than from a typed string.
                string propertyName = PropertyHelper.GetDisplayName<Tuple<ICJCMeasurement, NumericScalarSource, string>>(() => SelectedDataSource, "GalveTo");
                check.Message = string.Format(PropertyHelper.GetLocalizedString("lbl0MustBeSelected", "GalveTo"), propertyName);
                check.PropertyInfos.Add(PropertyHelper.GetProperty<Tuple<ICJCMeasurement, NumericScalarSource, string>>(() => SelectedDataSource));
            }
            return check;
        }

        #endregion
    }
}
